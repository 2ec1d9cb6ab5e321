using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using FreeTextBoxControls;

using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    /// <summary>
    /// 配置系统
    /// </summary>
    public class Config : BasePage, System.Web.SessionState.IRequiresSessionState
    {
        #region 变量申明
        protected System.Web.UI.WebControls.Button ConfigBtn;
        protected System.Web.UI.WebControls.CheckBox RewriterChk, CreateHtmlChk, TransitionChk, RefreshChk, MemberRegChk, MemberLoginChk, StatisticChk, BackupDataChk, AddNewsChk, PassedChk, CnCodeChk, ShowRunInfoChk;
        protected System.Web.UI.WebControls.TextBox SiteNameTxt, NewsUrlTxt, LogoTxt, BannerTxt, KeyWordsTxt, MasterNameTxt, MasterEmailTxt, ImageMarkTxt, TopImgNumTxt, TopNewsNumTxt, ImgNewsNumTxt, NewsNumTxt;
        protected System.Web.UI.WebControls.TextBox SmtpServerTxt, SmtpNameTxt, SmtpPassTxt;
        protected System.Web.UI.WebControls.DropDownList SkinDrop, IndexTempDrop, ClassTempDrop, NewsTempDrop, TopicTempDrop, MarkLocusDrop, UrlRewriteExtDrop;
        protected System.Web.UI.WebControls.RadioButtonList NewsListNumRadl;
        protected System.Web.UI.WebControls.RegularExpressionValidator TopImgNumValRE,  TopNewsNumValRE, ImgNewsNumValRE, NewsNumValRE;
        protected FreeTextBoxControls.FreeTextBox HeadCodeTxt, FootCodeTxt, CopyRightTxt, AboutTxt;
        /// <summary>
        /// The new modifier hides an inherited member of the same name, so code in this class
        /// reaches this field and not the base one.
        /// </summary>
        protected new HtmlForm ConfigForm;
        /// <summary>
        /// Shared by DataLoad and ConfigBtn_Click; each Load call replaces the whole document, so
        /// it only ever holds the file that is being handled at that moment.
        /// </summary>
        private XmlDocument XmlDoc;
        /// <summary>
        /// Reassigned before every element is touched; each lookup uses only the first match, so
        /// each tag name is expected to appear at least once in its file.
        /// </summary>
        private XmlNodeList NodeList;
        #endregion

        /// <summary>
        /// 配置站点
        /// </summary>
        protected void ConfigBtn_Click(object sender, EventArgs e)
        {
            // Runs on a postback, when DataLoad has not run in this request, so the document has
            // to be created here before its first Load.
            XmlDoc = new XmlDocument();
            XmlDoc.Load(Server.MapPath("../Config/AppConfig.config"));

            NodeList = XmlDoc.GetElementsByTagName("SiteName");
            // Each text field with an empty entry falls back to a fixed default and never writes
            // an empty attribute; a non-empty entry is passed through TextFormat.InStrUrl first.
            NodeList[0].Attributes["value"].Value = SiteNameTxt.Text != "" ? TextFormat.InStrUrl(SiteNameTxt.Text) : "蓝海新闻系统";

            NodeList = XmlDoc.GetElementsByTagName("Url");
            NodeList[0].Attributes["value"].Value = NewsUrlTxt.Text != "" ? TextFormat.InStrUrl(NewsUrlTxt.Text) : "http://www.news.example";

            NodeList = XmlDoc.GetElementsByTagName("Logo");
            NodeList[0].Attributes["value"].Value = LogoTxt.Text != "" ? TextFormat.InStrUrl(LogoTxt.Text) : "Images/logo.gif";

            NodeList = XmlDoc.GetElementsByTagName("Banner");
            NodeList[0].Attributes["value"].Value = BannerTxt.Text != "" ? TextFormat.InStrUrl(BannerTxt.Text) : "Images/banner.swf";

            NodeList = XmlDoc.GetElementsByTagName("KeyWords");
            NodeList[0].Attributes["value"].Value = KeyWordsTxt.Text != "" ? TextFormat.InStrUrl(KeyWordsTxt.Text) : "蓝海 ASP.NET 2.0 新闻系统";

            NodeList = XmlDoc.GetElementsByTagName("MasterName");
            NodeList[0].Attributes["value"].Value = MasterNameTxt.Text != "" ? TextFormat.InStrUrl(MasterNameTxt.Text) : "siteadmin";

            NodeList = XmlDoc.GetElementsByTagName("MasterEmail");
            NodeList[0].Attributes["value"].Value = MasterEmailTxt.Text != "" ? TextFormat.InStrUrl(MasterEmailTxt.Text) : "siteadmin@news.example";

            NodeList = XmlDoc.GetElementsByTagName("Style");
            // The lists hold an empty-valued placeholder at index 0 (see FillSkinDrop and
            // FillTempDrop), so choosing the placeholder writes the fixed default path given here
            // and not an empty string.
            NodeList[0].Attributes["value"].Value = SkinDrop.SelectedValue != "" ? TextFormat.InStrUrl(SkinDrop.SelectedValue) : "Skins/Obrelin/Style.css";

            NodeList = XmlDoc.GetElementsByTagName("IndexTemp");
            NodeList[0].Attributes["value"].Value = IndexTempDrop.SelectedValue != "" ? TextFormat.InStrUrl(IndexTempDrop.SelectedValue) : "Template/Index.aspx";

            NodeList = XmlDoc.GetElementsByTagName("ClassTemp");
            NodeList[0].Attributes["value"].Value = ClassTempDrop.SelectedValue != "" ? TextFormat.InStrUrl(ClassTempDrop.SelectedValue) : "Template/NewsList.aspx";

            NodeList = XmlDoc.GetElementsByTagName("NewsTemp");
            NodeList[0].Attributes["value"].Value = NewsTempDrop.SelectedValue != "" ? TextFormat.InStrUrl(NewsTempDrop.SelectedValue) : "Template/ShowNews.aspx";

            NodeList = XmlDoc.GetElementsByTagName("TopicTemp");
            NodeList[0].Attributes["value"].Value = TopicTempDrop.SelectedValue != "" ? TextFormat.InStrUrl(TopicTempDrop.SelectedValue) : "Template/ShowNews.aspx";

            NodeList = XmlDoc.GetElementsByTagName("Rewriter");
            // bool.ToString writes "True" or "False", which Convert.ToBoolean in DataLoad reads
            // back.
            NodeList[0].Attributes["value"].Value = RewriterChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("UrlRewriteExt");
            // Written with no default, so an empty selected value is stored as it is.
            NodeList[0].Attributes["value"].Value = UrlRewriteExtDrop.SelectedValue;

            NodeList = XmlDoc.GetElementsByTagName("CreateHtml");
            NodeList[0].Attributes["value"].Value = CreateHtmlChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("Transition");
            NodeList[0].Attributes["value"].Value = TransitionChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("Refresh");
            NodeList[0].Attributes["value"].Value = RefreshChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("MemberReg");
            NodeList[0].Attributes["value"].Value = MemberRegChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("MemberLogin");
            NodeList[0].Attributes["value"].Value = MemberLoginChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("Statistic");
            NodeList[0].Attributes["value"].Value = StatisticChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("BackupData");
            NodeList[0].Attributes["value"].Value = BackupDataChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("AddNews");
            NodeList[0].Attributes["value"].Value = AddNewsChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("Passed");
            // Only keeps the approval choice while AddNews is on; for example, with AddNews off
            // and Passed checked, "False" is stored.
            NodeList[0].Attributes["value"].Value = AddNewsChk.Checked ? PassedChk.Checked.ToString() : "False";

            NodeList = XmlDoc.GetElementsByTagName("CnCode");
            NodeList[0].Attributes["value"].Value = CnCodeChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("ShowRunInfo");
            NodeList[0].Attributes["value"].Value = ShowRunInfoChk.Checked.ToString();

            NodeList = XmlDoc.GetElementsByTagName("Mark");
            NodeList[0].Attributes["value"].Value = TextFormat.InStrUrl(ImageMarkTxt.Text);

            NodeList = XmlDoc.GetElementsByTagName("MarkLocus");
            // Stores the selected position and not the item value; DataLoad restores it through
            // SelectedIndex, so the order of the list items decides what each number means.
            NodeList[0].Attributes["value"].Value = MarkLocusDrop.SelectedIndex.ToString();

            NodeList = XmlDoc.GetElementsByTagName("ListNum");
            NodeList[0].Attributes["value"].Value = NewsListNumRadl.SelectedIndex.ToString();

            NodeList = XmlDoc.GetElementsByTagName("TopImgNum");
            // The regex validators accept only 1 to 99 but pass an empty box, so an empty box is
            // stored as these fixed defaults (2, 14, 8 and 10) instead.
            NodeList[0].Attributes["value"].Value = TopImgNumTxt.Text != "" ? TopImgNumTxt.Text : "2";

            NodeList = XmlDoc.GetElementsByTagName("TopNewsNum");
            NodeList[0].Attributes["value"].Value = TopNewsNumTxt.Text != "" ? TopNewsNumTxt.Text : "14";

            NodeList = XmlDoc.GetElementsByTagName("ImgNum");
            NodeList[0].Attributes["value"].Value = ImgNewsNumTxt.Text != "" ? ImgNewsNumTxt.Text : "8";

            NodeList = XmlDoc.GetElementsByTagName("NewsNum");
            NodeList[0].Attributes["value"].Value = NewsNumTxt.Text != "" ? NewsNumTxt.Text : "10";

            NodeList = XmlDoc.GetElementsByTagName("SmtpServer");
            NodeList[0].Attributes["value"].Value = TextFormat.InStrUrl(SmtpServerTxt.Text);

            NodeList = XmlDoc.GetElementsByTagName("SmtpName");
            NodeList[0].Attributes["value"].Value = TextFormat.InStrUrl(SmtpNameTxt.Text);

            // DataLoad never puts the stored password into the box, so a blank box keeps the
            // password already in the file and only a typed one replaces it.
            if (SmtpPassTxt.Text != "")
            {
                NodeList = XmlDoc.GetElementsByTagName("SmtpPass");
                NodeList[0].Attributes["value"].Value = TextFormat.InStrUrl(SmtpPassTxt.Text);
            }

            // The main config is saved before the other files are loaded, because the next Load
            // discards the current contents of the shared XmlDoc.
            XmlDoc.Save(Server.MapPath("../Config/AppConfig.config"));

            #region 保存广告
            XmlDoc.Load(Server.MapPath("../Config/Ad.xml"));

            NodeList = XmlDoc.GetElementsByTagName("HeadCode");
            // Replaces the text of the element's first child node; the element must already have a
            // child, or FirstChild is null.
            NodeList[0].FirstChild.InnerText = HeadCodeTxt.Text;

            NodeList = XmlDoc.GetElementsByTagName("FootCode");
            NodeList[0].FirstChild.InnerText = FootCodeTxt.Text;

            XmlDoc.Save(Server.MapPath("../Config/Ad.xml"));
            #endregion

            #region 保存版权
            XmlDoc.Load(Server.MapPath("../Config/CopyRight.xml"));

            NodeList = XmlDoc.GetElementsByTagName("CopyRight");
            NodeList[0].FirstChild.InnerText = CopyRightTxt.Text;

            XmlDoc.Save(Server.MapPath("../Config/CopyRight.xml"));
            #endregion

            #region 保存关于
            XmlDoc.Load(Server.MapPath("../Config/About.xml"));

            NodeList = XmlDoc.GetElementsByTagName("About");
            NodeList[0].FirstChild.InnerText = AboutTxt.Text;

            XmlDoc.Save(Server.MapPath("../Config/About.xml"));
            #endregion

            // Needs the MemberName cookie to be present; the value goes through
            // TextFormat.InString before it is joined into the statement text.
            OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改系统设置')");

            // Stores the day of week for yesterday; for example, a save on a Monday stores Sunday.
            DaldeZo.Common.ConfigInfo.DateInfo = DateTime.Today.AddDays(-1).DayOfWeek;
            // Leaves the page once every file is saved, so this page does not render again after a
            // save.
            Response.Redirect("admin_main.aspx");
        }

        /// <summary>
        /// 数据载入
        /// </summary>
        private void DataLoad()
        {
            // All four rich-text editors get the same minimal setup before text is put into them.
            HeadCodeTxt.ConvertMedia = true;
            HeadCodeTxt.AutoConfigure = AutoConfigure.Minimal;
            FootCodeTxt.ConvertMedia = true;
            FootCodeTxt.AutoConfigure = AutoConfigure.Minimal;
            CopyRightTxt.ConvertMedia = true;
            CopyRightTxt.AutoConfigure = AutoConfigure.Minimal;
            AboutTxt.ConvertMedia = true;
            AboutTxt.AutoConfigure = AutoConfigure.Minimal;

            // The lists must be bound before their SelectedValue is set below, because the stored
            // value has to match one of the bound items.
            FillSkinDrop();
            //绑定下拉列表
            FillTempDrop(IndexTempDrop, "index");
            // The sort strings here must match the TemplateSort values stored in aTemplate; an
            // unmatched string gives a list that holds only the placeholder.
            FillTempDrop(ClassTempDrop, "newslist");
            FillTempDrop(NewsTempDrop, "shownews");
            FillTempDrop(TopicTempDrop, "showtopic");

            XmlDoc = new XmlDocument();
            XmlDoc.Load(Server.MapPath("../Config/AppConfig.config"));

            NodeList = XmlDoc.GetElementsByTagName("SiteName");
            SiteNameTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("Url");
            NewsUrlTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("Logo");
            LogoTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("Banner");
            BannerTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("KeyWords");
            KeyWordsTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("MasterName");
            MasterNameTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("MasterEmail");
            MasterEmailTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("Style");
            // The stored path must equal a StyleUrl of some Skin row, or the placeholder value,
            // for this selection to find an item.
            SkinDrop.SelectedValue = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("IndexTemp");
            IndexTempDrop.SelectedValue = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("ClassTemp");
            ClassTempDrop.SelectedValue = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("NewsTemp");
            NewsTempDrop.SelectedValue = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("TopicTemp");
            TopicTempDrop.SelectedValue = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("Rewriter");
            // The attribute must read as "True" or "False" in any letter case for
            // Convert.ToBoolean to parse it.
            RewriterChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("UrlRewriteExt");
            UrlRewriteExtDrop.SelectedValue = NodeList[0].Attributes["value"].Value;
            // The extension list starts disabled when URL rewriting is off; the client script set
            // further down switches it as the box is toggled.
            UrlRewriteExtDrop.Enabled = RewriterChk.Checked;

            NodeList = XmlDoc.GetElementsByTagName("CreateHtml");
            CreateHtmlChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("Transition");
            TransitionChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("Refresh");
            RefreshChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("MemberReg");
            MemberRegChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("MemberLogin");
            MemberLoginChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("Statistic");
            StatisticChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("BackupData");
            BackupDataChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("AddNews");
            AddNewsChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("Passed");
            // Loaded as stored even when AddNews is off; the save handler is what forces it to
            // "False" in that case.
            PassedChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("CnCode");
            CnCodeChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("ShowRunInfo");
            ShowRunInfoChk.Checked = Convert.ToBoolean(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("Mark");
            ImageMarkTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("MarkLocus");
            // The stored index must be a non-negative whole number within byte range for
            // Convert.ToByte, and within the list's item count for SelectedIndex.
            MarkLocusDrop.SelectedIndex = Convert.ToByte(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("ListNum");
            NewsListNumRadl.SelectedIndex = Convert.ToByte(NodeList[0].Attributes["value"].Value);

            NodeList = XmlDoc.GetElementsByTagName("TopImgNum");
            TopImgNumTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("TopNewsNum");
            TopNewsNumTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("ImgNum");
            ImgNewsNumTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("NewsNum");
            NewsNumTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("SmtpServer");
            SmtpServerTxt.Text = NodeList[0].Attributes["value"].Value;

            NodeList = XmlDoc.GetElementsByTagName("SmtpName");
            SmtpNameTxt.Text = NodeList[0].Attributes["value"].Value;

            #region 读取广告
            XmlDoc.Load(Server.MapPath("../Config/Ad.xml"));

            NodeList = XmlDoc.GetElementsByTagName("HeadCode");
            // Reads the text of the first child node, the same node that ConfigBtn_Click writes
            // to.
            HeadCodeTxt.Text = NodeList[0].FirstChild.InnerText;

            NodeList = XmlDoc.GetElementsByTagName("FootCode");
            FootCodeTxt.Text = NodeList[0].FirstChild.InnerText;
            #endregion

            #region 读取版权
            XmlDoc.Load(Server.MapPath("../Config/CopyRight.xml"));

            NodeList = XmlDoc.GetElementsByTagName("CopyRight");
            CopyRightTxt.Text = NodeList[0].FirstChild.InnerText;
            #endregion

            #region 读取关于
            XmlDoc.Load(Server.MapPath("../Config/About.xml"));

            NodeList = XmlDoc.GetElementsByTagName("About");
            AboutTxt.Text = NodeList[0].FirstChild.InnerText;
            #endregion

            // The title and admin header are set after the data, on the first request only, since
            // DataLoad is not called on postback.
            Header.Title = ApplicationInfo.ApplicationName + " - 系统设置";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);

            // On the client, Passed can be used only while AddNews is checked, which matches the
            // rule the save handler applies.
            this.AddNewsChk.Attributes["onclick"] = "if (this.checked) PassedChk.disabled = false;if (!this.checked) PassedChk.disabled = true";

            // The first valid click changes the button text to a wait label; a second click while
            // that label shows disables the button, so a double click is not submitted twice.
            this.ConfigBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";

            // Rewriting and static HTML generation cannot both be checked on the client: checking
            // either one clears the other, and the extension list is enabled only while rewriting
            // is on.
            RewriterChk.Attributes["onclick"] = "if (this.checked) {CreateHtmlChk.checked = false;UrlRewriteExtDrop.disabled = false};if (!this.checked) UrlRewriteExtDrop.disabled = true";
            CreateHtmlChk.Attributes["onclick"] = "if (this.checked) {RewriterChk.checked = false;UrlRewriteExtDrop.disabled = true}";

            //设置验证器
            TopImgNumValRE.ControlToValidate = "TopImgNumTxt";
            // The pattern allows one or two digits with no leading zero, so 1 to 99; for example
            // "5" and "99" pass, while "05" and "100" fail.
            TopImgNumValRE.ValidationExpression = @"[1-9]\d?";

            TopNewsNumValRE.ControlToValidate = "TopNewsNumTxt";
            TopNewsNumValRE.ValidationExpression = @"[1-9]\d?";

            ImgNewsNumValRE.ControlToValidate = "ImgNewsNumTxt";
            ImgNewsNumValRE.ValidationExpression = @"[1-9]\d?";

            NewsNumValRE.ControlToValidate = "NewsNumTxt";
            NewsNumValRE.ValidationExpression = @"[1-9]\d?";

            #region 禁止视图状态
            // These controls keep no view state; the browser still posts their current values,
            // which is all the save handler reads.
            SiteNameTxt.EnableViewState = NewsUrlTxt.EnableViewState = LogoTxt.EnableViewState = BannerTxt.EnableViewState = KeyWordsTxt.EnableViewState = false;
            // The skin, template and extension lists are left out of this list, so their bound
            // items survive the postback and SelectedValue can be read in ConfigBtn_Click.
            MasterNameTxt.EnableViewState = MasterEmailTxt.EnableViewState = ImageMarkTxt.EnableViewState = MarkLocusDrop.EnableViewState = NewsListNumRadl.EnableViewState = RewriterChk.EnableViewState = false;
            CreateHtmlChk.EnableViewState = TransitionChk.EnableViewState = RefreshChk.EnableViewState = MemberRegChk.EnableViewState = MemberLoginChk.EnableViewState = false;
            StatisticChk.EnableViewState = BackupDataChk.EnableViewState = AddNewsChk.EnableViewState = PassedChk.EnableViewState = CnCodeChk.EnableViewState = ShowRunInfoChk.EnableViewState = false;
            SmtpServerTxt.EnableViewState = SmtpNameTxt.EnableViewState = SmtpPassTxt.EnableViewState = false;
            TopImgNumTxt.EnableViewState = TopNewsNumTxt.EnableViewState = ImgNewsNumTxt.EnableViewState = NewsNumTxt.EnableViewState = ConfigBtn.EnableViewState = false;
            #endregion
        }

        /// <summary>
        /// 绑定下拉列表
        /// </summary>
        /// <param name="dropDownList">下拉列表</param>
        /// <param name="TemplateSort">列表类型</param>
        private void FillTempDrop(DropDownList dropDownList, string TemplateSort)
        {
            // Rows come newest first by Templateid; FileUrl becomes each item's value, which is
            // what gets stored in the config.
            dropDownList.DataSource = OleDbHelper.ExecuteReader("Select TemplateName,FileUrl From aTemplate Where TemplateSort='" + TemplateSort + "' Order By Templateid Desc");
            dropDownList.DataTextField = "TemplateName";
            dropDownList.DataValueField = "FileUrl";
            // The reader is closed right after binding because DataBind has already copied every
            // row into Items.
            dropDownList.DataBind();
            ((System.Data.IDataReader)dropDownList.DataSource).Close();

            //添加树形前缀及空值
            for (int i = 0; i < dropDownList.Items.Count; i++)
            {
                // Gives the last item a closing branch glyph and all others a middle one; for
                // example, items A, B, C become ├A, ├B, └C.
                if (i == dropDownList.Items.Count - 1)
                {
                    dropDownList.Items[i].Text = "└" + dropDownList.Items[i].Text;
                }
                else
                {
                    dropDownList.Items[i].Text = "├" + dropDownList.Items[i].Text;
                }
            }
            // The placeholder is inserted after the glyphs are added, so it stays at index 0 with
            // no glyph and an empty value that the save handler turns into a default.
            dropDownList.Items.Insert(0, new ListItem("选择模板", ""));
        }

        /// <summary>
        /// 绑定皮肤列表
        /// </summary>
        private void FillSkinDrop()
        {
            // Same pattern as FillTempDrop, for the single skin list: StyleUrl is each item's
            // value and rows come newest first.
            SkinDrop.DataSource = OleDbHelper.ExecuteReader("Select SkinName,StyleUrl From Skin Order By Skinid Desc");
            SkinDrop.DataTextField = "SkinName";
            SkinDrop.DataValueField = "StyleUrl";
            SkinDrop.DataBind();
            ((System.Data.IDataReader)SkinDrop.DataSource).Close();

            //添加树形前缀及空值
            for (int i = 0; i < SkinDrop.Items.Count; i++)
            {
                // Glyph rule as in FillTempDrop: └ on the last skin and ├ on every other one.
                if (i == SkinDrop.Items.Count - 1)
                {
                    SkinDrop.Items[i].Text = "└" + SkinDrop.Items[i].Text;
                }
                else
                {
                    SkinDrop.Items[i].Text = "├" + SkinDrop.Items[i].Text;
                }
            }
            // Empty-valued first item; selecting it makes the save handler write the default
            // stylesheet path.
            SkinDrop.Items.Insert(0, new ListItem("选择皮肤", ""));
        }

        /// <summary>
        /// Every request, postbacks included, must pass the "Maintain" permission check before
        /// anything is loaded or saved.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (AdminCheck.Check(this, "Maintain"))
            {
                // Controls are filled only on the first request, so on a postback ConfigBtn_Click
                // reads what the user posted and not the stored values.
                if (!this.Page.IsPostBack) DataLoad();
            }
            else
            {
                // A user without the permission is sent to the page AdminCheck names, and nothing
                // on this page runs.
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }
    }
}
