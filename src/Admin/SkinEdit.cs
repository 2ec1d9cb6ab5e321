/*
 * Edits one Skin row chosen by the id query value. On the first request DataLoad fills the name,
 * style and remark boxes. It sends the user to the error page when the id is missing, not
 * positive, or matches no row. On postback SkinEditBtn_Click writes the three values back, logs
 * the change and returns to admin_skin.aspx. Access needs the "Maintain" right.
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

namespace DaldeZo.Admin
{
    public class SkinEdit : System.Web.UI.Page, IRequiresSessionState
    {
        private IDataReader DataReader;
        protected string EndDate;
        protected HtmlHead Head1;
        protected HtmlForm SkinAddForm;
        protected Button SkinEditBtn;
        protected TextBox SkinNameTxt;
        protected RequiredFieldValidator SkinNameValR;
        protected TextBox SkinRemarkTxt;
        protected TextBox SkinStyleTxt;
        protected RequiredFieldValidator SkinStyleValR;

        private void DataLoad()
        {
            // A non-numeric id makes Convert.ToInt32 throw instead of reaching the error redirect.
            if (Request.QueryString["id"] != null && Request.QueryString["id"] != "" && Convert.ToInt32(Request.QueryString["id"]) > 0)
            {
                DataReader = OleDbHelper.ExecuteReader("Select SkinName,StyleUrl,SkinRemark From Skin Where Skinid=" + Convert.ToInt32(Request.QueryString["id"]));
                if (DataReader.Read())
                {
                    // Only the name passes through TextFormat.OutString; the save uses
                    // TextFormat.InString for it, while the style and remark are stored with
                    // doubled quotes and shown raw.
                    SkinNameTxt.Text = TextFormat.OutString(DataReader.GetValue(0).ToString());
                    SkinStyleTxt.Text = DataReader.GetValue(1).ToString();
                    SkinRemarkTxt.Text = DataReader.GetValue(2).ToString();
                    // The reader is closed before the header and control setup, and in the else
                    // branch before redirecting.
                    DataReader.Close();
                    Header.Title = ApplicationInfo.ApplicationName + " - 编辑皮肤";
                    HeaderTextInfo.Initialization();
                    HeaderTextInfo.GetAdminHeader(this, @"	<script language=""javascript"" src=""../JScript/DateInput.js"" type=""text/javascript""></script>
");
                    // The first click that passes client validation changes the caption to the
                    // wait text; a second click while that caption shows disables the button,
                    // blocking a repeat submit.
                    SkinEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                    SkinNameValR.ControlToValidate = "SkinNameTxt";
                    SkinStyleValR.ControlToValidate = "SkinStyleTxt";

                    SkinNameTxt.EnableViewState = false;
                    SkinRemarkTxt.EnableViewState = false;
                    SkinEditBtn.EnableViewState = false;
                }
                else
                {
                    DataReader.Close();
                    Response.Redirect("admin_error.aspx?error=dataload");
                }
            }
            else
                Response.Redirect("admin_error.aspx?error=dataload");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (AdminCheck.Check(this, "Maintain"))
            {
                if (!Page.IsPostBack)
                    DataLoad();
            }
            else
                Response.Redirect(AdminCheck.RedirectPage);
        }

        protected void SkinEditBtn_Click(object sender, EventArgs e)
        {
            // Server validation runs the required-field checks; if it fails, nothing is written,
            // but the redirect still happens.
            if (Page.IsValid)
            {
                // Single quotes are doubled for the SQL literal, so O'Neil is stored from the text
                // "O''Neil".
                OleDbHelper.ExecuteNonQuery("Update Skin Set SkinName='" + TextFormat.InString(SkinNameTxt.Text) + "',StyleUrl='" + SkinStyleTxt.Text.Replace("'", "''") + "',SkinRemark='" + SkinRemarkTxt.Text.Replace("'", "''") + "' Where Skinid=" + Convert.ToInt32(Request.QueryString["id"]));
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value)
                        + "','修改皮肤')");
            }
            Response.Redirect("admin_skin.aspx");
        }
    }
}
