/*
 * Lets an administrator queue a member mailing. After the Member permission check, the first load
 * sets up the editor, the validators and the recipient radio list, and a click posts back to
 * SendBtn_Click. That handler reads the posted radio value and resolves recipients either as every
 * member or as a comma-separated list of member names turned into IDs. Both paths end in
 * CreateXmlLog, which appends one SendLog entry to a config XML file and redirects to
 * Admin_SendMail.aspx. The entry holds the recipient count, a search condition, the starting
 * member ID, the subject and the body; the page itself sends no mail.
 */
namespace DaldeZo.Admin {
    using System;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Xml;

    /// <summary>
    /// Admin_SendMail_Add的摘要说明
    /// </summary>	
    public class SendMailAdd : System.Web.UI.Page, IRequiresSessionState {
        protected System.Web.UI.HtmlControls.HtmlForm TableForm;
        protected FreeTextBoxControls.FreeTextBox MailBodyTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator MailBodyValR;
        protected System.Web.UI.WebControls.TextBox MailSubjectTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator MailSubjectValR;
        protected System.Web.UI.WebControls.TextBox MemberNameTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValR;
        protected System.Web.UI.WebControls.Button SendBtn;
        protected System.Web.UI.WebControls.RadioButtonList UserTypeRbl;
        /// <summary>
        /// Reused for each per-name lookup in SendMailToSome, and closed after every name before
        /// the next query opens it again.
        /// </summary>
        private System.Data.IDataReader DataReader;
        /// <summary>
        /// Set afresh by each CreateXmlLog call; no other method in this class reads it.
        /// </summary>
        private System.Xml.XmlDocument XmlDoc;

        #region CreateXmlLog(string Total, string Search, string LastMemberID) 创建发送邮件记录文件
        /// <summary>
        /// 创建发送邮件记录文件
        /// </summary>
        /// <param name="Total">用户总数</param>
        /// <param name="Search">搜索条件</param>
        /// <param name="LastMemberID">最后发送的用户ID</param>
        private void CreateXmlLog(string Total, string Search, string LastMemberID) {
            // The log grows by appending: the existing file is loaded, the new SendLog element
            // goes after any earlier entries, and the whole document is written back to this same
            // path.
            string XmlPath = ApplicationInfo.PhysicalApplicationPath + "Config/SendMailLog.config";
            XmlDoc = new XmlDocument();
            try {
                XmlDoc.Load(XmlPath);
            } catch {
                // Any load failure, such as a missing or malformed file, starts an empty EmailLog
                // document instead, and the save below then overwrites the file with only the new
                // entry.
                XmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\"?><EmailLog></EmailLog>");
            }
            //获取根节点
            XmlElement XmlRoot = XmlDoc.DocumentElement;

            XmlNode LogNode = XmlDoc.CreateNode(XmlNodeType.Element, "SendLog", string.Empty);
            //添加子节点
            LogNode = XmlRoot.AppendChild(LogNode);

            XmlAttribute LogAttr;

            LogAttr = XmlDoc.CreateAttribute("Total");
            LogAttr.Value = Total;
            LogNode.Attributes.Append(LogAttr);
            // LasterUserID stores LastMemberID, which both callers set to the smallest recipient
            // Memberid.
            LogAttr = XmlDoc.CreateAttribute("LasterUserID");
            LogAttr.Value = LastMemberID;
            LogNode.Attributes.Append(LogAttr);
            LogAttr = XmlDoc.CreateAttribute("MasterName");
            // The administrator name is taken from the MemberName cookie of the current request.
            LogAttr.Value = Request.Cookies["MemberName"].Value;
            LogNode.Attributes.Append(LogAttr);
            LogAttr = XmlDoc.CreateAttribute("AddTime");
            // The time is written in the server culture's default DateTime text form.
            LogAttr.Value = Convert.ToString(System.DateTime.Now);
            LogNode.Attributes.Append(LogAttr);

