/*
 * Edits one row of aTemplate: name, sort, file URL, preview image URL and default flag. On the
 * first request, DataLoad reads the row chosen by a positive "id" query value, fills the controls
 * and selects the sort item that matches the stored value. A missing or unknown id goes to the
 * error page. TemplateEditBtn_Click writes the values back; when the row is marked default, it
 * first clears the flag on every template of the same sort. The page requires the "Maintain"
 * permission.
 */
using System;
using System.Data;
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
    public partial class TemplateEdit : System.Web.UI.Page, IRequiresSessionState
    {
        IDataReader DataReader;
        protected CheckBox DefaultChk;
        protected TextBox FileUrlTxt;
        protected RequiredFieldValidator FileUrlValR;
        protected HtmlHead Head1;
        protected TextBox PicUrlTxt;
        protected Button TemplateEditBtn;
        protected HtmlForm TemplateEditForm;
        protected TextBox TemplateNameTxt;
        protected RequiredFieldValidator TemplateNameValR;
        protected DropDownList TemplateSortDrop;
        
        private void DataLoad()
        {
            // The id must be present, non-empty and greater than zero, or the error page is shown.
            if (Request.QueryString["id"] != null && Request.QueryString["id"] != "" && Convert.ToInt32(Request.QueryString["id"]) > 0)
            {
                Header.Title = ApplicationInfo.ApplicationName + " - 修改模板";
                
                HeaderTextInfo.Initialization();
                HeaderTextInfo.GetAdminHeader(this, null);
                
                TemplateNameValR.ControlToValidate = "TemplateNameTxt";
                FileUrlValR.ControlToValidate = "FileUrlTxt";
                
                // [Default] is bracketed because Default is an SQL keyword.
                DataReader = OleDbHelper.ExecuteReader("Select TemplateName,TemplateSort,FileUrl,PicUrl,[Default] From aTemplate Where Templateid=" + Convert.ToInt32(Request.QueryString["id"]));
                
                if (DataReader.Read())
                {
                    // The loop does not stop at the first match, so if values repeat the last one
                    // is selected. If none matches, the current selection is kept.
                    for (int i=0; i < TemplateSortDrop.Items.Count; i++)
                    {
                        if (TemplateSortDrop.Items[i].Value == DataReader.GetValue(1).ToString())
                        {
                            TemplateSortDrop.SelectedIndex = i;
                        }
                    }
                    
                    TemplateNameTxt.Text = TextFormat.OutString(DataReader.GetValue(0).ToString());
                    FileUrlTxt.Text = DataReader.GetValue(2).ToString();
                    PicUrlTxt.Text = DataReader.GetValue(3).ToString();
                    // GetBoolean needs a non-null value in column 4.
                    DefaultChk.Checked = DataReader.GetBoolean(4);
                }
                else
                {
                    Response.Redirect("admin_error.aspx?error=dataload");
                }
                
                DataReader.Close();
            }
            else
            {
                Response.Redirect("admin_error.aspx?error=dataload");
            }
                    
        }

        protected void Page_Load(object sender, EventArgs e)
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
                return;
            }
        }

        protected void TemplateEditBtn_Click(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
                string TemplateName = TextFormat.InString(TemplateNameTxt.Text);
                string FileUrl = TextFormat.InStrUrl(FileUrlTxt.Text);
                // Empty inputs stay as an unquoted null literal; filled ones are quoted. For
                // example, an empty PicUrl gives PicUrl=null, and sort 2 gives '2'.
                string PicUrl = "null";
                string TemplateSort = "null";
                
                if (TemplateSortDrop.SelectedValue != "")
                {
                    TemplateSort = "'" + TextFormat.InString(TemplateSortDrop.SelectedValue) + "'";
                }
                
                if (PicUrlTxt.Text != "")
                {
                    PicUrl = "'" + TextFormat.InStrUrl(PicUrlTxt.Text) + "'";
                }

                if (DefaultChk.Checked)
                {
                    // All templates of the same sort lose their default flag first, including this
                    // one. The update below then sets this row to true, leaving one default for
                    // that sort.
                    OleDbHelper.ExecuteNonQuery("Update aTemplate Set [Default]=false Where TemplateSort=" + TemplateSort);
                }
                
                // DefaultChk.Checked is joined in as True or False. RowCount is the number of rows
                // updated, so 0 means no template has this id.
                int RowCount = OleDbHelper.ExecuteNonQuery("Update aTemplate Set TemplateName='" + TemplateName + "',TemplateSort=" + TemplateSort + ",FileUrl='" + FileUrl + "',PicUrl=" + PicUrl + ",[Default]=" + DefaultChk.Checked + " Where Templateid=" + Convert.ToInt32(Request.QueryString["id"]));
                if (RowCount > 0)
                {
                    OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改模板')");
                }
                else
                {
                    MessageBox.Show("添加失败，请重新添加!",false);
                }
                
                // The redirect runs whether or not the update changed a row.
                Response.Redirect("admin_Template.aspx");
            }
        }
    }
}
