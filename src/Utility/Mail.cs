/*
 * Page that lets a logged-in member email a recommendation of the article named by Newsid to
 * friends. Page_Load calls CheckLoad, which requires the MemberName and MemberPass cookies and
 * refuses while a SendMail cookie exists; DataLoad then checks the member against the database and
 * sets up the form. MailSendBtn_Click checks the member again, builds an HTML body linking to the
 * article, reads SMTP settings from AppConfig.config and sends the mail. After a successful send
 * it sets a one-minute SendMail cookie to limit repeat sends.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using DaldeZo.Function;
using DaldeZo.Strings;
using DaldeZo.Data;

namespace DaldeZo.Utility
{
    /// <summary>
    /// Mail 的摘要说明
    /// </summary>
    public class Mail : BasePage,IRequiresSessionState
    {
        protected UserControl UC_CopyRight;
        /// <summary>
        /// Reused by DataLoad and the click handler; each branch closes it.
        /// </summary>
        private IDataReader DataReader = null;

        protected TextBox MailFromTxt;

        protected RequiredFieldValidator MailFromValR;

        protected RegularExpressionValidator MailFromValRE;

        protected Button MailSendBtn;

        protected HtmlForm MailSendForm;

        protected TextBox MailToTxt;

        protected RequiredFieldValidator MailToValR;

        protected TextBox UserNameTxt;

        protected RequiredFieldValidator UserNameValR;

        /// <summary>
        /// 检查登录状态
        /// </summary>
        private void CheckLoad()
        {
            if (Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
            {
                // SendMail is set after a successful send and expires one minute later, which
                // limits sends to one per minute per browser.
                if (Request.Cookies["SendMail"] != null)
                {
                    MessageBox.Show("对不起，60秒内您只能推荐一次。", true);
                }
                else
                {
                    // The form is set up only on the first request.
                    if (!Page.IsPostBack) DataLoad();
                }
            }
            else
            {
                MessageBox.Show("您尚未登陆，无法使用此服务。", true);
            }
        }

        private void DataLoad()
        {
            // Newsid must pass the number check before any database lookup.
            if (Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["Newsid"]))
            {
                // Cookie values pass through TextFormat.InString and are placed into the query
                // text.
                DataReader = OleDbHelper.ExecuteReader("Select Memberid From Member Where MemberName='" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "' And MemberPass='" + TextFormat.InString(Request.Cookies["MemberPass"].Value) + "'");
                if (DataReader.Read())
                {
                    // Setting Expires to 0 makes the response expire immediately, so the browser
                    // does not reuse a cached copy.
                    Response.Expires = 0;
                    Header.Title = ApplicationInfo.ApplicationName + " - 推荐新闻";
                    HeaderTextInfo header = new HeaderTextInfo();
                    header.DefaultScriptPath = "../";
                    header.GetDefaultHeader(this, "\t<base target=\"_self\" />" + "\t<script language=\"javascript\" src=\"" + header.DefaultScriptPath + "JScript/Pop.js\" type=\"text/javascript\"></script>" + Environment.NewLine);
                    MailSendBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                    UserNameValR.ControlToValidate = "UserNameTxt";
                    MailFromValR.ControlToValidate = "MailFromTxt";
                    MailFromValRE.ControlToValidate = "MailFromTxt";
                    MailFromValRE.ValidationExpression = "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";
                    MailToValR.ControlToValidate = "MailToTxt";
                    UserNameTxt.EnableViewState = false;
                    MailFromTxt.EnableViewState = false;
                    MailToTxt.EnableViewState = false;
                    MailSendBtn.EnableViewState = false;
                    // The reader is closed in both branches once the member check is done.
                    DataReader.Close();
                }
                else
                {
                    DataReader.Close();
                    MessageBox.Show("未登录用户无法使用此服务。", true);
                }
            }
            else
            {
                MessageBox.Show("未能正确加载信息。", true);
            }
        }

        protected void MailSendBtn_Click(object sender, EventArgs e)
        {
            // OleDb binds the ? placeholders by position, so the parameters must be added in this
            // order (name, then password); their names are ignored.
            System.Data.OleDb.OleDbCommand cmd = OleDbHelper.CreateCommand("Select Memberid From Member Where MemberName=? And MemberPass=?");
            cmd.Parameters.AddWithValue("@MemberName", TextFormat.InString(Request.Cookies["MemberName"].Value));
            cmd.Parameters.AddWithValue("@MemberPass", TextFormat.InString(Request.Cookies["MemberPass"].Value));
            cmd.Connection.Open();
            object memberid = cmd.ExecuteScalar();
            cmd.Connection.Close();
            if (memberid == null) MessageBox.Show("未登录用户无法使用此服务。", true);
            System.Text.StringBuilder StringBuilder = new System.Text.StringBuilder();
            // Newsid is converted to an int before it goes into the query.
            DataReader = OleDbHelper.ExecuteReader("Select Title From Article Where Articleid=" + Convert.ToInt32(Request.QueryString["Newsid"]));
            if (DataReader.Read())
            {
                StringBuilder.Append("<html>" + Environment.NewLine);
                StringBuilder.Append("<body>");
                StringBuilder.Append("您的朋友：<strong>" + TextFormat.InString(UserNameTxt.Text) + "</strong>" + Environment.NewLine);
                StringBuilder.Append("从<a href=\"http://" + Request.Url.Authority + "\" target=\"_blank\">〖" + ApplicationInfo.ApplicationName + "〗</a>给您推荐了一篇文章：<br />" + Environment.NewLine);
                // With Rewriter on, the link is n{id}.{ext}, for example n42.html for id 42 with
                // ext html; otherwise it is shownews.aspx?Newsid=42.
                StringBuilder.Append("<a href=\"http://" + Request.Url.Authority + ApplicationInfo.ApplicationPath + (Common.ConfigInfo.Rewriter ? "n" + Request.QueryString["Newsid"] + "." + Common.ConfigInfo.UrlRewriteExt : "shownews.aspx?Newsid=" + Request.QueryString["Newsid"]) + "\" target=\"_blank\">《" + DataReader.GetString(0) + "》请点击此处查看文章详细内容。</a>" + Environment.NewLine);
                // The title has been read, so the reader can be closed before the slower mail
                // work.
                DataReader.Close();
                StringBuilder.Append("</body>" + Environment.NewLine);
                StringBuilder.Append("</html>" + Environment.NewLine);
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.Load(Server.MapPath("../Config/AppConfig.config"));
                string SmtpServer = XmlDoc.GetElementsByTagName("SmtpServer").Item(0).Attributes["value"].Value;
                string SmtpName = XmlDoc.GetElementsByTagName("SmtpName").Item(0).Attributes["value"].Value;
                string SmtpPass = XmlDoc.GetElementsByTagName("SmtpPass").Item(0).Attributes["value"].Value;

                WebSendMail mail = new WebSendMail();


                try
                {
                    // The sender is whatever the visitor typed. Recipient commas become
                    // semicolons.
                    mail.Send(MailFromTxt.Text, TextFormat.InString(MailToTxt.Text).Replace(",", ";"), "来自〖" + ApplicationInfo.ApplicationName + "〗的消息", StringBuilder.ToString(), SmtpServer, SmtpName, SmtpPass);
                    // The cookie is set only when Send returns without throwing.
                    Response.Cookies["SendMail"].Expires = DateTime.Now.AddMinutes(1);
                    Response.Cookies["SendMail"].Value = "Sended";
                }
                catch
                {
                    MessageBox.Show("邮件未能正确发送。", true);
                }
                MessageBox.Show("感谢您对本站的支持，邮件已发送成功。", true);
            }
            else
            {
                // No article matched the id, so the reader is closed before the message.
                DataReader.Close();
                MessageBox.Show("对不起，您推荐的新闻不存在。", true);
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckLoad();
        }
    }
}