            XmlNode CDataNode;
            XmlCDataSection CData;
            CDataNode = XmlDoc.CreateNode(XmlNodeType.Element, "Search", string.Empty);
            // Each text goes into its own CDATA element, so editor HTML needs no escaping.
            // Replacing "]]>" keeps user text from closing the section early, and the replacement
            // stays as literal text because CDATA content is not entity-decoded.
            CData = XmlDoc.CreateCDataSection(Search.Replace("]]>", "]]&gt;"));
            CDataNode.AppendChild(CData);
            LogNode.AppendChild(CDataNode);

            CDataNode = XmlDoc.CreateNode(XmlNodeType.Element, "MailSubject", string.Empty);
            CData = XmlDoc.CreateCDataSection(MailSubjectTxt.Text.Replace("]]>", "]]&gt;"));
            CDataNode.AppendChild(CData);
            LogNode.AppendChild(CDataNode);

            CDataNode = XmlDoc.CreateNode(XmlNodeType.Element, "MailBody", string.Empty);
            CData = XmlDoc.CreateCDataSection(MailBodyTxt.Text.Replace("]]>", "]]&gt;"));
            CDataNode.AppendChild(CData);
            LogNode.AppendChild(CDataNode);

            XmlDoc.Save(XmlPath);
            // Response.Redirect ends the request here, so nothing after this call in the calling
            // method runs.
            Context.Response.Redirect("Admin_SendMail.aspx");
        }
        #endregion

        #region DataLoad() 数据开始加载过程
        /// <summary>
        /// 数据开始加载过程
        /// </summary>
        private void DataLoad() {
            // Runs only on the first request, not on postback. View state is turned off below for
            // the input controls, so their values are not kept by view state between requests.
            Header.Title = ApplicationInfo.ApplicationName + " - 会员邮件发送";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);

            MailBodyTxt.ConvertMedia = true;
            MailBodyTxt.AutoConfigure = FreeTextBoxControls.AutoConfigure.Alternate;

            // The first click on a valid form swaps the caption to a wait text. A second click
            // sees that caption and disables the button, so the mailing is not queued twice.
            SendBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";

            MemberNameValR.ControlToValidate = "MemberNameTxt";
            MailSubjectValR.ControlToValidate = "MailSubjectTxt";
            MailBodyValR.ControlToValidate = "MailBodyTxt";

            // These handlers run only in the browser. Item 0 clears and enables the name box, and
            // item 1 fills it with All and disables it. The item order must match SendBtn_Click,
            // where 0 means listed members and 1 means all members.
            UserTypeRbl.Items[0].Attributes["onclick"] = "MemberNameTxt.value='';MemberNameTxt.disabled=false;";
            UserTypeRbl.Items[1].Attributes["onclick"] = "MemberNameTxt.value='All';MemberNameTxt.disabled=true;";

