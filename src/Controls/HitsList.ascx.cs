/*
 * Shows the ten most-hit approved articles, optionally narrowed by the Classid and Topicid query
 * values. Page_Load calls DataLoad, which reads the class row and finds the matching siteMapNode
 * in NavigateTree.Document. When that class cannot take articles itself, ShowClass widens the
 * filter to the node's direct children. The filter feeds one Top 10 query bound to ArticleRpt, and
 * NoHitsLit shows in its place when nothing comes back.
 */
namespace DaldeZo.Controls
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using DaldeZo.Function;
	using Data;

	/// <summary>
	///		HitsList 的摘要说明。
	/// </summary>
	public class HitsList : System.Web.UI.UserControl
	{
		protected Repeater ArticleRpt;
		protected Literal NoHitsLit;

		/// <summary>
		/// Comma-separated class ids for the in clause. It stays "0" when no class row is found, so
		/// the query then matches Classid 0.
		/// </summary>
		string ClassCollect = "0";
		int Classid = 0;
		/// <summary>
		/// Set by DataLoad before ShowClass runs, because ShowClass reads this node's children.
		/// </summary>
		System.Xml.XmlNode Node = null;
	
		#region 绑定数据库
		/// <summary>
		/// 数据绑定
		/// </summary>
		private void DataLoad()
		{
			string condition = "";
			// A missing value is null, which passes the first test and converts to 0, so the block
			// is skipped. A non-numeric value throws.
			if (this.Page.Request.QueryString["Classid"] != "" && Convert.ToInt32(this.Page.Request.QueryString["Classid"]) > 0)
			{
				IDataReader dr = OleDbHelper.ExecuteReader("Select Classid,CanAdd From aClass Where Classid=" + Convert.ToInt32(Request.QueryString["Classid"]));
				if (dr.Read()) 
				{
					Classid = Convert.ToInt32(dr.GetValue(0));
					ClassCollect = Classid.ToString();
					bool canAdd = dr.GetBoolean(1);
					for (int i = 0; i < NavigateTree.Document.GetElementsByTagName("siteMapNode").Count; i ++)
					{
						if (NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i).Attributes["Classid"].Value == Classid.ToString())
						{
							Node = NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i);
							// A class that accepts articles keeps only its own id. Otherwise its
							// children are added, e.g. Classid 5 with child nodes 7 and 8 gives
							// "5,7,8".
							if (canAdd) break;
							ShowClass();
							break;
						}
					}
				}
				dr.Close();
				condition += " And Classid in (" + ClassCollect + ")";
			}
			if (this.Page.Request.QueryString["Topicid"] != "" && Convert.ToInt32(this.Page.Request.QueryString["Topicid"]) > 0) 
			{
				condition += " And Topicid=" + Convert.ToInt32(this.Page.Request.QueryString["Topicid"]);
			}
			// Ties on hit count go to the higher Articleid.
			ArticleRpt.DataSource = OleDbHelper.ExecuteReader("Select Top 10 Articleid,Title,HighLight From Article Where Passed=true" + condition + " Order By Hits Desc,Articleid Desc");
			ArticleRpt.DataBind();
			((IDataReader)ArticleRpt.DataSource).Close();
			// The reader is already closed after binding, so the bound item count decides which of
			// the two controls shows.
			ArticleRpt.Visible = !(ArticleRpt.Items.Count == 0);
			NoHitsLit.Visible = !ArticleRpt.Visible;
			this.EnableViewState = false;
		}

		private void ShowClass() 
		{
			for (int i = 0; i < Node.ChildNodes.Count; i ++) 
			{
				// Only direct children are added, not deeper descendants.
				ClassCollect += "," + Node.ChildNodes[i].Attributes["Classid"].Value;
			}
		}
		#endregion

		#region 显示处理
		/// <summary>
		/// 获取新闻链接
		/// </summary>
		/// <param name="Pageid"></param>
		/// <param name="PageTitle"></param>
		/// <param name="Count"></param>
		/// <param name="HighLight"></param>
		/// <returns></returns>
		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid,PageTitle,Count,HighLight);
		}
		#endregion 

		#region Page_Load

		protected void Page_Load(object sender, EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			DataLoad();
		}	
		#endregion Page_Load
	}
}
