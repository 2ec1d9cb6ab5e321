/*
 * Lets a logged-in member compose a news article, possibly across several pages, and insert it
 * into Article. When ConfigInfo.AddNews is off, only VIP members may do this. While the member
 * writes, the draft is kept per member in Article_temp as one string: pages are joined by
 * "<page>", and each page is its title, "<caption>", then its body. PageDrop lists the pages by
 * position, and ViewState["Page"] holds the index of the page now in the editor. The add, delete
 * and navigation handlers each read the draft, splice the editor's page in or out, and write it
 * back; the submit handler merges the editor page, inserts the article and increments the member's
 * AddNum.
 */
namespace DaldeZo.Pages
{
	#region 引用命名空间
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.SessionState;
	using DaldeZo.Data;
	using DaldeZo.Function;
    #endregion 引用命名空间

    #region NewsAdd 类
    /// <summary>
    /// 新闻添加页。
    /// </summary>
    public class NewsAdd : BasePage
	{
		#region 定义成员
		protected System.Web.UI.UserControl UC_CopyRight;    
		protected System.Web.UI.WebControls.RegularExpressionValidator NkeyValRE;
		protected System.Web.UI.WebControls.Button ArticleAddBtn;
		/// <summary>
		/// One reader field reused by every handler; each use closes it before the next query.
		/// </summary>
		private IDataReader DataReader;           
		protected System.Web.UI.HtmlControls.HtmlHead Head1;            
		protected System.Web.UI.WebControls.CheckBox HeadLineChk;
		protected System.Web.UI.WebControls.CheckBox HighLightChk;
		protected System.Web.UI.WebControls.CheckBox ImgNewsChk;
		protected System.Web.UI.WebControls.CheckBox IndexTopChk;
		protected System.Web.UI.WebControls.TextBox AuthorEmailTxt;
		protected System.Web.UI.WebControls.TextBox AuthorTxt;
		protected System.Web.UI.WebControls.TextBox NkeyTxt;
		protected System.Web.UI.WebControls.TextBox SourceTxt;
		protected System.Web.UI.WebControls.TextBox SourceUrlTxt;
		protected System.Web.UI.WebControls.CheckBox ReMarkChk;
		protected System.Web.UI.WebControls.DropDownList aClassDrop;
		protected FreeTextBoxControls.FreeTextBox PageContent;
		protected System.Web.UI.WebControls.Button PageAdd;
		protected System.Web.UI.WebControls.Button PageDel; 
		protected System.Web.UI.WebControls.DropDownList  PageDrop;
		protected System.Web.UI.WebControls.RequiredFieldValidator PageContentValR;
		protected System.Web.UI.WebControls.RequiredFieldValidator PageValR;
		protected System.Web.UI.WebControls.RequiredFieldValidator SummaryValR;        
		protected System.Web.UI.WebControls.TextBox PageTxt;
		protected System.Web.UI.WebControls.CheckBox SortTopChk;
		protected System.Web.UI.WebControls.TextBox SummaryTxt;
		protected System.Web.UI.WebControls.TextBox TitleImgTxt;
		protected System.Web.UI.WebControls.TextBox TitleTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator TitleValR;
		protected System.Web.UI.WebControls.DropDownList TopicDrop;
		protected System.Web.UI.WebControls.RegularExpressionValidator aClassValRE;
		protected System.Web.UI.HtmlControls.HtmlForm ArticleForm;
		protected System.Web.UI.UserControl UC_NavigateList;
		/// <summary>
		/// Working copy of the draft string. It ends wrapped in single quotes so that it can be
		/// concatenated directly into SQL.
		/// </summary>
		private string Content;	
		/// <summary>
		/// Holds the member name already wrapped in quotes, e.g. 'tom', ready for WHERE clauses and
		/// inserts.
		/// </summary>
		private string MemberName;
		#endregion 定义成员

