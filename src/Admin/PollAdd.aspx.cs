/*
 * Lets an admin create a poll. Page_Load runs first and sends users without the "Bulletin"
 * permission to AdminCheck.RedirectPage. On the first request only, DataLoad sets up the header,
 * the defaults and the validators. On a valid postback, PollAddBtn_Click formats the title and the
 * item lines and builds one zero count per item. It then inserts the poll row and a log row. The
 * handler sends the user to admin_poll.aspx whether or not the page was valid.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Microsoft.VisualBasic;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    public class PollAdd : Page, IRequiresSessionState
    {
        protected CheckBox CanViewChk;
        protected CheckBox InIndexChk;
        protected CheckBox MultipleChk;
        protected Button PollAddBtn;
        protected HtmlForm PollAddForm;
        protected TextBox VoteItemsTxt;
        protected RequiredFieldValidator VoteItemsValR;
        protected TextBox VoteTitleTxt;
        protected RequiredFieldValidator VoteTitleValR;

        /// <summary>
        /// Runs only on the first GET. Every setting here applies to the first render; the markup
        /// and the posted form carry them on later postbacks.
        /// </summary>
        private void DataLoad()
        {
            Header.Title = ApplicationInfo.ApplicationName + " - 添加投票";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);
            this.CanViewChk.Checked = true;
            // On the first click the label changes to the waiting text, but only when client
            // validation passes. A second click while that text shows disables the button, so a
            // slow submit cannot be sent twice.
            this.PollAddBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
            this.VoteTitleValR.ControlToValidate = "VoteTitleTxt";
            this.VoteItemsValR.ControlToValidate = "VoteItemsTxt";
            // Disabling view state does not lose user input: the values of these inputs come back
            // from the posted form data.
            this.VoteTitleTxt.EnableViewState = false;
            this.MultipleChk.EnableViewState = false;
            this.InIndexChk.EnableViewState = false;
            this.CanViewChk.EnableViewState = false;
            this.VoteItemsTxt.EnableViewState = false;
            this.PollAddBtn.EnableViewState = false;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (AdminCheck.Check(this, "Bulletin"))
            {
                if (!this.Page.IsPostBack)
                {
                    this.DataLoad();
                }
            }
            else
            {
                base.Response.Redirect(AdminCheck.RedirectPage);
            }
        }

        protected void PollAddBtn_Click(object sender, EventArgs e)
        {
            if (this.Page.IsValid)
            {
                this.VoteTitleTxt.Text = TextFormat.InString(this.VoteTitleTxt.Text);
                this.VoteItemsTxt.Text = TextFormat.InMultiLine(this.VoteItemsTxt.Text, 0xff, false);
                StringBuilder builder = new StringBuilder();
                // Writes one "0" count per line of items. For example, "A\nB\nC" splits into three
                // parts, which gives "0\r\n0\r\n0\r\n" on Windows. After Trim this is
                // "0\r\n0\r\n0", so each item's count sits on the same line index as the item.
                foreach (string item in this.VoteItemsTxt.Text.Split(new char[] { '\n' }))
                {
                    builder.Append("0" + Environment.NewLine);
                }
                // The three checkbox flags go through bool.ToString and appear unquoted as True or
                // False in the statement. The text fields are inserted as they come back from
                // TextFormat.
                string[] strArray1 = new string[] { "Insert Into aPoll (VoteTitle,VoteItems,VoteNum,Multiple,inIndex,CanView) Values('", this.VoteTitleTxt.Text, "','", this.VoteItemsTxt.Text, "','", builder.ToString().Trim(), "',", this.MultipleChk.Checked.ToString(), ",", this.InIndexChk.Checked.ToString(), ",", this.CanViewChk.Checked.ToString(), ")" };
                OleDbHelper.ExecuteNonQuery(string.Concat(strArray1));
                // Requires a MemberName cookie: without it, .Value is read from null and throws a
                // NullReferenceException before the redirect.
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(base.Request.Cookies["MemberName"].Value) + "','添加调查项目')");
            }
            // This line sits outside the IsValid block, so an invalid postback also leaves the
            // page without inserting anything.
            base.Response.Redirect("admin_poll.aspx");
        }
    }
}
