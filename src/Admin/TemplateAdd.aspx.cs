/*
 * Adds a row to the aTemplate table from a form. Page_Load checks the "Maintain" permission, and
 * on a first request DataLoad wires the validators. TemplateAddBtn_Click turns each field into a
 * SQL literal. If the new template is to be the default, it first clears Default for templates of
 * the same sort, then inserts the row. It logs on success or shows a message on failure, and
 * redirects to admin_Template.aspx.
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
    /// TemplateAdd 的摘要说明。
    /// </summary>
    public partial class TemplateAdd : System.Web.UI.Page
    {
        #region 方法
        private void DataLoad()
        {
            Header.Title = ApplicationInfo.ApplicationName + " - 添加模板";

            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);
            // The name and file URL fields are required, while the picture URL and sort are
            // optional.
            TemplateNameValR.ControlToValidate = "TemplateNameTxt";
            FileUrlValR.ControlToValidate = "FileUrlTxt";
            

            TemplateNameTxt.EnableViewState = false;
            TemplateSortDrop.EnableViewState = false;
            FileUrlTxt.EnableViewState = false;
            PicUrlTxt.EnableViewState = false;
            DefaultChk.EnableViewState = false;
            
        }
        #endregion

        #region 事件响应
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (AdminCheck.Check(this, "Maintain"))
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
        protected void TemplateAddBtn_Click(object sender, System.EventArgs e)
        {
            if (this.Page.IsValid)
            {
                //处理数据
                string tmpTemplateName = TextFormat.InString(TemplateNameTxt.Text);
                string tmpFileUrl = TextFormat.InStrUrl(FileUrlTxt.Text);
                // The optional values start as the unquoted text null, so an empty field is
                // inserted as SQL NULL. A value that is given is wrapped in single quotes.
                string tmpPicUrl = "null";
                string tmpTemplateSort = "null";
                if (TemplateSortDrop.SelectedValue != "")
                {
                    // Doubles any single quote in the value so it stays inside the quoted literal.
                    tmpTemplateSort = "'" + TemplateSortDrop.SelectedValue.Replace("'", "''") + "'";
                }
                if (PicUrlTxt.Text != "")
                {
                    tmpPicUrl = "'" + TextFormat.InStrUrl(PicUrlTxt.Text);
                    tmpPicUrl = tmpPicUrl + "'";
                }
                // Clearing runs before the insert, so the new row is left as the only default
                // within its sort.
                if (DefaultChk.Checked)
                {
                    OleDbHelper.ExecuteNonQuery("Update aTemplate Set [Default]=false Where " +
                        "TemplateSort=" + tmpTemplateSort
                        );
                }
                int Succeedrows;
                
                
                // DefaultChk.Checked concatenates as True or False, which the statement reads as a
                // boolean literal. The returned row count decides between logging and the failure
                // message.
                Succeedrows = OleDbHelper.ExecuteNonQuery("Insert Into aTemplate(TemplateName,TemplateSort,FileUrl,PicUrl,[Default]) Values('" + tmpTemplateName + "'," + tmpTemplateSort + ",'" + tmpFileUrl + "'," + tmpPicUrl + "," + DefaultChk.Checked + ")");

                if (Succeedrows > 0)
                {
                    OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','添加新模板')");
                }
                else
                {
                    MessageBox.Show("添加失败，请重新添加!", false);
                }
                // Redirects after both success and failure, but only when the page validated.
                Response.Redirect("admin_Template.aspx");
            }
            
        }

        #endregion
}
}
