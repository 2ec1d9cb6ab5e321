/*
 * Lists the Logs table 20 rows per page, newest first. An administrator with "Maintain" permission
 * can delete the checked rows or all rows. DataLoad builds a PagedDataSet for the page number in
 * the query string, renders next/previous and numeric page links from its page count, and binds
 * the grid to a reader from its command. The delete handlers gather checked boxes from the grid's
 * items and data keys, then add a log row naming the cookie's MemberName and redirect back to the
 * list.
 */
namespace DaldeZo.Admin
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// 模块名: Logs
    /// 概要:   管理日志管理
    /// 详细:   管理员可以进行相应的新闻管理操作，并将操作过程记录到日志
    /// 完成日期: 2005-2-28
    /// 修改日志:
    ///    修改人 修改功能 日期 备注
    ///    管理员信息和权限取信息统一从Cookie回传
    /// </summary>	
    public class Logs : System.Web.UI.Page, IRequiresSessionState
    {
        #region 数据定义
        protected System.Web.UI.WebControls.Button DeleteBtn;
        protected System.Web.UI.WebControls.Button DeleteAllBtn;
        protected System.Web.UI.WebControls.DataGrid LogsGrid;
        protected System.Web.UI.HtmlControls.HtmlForm TableForm;

        /// <summary>
        /// HTML for the next/previous links, filled by DataLoad and written out by the page markup.
        /// </summary>
        protected string NextPrev;
        /// <summary>
        /// HTML for the numeric page links, built the same way as NextPrev.
        /// </summary>
        protected string Pagination;
        #endregion
        #region 函数定义


        /// <summary>
        /// 装载管理日志
        /// </summary>
        private void DataLoad()
        {
            PagedDataSet objPds = new PagedDataSet();
            // Arguments: table, key column, selected columns, sort column, descending order, page
            // size 20, and page number. Convert.ToInt32 turns a missing "page" value into 0.
            objPds.DataSource("Logs", "Logid","*", "Logid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            NextPrev = PagedLink.GetNextPrev("admin_logs.aspx", objPds.PageCount, objPds.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("admin_logs.aspx", objPds.PageCount, objPds.CurrentPage, false, true);

            // The grid binds straight to a data reader, which needs the connection open until
            // DataBind has finished; the connection is closed right after.
            objPds.Connection.Open();
            LogsGrid.DataSource = objPds.SelectCommand.ExecuteReader();
            // Setting DataKeyField fills DataKeys with each row's Logid, which DeleteBtn_Click
            // reads on postback.
            LogsGrid.DataKeyField = "Logid";
            LogsGrid.AutoGenerateColumns = false;
            LogsGrid.DataBind();
            objPds.Connection.Close();
            objPds.Dispose();

            Header.Title = ApplicationInfo.ApplicationName + " - 管理日志";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, "	<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
            //删除按钮
            DeleteBtn.OnClientClick = "return confirm('本次操作将被记录，确实要删除吗？')";
            DeleteAllBtn.OnClientClick = "return confirm('本次操作将被记录，确实要删除吗？')";
             // Controls[0] exists only after DataBind has built the grid's children, so this line
             // must follow the bind.
             LogsGrid.Controls[0].EnableViewState = false;
             DeleteBtn.EnableViewState = false;
             DeleteAllBtn.EnableViewState = false;
         }

        /// <summary>
        /// 清空数据
        /// </summary>        
        protected void DeleteAllBtn_Click(object sender, System.EventArgs e)
        {
            // The log entry is added only if some row was removed. Because it is inserted after
            // the clear, the table ends holding just this one entry.
            if (OleDbHelper.ExecuteNonQuery("Delete From Logs") > 0)
            {
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','清空管理日志')");
            }
            // Redirecting reloads the list through DataLoad instead of showing posted-back state.
            Response.Redirect("admin_logs.aspx");
        }

        /// <summary>
        /// 删除选中的记录
        /// </summary>
        protected void DeleteBtn_Click(object sender, System.EventArgs e)
        {
            // Null means no box was checked. Example: keys 7 and 9 checked give ",7,9", trimmed to
            // "7,9" for the IN clause.
            string Ids = null;
            foreach (DataGridItem item in LogsGrid.Items)
            {
                // Every item is expected to hold a CheckBox with the ID "LogChk"; a null here
                // would throw on the next line.
                CheckBox theChk = (CheckBox)item.FindControl("LogChk");
                if (theChk.Checked)
                {
                    // DataLoad does not run on postback, so Items and DataKeys must come back from
                    // view state for this loop to see rows.
                    Ids += "," + LogsGrid.DataKeys[item.ItemIndex];
                }
            }
            if (Ids != null)
            {
                // The keys are integers taken from DataKeys, so they are joined into the SQL text
                // unquoted.
                if (OleDbHelper.ExecuteNonQuery("Delete From Logs Where Logid in (" + Ids.TrimStart(',') + ")") > 0)
                {
                    OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除管理日志')");
                }
            }
            Response.Redirect("admin_logs.aspx");
        }

        /// <summary>
        /// 鼠标滑过时改变背景颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void LogsGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Every item type except the header and footer gets the hover handlers that switch
            // between the two CSS classes.
            if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
            }

        }

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A failed permission check redirects before either delete handler can run.
            if (AdminCheck.Check(this, "Maintain"))
            {
                if (!Page.IsPostBack)
                {
                    DataLoad();
                }
            }
            else
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }
        #endregion

    }
}
