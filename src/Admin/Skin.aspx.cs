/*
 * Shows the Skin table in a paged admin grid and deletes rows from it, either in bulk through
 * checked boxes or one at a time through a row's own delete command. Page_Load lets only users who
 * pass AdminCheck for "Maintain" through, and binds the grid only on the first request. Both
 * delete paths add a Logs row that names the member from the MemberName cookie, then redirect to
 * admin_skin.aspx so the list is rebuilt from fresh data.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo.Data;
using DaldeZo.Function;
using FreeTextBoxControls;

namespace DaldeZo.Admin
{
    public partial class Skin : System.Web.UI.Page
    {
        /// <summary>
        /// Link markup built by PagedLink in DataLoad; protected so the page's markup class can
        /// reach it.
        /// </summary>
        protected String NextPrev;
        protected String Pagination;
        /// <summary>
        /// Used only inside SkinGrid_DeleteCommand, which sets it and then disposes it.
        /// </summary>
        private System.Data.IDbCommand command;
        private int Skinid;

        private void DataLoad()
        {
            PagedDataSet _dataHandle = new PagedDataSet();

            // Shows 20 rows per page, newest Skinid first. A missing page parameter converts to 0,
            // and a non-numeric one throws FormatException.
            _dataHandle.DataSource("Skin", "Skinid", "*", "Skinid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            NextPrev = PagedLink.GetNextPrev("admin_skin.aspx", _dataHandle.PageCount, _dataHandle.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("admin_skin.aspx", _dataHandle.PageCount, _dataHandle.CurrentPage, false, true);

            // The reader needs an open connection until DataBind has read it, so the connection is
            // closed only after binding.
            _dataHandle.Connection.Open();
            SkinGrid.DataSource = _dataHandle.SelectCommand.ExecuteReader();
            SkinGrid.DataKeyField = "Skinid";
            SkinGrid.AutoGenerateColumns = false;
            SkinGrid.DataBind();
            _dataHandle.Connection.Close();
            _dataHandle.Dispose();

            Header.Title = ApplicationInfo.ApplicationName + " - 皮肤管理";

            // Initialization must run first because it sets the static script path and admin
            // stylesheet that GetAdminHeader puts into its links; CheckAll.js is added after the
            // standard tags.
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");

            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";

            SkinGrid.Controls[0].EnableViewState = false;
            DeleteBtn.EnableViewState = false;
        }

        protected void DeleteBtn_Click(object sender, System.EventArgs e)
        {
            // Stays null when no box is checked, so nothing is deleted or logged and the user is
            // only redirected.
            String IdList = null;
            CheckBox SkinChk;

            foreach (DataGridItem Row in SkinGrid.Items)
            {
                SkinChk = (CheckBox)Row.FindControl("SkinChk");

                if (SkinChk.Checked)
                {
                    // Concatenating onto null acts like concatenating onto an empty string:
                    // checking keys 7 and 3 gives ",7,3", which TrimStart turns into "7,3".
                    IdList += "," + SkinGrid.DataKeys[Row.ItemIndex];
                }
            }

            if (IdList != null)
            {
                Data.OleDbHelper.ExecuteNonQuery("Delete From Skin Where Skinid in (" + IdList.TrimStart(',') + ")");
                // Expects the MemberName cookie to be present; without it the Value access throws.
                Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除皮肤')");
            }

            // The redirect makes a fresh non-postback request, so Page_Load calls DataLoad again
            // and the deleted rows disappear.
            Response.Redirect("admin_skin.aspx");
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (AdminCheck.Check(this, "Maintain"))
            {
                // On postback the grid is restored from view state rather than rebound, so the
                // click handlers can still read its Items and DataKeys.
                if (!this.Page.IsPostBack)
                {
                    DataLoad();
                }
            }
            else
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }

        protected void SkinGrid_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            Skinid = Convert.ToInt32(SkinGrid.DataKeys[e.Item.ItemIndex]);

            // Counts first so that the delete and its log entry happen only if the row still
            // exists; a key that is already gone leaves no log row. The command is reused with a
            // new CommandText on the same open connection.
            command = Data.OleDbHelper.CreateCommand("Select Count(Skinid) From Skin Where Skinid = " + Skinid);
            command.Connection.Open();

            int _CountTotal = Convert.ToInt32(command.ExecuteScalar());

            if (_CountTotal > 0)
            {
                command.CommandText = "Delete From Skin Where Skinid = " + Skinid;
                command.ExecuteNonQuery();
                command.CommandText = "Insert Into Logs (MemberName,LogContent) Values('" + Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除皮肤')";
                command.ExecuteNonQuery();
            }

            command.Connection.Close();
            command.Dispose();

            Response.Redirect("admin_skin.aspx");
        }

        protected void SkinGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Header and footer rows have no DeleteBtn, so FindControl would return null for them.
            if (e.Item.ItemType != ListItemType.Header && e.Item.ItemType != ListItemType.Footer)
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";

                LinkButton _DeleteBtn = (LinkButton)e.Item.FindControl("DeleteBtn");
                _DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确定要删除吗？')";
            }
        }
    }
}
