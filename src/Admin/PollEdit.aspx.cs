/*
 * Loads one poll row, chosen by the id query string, into an admin edit form and draws a bar-chart
 * table of its current vote counts; it then writes the edited poll back. Page_Load checks admin
 * rights first and calls DataLoad only on the first request. The button's postback then runs
 * PollEditBtn_Click, which reads the same id from the query string again. Saving resets every
 * count to zero and adds a log row through the same command and connection. Poll items and counts
 * are stored as newline-separated text whose lines match by position.
 */
namespace DaldeZo.Admin
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class PollEdit : Page, IRequiresSessionState
    {
        protected CheckBox CanViewChk;
        protected CheckBox InIndexChk;
        protected CheckBox MultipleChk;
        protected Button PollEditBtn;
        protected HtmlForm PollEditForm;
        /// <summary>
        /// HTML built by DataLoad; stays null on postbacks, since DataLoad does not run then.
        /// </summary>
        protected string VoteItems;
        protected TextBox VoteItemsTxt;
        protected RequiredFieldValidator VoteItemsValR;
        /// <summary>
        /// Total of all stored counts and the divisor for each item's share; it stays zero when no
        /// votes were cast.
        /// </summary>
        protected int VoteSum;
        protected TextBox VoteTitleTxt;
        protected RequiredFieldValidator VoteTitleValR;

        private void DataLoad()
        {
            // Requires an id that is present, non-empty and positive; a non-numeric id makes
            // Convert.ToInt32 throw instead of redirecting.
            if ((Request.QueryString["id"] != null) && ((Request.QueryString["id"] != "") && (Convert.ToInt32(Request.QueryString["id"]) > 0)))
            {
                string[] items = null;
                string[] votes = null;
                // Columns are read by ordinal below: 1 is the title, 2 the item lines, 3 the count
                // lines, and 4 to 6 the three flags. The aPoll column order must therefore stay
                // fixed.
                IDataReader reader = OleDbHelper.ExecuteReader("Select * From aPoll Where Voteid=" + Convert.ToInt32(Request.QueryString["id"]));
                if (reader.Read())
                {
                    this.VoteTitleTxt.Text = TextFormat.OutString(reader.GetString(1));
                    this.VoteItemsTxt.Text = TextFormat.OutString(reader.GetString(2));
                    // Items are split from the formatted text, while counts come from the raw
                    // column. votes[i] is read for each item, so the count list needs at least as
                    // many lines as the item list.
                    items = this.VoteItemsTxt.Text.Split(new char[] { '\n' });
                    votes = reader.GetString(3).Split(new char[] { '\n' });
                    this.MultipleChk.Checked = reader.GetBoolean(4);
                    this.InIndexChk.Checked = reader.GetBoolean(5);
                    this.CanViewChk.Checked = reader.GetBoolean(6);
                    // Closed before the string building, because every value needed has already
                    // been copied into locals and controls.
                    reader.Close();
                    foreach (string vote in votes)
                    {
                        // With CR LF line ends, each line but the last keeps a trailing '\r'.
                        // Convert.ToInt32 allows trailing white space, so "0\r" reads as 0.
                        this.VoteSum += Convert.ToInt32(vote);
                    }
                    StringBuilder builder = new StringBuilder();
                    builder.Append(System.Environment.NewLine + "<table width=\"96%\">" + System.Environment.NewLine);
                    for (int i = 0; i < items.Length; i++)
                    {
                        builder.Append("\t<tr>" + System.Environment.NewLine);
                        builder.Append("\t\t<td style=\"width: 100px\">" + items[i] + "</td>" + System.Environment.NewLine);
                        builder.Append("\t\t<td>" + System.Environment.NewLine);
                        builder.Append("<table cellpadding=\"0\" cellspacing=\"0\">" + System.Environment.NewLine);
                        builder.Append("\t<tr>" + System.Environment.NewLine);
                        builder.Append("\t\t<td>" + System.Environment.NewLine);
                        builder.Append("\t\t\t<img alt=\"\" src=\"../Images/voteBar_l.gif\" height=\"20\" width=\"10\" />");
                        // Bar width is the whole-number percent doubled, so a full share is 200
                        // px. For 3 of 12 votes, 300 / 12 = 25, giving width 50. The zero check
                        // avoids dividing by zero.
                        builder.Append("<img alt=\"\" src=\"../Images/voteBar_m.gif\" height=\"20\" width=\"" + ((this.VoteSum == 0) ? 0 : ((Convert.ToInt32(votes[i]) * 100) / this.VoteSum)) * 2 + "\" />");
                        builder.Append("<img src=\"../Images/voteBar_r.gif\" height=\"20\" width=\"10\" />" + System.Environment.NewLine);
                        builder.Append("\t\t</td>" + System.Environment.NewLine);
                        // The label uses floating point rounded to two places, so 1 of 3 votes
                        // shows 33.33% while its bar uses the truncated 33 (66 px).
                        builder.Append("\t\t<td>&nbsp;" + ((this.VoteSum == 0) ? 0.0 : Math.Round((double) ((Convert.ToSingle(votes[i]) * 100f) / ((float) this.VoteSum)), 2)) + "%&nbsp;&nbsp;Ballot:" + votes[i] + "</td>" + System.Environment.NewLine);
                        builder.Append("\t</tr>" + System.Environment.NewLine);
                        builder.Append("</table>" + System.Environment.NewLine);
                        builder.Append("\t\t</td>" + System.Environment.NewLine);
                        builder.Append("\t</tr>" + System.Environment.NewLine);
                    }
                    builder.Append("</table>" + System.Environment.NewLine);
                    this.VoteItems = builder.ToString();
                    // Title and header setup happen only when the poll is found; the redirect
                    // branches skip them.
                    base.Header.Title = ApplicationInfo.ApplicationName + " - 修改投票";
                    HeaderTextInfo.Initialization();
                    HeaderTextInfo.GetAdminHeader(this, null);
                    // The script relabels the button on a click that passes client validation and
                    // disables it on the next click, so a slow save is not posted twice.
                    this.PollEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                    this.VoteTitleValR.ControlToValidate = "VoteTitleTxt";
                    this.VoteItemsValR.ControlToValidate = "VoteItemsTxt";
                    // These controls are filled only on the first request. On postback, the text
                    // boxes and check boxes take their values from the posted form instead of from
                    // view state.
                    this.VoteTitleTxt.EnableViewState = false;
                    this.MultipleChk.EnableViewState = false;
                    this.InIndexChk.EnableViewState = false;
                    this.CanViewChk.EnableViewState = false;
                    this.VoteItemsTxt.EnableViewState = false;
                    this.PollEditBtn.EnableViewState = false;
                }
                else
                {
                    reader.Close();
                    // Response.Redirect ends the request, so nothing after it on this path runs.
                    base.Response.Redirect("admin_error.aspx?error=dataload");
                }
            }
            else
            {
                base.Response.Redirect("admin_error.aspx?error=dataload");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Rights are checked on every request, postbacks included, before any data is read.
            if (AdminCheck.Check(this, "Bulletin"))
            {
                if (!base.IsPostBack)
                {
                    // Loading only on the first request keeps DataLoad from overwriting what the
                    // admin typed before the click handler reads it.
                    this.DataLoad();
                }
            }
            else
            {
                base.Response.Redirect(AdminCheck.RedirectPage);
            }
        }

        protected void PollEditBtn_Click(object sender, EventArgs e)
        {
            if (base.IsValid)
            {
                this.VoteTitleTxt.Text = TextFormat.InString(this.VoteTitleTxt.Text);
                this.VoteItemsTxt.Text = TextFormat.InMultiLine(this.VoteItemsTxt.Text, 0xff, false);
                string voteNum = "";
                // Writes one zero per item line: three lines give "0" plus NewLine three times,
                // trimmed to three zero lines with no trailing break. Every saved edit therefore
                // resets the counts and keeps them aligned with the items.
                foreach (string item in this.VoteItemsTxt.Text.Split(new char[] { '\n' }))
                {
                    voteNum = voteNum + "0" + System.Environment.NewLine;
                }
                // OleDb binds '?' placeholders by position, so the AddParameter calls must follow
                // the SET list order and end with the id.
                IDbCommand com = OleDbHelper.CreateCommand("Update aPoll Set VoteTitle=?,VoteItems=?,VoteNum=?,Multiple=?,inIndex=?,CanView=? Where Voteid=?");
                try
                {
                    AddParameter(com, this.VoteTitleTxt.Text);
                    AddParameter(com, this.VoteItemsTxt.Text);
                    AddParameter(com, voteNum.Trim());
                    AddParameter(com, this.MultipleChk.Checked);
                    AddParameter(com, this.InIndexChk.Checked);
                    AddParameter(com, this.CanViewChk.Checked);
                    // The id is read from the query string again because DataLoad does not run on
                    // postback.
                    AddParameter(com, Convert.ToInt32(Request.QueryString["id"]));
                    com.Connection.Open();
                    com.ExecuteNonQuery();
                    // The log insert reuses the open connection. Clearing the parameters first
                    // keeps the seven update values from being bound to its single placeholder.
                    com.Parameters.Clear();
                    com.CommandText = "Insert Into Logs (MemberName,LogContent) Values(?,'修改投票内容')";
                    AddParameter(com, TextFormat.InString(Request.Cookies["MemberName"].Value));
                    com.ExecuteNonQuery();
                }
                finally
                {
                    // Runs even if either statement throws, so the connection is not left open.
                    com.Connection.Close();
                    com.Dispose();
                }
            }
            // Reached whether or not validation passed.
            base.Response.Redirect("admin_poll.aspx");
        }

        private static void AddParameter(IDbCommand com, object value)
        {
            // Parameters are unnamed; only the order in which they are added ties them to the
            // placeholders.
            IDbDataParameter parameter = com.CreateParameter();
            parameter.Value = value;
            com.Parameters.Add(parameter);
        }
    }
}
