/*
 * Adds a skin record from an admin form, gated on the "Maintain" right. The first GET wires the
 * validators and the header. A valid postback builds SQL literals from the name, the style URL and
 * the optional remark, then inserts a Skin row. It logs the action if a row was written, otherwise
 * shows a message, and in both cases redirects to the skin list.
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
	public class SkinAdd : System.Web.UI.Page {
		protected System.Web.UI.WebControls.RequiredFieldValidator SkinNameValR;
		protected System.Web.UI.WebControls.Button SkinAddBtn;
		protected System.Web.UI.WebControls.TextBox SkinStyleTxt;
		protected System.Web.UI.WebControls.TextBox SkinRemarkTxt;
		protected System.Web.UI.WebControls.RequiredFieldValidator SkinStyleValR;
		protected System.Web.UI.WebControls.TextBox SkinNameTxt;
		protected System.Web.UI.HtmlControls.HtmlForm SkinAddForm;

		private void DataLoad() {
			this.Header.Title = ApplicationInfo.ApplicationName + " - 添加皮肤";
			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this,null);
			this.SkinNameValR.ControlToValidate = "SkinNameTxt";
			this.SkinStyleValR.ControlToValidate = "SkinStyleTxt";
			this.SkinNameTxt.EnableViewState = false;
			this.SkinStyleTxt.EnableViewState = false;
			this.SkinRemarkTxt.EnableViewState = false;
		}
		protected void Page_Load(object sender, System.EventArgs e) {
			if(AdminCheck.Check(this,"Maintain") == true){
				if(this.Page.IsPostBack == false){
					DataLoad();
				}
			}else{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}

		protected void SkinAddBtn_Click(object sender, System.EventArgs e) {
			if(this.Page.IsValid){
				string SkinName = TextFormat.InString(SkinNameTxt.Text);
				string SkinStyle = TextFormat.InStrUrl(SkinStyleTxt.Text);
				// An empty remark is stored as SQL null, not as an empty string.
				string SkinRemark = "null";
				if(SkinRemarkTxt.Text != ""){
					SkinRemark = "'" + TextFormat.InStrUrl(SkinRemarkTxt.Text) + "'";
				}
				// ExecuteNonQuery returns the affected row count, so Result > 0 means the insert
				// took effect.
				int Result = OleDbHelper.ExecuteNonQuery("Insert Into Skin(SkinName,StyleUrl,SkinRemark) Values('" + SkinName + "','" + SkinStyle + "'," + SkinRemark + ")");
				if(Result > 0){
					OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','添加新皮肤')");
				}else{
					MessageBox.Show("添加失败，请重新添加!",false);
				}
				// The redirect follows either branch but only runs when the page is valid.
				Response.Redirect("admin_skin.aspx");
            }
		}
	}
}
