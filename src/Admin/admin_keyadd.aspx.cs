/*
 * Adds a keyword with its URL and optional alt text, or updates the existing row when a keyword of
 * the same name is already stored. DataLoad sets up the validators on the first request only. The
 * click handler writes the row, logs the action and then redirects to admin_key.aspx whether or
 * not validation passed.
 */
namespace DaldeZo.Admin
{
	using System;
	using System.Data;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Function;
	using Data;

	public partial class KeyAdd :BasePage
	{
		protected Button KeyAddBtn;

		protected HtmlForm KeyAddForm;

		protected TextBox KeyAltTxt;

		protected TextBox KeyNameTxt;

		protected TextBox KeyUrlTxt;

		protected RequiredFieldValidator LinkNameValR;

		protected RegularExpressionValidator KeyNameValRE;

		protected RegularExpressionValidator KeyUrlValRE;

		private void DataLoad()
		{
			Header.Title = ApplicationInfo.ApplicationName + " - 添加关键字";
			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this, null);
			KeyAddBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
			LinkNameValR.ControlToValidate = "KeyNameTxt";
			KeyNameValRE.ControlToValidate = "KeyNameTxt";
			// This requires a first character that is not a digit, followed by at least one more
			// character, so valid names are at least two characters long.
			KeyNameValRE.ValidationExpression = "[\\D].+";
			KeyUrlValRE.ControlToValidate = "KeyUrlTxt";
			KeyUrlValRE.ValidationExpression = "http://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?";
			KeyNameTxt.EnableViewState = false;
			KeyUrlTxt.EnableViewState = false;
			KeyAltTxt.EnableViewState = false;
			KeyAddBtn.EnableViewState = false;
		}

		protected void KeyAddBtn_Click(object sender, EventArgs e)
		{
			if (this.Page.IsValid)
			{
				KeyAltTxt.Text = TextFormat.InString(KeyAltTxt.Text);
				// An empty alt becomes the unquoted SQL word null. Any other value is wrapped in
				// quotes, so the text box now holds a ready SQL literal that is concatenated
				// directly below.
				KeyAltTxt.Text = KeyAltTxt.Text=="" ? "null" : "'" + KeyAltTxt.Text + "'";
				IDataReader Reader = OleDbHelper.ExecuteReader("Select Keyid,KeyName From aKey Where KeyName='" + TextFormat.InString(KeyNameTxt.Text) + "'");
				// The name lookup decides between update and insert. The reader is closed in both
				// branches before the write runs.
				if (Reader.Read())
				{
					int keyid = Convert.ToInt32(Reader.GetValue(0));
					Reader.Close();
					OleDbHelper.ExecuteNonQuery("Update aKey Set KeyName='"+TextFormat.InString(KeyNameTxt.Text)+"',KeyUrl='"+TextFormat.InStrUrl(KeyUrlTxt.Text)+"',KeyAlt="+KeyAltTxt.Text+" Where Keyid="+keyid);
				}
				else
				{
					Reader.Close();
					OleDbHelper.ExecuteNonQuery("Insert Into aKey (KeyName,KeyUrl,KeyAlt) Values('" + TextFormat.InString(KeyNameTxt.Text) + "','" + TextFormat.InStrUrl(KeyUrlTxt.Text) + "'," + KeyAltTxt.Text + ")");
				}

				OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','添加关键字')");
			}

			Response.Redirect("admin_key.aspx");
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// Access to this page is checked under the "Article" permission, not a
			// keyword-specific one.
			if (AdminCheck.Check(this,"Article"))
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
