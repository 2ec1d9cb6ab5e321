/*
 * Shows the admin list of comments (Remark rows), twenty per page and newest first. A positive
 * Newsid in the query limits the list to one article. Access needs the "Article" right, and
 * DataLoad runs only on the first request, binding the grid straight from an open data reader.
 * DeleteBtn_Click removes the checked comments, writes a log row and redirects back with the same
 * Newsid.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    public class Remark : System.Web.UI.Page, IRequiresSessionState
    {
        protected Button DeleteBtn;
        protected string NextPrev;
        protected string Pagination;
        protected DataGrid RemarkGrid;
        protected HtmlForm TableForm;

        private void DataLoad()
        {
            // Newsid must be numeric when present, or Convert.ToInt32 throws.
            string NewsidStr = Request.QueryString["Newsid"];
            PagedDataSet ds = new PagedDataSet();
            // The filtered overload adds an Articleid condition; the other overload lists all
            // remarks.
            if (NewsidStr != null && NewsidStr != "" && Convert.ToInt32(NewsidStr) > 0)
                ds.DataSource("Remark", "Remarkid", "*", "Articleid=" + Convert.ToInt32(NewsidStr), "Remarkid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            else
                ds.DataSource("Remark", "Remarkid", "*", "Remarkid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
		    // The raw Newsid goes into the paging links, so a missing one gives "Newsid=" with an
		    // empty value.
		    NextPrev = PagedLink.GetNextPrev("admin_remark.aspx", "Newsid=" + NewsidStr, ds.PageCount, ds.CurrentPage, true);
		    Pagination = PagedLink.GetNumericPages("admin_remark.aspx", "Newsid=" + NewsidStr, ds.PageCount, ds.CurrentPage, false, true);

            // The connection must stay open until DataBind has read the whole reader, which is why
            // Close comes only after binding.
            ds.Connection.Open();
            RemarkGrid.DataSource = ds.SelectCommand.ExecuteReader();
            RemarkGrid.DataKeyField = "Remarkid";
            RemarkGrid.AutoGenerateColumns = false;
            RemarkGrid.DataBind();
            ds.Connection.Close();
            ds.Dispose();

            Header.Title = ApplicationInfo.ApplicationName + " - 管理评论";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, @"	<script language=""javascript"" src=""../JScript/CheckAll.js"" type=""text/javascript""></script>
");
            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";

            RemarkGrid.Controls[0].EnableViewState = false;
            DeleteBtn.EnableViewState = false;
        }

        protected void DeleteBtn_Click(object sender, EventArgs e)
        {
            string strRemarkStr = null;
            CheckBox chkListChoice;
            foreach (DataGridItem gridItem in RemarkGrid.Items)
            {
                chkListChoice = (CheckBox)gridItem.FindControl("RemarkChk");
                if (chkListChoice.Checked)
                {
                    // Builds ",3,8" for keys 3 and 8; TrimStart yields "3,8" for the IN list.
                    strRemarkStr  = strRemarkStr  + "," + RemarkGrid.DataKeys[gridItem.ItemIndex];
                }
            }
            if (strRemarkStr != null)
            {
                // Opens its own OleDb connection so the delete and the log insert run on one
                // connection.
                System.Data.OleDb.OleDbConnection Conn = new System.Data.OleDb.OleDbConnection(DataProvider.ConnectionString);
                System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand();
                command.Connection = Conn;
                command.CommandText = "Delete From Remark Where Remarkid in (" + strRemarkStr.TrimStart(',') + ")";
                Conn.Open();
                command.ExecuteNonQuery();
                command.CommandText = "Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除新闻评论')";
                command.ExecuteNonQuery();
                Conn.Dispose();
                command.Dispose();
            }
            // A missing Newsid converts to 0, and DataLoad treats 0 as "no filter" because it
            // requires a value above 0.
            Response.Redirect("admin_remark.aspx?Newsid=" + Convert.ToInt32(Request.QueryString["Newsid"]));
        }

        protected static string Format(string instr, int Count)
        {
            return TextFormat.OutString(instr, Count, true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Uses the same "Article" right as the article list.
            if (AdminCheck.Check(this, "Article"))
            {
                if (!Page.IsPostBack)
                    DataLoad();
            }
            else
                Response.Redirect(AdminCheck.RedirectPage);
        }

        /// <summary>
        /// Header and footer rows get no hover handlers; every other item row swaps its class on
        /// mouse over and out.
        /// </summary>
        protected void RemarkGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Footer || e.Item.ItemType == ListItemType.Header)
                return;

            e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
            e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
        }
    }
}
