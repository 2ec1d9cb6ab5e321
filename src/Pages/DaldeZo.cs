/*
 * Serves news articles, member login, link submission and the home page from an OLE DB database
 * reached through OleDbHelper, plus a helper that answers with an alert script. ShowNews loads one
 * approved article by its Newsid query value, splits its body into pages, links stored keywords,
 * checks member cookies for restricted articles, and fills breadcrumb, neighbour, related and
 * remark fields for the markup. MemberLogin matches a name and transformed password against Member
 * and writes the MemberName and MemberPass cookies that ShowNews and LinkAdd later compare with
 * the same table. Index gathers site counts, ad code and bulletin markup, and MessageBox.Show ends
 * the response after writing its script.
 */
namespace DaldeZo.Pages {
    /// <summary>
    /// Shows one article; the protected string fields are filled by DataLoad during Page_Load and
    /// read by the page markup, and stay null when a step finds no row.
    /// </summary>
    public class ShowNews : BasePage, System.Web.SessionState.IRequiresSessionState {
        protected string AddTime;
        protected string AddUserName;
        protected int Articleid;
        protected string Author;
        protected string AuthorEmail;
        protected System.Web.UI.WebControls.PlaceHolder CanRemarkPH;
        protected System.Web.UI.UserControl UC_CopyRight;
        protected System.Web.UI.WebControls.Repeater CorrelaRpt;
        protected string FootCode;
        protected string HeadCode;
        protected string Hits;
        protected int Memberid;
        protected string NavigateMenu;
        protected string NextArticle;
        /// <summary>
        /// Cursor into the navigation XML shared by DataLoad and CreateNavigate: DataLoad points it
        /// at the article's class node and CreateNavigate moves it upward one parent per call.
        /// </summary>
        private System.Xml.XmlNode Node;
        protected string PageContent;
        protected string PageTitle;
        protected string Pagination;
        protected string PrevArticle;
        protected System.Web.UI.WebControls.Repeater RemarkRpt;
        protected string Source;
        protected string SourceUrl;
        protected System.Web.UI.UserControl UC_NavigateList;
        /// <summary>
        /// Builds the breadcrumb by prepending a link for Node and then recursing on its parent.
        /// For a chain siteMap &gt; A &gt; B starting at B, the first call gives "B", the second
        /// gives "A → B", and recursion stops at A because A's parent is the siteMap element, which
        /// gets no link.
        /// </summary>
        private void CreateNavigate() {
            // When NavigateMenu is still null the conditional yields null, which concatenates as
            // nothing, so the innermost link gets no trailing arrow; this relies on the field
            // being null before the first call.
            this.NavigateMenu = "<a href=\"" + this.Node.Attributes["url"].Value + "\" title=\"" + this.Node.Attributes["description"].Value + "\">" + this.Node.Attributes["title"].Value + "</a>" + ((this.NavigateMenu != null) ? ("&nbsp;→&nbsp;" + this.NavigateMenu) : null);
            if ((this.Node.ParentNode.Name != "siteMap")) {
                this.Node = this.Node.ParentNode;
                this.CreateNavigate();
            }
        }
        /// <summary>
        /// Loads and prepares everything the article page shows; a missing or invalid Newsid, or an
        /// id with no approved row, ends in a redirect to error.aspx.
        /// </summary>
        private void DataLoad() {
            if (DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["Newsid"])) {
                int classid = 0;
                this.Articleid = System.Convert.ToInt32(Request.QueryString["Newsid"]);
                // Only rows with Passed true are found, so an unapproved article takes the
                // not-found branch.
                System.Data.OleDb.OleDbCommand oLeCmd = DaldeZo.Data.OleDbHelper.CreateCommand("Select * From Article Where Articleid=" + this.Articleid + " And Passed=true");
                oLeCmd.Connection.Open();
                System.Data.IDataReader read = oLeCmd.ExecuteReader();
                // The reader and the single command are reused for every query below, so each
                // reader is closed before the command runs again.
                if (read.Read()) {
                    this.Header.Title = ApplicationInfo.ApplicationName;
                    int i;
                    HeaderTextInfo head = new HeaderTextInfo();
                    head.DefaultStyle = DaldeZo.Common.ConfigInfo.StyleSheet;
                    // The page and its header draw from the database on every request, so no view
                    // state is kept.
                    this.EnableViewState = false;
                    Response.BufferOutput = false;
                    // Fields are read by ordinal from Select *, so these positions depend on the
                    // Article table's column order: 0 id, 1 class, 2 title, 3 body, 5 keywords, 11
                    // add time, 12 hits, 16 poster name, 18 to 21 source and author data, 22 to 24
                    // the remark, VIP and member flags.
                    this.Articleid = System.Convert.ToInt32(read.GetValue(0));
                    classid = System.Convert.ToInt32(read.GetValue(1));
                    this.Header.Title = read.GetString(2) + " - " + this.Header.Title;
                    string strpagedata = read.GetString(3);
                    string nkey = read.GetValue(5).ToString();
                    head.KeyWords = nkey;
                    this.AddTime = read.GetDateTime(11).ToShortDateString();
                    // Shows the stored count plus one to match the increment run below; a stored
                    // 41 displays as "42".
                    this.Hits = System.Convert.ToString(System.Convert.ToInt32(read.GetValue(12)) + 1);
                    this.AddUserName = read.GetValue(16).ToString();
                    this.Source = read.GetValue(18).ToString();
                    this.SourceUrl = read.GetValue(19).ToString();
                    this.Author = read.GetValue(20).ToString();
                    this.AuthorEmail = read.GetValue(21).ToString();
                    bool allowRemark = read.GetBoolean(22);
                    bool vipNews = read.GetBoolean(23);
                    bool memberNews = read.GetBoolean(24);
                    // Closed here because the hit update and later queries run on the same command
                    // and connection.
                    read.Close();
                    // With CreateHtml on, all three flags are cleared, so the page renders with no
                    // access check and no remark section, and the stored hit count is left
                    // unchanged.
                    if (DaldeZo.Common.ConfigInfo.CreateHtml) {
                        allowRemark = false;
                        vipNews = false;
                        memberNews = false;
                    } else {
                        oLeCmd.CommandText = "Update Article Set Hits=Hits+1 Where Articleid=" + this.Articleid;
                        oLeCmd.ExecuteNonQuery();
                    }
                    // Related articles are looked up only when the article has keywords.
                    if ((nkey != "")) {
                        oLeCmd.CommandText = "Select Top 5 Articleid,Title,AddTime,Hits From Article Where Articleid<>" + this.Articleid + " And Title Like ? And Passed=true Order By Articleid Desc";
                        // Spaces in the keywords become wildcards, so "asp net" becomes
                        // "%asp%net%" and matches titles that contain "asp" followed somewhere
                        // later by "net"; the five newest such approved articles other than this
                        // one are bound.
                        oLeCmd.Parameters.AddWithValue("@Title", "%" + nkey.Replace(" ", "%") + "%");
                        read = oLeCmd.ExecuteReader();
                        this.CorrelaRpt.DataSource = read;
                        this.CorrelaRpt.DataBind();
                        read.Close();
                        // Parameters are positional "?" markers, so the list is cleared to keep
                        // leftovers from shifting later bindings.
                        oLeCmd.Parameters.Clear();
                        this.CorrelaRpt.Visible = (this.CorrelaRpt.Items.Count > 0);
                    }
                    // All three start true so an article with neither restriction flag is readable
                    // without any cookie check.
                    bool isMember = true;
                    bool isVip = true;
                    bool canRead = true;
                    if ((vipNews || memberNews)) {
                        if (((Request.Cookies["MemberName"] != null) && (Request.Cookies["MemberPass"] != null))) {
                            oLeCmd.CommandText = "Select Vip From Member Where MemberName=? And MemberPass=?";
                            oLeCmd.Parameters.AddWithValue("@MemberName", DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value));
                            oLeCmd.Parameters.AddWithValue("@MemberPass", DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberPass"].Value));
                            read = oLeCmd.ExecuteReader();
                            if (read.Read()) {
                                isMember = true;
                                isVip = read.GetBoolean(0);
                                // A member-only article is readable by any matched member; a VIP
                                // article also needs the member's Vip column true.
                                canRead = (vipNews ? isVip : true);
                            } else {
                                // An unmatched cookie pair, like missing cookies below, sets
                                // member, VIP and read permission all false.
                                isMember = (canRead = (isVip = false));
                            }
                            read.Close();
                            oLeCmd.Parameters.Clear();
                        } else {
                            isMember = (canRead = (isVip = false));
                        }
                    }
                    if (canRead) {
                        // Pages are separated by "<page>" markers, and each page segment must
                        // contain "<caption>" since its second part is read as the content; text
                        // before the caption marker becomes the page title.
                        string[] content = System.Text.RegularExpressions.Regex.Split(strpagedata, "<page>");
                        int curpage = 1;
                        // Convert.ToInt32 gives 0 for a missing page value, so no page parameter
                        // means page 1; larger values are clamped, so page=5 on a three-page
                        // article shows page 3.
                        if ((System.Convert.ToInt32(Request.QueryString["page"]) < 1)) {
                            curpage = 1;
                        } else {
                            if ((System.Convert.ToInt32(Request.QueryString["page"]) > content.Length)) {
                                curpage = content.Length;
                            } else {
                                curpage = System.Convert.ToInt32(Request.QueryString["page"]);
                            }
                        }
                        // curpage is one-based, so the array index subtracts one.
                        string tempPageData = content[(curpage - 1)];
                        string[] pageParts = System.Text.RegularExpressions.Regex.Split(tempPageData, "<caption>");
                        this.PageTitle = pageParts[0];
                        head.Description = this.PageTitle;
                        this.PageContent = pageParts[1];
                        // With Rewriter on, page links are built from the base "n" plus the id,
                        // e.g. "n57"; otherwise from shownews.aspx with a Newsid query.
                        if (DaldeZo.Common.ConfigInfo.Rewriter) {
                            this.Pagination = DaldeZo.Function.ReWriteLink.GetNumericPages(("n" + this.Articleid), DaldeZo.Common.ConfigInfo.UrlRewriteExt, content.Length, curpage, true, true);
                        } else {
                            this.Pagination = DaldeZo.Function.PagedLink.GetNumericPages("shownews.aspx", ("Newsid=" + this.Articleid), content.Length, curpage, true, true);
                        }
                        // Keywords are linked in two passes: every KeyName is first swapped for a
                        // numbered token, then every token for its anchor, so text inside an
                        // inserted anchor is never matched by another key. The closing ">" keeps
                        // "<&1>" from matching inside "<&10>".
                        oLeCmd.CommandText = "Select * From aKey Order By KeyName";
                        System.Data.DataSet ds = DaldeZo.Data.OleDbHelper.ExecuteDataset(oLeCmd);
                        i = 0;
                        for (; (i < ds.Tables[0].Rows.Count); i++) {
                            this.PageContent = this.PageContent.Replace(ds.Tables[0].Rows[i]["KeyName"].ToString(), ("<&" + i + ">"));
                        }
                        for (i = 0; (i < ds.Tables[0].Rows.Count); i++) {
                            this.PageContent = this.PageContent.Replace(("<&" + i + ">"), ("<a href=\"" + ds.Tables[0].Rows[i]["KeyUrl"].ToString() + "\" title=\"" + ds.Tables[0].Rows[i]["KeyAlt"].ToString() + "\" target=\"_blank\">" + ds.Tables[0].Rows[i]["KeyName"].ToString() + "</a>"));
                        }
                        ds.Dispose();
                    } else {
                        // Reached only when reading is denied: a VIP article read by a non-VIP
                        // gets the VIP notice, otherwise a member-only article read by a
                        // non-member gets the member notice.
                        if ((vipNews && !isVip)) {
                            this.PageTitle = "VIP会员新闻";
                            this.PageContent = "<div style=\"text-align: center; width: 100%\">限VIP会员查看</div>";
                        } else {
                            if ((memberNews && !isMember)) {
                                this.PageTitle = "会员新闻";
                                this.PageContent = "<div style=\"text-align: center; width: 100%\">限注册会员查看</div>";
                            }
                        }
                    }
                    head.Author = this.Author;
                    // Set again here so a denied page's description is the notice title rather
                    // than nothing.
                    head.Description = this.PageTitle;
                    // The article's class may override the configured stylesheet; a NULL
                    // ClassStyle keeps the configured one, and HeadCode and FootCode stay null
                    // when no class row exists.
                    oLeCmd.CommandText = "Select ClassStyle,HeadCode,FootCode From aClass Where Classid=" + classid;
                    read = oLeCmd.ExecuteReader();
                    if (read.Read()) {
                        head.DefaultStyle = read.IsDBNull(0) ? head.DefaultStyle : read.GetString(0);
                        this.HeadCode = read.GetValue(1).ToString();
                        this.FootCode = read.GetValue(2).ToString();
                    }
                    read.Close();
                    // Called once head's style, keywords, author and description are all final.
                    head.GetDefaultHeader(this, "	<script language=\"javascript\" src=\"JScript/TextManage.js\" type=\"text/javascript\"></script>\r\n");
                    // Finds the first siteMapNode whose Classid attribute equals the article's
                    // class and builds the breadcrumb from it; with no match NavigateMenu stays
                    // null. Every siteMapNode must carry a Classid attribute, since each is read
                    // before the comparison.
                    for (i = 0; (i < DaldeZo.Function.NavigateTree.Document.GetElementsByTagName("siteMapNode").Count); i++) {
                        if ((DaldeZo.Function.NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i).Attributes["Classid"].Value == classid.ToString())) {
                            this.Node = DaldeZo.Function.NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i);
                            this.CreateNavigate();
                            break;
                        }
                    }
                    // Previous is the highest approved id below this one in the same class and
                    // next, below, is the lowest approved id above it; each title is shortened
                    // with length 26 and no highlight, and the link stays null when none exists.
                    oLeCmd.CommandText = (((("Select Top 1 Articleid,Title From Article Where Articleid<" + this.Articleid) + " And Classid=" + classid) + " And Passed=true Order By Articleid Desc"));
                    read = oLeCmd.ExecuteReader();
                    if (read.Read()) {
                        this.PrevArticle = DaldeZo.Pages.ShowNews.GetNewsLink(System.Convert.ToInt32(read.GetValue(0)), read.GetString(1), 26, false);
                    }
                    read.Close();
                    oLeCmd.CommandText = (((("Select Top 1 Articleid,Title From Article Where Articleid>" + this.Articleid) + " And Classid=" + classid) + " And Passed=true Order By Articleid"));
                    read = oLeCmd.ExecuteReader();
                    if (read.Read()) {
                        this.NextArticle = DaldeZo.Pages.ShowNews.GetNewsLink(System.Convert.ToInt32(read.GetValue(0)), read.GetString(1), 26, false);
                    }
                    read.Close();
                    // Looks up the poster's member id by name; Memberid stays 0 when no member has
                    // that name.
                    oLeCmd.CommandText = "Select Memberid From Member Where MemberName=?";
                    oLeCmd.Parameters.AddWithValue("@MemberName", this.AddUserName);
                    read = oLeCmd.ExecuteReader();
                    if (read.Read()) {
                        this.Memberid = System.Convert.ToInt32(read.GetValue(0));
                    }
                    read.Close();
                    oLeCmd.Parameters.Clear();
                    // Shows the five newest remarks; the remark form appears whenever both member
                    // cookies are present, without checking them against Member here.
                    if (allowRemark) {
                        oLeCmd.CommandText = (((("Select Top 5 MemberName,RemarkBody,Face,AddTime From Remark Where Articleid=" + this.Articleid) + " Order By Remarkid Desc")));
                        read = oLeCmd.ExecuteReader();
                        this.RemarkRpt.DataSource = read;
                        this.RemarkRpt.DataBind();
                        read.Close();
                        this.RemarkRpt.Visible = (this.RemarkRpt.Items.Count > 0);
                        this.CanRemarkPH.Visible = ((Request.Cookies["MemberName"] != null) && (Request.Cookies["MemberPass"] != null));
                    } else {
                        this.CanRemarkPH.Visible = false;
                    }
                } else {
                    // Closed before redirecting because Response.Redirect ends the request, so the
                    // close after this branch would not run.
                    read.Close();
                    oLeCmd.Connection.Close();
                    Response.Redirect("error.aspx?error=notpassed");
                }
                oLeCmd.Connection.Close();
                oLeCmd.Dispose();
            } else {
                Response.Redirect("error.aspx?error=dataload");
            }
        }
        /// <summary>
        /// Passes the text and count to TextFormat.OutString with its third argument true.
        /// </summary>
        protected static string Format(string instr, int Count) {
            return DaldeZo.Function.TextFormat.OutString(instr, Count, true);
        }
        /// <summary>
        /// 获得新闻链接
        /// </summary>
        /// <param name="Pageid">新闻编号</param>
        /// <param name="PageTitle">新闻标题</param>
        /// <param name="Count">标题长度.</param>
        /// <param name="HighLight">是否高亮显示。HighLight为true时高亮显示.</param>
        protected static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight) {
            // Forwards all four arguments unchanged to TextConvert.GetNewsLink.
            return TextConvert.GetNewsLink(Pageid, PageTitle, Count, HighLight);
        }
        /// <summary>
        /// DataLoad runs on every request, postbacks included.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            this.DataLoad();
        }
    }
}
namespace DaldeZo.Pages {
    /// <summary>
    /// Member login page: the form or a direct post leads to CheckLogin, which always ends with a
    /// redirect back here carrying a log code that DataLoad turns into a message.
    /// </summary>
    public class MemberLogin : BasePage, System.Web.SessionState.IRequiresSessionState {
        protected System.Web.UI.UserControl UC_CopyRight;
        protected System.Web.UI.WebControls.DropDownList KeepLoginDrop;
        protected System.Web.UI.HtmlControls.HtmlForm LogForm;
        protected System.Web.UI.WebControls.Button LoginBtn;
        protected string LogInfo;
        protected System.Web.UI.WebControls.TextBox MemberNameTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValR;
        protected System.Web.UI.WebControls.TextBox MemberPassTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassValR;
        protected System.Web.UI.UserControl UC_NavigateList;
        /// <summary>
        /// The name goes through InString and the password through EncryptPassWord before the
        /// lookup, and those same transformed values are stored in the cookies, so the MemberPass
        /// cookie holds the EncryptPassWord result that later pages compare with Member.MemberPass.
        /// </summary>
        private void CheckLogin(string MemberName, string MemberPass, byte KeepTime) {
            MemberName = DaldeZo.Function.TextFormat.InString(MemberName);
            MemberPass = DaldeZo.Function.TextFormat.EncryptPassWord(MemberPass);
            System.Data.OleDb.OleDbCommand oLeCmd = DaldeZo.Data.OleDbHelper.CreateCommand("Select Memberid,MemberLock From Member Where MemberName=? And MemberPass=?");
            oLeCmd.Parameters.AddWithValue("@MemberName", MemberName);
            oLeCmd.Parameters.AddWithValue("@MemberPass", MemberPass);
            oLeCmd.Connection.Open();
            // CloseConnection makes closing the reader also close the connection, which is why the
            // update below opens it again.
            System.Data.IDataReader read = oLeCmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
            if (!read.Read()) {
                read.Close();
                Response.Redirect("memberlogin.aspx?log=error");
            } else {
                // A true MemberLock column expires both cookies immediately, logging out any
                // earlier session, and reports the lock code.
                if (read.GetBoolean(1)) {
                    Response.Cookies["MemberName"].Expires = System.DateTime.Now;
                    Response.Cookies["MemberPass"].Expires = System.DateTime.Now;
                    read.Close();
                    Response.Redirect("memberlogin.aspx?log=lock");
                } else {
                    read.Close();
                    // Cleared so the update's single "?" gets only the name.
                    oLeCmd.Parameters.Clear();
                    oLeCmd.CommandText = "Update Member Set LogTimes=LogTimes+1,LastLog=Now() Where MemberName=?";
                    oLeCmd.Parameters.AddWithValue("@MemberName", MemberName);
                    oLeCmd.Connection.Open();
                    oLeCmd.ExecuteNonQuery();
                    oLeCmd.Connection.Close();
                    oLeCmd.Dispose();
                    // KeepTime codes: 1 is a day, 2 a week, 3 a month, 4 a year; 0 or any other
                    // value sets no expiry, leaving session cookies that vanish when the browser
                    // closes.
                    switch (KeepTime) {
                        case 1:
                            Response.Cookies["MemberName"].Expires = System.DateTime.Now.AddDays(1);
                            Response.Cookies["MemberPass"].Expires = System.DateTime.Now.AddDays(1);
                            break;
                        case 2:
                            Response.Cookies["MemberName"].Expires = System.DateTime.Now.AddDays(7);
                            Response.Cookies["MemberPass"].Expires = System.DateTime.Now.AddDays(7);
                            break;
                        case 3:
                            Response.Cookies["MemberName"].Expires = System.DateTime.Now.AddMonths(1);
                            Response.Cookies["MemberPass"].Expires = System.DateTime.Now.AddMonths(1);
                            break;
                        case 4:
                            Response.Cookies["MemberName"].Expires = System.DateTime.Now.AddYears(1);
                            Response.Cookies["MemberPass"].Expires = System.DateTime.Now.AddYears(1);
                            break;
                        default:
                            break;
                    }
                    Response.Cookies["MemberName"].Value = MemberName;
                    Response.Cookies["MemberPass"].Value = MemberPass;
                    Response.Redirect("memberlogin.aspx?log=pass");
                }
            }
        }
        /// <summary>
        /// Handles two cases while IsPostBack is false: a request carrying the login form fields,
        /// which goes straight to CheckLogin, and a plain visit, which shows the form with any
        /// message named by the log query value.
        /// </summary>
        private void DataLoad() {
            if (!DaldeZo.Common.ConfigInfo.MemberLogin) {
                Response.Redirect("error.aspx?error=login");
            } else {
                if (((Request.Form["MemberNameTxt"] != null) && (Request.Form["MemberPassTxt"] != null) && (Request.Form["KeepLoginDrop"] != null))) {
                    if (((Request.Form["MemberNameTxt"].Trim() != "") && (Request.Form["MemberPassTxt"].Trim() != ""))) {
                        // Here the submitted dropdown value itself is the KeepTime code.
                        this.CheckLogin(Request.Form["MemberNameTxt"], Request.Form["MemberPassTxt"], System.Convert.ToByte(Request.Form["KeepLoginDrop"]));
                        // CheckLogin always redirects, so nothing after it is needed.
                        return;
                    } else {
                        Response.Redirect("memberlogin.aspx?log=null");
                    }
                } else {
                    string strHeadCode = null;
                    // An unknown log value leaves LogInfo null; "pass" also adds a refresh to
                    // index.aspx after three seconds and hides the form.
                    if (DaldeZo.Strings.StringHandler.CheckValiable(Request.QueryString["log"])) {
                        switch (Request.QueryString["log"]) {
                            case "null":
                                this.LogInfo = "<span style=\"color: Red\">登陆失败，请输入用户名和密码！</span>";
                                break;
                            case "error":
                                this.LogInfo = "<span style=\"color: Red\">登陆失败，用户名或密码错误！</span>";
                                break;
                            case "lock":
                                this.LogInfo = "<span style=\"color: Red\">登陆失败，帐号尚未激活或已被冻结！</span>";
                                break;
                            case "pass":
                                this.LogInfo = "<div style=\"width: 100%; text-align: center; color: Green; margin: 10px\">登陆成功，3秒后返回网站首页！</div>";
                                strHeadCode = "	<meta content=\"3; url=index.aspx\" http-equiv=\"refresh\" />\r\n";
                                this.LogForm.Visible = false;
                                break;
                            default:
                                break;
                        }
                    }
                    this.Header.Title = ApplicationInfo.ApplicationName + " - 会员登陆";
                    HeaderTextInfo head = new HeaderTextInfo();
                    head.DefaultStyle = DaldeZo.Common.ConfigInfo.StyleSheet;
                    // strHeadCode is null unless the log code was "pass".
                    head.GetDefaultHeader(this, strHeadCode);
                    this.MemberNameValR.ControlToValidate = "MemberNameTxt";
                    this.MemberPassValR.ControlToValidate = "MemberPassTxt";
                    this.MemberNameTxt.EnableViewState = false;
                    this.MemberPassTxt.EnableViewState = false;
                    this.KeepLoginDrop.EnableViewState = false;
                    this.LoginBtn.EnableViewState = false;
                }
            }
        }
        /// <summary>
        /// Uses the selected index rather than the value, so the dropdown's item order must follow
        /// the KeepTime codes, with index 0 meaning no expiry.
        /// </summary>
        protected void LoginBtn_Click(object sender, System.EventArgs e) {
            if (this.Page.IsValid) {
                this.CheckLogin(this.MemberNameTxt.Text, this.MemberPassTxt.Text, System.Convert.ToByte(KeepLoginDrop.SelectedIndex));
            }
        }
        /// <summary>
        /// Postbacks skip DataLoad; the button's click handler does the work then.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            if ((this.Page.IsPostBack == false)) {
                this.DataLoad();
            }
        }
    }
}
namespace DaldeZo.Pages {
    /// <summary>
    /// Lets a logged-in member submit a link for approval; it derives from Page directly rather
    /// than from BasePage like the other pages.
    /// </summary>
    public class LinkAdd : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        protected System.Web.UI.UserControl UC_CopyRight;
        protected System.Web.UI.WebControls.Button LinkAddBtn;
        protected System.Web.UI.HtmlControls.HtmlForm LinkAddForm;
        protected System.Web.UI.WebControls.CheckBox LinkIndexChk;
        protected System.Web.UI.WebControls.TextBox LinkLogoTxt;
        protected System.Web.UI.WebControls.TextBox LinkNameTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator LinkNameValR;
        protected System.Web.UI.WebControls.TextBox LinkRemarkTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator LinkRemarkValR;
        protected System.Web.UI.WebControls.TextBox LinkUrlTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator LinkUrlValR;
        protected System.Web.UI.WebControls.RegularExpressionValidator LinkUrlValRE;
        /// <summary>
        /// Both member cookies are required on every request; only the first GET checks them
        /// against Member and sets up the form, while a postback relies on the check in the click
        /// handler.
        /// </summary>
        private void DataLoad() {
            if (((Request.Cookies["MemberName"] != null) && (Request.Cookies["MemberPass"] != null))) {
                if ((this.Page.IsPostBack == false)) {
                    System.Data.OleDb.OleDbCommand oLeCmd = DaldeZo.Data.OleDbHelper.CreateCommand("Select Memberid From Member Where MemberName=? And MemberPass=?");
                    oLeCmd.Parameters.AddWithValue("@MemberName", DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value));
                    oLeCmd.Parameters.AddWithValue("@MemberPass", DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberPass"].Value));
                    oLeCmd.Connection.Open();
                    System.Data.IDataReader read = oLeCmd.ExecuteReader(System.Data.CommandBehavior.CloseConnection);
                    if (read.Read()) {
                        this.Header.Title = ApplicationInfo.ApplicationName + " - 友情链接";
                        HeaderTextInfo head = new HeaderTextInfo();
                        head.DefaultStyle = DaldeZo.Common.ConfigInfo.StyleSheet;
                        head.GetDefaultHeader(this, null);
                        // The first click runs client validation and, if it passes, swaps the
                        // button text for the waiting text; a further click while that text shows
                        // disables the button.
                        this.LinkAddBtn.OnClientClick = "if (this.value == \'请稍候……\') this.disabled = true; else if (Page_ClientValidate()) this.value = \'请稍候……\';";
                        this.LinkNameValR.ControlToValidate = "LinkNameTxt";
                        this.LinkUrlValR.ControlToValidate = "LinkUrlTxt";
                        this.LinkUrlValRE.ControlToValidate = "LinkUrlTxt";
                        this.LinkUrlValRE.ValidationExpression = "http://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?";
                        this.LinkRemarkValR.ControlToValidate = "LinkRemarkTxt";
                        this.LinkNameTxt.EnableViewState = false;
                        this.LinkIndexChk.EnableViewState = false;
                        this.LinkUrlTxt.EnableViewState = false;
                        this.LinkLogoTxt.EnableViewState = false;
                        this.LinkRemarkTxt.EnableViewState = false;
                        this.LinkAddBtn.EnableViewState = false;
                    } else {
                        // Response.Redirect ends the request, so the disposal below is reached
                        // only on the success path.
                        read.Dispose();
                        Response.Redirect("error.aspx?error=dataload");
                    }
                    read.Dispose();
                    oLeCmd.Dispose();
                    return;
                }
            } else {
                Response.Redirect("error.aspx?error=logout");
            }
        }
        /// <summary>
        /// Checks the cookie pair against Member again before inserting; ExecuteScalar returns null
        /// when no row matches, which redirects to the error page.
        /// </summary>
        protected void LinkAddBtn_Click(object sender, System.EventArgs e) {
            if (this.Page.IsValid) {
                System.Data.OleDb.OleDbCommand checkCmd = DaldeZo.Data.OleDbHelper.CreateCommand("Select Memberid From Member Where MemberName=? And MemberPass=?");
                checkCmd.Parameters.AddWithValue("@MemberName", DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value));
                checkCmd.Parameters.AddWithValue("@MemberPass", DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberPass"].Value));
                checkCmd.Connection.Open();
                object memberid = checkCmd.ExecuteScalar();
                checkCmd.Connection.Close();
                if (memberid == null) {
                    Response.Redirect("error.aspx?error=dataload");
                }
                string linkLogo = DaldeZo.Function.TextFormat.InStrUrl(this.LinkLogoTxt.Text);
                System.Data.OleDb.OleDbCommand oLeCmd = DaldeZo.Data.OleDbHelper.CreateCommand("Insert Into aLink (LinkName,LinkUrl,LinkLogo,LinkRemark,MemberName,LinkIndex) Values(?,?,?,?,?,?)");
                oLeCmd.Parameters.AddWithValue("@LinkName", DaldeZo.Function.TextFormat.InString(this.LinkNameTxt.Text));
                oLeCmd.Parameters.AddWithValue("@LinkUrl", DaldeZo.Function.TextFormat.InStrUrl(this.LinkUrlTxt.Text));
                // An empty logo is stored as database NULL rather than an empty string.
                oLeCmd.Parameters.AddWithValue("@LinkLogo", ((linkLogo == "") ? (object)System.DBNull.Value : linkLogo));
                // The remark passes through InMultiLine with 255 as its second argument.
                oLeCmd.Parameters.AddWithValue("@LinkRemark", DaldeZo.Function.TextFormat.InMultiLine(this.LinkRemarkTxt.Text, 255));
                oLeCmd.Parameters.AddWithValue("@MemberName", DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value));
                oLeCmd.Parameters.AddWithValue("@LinkIndex", this.LinkIndexChk.Checked);
                oLeCmd.Connection.Open();
                oLeCmd.ExecuteNonQuery();
                oLeCmd.Connection.Close();
                oLeCmd.Dispose();
                // Show writes the alert, sends the browser to links.aspx and ends the response.
                DaldeZo.Function.MessageBox.Show("提交成功，请等待管理员审核。", "links.aspx");
            }
        }
        protected void Page_Load(object sender, System.EventArgs e) {
            this.DataLoad();
        }
    }
}
namespace DaldeZo.Pages {
    /// <summary>
    /// Home page: DataLoad fills site counts and the ad header and footer, and GetBulletin gives
    /// the markup its bulletin list.
    /// </summary>
    public class Index : BasePage, System.Web.SessionState.IRequiresSessionState {
        protected System.Web.UI.UserControl UC_CopyRight;
        protected System.Web.UI.UserControl UC_BigNewsList;
        protected System.Web.UI.UserControl UC_ClassNavList;
        protected System.Web.UI.UserControl UC_HitsList;
        protected System.Web.UI.UserControl UC_ImageNewsList;
        protected System.Web.UI.UserControl UC_LastNewsList;
        protected System.Web.UI.UserControl UC_LogoList;
        protected System.Web.UI.UserControl UC_NavigateList;
        protected System.Web.UI.UserControl UC_PollList;
        protected System.Web.UI.UserControl UC_WeekHitsList;
        protected string FootCode;
        protected string HeadCode;
        /// <summary>
        /// Markup with an empty LoginWin span and a hidden frame that loads
        /// Utility/LoginFrame.aspx.
        /// </summary>
        protected const string LoginWindow = "<table cellpadding=\"0\" cellspacing=\"0\" width=\"100%\"><tr><td align=\"center\"><span id=\"LoginWin\"></span><iframe src=\"Utility/LoginFrame.aspx\" style=\"display: none\"></iframe></td></tr></table>";
        private System.Xml.XmlDocument XmlDoc;
        /// <summary>
        /// Holds the site counts shown on the page; DataLoad sets each of them on every load.
        /// </summary>
        protected Common.ResInfo State;

