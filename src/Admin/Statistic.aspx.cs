/*
 * Shows the visitor records kept in Config/Statistic.xml as a grid of 20 rows per page, newest
 * first, when the statistics setting is on. Each Visitor element becomes a DataTable row holding
 * its AccessTime, Address and AccessPage attributes. The rows are sorted through a DataView, which
 * a PagedDataSource then pages. Page_Load requires the "Maintain" permission and runs DataLoad
 * only on a first request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
	/// <summary>
	/// Statistic 的摘要说明。
	/// </summary>
	public partial class Statistic : System.Web.UI.Page
	{
        #region 方法
        private void DataLoad()
        {
            if (Common.ConfigInfo.Statistic)
            {
                int iCurrentPage = 1;
                // A missing page parameter converts to 0 and a negative one stays below 1, so in
                // both cases the page stays at 1.
                if (Convert.ToInt32(Request.QueryString["page"]) > 0)
                {
                    iCurrentPage = Convert.ToInt32(Request.QueryString["page"]);
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(ApplicationInfo.PhysicalApplicationPath + "Config/Statistic.xml");
                // Count covers every Visitor element in the file, and it is shown as the visit
                // total.
                int Count = xmlDoc.GetElementsByTagName("Visitor").Count;

                //绑定数据
                DataTable dt = new DataTable();
                dt.Columns.Add("AccessTime",Type.GetType("System.DateTime"));
                dt.Columns.Add("Address",Type.GetType("System.String"));
                dt.Columns.Add("AccessPage",Type.GetType("System.String"));
                if (Count > 0)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        DataRow dr = dt.NewRow();
                        // AccessTime must parse as a date. The column is typed DateTime so that
                        // the sort below is chronological rather than textual.
                        dr["AccessTime"] = Convert.ToDateTime(xmlDoc.GetElementsByTagName("Visitor").Item(i).Attributes["AccessTime"].Value);
                        dr["Address"] = xmlDoc.GetElementsByTagName("Visitor").Item(i).Attributes["Address"].Value;
                        dr["AccessPage"] = xmlDoc.GetElementsByTagName("Visitor").Item(i).Attributes["AccessPage"].Value;
                        dt.Rows.Add(dr);
        
                    }
                
                    PagedDataSource objPds = new PagedDataSource();
                    DataView dv = dt.DefaultView;
                    // Sorts the view newest first before paging, so page 1 holds the latest
                    // visits.
                    dv.Sort = "AccessTime Desc"; 
                    objPds.DataSource = dv;

                    objPds.AllowPaging = true;
                    objPds.PageSize = 20;
                    // Clamps the page number to 1..PageCount. With 45 records, PageCount is 3, so
                    // page=7 becomes 3 and CurrentPageIndex becomes 2. Count > 0 here, so
                    // PageCount is at least 1 and the index never drops below 0.
                    iCurrentPage = iCurrentPage < 1 ? 1 : iCurrentPage;
                    iCurrentPage = iCurrentPage > objPds.PageCount ? objPds.PageCount : iCurrentPage;
                    objPds.CurrentPageIndex = iCurrentPage - 1;

                    // Uses the overloads without a filter parameter, because this list has no
                    // query conditions to carry.
                    NextPrev = PagedLink.GetNextPrev("admin_statistic.aspx", objPds.PageCount, iCurrentPage, true);
                    Pagination = PagedLink.GetNumericPages("admin_statistic.aspx", objPds.PageCount, iCurrentPage, false, true);
                    StatisticGrid.DataSource = objPds;
                    StatisticGrid.AutoGenerateColumns = false;
                    StatisticGrid.DataBind();
                    
                    StatisticInfo = "今日访问量：" + Count;
                }
                else
                {
                    StatisticInfo = "今日尚无访问记录。";
                }
                dt.Dispose();
            }
            else
            {
                StatisticInfo = "未开启站点统计功能，无法获取统计信息。";
            }
            
            Header.Title = ApplicationInfo.ApplicationName + " - 站点统计";

            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);
            // View state is off for the whole page, so the grid is rebuilt from the XML file on
            // each request.
            this.EnableViewState = false;
            
        }
        #endregion
        protected string NextPrev;
        protected string Pagination;
        protected string StatisticInfo;
             

        #region 事件响应
        /// <summary>
        /// Applies the same hover class swap to every row other than the header and the footer.
        /// </summary>
        protected void StatisticGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
            }
        }
        #endregion
        #region 指定为格式化文本函数
        protected static string Format(string instr,int Count)
        {
            return TextFormat.OutString(instr,Count,true);
        }
        #endregion
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (AdminCheck.Check(this, "Maintain"))
            {
                if (!this.IsPostBack)
                {
                    DataLoad();
                }
            }
            else
            {
                Response.Redirect(AdminCheck.RedirectPage); //如果没有管理权限，则转至登录页面
            }
        }
    }
}
