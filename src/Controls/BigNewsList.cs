/*
 * This user control renders two lists: a picture strip of up to TopImgNum image articles and a
 * headline list of up to TopNewsNum articles. The headline list is built once and kept in the
 * Cache under "BigNews". On a cache miss, each headline row gets a ClassName found by matching its
 * Classid against NavigateTree.InfinityTree, and a copy of the table is stored. The protected
 * static helpers pass their arguments to TextConvert. Each list is shown only when it bound at
 * least one item; otherwise its empty-state control appears.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Controls
{
	///<summary>
	///返回新闻列表控件
	///</summary>
	public class BigNewsList : System.Web.UI.UserControl
	{
		///<summary>
		///文章列表
		///</summary>
		protected System.Web.UI.WebControls.Repeater ArticleRpt;

		///<summary>
		///无文章提示
		///</summary>
		protected System.Web.UI.WebControls.Literal NoArticleLit;

		///<summary>
		///无图片提示
		///</summary>
		protected System.Web.UI.WebControls.PlaceHolder NoPicturePH;

		///<summary>
		///图片列表
		///</summary>
		protected System.Web.UI.WebControls.Repeater PictureRpt;

		///<summary>
		///载入数据
		///</summary>
		private void DataLoad()
		{
			// The picture query takes approved image articles flagged IndexTop, newest first. It
			// runs on every load; only the headline list is cached.
			PictureRpt.DataSource = DaldeZo.Data.OleDbHelper.ExecuteReader("Select Top " + Common.ConfigInfo.TopImgNum + " Articleid,Title,HighLight,TitleImg From Article Where ImgNews=true And IndexTop=true And Passed=true Order By Articleid Desc");
			PictureRpt.DataBind();
			((IDataReader)PictureRpt.DataSource).Close();
			// With no pictures, the repeater is hidden and the NoPicturePH placeholder is shown
			// instead.
			PictureRpt.Visible = PictureRpt.Items.Count != 0;
			NoPicturePH.Visible = !PictureRpt.Visible;

			// On a cache hit, both the headline query and the class-name lookup are skipped.
			if (Cache["BigNews"] != null)
			{

				ArticleRpt.DataSource = (DataTable)Cache["BigNews"];
				ArticleRpt.DataBind();
				ArticleRpt.Visible = ArticleRpt.Items.Count != 0;
				NoArticleLit.Visible = !ArticleRpt.Visible;	
			}
			else
			{

				DataSet DataSet = new DataSet();
				// Jet stores true as -1, so ascending IndexTop puts index-top rows before
				// headline-only ones. Desc applies only to Articleid, so each of those groups is
				// ordered newest first.
				DaldeZo.Data.OleDbHelper.FillDataset("Select Top " + Common.ConfigInfo.TopNewsNum + " Articleid,Classid,Title,AddTime,HighLight,IndexTop From Article Where (IndexTop=true Or HeadLine=true) Order By IndexTop,Articleid Desc", DataSet, new string[] { "TopNews" });
				DataSet.Tables["TopNews"].Columns.Add("ClassName", typeof(string));
				for (int i = 0; i < DataSet.Tables["TopNews"].Rows.Count; i++)
				{
					// Each row scans the whole class tree. Rows whose Classid is not found keep
					// DBNull as their ClassName.
					for (int j = 0; j < NavigateTree.InfinityTree.Rows.Count; j++)
					{
						if (Convert.ToInt32(DataSet.Tables["TopNews"].Rows[i]["Classid"]) == Convert.ToInt32(NavigateTree.InfinityTree.Rows[j]["Classid"]))
						{
							DataSet.Tables["TopNews"].Rows[i]["ClassName"] = NavigateTree.InfinityTree.Rows[j]["ClassName"];
						}
					}
				}
				// A separate copy is cached, detached from this DataSet, so the cached table is
				// not the one bound and disposed below. The indexer sets no expiry.
				Cache["BigNews"] = DataSet.Tables["TopNews"].Copy();
				NoArticleLit.Visible = false;
				ArticleRpt.DataSource = DataSet.Tables["TopNews"];
				ArticleRpt.DataBind();
				ArticleRpt.Visible = ArticleRpt.Items.Count != 0;
				NoArticleLit.Visible = !ArticleRpt.Visible;
				DataSet.Dispose();
			}
			// View state is off for the whole control. DataLoad runs on every load, postbacks
			// included, so nothing needs restoring.
			EnableViewState = false;
		}
		
		///<summary>
		///为最新新闻控件定制的用于绑定控件的方法
		///</summary>
		///<param name="Pageid">预解析参数Pageid</param>
		///<param name="PageTitle">预解析参数PageTitle</param>
		///<param name="target">预解析参数target</param>
		///<returns>输出字符串</returns>
		protected static string GetClassLink(int Pageid, string PageTitle, bool target)
		{
			// Each of these protected static wrappers passes its arguments unchanged to the
			// TextConvert overload with the same parameters.
			return TextConvert.GetClassLink(Pageid, PageTitle, target);
		}

		///<summary>
		///为头条新闻控件定制的用于绑定控件的方法
		///</summary>
		///<param name="Pageid">预解析参数Pageid</param>
		///<param name="PageTitle">预解析参数PageTitle</param>
		///<param name="TitleImg">预解析参数TitleImg</param>
		///<returns>输出字符串</returns>
		protected static string GetNewsImgLink(int Pageid, string PageTitle, string TitleImg)
		{
			return TextConvert.GetNewsImgLink(Pageid, PageTitle, TitleImg);
		}

		///<summary>
		///为ImgList.ascx控件定制的用于绑定控件的方法
		///</summary>
		///<param name="Pageid">预解析参数Pageid</param>
		///<param name="PageTitle">预解析参数PageTitle</param>
		///<param name="TitleImg">预解析参数TitleImg</param>
		///<param name="Height">指定图片的高度</param>
		///<param name="Width">指定图片的宽度</param>
		///<returns>输出字符串</returns>
		protected static string GetNewsImgLink(int Pageid, string PageTitle, string TitleImg, int Height, int Width)
		{
			return TextConvert.GetNewsImgLink(Pageid, PageTitle, TitleImg, Height, Width);
		}

		///<summary>
		///为ImgList.ascx定制的用于绑定控件的方法
		///</summary>
		///<param name="Pageid">预解析参数Pageid</param>
		///<param name="PageTitle">预解析参数PageTitle</param>
		///<param name="Count">默认每行显示字数</param>
		///<param name="HighLight">加粗预解析参数HighLight</param>
		///<returns>输出字符串</returns>
		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid, PageTitle, Count, HighLight);
		}

		///<summary>
		///为最新新闻控件定制的用于绑定控件的方法
		///</summary>
		///<param name="Pageid">预解析参数Pageid</param>
		///<param name="PageTitle">预解析参数PageTitle</param>
		///<param name="Count">显示字数</param>
		///<param name="Time">预解析参数Time</param>
		///<param name="HighLight">加粗预解析参数HighLight</param>
		///<returns>输出字符串</returns>
		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, DateTime Time, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid, PageTitle, Count, Time, HighLight);
		}

		///<summary>
		///Page对象Load事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">事件参数</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			DataLoad();
		}
	}
}
