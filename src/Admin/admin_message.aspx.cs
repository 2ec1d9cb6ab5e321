/*
 * Lists guestbook messages newest first (Messageid descending), 20 per page, with checkbox bulk
 * delete. The page requires the "Maintain" permission and runs DataLoad only on the first request.
 * DataLoad binds the grid to a live reader from PagedDataSet and sets up the paging links, header
 * script and delete confirmation. DeleteBtn_Click gathers the checked keys, deletes them in one
 * statement, writes a log entry and redirects so the list reloads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{    
    public partial class Message : System.Web.UI.Page, IRequiresSessionState
    {
        protected System.Web.UI.WebControls.Button DeleteBtn;
        protected System.Web.UI.WebControls.DataGrid MessageGrid;
        protected string NextPrev;
        protected string Pagination;
        protected System.Web.UI.HtmlControls.HtmlForm TableForm;
        //数据绑定
        private void DataLoad()
        {
            PagedDataSet MyPDS = new PagedDataSet();
            //GuestBook数据连接
            MyPDS.DataSource("GuestBook", "Messageid", "*", "Messageid", PagedDataSet.SortBy.Desc, 20, System.Convert.ToInt32(Request.QueryString["page"]));

            NextPrev  = PagedLink.GetNextPrev("admin_message.aspx", MyPDS.PageCount, MyPDS.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("admin_message.aspx", MyPDS.PageCount, MyPDS.CurrentPage, false, true);
            
            // The connection is opened only for the reader and closed once DataBind has consumed
            // it.
            MyPDS.Connection.Open();
            MessageGrid.DataSource = MyPDS.SelectCommand.ExecuteReader();
            //数据绑定关键字，必须
            MessageGrid.DataKeyField = "Messageid";
            MessageGrid.AutoGenerateColumns = false;
            MessageGrid.DataBind();
            
            MyPDS.Connection.Close();
            MyPDS.Dispose();

            Header.Title = ApplicationInfo.ApplicationName + " - 管理网站留言";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");

            //删除确认
            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
            
            //无须回传ViewState
            MessageGrid.Controls[0].EnableViewState = false;
            DeleteBtn.EnableViewState = false;
        }

        protected void DeleteBtn_Click(object sender, EventArgs e)
        {
            // Starts as null so an empty selection can be detected. Checked keys 4 and 9 build
            // ",4,9", which the TrimStart reduces to "4,9".
            string Messageids = null;
            //任务列表
            foreach (DataGridItem MyDG in MessageGrid.Items)
            {
                CheckBox MessageChk = (CheckBox)MyDG.FindControl("MessageChk");
                if (MessageChk.Checked)
                {
                    Messageids += "," + MessageGrid.DataKeys[MyDG.ItemIndex];
                }
            }

            // With nothing checked, neither the delete nor the log entry runs.
            if (Messageids != null)
            {
                OleDbHelper.ExecuteNonQuery("Delete From GuestBook Where Messageid in (" + Messageids.TrimStart(new char[] { ',' }) + ")");
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除网站留言信息')");

            }

            Response.Redirect("admin_message.aspx");
        }

        //格式化字符串输出
        protected static string  Format(string instr, int Count)
        {
            // Passes the text and Count to TextFormat.OutString with its third argument fixed to
            // true.
            return TextFormat.OutString(instr, Count, true);
        }

        protected void MessageGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
            {
                // Hovering swaps the row class between tdbg-dark and tdbg.
                e.Item.Attributes.Add("onmouseover", "this.className='tdbg-dark'");
                e.Item.Attributes.Add("onmouseout", "this.className='tdbg'");
            }
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //权限检查
            if (AdminCheck.Check(this, "Maintain"))
            {
                //非回传时加载数据
                if (!Page.IsPostBack)
                {
                    DataLoad();
                }
            }
            else//权限验证不通过，跳转至错误提示
            {
                Response.Redirect(AdminCheck.RedirectPage);
                // The return ends the handler after the redirect.
                return;
            }
        }
    }
}