            MemberNameTxt.EnableViewState = false;
            UserTypeRbl.EnableViewState = false;
            MailSubjectTxt.EnableViewState = false;
            MailBodyTxt.EnableViewState = false;
            SendBtn.EnableViewState = false;
        }
        #endregion

        protected void Page_Load(object sender, EventArgs e) {
            // The check runs on every request, postbacks included, and a failure redirects before
            // any click handler runs.
            if (AdminCheck.Check(this, "Member")) {
                if (!Page.IsPostBack) {
                    DataLoad();
                }
            } else {
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }

        protected void SendBtn_Click(object sender, EventArgs e) {
            // Reads the raw posted radio value rather than SelectedValue. With no selection
            // nothing is posted, so the default branch sends the browser to the error page.
            switch (Request.Form["UserTypeRbl"]) {
                case "0":
                    SendMailToSome();
                    break;
                case "1":
                    SendMailToAll();
                    break;
                default:
                    Response.Redirect("admin_error.aspx?error=noreceive");
                    break;
            }
        }

        #region SendMailToAll() 发送给全部会员
        /// <summary>
        /// 发送给全部会员
        /// </summary>
        private void SendMailToAll() {
            string LastID = "0";

            // With at least one member, the log gets the full member count, an empty search
            // condition and the smallest Memberid from the ascending Top 1. For example, IDs 3, 8
            // and 15 give Total 3 and LastID 3.
            int MemberCount = Convert.ToInt32(Data.OleDbHelper.ExecuteScalar("Select Count(Memberid) From Member"));
            if (MemberCount > 0) {
                LastID = Convert.ToString(Data.OleDbHelper.ExecuteScalar("Select Top 1 Memberid From Member Order by Memberid"));
                string sTotal = MemberCount.ToString();
                string sSearch = string.Empty;
                CreateXmlLog(sTotal, sSearch, LastID);
            } else {
                // An empty Member table writes no log; only a message is shown.
                Function.MessageBox.Show("找不到任何会员", false);
            }
        }
        #endregion

        #region SendMailToSome() 发送给指定会员
        /// <summary>
        /// 发送给指定会员
        /// </summary>
        private void SendMailToSome() {
            // Names are split on commas only. The whole string is trimmed but each piece is not,
            // so "amy, bob" looks up " bob" with its leading space. An empty box yields a single
            // empty name, which is still queried.
            string[] MemberNameArray = MemberNameTxt.Text.Trim().Split(',');
            bool EmptyMember = false;
            string LastID = "0";
            StringBuilder EmptyMemberStr = new StringBuilder();
            StringBuilder MemberIDStr = new StringBuilder();
            foreach (string Membername in MemberNameArray) {
                // Single quotes are doubled so that the name stays inside the SQL string literal.
                DataReader = Data.OleDbHelper.ExecuteReader("Select Memberid From Member Where MemberName='" + Membername.Replace("'", "''") + "'");
                if (DataReader.Read()) {
                    // The first found ID starts both the list and LastID. Later IDs are
                    // comma-prefixed, and LastID keeps the smallest. For "amy,bob" with IDs 12 and
                    // 7, the list is "12,7" and LastID is 7.
                    if (MemberIDStr.ToString() == string.Empty || MemberIDStr.ToString() == "" || MemberIDStr.ToString() == null) {
                        MemberIDStr.Append(DataReader.GetValue(0).ToString());
                        LastID = DataReader.GetValue(0).ToString();
                    } else {
                        MemberIDStr.Append("," + DataReader.GetValue(0).ToString());
                        if (Convert.ToInt32(DataReader.GetValue(0)) < Convert.ToInt32(LastID)) LastID = DataReader.GetValue(0).ToString();
                    }
                } else {
                    // Unmatched names are gathered into one message, and a single miss cancels the
                    // whole mailing.
                    EmptyMember = true;
                    if (EmptyMemberStr.ToString() == string.Empty || EmptyMemberStr.ToString() == "" || EmptyMemberStr.ToString() == null) {
                        EmptyMemberStr.Append("无法找到会员：" + Membername);
                    } else {
                        EmptyMemberStr.Append("," + Membername);
                    }
                }
                DataReader.Close();
            }
            string[] MemberIDArray = MemberIDStr.ToString().Split(',');
            // The count comes from the ID list, so a name given twice is counted twice and its ID
            // appears twice in the condition.
            int MemberCount = MemberIDArray.Length;
            string sTotal = MemberCount.ToString();
            if (EmptyMember == true) {
                Function.MessageBox.Show(EmptyMemberStr.ToString(), false);
            } else {
                // The condition is stored as a SQL fragment over Memberid. For example, "Memberid
                // in (12,7)" is stored with Total 2.
                string sSearch = "Memberid in (" + MemberIDStr.ToString() + ")";
                CreateXmlLog(sTotal, sSearch, LastID);
            }
        }
        #endregion
    }
}
