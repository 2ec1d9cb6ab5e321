/*
 * Shows the admin list of approved articles, twenty per page, optionally filtered by class id or
 * by a title keyword. Page_Load checks the "Article" right, and on the first request only it runs
 * DataLoad. DataLoad binds the grid, builds the paging links and fills the class drop-down from
 * NavigateTree.InfinityTree. The grid commands and the delete and move buttons change the Article
 * table and add a Logs row named from the MemberName cookie. UpdateHtmlBtn instead deletes
 * matching .html files. Every handler ends by redirecting to admin_article.aspx, so the list is
 * rebuilt by a fresh GET.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo.Data;
using DaldeZo.Function;
using System.Text.RegularExpressions;

namespace DaldeZo.Admin
{
    public class Article : System.Web.UI.Page, IRequiresSessionState
    {
        /// <summary>
        /// Used only inside ArticleGrid_ItemCommand, where one connection is opened for the count,
        /// the change and the log insert, then closed.
        /// </summary>
        private IDbCommand command;
        /// <summary>
        /// Set from the grid's DataKeys for the row that raised a command, and reused in each SQL
        /// statement of that handler.
        /// </summary>
        private int Articleid;
        protected DataGrid ArticleGrid;
        protected Button ChangeClassBtn;
        protected DropDownList ClassDrop;
        protected Button DeleteBtn;
        /// <summary>
        /// NextPrev and Pagination hold HTML fragments built by PagedLink in DataLoad for the
        /// markup to print.
        /// </summary>
        protected string NextPrev;
        protected string Pagination;
        protected HtmlForm TableForm;
        protected Button UpdateHtmlBtn;
        /// <summary>
        /// Holds the current query string, URL-encoded behind "&amp;url=", or null when the request
        /// has no query.
        /// </summary>
        protected string UrlParameter;

        /// <summary>
        /// Wires row hover classes and delete/pin confirmations; header and footer are skipped
        /// before FindControl, since the casts below expect both LinkButtons in every remaining
        /// row.
        /// </summary>
        protected void ArticleGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Footer || e.Item.ItemType == ListItemType.Header)
                return;

            e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
            e.Item.Attributes["onmouseout"] = "this.className='tdbg'";

            LinkButton DeleteButton = (LinkButton)e.Item.FindControl("DeleteBtn");
            // Returning false from confirm cancels the postback, so the server command only runs
            // after the user agrees.
            DeleteButton.OnClientClick = "return confirm('执行后不可还原，确定要删除吗？')";
            LinkButton SetOnTopButton = (LinkButton)e.Item.FindControl("SetOnTopBtn");
            SetOnTopButton.OnClientClick = "return confirm('确实要将该文章固定吗？')";
        }

        protected void ChangeClassBtn_Click(object sender, EventArgs e)
        {
            // Value 0 means the placeholder item or a class whose CanAdd is false (see DataLoad),
            // so nothing is moved.
            if (Convert.ToInt32(ClassDrop.SelectedValue) != 0)
            {
                string strArticleStr  = null;
                CheckBox chkListChoice;
                foreach (DataGridItem gridItem in ArticleGrid.Items)
                {
                    chkListChoice = (CheckBox)gridItem.FindControl("ArticleChk");
                    if (chkListChoice.Checked)
                    {
                        // Builds a comma list from the checked rows' keys; keys 12 and 15 give
                        // ",12,15", and TrimStart below turns it into "12,15".
                        strArticleStr  = strArticleStr  + "," + ArticleGrid.DataKeys[gridItem.ItemIndex];
                    }
                }
                // Stays null when no box is checked, so no update or log row is written.
                if (strArticleStr  != null)
                {
                    OleDbHelper.ExecuteNonQuery("Update Article Set Classid=" + Convert.ToInt32(ClassDrop.SelectedValue) + " Where Articleid in (" + strArticleStr.TrimStart(',') + ")");
                    OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value)
                        + "','转移新闻')");
                }
            }
            // Redirects to the bare page, so any id, keyword or page filter is dropped.
            Response.Redirect("admin_article.aspx");
        }

        private void DataLoad()
        {
            // Every listing is limited to Passed = True; Collect carries the active filter into
            // the paging links so it survives moving between pages.
            string SearchStr = "Passed = True", Collect = null;
            // A positive id wins over keyword; a non-numeric id makes Convert.ToInt32 throw a
            // FormatException.
            if (Request.QueryString["id"] != null && Convert.ToInt32(Request.QueryString["id"]) > 0)
            {
                SearchStr = SearchStr + " And Classid=" + Convert.ToInt32(Request.QueryString["id"]);
                Collect = "id=" + Convert.ToInt32(Request.QueryString["id"]);
            }
            else if (Request.QueryString["keyword"] != null && Request.QueryString["keyword"].Trim().Length != 0)
            {
                // Spaces become wildcards, so keyword "a b" yields Title Like '%a%b%', matching
                // titles with "a" followed later by "b".
                SearchStr = SearchStr + " And Title Like '%" + TextFormat.InString(Request.QueryString["keyword"]).Replace(" ", "%") + "%'";
                Collect = "keyword=" + Server.UrlEncode(Request.QueryString["keyword"]);
            }

            PagedDataSet ds = new PagedDataSet();
            // Arguments are table, key column, selected columns, filter, sort column descending,
            // 20 rows per page, and the page number; a missing page parameter converts to 0.
            ds.DataSource("Article", "Articleid", "Articleid,Classid,Title,AddTime,ImgNews", SearchStr, "Articleid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            ds.DataBind();
            NextPrev = PagedLink.GetNextPrev("admin_article.aspx", Collect, ds.PageCount, ds.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("admin_article.aspx", Collect, ds.PageCount, ds.CurrentPage, false, true);
            // For the query "?id=3&page=2" this yields "&url=id%3d3%26page%3d2".
            UrlParameter = Request.Url.Query == string.Empty ? null : "&url=" + Server.UrlEncode(Request.Url.Query.TrimStart('?'));

            // Adds a ClassName column by scanning the whole tree for each row; rows whose Classid
            // is absent from the tree keep DBNull.
            ds.PagedTable.Columns.Add("ClassName", System.Type.GetType("System.String"));
            for (int i = 0; i < ds.PagedTable.Rows.Count; i++)
            {
                for (int j = 0; j < NavigateTree.InfinityTree.Rows.Count; j++)
                {
                    if (Convert.ToInt32(ds.PagedTable.Rows[i]["Classid"]) == Convert.ToInt32(NavigateTree.InfinityTree.Rows[j]["Classid"]))
                    {
                        ds.PagedTable.Rows[i]["ClassName"] = NavigateTree.InfinityTree.Rows[j]["ClassName"];
                    }
                }
            }
            // Items[i] is the item just added only because the list starts empty on this
            // first-request path.
            for (int i = 0; i < NavigateTree.InfinityTree.Rows.Count; i++)
            {
                ClassDrop.Items.Add(NavigateTree.InfinityTree.Rows[i]["StrTree"].ToString());
                // Classes that cannot take articles get value 0, which ChangeClassBtn_Click treats
                // as "do nothing".
                ClassDrop.Items[i].Value = Convert.ToBoolean(NavigateTree.InfinityTree.Rows[i]["CanAdd"]) ? NavigateTree.InfinityTree.Rows[i]["Classid"].ToString() : "0";
            }
            // The placeholder is inserted after the loop so that the index pairing inside the loop
            // is not shifted.
            ClassDrop.Items.Insert(0, "转移分类");
            ClassDrop.Items[0].Value = "0";
            ArticleGrid.DataSource = ds.PagedTable;
            // DataKeyField lets the handlers map a row's ItemIndex back to its Articleid through
            // DataKeys.
            ArticleGrid.DataKeyField = "Articleid";
            ArticleGrid.AutoGenerateColumns = false;
            ArticleGrid.DataBind();
            ds.Dispose();

            Header.Title = ApplicationInfo.ApplicationName + " - 新闻管理";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, @"	<script language=""javascript"" src=""../JScript/CheckAll.js"" type=""text/javascript""></script>
");
            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
            UpdateHtmlBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";

            ArticleGrid.Controls[0].EnableViewState = false;
            DeleteBtn.EnableViewState = false;
            ChangeClassBtn.EnableViewState = false;
            UpdateHtmlBtn.EnableViewState = false;
        }

        /// <summary>
        /// Checks first that the article still exists, so a row removed by another request only
        /// leads to a redirect. "Delete" and "SetOnTop" are tested separately, and any other
        /// command name does nothing.
        /// </summary>
        protected void ArticleGrid_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            Articleid = Convert.ToInt32(ArticleGrid.DataKeys[e.Item.ItemIndex]);

            command = OleDbHelper.CreateCommand("Select Count(Articleid) From Article Where Articleid = " + Articleid);
            command.Connection.Open();

            int isExist = Convert.ToInt32(command.ExecuteScalar());
            if (isExist > 0)
            {
                if (e.CommandName == "Delete")
                {
                    command.CommandText = "Delete From Article Where Articleid = " + Articleid;
                    command.ExecuteNonQuery();
                    command.CommandText = "Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除文章')";
                    command.ExecuteNonQuery();
                }
                if (e.CommandName == "SetOnTop")
                {
                    // Marks the article as pinned through IndexTop; the log text records the pin.
                    command.CommandText = "Update Article Set IndexTop=true Where Articleid = " + Articleid;
                    command.ExecuteNonQuery();
                    command.CommandText = "Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','文章固顶')";
                    command.ExecuteNonQuery();
                }
            }
            command.Connection.Close();
            command.Dispose();
            Response.Redirect("admin_article.aspx");
        }

        /// <summary>
        /// Collects checked keys the same way as ChangeClassBtn_Click and deletes them in one IN
        /// statement.
        /// </summary>
        protected void DeleteBtn_Click(object sender, EventArgs e)
        {
            string strArticleStr = null;
            CheckBox chkListChoice;
            foreach (DataGridItem gridItem in ArticleGrid.Items)
            {
                chkListChoice = (CheckBox)gridItem.FindControl("ArticleChk");
                if (chkListChoice.Checked)
                {
                    strArticleStr = strArticleStr + "," + ArticleGrid.DataKeys[gridItem.ItemIndex];
                }
            }
            if (strArticleStr != null)
            {
                OleDbHelper.ExecuteNonQuery("Delete From Article Where Articleid in (" + strArticleStr.TrimStart(',') + ")");
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除新闻')");
            }
            Response.Redirect("admin_article.aspx");
        }

        /// <summary>
        /// Lets markup binding expressions call TextFormat.OutString with its third argument fixed
        /// to true.
        /// </summary>
        protected static string Format(string instr, int Count)
        {
            return TextFormat.OutString(instr, Count, true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A failed "Article" check sends the user to AdminCheck.RedirectPage; postbacks skip
            // DataLoad so the button handlers see the posted grid.
            if (AdminCheck.Check(this, "Article"))
            {
                if (!Page.IsPostBack)
                    DataLoad();
            }
            else
                Response.Redirect(AdminCheck.RedirectPage);
        }

        /// <summary>
        /// Deletes top-level files in the application root (subfolders are not visited) whose names
        /// match the pattern, ignoring case, such as "n12.html" or "n12p3.html". IsMatch is
        /// unanchored, so "xn12.html.bak" matches too.
        /// </summary>
        protected void UpdateHtmlBtn_Click(object sender, EventArgs e)
        {
            System.IO.DirectoryInfo Dir = new System.IO.DirectoryInfo(Request.PhysicalApplicationPath);
            string RegExStr = @"n\d+p?\d*\.html";

            Regex regex = new Regex(RegExStr, RegexOptions.IgnoreCase);
            foreach (System.IO.FileInfo fInfo in Dir.GetFiles())
                if (regex.IsMatch(fInfo.Name))
                    fInfo.Delete();

            Response.Redirect("admin_article.aspx");
        }
    }
}
