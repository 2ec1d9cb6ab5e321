/*
 * Runs a web poll page where one request shows the voting form, records a submitted vote or shows
 * the tallies. Page_Load calls DataLoad, which routes the request by three things: whether a
 * numeric Pollid came in the posted form or the query string, the "poll" query value, and a
 * per-poll cookie named "Vote" plus the id. WriteVote sets that cookie after a vote. JoinVote,
 * ShowVote and WriteVote each read one aPoll row through the shared DataReader field. They then
 * fill the protected strings PollTitle, VoteItems, VoteSum and VoteTip for the markup, or redirect
 * back to this page with a new "poll" value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using DaldeZo.Data;
using DaldeZo.Strings;
using DaldeZo.Function;

namespace DaldeZo.Pages
{
    public class PollView : BasePage, System.Web.SessionState.IRequiresSessionState
    {
        protected System.Web.UI.UserControl UC_CopyRight;
        /// <summary>
        /// Shared by JoinVote, ShowVote and WriteVote, which each open it with their own query and
        /// close it before returning or redirecting.
        /// </summary>
        private System.Data.IDataReader DataReader;
        /// <summary>
        /// Filled below as HTML fragments for the page markup. VoteItems holds either the form
        /// inputs or the results table, and VoteSum holds either the buttons or the vote total.
        /// </summary>
        protected string PollTitle;
        protected string VoteItems;
        protected string VoteSum;
        protected string VoteTip;

        private void DataLoad()
        {
            if ((StringHandler.CheckIsNumberAndValiable(Request.Form["Pollid"])))
            {
                // A posted vote is not counted when the cookie is already present; the visitor is
                // sent to the results view instead.
                if ((Request.Cookies["Vote" + Request.Form["Pollid"]] != null))
                {
                    Response.Redirect("pollview.aspx?Pollid=" + Request.Form["Pollid"] + "&poll=over");
                }
                else
                {
                    // The option inputs are all named "item", and the browser sends no such field
                    // when nothing is ticked. The form is then shown again with poll=null, which
                    // JoinVote turns into a prompt.
                    if ((Request.Form["item"] != null))
                    {
                        WriteVote(System.Convert.ToInt32(Request.Form["Pollid"]));
                    }
                    else
                    {
                        Response.Redirect("pollview.aspx?Pollid=" + Request.Form["Pollid"] + "&poll=null");
                    }
                }
            }
            else if ((StringHandler.CheckIsNumberAndValiable(Request.QueryString["Pollid"])))
            {
                // poll=view and poll=over show results. The second argument is true only when the
                // vote cookie exists, so a visitor who has not voted sees results only if the poll
                // itself allows it.
                if (((Request.QueryString["poll"] == "view") || (Request.QueryString["poll"] == "over")))
                {
                    ShowVote(System.Convert.ToInt32(Request.QueryString["Pollid"]), (!(Request.Cookies["Vote" + Request.QueryString["Pollid"]] == null)));
                }
                else
                {
                    // Any other poll value, or none, shows the voting form unless this visitor has
                    // already voted.
                    if ((Request.Cookies["Vote" + Request.QueryString["Pollid"]] == null))
                    {
                        JoinVote(System.Convert.ToInt32(Request.QueryString["Pollid"]));
                    }
                    else
                    {
                        Response.Redirect("pollview.aspx?Pollid=" + Request.QueryString["Pollid"] + "&poll=over");
                    }
                }
                // Header setup runs only on the query-string path, because the POST path always
                // ends in a redirect, either here or inside WriteVote.
                Header.Title = ApplicationInfo.ApplicationName + " - 网站调查";
                HeaderTextInfo HeaderText = new HeaderTextInfo();
                HeaderText.DefaultStyle = Common.ConfigInfo.StyleSheet;
                HeaderText.GetDefaultHeader(this, null);
                this.EnableViewState = false;
            }
            else
            {
                // Neither the form nor the query string held a usable Pollid.
                Response.Redirect("error.aspx?error=dataload");
            }
        }

        private void JoinVote(int Voteid)
        {
            // The tip depends on why the form is shown again: poll=null follows an empty
            // submission, and poll=not follows ShowVote refusing to show results.
            if ((Request.QueryString["poll"] == "null"))
            {
                VoteTip = "请选择投票项目";
            }
            else if ((Request.QueryString["poll"] == "not"))
            {
                VoteTip = "投票后可以查看投票结果";
            }
            else
            {
                VoteTip = "欢迎参加本次投票调查";
            }
            DataReader = OleDbHelper.ExecuteReader(@"Select VoteTitle,VoteItems,Multiple From aPoll Where Voteid=" + Voteid);
            if (DataReader.Read())
            {
                PollTitle = DataReader.GetString(0);
                string tempString = DataReader.GetString(1);
                // VoteItems stores one option per line. Each option's position in this array
                // becomes its input value, which WriteVote later uses to find the matching count.
                string[] tempItems = tempString.Split('\n');
                System.Text.StringBuilder tempVoteItems = new System.Text.StringBuilder();
                // The hidden Pollid sends the submitted form down the POST branch of DataLoad.
                tempVoteItems.Append(@"<input type=""hidden"" name=""Pollid"" value=""" + Voteid + @""" />" + System.Environment.NewLine);
                for (int i = 0; (i < tempItems.Length); i++)
                {
                    // When Multiple is true, checkboxes let several indexes arrive in one
                    // comma-joined "item" value; when it is false, radio buttons allow only one.
                    if (!(DataReader.GetBoolean(2)))
                    {
                        tempVoteItems.Append(@"<input type=""radio"" value=""" + i + @""" name=""item"" />" + tempItems[i] + @"<br />" + System.Environment.NewLine);
                    }
                    else
                    {
                        tempVoteItems.Append(@"<input type=""checkbox"" value=""" + i + @""" name=""item"" />" + tempItems[i] + @"<br />" + System.Environment.NewLine);
                    }
                }
                VoteItems = tempVoteItems.ToString();
                // The second button reloads this page with poll=view, which goes to ShowVote.
                VoteSum = @"<input type=""submit"" value=""投票"" />&nbsp;&nbsp;<input type=""button"" value=""查看"" onclick=""window.location='pollview.aspx?Pollid=" + Voteid + @"&poll=view'"" />" + System.Environment.NewLine;
            }
            // Also runs when no row matched, which leaves the output fields unset.
            DataReader.Close();
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            DataLoad();
        }

        private void ShowVote(int Voteid, bool CanView)
        {
            DataReader = OleDbHelper.ExecuteReader(@"Select VoteTitle,VoteItems,VoteNum,CanView From aPoll Where Voteid=" + Voteid);
            if (DataReader.Read())
            {
                // Results are shown when the caller found the vote cookie or the poll's CanView
                // column is true. Otherwise the visitor goes back to the form with poll=not.
                if (((CanView == true) || (DataReader.GetBoolean(3) == true)))
                {
                    PollTitle = DataReader.GetString(0);
                    string tempString = DataReader.GetString(1);
                    string[] tempVoteItems = tempString.Split('\n');
                    tempString = DataReader.GetString(2);
                    // VoteNum is a parallel newline-separated list with one count per option, in
                    // VoteItems order. Its tokens may keep a trailing carriage return from
                    // WriteVote's line breaks, which Convert.ToInt32 accepts as whitespace.
                    string[] tempVoteNum = tempString.Split('\n');
                    // Closed here because every needed value has already been copied out of the
                    // row.
                    DataReader.Close();
                    VoteTip = CanView ? "感谢您参与本次投票" : @"<a href=""pollview.aspx?Pollid=" + Voteid + @""">参加本次投票调查</a>";
                    int Sum = 0;
                    System.Text.StringBuilder tempVoteShow = new System.Text.StringBuilder();
                    foreach (string tempNum in tempVoteNum)
                    {
                        Sum = (Sum + System.Convert.ToInt32(tempNum));
                    }
                    VoteSum = @"总投票数：" + Sum.ToString();
                    tempVoteShow.Append(System.Environment.NewLine + @"<table width=""96%"">" + System.Environment.NewLine);
                    for (int i = 0; (i < tempVoteItems.Length); i++)
                    {
                        tempVoteShow.Append("\t<tr>" + System.Environment.NewLine);
                        tempVoteShow.Append("\t\t<td style=\"width: 120px\">" + tempVoteItems[i] + "</td>" + System.Environment.NewLine);
                        tempVoteShow.Append("\t\t<td>" + System.Environment.NewLine);
                        tempVoteShow.Append(@"<table cellpadding=""0"" cellspacing=""0"">" + System.Environment.NewLine);
                        tempVoteShow.Append("\t<tr>" + System.Environment.NewLine);
                        tempVoteShow.Append("\t\t<td>" + System.Environment.NewLine);
                        tempVoteShow.Append("\t\t\t<img alt=\"\" src=\"Images/voteBar_l.gif\" height=\"20\" width=\"10\" />");
                        // Bar width is count*100/Sum in integer division, then doubled, so a 100%
                        // share is 200 pixels. For 3 of 7 votes, 300/7 = 42, giving 84 pixels. A
                        // Sum of zero gives width 0 instead of dividing by zero.
                        tempVoteShow.Append(@"<img alt="""" src=""Images/voteBar_m.gif"" height=""20"" width=""" + ((Sum == 0) ? 0 : ((System.Convert.ToInt32(tempVoteNum[i]) * 100 / Sum) * 2)) + @""" />");
                        tempVoteShow.Append(@"<img src=""Images/voteBar_r.gif"" height=""20"" width=""10"" />" + System.Environment.NewLine);
                        tempVoteShow.Append("\t\t</td>" + System.Environment.NewLine);
                        // The percentage label uses floating-point math rounded to two places, so
                        // 3 of 7 votes shows 42.86%.
                        tempVoteShow.Append("\t\t<td>&nbsp;" + ((Sum == 0) ? 0 : Math.Round(System.Convert.ToSingle(tempVoteNum[i]) * 100 / Sum, 2)) + "%&nbsp;&nbsp;Ballot:" + tempVoteNum[i] + "</td>" + System.Environment.NewLine);
                        tempVoteShow.Append("\t</tr>" + System.Environment.NewLine);
                        tempVoteShow.Append("</table>" + System.Environment.NewLine);
                        tempVoteShow.Append("\t\t</td>" + System.Environment.NewLine);
                        tempVoteShow.Append("\t</tr>" + System.Environment.NewLine);

                    }
                    tempVoteShow.Append("</table>" + System.Environment.NewLine);
                    VoteItems = tempVoteShow.ToString();
                }
                else
                {
                    // Closed before redirecting because Response.Redirect ends the response, so no
                    // later line would run.
                    DataReader.Close();
                    Response.Redirect(@"pollview.aspx?Pollid=" + Voteid + @"&poll=not");
                }
            }
            else
            {
                // No poll row has this id.
                DataReader.Close();
                Response.Redirect("error.aspx?error=dataload");
            }
        }

        private void WriteVote(int Voteid)
        {
            // Several ticked checkboxes arrive as one comma-separated value, for example "0,2".
            string tempString = Request.Form["item"];
            string[] tempItem = tempString.Split(',');
            System.Text.StringBuilder tempVoteNum = new System.Text.StringBuilder();
            DataReader = OleDbHelper.ExecuteReader(@"Select VoteNum From aPoll Where Voteid=" + Voteid);
            if (DataReader.Read())
            {
                tempString = DataReader.GetString(0);
                string[] tempInVoteNum = tempString.Split('\n');
                DataReader.Close();
                // Marks the indexes already counted, so an index repeated in one submission adds
                // only one vote. Values that do not parse, or fall outside 0 to count-1, are
                // skipped.
                bool[] tempCounted = new bool[tempInVoteNum.Length];
                foreach (string tempValue in tempItem)
                {
                    int tempIndex;
                    if (int.TryParse(tempValue, out tempIndex) && (tempIndex >= 0) && (tempIndex < tempInVoteNum.Length) && !tempCounted[tempIndex])
                    {
                        tempCounted[tempIndex] = true;
                        tempInVoteNum[tempIndex] = System.Convert.ToString(System.Convert.ToInt32(tempInVoteNum[tempIndex]) + 1);
                    }
                }
                // Rejoins the counts with line breaks. The Trim in the update drops the trailing
                // break, so the stored list keeps one entry per option.
                foreach (string tempNum in tempInVoteNum)
                {
                    tempVoteNum.Append(tempNum + System.Environment.NewLine);
                }
                OleDbHelper.ExecuteNonQuery(@"Update aPoll Set VoteNum='" + tempVoteNum.ToString().Trim() + @"' Where Voteid=" + Voteid);
                // The cookie lasts one day. During that time DataLoad refuses a second vote, and
                // ShowVote treats the visitor as allowed to see results.
                Response.Cookies["Vote" + Voteid].Expires = System.DateTime.Now.AddDays(1);
                Response.Cookies["Vote" + Voteid].Value = "True";
                // poll=over lands on ShowVote with the new cookie in place.
                Response.Redirect(@"pollview.aspx?Pollid=" + Voteid + @"&poll=over");
            }
            else
            {
                // No poll row has this id, so nothing is written and no cookie is set.
                DataReader.Close();
                Response.Redirect("error.aspx?error=datawrite");
            }
        }
    }
}
