/*
 * Loads one row of the aLink table into an edit form, then on submit writes the edited fields back
 * and adds a Logs row. Page_Load first requires AdminCheck.Check(this, "Link") to pass and
 * otherwise redirects. DataLoad runs only on the first request, so the fields are filled from the
 * database once and the postback carries the user's edits. The id query value picks the row both
 * when loading and when updating, so it must stay on the URL across the postback. After the
 * update, or when the page is not valid, the browser is sent to admin_link.aspx.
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
	public class LinkEdit : Page, IRequiresSessionState
	{
		private IDataReader DataReader;
		protected Button LinkEditBtn;
		protected HtmlForm LinkEditForm;
		protected CheckBox LinkIndexChk;
		protected TextBox LinkLogoTxt;
		protected TextBox LinkNameTxt;
		protected RequiredFieldValidator LinkNameValR;
		protected TextBox LinkRemarkTxt;
		protected RequiredFieldValidator LinkRemarkValR;
		protected TextBox LinkUrlTxt;
		protected RegularExpressionValidator LinkUrlValRE;

		private void DataLoad()
		{
			if (Request.QueryString["id"] != null && Request.QueryString["id"] != "" && Convert.ToInt32(Request.QueryString["id"]) > 0)
			{
				DataReader = OleDbHelper.ExecuteReader("Select * From aLink Where Linkid=" + Convert.ToInt32(Request.QueryString["id"]));
				if (DataReader.Read())
				{
					// Columns are read by position from Select *: 1 name, 2 URL, 3 remark, 4 logo
					// and 7 the index flag, so these ordinals depend on the aLink column order.
					// The logo uses GetValue(...).ToString(), so a database null shows as an empty
					// box.
					LinkNameTxt.Text = TextFormat.OutString(DataReader.GetString(1));
					LinkUrlTxt.Text = DataReader.GetString(2);
					LinkRemarkTxt.Text = TextFormat.OutString(DataReader.GetString(3));
					LinkLogoTxt.Text = DataReader.GetValue(4).ToString();
					LinkIndexChk.Checked = DataReader.GetBoolean(7);
					DataReader.Close();

					Header.Title = ApplicationInfo.ApplicationName + " - 编辑友情链接";
					HeaderTextInfo.Initialization();
					HeaderTextInfo.GetAdminHeader(this, null);

					// On the first click the caption changes to the wait text, but only if client
					// validation passes. A second click while that text is showing disables the
					// button, which blocks a repeat submit.
					LinkEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";

					LinkNameValR.ControlToValidate = "LinkNameTxt";
					LinkUrlValRE.ControlToValidate = "LinkUrlTxt";
					LinkUrlValRE.ValidationExpression = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
					LinkRemarkValR.ControlToValidate = "LinkRemarkTxt";

					LinkNameTxt.EnableViewState = false;
					LinkIndexChk.EnableViewState = false;
					LinkUrlTxt.EnableViewState = false;
					LinkLogoTxt.EnableViewState = false;
					LinkRemarkTxt.EnableViewState = false;
					LinkEditBtn.EnableViewState = false;
				}
				else
				{
					DataReader.Close();
					Response.Redirect("admin_error.aspx?error=dataload");
				}
			}
			else
			{
				Response.Redirect("admin_error.aspx?error=dataload");
			}
		}

		protected void LinkEditBtn_Click(object sender, EventArgs e)
		{
			if (this.Page.IsValid)
			{
				// Each text value is wrapped in single quotes here so it can be spliced into the
				// UPDATE below as a SQL string literal. The remark passes 255 to InMultiLine.
				LinkNameTxt.Text = "'" + TextFormat.InString(LinkNameTxt.Text) + "'";
				LinkUrlTxt.Text = "'" + TextFormat.InStrUrl(LinkUrlTxt.Text) + "'";
				LinkLogoTxt.Text = TextFormat.InStrUrl(LinkLogoTxt.Text);
				LinkRemarkTxt.Text = "'" + TextFormat.InMultiLine(LinkRemarkTxt.Text, 255) + "'";
				// The logo was converted on the line above and becomes the SQL keyword null when
				// empty. For example, a blank box gives LinkLogo=null and a.gif gives
				// LinkLogo='a.gif'.
				LinkLogoTxt.Text = (LinkLogoTxt.Text == "") ? "null" : "'" + LinkLogoTxt.Text + "'";
				// Checked is concatenated as True or False, and LinkPassed is always set to true,
				// so saving an edit also marks the link as passed.
				OleDbHelper.ExecuteNonQuery("Update aLink Set LinkName=" + LinkNameTxt.Text + ",LinkUrl=" + LinkUrlTxt.Text + ",LinkLogo=" + LinkLogoTxt.Text + ",LinkRemark=" + LinkRemarkTxt.Text + ",LinkIndex=" + LinkIndexChk.Checked + ",LinkPassed=true Where Linkid=" + Convert.ToInt32(Request.QueryString["id"]));
				OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改友情链接')");
			}
			Response.Redirect("admin_link.aspx");
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			if (AdminCheck.Check(this, "Link"))
			{
				if (!this.Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}
	}
}