        /// <summary>
        /// Runs five counts on one open connection, then reads the online count from application
        /// state only when it has been set, leaving State.OnLine unchanged otherwise.
        /// </summary>
        private void DataLoad() {
            System.Data.IDbCommand oleCmd = DaldeZo.Data.OleDbHelper.CreateCommand("Select Count(Articleid) From Article");
            oleCmd.Connection.Open();
            State.NewsNum = System.Convert.ToInt32(oleCmd.ExecuteScalar());
            oleCmd.CommandText = "Select Count(Articleid) From Article Where ImgNews=true";
            State.ImgNewsNum = System.Convert.ToInt32(oleCmd.ExecuteScalar());
            oleCmd.CommandText = "Select Count(Articleid) From Article Where Passed = False";
            State.UncheckNewsNum = System.Convert.ToInt32(oleCmd.ExecuteScalar());
            oleCmd.CommandText = "Select Count(Memberid) From Member";
            State.MemberNum = System.Convert.ToInt32(oleCmd.ExecuteScalar());
            oleCmd.CommandText = "Select Count(Topicid) From Atopic";
            State.TopicNum = System.Convert.ToInt32(oleCmd.ExecuteScalar());
            oleCmd.Connection.Close();
            oleCmd.Dispose();
            if (Application["OnLine"] != null) {
                State.OnLine = System.Convert.ToInt32(Application["OnLine"]);
            }
            XmlDoc = new System.Xml.XmlDocument();
            // The first HeadCode and FootCode elements in Ad.xml must exist and have a child node,
            // since the text of each first child is read directly.
            XmlDoc.Load((Server.MapPath("~/Config/Ad.xml")));
            HeadCode = XmlDoc.GetElementsByTagName("HeadCode").Item(0).FirstChild.InnerText;
            FootCode = XmlDoc.GetElementsByTagName("FootCode").Item(0).FirstChild.InnerText;
            Header.Title = (ApplicationInfo.ApplicationName + " - 首页");
            HeaderTextInfo head = new HeaderTextInfo();
            head.DefaultStyle = DaldeZo.Common.ConfigInfo.StyleSheet;
            string sstyle = DaldeZo.Common.ConfigInfo.StyleSheetPath;
            // Adds the page scripts and a preload list of four images under StyleSheetPath; a path
            // of "Style/Blue/" yields entries such as "Style/Blue/bullet.gif".
            head.GetDefaultHeader(this, ("	<script language=\"javascript\" src=\"JScript/Roll.js\" type=\"text/javascript\"></script>\r\n	<script language=\"javascript\" src=\"JScript/Default.js\" type=\"text/javascript\"></script>\r\n	<script type=\"text/javascript\">\r\n	PreloadImg(new Array(\"" + sstyle + "navbar_separator.gif\",\"" + sstyle + "bullet.gif\",\"" + sstyle + "top.gif\",\"" + sstyle + "bullet1.gif\"));\r\n	</script>\r\n"));
            this.EnableViewState = false;
        }

