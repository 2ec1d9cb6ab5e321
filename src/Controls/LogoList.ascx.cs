/*
 * Shows the approved links flagged for the index page in a DataList, ordered by name descending,
 * and shows NoLogoLit instead when the query returns no rows. The data reader is closed right
 * after binding. GetLogo renders each entry as an 88×31 image link, or as a text link when the
 * logo value is null.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DaldeZo.Data;

namespace DaldeZo.Controls
{
	/// <summary>
	/// LogoList 的摘要说明。
	/// </summary>
	public class LogoList : System.Web.UI.UserControl
	{
    protected System.Web.UI.WebControls.DataList LogoDataList;
    protected System.Web.UI.WebControls.Literal NoLogoLit;

    #region 数据操作
    /// <summary>
    /// 数据加载过程
    /// </summary>
    private void DataLoad()
    {
      //获取要显示的新闻数据
      string Sqlstr="Select Linkid,LinkName,LinkUrl,LinkLogo From aLink Where LinkIndex=true And LinkPassed=true Order By LinkName Desc";
			LogoDataList.DataSource=OleDbHelper.ExecuteReader(Sqlstr);
			LogoDataList.DataBind();
			((System.Data.IDataReader)LogoDataList.DataSource).Close();

      LogoDataList.Visible=!(LogoDataList.Items.Count==0);
      NoLogoLit.Visible=!LogoDataList.Visible;
			this.EnableViewState = false;
    }
    #endregion
    
    #region 公共方法
    protected string GetLogo(string Logo,string LinkName,string LinkUrl){
      if (Logo==null) {
        return "<a href=\""+LinkUrl+"\" target=\"_blank\" title=\""+LinkName+"\">"+LinkName+"</a>";
			}else{
        return "<a href=\""+LinkUrl+"\" target=\"_blank\"><img alt=\""+LinkName+"\" src=\""+Logo+"\" height=\"31\" width=\"88\" /></a>";
			}
		}
    #endregion

    /// <summary>
    /// 页面加载过程
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
      DataLoad();
    }
	}
}