		#region 文章添加
		protected void ArticleAddBtn_Click(object sender, System.EventArgs e)
		{
			if (Page.IsValid)
			{
				int classid=Convert.ToInt32(aClassDrop.SelectedValue);
				string title=@"'"+TextFormat.InString(TitleTxt.Text)+@"'";
				string summary=@"'"+TextFormat.InMultiLine(SummaryTxt.Text,255)+@"'";
				MemberName=@"'"+TextFormat.InString(Request.Cookies["MemberName"].Value)+@"'";
				// Optional text fields become the bare SQL word null when empty, and a quoted
				// literal otherwise.
				string nkey=(NkeyTxt.Text != "") ? @"'"+TextFormat.InString(NkeyTxt.Text)+@"'" : "null";
				string titleimg=(TitleImgTxt.Text != "") ? @"'"+TextFormat.InString(TitleImgTxt.Text)+@"'" : "null";
				// Index 0 is the "选择专题" placeholder inserted by DataLoad, so choosing no topic
				// stores 0.
				int topicid=(TopicDrop.SelectedIndex != 0) ? Convert.ToInt32(TopicDrop.SelectedValue) : 0; 
				string source=(SourceTxt.Text !="") ? @"'"+TextFormat.InString(SourceTxt.Text)+@"'" : "null";
				string sourceUrl=(SourceUrlTxt.Text !="") ? @"'"+TextFormat.InStrUrl(SourceUrlTxt.Text)+@"'" : "null";
				string author=(AuthorTxt.Text !="") ? @"'"+TextFormat.InString(AuthorTxt.Text)+@"'" : "null";
				string authorEmail=(AuthorEmailTxt.Text !="") ? @"'"+TextFormat.InStrUrl(AuthorEmailTxt.Text)+@"'" : "null";			
				// The article is marked passed at once only when ConfigInfo.Passed is false;
				// otherwise it waits for review and the second message is shown.
				bool passed=!DaldeZo.Common.ConfigInfo.Passed;
				// Default content for a single-page article: the editor's title and body only.
				Content=@"'"+TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText+@"'";
				// With several pages, the stored draft is loaded and the editor's page replaces
				// the slot at PageDrop.SelectedIndex. If no draft row is found, the single-page
				// content above is kept.
				if (PageDrop.Items.Count > 1)
				{
					DataReader=OleDbHelper.ExecuteReader(@"Select Content From Article_temp Where MemberName="+MemberName);
					if(DataReader.Read())
					{
						Content=DataReader.GetString(0);
						DataReader.Close();
						string[] Page=System.Text.RegularExpressions.Regex.Split(Content,@"<page>");		
						if (PageDrop.SelectedIndex==0)
						{
							Content=TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText;
						}						
						for(int i=0; i<PageDrop.Items.Count;i++)
						{
							if (i==0 && PageDrop.SelectedIndex>0)
							{
								// Pages read back from the database are re-quoted by doubling
								// single quotes, since they go back inside a quoted SQL literal.
								Content=Page[i].Replace(@"'",@"''");
							}
							else if (i==PageDrop.SelectedIndex && i>0)
							{
								Content=Content+@"<page>"+TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText;
							}
							else if (i>0 && i!=PageDrop.SelectedIndex)
							{
								Content=Content+@"<page>"+Page[i].Replace(@"'",@"''");			
							}
						}
						Content=@"'"+Content+@"'";
					}
				}
				StringBuilder CommandText=new StringBuilder();
				CommandText.Append(@"Insert Into Article (Classid,Title,Content,Summary,Nkey,IndexTop,HeadLine,HighLight,Passed,SortTop,ImgNews,TitleImg,Topicid,AddUserName,Source,SourceUrl,Author,AuthorEmail,ReMark) Values");
				// Checkbox states are concatenated as the bool text True or False.
				CommandText.Append(@"("+classid+@","+title+@","+Content+@","+summary+@","+nkey+@","+IndexTopChk.Checked+@","+HeadLineChk.Checked+@","+HighLightChk.Checked+@","+passed+@","+SortTopChk.Checked+@","+ImgNewsChk.Checked+@","+titleimg+@","+topicid+@","+MemberName+@","+source+@","+sourceUrl+@","+author+@","+authorEmail+@","+ReMarkChk.Checked+@")");
				OleDbHelper.ExecuteNonQuery(CommandText.ToString());
				// Counts the submission against the member whichever approval path is taken.
				OleDbHelper.ExecuteNonQuery(@"Update Member Set AddNum=AddNum+1 Where MemberName="+MemberName);
				if(passed)
				{
					MessageBox.Show("添加新闻成功。","index.aspx");
				}
				else
				{
					MessageBox.Show("添加新闻成功，请等待管理员审核。","index.aspx");
				}
			}
		}
		#endregion 文章添加
		
