/*
 * Lists friend links from aLink, 20 per page sorted by name, so an administrator can tick rows and
 * approve or delete them. DataLoad fills an in-memory paged table and adds a Memberid column by
 * matching each row's MemberName against the Member table. It then binds the grid and sets up the
 * CheckAll.js script and the delete confirmation. Both button handlers gather the checked row keys
 * into one comma list, run a single IN statement, log the action and redirect. The page requires
 * the "Link" permission and loads data only on the first request.
 */
namespace DaldeZo.Admin
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class Link : Page, IRequiresSessionState
    {
        protected Button DeleteBtn;
        protected Button LinkChkBtn;
        protected DataGrid LinkGrid;
        protected string NextPrev;
        protected string Pagination;
        protected HtmlForm TableForm;

        private void DataLoad()
        {
            PagedDataSet set = new PagedDataSet();
            set.DataSource("aLink", "Linkid", "Linkid,LinkName,LinkUrl,LinkRemark,LinkLogo,MemberName,LinkPassed", "LinkName", PagedDataSet.SortBy.Asc, 20, Convert.ToInt32(base.Request.QueryString["page"]));
            // DataBind fills PagedTable in memory, unlike the reader-bound pages, so a column can
            // be added before the grid binds.
            set.DataBind();
            this.NextPrev = PagedLink.GetNextPrev("admin_link.aspx", set.PageCount, set.CurrentPage, true);
            this.Pagination = PagedLink.GetNumericPages("admin_link.aspx", set.PageCount, set.CurrentPage, false, true);
            DataSet dataSet = new DataSet();
            string strSQL = "Select Memberid,MemberName,Groupid From Member";
            string[] tables = new string[] { "Member" };
            // The whole Member table is loaded on each page view for the name lookup below.
            OleDbHelper.FillDataset(strSQL, dataSet, tables);
            // Rows with no matching member keep DBNull in Memberid. If several members share a
            // name, the last match wins. The nested loop costs rows × members comparisons, e.g. 20
            // × 500 = 10,000.
            set.PagedTable.Columns.Add("Memberid", typeof(int));
            for (int i = 0; i < set.PagedTable.Rows.Count; i++)
            {
                for (int j = 0; j < dataSet.Tables["Member"].Rows.Count; j++)
                {
                    if (set.PagedTable.Rows[i]["MemberName"].ToString() == dataSet.Tables["Member"].Rows[j]["MemberName"].ToString())
                    {
                        set.PagedTable.Rows[i]["Memberid"] = dataSet.Tables["Member"].Rows[j]["Memberid"];
                    }
                }
            }
            dataSet.Dispose();
            this.LinkGrid.DataSource = set.PagedTable;
            this.LinkGrid.DataKeyField = "Linkid";
            this.LinkGrid.AutoGenerateColumns = false;
            this.LinkGrid.DataBind();
            set.Dispose();
            base.Header.Title = ApplicationInfo.ApplicationName + " - 友情链接管理";
            HeaderTextInfo.Initialization();
            // The extra header text adds the CheckAll.js script tag.
            HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
            this.DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
            this.LinkGrid.Controls[0].EnableViewState = false;
            this.LinkChkBtn.EnableViewState = false;
            this.DeleteBtn.EnableViewState = false;
        }

        protected void DeleteBtn_Click(object sender, EventArgs e)
        {
            // The list starts as null so that "nothing checked" can be told apart. Each checked
            // key is appended with a leading comma: keys 3 and 7 give ",3,7", the TrimStart gives
            // "3,7", and the query ends with in (3,7).
            string str = null;
            foreach (DataGridItem item in this.LinkGrid.Items)
            {
                CheckBox cb = (CheckBox) item.FindControl("LinkChk");
                if (cb.Checked)
                {
                    str = str + "," + this.LinkGrid.DataKeys[item.ItemIndex];
                }
            }
            // With nothing checked, no statement and no log entry run; the page just redirects.
            if (str != null)
            {
                string cmdText = "Delete From aLink Where Linkid in (";
                char[] trimChars = new char[] { ',' };
                OleDbHelper.ExecuteNonQuery(cmdText + str.TrimStart(trimChars) + ")");
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(base.Request.Cookies["MemberName"].Value) + "','删除友情链接')");
            }
            base.Response.Redirect("admin_link.aspx");
        }

        /// <summary>
        /// A DBNull logo returns null, so nothing is rendered. Otherwise leading slashes are
        /// removed so the path joins ApplicationPath without a doubled slash: "/logo/a.gif" becomes
        /// ApplicationPath + "logo/a.gif", shown at a fixed 88×31.
        /// </summary>
        protected string GetLogo(object Logo)
        {
            if (Logo != DBNull.Value)
            {
                char[] trimChars = new char[] { '/' };
                string LogoUrl = Logo.ToString().TrimStart(trimChars);
                return ("<img alt='友情链接' src='" + ApplicationInfo.ApplicationPath + LogoUrl + "' width='88' height='31' />");
            }
            return null;
        }

        protected void LinkChkBtn_Click(object sender, EventArgs e)
        {
            // Uses the same checked-key accumulation as DeleteBtn_Click, but the statement sets
            // LinkPassed to true instead of deleting.
            string str = null;
            foreach (DataGridItem item in this.LinkGrid.Items)
            {
                CheckBox cb = (CheckBox) item.FindControl("LinkChk");
                if (cb.Checked)
                {
                    str = str + "," + this.LinkGrid.DataKeys[item.ItemIndex];
                }
            }
            if (str != null)
            {
                string cmdText = "Update aLink Set LinkPassed=true Where Linkid in (";
                char[] trimChars = new char[] { ',' };
                OleDbHelper.ExecuteNonQuery(cmdText + str.TrimStart(trimChars) + ")");
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(base.Request.Cookies["MemberName"].Value) + "','审核友情链接')");
            }
            base.Response.Redirect("admin_link.aspx");
        }

        protected void LinkGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType != ListItemType.Footer) && (e.Item.ItemType != ListItemType.Header))
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The "Link" permission gates the page; postbacks reach the button handlers without
            // rebinding.
            if (AdminCheck.Check(this, "Link"))
            {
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
