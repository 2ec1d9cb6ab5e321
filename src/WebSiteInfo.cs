/*
 * Builds the site navigation tree from the aClass table through NavTreeCreator, and releases it
 * through NavigateTree.Dispose.
 */
using System.Data;
using System.Data.OleDb;
using System.Web.SessionState;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo
{
	/// <summary>
	/// WebSiteInfo 的摘要说明
	/// </summary>
	public class WebSiteInfo 
	{
		DataSet ClassDataSet = null;

		/// <summary>
		/// 回收
		/// </summary>
		public static void Dispose() 
		{
			NavigateTree.Dispose();
		}

		/// <summary>
		/// 站点目录树初始化
		/// </summary>
		public void SiteNavTreeInit() 
		{
			// Rewriter decides the link form: "c" plus UrlRewriteExt when on, or
			// newslist.aspx?Classid with no extension when off. The sitemap is written under
			// Config.
			NavTreeCreator ntc = new NavTreeCreator(ApplicationInfo.ApplicationPath + (Common.ConfigInfo.Rewriter ? "c" : "newslist.aspx?Classid"),Common.ConfigInfo.Rewriter ? Common.ConfigInfo.UrlRewriteExt : null,ApplicationInfo.PhysicalApplicationPath + "Config/Web.sitemap",ApplicationInfo.ApplicationPath + "Images");
			ClassDataSet = new DataSet();
			// Class holds only classes with OnClass true, while AdminClass holds every class. Both
			// are ordered by Orderid.
			OleDbHelper.FillDataset("Select Classid,ClassName,Parentid,LastNode,CanAdd From aClass Where OnClass=True Order By Orderid",ClassDataSet,"Class");
			OleDbHelper.FillDataset("Select Classid,ClassName,Parentid,LastNode,CanAdd From aClass Order By Orderid",ClassDataSet,"AdminClass");
			// The creator receives copies of the tables, and ClassDataSet is disposed once the
			// tree is built.
			ntc.ClassTable = ClassDataSet.Tables["Class"].Copy();
			ntc.AdminClassTable = ClassDataSet.Tables["AdminClass"].Copy();
			ntc.CreateTreeTable();
			ClassDataSet.Dispose();
			ntc.Dispose();
		}
	}
}
