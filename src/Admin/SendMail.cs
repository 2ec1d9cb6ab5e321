/*
 * Admin page that lists, deletes and sends bulk-mail jobs stored as SendLog elements in
 * Config/SendMailLog.config. Page_Load checks admin rights; when the query string carries AddTime,
 * SendStart sends that job's mail before the page renders, and on the first request DataLoad
 * copies every SendLog into a DataTable for the grid. DeleteBtn_Click removes checked rows by
 * matching the grid's AddTime cell against the SendLog attribute, saves the file and redirects.
 * Each handler calls LoadFile first, because XmlDoc and FilePath are not carried between requests.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Xml;
using System.Data;
using DaldeZo.Function;
using DaldeZo.Data;

namespace DaldeZo.Admin
{
    /// <summary>
    /// Admin_SendMail 的摘要说明
    /// </summary>
    public class SendMail : System.Web.UI.Page, IRequiresSessionState
    {
        #region 声明变量

        protected System.Web.UI.WebControls.Button DeleteBtn;

        protected System.Web.UI.HtmlControls.HtmlHead Head1;

        protected System.Web.UI.WebControls.DataGrid SendMailGrid;

        protected System.Web.UI.HtmlControls.HtmlForm TableForm;

        private System.Data.IDataReader DataReader = null;

        /// <summary>
        /// After LoadFile this holds the send log. SendStart later replaces it with the application
        /// config, which is why its final save goes through SelChildNode.OwnerDocument instead.
        /// </summary>
        private XmlDocument XmlDoc;

        /// <summary>
        /// Filled by DataLoad with the SendLog children of the root element.
        /// </summary>
        private XmlNodeList SendLogNode;

        /// <summary>
        /// The job node chosen by SendStart; its LasterUserID attribute is rewritten after sending.
        /// </summary>
        private XmlNode SelChildNode;

        /// <summary>
        /// Set by LoadFile and reused by each Save call, so both saves write back to the log file
        /// they loaded.
        /// </summary>
        private string FilePath;

        #endregion

        #region 页面加载处理

        /// <summary>
        /// 页面加载处理
        /// </summary>
        /// <param name="sender">对象.</param>
        /// <param name="e">参数.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every other step needs the "Article" permission; without it the user is redirected
            // away.
            if (AdminCheck.Check(this, "Article"))
            {
                string AddTime = Request.QueryString["AddTime"];
                // Any non-empty AddTime starts a send. Postbacks to the same URL keep the query
                // string, so this also runs on them.
                if (AddTime != string.Empty && AddTime != "" && AddTime != null)
                {
                    SendStart(Request.QueryString["AddTime"]);
                }
                // The grid is bound only on the first request. On postback its rows come back from
                // view state, which DeleteBtn_Click needs to read the checkboxes.
                if (!Page.IsPostBack) DataLoad();
            }
            else
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }
        #endregion

        #region 数据绑定
        /// <summary>
        /// 数据绑定
        /// </summary>
        private void DataLoad()
        {
            LoadFile();
            SendLogNode = XmlDoc.DocumentElement.SelectNodes("SendLog");
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Subject", typeof(string));
            dt.Columns.Add("Total", typeof(string));
            dt.Columns.Add("MasterName", typeof(string));
            dt.Columns.Add("AddTime", typeof(string));
            string mailSubject;
            System.Data.DataRow dr;
            // Each SendLog needs a MailSubject child and Total, MasterName and AddTime attributes;
            // a missing one throws a null reference here.
            foreach (XmlNode SendLogItem in SendLogNode)
            {
                mailSubject = SendLogItem.SelectSingleNode("MailSubject").InnerText;
                dr = dt.NewRow();
                dr["Subject"] = mailSubject;
                dr["Total"] = SendLogItem.Attributes["Total"].Value;
                dr["MasterName"] = SendLogItem.Attributes["MasterName"].Value;
                // AddTime is the key that both delete and send use to find this node again.
                dr["AddTime"] = SendLogItem.Attributes["AddTime"].Value;
                dt.Rows.Add(dr);
            }
            SendMailGrid.DataSource = dt;
            // Grid columns come from the page markup, not from the table's columns.
            SendMailGrid.AutoGenerateColumns = false;
            SendMailGrid.DataBind();
            Header.Title = ApplicationInfo.ApplicationName + " - 新闻管理";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
            DeleteBtn.EnableViewState = false;
        }

        /// <summary>
        /// 发送记录文件转换为xmlDocument
        /// </summary>
        private void LoadFile()
        {
            FilePath = ApplicationInfo.PhysicalApplicationPath + "Config/SendMailLog.config";
            XmlDoc = new XmlDocument();
            XmlDoc.Load(FilePath);
        }

        /// <summary>
        /// 内容格式
        /// </summary>
        /// <param name="instr">输入字符.</param>
        /// <param name="Count">长度.</param>
        /// <returns>格式化后字符.</returns>
        protected static string Format(string instr, int Count)
        {
            return TextFormat.OutString(instr, Count, true);
        }
        #endregion
        #region 删除点击
        /// <summary>
        /// 删除点击
        /// </summary>
        /// <param name="sender">对象.</param>
        /// <param name="e">参数.</param>
        protected void DeleteBtn_Click(object sender, EventArgs e)
        {
            LoadFile();
            for (int i = 0; i < SendMailGrid.Items.Count; i++)
            {
                // MailChk is the checkbox in each row's template.
                CheckBox chk = (CheckBox)SendMailGrid.Items[i].FindControl("MailChk");
                if (chk.Checked)
                {
                    // The fourth cell shows AddTime. It is trimmed so it matches the attribute
                    // exactly in the XPath predicate.
                    string addTime = SendMailGrid.Items[i].Cells[3].Text.Trim();
                    XmlNode nodeItem = XmlDoc.DocumentElement.SelectSingleNode("SendLog[@AddTime='" + addTime + "']");
                    // If no SendLog has this AddTime, nodeItem is null and the removal throws
                    // before anything is saved.
                    XmlDoc.DocumentElement.RemoveChild(nodeItem);
                }
            }
            // All removals are saved in a single write after the loop.
            XmlDoc.Save(FilePath);
            this.Context.Response.Redirect("Admin_SendMail.aspx");
        }

        #endregion

        #region 群发开始

        private void SendStart(string AddTime)
        {

            LoadFile();
            // Finds the job by its AddTime attribute.
            SelChildNode = XmlDoc.DocumentElement.SelectSingleNode("SendLog[@AddTime='" + AddTime + "']");
            string total = SelChildNode.Attributes["Total"].Value;
            string mailSubject = SelChildNode.SelectSingleNode("MailSubject").InnerText;
            string mailBody = SelChildNode.SelectSingleNode("MailBody").InnerText;
            string search = SelChildNode.SelectSingleNode("Search").InnerText;
            // LasterUserID is the resume point: only members whose Memberid is at or above it are
            // selected.
            int startMemberid = Convert.ToInt32(SelChildNode.Attributes["LasterUserID"].Value);
            string queryString = "Select Email,Memberid From Member where Memberid>= " + startMemberid;
            if (search != string.Empty && search != null)
            {
                // The job's stored Search text is appended as an extra WHERE condition.
                queryString = queryString + " and " + search;
            }
            // Ordering by Memberid lets the last row read mark where the next send should resume.
            queryString += " order by Memberid ";
            DataReader = OleDbHelper.ExecuteReader(queryString);

            System.Text.StringBuilder mailAddress = new System.Text.StringBuilder();
            while (DataReader.Read())
            {
                // The first address is added without a leading comma.
                if (mailAddress.ToString() == string.Empty || mailAddress.ToString() == "" || mailAddress.ToString() == null)
                {
                    mailAddress.Append(DataReader.GetValue(0).ToString());
                }
                else
                {
                    mailAddress.Append("," + DataReader.GetValue(0).ToString());
                }
                // After the loop this is the last Memberid read plus one. For example, rows with
                // ids 5, 8 and 12 give 13. With no rows, the old value is kept.
                startMemberid = Convert.ToInt32(DataReader.GetValue(1)) + 1;
            }
            DataReader.Close();

            // From here on XmlDoc holds the application config, not the send log.
            XmlDoc = new XmlDocument();
            XmlDoc.Load(Server.MapPath("../Config/AppConfig.config"));
            string SmtpServer = XmlDoc.GetElementsByTagName("SmtpServer").Item(0).Attributes["value"].Value;
            string SmtpName = XmlDoc.GetElementsByTagName("SmtpName").Item(0).Attributes["value"].Value;
            string SmtpPass = XmlDoc.GetElementsByTagName("SmtpPass").Item(0).Attributes["value"].Value;

            string MailFrom = Common.ConfigInfo.MasterEmail;
            // A fixed sender address is used when MasterEmail is empty.
            MailFrom = MailFrom == string.Empty ? "webmaster@mail.example" : MailFrom;

            WebSendMail mail = new WebSendMail();
            try
            {
                // The comma-joined list passes through TextFormat.InString, and then commas become
                // semicolons to separate recipients.
                mail.Send(MailFrom, TextFormat.InString(mailAddress.ToString()).Replace(",", ";"), mailSubject, mailBody, SmtpServer, SmtpName, SmtpPass);
            }
            catch
            {
                // On failure the message lists the addresses, and execution continues to the
                // update below.
                MessageBox.Show("邮件未能正确发送。"+mailAddress.ToString(), false);
            }
            // The resume point is stored even if Send threw, so the next run starts after the last
            // member read.
            SelChildNode.Attributes["LasterUserID"].Value = startMemberid.ToString();
            // OwnerDocument is the send log loaded by LoadFile, saved back to FilePath.
            SelChildNode.OwnerDocument.Save(FilePath);
            MessageBox.Show("邮件已成功发送。", false);

        }
        #endregion
        #region DataGrid事件方法

        protected void SendMailGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only item rows get the hover class swap; header and footer rows are skipped.
            if (e.Item.ItemType != ListItemType.Footer)
            {
                if (e.Item.ItemType != ListItemType.Header)
                {
                    e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                    e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
                }
            }
        }
        #endregion
    }
}
