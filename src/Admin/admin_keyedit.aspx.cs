/*
 * Edits one keyword row in aKey: its name, URL and alt text. On the first request, DataLoad reads
 * the row chosen by the numeric "id" query value, fills the text boxes, and sets up the validators
 * and the submit button's script. An id that is missing, not positive or unknown sends the user to
 * admin_error.aspx with error=dataload. KeyEditBtn_Click writes the fields back, logs the change
 * and returns to admin_key.aspx. The page requires the "Article" permission.
 */
namespace DaldeZo.Admin
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class KeyEdit : Page, IRequiresSessionState
    {
        /// <summary>
        /// This reader is shared by DataLoad and the click handler. Each path closes it before
        /// issuing another query.
        /// </summary>
        private IDataReader DataReader;
        protected TextBox KeyAltTxt;
        protected Button KeyEditBtn;
        protected HtmlForm KeyEditForm;
        protected TextBox KeyNameTxt;
        protected RegularExpressionValidator KeyNameValRE;
        protected TextBox KeyUrlTxt;
        protected RegularExpressionValidator KeyUrlValRE;
        protected RequiredFieldValidator LinkNameValR;

        private void DataLoad()
        {
            // The id must be present, non-empty and greater than zero; for example "0" or "-3"
            // goes to the error page.
            if (((this.Request.QueryString["id"] != null) && (this.Request.QueryString["id"] != "")) && (Convert.ToInt32(this.Request.QueryString["id"]) > 0))
            {
                this.DataReader = OleDbHelper.ExecuteReader("Select * From aKey Where Keyid=" + Convert.ToInt32(this.Request.QueryString["id"]));
                if (this.DataReader.Read())
                {
                    // Columns are read by position from Select *: 1 is the name, 2 the URL and 3
                    // the alt text. Name and alt pass through OutString; the URL is shown as
                    // stored.
                    this.KeyNameTxt.Text = TextFormat.OutString(this.DataReader.GetValue(1).ToString());
                    this.KeyUrlTxt.Text = this.DataReader.GetValue(2).ToString();
                    this.KeyAltTxt.Text = TextFormat.OutString(this.DataReader.GetValue(3).ToString());
                    this.DataReader.Close();
                    base.Header.Title = ApplicationInfo.ApplicationName + " - 编辑关键字";
                    HeaderTextInfo.Initialization();
                    HeaderTextInfo.GetAdminHeader(this, null);
                    // On the first click, if client validation passes, the caption changes to the
                    // wait text. A second click while that caption shows disables the button,
                    // which stops repeat submits.
                    this.KeyEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                    this.LinkNameValR.ControlToValidate = "KeyNameTxt";
                    this.KeyNameValRE.ControlToValidate = "KeyNameTxt";
                    // The validator must match the whole value: a non-digit followed by at least
                    // one more character. "a1" passes; "1a" and a single "a" fail.
                    this.KeyNameValRE.ValidationExpression = @"[\D].+";
                    this.KeyUrlValRE.ControlToValidate = "KeyUrlTxt";
                    this.KeyUrlValRE.ValidationExpression = @"http://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?";
                    // View state is off for these controls; on submit their values come from the
                    // posted form.
                    this.KeyNameTxt.EnableViewState = false;
                    this.KeyUrlTxt.EnableViewState = false;
                    this.KeyAltTxt.EnableViewState = false;
                    this.KeyEditBtn.EnableViewState = false;
                }
                else
                {
                    this.DataReader.Close();
                    this.Response.Redirect("admin_error.aspx?error=dataload");
                }
            }
            else
            {
                this.Response.Redirect("admin_error.aspx?error=dataload");
            }
        }

        protected void KeyEditBtn_Click(object sender, EventArgs e)
        {
            if (base.Page.IsValid)
            {
                this.KeyAltTxt.Text = TextFormat.InString(this.KeyAltTxt.Text);
                // The alt text becomes an SQL fragment: empty gives an unquoted null, anything
                // else is quoted, e.g. hi becomes 'hi'. The text box is reused to hold this
                // fragment until the redirect.
                this.KeyAltTxt.Text = (this.KeyAltTxt.Text == "") ? "null" : ("'" + this.KeyAltTxt.Text + "'");
                // If another row already has the submitted name, that row (the found Keyid) is
                // updated instead of the row named in the query string. For example, editing id 5
                // to a name held by id 9 updates row 9.
                this.DataReader = OleDbHelper.ExecuteReader("Select Keyid,KeyName From aKey Where KeyName='" + TextFormat.InString(this.KeyNameTxt.Text) + "'");
                if (this.DataReader.Read())
                {
                    int Keyid = Convert.ToInt32(this.DataReader.GetValue(0));
                    this.DataReader.Close();
                    OleDbHelper.ExecuteNonQuery(string.Concat(new object[] { "Update aKey Set KeyName='", TextFormat.InString(this.KeyNameTxt.Text), "',KeyUrl='", TextFormat.InStrUrl(this.KeyUrlTxt.Text), "',KeyAlt=", this.KeyAltTxt.Text, " Where Keyid=", Keyid }));
                }
                else
                {
                    this.DataReader.Close();
                    OleDbHelper.ExecuteNonQuery(string.Concat(new object[] { "Update aKey Set KeyName='", TextFormat.InString(this.KeyNameTxt.Text), "',KeyUrl='", TextFormat.InStrUrl(this.KeyUrlTxt.Text), "',KeyAlt=", this.KeyAltTxt.Text, " Where Keyid=", Convert.ToInt32(this.Request.QueryString["id"]) }));
                }
                // A log entry is written after either update, under the name from the MemberName
                // cookie.
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(this.Request.Cookies["MemberName"].Value) + "','修改关键字')");
            }
            // The redirect also runs when validation fails, in which case nothing is written.
            this.Response.Redirect("admin_key.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (AdminCheck.Check(this, "Article"))
            {
                if (!base.Page.IsPostBack)
                {
                    this.DataLoad();
                }
            }
            else
            {
                this.Response.Redirect(AdminCheck.RedirectPage);
            }
        }
    }
}
