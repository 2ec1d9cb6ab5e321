/*
 * Adds a news category row to the aClass table, either under a chosen parent category or as a new
 * top-level category. On the first request Page_Load checks admin rights and DataLoad fills the
 * parent list from NavigateTree.AdminTree and the skin and template lists, with the inherit boxes
 * checked by default. On submit ClassAddBtn_Click looks up the selected parent on one opened
 * connection and command that are reused for every statement. A child row takes each optional
 * field from the form or from the parent; a top-level row is placed after the last one. It then
 * updates the order bookkeeping and writes a log row, closes the connection, and re-runs the
 * navigation tree and template initialisation.
 */
namespace DaldeZo.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Drawing.Imaging;
	using System.Drawing.Text;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DaldeZo.Data;
	using DaldeZo.Function;
	using DaldeZo.Strings;

	public class ClassAdd : System.Web.UI.Page, IRequiresSessionState 
	{
		protected System.Web.UI.WebControls.Button ClassAddBtn;
		protected System.Web.UI.WebControls.TextBox ClassNameTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator ClassNameValR;
		protected System.Web.UI.WebControls.CheckBox AddNews;
		protected System.Web.UI.WebControls.TextBox ClassPicTxt;
		protected System.Web.UI.WebControls.DropDownList SkinDrop;
		protected System.Web.UI.WebControls.DropDownList ClassTempDrop;
		protected System.Web.UI.WebControls.DropDownList NewsTempDrop;
		protected System.Web.UI.WebControls.TextBox ClassSummaryTxt;
		protected System.Web.UI.WebControls.DropDownList ClassDrop;
		protected FreeTextBoxControls.FreeTextBox HeadCodeTxt;
		protected FreeTextBoxControls.FreeTextBox FootCodeTxt;
		protected System.Web.UI.WebControls.TextBox LinkUrlTxt;
		protected System.Web.UI.WebControls.CheckBox ImgClass;
		protected System.Web.UI.WebControls.CheckBox ShowPicChk;
		protected System.Web.UI.WebControls.CheckBox OnNavChk;
		protected System.Web.UI.WebControls.CheckBox OnClassChk;
		protected System.Web.UI.WebControls.CheckBox ParentStyleChk;
		protected System.Web.UI.WebControls.CheckBox ParentClassTempChk;
		protected System.Web.UI.WebControls.CheckBox ParentNewsTempChk;
		protected System.Web.UI.WebControls.CheckBox ParentCodeChk;
		protected System.Web.UI.WebControls.CheckBox TargetChk;
		protected System.Web.UI.HtmlControls.HtmlForm ClassAddForm;

		/// <summary>
		/// Shared by ClassAddBtn_Click for every statement it runs; the connection opened on it
		/// stays open until the click handler closes and disposes it.
		/// </summary>
		private IDbCommand command;
		private IDataReader DataReader = null;

		/// <summary>
		///		添加按钮事件
		/// </summary>
		protected void ClassAddBtn_Click(object sender, System.EventArgs e) 
		{
			if (this.Page.IsValid) 
			{
				string ClassInsertStr;
				// Each value stays the bare SQL literal null unless a form or parent value is
				// found, so an unset field is stored as NULL; found values are wrapped in single
				// quotes.
				string classtemp = "null";
				string newstemp = "null";
				string classpic = "null";
				string linkurl = "null";
				string classstyle = "null";
				string classsummary = "null";
				string codehead = "null";
				string codefoot = "null";

				// When the top item "一级分类" (value 0) is chosen and no row has Classid 0, Read
				// fails and the else branch creates a top-level category.
				command = OleDbHelper.CreateCommand("Select Classid,Parentid,Orderid,Depth,Child,ClassTemp,NewsTemp,ClassPic,LinkUrl,ClassStyle,ClassSummary,HeadCode,FootCode From aClass Where Classid=" + Convert.ToInt32(this.ClassDrop.SelectedValue));
				command.Connection.Open();
				this.DataReader = command.ExecuteReader();
				if (DataReader.Read()) 
				{
					#region 分类
					string ClassName = TextFormat.InString(this.ClassNameTxt.Text);

					// Template rule: with inherit unchecked, a chosen template is used; with
					// inherit checked, the parent's template is copied. Inherit unchecked with
					// nothing chosen leaves NULL rather than the parent's value.
					if (!this.ParentClassTempChk.Checked && this.ClassTempDrop.SelectedValue != "")
					{
						classtemp = "'" + TextFormat.InStrUrl(this.ClassTempDrop.SelectedValue) + "'";
					}
					else if (this.ParentClassTempChk.Checked && !DataReader.IsDBNull(5))
					{
						// Doubling single quotes keeps the parent's stored text a valid literal
						// when it is spliced back into the insert.
						classtemp = "'" + DataReader.GetString(5).Replace("'","''") + "'";
					}
					if (!this.ParentNewsTempChk.Checked && this.NewsTempDrop.SelectedValue != "")
					{
						newstemp = "'" + TextFormat.InStrUrl(this.NewsTempDrop.SelectedValue) + "'";
					}
					else if (this.ParentNewsTempChk.Checked && !DataReader.IsDBNull(6))
					{
						newstemp = "'" + DataReader.GetString(6).Replace("'","''") + "'";
					}
					// Picture and link have no inherit box: an empty text box falls back to the
					// parent's value, and the value stays NULL only if the parent's is NULL too.
					if (this.ClassPicTxt.Text != "")
					{
						classpic = "'" + TextFormat.InStrUrl(this.ClassPicTxt.Text) + "'";
					}
					else if (!DataReader.IsDBNull(7))
					{
						classpic = "'" + DataReader.GetString(7).Replace("'","''") + "'";
					}
					if (this.LinkUrlTxt.Text != "")
					{
						linkurl = "'" + TextFormat.InStrUrl(this.LinkUrlTxt.Text) + "'";
					}
					else if (!DataReader.IsDBNull(8))
					{
						linkurl = "'" + DataReader.GetString(8).Replace("'","''") + "'";
					}
					if (!this.ParentStyleChk.Checked && this.SkinDrop.SelectedValue != "")
					{
						classstyle = "'" + TextFormat.InStrUrl(this.SkinDrop.SelectedValue) + "'";
					}
					else if (this.ParentStyleChk.Checked && !DataReader.IsDBNull(9))
					{
						classstyle = "'" + DataReader.GetString(9).Replace("'","''") + "'";
					}
					if (this.ClassSummaryTxt.Text != "")
					{
						classsummary = "'" + TextFormat.InMultiLine(this.ClassSummaryTxt.Text, 255) + "'";
					}
					else if (!DataReader.IsDBNull(10))
					{
						classsummary = "'" + DataReader.GetString(10).Replace("'","''") + "'";
					}
					// ParentCodeChk controls both the head and the foot code, so the two are
					// always inherited or entered together.
					if (!this.ParentCodeChk.Checked && this.HeadCodeTxt.Text != "")
					{
						codehead = "'" + this.HeadCodeTxt.InDataBaseText + "'";
					}
					else if (this.ParentCodeChk.Checked && !DataReader.IsDBNull(11))
					{
						codehead = "'" + DataReader.GetString(11).Replace("'","''") + "'";
					}
					if (!this.ParentCodeChk.Checked && this.FootCodeTxt.Text != "")
					{
						codefoot = "'" + this.FootCodeTxt.InDataBaseText + "'";
					}
					else if (this.ParentCodeChk.Checked && !DataReader.IsDBNull(12))
					{
						codefoot = "'" + DataReader.GetString(12).Replace("'","''") + "'";
					}

					// Column 4 is the parent's Child count and column 3 its Depth. For example,
					// parent Classid 5 with Child 2 and Depth 1 gives a row with Parentid 5,
					// Orderid 3 and Depth 2. Checkbox booleans are concatenated as True/False
					// text, and CanAdd is the inverse of AddNews.
					ClassInsertStr = "Insert Into aClass (ClassName,Target,Parentid,Orderid" + ",Depth,CanAdd" + ",ImgClass,ShowPic,OnNav,OnClass" + ",ClassTemp,NewsTemp,ClassPic,LinkUrl" + ",ClassStyle,ClassSummary,HeadCode,FootCode" + ") Values('" + ClassName + "'," + this.TargetChk.Checked + ",'" + Convert.ToInt32(DataReader.GetValue(0)) + "'," + (Convert.ToInt32(DataReader.GetValue(4))+1) + "," + (Convert.ToInt32(DataReader.GetValue(3))+1) + "," + !this.AddNews.Checked + "," + this.ImgClass.Checked + "," + this.ShowPicChk.Checked + "," + this.OnNavChk.Checked + "," + this.OnClassChk.Checked + "," + classtemp + "," + newstemp + "," + classpic + "," + linkurl + "," + classstyle + "," + classsummary + "," + codehead + "," + codefoot + ")";
					// Read before the reader is closed, because the command must run more
					// statements on the same connection and the reader has to be closed first.
					int ParentId = Convert.ToInt32(DataReader.GetValue(0));
					int ParentOrderId = Convert.ToInt32(DataReader.GetValue(4));
					DataReader.Close();

					this.command.CommandText = ClassInsertStr;
					this.command.ExecuteNonQuery();

					// ParentOrderId holds the parent's old Child count, so this clears LastNode on
					// the previous last child (Orderid 2 in the example). When the parent had no
					// children, no row matches.
					this.command.CommandText = "Update aClass Set LastNode=false Where Parentid=" + ParentId + " And Orderid=" + ParentOrderId;
					this.command.ExecuteNonQuery();

					// Raising the parent's Child count makes the next child added here get the
					// next Orderid.
					this.command.CommandText = "Update aClass Set Child=Child+1 Where Classid=" + ParentId;
					this.command.ExecuteNonQuery();
					#endregion
				}
				else 
				{
					#region 大类
					DataReader.Close();

					// A top-level category has no parent to copy from, so each field comes only
					// from the form. The skin and code values are still skipped while their
					// inherit boxes are checked, leaving NULL.
					classtemp	 = (this.ClassTempDrop.SelectedValue != "") ? "'" + TextFormat.InStrUrl(this.ClassTempDrop.SelectedValue) + "'" : classtemp;
					newstemp = (this.NewsTempDrop.SelectedValue != "") ? "'" + TextFormat.InStrUrl(this.NewsTempDrop.SelectedValue) + "'" : newstemp;
					classpic = (this.ClassPicTxt.Text != "") ? "'" + TextFormat.InStrUrl(this.ClassPicTxt.Text) + "'" : classpic;
					linkurl = (this.LinkUrlTxt.Text != "") ? "'" + TextFormat.InStrUrl(this.LinkUrlTxt.Text) + "'" : linkurl;
					classstyle = (!this.ParentStyleChk.Checked && this.SkinDrop.SelectedValue != "") ? "'" + TextFormat.InStrUrl(this.SkinDrop.SelectedValue) + "'" : classstyle;
					classsummary = (this.ClassSummaryTxt.Text != "") ? "'" + TextFormat.InMultiLine(this.ClassSummaryTxt.Text, 255) + "'" : classsummary;
					codehead = (!this.ParentCodeChk.Checked && this.HeadCodeTxt.Text != "") ? "'" + this.HeadCodeTxt.InDataBaseText + "'" : codehead;
					codefoot = (!this.ParentCodeChk.Checked && this.FootCodeTxt.Text != "") ? "'" + this.FootCodeTxt.InDataBaseText + "'" : codefoot;

					// Finds the existing top-level category with the highest Orderid, which the
					// new row is placed after.
					this.command.CommandText = "Select Top 1 Classid,Orderid From aClass Where Parentid=0 Order By Orderid Desc";
					this.DataReader = command.ExecuteReader();
					if (DataReader.Read()) 
					{
						int LastClassID = Convert.ToInt32(DataReader.GetValue(0));
						// New Orderid is the last top-level Orderid plus one (for example 4
						// becomes 5), with Parentid 0 and Depth 0.
						ClassInsertStr = "Insert Into aClass (ClassName,Target,Parentid,Orderid" + ",Depth,CanAdd" + ",ImgClass,ShowPic,OnNav,OnClass" + ",ClassTemp,NewsTemp,ClassPic,LinkUrl" + ",ClassStyle,ClassSummary,HeadCode,FootCode" + ") Values('" + TextFormat.InString(this.ClassNameTxt.Text) + "'," + this.TargetChk.Checked + ",0," + (Convert.ToInt32(DataReader.GetValue(1))+1) + ",0," + !this.AddNews.Checked + "," + this.ImgClass.Checked + "," + this.ShowPicChk.Checked + "," + this.OnNavChk.Checked + "," + this.OnClassChk.Checked +  "," + classtemp  + "," + newstemp  + "," + classpic + "," + linkurl + "," + classstyle + "," + classsummary + "," + codehead + "," + codefoot + ")";
						DataReader.Close();
						this.command.CommandText = ClassInsertStr;
						this.command.ExecuteNonQuery();

						// The former last top-level category is no longer the last node.
						this.command.CommandText = "Update aClass Set LastNode=false Where Classid=" + LastClassID;
						this.command.ExecuteNonQuery();
					}
					else 
					{
						DataReader.Close();
						// No top-level category exists yet, so this one gets Orderid 1.
						ClassInsertStr = "Insert Into aClass (ClassName,Target,Parentid,Orderid" + ",Depth,CanAdd" + ",ImgClass,ShowPic,OnNav,OnClass" + ",ClassTemp,NewsTemp,ClassPic,LinkUrl" + ",ClassStyle,ClassSummary,HeadCode,FootCode" + ") Values('" + TextFormat.InString(this.ClassNameTxt.Text) + "'," + this.TargetChk.Checked + ",0,1,0,"  + !this.AddNews.Checked + "," + this.ImgClass.Checked + "," + this.ShowPicChk.Checked + "," + this.OnNavChk.Checked + "," + this.OnClassChk.Checked + "," + classtemp + "," + newstemp +"," + classpic + "," + linkurl + "," + classstyle + "," + classsummary + "," + codehead + "," + codefoot +")";
						this.command.CommandText = ClassInsertStr;
						this.command.ExecuteNonQuery();
					}
					#endregion
				}

				// Records the action in Logs under the member name taken from the MemberName
				// cookie.
				this.command.CommandText = "Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','添加新闻分类')";
				this.command.ExecuteNonQuery();
				this.command.Connection.Close();
				this.command.Dispose();

				// Runs after every insert and update above, so the rebuilt navigation and template
				// data are read after the new row exists.
				WebSiteInfo WebSite = new WebSiteInfo();
				WebSite.SiteNavTreeInit();

				TempInfo Templater = new TempInfo();
				Templater.TempInfoInit();
			}
			// Reached whether or not validation passed, so an invalid post also returns to the
			// category list without inserting anything.
			Response.Redirect("admin_class.aspx");
		}

		/// <summary>
		/// Runs only on the first request (see Page_Load). It fills the parent list so that item i
		/// mirrors AdminTree row i, and selects the row whose Classid equals the id query value.
		/// </summary>
		private void DataLoad() 
		{
			for (int i = 0; i < NavigateTree.AdminTree.Rows.Count; i++) 
			{
				this.ClassDrop.Items.Add(NavigateTree.AdminTree.Rows[i]["StrTree"].ToString());
				this.ClassDrop.Items[i].Value = NavigateTree.AdminTree.Rows[i]["Classid"].ToString();
				// Convert.ToInt32 turns a missing id into 0, so no item is preselected when the
				// query string has no id.
				if (Convert.ToInt32(Request.QueryString["id"]) > 0 && Request.QueryString["id"] == NavigateTree.AdminTree.Rows[i]["Classid"].ToString()) 
				{
					this.ClassDrop.SelectedIndex = i;
				}
			}
			// Inserted after the loop so Items[i] matches Rows[i] while indexing. The item already
			// selected stays selected as it shifts down one place.
			this.ClassDrop.Items.Insert(0,"一级分类");
			this.ClassDrop.Items[0].Value = "0";

			this.FillSkinDrop();
			this.FillTempDrop(this.ClassTempDrop,"newslist");
			this.FillTempDrop(this.NewsTempDrop,"shownews");

			this.Header.Title = ApplicationInfo.ApplicationName + " - 添加分类";

			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this, null);

			HeadCodeTxt.ConvertMedia = true;
			HeadCodeTxt.AutoConfigure = FreeTextBoxControls.AutoConfigure.None;
			FootCodeTxt.ConvertMedia = true;
			FootCodeTxt.AutoConfigure = FreeTextBoxControls.AutoConfigure.None;
			// Inherit is on by default with the matching lists disabled; the onclick scripts below
			// re-enable a list in the browser when its box is unchecked.
			ParentStyleChk.Checked = true;
			ParentClassTempChk.Checked = true;
			ParentNewsTempChk.Checked = true;
			SkinDrop.Enabled = false;
			ClassTempDrop.Enabled = false;
			NewsTempDrop.Enabled = false;

			ParentCodeChk.Checked = true;
			// Hides the element t_detail, which holds the head and foot code editors, while the
			// code is inherited.
			ParentCodeChk.Attributes["onclick"] = "t_detail.style.display = this.checked ? 'none' : ''";
			ParentStyleChk.Attributes["onclick"] = "SkinDrop.disabled = this.checked;";
			ParentClassTempChk.Attributes["onclick"] = "ClassTempDrop.disabled = this.checked;";
			ParentNewsTempChk.Attributes["onclick"] = "NewsTempDrop.disabled = this.checked;";
			// The first valid click changes the caption to the waiting text. A further click while
			// that caption shows disables the button, which stops a double submit.
			ClassAddBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
			ClassNameValR.ControlToValidate = "ClassNameTxt";
			ClassNameTxt.EnableViewState = false;
			TargetChk.EnableViewState = false;
			AddNews.EnableViewState = false;
			ImgClass.EnableViewState = false;
			ShowPicChk.EnableViewState = false;
			OnNavChk.EnableViewState = false;
			OnClassChk.EnableViewState = false;
			ClassPicTxt.EnableViewState = false;
			LinkUrlTxt.EnableViewState = false;
			ParentStyleChk.EnableViewState = false;
			ParentCodeChk.EnableViewState = false;
			HeadCodeTxt.EnableViewState = false;
			FootCodeTxt.EnableViewState = false;
			ClassAddBtn.EnableViewState = false;
		}

		/// <summary>
		/// Binds templates of the given TemplateSort, newest first. It prefixes ├ to every item and
		/// └ to the last one, then inserts a placeholder with an empty value, which the click
		/// handler treats as nothing chosen.
		/// </summary>
		private void FillTempDrop(System.Web.UI.WebControls.DropDownList dropDownList, string TemplateSort)
		{
			dropDownList.DataSource = OleDbHelper.ExecuteReader("Select TemplateName,FileUrl From aTemplate Where TemplateSort='" + TemplateSort + "' Order By Templateid Desc");
			dropDownList.DataTextField = "TemplateName";
			dropDownList.DataValueField = "FileUrl";
			dropDownList.DataBind();
			((IDataReader)dropDownList.DataSource).Close();
			for (int i=0; i<dropDownList.Items.Count; i++)
			{
				if (i==dropDownList.Items.Count-1)
				{
					dropDownList.Items[i].Text = "└" + dropDownList.Items[i].Text;
				}
				else
				{
					dropDownList.Items[i].Text = "├" + dropDownList.Items[i].Text;
				}
			}
			dropDownList.Items.Insert(0,new ListItem("选择模板", ""));
		}

		/// <summary>
		/// Same pattern as FillTempDrop, for the Skin table; its empty-valued placeholder means no
		/// skin.
		/// </summary>
		private void FillSkinDrop()
		{
			SkinDrop.DataSource = OleDbHelper.ExecuteReader("Select SkinName,StyleUrl From Skin Order By Skinid Desc");
			SkinDrop.DataTextField = "SkinName";
			SkinDrop.DataValueField = "StyleUrl";
			SkinDrop.DataBind();
			((IDataReader)SkinDrop.DataSource).Close();
			for (int i=0; i<SkinDrop.Items.Count; i++)
			{
				if (i==SkinDrop.Items.Count-1)
				{
					SkinDrop.Items[i].Text = "└" + SkinDrop.Items[i].Text;
				}
				else
				{
					SkinDrop.Items[i].Text = "├" + SkinDrop.Items[i].Text;
				}
			}
			SkinDrop.Items.Insert(0,new ListItem("选择皮肤", ""));
		}

		protected void Page_Load(object sender, System.EventArgs e) 
		{
			// Admin check for the "Class" area; failing users are redirected. The lists are filled
			// only on the first request and are not rebuilt on postback.
			if (AdminCheck.Check(this, "Class"))
			{
				if (!this.Page.IsPostBack) 
				{
					this.DataLoad();
				}
			}
			else
			{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}
	}
}