        /// <summary>
        /// Returns markup for every bulletin that has not yet expired, newest first, or null when
        /// none is current.
        /// </summary>
        protected string GetBulletin(string BulletinImage, string RepeatDirection, bool Roll) {
            System.Data.DataSet BulletinDts = new System.Data.DataSet();
            // DateDiff counts days from EndDate to today, so "<= 0" keeps bulletins ending today
            // or later: an EndDate of tomorrow gives -1 and is kept, one of yesterday gives 1 and
            // is dropped.
            DaldeZo.Data.OleDbHelper.FillDataset("Select Bulletinid,BulletinTitle,AddDate From aBulletin Where DateDiff(\'D\',EndDate,Date())<=0 Order By Bulletinid Desc", BulletinDts, new string[] {
                        "Bulletin"});
            if ((BulletinDts.Tables["Bulletin"].Rows.Count > 0)) {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The marquee wrapper is added only when Roll is true; appending null adds
                // nothing.
                sb.Append(((Roll == true) ? ((System.Environment.NewLine + "<marquee class=\"bulletin\" direction=\"" + RepeatDirection + "\" onmouseout=\"this.start()\" onmouseover=\"this.stop()\" scrollamount=\"1\" scrolldelay=\"4\">" + System.Environment.NewLine)) : null));
                int i = 0;
                for (; (i < BulletinDts.Tables["Bulletin"].Rows.Count); i++) {
                    sb.Append((("	<img alt=\"" + BulletinDts.Tables["Bulletin"].Rows[i]["BulletinTitle"] + "\" src=\"" + BulletinImage + "\" />&nbsp;")));
                    sb.Append((("<a title=\"" + BulletinDts.Tables["Bulletin"].Rows[i]["BulletinTitle"] + "\" href=\"bulletin.aspx?Bulletinid=" + BulletinDts.Tables["Bulletin"].Rows[i]["Bulletinid"] + "\" target=\"_blank\">" + BulletinDts.Tables["Bulletin"].Rows[i]["BulletinTitle"] + "</a>&nbsp;")));
                    System.DateTime addtime = System.Convert.ToDateTime(BulletinDts.Tables["Bulletin"].Rows[i]["AddDate"]);
                    sb.Append((("<span class=\"time\">[" + addtime.ToShortDateString() + "]</span>")));
                    // Separators go between items only, never after the last: LEFT and RIGHT get
                    // spaces, UP and DOWN a line break, compared without regard to case; any other
                    // direction gets none, so three bulletins rolling "up" get two breaks.
                    if ((i != (BulletinDts.Tables["Bulletin"].Rows.Count - 1))) {
                        if ((RepeatDirection.ToUpper() == "LEFT" || RepeatDirection.ToUpper() == "RIGHT")) {
                            sb.Append((("&nbsp;&nbsp;" + System.Environment.NewLine)));
                        } else {
                            if ((RepeatDirection.ToUpper() == "UP" || RepeatDirection.ToUpper() == "DOWN")) {
                                sb.Append((("<br />" + System.Environment.NewLine)));
                            }
                        }
                    }
                }
                sb.Append((Roll ? (System.Environment.NewLine + "</marquee>") : null));
                BulletinDts.Dispose();
                return sb.ToString();
            }
            BulletinDts.Dispose();
            return null;
        }