		#region 数据加载
		private void DataLoad()
		{			
			bool TmpCanAdd=false;
			// With AddNews on, any member who passed the cookie check in Page_Load may add.
			// Otherwise a VIP row matching both cookies is required.
			if (DaldeZo.Common.ConfigInfo.AddNews) TmpCanAdd=true;
			else
			{
				DataReader=OleDbHelper.ExecuteReader(@"Select Memberid From Member Where MemberName='"+TextFormat.InString(Request.Cookies["MemberName"].Value)+@"' And MemberPass='"+TextFormat.InString(Request.Cookies["MemberPass"].Value)+@"' And Vip=true");
				// The reader is closed before redirecting, because Response.Redirect(url) ends the
				// response and the Close below would not run.
				if (DataReader.Read()) TmpCanAdd=true; else {DataReader.Close(); Response.Redirect(@"error.aspx?error=notvip");}
				DataReader.Close();
			}
			if (TmpCanAdd)
			{
				PageContent.ConvertMedia=true;	
				PageDrop.AutoPostBack=true;
				PageDrop.Attributes["onchange"]=@"if (!Page_ClientValidate()) alert('请输入分页标题及内容。');";
				PageDel.CausesValidation=false;
				// On the client the delete button disables itself when only one page option is
				// left. The server also ignores deletes in that case.
				PageDel.OnClientClick="if (PageDrop.options.length == 1) this.disabled = true;";				
				// The first valid click relabels the button to "请稍候……", and a second click then
				// disables it, so the form is not posted twice.
				ArticleAddBtn.OnClientClick="if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
				aClassValRE.ControlToValidate="aClassDrop";
				// Classes that do not allow adding get value "0" below, and this pattern rejects
				// "0". Such classes are therefore listed but cannot be submitted.
				aClassValRE.ValidationExpression=@"[1-9]\d*";
				TitleValR.ControlToValidate="TitleTxt";
				PageValR.ControlToValidate="PageTxt";
                PageContentValR.ControlToValidate = "PageContent";
				SummaryValR.ControlToValidate="SummaryTxt";
				NkeyValRE.ControlToValidate="NkeyTxt";
				// The validator must match the whole text: a first character that is not a digit,
				// then at least one more character. "a1" passes; "1a" and "a" fail.
				NkeyValRE.ValidationExpression=@"[\D].+";
				TopicDrop.DataSource=OleDbHelper.ExecuteReader(@"Select Topicid,Topic From aTopic Order By Topicid Desc");
				TopicDrop.DataTextField="Topic";
				TopicDrop.DataValueField="Topicid";
				TopicDrop.DataBind();				
				((IDataReader)TopicDrop.DataSource).Close();
				for (int i=0; i<TopicDrop.Items.Count; i++)
				{
					// Tree glyphs are added to topic names: the last item gets └ and every earlier
					// one gets ├.
					if (i==TopicDrop.Items.Count-1) TopicDrop.Items[i].Text="└"+TopicDrop.Items[i].Text;
					else TopicDrop.Items[i].Text="├"+TopicDrop.Items[i].Text;
				}
				// Placeholder with value 0 at the top, which ArticleAddBtn_Click treats as no
				// topic.
				TopicDrop.Items.Insert(0,"");
				TopicDrop.Items[0].Text="选择专题";
				TopicDrop.Items[0].Value="0";
				for (int i=0; i<NavigateTree.InfinityTree.Rows.Count;i++)
				{
                    // Text is the tree label. The value is the Classid only when CanAdd is true,
                    // and "0" otherwise.
                    ListItem tmpItem = new ListItem(NavigateTree.InfinityTree.Rows[i]["StrTree"].ToString(), (Convert.ToBoolean(NavigateTree.InfinityTree.Rows[i]["CanAdd"]))? NavigateTree.InfinityTree.Rows[i]["Classid"].ToString() : "0"); //项增加。
                    aClassDrop.Items.Add(tmpItem);
				}
				// The editor starts on page 0.
				ViewState["Page"]=0;
			}			
		}
		#endregion 数据加载
		
