/*
 * Lists the ten most-hit passed articles for each top-level class shown in the class list, drawn
 * from that class and all its descendants. Descendants come from the cached
 * NavigateTree.InfinityTree through GetChildClass. Each article row carries its block's id as
 * Parentid, so a DataSet relation nests articles under blocks when ClassList binds.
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

namespace DaldeZo.Pages
{
	public partial class Hot : BasePage
	{
		//设置区块子节点集
		private string ClassCollect;

		private void DataLoad()
		{
			//定义查询数据数据集
			DataSet RootDataSet=new DataSet();
			//查询语句
			String SqlText="Select Classid,ClassName From aClass Where Depth=0 And OnClass=True Order By Orderid";
			//查询并填充数据集
			OleDbHelper.FillDataset(SqlText,RootDataSet,"ParentClass");
				
			// Nothing is bound unless both the cached tree and the top-level query return rows.
			if(NavigateTree.InfinityTree.Rows.Count > 0 && RootDataSet.Tables["ParentClass"].Rows.Count>0)
			{
				for(int i=0;i<RootDataSet.Tables["ParentClass"].Rows.Count;i++)	//循环所有父节点(区块)
				{
					//得到子节点集
					ClassCollect=RootDataSet.Tables["ParentClass"].Rows[i]["Classid"].ToString();
					GetChildClass(Convert.ToInt32(RootDataSet.Tables["ParentClass"].Rows[i]["Classid"]));

					//生成父分类新闻节点
					SqlText = ("Select Top 10"+
						" Articleid,Classid,Title,AddTime,HighLight,Hits,"+RootDataSet.Tables["ParentClass"].Rows[i]["Classid"]+" As Parentid"+
						" From Article"+
						" Where Classid in ("+ClassCollect+") And Passed=true"+
						" Order By Hits Desc,Articleid Desc");
					//查询并填充数据集
					OleDbHelper.FillDataset(SqlText,RootDataSet,"Article");
				}
				// Parentid is a constant in each query, so articles from descendants still link to
				// their block.
				DataColumn ParentColumn=RootDataSet.Tables["ParentClass"].Columns["Classid"];
				DataColumn ChildColumn=RootDataSet.Tables["Article"].Columns["Parentid"];
				//RootDataSet关系对象
				RootDataSet.Relations.Add("Relation_Article",ParentColumn,ChildColumn);

				//声明链接并绑定数据集
				ClassList.DataSource=RootDataSet.Tables["ParentClass"].DefaultView;
				ClassList.DataBind();
			}
			
			RootDataSet.Dispose();//释放资源

			//设置页面标题
			Header.Title=ApplicationInfo.ApplicationName + " - 热点新闻";
			HeaderTextInfo HeaderText=new HeaderTextInfo();
			HeaderText.DefaultStyle=Common.ConfigInfo.StyleSheet;
			HeaderText.GetDefaultHeader(this,null);
			EnableViewState=false;

		}
		/// <summary>
		/// Appends every descendant of pid to ClassCollect, depth first.
		/// </summary>
		private void GetChildClass(int pid)
		{
			for(int i=0;i<NavigateTree.InfinityTree.Rows.Count;i++)
			{
				if ( Convert.ToInt32(NavigateTree.InfinityTree.Rows[i]["Parentid"])==pid )
				{
					ClassCollect+="," + NavigateTree.InfinityTree.Rows[i]["Classid"];
					GetChildClass(Convert.ToInt32(NavigateTree.InfinityTree.Rows[i]["Classid"]));
				}
			}
		}
		/// <summary>
		/// Protected static pass-throughs to TextConvert.
		/// </summary>
		protected static string GetClassLink(int Pageid,string PageTitle,bool target)
		{
			return TextConvert.GetClassLink(Pageid,PageTitle,target);
		}
		protected static string GetNewsLink(int Pageid,string PageTitle,int Count,DateTime Time,bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid,PageTitle,Count,Time,HighLight);
		}
		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
