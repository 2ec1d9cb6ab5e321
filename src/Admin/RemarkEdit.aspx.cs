/*
 * Edits the body of one comment in the Remark table, chosen by the id query parameter. On a first
 * request, after the "Article" permission check, DataLoad reads the body into a text box and sets
 * up validation. On postback, RemarkEditBtn_Click writes the text back to the same Remarkid, logs
 * the change and returns to admin_remark.aspx.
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

namespace DaldeZo.Admin
{
    /// <summary>
    /// RemarkEdit 的摘要说明。
    /// </summary>
    public partial class RemarkEdit : System.Web.UI.Page
    {
        #region 方法
        private void DataLoad()
        {
            // The id must be present, non-empty and positive, or the page goes to the error page.
            // Text that is not a number makes Convert.ToInt32 throw.
            if (null != Request.QueryString["id"] && "" != Request.QueryString["id"] && System.Convert.ToInt32(Request.QueryString["id"]) > 0)
            {

                //取数据
                IDataReader idrRemark = OleDbHelper.ExecuteReader("Select RemarkBody From Remark Where Remarkid=" + Convert.ToInt32(Request.QueryString["id"]));
                // The reader is closed in both branches before any redirect.
                if(idrRemark.Read())
                {

                    RemarkBodyTxt.Text = TextFormat.OutString(idrRemark.GetString(0));
                    idrRemark.Close();
                    Header.Title = ApplicationInfo.ApplicationName + " - 编辑评论";

                    HeaderTextInfo.Initialization();
                    HeaderTextInfo.GetAdminHeader(this, null);
                    // Page_ClientValidate runs the client validators first, and the button
                    // switches to the waiting text only when they pass.
                    RemarkEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                    RemarkBodyValR.ControlToValidate = "RemarkBodyTxt";

                    RemarkBodyTxt.EnableViewState = false;
                    RemarkEditBtn.EnableViewState = false;
                    
                }
                else
                {
                    idrRemark.Close();
                    Response.Redirect("admin_error.aspx?error=dataload");
                }
                
            }
            else
            {
                Response.Redirect("admin_error.aspx?error=dataload");
            }
        }
        #endregion

        #region 事件响应
        protected void Page_Load(object sender, System.EventArgs e)
        {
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
        protected void RemarkEditBtn_Click(object sender, System.EventArgs e)
        {
            if (this.Page.IsValid)
            {

                //更改数据
                OleDbHelper.ExecuteNonQuery("Update Remark Set RemarkBody='" + TextFormat.InMultiLine(RemarkBodyTxt.Text,255,false) + "' Where Remarkid=" + Convert.ToInt32(Request.QueryString["id"]));

                //记录操作历史
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改新闻评论')"); 
            }
            // Redirects whether or not the page validated.
            Response.Redirect("admin_remark.aspx");
            
        }

        #endregion




}
}