        protected void Page_Load(object sender, System.EventArgs e) {
            this.DataLoad();
        }
    }
}
namespace DaldeZo.Function {
    /// <summary>
    /// Each overload writes an alert script with Message placed between single quotes, then ends
    /// the response, so no code after a Show call runs.
    /// </summary>
    public static class MessageBox {
        public static void Show(string Message) {
            System.Web.HttpContext.Current.Response.Write("<script language=\'javascript\' type=\'text/javascript\'>alert(\'" + Message + "\')</script>");
            System.Web.HttpContext.Current.Response.End();
        }
        /// <summary>
        /// True closes the window after the alert; false steps back one entry in the browser
        /// history.
        /// </summary>
        public static void Show(string Message, bool CloseOrGoBack) {
            if (CloseOrGoBack) {
                System.Web.HttpContext.Current.Response.Write(("<script language=\'javascript\' type=\'text/javascript\'>alert(\'" + Message + "\');window.close()</script>"));
                System.Web.HttpContext.Current.Response.End();
            } else {
                System.Web.HttpContext.Current.Response.Write(("<script language=\'javascript\' type=\'text/javascript\'>alert(\'" + Message + "\');history.go(-1)</script>"));
                System.Web.HttpContext.Current.Response.End();
            }
        }
        /// <summary>
        /// After the alert the browser is sent to Src.
        /// </summary>
        public static void Show(string Message, string Src) {
            System.Web.HttpContext.Current.Response.Write(("<script language=\'javascript\' type=\'text/javascript\'>alert(\'" + Message + "\');location.href=\'" + Src + "\'</script>"));
            System.Web.HttpContext.Current.Response.End();
        }
    }
}
