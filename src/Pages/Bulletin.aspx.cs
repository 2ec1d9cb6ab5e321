/*
 * Shows one bulletin chosen by the Bulletinid query value, exposing its title, body, author and
 * dates as protected strings for the page markup.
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
using DaldeZo.Strings;

namespace DaldeZo.Pages
{
	public partial class Bulletin : BasePage
	{
		protected string BulletinTitle;
		protected string BulletinBody;
		protected string AddDate;
		protected string EndDate;
		protected string MemberName;

		private void DataLoad()
		{
			//生成内容
			if ( StringHandler.CheckIsNumberAndValiable(Request.QueryString["Bulletinid"]) )
			{
				//设置业务查询数据集
				IDataReader DataReader=OleDbHelper.ExecuteReader("Select * From aBulletin Where Bulletinid=" + Request.QueryString["Bulletinid"]);
				// Columns are read by position from Select *, so they follow the table's column
				// order. With no matching row the fields stay null but the page still renders.
				if (DataReader.Read())//执行记录过滤
				{
					BulletinTitle=DataReader.GetValue(1).ToString();
					BulletinBody=DataReader.GetValue(2).ToString();
					MemberName=DataReader.GetValue(3).ToString();
					AddDate=DataReader.GetDateTime(4).ToShortDateString();
					EndDate=DataReader.GetDateTime(5).ToShortDateString();
				}
				DataReader.Dispose();
				
				//设置页面标题
				Header.Title=ApplicationInfo.ApplicationName + " - 网站公告";
				HeaderTextInfo HeaderText=new HeaderTextInfo();
				HeaderText.DefaultStyle=Common.ConfigInfo.StyleSheet;
				HeaderText.GetDefaultHeader(this,null);
				EnableViewState=false;
				// Returning here skips the redirect meant for an id that fails the number check.
				return;
			}

			Response.Redirect("error.aspx?error=dataload");
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
