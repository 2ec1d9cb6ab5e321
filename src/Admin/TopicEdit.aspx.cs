/*
 * Edits one news topic chosen by the id query value. The first load checks the Class permission
 * and fills the skin and template lists from the Skin and aTemplate tables. It then reads the
 * aTopic row, selects the stored list values and fills the text boxes and both rich-text editors.
 * On click, the form values become SQL literals, with empty optional fields stored as NULL, and
 * the row is updated. A Logs row then records the change under the cookie's member name, and the
 * browser returns to admin_topic.aspx.
 */
namespace DaldeZo.Admin {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    public class TopicEdit : System.Web.UI.Page, IRequiresSessionState {
        protected System.Web.UI.WebControls.Button TopicEditBtn;
        protected System.Web.UI.HtmlControls.HtmlForm TopicEditForm;
        protected System.Web.UI.WebControls.DropDownList SkinDrop;
        protected System.Web.UI.WebControls.DropDownList TopicTempDrop;
        protected System.Web.UI.WebControls.TextBox TopicTxt;
        protected System.Web.UI.WebControls.TextBox TopicPicTxt;
        protected System.Web.UI.WebControls.TextBox TopicSummaryTxt;
        protected FreeTextBoxControls.FreeTextBox HeadCodeTxt;
        protected FreeTextBoxControls.FreeTextBox FootCodeTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator TopicValR;
        /// <summary>
        /// Holds the topic row; it is opened and closed within DataLoad.
        /// </summary>
        private System.Data.IDataReader DataReader;

