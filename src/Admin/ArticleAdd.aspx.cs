/*
 * Lets an administrator with article rights compose a news article, possibly split into several
 * pages, and insert it into the Article table. While pages are being edited, the whole draft lives
 * in one Article_temp row keyed by the member name from the MemberName cookie. The draft is stored
 * as pages joined by "<page>", each page a title and a body joined by "<caption>". The page
 * drop-down holds only positional labels, and ViewState["Page"] records which page the title and
 * body boxes currently hold. Adding, deleting and switching pages each read the draft, splice the
 * edited page back in and write it back; the add button does the same splice before the final
 * insert, then bumps the member's AddNum and writes a log row.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using FreeTextBoxControls;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    public class ArticleAdd : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        protected DropDownList aClassDrop;
        protected RegularExpressionValidator aClassValRE;
        protected Button ArticleAddBtn;
        protected HtmlForm ArticleForm;
        protected TextBox AuthorEmailTxt;
        protected TextBox AuthorTxt;
        protected HtmlHead Head1;
        protected CheckBox HeadLineChk;
        protected CheckBox HighLightChk;
        protected CheckBox ImgNewsChk;
        protected CheckBox IndexTopChk;
        protected CheckBox MemberNewsChk;
        protected TextBox NkeyTxt;
        protected RegularExpressionValidator NkeyValRE;
        protected Button PageAdd;
        protected FreeTextBox PageContent;
        protected RequiredFieldValidator PageContentValR;
        protected Button PageDel;
        protected DropDownList PageDrop;
        protected TextBox PageTxt;
        protected RequiredFieldValidator PageValR;
        protected CheckBox PassedChk;
        protected CheckBox ReMarkChk;
        protected CheckBox SortTopChk;
        protected TextBox SourceTxt;
        protected TextBox SourceUrlTxt;
        protected TextBox SummaryTxt;
        protected RequiredFieldValidator SummaryValR;
        protected TextBox TitleImgTxt;
        protected TextBox TitleTxt;
        protected RequiredFieldValidator TitleValR;
        protected DropDownList TopicDrop;
        protected CheckBox VipNewsChk;

        /// <summary>
        /// Per-request scratch shared by the handlers: MemberName holds the cookie name already
        /// wrapped in single quotes for splicing into SQL, and Content holds the draft or article
        /// text being built.
        /// </summary>
        private string MemberName;
        private string Content;
        private System.Data.IDataReader DataReader;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The rights check runs on every request, postbacks included, so no handler runs for a
            // user who fails it; controls are configured only on the first GET because settings
            // made in Load persist in view state afterwards.
            if (!AdminCheck.Check(this, "Article"))
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
            else
            {
                Header.Title = ApplicationInfo.ApplicationName + " - 添加新闻";
                HeaderTextInfo.Initialization();
                HeaderTextInfo.GetAdminHeader(this, null);

                if (!IsPostBack)
                {
                    DataLoad();
                }
            }
        }

        //数据加载
        private void DataLoad()
        {
            PageContent.ConvertMedia = true;

            PageContent.AutoConfigure = AutoConfigure.Minimal;
            PageDrop.AutoPostBack = true;
            // Runs the client validators when the page changes and only alerts on failure; the
            // server handler puts the selection back when either box is empty.
            PageDrop.Attributes["onchange"] = "if (!Page_ClientValidate()) alert('" + "请输入分页标题及内容。" + "');";
            // Keeps VIP implying members-only: ticking VIP also ticks the member box, and
            // unticking the member box clears VIP; the server repeats this by storing VipNews only
            // when both are checked.
            VipNewsChk.Attributes["onclick"] = "if (this.checked) MemberNewsChk.checked = this.checked";
            MemberNewsChk.Attributes["onclick"] = "if (!this.checked) VipNewsChk.checked = false";
            PageDel.CausesValidation = false;
            // Disables the delete button on the client when only one page remains; the server
            // handler also ignores the click in that case.
            PageDel.OnClientClick = "if (PageDrop.options.length == 1) this.disabled = true;";
            // The first valid click swaps the caption to the wait text and submits; a click while
            // the caption already shows the wait text disables the button instead, so a slow post
            // is not sent twice.
            ArticleAddBtn.OnClientClick =
                "if (this.value == '" + "请稍候……" + "') this.disabled = true; " +
                "else if (Page_ClientValidate()) this.value = '" + "请稍候……" + "';";

            aClassValRE.ControlToValidate = "aClassDrop";
            // Validators match the whole value, so only a positive class id passes.
            aClassValRE.ValidationExpression = "[1-9]\\d*";
            TitleValR.ControlToValidate = "TitleTxt";
            PageValR.ControlToValidate = "PageTxt";
            PageContentValR.ControlToValidate = "PageContent";
            SummaryValR.ControlToValidate = "SummaryTxt";
            NkeyValRE.ControlToValidate = "NkeyTxt";
            // Requires a non-digit first character followed by at least one more character: "a1"
            // passes, while "1a" and a one-letter key fail; an empty box is not checked by this
            // validator type.
            NkeyValRE.ValidationExpression = "[\\D].+";

            TopicDrop.DataSource = OleDbHelper.ExecuteReader("Select Topicid,Topic From aTopic Order By Topicid Desc");
            TopicDrop.DataTextField = "Topic";
            TopicDrop.DataValueField = "Topicid";
            TopicDrop.DataBind();
            ((IDataReader)TopicDrop.DataSource).Close();

            // Adds tree glyphs: the last topic gets "└" and every other topic "├", so topics A, B,
            // C in descending id order show as ├A, ├B, └C.
            for (int i = 0; i < TopicDrop.Items.Count; i++)
            {
                if (i == TopicDrop.Items.Count - 1)
                    TopicDrop.Items[i].Text = "└" + TopicDrop.Items[i].Text;
                else
                    TopicDrop.Items[i].Text = "├" + TopicDrop.Items[i].Text;
            }
            // The placeholder is inserted after the glyph loop so it gets no prefix; its value "0"
            // is what the add handler turns into Topicid 0.
            TopicDrop.Items.Insert(0, "");
            TopicDrop.Items[0].Text = "选择专题";
            TopicDrop.Items[0].Value = "0";

            ListItem L_Item;
            for (int i = 0; i < NavigateTree.InfinityTree.Rows.Count; i++)
            {
                // Each tree row becomes an item with its StrTree text; a row whose CanAdd is false
                // gets value "0", which aClassValRE rejects, so that class appears in the list but
                // cannot be submitted.
                L_Item = new ListItem(NavigateTree.InfinityTree.Rows[i]["StrTree"].ToString(),
                    (Convert.ToBoolean(NavigateTree.InfinityTree.Rows[i]["CanAdd"]) ? NavigateTree.InfinityTree.Rows[i]["Classid"].ToString() : "0"));
                aClassDrop.Items.Add(L_Item);
            }

            // On first load the boxes hold page 0.
            ViewState["Page"] = 0;
        }

        //添加新闻
        protected void ArticleAddBtn_Click(object sender, EventArgs e)
        {
            if ((Page.IsValid == true))
            {
                int Classid = Convert.ToInt32(aClassDrop.SelectedValue);
                // Every text value is either wrapped in single quotes or replaced by the bare word
                // null, so each can be concatenated straight into the Insert statement.
                string Title = "'" + TextFormat.InString(TitleTxt.Text) + "'";
                string aContent = TextFormat.InString(PageTxt.Text);
                string Summary = "'" + TextFormat.InMultiLine(SummaryTxt.Text, 255) + "'";
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                string Nkey = (NkeyTxt.Text != "") ? "'" + TextFormat.InString(NkeyTxt.Text) + "'" : "null";
                string TitleImg = (TitleImgTxt.Text != "") ? "'" + TextFormat.InString(TitleImgTxt.Text) + "'" : "null";
                // Index 0 is the placeholder item, stored as topic 0.
                int Topicid = (TopicDrop.SelectedIndex != 0) ? Convert.ToInt32(TopicDrop.SelectedValue) : 0;
                string Source = (SourceTxt.Text != "") ? "'" + TextFormat.InString(SourceTxt.Text) + "'" : "null";
                string SourceUrl = (SourceUrlTxt.Text != "") ? "'" + TextFormat.InStrUrl(SourceUrlTxt.Text) + "'" : "null";
                string Author = (AuthorTxt.Text != "") ? "'" + TextFormat.InString(AuthorTxt.Text) + "'" : "null";
                string AuthorEmail = (AuthorEmailTxt.Text != "") ? "'" + TextFormat.InStrUrl(AuthorEmailTxt.Text) + "'" : "null";

                // With a single page the boxes hold the whole article, so the stored draft is not
                // read.
                if (PageDrop.Items.Count == 1)
                {
                    Content = "'" + aContent + "<caption>" + PageContent.InDataBaseText + "'";
                }
                else
                {
                    // Rebuilds the page list from the stored draft, putting the boxes' text in
                    // place of the selected page; stored pages come back raw, so their single
                    // quotes are doubled to fit inside the quoted SQL literal. Example with three
                    // pages and index 1 selected: i=0 takes stored page 0, i=1 appends "<page>"
                    // plus the boxes' text, i=2 appends "<page>" plus stored page 2. Only pages
                    // other than the selected one are read from the split, so the selected page
                    // need not be stored yet.
                    DataReader = OleDbHelper.ExecuteReader("Select Content From Article_temp Where MemberName=" + MemberName);
                    if (DataReader.Read())
                    {
                        Content = DataReader.GetString(0);
                        DataReader.Close();
                        string[] PageSplit = System.Text.RegularExpressions.Regex.Split(Content, "<page>");
                        // When the first page is selected, the result starts from the boxes' text
                        // and the loop leaves index 0 alone.
                        if (PageDrop.SelectedIndex == 0)
                        {
                            Content = aContent + "<caption>" + PageContent.InDataBaseText;
                        }
                        for (int i = 0; i < PageDrop.Items.Count; i++)
                        {
                            if (i == 0 && PageDrop.SelectedIndex > 0)
                            {
                                Content = PageSplit[i].Replace("'", "''");
                            }
                            else if (i == PageDrop.SelectedIndex && i > 0)
                            {
                                string[] Parts = new string[] { Content, "<page>", aContent, "<caption>", PageContent.InDataBaseText, };
                                Content = string.Concat(Parts);
                            }
                            else if (i > 0 && i != PageDrop.SelectedIndex)
                            {

                                Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                            }
                        }
                        Content = "'" + Content + "'";
                    }
                }

                //StringBuilder 实例化
                StringBuilder sqlstr = new StringBuilder();
                // Check box states are concatenated through bool.ToString, so the statement text
                // carries True or False for each flag.
                sqlstr.Append
                    ("Insert Into Article (Classid,Title,Content,Summary,Nkey,IndexTop,HeadLine,HighLight,Passed,SortTop,ImgNews,TitleImg,Topicid,AddUserName,Source,SourceUrl,Author,AuthorEmail,ReMark,VipNews,MemberNews) Values");
                sqlstr.Append
                    ("(" + Classid + "," + Title + "," + Content + "," + Summary + "," + Nkey + "," + IndexTopChk.Checked + "," + HeadLineChk.Checked + ","
                    + HighLightChk.Checked + "," + PassedChk.Checked + "," + SortTopChk.Checked + "," + ImgNewsChk.Checked + "," + TitleImg);
                // VipNews is stored as true only when the members-only box is also ticked,
                // matching the client script.
                sqlstr.Append
                    ("," + Topicid + "," + MemberName + "," + Source + "," + SourceUrl + "," + Author + "," + AuthorEmail + "," + ReMarkChk.Checked + ","
                    + (VipNewsChk.Checked && MemberNewsChk.Checked) + "," + MemberNewsChk.Checked + ")");

                // Three separate statements run in order: insert the article, increment the
                // member's AddNum, write the log row; the Article_temp draft stays, and the next
                // single-page PageAdd overwrites it.
                OleDbHelper.ExecuteNonQuery(sqlstr.ToString());
                OleDbHelper.ExecuteNonQuery("Update Member Set AddNum=AddNum+1 Where MemberName=" + MemberName);
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','添加新闻')");

                Response.Redirect("admin_article.aspx");
            }
        }

        //增加分页
        protected void PageAdd_Click(object sender, EventArgs e)
        {
            if ((Page.IsValid == true))
            {
                // Saves the page in the boxes into the draft, then adds a blank page after it and
                // moves the boxes to that page.
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                // On a single page the draft becomes that first page alone; an existing row from
                // an earlier draft is updated rather than a second row being inserted.
                if (PageDrop.Items.Count == 1)
                {
                    Content = "'" + TextFormat.InString(PageTxt.Text) + "<caption>" + PageContent.InDataBaseText + "'";
                    DataReader = OleDbHelper.ExecuteReader("Select MemberName From Article_temp Where MemberName=" + MemberName);
                    bool has = DataReader.Read();
                    DataReader.Close();
                    if (has)
                        OleDbHelper.ExecuteNonQuery("Update Article_temp Set Content=" + Content + " Where MemberName=" + MemberName);
                    else
                        OleDbHelper.ExecuteNonQuery("Insert Into Article_temp (Content,MemberName) Values(" + Content + "," + MemberName + ")");
                }
                else
                {
                    // Same splice as the add button, except that the edited page is followed by
                    // "<page><caption>", an empty page with blank title and body, so the new page
                    // sits directly after the one being edited. Example: pages A, B, C with B
                    // (index 1) in the boxes give A<page>B'<page><caption><page>C; the labels grow
                    // at the end and the selection moves from 1 to 2, the new empty slot, since
                    // the labels are only positional.
                    DataReader = OleDbHelper.ExecuteReader("Select Content From Article_temp Where MemberName=" + MemberName);
                    if (DataReader.Read())
                    {
                        Content = DataReader.GetString(0);
                        DataReader.Close();
                        string[] PageSplit = System.Text.RegularExpressions.Regex.Split(Content, "<page>");
                        //此处判断是否为第一页
                        if (Convert.ToInt32(ViewState["Page"]) == 0)
                        {
                            Content = TextFormat.InString(PageTxt.Text) + "<caption>" + PageContent.InDataBaseText + "<page><caption>";
                        }
                            for (int i = 0; i < PageDrop.Items.Count; i++)
                            {
                                if (i == 0 && Convert.ToInt32(ViewState["Page"]) > 0)
                                {
                                    Content = PageSplit[i].Replace("'", "''");
                                }
                                else if (i == Convert.ToInt32(ViewState["Page"]) && i > 0)
                                {
                                    string[] Parts = new string[] { Content, "<page>", TextFormat.InString(PageTxt.Text), "<caption>", PageContent.InDataBaseText, "<page><caption>", };
                                    Content = string.Concat(Parts);
                                }
                                else if (i != Convert.ToInt32(ViewState["Page"]) && i > 0)
                                {
                                    Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                                }
                            }
                            Content = "'" + Content + "'";
                            OleDbHelper.ExecuteNonQuery("Update Article_temp Set Content=" + Content + " Where MemberName=" + MemberName);
                    }
                }
                // The new label is numbered from the count before the add, so two items give a
                // third label; the selection then steps to the page right after the saved one, and
                // ViewState records it as the page now in the cleared boxes.
                PageDrop.Items.Add("第" + (PageDrop.Items.Count + 1) + "页");
                PageDrop.SelectedIndex += 1;
                ViewState["Page"] = PageDrop.SelectedIndex;
                PageTxt.Text = "";
                PageContent.Text = "";
            }
        }

        //删除分页
        protected void PageDel_Click(object sender, EventArgs e)
        {
            // Runs without validation, so the boxes may be blank; their edits are not saved, and
            // the page removed is the selected one as it stands in the draft.
            if (PageDrop.Items.Count > 1)
            {
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                DataReader = OleDbHelper.ExecuteReader("Select Content From Article_temp Where MemberName=" + MemberName);
                if (DataReader.Read())
                {
                    Content = DataReader.GetString(0);
                    DataReader.Close();
                    string[] PageSplit = System.Text.RegularExpressions.Regex.Split(Content, "<page>");
                    string tmpContent = "";
                    for (int i = 0; i < PageDrop.Items.Count; i++)
                    {
                        // The first kept page starts the result: index 1 when page 0 is deleted,
                        // otherwise index 0, and every later index except the selected one is
                        // appended. Example: deleting index 1 of three pages takes page 0 at i=0,
                        // skips i=1 and appends page 2 at i=2.
                        if (i == (PageDrop.SelectedIndex == 0 ? 1 : 0))
                        {
                            Content = PageSplit[i].Replace("'", "''");
                        }
                        else if (i != PageDrop.SelectedIndex && i > 0)
                        {
                            Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                        }
                    }
                    Content = "'" + Content + "'";
                    OleDbHelper.ExecuteNonQuery("Update Article_temp Set Content=" + Content + " Where MemberName=" + MemberName);
                    // The boxes then show a neighbour from the old split: deleting page 0 shows
                    // old page 1, which is now page 0, so the selection stays put; deleting any
                    // other page shows the page before it and moves the selection back by one.
                    if (PageDrop.SelectedIndex == 0)
                    {
                        tmpContent = PageSplit[PageDrop.SelectedIndex + 1];
                    }
                    else
                    {
                        tmpContent = PageSplit[PageDrop.SelectedIndex - 1];
                        PageDrop.SelectedIndex -= 1;
                    }
                    // A stored page is "title<caption>body"; the title goes back through OutString
                    // and the body is given to the editor as stored.
                    string[] PageSplits = System.Text.RegularExpressions.Regex.Split(tmpContent, "<caption>");
                    PageTxt.Text = TextFormat.OutString(PageSplits[0]);
                    PageContent.Text = PageSplits[1];
                }
                // Because labels are positional, removing the last one renumbers correctly
                // whichever page was deleted.
                PageDrop.Items.RemoveAt(PageDrop.Items.Count - 1);
                ViewState["Page"] = PageDrop.SelectedIndex;
            }
        }

        //切换分页
        protected void PageDrop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching is allowed only when both boxes hold text; otherwise the selection is put
            // back to the page in ViewState, so the boxes and the selection stay in step.
            if (PageTxt.Text != "" && PageContent.Text != "")
            {
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                DataReader = OleDbHelper.ExecuteReader("Select Content From Article_temp Where MemberName=" + MemberName);
                if (DataReader.Read())
                {
                    Content = DataReader.GetString(0);
                    DataReader.Close();
                    string[] PageSplit = System.Text.RegularExpressions.Regex.Split(Content, "<page>");
                    // The target page is split from the draft as it was read; the save below
                    // changes only the slot of the current page, a different index, so the
                    // target's stored text is still current.
                    string[] PageSplits = PageSplit[PageDrop.SelectedIndex].Split(new string[] { "<caption>" }, StringSplitOptions.None);
                    // Saves the boxes into the slot that ViewState records, using the same splice
                    // as the add button, then loads the target into the boxes and records it as
                    // the current page.
                    if (Convert.ToInt32(ViewState["Page"]) == 0)
                    {
                        Content = TextFormat.InString(PageTxt.Text) + "<caption>" + PageContent.InDataBaseText;
                    }
                    for (int i = 0; i < PageDrop.Items.Count; i++)
                    {
                        if (i == 0 && Convert.ToInt32(ViewState["Page"]) > 0)
                        {
                            Content = PageSplit[i].Replace("'", "''");
                        }
                        else if (i == Convert.ToInt32(ViewState["Page"]) && i > 0)
                        {
                            string[] Parts = new string[] { Content, "<page>", TextFormat.InString(PageTxt.Text), "<caption>", PageContent.InDataBaseText, };
                            Content = string.Concat(Parts);
                        }
                        else if (i > 0 && i != Convert.ToInt32(ViewState["Page"]))
                        {
                            Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                        }
                    }
                    Content = "'" + Content + "'";
                    OleDbHelper.ExecuteNonQuery("Update Article_temp Set Content=" + Content + " Where MemberName=" + MemberName);
                    PageTxt.Text = TextFormat.OutString(PageSplits[0]);
                    PageContent.Text = PageSplits[1];
                }
                ViewState["Page"] = PageDrop.SelectedIndex;
            }
            else
                PageDrop.SelectedIndex = Convert.ToInt32(ViewState["Page"]);
        }
    }
}
