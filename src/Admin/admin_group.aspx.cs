/*
 * Shows the member groups 20 per page, with a delete action on each row. Page_Load checks the
 * "Member" permission and runs DataLoad only on the first request. DataLoad builds the paging
 * links and binds the grid to an open data reader. ItemDataBound adds row hover styling and a
 * confirm prompt to each delete button. ItemCommand deletes a group, moves its members to group 0,
 * writes a log entry and redirects back, so the list is rebuilt by a fresh request.
 */
namespace DaldeZo.Admin
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class Group : Page, IRequiresSessionState
    {
        protected DataGrid GroupGrid;
        protected string NextPrev;
        protected string Pagination;
        protected HtmlForm TableForm;

        private void DataLoad()
        {
            PagedDataSet set = new PagedDataSet();
            // The page number comes from the "page" query value, and Convert.ToInt32 turns a
            // missing value into 0. Groups are sorted by Groupid ascending.
            set.DataSource("Groups", "Groupid", "Groupid,GroupName,MemberNum", "Groupid", PagedDataSet.SortBy.Asc, 20, Convert.ToInt32(base.Request.QueryString["page"]));
            // The next/previous and numeric links are computed from PageCount and CurrentPage
            // before the connection is opened, so they do not depend on the reader.
            this.NextPrev = PagedLink.GetNextPrev("admin_group.aspx", set.PageCount, set.CurrentPage, true);
            this.Pagination = PagedLink.GetNumericPages("admin_group.aspx", set.PageCount, set.CurrentPage, false, true);
            set.Connection.Open();
            // The grid reads straight from a live reader, so the connection must stay open until
            // DataBind has consumed it; only then is it closed.
            this.GroupGrid.DataSource = set.SelectCommand.ExecuteReader();
            this.GroupGrid.DataKeyField = "Groupid";
            this.GroupGrid.AutoGenerateColumns = false;
            this.GroupGrid.DataBind();
            set.Connection.Close();
            set.Dispose();
            base.Header.Title = ApplicationInfo.ApplicationName + " - 会员组管理";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);
            this.GroupGrid.Controls[0].EnableViewState = false;
        }

        protected void GroupGrid_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // The key is taken from DataKeys by the clicked row's index. Only ids above 1 are
            // deleted, so group 1 and lower stay even if a Delete command arrives for them.
            int GroupId = Convert.ToInt32(this.GroupGrid.DataKeys[e.Item.ItemIndex]);
            if ((e.CommandName == "Delete") && (GroupId > 1))
            {
                OleDbHelper.ExecuteNonQuery("Delete From Groups Where Groupid=" + GroupId);
                // Members of the removed group are set to Groupid 0 after the group row is
                // deleted, so no member keeps the old id.
                OleDbHelper.ExecuteNonQuery("Update Member Set Groupid=0 Where Groupid=" + GroupId);
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(base.Request.Cookies["MemberName"].Value) + "','删除会员分组')");
            }
            // The redirect runs for every command, including ignored ones, so the grid is always
            // rebuilt from the database.
            base.Response.Redirect("admin_group.aspx");
        }

        protected void GroupGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType != ListItemType.Footer) && (e.Item.ItemType != ListItemType.Header))
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
                // Every item row is expected to contain a LinkButton with the id DeleteBtn,
                // because the cast result is used directly.
                LinkButton DeleteBtn = (LinkButton) e.Item.FindControl("DeleteBtn");
                DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (AdminCheck.Check(this, "Member"))
            {
                // Postbacks skip DataLoad; ItemCommand redirects instead of rebinding.
                if (!base.Page.IsPostBack)
                {
                    this.DataLoad();
                }
            }
            else
            {
                base.Response.Redirect(AdminCheck.RedirectPage);
            }
        }
    }
}
