/*
 * Public page listing the approved articles of one category together with all of its descendant
 * categories. DataLoad reads the category row and applies its style, summary, head code and foot
 * code. It then finds the category's siteMapNode in NavigateTree's XML. From that node,
 * CreateClassNavigate builds the sidebar tree, ShowClass collects descendant ids and
 * CreateNavigate builds the breadcrumb. The collected id list then filters a paged article query,
 * whose links use rewritten or plain URLs depending on configuration.
 */
using System;
using DaldeZo.Function;
using DaldeZo.Strings;

namespace DaldeZo.Pages
{
	public partial class NewsList : BasePage
	{
		/// <summary>
		/// A comma-separated id list that starts with the category's own id. For category 5 with
		/// children 8 and 9, where 9 has child 12, ShowClass yields "5,8,9,12".
		/// </summary>
		private string ClassCollect;
		protected int Classid;
		protected string ClassName;
		protected string ClassNavigate;
		protected string ClassPic;
		protected string ClassSummary;
		protected string FootCode;
		protected string HeadCode;
		protected string NavigateMenu;
		protected string NextPrev;
		/// <summary>
		/// The matched siteMapNode. CreateNavigate moves it up to ancestors, so it must run after
		/// CreateClassNavigate and ShowClass.
		/// </summary>
		private System.Xml.XmlNode Node;
		protected string Pagination;
		//********遍历可见栏目
		private void CreateClassNavigate()
		{
			System.Text.StringBuilder ClassNavigator=new System.Text.StringBuilder();
			// A node with children, or a top-level node (parent Classid "0"), lists its parent's
			// children. The current one is shown open with its own children indented below it.
			// Otherwise the list moves one level up: it lists the grandparent's children and
			// expands the parent to show the current node's siblings. Each count in parentheses is
			// a node's number of direct children.
			if(Node.ChildNodes.Count>0 || Node.ParentNode.Attributes["Classid"].Value=="0")
			{
				for(int i=0;i<Node.ParentNode.ChildNodes.Count;i++)
				{
					if(Node.ParentNode.ChildNodes[i].Attributes["Classid"].Value==Classid.ToString())
					{
						ClassNavigator.Append("<img alt=\""+Node.Attributes["title"].Value+"\" src=\""+Common.ConfigInfo.StyleSheetPath+"folder_open.gif\" />");
						ClassNavigator.Append("<a href=\""+Node.Attributes["url"].Value+"\">"+Node.Attributes["title"].Value+"</a>("+Node.ChildNodes.Count+")<br />\r\n");
						for(int j=0;j<Node.ChildNodes.Count;j++)
						{
							ClassNavigator.Append("<img alt=\""+Node.ChildNodes[j].Attributes["title"].Value+"\" src=\""+Common.ConfigInfo.StyleSheetPath+"folder_close.gif\" style=\"margin-left: 10px\" />");
							ClassNavigator.Append("<a href=\""+Node.ChildNodes[j].Attributes["url"].Value+"\">"+Node.ChildNodes[j].Attributes["title"].Value+"</a>("+Node.ChildNodes[j].ChildNodes.Count+")<br />\r\n");
						}
					}
					else
					{
						ClassNavigator.Append("<img alt=\""+Node.ParentNode.ChildNodes[i].Attributes["title"].Value+"\" src=\""+Common.ConfigInfo.StyleSheetPath+"folder_close.gif\" />");
						ClassNavigator.Append("<a href=\""+Node.ParentNode.ChildNodes[i].Attributes["url"].Value+"\">"+Node.ParentNode.ChildNodes[i].Attributes["title"].Value+"</a>("+Node.ParentNode.ChildNodes[i].ChildNodes.Count+")<br />\r\n");
					}
				}
			}
			else
			{
				// This branch is reached only for a childless node below top level, so
				// Node.ParentNode.ParentNode is expected to exist.
				for(int i=0;i<Node.ParentNode.ParentNode.ChildNodes.Count;i++)
				{
					if(Node.ParentNode.ParentNode.ChildNodes[i].Attributes["Classid"].Value==Node.ParentNode.Attributes["Classid"].Value)
					{
						ClassNavigator.Append("<img alt=\""+Node.ParentNode.Attributes["title"].Value+"\" src=\""+Common.ConfigInfo.StyleSheetPath+"folder_close.gif\" />");
						ClassNavigator.Append("<a href=\""+Node.ParentNode.Attributes["url"].Value+"\">"+Node.ParentNode.Attributes["title"].Value+"</a>("+Node.ParentNode.ChildNodes.Count+")<br />\r\n");
						for(int j=0;j<Node.ParentNode.ChildNodes.Count;j++)
						{
							if(Node.ParentNode.ChildNodes[j].Attributes["Classid"].Value==Classid.ToString())
							{
								ClassNavigator.Append("<img alt=\""+Node.Attributes["title"].Value+"\" src=\""+Common.ConfigInfo.StyleSheetPath+"folder_open.gif\" style=\"margin-left: 10px\" />");
								ClassNavigator.Append("<a href=\""+Node.Attributes["url"].Value+"\">"+Node.Attributes["title"].Value+"</a>("+Node.ChildNodes.Count+")<br />\r\n");
							}
							else
							{
								ClassNavigator.Append("<img alt=\""+Node.ParentNode.ChildNodes[j].Attributes["title"].Value+"\" src=\""+Common.ConfigInfo.StyleSheetPath+"folder_close.gif\" style=\"margin-left: 10px\" />");
								ClassNavigator.Append("<a href=\""+Node.ParentNode.ChildNodes[j].Attributes["url"].Value+"\">"+Node.ParentNode.ChildNodes[j].Attributes["title"].Value+"</a>("+Node.ParentNode.ChildNodes[j].ChildNodes.Count+")<br />\r\n");
							}
						}
					}
					else
					{
						ClassNavigator.Append("<img alt=\""+Node.ParentNode.ParentNode.ChildNodes[i].Attributes["title"].Value+"\" src=\""+Common.ConfigInfo.StyleSheetPath+"folder_close.gif\" />");
						ClassNavigator.Append("<a href=\""+Node.ParentNode.ParentNode.ChildNodes[i].Attributes["url"].Value+"\">"+Node.ParentNode.ParentNode.ChildNodes[i].Attributes["title"].Value+"</a>("+Node.ParentNode.ParentNode.ChildNodes[i].ChildNodes.Count+")<br />\r\n");
					}
				}
			}
			ClassNavigate=ClassNavigator.ToString();
		}
		private void CreateNavigate()
		{
			// Recursion stops when the parent element is siteMap. Each step prepends the
			// ancestor's link and an arrow. For C under B under A, the plain title "C" becomes
			// link A → link B → C.
			if(Node.ParentNode.Name!="siteMap")
			{
				Node=Node.ParentNode;
				NavigateMenu="<a href='"+Node.Attributes["url"].Value+"' title='"+Node.Attributes["description"].Value+"'>"+Node.Attributes["title"].Value+"</a>&nbsp;→&nbsp;"+NavigateMenu;
				CreateNavigate();
			}
		}
		//********资料载入，绑定显示
		private void DataLoad()
		{
			// When the helper rejects the Classid value, the page goes to the error redirect.
			if(StringHandler.CheckIsNumberAndValiable(Request.QueryString["Classid"]))
			{
				Classid=Convert.ToInt32(Request.QueryString["Classid"]);
				System.Data.IDataReader DataReader=Data.OleDbHelper.ExecuteReader("Select Classid,ClassName,Parentid,Child,CanAdd,ShowPic,ClassPic,ClassStyle,ClassSummary,HeadCode,FootCode From aClass Where Classid="+Classid);
				if(DataReader.Read())
				{
					Header.Title=ApplicationInfo.ApplicationName+" - 新闻列表";
					HeaderTextInfo header=new HeaderTextInfo();
					header.DefaultStyle=Common.ConfigInfo.StyleSheet;
					this.EnableViewState=false;
					//输出设置
					Response.BufferOutput=false;
					//获得栏目基本信息
					Classid=Convert.ToInt32(DataReader.GetValue(0));
					ClassCollect=Classid.ToString();
					ClassName=DataReader.GetString(1);
					int ParentId=Convert.ToInt32(DataReader.GetValue(2));
					int Child=Convert.ToInt32(DataReader.GetValue(3));
					Header.Title=ClassName+" - "+ApplicationInfo.ApplicationName;
					bool Add=DataReader.GetBoolean(4);
					ClassPicPH.Visible=DataReader.GetBoolean(5);
					// A null picture falls back to the default image. A null style, summary, head
					// code or foot code keeps the value already set.
					ClassPic=DataReader.IsDBNull(6)?"Images/no_picture.gif":DataReader.GetString(6);
					header.DefaultStyle=DataReader.IsDBNull(7)?header.DefaultStyle:DataReader.GetString(7);
					ClassSummary=DataReader.IsDBNull(8)?null:DataReader.GetString(8);
					header.Description=ClassSummary==null?header.Description:ClassSummary;
					//应用栏目样式
					header.GetDefaultHeader(this,null);
					HeadCode=DataReader.IsDBNull(9)?HeadCode:DataReader.GetString(9);
					FootCode=DataReader.IsDBNull(10)?FootCode:DataReader.GetString(10);
					//********载入栏目菜单
					for(int i=0;i<NavigateTree.Document.GetElementsByTagName("siteMapNode").Count;i++)
					{
						if(NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i).Attributes["Classid"].Value==Classid.ToString())
						{
							Node=NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i);
							NavigateMenu=Node.Attributes["title"].Value;
							CreateClassNavigate();
							ShowClass(Node);
							CreateNavigate();
							break;
						}
					}
					//********绑定数据表格
					String Fieldname="Articleid,Title,Summary,TitleImg,SortTop,AddTime,HighLight,Hits";
					PagedDataSet pds=new PagedDataSet();
					// Filters to approved articles in ClassCollect, sorted by SortTop then
					// Articleid, descending. The page size comes from ListNum.
					pds.DataSource("Article","Articleid",Fieldname,"Classid in ("+ClassCollect+") And Passed=true","SortTop,Articleid",PagedDataSet.SortBy.Desc,(int)Common.ConfigInfo.ListNum,Convert.ToInt32(Request.QueryString["page"]));
					// With rewriting on, the links are built from "c" plus the id and the
					// configured extension. Otherwise they use newslist.aspx with Classid as a
					// query value.
					if(Common.ConfigInfo.Rewriter)
					{
						NextPrev=ReWriteLink.GetNextPrev("c"+Classid,Common.ConfigInfo.UrlRewriteExt,pds.PageCount,pds.CurrentPage,true);
						Pagination=ReWriteLink.GetNumericPages("c"+Classid,Common.ConfigInfo.UrlRewriteExt,pds.PageCount,pds.CurrentPage,false,true);
					}
					else
					{
						NextPrev=PagedLink.GetNextPrev("newslist.aspx","Classid="+Classid,pds.PageCount,pds.CurrentPage,true);
						Pagination=PagedLink.GetNumericPages("newslist.aspx","Classid="+Classid,pds.PageCount,pds.CurrentPage,false,true);
					}
					pds.Connection.Open();
					ArticleList.DataSource=pds.SelectCommand.ExecuteReader();
					ArticleList.DataBind();
					pds.Connection.Close();
					pds.Dispose();
				}
				else
				{
					Response.Redirect("error.aspx?error=dataload");
				}
				// The category reader stays open until the article list has been bound.
				DataReader.Close();
			}
			else
			{
				Response.Redirect("error.aspx?error=dataload");
			}
		}
		/// <summary>
		/// These static wrappers let binding expressions in the markup call the TextConvert link
		/// builders directly.
		/// </summary>
		protected static string GetNewsImgLink(int Pageid,string PageTitle,string TitleImg,int Height,int Width)
		{
			return TextConvert.GetNewsImgLink(Pageid,PageTitle,TitleImg,Height,Width);
		}
		protected static string GetNewsLink(int Pageid,string PageTitle,int Count,bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid,PageTitle,Count,HighLight);
		}
		protected static string GetNewsLink(int Pageid,string PageTitle,int Count,DateTime Time,bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid,PageTitle,Count,Time,HighLight);
		}
		protected void Page_Load(object sender,System.EventArgs e)
		{
			// No permission or postback check, so every request reloads the data.
			DataLoad();
		}
		//********遍历子栏目,获得栏目ID数组
		private void ShowClass(System.Xml.XmlNode node)
		{
			// Walks the tree depth-first in pre-order, appending each descendant's Classid after
			// its parent's.
			for(int i=0;i<node.ChildNodes.Count;i++)
			{
				ClassCollect+=","+node.ChildNodes[i].Attributes["Classid"].Value;
				ShowClass(node.ChildNodes[i]);
			}
		}
	}
}
