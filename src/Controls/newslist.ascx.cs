/*
 * Shows the latest articles grouped under each visible top-level class, counting articles from all
 * of that class's descendants. The first request builds a DataSet with a ParentClass table and an
 * Article table joined by a relation, then caches a copy under "LastNews" for later requests.
 * GetChildClass fills ClassCollect by walking NavigateTree.InfinityTree recursively.
 */
namespace DaldeZo.Controls
{
	using System;
	using System.Data;

	public partial class LastNewsList : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList ArticleList;

		/// <summary>
		/// Holds a comma-separated id list for the parent class being processed plus all of its
		/// descendants. It is reset for each parent.
		/// </summary>
		private string ClassCollect;

		/// <summary>
		/// These static helpers forward their arguments unchanged to the matching TextConvert
		/// methods.
		/// </summary>
		protected static string GetClassImgLink(int Pageid, string PageTitle, string TitleImg, bool target)
		{
			return TextConvert.GetClassImgLink(Pageid, PageTitle, TitleImg, target);
		}

		protected static string GetClassImgLink(int Pageid, string PageTitle, string TitleImg, int Height, int Width, bool target)
		{
			return TextConvert.GetClassImgLink(Pageid, PageTitle, TitleImg, Height, Width,target);
		}

		protected static string GetClassLink(int Pageid, string PageTitle, bool target)
		{
			return TextConvert.GetClassLink(Pageid, PageTitle, target);
		}

		protected static string GetNewsImgLink(int Pageid, string PageTitle, string TitleImg, int Height, int Width)
		{
			return TextConvert.GetNewsImgLink(Pageid, PageTitle, TitleImg, Height, Width);
		}

		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid, PageTitle, Count, HighLight);
		}

		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, DateTime Time, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid, PageTitle, Count, Time, HighLight);
		}

		private void DataLoad()
		{
			if (Cache["LastNews"] != null)
			{
				ArticleList.DataSource = ((DataSet)Cache["LastNews"]).Tables["ParentClass"];
				ArticleList.DataBind();
			}
			else
			{
				DataSet ArticleSet = new DataSet();
				Data.OleDbHelper.FillDataset("Select Classid,ClassName,ClassPic,ClassSummary From aClass Where Depth=0 And OnClass=True Order By Orderid", ArticleSet, new string[] { "ParentClass" });
				// With no top-level classes, nothing is bound or cached, so the query runs again
				// on the next request.
				if (ArticleSet.Tables["ParentClass"].Rows.Count > 0)
				{
					for (int i = 0; i < ArticleSet.Tables["ParentClass"].Rows.Count; ++i)
					{
						// The list is reset to the parent's own id, for example "3", before
						// GetChildClass appends ",7,9".
						ClassCollect = ArticleSet.Tables["ParentClass"].Rows[i]["Classid"].ToString();
						GetChildClass(Convert.ToInt32(ArticleSet.Tables["ParentClass"].Rows[i]["Classid"]));
						// Each parent adds up to NewsNum rows to the same Article table. Each row
						// is tagged with the parent's id as a constant Parentid column so the
						// relation can match it.
						string SqlString = "Select Top " + Common.ConfigInfo.NewsNum + " Articleid,Title,AddTime,HighLight," + ArticleSet.Tables["ParentClass"].Rows[i]["Classid"] + " As Parentid From Article Where Classid in (" + ClassCollect + ") And Passed=true Order By Articleid Desc";
						Data.OleDbHelper.FillDataset(SqlString, ArticleSet, new string[] { "Article" });
					}

					DataColumn parentColumn = ArticleSet.Tables["ParentClass"].Columns["Classid"];
					DataColumn childColumn = ArticleSet.Tables["Article"].Columns["Parentid"];
					// Adding the relation requires every Parentid to exist in ParentClass.Classid.
					// This holds because each value was copied from that table.
					ArticleSet.Relations.Add("Relation_Article", parentColumn, childColumn);

					// The cache receives a separate copy, so the set disposed below is a different
					// object from the cached one.
					Cache["LastNews"] = ArticleSet.Copy();
					ArticleList.DataSource = ArticleSet.Tables["ParentClass"].DefaultView;
					ArticleList.DataBind();
				}

				ArticleSet.Dispose();
			}

			EnableViewState = false;
		}

		private void GetChildClass(int Pid)
		{
			for (int i = 0; i < Function.NavigateTree.InfinityTree.Rows.Count; i++)
			{
				// The walk is depth-first. With rows 7 (parent 3) and 9 (parent 7),
				// GetChildClass(3) appends ",7" and then recurses to append ",9". Parentid links
				// must not form a cycle, or the recursion never ends.
				if (Convert.ToInt32(Function.NavigateTree.InfinityTree.Rows[i]["Parentid"]) == Pid)
				{
					ClassCollect += ","+Function.NavigateTree.InfinityTree.Rows[i]["Classid"];
					GetChildClass(Convert.ToInt32(Function.NavigateTree.InfinityTree.Rows[i]["Classid"]));
				}
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
