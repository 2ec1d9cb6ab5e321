/*
 * Admin listing of the keyword table, paged 20 rows at a time, with checkboxes for bulk deletion;
 * access requires the "Article" permission. The first load binds the grid from PagedDataSet's
 * reader and builds the next/previous and numeric page links. DeleteBtn posts back, gathers the
 * keys of checked rows from the grid's DataKeys, deletes them in one statement, logs the action
 * and reloads the page.
 */
using System;
using System.Web.UI.WebControls;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    public partial class Key : System.Web.UI.Page
    {
        /// <summary>
        /// HTML strings filled in by DataLoad; they are protected so the page markup can output
        /// them.
        /// </summary>
        protected string NextPrev;
        protected string Pagination;
        //********数据载入
        private void DataLoad()
        {
            //********绑定关键字库
            PagedDataSet pds = new PagedDataSet();
            // A missing page value converts to 0 and is passed to PagedDataSet unchanged. KeyName
            // is passed with a descending sort.
            pds.DataSource("aKey", "Keyid", "*", "KeyName", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            // The link strings use PageCount and CurrentPage as computed by DataSource, before any
            // rows are read.
            NextPrev = PagedLink.GetNextPrev("admin_key.aspx", pds.PageCount, pds.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("admin_key.aspx", pds.PageCount, pds.CurrentPage, false, true);
            // The connection stays open only while DataBind consumes the reader. It has to be
            // closed after binding, not before.
            pds.Connection.Open();
            KeyGrid.DataSource = pds.SelectCommand.ExecuteReader();
            KeyGrid.DataKeyField = "Keyid";
            KeyGrid.AutoGenerateColumns = false;
            KeyGrid.DataBind();
            pds.Connection.Close();
            pds.Dispose();
            //********载入文件头及检测登录合法性
            Header.Title = ApplicationInfo.ApplicationName + " - 管理关键字";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
            //********为删除按钮增加确认对话框
            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
            //********禁用VIEWSTATE
            KeyGrid.Controls[0].EnableViewState = false;
            DeleteBtn.EnableViewState = false;
        }
        //********删除
        protected void DeleteBtn_Click(object sender, System.EventArgs e)
        {
            // The list starts as null. Each checked row appends "," plus its key, so rows with
            // keys 3 and 7 give ",3,7", which TrimStart turns into "3,7". If it is still null,
            // nothing was checked and no SQL runs.
            string KeyIdArray = null;
            foreach (DataGridItem Item in KeyGrid.Items)
            {
                CheckBox Cb = (CheckBox)Item.FindControl("KeyChk");
                if (Cb.Checked)
                {
                    KeyIdArray += "," + KeyGrid.DataKeys[Item.ItemIndex];
                }
            }
            if (KeyIdArray != null)
            {
                //********执行删除所有被选中留言
                Data.OleDbHelper.ExecuteNonQuery("Delete From aKey Where Keyid in (" + KeyIdArray.TrimStart(',') + ")");
                //********写入日志
                Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除关键字')");
            }
            // Reached whether or not anything was deleted.
            Response.Redirect("admin_key.aspx");
        }
        /// <summary>
        /// Exposes TextFormat.OutString with its third argument fixed to true, so binding
        /// expressions only have to pass the text and a count.
        /// </summary>
        protected static string Format(string instr, int Count)
        {
            return TextFormat.OutString(instr, Count, true);
        }
        //********定义绑定项处理事件
        protected void KeyGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            //********显示栏目
            if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
            }
        }
        //********初始化
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!AdminCheck.Check(this, "Article"))
            {
                Response.Redirect(AdminCheck.RedirectPage);
                return;
            }
            if (!Page.IsPostBack)
                DataLoad();
        }
    }
}