		#region Page_Load 事件
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Both member cookies are required on every request; otherwise the user is sent to the
			// logout error.
			if (Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"]!=null)
			{
				Header.Title = ApplicationInfo.ApplicationName + @" - 添加新闻";
				HeaderTextInfo myHeaderTextInfo=new HeaderTextInfo();
				myHeaderTextInfo.DefaultStyle=DaldeZo.Common.ConfigInfo.StyleSheet;
				myHeaderTextInfo.GetDefaultHeader(this,null);
				// Controls are filled only on the first request and keep their state through
				// postbacks.
				if (!Page.IsPostBack)
				{
					DataLoad();
				}
				else
				{
					// Each postback re-checks the cookies with a parameterized count query. The
					// VIP condition is added when AddNews is off, matching the check in DataLoad.
					System.Data.OleDb.OleDbCommand cmd=OleDbHelper.CreateCommand(@"Select Count(Memberid) From Member Where MemberName=? And MemberPass=?"+(DaldeZo.Common.ConfigInfo.AddNews ? "" : " And Vip=true"));
					cmd.Parameters.AddWithValue("@MemberName",TextFormat.InString(Request.Cookies["MemberName"].Value));
					cmd.Parameters.AddWithValue("@MemberPass",TextFormat.InString(Request.Cookies["MemberPass"].Value));
					cmd.Connection.Open();
					int found=Convert.ToInt32(cmd.ExecuteScalar());
					cmd.Connection.Close();
					if (found==0) Response.Redirect(DaldeZo.Common.ConfigInfo.AddNews ? @"error.aspx?error=logout" : @"error.aspx?error=notvip");
				}
			}
			else Response.Redirect(@"error.aspx?error=logout");
		}
		#endregion Page_Load 事件
		
		#region 添加按钮
		protected void PageAdd_Click(object sender, System.EventArgs e)
		{
			if (Page.IsValid)
			{
				MemberName=@"'"+TextFormat.InString(Request.Cookies["MemberName"].Value)+@"'";
				// While the article has one page, the draft row is inserted or overwritten with
				// the editor's page.
				if (PageDrop.Items.Count == 1)
				{
					// The trailing "<page><caption>" stores an empty second page for the slot
					// about to be added.
					Content=@"'"+TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText+@"<page><caption>'";
					DataReader=OleDbHelper.ExecuteReader(@"Select MemberName From Article_temp Where MemberName="+MemberName);
					bool exist=DataReader.Read();
					DataReader.Close();
					string TmpSql="";
					if(exist)
					{
						TmpSql=@"Update Article_temp Set Content="+Content+ @" Where MemberName="+MemberName;
					}
					else
					{
						TmpSql=@"Insert Into Article_temp (Content,MemberName) Values("+Content+@","+MemberName+@")";
					}
					OleDbHelper.ExecuteNonQuery(TmpSql);
				}
				else
				{
					DataReader=OleDbHelper.ExecuteReader(@"Select Content From Article_temp Where MemberName="+MemberName);
					if(DataReader.Read())
					{
						Content=DataReader.GetString(0);
						DataReader.Close();
						string[] Page=System.Text.RegularExpressions.Regex.Split(Content,@"<page>");		
						// The draft is rebuilt with the editor's page at index ViewState["Page"],
						// followed by an empty page. For example, pages A,B,C with the editor on 1
						// become A,B',empty,C.
						if (Convert.ToInt32(ViewState["Page"])==0)
						{
							Content=TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText+@"<page><caption>";
						}						
						for(int i=0; i<PageDrop.Items.Count;i++)
						{
							if (i==0 && Convert.ToInt32(ViewState["Page"])>0)
							{
								Content=Page[i].Replace(@"'",@"''");
							}
							else if (i==Convert.ToInt32(ViewState["Page"]) && i>0)
							{
								Content=Content+@"<page>"+TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText+@"<page><caption>";
							}
							else if (i != Convert.ToInt32(ViewState["Page"]) && i>0)
							{
								Content=Content+@"<page>"+Page[i].Replace(@"'",@"''");			
							}
						}
						Content=@"'"+Content+@"'";
						OleDbHelper.ExecuteNonQuery(@"Update Article_temp Set Content="+Content+@" Where MemberName="+MemberName);
					}
				}				
				// Dropdown labels are positional, so a label is appended at the end. Moving the
				// selection forward lands on the new empty slot, which sits right after the edited
				// page.
				PageDrop.Items.Add(@"第"+(PageDrop.Items.Count+1) +@"页");
				PageDrop.SelectedIndex=PageDrop.SelectedIndex+1;
				ViewState["Page"]=PageDrop.SelectedIndex;
				PageTxt.Text="";
				PageContent.Text="";
			}
		}
		#endregion 添加按钮

