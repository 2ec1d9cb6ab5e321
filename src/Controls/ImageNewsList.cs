/*
 * This user control shows up to ImgNum of the newest approved image articles, optionally narrowed
 * by the Classid and Topicid query parameters. For a Classid, it reads the class's CanAdd flag
 * from aClass and finds the class's siteMapNode in NavigateTree.Document. When CanAdd is false,
 * ShowClass adds the node's direct children to the shared ClassCollect list. The resulting
 * conditions are appended to the base query, and the DataList switches with its empty placeholder.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Controls
{
	///<summary>
	///最新图片新闻
	///</summary>
	public class ImageNewsList : System.Web.UI.UserControl
	{
		///<summary>
		///无图片提示
		///</summary>
		protected System.Web.UI.WebControls.PlaceHolder NoPicturePH;

		///<summary>
		///图片列表
		///</summary>
		protected System.Web.UI.WebControls.DataList PictureList;

		///<summary>
		///栏目集合
		///</summary>
		private string ClassCollect = "0";

		///<summary>
		///栏目编号
		///</summary>
		private int Classid;

		///<summary>
		///父栏目节点
		///</summary>
		private System.Xml.XmlNode Node;

		///<summary>
		///载入数据
		///</summary>
		private void DataLoad()
		{
			string Where = "";
			// A missing parameter is null: it passes the "" test, but Convert.ToInt32(null) gives
			// 0, so the branch is skipped. An empty value is stopped by the first test.
			if (Page.Request.QueryString["Classid"] != "" && Convert.ToInt32(Page.Request.QueryString["Classid"]) > 0)
			{
				// If no class row is found, ClassCollect stays "0" and the filter becomes "Classid
				// in (0)".
				System.Data.IDataReader DataReader = DaldeZo.Data.OleDbHelper.ExecuteReader("Select Classid,CanAdd From aClass Where Classid=" + Convert.ToInt32(Request.QueryString["Classid"]));
				if (DataReader.Read())
				{
					Classid = Convert.ToInt32(DataReader.GetValue(0));
					ClassCollect = Classid.ToString();
					bool CanAdd = DataReader.GetBoolean(1);
					// Node attributes are compared as strings against the class id; the first
					// match wins.
					for (int i = 0; i < DaldeZo.Function.NavigateTree.Document.GetElementsByTagName("siteMapNode").Count; i++)
					{
						if (DaldeZo.Function.NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i).Attributes["Classid"].Value == Classid.ToString())
						{
							Node = DaldeZo.Function.NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i);
							// When CanAdd is true, only the class itself is used. Otherwise its
							// direct children are added; for example, class 5 with children 8 and
							// 9 gives "5,8,9".
							if (CanAdd) break;
							ShowClass();
							break;
						}
					}
				}
				DataReader.Close();
				// Where begins with " And" because it is appended after "Passed=true" in the main
				// query.
				Where = Where + " And Classid in (" + ClassCollect + ")";
			}
			// Topicid follows the same null and empty rules as Classid.
			if (Page.Request.QueryString["Topicid"] != "" && Convert.ToInt32(Page.Request.QueryString["Topicid"]) > 0)
			{
				Where = Where + " And Topicid=" + Convert.ToInt32(this.Page.Request.QueryString["Topicid"]);
			}
			// The DataList is bound to a live reader, which is closed right after DataBind.
			PictureList.DataSource = DaldeZo.Data.OleDbHelper.ExecuteReader("Select Top " + Common.ConfigInfo.ImgNum + " Articleid,Title,HighLight,TitleImg From Article Where ImgNews=true And Passed=true" + Where + " Order By Articleid Desc");
			PictureList.DataBind();
			((IDataReader)PictureList.DataSource).Close();
			PictureList.Visible = PictureList.Items.Count != 0;
			NoPicturePH.Visible = !PictureList.Visible;
			// View state is off, and DataLoad runs on every load.
			EnableViewState = false;
		}

		///<summary>
		///汇集下级栏目编号
		///</summary>
		private void ShowClass()
		{
			// Node must already be set. Only direct ChildNodes are added, not grandchildren, and
			// each one must have a Classid attribute.
			for (int i = 0; i < Node.ChildNodes.Count; i++)
			{
				ClassCollect += "," + Node.ChildNodes[i].Attributes["Classid"].Value;
			}
		}

		///<summary>
		///为ImageNewsList.aspx定制的用于绑定控件的方法
		///</summary>
		///<param name="Pageid">预解析参数Pageid</param>
		///<param name="PageTitle">预解析参数PageTitle</param>
		///<param name="TitleImg">预解析参数TitleImg</param>
		///<param name="Height">指定图片的高度</param>
		///<param name="Width">指定图片的宽度</param>
		///<returns>输出字符串</returns>
		protected static string GetNewsImgLink(int Pageid, string PageTitle, string TitleImg, int Height, int Width)
		{
			// These wrappers pass their arguments unchanged to TextConvert.
			return TextConvert.GetNewsImgLink(Pageid, PageTitle, TitleImg, Height, Width);
		}

		///<summary>
		///为ImageNewsList.aspx定制的用于绑定控件的方法
		///</summary>
		///<param name="Pageid">预解析参数Pageid</param>
		///<param name="PageTitle">预解析参数PageTitle</param>
		///<param name="Count">预解析参数Count</param>
		///<param name="HighLight">预解析参数HighLight</param>
		///<returns>输出字符串</returns>
		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid, PageTitle, Count, HighLight);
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
