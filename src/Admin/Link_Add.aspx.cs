/*
 * Adds a friend link from an admin form. Page_Load asks AdminCheck for the "Link" right and
 * redirects to AdminCheck.RedirectPage if it is refused. On the first GET it wires the validators,
 * the double-submit guard and the header. On postback the click handler turns each field into an
 * SQL literal and inserts an aLink row already marked passed. It then logs the action under the
 * MemberName cookie and returns to the link list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin {
	public class LinkAdd : System.Web.UI.Page {
		protected System.Web.UI.WebControls.RequiredFieldValidator LinkNameValR;
		protected System.Web.UI.WebControls.CheckBox LinkIndexChk;
		protected System.Web.UI.WebControls.TextBox LinkUrlTxt;
		protected System.Web.UI.WebControls.TextBox LinkLogoTxt;
		protected System.Web.UI.WebControls.TextBox LinkRemarkTxt;
		protected System.Web.UI.WebControls.Button LinkAddBtn;
		protected System.Web.UI.WebControls.TextBox LinkNameTxt;
		protected System.Web.UI.WebControls.RegularExpressionValidator LinkUrlValRE;
		protected System.Web.UI.WebControls.RequiredFieldValidator LinkRemarkValR;
		protected System.Web.UI.HtmlControls.HtmlForm LinkAddForm;

		private void DataLoad() {
			this.Header.Title = ApplicationInfo.ApplicationName + " - 添加友情链接";
			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this,null);
			// The first click, if client validation passes, changes the label to the wait text. A
			// second click sees that label and disables the button, so the form cannot be
			// submitted twice.
			this.LinkAddBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
            this.LinkNameValR.ControlToValidate = "LinkNameTxt";
            this.LinkUrlValRE.ControlToValidate = "LinkUrlTxt";
            this.LinkUrlValRE.ValidationExpression = "http://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?";
			this.LinkRemarkValR.ControlToValidate = "LinkRemarkTxt";
			this.LinkNameTxt.EnableViewState = false;
			this.LinkIndexChk.EnableViewState = false;
			this.LinkUrlTxt.EnableViewState = false;
			this.LinkLogoTxt.EnableViewState = false;
			this.LinkRemarkTxt.EnableViewState = false;
			this.LinkAddBtn.EnableViewState = false;
		}

		protected void LinkAddBtn_Click(object sender, System.EventArgs e) {
			if(this.Page.IsValid){
				// The textboxes are reused to hold finished SQL literals. Each value is run
				// through the matching TextFormat helper and wrapped in single quotes.
				LinkNameTxt.Text = "'" + TextFormat.InString(LinkNameTxt.Text) + "'";
				LinkUrlTxt.Text = "'" + TextFormat.InStrUrl(LinkUrlTxt.Text) + "'";
				LinkLogoTxt.Text = TextFormat.InStrUrl(LinkLogoTxt.Text);
				LinkRemarkTxt.Text = "'" + TextFormat.InMultiLine(LinkRemarkTxt.Text,255) + "'";
				// An empty logo becomes the bare SQL null; anything else is quoted.
				LinkLogoTxt.Text = (LinkLogoTxt.Text == ""?"null":"'" + LinkLogoTxt.Text + "'");
				// LinkIndexChk.Checked is concatenated as True or False, and LinkPassed is always
				// written as true.
				OleDbHelper.ExecuteNonQuery("Insert Into aLink (LinkName,LinkUrl,LinkLogo,LinkRemark,MemberName,LinkIndex,LinkPassed) Values(" + LinkNameTxt.Text + "," + LinkUrlTxt.Text + "," + LinkLogoTxt.Text + "," + LinkRemarkTxt.Text + ",'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'," + LinkIndexChk.Checked + ",true)");
				OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','添加友情链接')");
			}
            // The redirect runs whether or not the page validated.
            Response.Redirect("admin_link.aspx");
		}
		protected void Page_Load(object sender, System.EventArgs e) {
			if(AdminCheck.Check(this,"Link") == true){
				// Setup runs only on the first GET; postbacks rely on the markup and the posted
				// values.
				if(this.Page.IsPostBack == false){
					DataLoad();
				}
			}else{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}
	}
}
