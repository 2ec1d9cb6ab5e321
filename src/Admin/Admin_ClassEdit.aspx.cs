/*
 * Edits one news class chosen by the id query value, for admins with the Class right. On the first
 * request DataLoad fills the parent, skin and template lists, selects the stored values and keeps
 * the original parent index, own index and parent id in ViewState. On submit the click handler
 * updates the row through one command whose connection stays open until the end. It can copy
 * style, code or templates to every descendant, and it relinks the class in the tree when the
 * parent changes. It then logs the edit, rebuilds the cached tree and template info, and
 * redirects.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
	public partial class ClassEdit : System.Web.UI.Page
	{
		/// <summary>
		/// Descendant ids built by GetChildClass, each prefixed with a comma, e.g. ",5,8"; it stays
		/// null when the class has no descendants, and ChildCount counts them.
		/// </summary>
		private string ChildClass;
		private int ChildCount;
		private DataSet ClassDataSet;
		private IDbCommand command;
		private IDataReader DataReader;
	
		private void DataLoad()
		{
			// Needs a positive id; a missing or empty id goes to the error page, and a non-numeric
			// one makes Convert.ToInt32 throw.
			if ( Request.QueryString["id"]!=null && Request.QueryString["id"]!="" && Convert.ToInt32(Request.QueryString["id"])>0 )
			{
				//设置页面标题
				Header.Title=ApplicationInfo.ApplicationName + " - 编辑分类";
				//初始化通用页面元素
				HeaderTextInfo.Initialization();
				HeaderTextInfo.GetAdminHeader(this,null);

				//设置编辑器属性
				HeadCodeTxt.ConvertMedia=true;
				HeadCodeTxt.AutoConfigure=FreeTextBoxControls.AutoConfigure.MaximumSafety20;
				FootCodeTxt.ConvertMedia=true;
				FootCodeTxt.AutoConfigure=FreeTextBoxControls.AutoConfigure.MaximumSafety20;
				//限制提交按钮只能点击一次
				ClassEditBtn.OnClientClick="if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
				//验证组件名称
				ClassNameValR.ControlToValidate="ClassNameTxt";

				//绑定分类下拉菜单
				for(int i=0;i<NavigateTree.AdminTree.Rows.Count;i++)
				{
					// Text is the tree-drawn name and value the class id; the submit handler's
					// index checks rely on the row order of AdminTree.
					ListItem LI=new ListItem(NavigateTree.AdminTree.Rows[i]["StrTree"].ToString(),NavigateTree.AdminTree.Rows[i]["Classid"].ToString());
					aClassDrop.Items.Add(LI);
				}
				//绑定模板下拉列表
				FillSkinDrop();
				//绑定模板下拉列表
				FillTempDrop(ClassTempDrop,"newslist");
				FillTempDrop(NewsTempDrop,"shownews");

				// Columns are read by position below, so this Select order must stay: 0 Classid, 3
				// Parentid, 9 ClassTemp, 10 NewsTemp, 13 ClassStyle.
				DataReader=OleDbHelper.ExecuteReader("Select Classid,ClassName,Target,Parentid,CanAdd,ImgClass,ShowPic,OnNav,OnClass,ClassTemp,NewsTemp,ClassPic,LinkUrl,ClassStyle,ClassSummary,HeadCode,FootCode From aClass Where Classid=" + Convert.ToInt32(Request.QueryString["id"]));
				if (DataReader.Read())
				{
					// SelectP keeps the current parent's index so a change can be detected on
					// submit; Select keeps the class's own index as the start of its subtree.
					for(int i=0;i<aClassDrop.Items.Count;i++)
					{
						if ( Convert.ToInt32(aClassDrop.Items[i].Value) == Convert.ToInt32(DataReader.GetValue(3)) )
						{
							aClassDrop.SelectedIndex=i;
							ViewState["SelectP"]=i;
						}
						if ( Convert.ToInt32(aClassDrop.Items[i].Value) == Convert.ToInt32(DataReader.GetValue(0)) )
						{
							ViewState["Select"]=i;
						}
					}
					for(int i=0;i<SkinDrop.Items.Count;i++)
					{
						if ( SkinDrop.Items[i].Value == DataReader.GetValue(13).ToString() )
						{
							SkinDrop.SelectedIndex=i;
						}
					}
					for(int i=0;i<ClassTempDrop.Items.Count;i++)
					{
						if ( ClassTempDrop.Items[i].Value == DataReader.GetValue(9).ToString() )
						{
							ClassTempDrop.SelectedIndex=i;
						}
					}
					for(int i=0;i<NewsTempDrop.Items.Count;i++)
					{
						if ( NewsTempDrop.Items[i].Value == DataReader.GetValue(10).ToString() )
						{
							NewsTempDrop.SelectedIndex=i;
						}
					}

					ClassNameTxt.Text=TextFormat.OutString(DataReader.GetString(1));
					// CanAdd is stored inverted to the checkbox, and the update writes
					// !AddNews.Checked to match.
					AddNews.Checked=!DataReader.GetBoolean(4);
					ImgClass.Checked=DataReader.GetBoolean(5);
					ShowPicChk.Checked=DataReader.GetBoolean(6);
					OnNavChk.Checked=DataReader.GetBoolean(7);
					OnClassChk.Checked=DataReader.GetBoolean(8);
					ClassPicTxt.Text=DataReader.GetValue(11).ToString();
					LinkUrlTxt.Text=DataReader.GetValue(12).ToString();
					ClassSummaryTxt.Text=TextFormat.OutString(DataReader.GetValue(14).ToString());
					HeadCodeTxt.Text=DataReader.GetValue(15).ToString();
					FootCodeTxt.Text=DataReader.GetValue(16).ToString();
					ViewState["Pid"]=Convert.ToInt32(DataReader.GetValue(3));
				}
				DataReader.Close();
			}
			else
			{
				Response.Redirect("admin_error.aspx?error=dataload");
			}
		}

		/// <summary>
		/// Binds templates of one TemplateSort, newest first, with FileUrl as value. The last item
		/// gets └ and the rest ├, so three templates show as ├A, ├B, └C; the empty-valued head item
		/// is saved as SQL null.
		/// </summary>
		private void FillTempDrop(DropDownList dropDownList,string TemplateSort)
		{
			//取得所有模板(降序排列)
			dropDownList.DataSource=OleDbHelper.ExecuteReader("Select TemplateName,FileUrl From aTemplate Where TemplateSort='" + TemplateSort + "' Order By Templateid Desc");
			dropDownList.DataTextField="TemplateName";
			dropDownList.DataValueField="FileUrl";
			// The reader is the DataSource, so it is closed right after binding.
			dropDownList.DataBind();
			((IDataReader)dropDownList.DataSource).Close();
			//设置下拉列表项显示模式
			for(int i=0;i<dropDownList.Items.Count;i++)
			{
				if (i==dropDownList.Items.Count-1)
				{
					dropDownList.Items[i].Text="└" + dropDownList.Items[i].Text;
				}
				else
				{
					dropDownList.Items[i].Text="├" + dropDownList.Items[i].Text;
				}
			}
			dropDownList.Items.Insert(0,new ListItem("选择模板",""));
		}

		/// <summary>
		/// Same pattern as FillTempDrop, for skins valued by StyleUrl.
		/// </summary>
		private void FillSkinDrop()
		{
			//取得所有谗肤(降序排列)
			SkinDrop.DataSource=OleDbHelper.ExecuteReader("Select SkinName,StyleUrl From Skin Order By Skinid Desc");
			SkinDrop.DataTextField="SkinName";
			SkinDrop.DataValueField="StyleUrl";
			SkinDrop.DataBind();
			((IDataReader)SkinDrop.DataSource).Close();
			//设置下拉列表项显示模式
			for(int i=0;i<SkinDrop.Items.Count;i++)
			{
				if (i==SkinDrop.Items.Count-1)
				{
					SkinDrop.Items[i].Text="└" + SkinDrop.Items[i].Text;
				}
				else
				{
					SkinDrop.Items[i].Text="├" + SkinDrop.Items[i].Text;
				}
			}
			SkinDrop.Items.Insert(0,new ListItem("选择皮肤",""));
		}



		/// <summary>
		/// Depth-first walk over ClassDataSet: each row whose Parentid is pid is counted, appended
		/// and then searched for its own children. A second call for the same class doubles both
		/// results.
		/// </summary>
		private void GetChildClass(int pid)
		{
			for(int i=0;i<ClassDataSet.Tables["Class"].Rows.Count;i++)//取得所有pid子节点
			{
				if ( Convert.ToInt32(ClassDataSet.Tables["Class"].Rows[i]["Parentid"])==pid )
				{
					ChildCount++;
					ChildClass+="," + ClassDataSet.Tables["Class"].Rows[i]["Classid"].ToString();
					GetChildClass(Convert.ToInt32(ClassDataSet.Tables["Class"].Rows[i]["Classid"]));
				}
			}
		}

		protected void ClassEditBtn_Click(object sender, EventArgs e)
		{
			if ( Page.IsValid )
			{
				string Name=TextFormat.InString(ClassNameTxt.Text);
				// Each optional column starts as the SQL text null and becomes a quoted value only
				// when its input is not empty, so cleared fields are stored as null.
				string ClassTemp="null";
				string NewsTemp="null";
				string ClassPic="null";
				string LinkUrl="null";
				string ClassStyle="null";
				string ClassSummary="null";
				string HeadCode="null";
				string FootCode="null";

				ClassTemp=(ClassTempDrop.SelectedValue!="")?"'"+TextFormat.InStrUrl(ClassTempDrop.SelectedValue)+"'":ClassTemp;
				NewsTemp=(NewsTempDrop.SelectedValue!="")?"'"+TextFormat.InStrUrl(NewsTempDrop.SelectedValue)+"'":NewsTemp;
				ClassPic=(ClassPicTxt.Text!="")?"'"+TextFormat.InStrUrl(ClassPicTxt.Text)+"'":ClassPic;
				LinkUrl=(LinkUrlTxt.Text!="")?"'"+TextFormat.InStrUrl(LinkUrlTxt.Text)+"'":LinkUrl;
				ClassStyle=(SkinDrop.SelectedValue!="")?"'"+TextFormat.InStrUrl(SkinDrop.SelectedValue)+"'":ClassStyle;
				ClassSummary=ClassSummaryTxt.Text!=""?"'"+TextFormat.InMultiLine(ClassSummaryTxt.Text,255)+"'":ClassSummary;
				HeadCode=HeadCodeTxt.Text!=""?"'"+HeadCodeTxt.InDataBaseText+"'":HeadCode;
				FootCode=FootCodeTxt.Text!=""?"'"+FootCodeTxt.InDataBaseText+"'":FootCode;

				//执行更新锚
				command=OleDbHelper.CreateCommand("Update aClass Set " + 
					"ClassName='"+Name+"'," + 
					"CanAdd="+!AddNews.Checked+"," + 
					"ImgClass="+ImgClass.Checked+"," + 
					"ShowPic="+ShowPicChk.Checked+"," + 
					"OnNav="+OnNavChk.Checked+"," + 
					"OnClass="+OnClassChk.Checked+"," +
					"ClassTemp="+ClassTemp+"," + 
					"NewsTemp="+NewsTemp+"," +
					"ClassPic="+ClassPic+"," +
					"LinkUrl="+LinkUrl+"," +
					"ClassStyle="+ClassStyle+"," + 
					"ClassSummary="+ClassSummary+"," +
					"HeadCode="+HeadCode+"," +
					"FootCode="+FootCode+
					" Where Classid="+Convert.ToInt32(Request.QueryString["id"])+""
					);
				// The Boolean flags are concatenated as True or False text. The connection opened
				// here serves every later statement on this command until the close near the end.
				command.Connection.Open();
				command.ExecuteNonQuery();

				//检测是否更改样式与代码
				if ( ChildStyleChk.Checked || ChildCodeChk.Checked || ChildClassTempChk.Checked || ChildNewsTempChk.Checked )
				{
					// Loads only Classid and Parentid for all classes so GetChildClass can walk
					// the tree in memory.
					ClassDataSet=new DataSet();
					command.CommandText="Select Classid,Parentid From aClass Order By Orderid";
					OleDbHelper.FillDataset((OleDbCommand)command,ClassDataSet,"Class");
					GetChildClass(Convert.ToInt32(Request.QueryString["id"]));
					ClassDataSet.Dispose();

					//更新样式或代码
					if ( ChildStyleChk.Checked && ChildClass!=null )
					{
						// TrimStart turns ",5,8" into "5,8" for the In list; descendants receive
						// the same quoted-or-null value as the class.
						command.CommandText="Update aClass Set ClassStyle=" + ClassStyle + " Where Classid In (" + ChildClass.TrimStart(',') + ")";
						command.ExecuteNonQuery();
					}
					if ( ChildCodeChk.Checked && ChildClass!=null )
					{
						command.CommandText="Update aClass Set HeadCode=" + HeadCode + "," + "FootCode=" + FootCode + " Where Classid In (" + ChildClass.TrimStart(',') + ")";
						command.ExecuteNonQuery();
					}
					if ( ChildClassTempChk.Checked && ChildClass!=null )
					{
						command.CommandText="Update aClass Set ClassTemp=" + ClassTemp + " Where Classid In (" + ChildClass.TrimStart(',') + ")";
						command.ExecuteNonQuery();
					}
					if ( ChildNewsTempChk.Checked && ChildClass!=null )
					{
						command.CommandText="Update aClass Set NewsTemp=" + NewsTemp + " Where Classid In (" + ChildClass.TrimStart(',') + ")";
						command.ExecuteNonQuery();
					}
				}

				//更改了父节点
				if (aClassDrop.SelectedIndex!=Convert.ToInt32(ViewState["SelectP"]))//父节点改变
				{
					// Descendants are loaded here only if no copy option loaded them above, so
					// ChildClass and ChildCount are never built twice.
					if (!ChildStyleChk.Checked && !ChildCodeChk.Checked && !ChildClassTempChk.Checked && !ChildNewsTempChk.Checked)
					{
						ClassDataSet=new DataSet();
						command.CommandText="Select Classid,Parentid From aClass Order By Orderid";
						OleDbHelper.FillDataset((OleDbCommand)command,ClassDataSet,"Class");
						GetChildClass(Convert.ToInt32(Request.QueryString["id"]));
						ClassDataSet.Dispose();
					}
					// A move happens only when the new parent lies outside the class's own block:
					// its index plus the ChildCount items after it. E.g. at index 4 with 2
					// descendants, picking 4, 5 or 6 does nothing, while 3 or 7 moves it.
					if (aClassDrop.SelectedIndex<Convert.ToInt32(ViewState["Select"]) || aClassDrop.SelectedIndex>Convert.ToInt32(ViewState["Select"])+ChildCount)
					{	
						//定义分类数据
						string Update=null;		//修改语句
						int ClassDepth=0;	//当前分类深度

						command.CommandText="Select Classid,Parentid,Orderid,Depth,LastNode From aClass Where Classid=" + Convert.ToInt32(Request.QueryString["id"]);
						DataReader=command.ExecuteReader();
						if (DataReader.Read())
						{
							ClassDepth=Convert.ToInt32(DataReader.GetValue(3));
							//处理原区块分类关系
							if (DataReader.GetBoolean(4))
							{
								// If the class was last, the sibling before it (Orderid-1) becomes
								// last; otherwise later siblings close the gap, e.g. 3 and 4
								// become 2 and 3 when 2 leaves.
								Update="Update aClass Set LastNode=true Where Parentid=" + Convert.ToInt32(DataReader.GetValue(1)) + " And Orderid="+ (Convert.ToInt32(DataReader.GetValue(2))-1);
							}
							else
							{
								Update="Update aClass Set Orderid=Orderid-1 Where Parentid="+Convert.ToInt32(DataReader.GetValue(1)) + " And Orderid>"+Convert.ToInt32(DataReader.GetValue(2));
							}
							// Closed before the command runs again, since an open reader occupies
							// the connection.
							DataReader.Close();
							command.CommandText=Update;
							command.ExecuteNonQuery();//执行修改语句
						}

						if (Convert.ToInt32(ViewState["Pid"])!=0)//原父节点不为0
						{
							command.CommandText="Update aClass Set Child=Child-1 Where Classid=" + Convert.ToInt32(ViewState["Pid"]);
							command.ExecuteNonQuery();
						}

						if (aClassDrop.SelectedIndex!=0)//父节点不为0
						{
							// The Child count is raised first, so the value read back is the
							// class's new Orderid, placing it last.
							command.CommandText="Update aClass Set Child=Child+1 Where Classid=" + Convert.ToInt32(aClassDrop.SelectedValue);
							command.ExecuteNonQuery();
							command.CommandText="Select Depth,Child From aClass Where Classid=" + Convert.ToInt32(aClassDrop.SelectedValue);
							DataReader=command.ExecuteReader();
							if (DataReader.Read())
							{
								// ClassDepth becomes the depth change: new parent depth minus old
								// depth plus one. Old depth 2 under a depth-0 parent gives -1,
								// written as Depth+-1.
								ClassDepth=Convert.ToInt32(DataReader.GetValue(0))-ClassDepth+1;
								Update="Update aClass Set Parentid=" + Convert.ToInt32(aClassDrop.SelectedValue) + ",Orderid=" + Convert.ToInt32(DataReader.GetValue(1))+ ",Depth=Depth+"+ClassDepth+",LastNode=true Where Classid="+Convert.ToInt32(Request.QueryString["id"]);
								DataReader.Close();
								command.CommandText=Update;
								command.ExecuteNonQuery();
							}
							
						}
						else
						{
							// At top level the change is minus the old depth, giving depth 0, and
							// Orderid is one past the current top-level count.
							ClassDepth=-ClassDepth;
							command.CommandText="Update aClass Set Parentid=0,Orderid=" + (Convert.ToInt32(OleDbHelper.ExecuteScalar("Select Count(Classid) From aClass Where Parentid=0"))+1)+ ",Depth=Depth+"+ClassDepth+",LastNode=true Where Classid="+Convert.ToInt32(Request.QueryString["id"]);
							command.ExecuteNonQuery();	
						}

						// Clears LastNode on the new parent's other children so only the moved
						// class stays last.
						command.CommandText="Update aClass Set LastNode=false Where Parentid=" + Convert.ToInt32(aClassDrop.SelectedValue) + " And LastNode=true And Classid<>"+Convert.ToInt32(Request.QueryString["id"]);
						command.ExecuteNonQuery();

						if (ChildClass!=null)
						{
							// Descendants shift by the same depth change as the class.
							command.CommandText="Update aClass Set Depth=Depth+" + ClassDepth + " Where Classid In (" + ChildClass.TrimStart(',') + ")";
							command.ExecuteNonQuery();
						}

					}
				}

				//记录继续动作
				command.CommandText="Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改新闻分类')";
				command.ExecuteNonQuery();
		
				//关闭连接并释放资源
				command.Connection.Close();
				command.Dispose();

				//更新配置
				WebSiteInfo SiteInfo=new WebSiteInfo();
				// Rebuilds the shared navigation tree and template info so other pages see the
				// edit.
				SiteInfo.SiteNavTreeInit();
				TempInfo SiteTemp=new TempInfo();
				SiteTemp.TempInfoInit();
			}
			
			// Runs whether or not validation passed.
			Response.Redirect("admin_class.aspx");

		}
		protected void Page_Load(object sender, EventArgs e)
		{
			// DataLoad runs only on the first request, so posted edits and the ViewState indexes
			// are not overwritten.
			if ( AdminCheck.Check(this,"Class") )
			{
				if (!Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}

	}
}
