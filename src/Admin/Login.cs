/*
 * An admin login page that first requires the member cookies and then checks a typed name,
 * password and verification code. Page_Load redirects when either cookie is missing. On the first
 * request DataLoad checks the cookie pair against Member rows with Groupid>0 and only then shows
 * the form. On submit, the code held in Session["ValiCode"] is read and removed, then the typed
 * credentials are looked up. A match stores the Groupid in Session["Admin"], writes a Logs row and
 * redirects to index.htm.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
	public class Login : Page, IRequiresSessionState
	{
		protected TextBox AdminNameTxt;
		protected RequiredFieldValidator AdminNameValR;
		protected TextBox AdminPwdTxt;
		protected RequiredFieldValidator AdminPwdValR;
		protected Literal CopyRight;
		private IDataReader DataReader;
		protected Button LoginBtn;
		protected HtmlForm LoginForm;
		protected TextBox ValidateTxt;
		protected RequiredFieldValidator ValidateValR;
		
		private void DataLoad()
		{
			// The MemberPass cookie is compared as stored, while the typed password in
			// LoginBtn_Click is passed through EncryptPassWord first. The cookie must therefore
			// already hold the converted form.
			DataReader = OleDbHelper.ExecuteReader("Select Groupid From Member Where Groupid>0 And MemberName='" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "' And MemberPass='" + TextFormat.InString(Request.Cookies["MemberPass"].Value) + "'");
			if (DataReader.Read())
			{
				DataReader.Close();
				Header.Title = ApplicationInfo.ApplicationName + " - 管理员登陆";
				HeaderTextInfo.Initialization();
				HeaderTextInfo.AdminStyle = "Styles/Default.css";
				// The injected base element targets _top, so links and the form post from this
				// page open in the whole window.
				HeaderTextInfo.GetAdminHeader(this, "\t<base target=\"_top\" />\r\n");

				CopyRight.Visible = true;
				CopyRight.Text = "Copyright (C) 示例工作室 2005-2006 Powered sampledev";
				AdminNameValR.ControlToValidate = "AdminNameTxt";
				AdminPwdValR.ControlToValidate = "AdminPwdTxt";
				ValidateValR.ControlToValidate = "ValidateTxt";
				
				AdminNameTxt.EnableViewState = false;
				AdminPwdTxt.EnableViewState = false;
				ValidateTxt.EnableViewState = false;
				LoginBtn.EnableViewState = false;
			}
			else
			{
				DataReader.Close();
				Response.Redirect("admin_error.aspx?error=cantlog");
			}
		}

		protected void LoginBtn_Click(object sender, EventArgs e)
		{
			if (this.Page.IsValid && Session["ValiCode"] != null)
			{
				// When CnCode is set, the typed code is compared as entered. Otherwise it is
				// upper-cased and passed through EncryptPassWord, so the session value must have
				// been stored in that same form.
				string verstr = Common.ConfigInfo.CnCode ? ValidateTxt.Text : TextFormat.EncryptPassWord(ValidateTxt.Text.ToUpper());
				string valicode = (string)Session["ValiCode"];
				// The code is removed before it is compared, so each one can be tried only once,
				// and a wrong entry needs a new code.
				Session.Remove("ValiCode");
				if (verstr != valicode)
				{
					MessageBox.Show("验证码错误，请重新登陆。", "admin_login.aspx");
				}
				else
				{
					DataReader = OleDbHelper.ExecuteReader("Select Groupid From Member Where Groupid>0 And MemberName='" + TextFormat.InString(AdminNameTxt.Text) + "' And MemberPass='" + TextFormat.EncryptPassWord(AdminPwdTxt.Text) + "'");
					if (DataReader.Read())
					{
						Session["Admin"] = DataReader.GetValue(0);
						DataReader.Close();
						// The log entry uses the name from the MemberName cookie, not the admin
						// name typed into the form.
						OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','登陆后台管理')");
						Response.Redirect("index.htm");
					}
					else
					{
						DataReader.Close();
						MessageBox.Show("用户名或密码错误，请重新登陆。", "admin_login.aspx");
					}
				}
			}
			else
			{
				MessageBox.Show("验证码已过期，请重试。", "admin_login.aspx");
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			if (Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
			{
				if (!this.Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect("admin_error.aspx?error=logout");
			}
		}
	}
}