		#region 删除按钮
		protected void PageDel_Click(object sender, System.EventArgs e)
		{
			// A single remaining page can never be deleted.
			if (PageDrop.Items.Count > 1)
			{
				MemberName=@"'"+TextFormat.InString(Request.Cookies["MemberName"].Value)+@"'";
				DataReader=OleDbHelper.ExecuteReader(@"Select Content From Article_temp Where MemberName="+MemberName);
				if(DataReader.Read())
				{
					Content=DataReader.GetString(0);
					DataReader.Close();
					string[] Page=System.Text.RegularExpressions.Regex.Split(Content,@"<page>");
					string TmpC="";
					for(int i=0; i<PageDrop.Items.Count;i++)
					{
						// The first kept page starts the rebuilt string: page 1 when page 0 is
						// deleted, otherwise page 0. Later pages are appended except the selected
						// one; for example, A,B,C deleting 1 gives A<page>C.
						if (i==(PageDrop.SelectedIndex==0?1:0))
						{
							Content=Page[i].Replace(@"'",@"''");
						}
						else if (i != PageDrop.SelectedIndex && i>0)
						{
							Content=Content+@"<page>"+Page[i].Replace(@"'",@"''");			
						}
					}
					Content=@"'"+Content+@"'";					
					OleDbHelper.ExecuteNonQuery(@"Update Article_temp Set Content="+Content+@" Where MemberName="+MemberName);
					// The editor is loaded with a neighbour page. After deleting page 0, the old
					// page 1 becomes the new page 0 and the selection stays. Otherwise the
					// preceding page is shown and the selection moves back one.
					if (PageDrop.SelectedIndex==0)
					{
						TmpC=Convert.ToString(Page[PageDrop.SelectedIndex+1]);
					}
					else
					{
						TmpC=Convert.ToString(Page[PageDrop.SelectedIndex-1]);
						PageDrop.SelectedIndex=PageDrop.SelectedIndex-1;
					}
					string[] Pager=System.Text.RegularExpressions.Regex.Split(TmpC,@"<caption>");
					PageTxt.Text=TextFormat.OutString(Pager[0]);
					PageContent.Text=Pager[1];
				}
				// Because labels are positional, dropping the last label leaves the remaining ones
				// numbered 1..n.
				PageDrop.Items.RemoveAt(PageDrop.Items.Count-1);
				ViewState["Page"]=PageDrop.SelectedIndex;
			}
		}
		#endregion 删除按钮

		#region 分页导航
		protected void PageDrop_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Navigation only proceeds when the editor's page is filled in. Otherwise the dropdown
			// reverts to the page recorded in ViewState.
			if ( PageTxt.Text!="" && PageContent.Text!="")
			{
				MemberName=@"'"+TextFormat.InString(Request.Cookies["MemberName"].Value)+@"'";
				DataReader=OleDbHelper.ExecuteReader(@"Select Content From Article_temp Where MemberName="+MemberName);
				if(DataReader.Read())
				{
					Content=DataReader.GetString(0);
					DataReader.Close();
					string[] Page=System.Text.RegularExpressions.Regex.Split(Content,@"<page>");
					// The newly chosen page is taken from the draft as stored before this save, so
					// the editor shows its saved title and body.
					string TmpC=Page[PageDrop.SelectedIndex];
					string[] Pager=System.Text.RegularExpressions.Regex.Split(TmpC,@"<caption>");
					// The editor's page is written back into the slot it came from
					// (ViewState["Page"]), not into the newly selected slot.
					if (Convert.ToInt32(ViewState["Page"])==0)
					{
						Content=TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText;
					}						
					for(int i=0; i<PageDrop.Items.Count;i++)
					{
						if (i==0 && Convert.ToInt32(ViewState["Page"])>0)
						{
							Content=Page[i].Replace(@"'",@"''");
						}
						else if (i==Convert.ToInt32(ViewState["Page"]) && i>0)
						{
							Content=Content+@"<page>"+TextFormat.InString(PageTxt.Text)+@"<caption>"+PageContent.InDataBaseText;
						}
						else if (i>0 && i!=Convert.ToInt32(ViewState["Page"]))
						{
							Content=Content+@"<page>"+Page[i].Replace(@"'",@"''");			
						}
					}
					Content=@"'"+Content+@"'";
					OleDbHelper.ExecuteNonQuery(@"Update Article_temp Set Content="+Content+@" Where MemberName="+MemberName);
					PageTxt.Text=TextFormat.OutString(Pager[0]);
					PageContent.Text=Pager[1];
				}
				// The newly selected page is now the one held in the editor.
				ViewState["Page"]=PageDrop.SelectedIndex;
			}
			else PageDrop.SelectedIndex = Convert.ToInt32(ViewState["Page"]);
		}
		#endregion 分页导航
	}
	#endregion NewsAdd 类
}