        #region DataLoad() 数据开始加载过程
        /// <summary>
        /// 数据开始加载过程
        /// </summary>
        private void DataLoad() {
            // A missing, empty or non-positive id goes to the error page, while a non-numeric id
            // makes Convert.ToInt32 throw a FormatException instead.
            if (Request.QueryString["id"] != null) {
                if (Request.QueryString["id"] != "" && Convert.ToInt32(Request.QueryString["id"]) > 0) {
                    Header.Title = ApplicationInfo.ApplicationName + " -  专题修改";
                    HeaderTextInfo.Initialization();
                    HeaderTextInfo.GetAdminHeader(this, null);

                    HeadCodeTxt.ConvertMedia = true;
                    HeadCodeTxt.AutoConfigure = FreeTextBoxControls.AutoConfigure.EnableAll;

                    FootCodeTxt.ConvertMedia = true;
                    FootCodeTxt.AutoConfigure = FreeTextBoxControls.AutoConfigure.EnableAll;

                    // The first click on a valid form changes the caption to a wait text, and a
                    // further click disables the button so the form is not submitted twice.
                    TopicEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";

                    TopicValR.ControlToValidate = "TopicTxt";

                    // Both lists must be filled before the row is read, because the loops below
                    // select items by value.
                    FillSkinDrop();
                    FillTempDrop();

                    DataReader = Data.OleDbHelper.ExecuteReader("Select Topic,TopicStyle,TopicTemp,TopicPic,TopicSummary,HeadCode,FootCode From aTopic Where Topicid=" + Convert.ToInt32(Request.QueryString["id"]) + "");
                    if (DataReader.Read()) {
                        // Selects the item whose value equals the stored TopicStyle, and the last
                        // match wins if several match. A NULL column gives an empty string, which
                        // matches the placeholder's empty value at index 0. If nothing matches,
                        // the first item stays selected.
                        for (int i = 0; i < SkinDrop.Items.Count; i++) {
                            if (SkinDrop.Items[i].Value == DataReader.GetValue(1).ToString()) {
                                SkinDrop.SelectedIndex = i;
                            }
                        }
                        for (int i = 0; i < TopicTempDrop.Items.Count; i++) {
                            if (TopicTempDrop.Items[i].Value == DataReader.GetValue(2).ToString()) {
                                TopicTempDrop.SelectedIndex = i;
                            }
                        }
                        // The topic and summary pass through OutString for display, while the
                        // picture URL and the editor HTML are shown as stored.
                        TopicTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(0).ToString());
                        TopicPicTxt.Text = DataReader.GetValue(3).ToString();
                        TopicSummaryTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(4).ToString());

                        HeadCodeTxt.Text = DataReader.GetValue(5).ToString();
                        FootCodeTxt.Text = DataReader.GetValue(6).ToString();
                    } else {
                        // The reader is closed here because Redirect ends the request, so the
                        // close after this branch would not run.
                        DataReader.Close();
                        Response.Redirect("admin_error.aspx?error=dataload");
                    }
                    DataReader.Close();
                } else {
                    Response.Redirect("admin_error.aspx?error=dataload");
                }
            } else {
                Response.Redirect("admin_error.aspx?error=dataload");
            }
        }
        #endregion

        #region FillTempDrop() 填充模板列表
        /// <summary>
        /// 填充模板列表
        /// </summary>
        private void FillTempDrop() {
            // Lists only templates of sort showtopic, newest Templateid first. Each item shows
            // TemplateName and carries FileUrl as its value, which is what gets saved as
            // TopicTemp.
            TopicTempDrop.DataSource = Data.OleDbHelper.ExecuteReader("Select TemplateName,FileUrl From aTemplate Where TemplateSort='showtopic' Order By Templateid Desc");
            TopicTempDrop.DataTextField = "TemplateName";
            TopicTempDrop.DataValueField = "FileUrl";
            TopicTempDrop.DataBind();
            ((IDataReader)TopicTempDrop.DataSource).Close();
            // Tree glyphs mark the items: every item but the last gets ├ and the last gets └, so
            // A, B, C become ├A, ├B, └C. The placeholder is inserted afterwards, so it gets no
            // glyph and keeps an empty value.
            for (int i = 0; i < TopicTempDrop.Items.Count; i++) {
                if (i == TopicTempDrop.Items.Count - 1) {
                    TopicTempDrop.Items[i].Text = "└" + TopicTempDrop.Items[i].Text;
                } else {
                    TopicTempDrop.Items[i].Text = "├" + TopicTempDrop.Items[i].Text;
                }
            }
            TopicTempDrop.Items.Insert(0, new ListItem("选择模板", ""));
        }
        #endregion

        protected void Page_Load(object sender, System.EventArgs e) {
            // The check runs on every request. On postback, list contents and selections come back
            // from view state, because DataLoad runs only on the first load.
            if (AdminCheck.Check(this, "Class")) {
                if (!Page.IsPostBack) {
                    DataLoad();
                }
            } else {
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }

        protected void TopicEditBtn_Click(object sender, System.EventArgs e) {
            // When validation fails nothing is saved, but the redirect below still runs.
            if (Page.IsValid) {
                // Each optional value starts as the unquoted SQL keyword null and is wrapped in
                // quotes only when non-empty, so a cleared field stores NULL rather than an empty
                // string.
                string InSkinDrop = "null";
                string InTopicTempDrop = "null";
                string InTopicPicTxt = "null";
                string InTopicSummaryTxt = "null";
                string InHeadCodeTxt = "null";
                string InFootCodeTxt = "null";

                // The required topic text is always quoted. Each value goes through its TextFormat
                // helper before being placed between quotes: InStrUrl for URLs and list values,
                // and InMultiLine with 255 for the summary.
                string InTopicTxt = Function.TextFormat.InString(TopicTxt.Text);
                InTopicPicTxt = TopicPicTxt.Text != "" ? "'" + Function.TextFormat.InStrUrl(TopicPicTxt.Text) + "'" : InTopicPicTxt;
                InSkinDrop = SkinDrop.SelectedValue != "" ? "'" + Function.TextFormat.InStrUrl(SkinDrop.SelectedValue) + "'" : InSkinDrop;
                InTopicTempDrop = TopicTempDrop.SelectedValue != "" ? "'" + Function.TextFormat.InStrUrl(TopicTempDrop.SelectedValue) + "'" : InTopicTempDrop;
                InTopicSummaryTxt = TopicSummaryTxt.Text != "" ? "'" + Function.TextFormat.InMultiLine(TopicSummaryTxt.Text, 255) + "'" : InTopicSummaryTxt;
                // Editor fields use the FreeTextBox InDataBaseText property rather than Text.
                InHeadCodeTxt = HeadCodeTxt.Text != "" ? "'" + HeadCodeTxt.InDataBaseText + "'" : InHeadCodeTxt;
                InFootCodeTxt = FootCodeTxt.Text != "" ? "'" + FootCodeTxt.InDataBaseText + "'" : InFootCodeTxt;
                // The id is read again from the query string of the postback URL, and
                // Convert.ToInt32 keeps it numeric in the statement.
                Data.OleDbHelper.ExecuteNonQuery("Update aTopic Set Topic='" + InTopicTxt + "',TopicStyle=" + InSkinDrop + ",TopicTemp=" + InTopicTempDrop + ",TopicPic=" + InTopicPicTxt + ",TopicSummary=" + InTopicSummaryTxt + ",HeadCode=" + InHeadCodeTxt + ",FootCode=" + InFootCodeTxt + " Where Topicid=" + Convert.ToInt32(Request.QueryString["id"]) + "");
                // Adds a Logs row that records the edit under the name from the MemberName cookie.
                Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改新闻专题')");
            }
            Response.Redirect("admin_topic.aspx");
        }

        #region FillSkinDrop() 填充皮肤列表
        /// <summary>
        /// 填充皮肤列表
        /// </summary>
        private void FillSkinDrop() {
            // Lists skins newest Skinid first. Each item shows SkinName and carries StyleUrl as
            // its value, which is saved as TopicStyle.
            SkinDrop.DataSource = Data.OleDbHelper.ExecuteReader("Select SkinName,StyleUrl From Skin Order By Skinid Desc");
            SkinDrop.DataTextField = "SkinName";
            SkinDrop.DataValueField = "StyleUrl";
            SkinDrop.DataBind();
            ((IDataReader)SkinDrop.DataSource).Close();
            // Uses the same glyph scheme as FillTempDrop, after the reader has been closed once
            // DataBind has consumed it.
            for (int i = 0; i < SkinDrop.Items.Count; i++) {
                if (i == SkinDrop.Items.Count - 1) {
                    SkinDrop.Items[i].Text = "└" + SkinDrop.Items[i].Text;
                } else {
                    SkinDrop.Items[i].Text = "├" + SkinDrop.Items[i].Text;
                }
            }
            SkinDrop.Items.Insert(0, new ListItem("选择皮肤", ""));
        }
        #endregion
    }
}
