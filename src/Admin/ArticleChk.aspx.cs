/*
 * Lists the articles still marked Passed = False in a paged grid, optionally narrowed by a class
 * id or a title keyword from the query string, and lets an administrator pass, delete or change
 * the class of the ticked rows. Page_Load checks the "Article" permission and calls DataLoad only
 * on a first request. On postback, each button handler reads the check box in every grid row and
 * maps ticked rows to Articleid through the grid's DataKeys. It then runs one statement over that
 * id list, writes a Logs row for the member named in the MemberName cookie, and redirects back
 * here so the list is rebuilt.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    /// <summary>
    /// ArticleChk 的摘要说明。
    /// </summary>
    public partial class ArticleChk : System.Web.UI.Page
    {
        #region 事件响应
        /// <summary>
        /// Gives every row except the header and footer a CSS class swap on hover, so the row under
        /// the pointer is shown with the tdbg-dark style.
        /// </summary>
        protected void ArticleGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
            }
        }
        protected void ChangeClassBtn_Click(object sender, System.EventArgs e)
        {
            // Value 0 belongs both to the "转移分类" prompt item and to every class whose CanAdd is
            // false (see DataLoad), so choosing either skips the update and only redirects.
            if (Convert.ToInt32(ClassDrop.SelectedValue) != 0)
            {
                //把选中的新闻存储到字符串变量当中
                string ids = null;
                foreach (DataGridItem dgi in ArticleGrid.Items)
                {
                    CheckBox tmpCbox = (CheckBox)dgi.FindControl("ArticleChk");
                    if (tmpCbox.Checked)
                    {
                        // Builds the list with a leading comma: ticked keys 5 and 9 give ",5,9",
                        // which TrimStart below turns into "5,9" for the IN clause.
                        ids = ids + "," + this.ArticleGrid.DataKeys[dgi.ItemIndex];
                    }
                }
                // ids stays null when no box is ticked, so neither the update nor the log row is
                // written.
                if (ids != null)
                {
                    //正式开始添加
                    OleDbHelper.ExecuteNonQuery(
                        "Update Article Set " +
                        "Classid=" + Convert.ToInt32(this.ClassDrop.SelectedValue) +
                        " Where Articleid in (" + ids.TrimStart(',') + ")"
                        );
                    OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','转移未审核新闻')");
                }
            }
            // Redirects whether or not anything changed, which reloads the unpassed list from the
            // database.
            Response.Redirect("admin_articlechk.aspx");
        }
        protected void CheckBtn_Click(object sender, System.EventArgs e)
        {
            // Same id collection as in ChangeClassBtn_Click: a leading-comma list, or null when
            // nothing is ticked.
            string ids = null;
            foreach (DataGridItem dgi in ArticleGrid.Items)
            {
                CheckBox tmpCbox = (CheckBox)dgi.FindControl("ArticleChk");
                if (tmpCbox.Checked)
                {
                    ids = ids + "," + this.ArticleGrid.DataKeys[dgi.ItemIndex];
                }
            }
            if (ids != null)
            {
                // Passed articles no longer match the Passed = False condition in DataLoad, so
                // they drop out of this list after the redirect.
                OleDbHelper.ExecuteNonQuery(
                    "Update Article Set Passed = True " +
                    "Where Articleid in (" + ids.TrimStart(',') + ")");
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','审核新闻')");
            }
            Response.Redirect("admin_articlechk.aspx");
        }
        #endregion
        #region 方法
        private void DataLoad()
        {
            //添加查询条件
            string QueryCondition = "Passed = False", Collect = null;
            // A positive class id takes precedence, and the keyword filter applies only when no
            // such id is given.
            if ((Request.QueryString["id"] != null) && (Convert.ToInt32(Request.QueryString["id"]) > 0))
            {
                QueryCondition = QueryCondition + " And Classid=" + Convert.ToInt32(Request.QueryString["id"]);
                // Collect holds the active filter so that the paging links built below keep it
                // across pages.
                Collect = "id=" + Convert.ToInt32(Request.QueryString["id"]);
            }
            else if ((Request.QueryString["keyword"] != null) && (Request.QueryString["keyword"].Trim().Length != 0))
            {
                // Spaces in the keyword become % wildcards, so "foo bar" matches any title
                // containing "foo" followed later by "bar".
                QueryCondition = QueryCondition + " And Title Like '%" + TextFormat.InString(Request.QueryString["keyword"]).Replace(" ", "%") + "%'";
                Collect = "keyword=" + Server.UrlEncode(Request.QueryString["keyword"]);
            }

            //取出记录
            PagedDataSet pd = new PagedDataSet();
            // Requests 20 rows per page, ordered by Articleid descending. A missing page parameter
            // converts to 0.
            pd.DataSource("Article", "Articleid", "Articleid,Classid,Title,AddTime,ImgNews", QueryCondition, "Articleid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            pd.DataBind();

            NextPrev = PagedLink.GetNextPrev("admin_articlechk.aspx", Collect, pd.PageCount, pd.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("admin_articlechk.aspx", Collect, pd.PageCount, pd.CurrentPage, false, true);

            //需要查询分类，需要先加入分类列
            UrlParameter = (Request.Url.Query != string.Empty) ? ("&url=" + Server.UrlEncode(Request.Url.Query.TrimStart('?'))) : null;
            // Adds a ClassName column and fills it by scanning every tree row for each article. An
            // article whose Classid has no match in the tree keeps an empty ClassName.
            pd.PagedTable.Columns.Add("ClassName", typeof(string));
            for (int i = 0; i < pd.PagedTable.Rows.Count; i++)
            {
                for (int j = 0; j < NavigateTree.InfinityTree.Rows.Count; j++)
                {
                    if ((Convert.ToInt32(pd.PagedTable.Rows[i]["Classid"]) == Convert.ToInt32(NavigateTree.InfinityTree.Rows[j]["Classid"])))
                    {
                        pd.PagedTable.Rows[i]["ClassName"] = NavigateTree.InfinityTree.Rows[j]["ClassName"];
                    }
                }
            }


            //绑定分类
            for (int i = 0; i < NavigateTree.InfinityTree.Rows.Count; i++)
            {
                // The prompt item is inserted only after this loop, so inside the loop Items[i] is
                // always the item just added.
                ClassDrop.Items.Add(NavigateTree.InfinityTree.Rows[i]["StrTree"].ToString());
                // Classes that do not allow adding get the value 0, which ChangeClassBtn_Click
                // treats as no choice.
                ClassDrop.Items[i].Value = Convert.ToBoolean(NavigateTree.InfinityTree.Rows[i]["CanAdd"]) ? NavigateTree.InfinityTree.Rows[i]["Classid"].ToString() : "0";
            } ClassDrop.Items.Insert(0, "转移分类");
            ClassDrop.Items[0].Value = "0";


            //绑定数据
            ArticleGrid.DataSource = pd.PagedTable;
            // The handlers depend on this key field to turn a grid item index back into an
            // Articleid.
            ArticleGrid.DataKeyField = "Articleid";
            ArticleGrid.AutoGenerateColumns = false;
            ArticleGrid.DataBind();

            pd.Dispose();


            Header.Title = ApplicationInfo.ApplicationName + " - 新闻审核";

            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, "	<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
            // If the administrator cancels the browser confirm, the postback is not sent.
            CheckBtn.OnClientClick = "return confirm('本次操作将被记录，确实要通过审核吗？')";
            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";


            ArticleGrid.Controls[0].EnableViewState = false;
            DeleteBtn.EnableViewState = false;
            ChangeClassBtn.EnableViewState = false;
        }
        #endregion
        protected string NextPrev;
        protected string Pagination;
        protected string UrlParameter;

        protected void DeleteBtn_Click(object sender, System.EventArgs e)
        {
            string ids = null;
            foreach (DataGridItem dgi in ArticleGrid.Items)
            {
                CheckBox tmpCbox = (CheckBox)dgi.FindControl("ArticleChk");
                if (tmpCbox.Checked)
                {
                    ids = ids + "," + this.ArticleGrid.DataKeys[dgi.ItemIndex];
                }
            }
            if (ids != null)
            {
                //执行删除操作
                OleDbHelper.ExecuteNonQuery(
                    "Delete From Article " +
                    "Where Articleid in (" + ids.TrimStart(',') + ")");

                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除未通过审核新闻')");
            }
            Response.Redirect("admin_articlechk.aspx");
        }
        #region 指定为格式化文本函数
        /// <summary>
        /// Hands the text and length straight to TextFormat.OutString with the flag set to true.
        /// </summary>
        protected static string Format(string instr, int Count)
        {
            return TextFormat.OutString(instr, Count, true);
        }
        #endregion
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The grid and the drop-down are filled only when the page is not a postback.
            if (AdminCheck.Check(this, "Article"))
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
