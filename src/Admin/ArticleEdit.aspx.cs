/*
 * Edits an existing article whose body is stored as pages joined by "<page>", each page being a
 * caption, "<caption>", then the page text. On first load the whole body is copied into an
 * Article_temp row keyed by the member name from the cookie, and only one page at a time is shown
 * in the PageTxt/PageContent editor. The add, delete and page-switch handlers rebuild that temp
 * body from its split pages plus the editor, write it back, and keep ViewState["Page"] equal to
 * the index of the page now in the editor. The save button merges the editor page one last time
 * and writes the finished body and all other fields to the Article row.
 */
using System;
using System.Data.OleDb;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using DaldeZo.Data;
using DaldeZo.Function;


namespace DaldeZo.Admin
{
    public partial class ArticleEdit : System.Web.UI.Page
    {
        /// <summary>
        /// Working buffer for the article body, rebuilt in each handler; once wrapped in single
        /// quotes it is ready to drop straight into SQL text.
        /// </summary>
        private string Content;
        /// <summary>
        /// Shared reader for one query at a time; each handler closes it before issuing the next
        /// command.
        /// </summary>
        private OleDbDataReader DataReader;
        /// <summary>
        /// Member name from the cookie, already wrapped in quotes for use as a SQL literal; it is
        /// the key of the Article_temp row.
        /// </summary>
        private string MemberName;

        #region Event

        /// <summary>
        /// Saves the article: merges the page in the editor with the pages kept in Article_temp,
        /// then updates every edited column of Article, writes a log row and returns to the article
        /// list.
        /// </summary>
        protected void ArticleBtn_Click(object sender, System.EventArgs e)
        {
            if (Page.IsValid)
            {
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                int Classid = Convert.ToInt32(aClassDrop.SelectedValue);
                string Title = "'" + TextFormat.InString(TitleTxt.Text) + "'";
                string Summary = "'" + TextFormat.InMultiLine(SummaryTxt.Text, 255) + "'";
                // Optional text fields become the bare SQL word null when left empty, so the
                // column is cleared rather than set to an empty string.
                string Nkey = ((NkeyTxt.Text != "")
                                   ? "'" + TextFormat.InString(NkeyTxt.Text) + "'"
                                   : "null");
                string TitleImg = ((TitleImgTxt.Text != "")
                                       ? "'" + TextFormat.InString(TitleImgTxt.Text) + "'"
                                       : "null");
                // Index 0 is the "choose topic" placeholder added in DataLoad, so no topic is
                // stored as 0.
                int Topicid = ((TopicDrop.SelectedIndex != 0)
                                   ? Convert.ToInt32(TopicDrop.SelectedValue)
                                   : 0);
                string Source = ((SourceTxt.Text != "")
                                     ? "'" + TextFormat.InString(SourceTxt.Text) + "'"
                                     : "null");
                string SourceUrl = ((SourceUrlTxt.Text != "")
                                        ? "'" + TextFormat.InStrUrl(SourceUrlTxt.Text) + "'"
                                        : "null");
                string Author = ((AuthorTxt.Text != "")
                                     ? "'" + TextFormat.InString(AuthorTxt.Text) + "'"
                                     : "null");
                string AuthorEmail = ((AuthorEmailTxt.Text != "")
                                          ? "'" + TextFormat.InStrUrl(AuthorEmailTxt.Text) + "'"
                                          : "null");
                // With only one page the editor holds the whole body, so Article_temp is not read.
                if (PageDrop.Items.Count == 1)
                {
                    string[] Parts = {
                                         "'", TextFormat.InString(PageTxt.Text), "<caption>", PageContent.
                                                                                                  InDataBaseText,
                                         "'"
                                     };
                    Content = String.Concat(Parts);
                }
                else
                {
                    // With several pages the other pages come from the temp copy; if no temp row
                    // is found, Content is not set by this branch.
                    DataReader =
                        OleDbHelper.
                            ExecuteReader
                            ("Select Content From Article_temp Where MemberName=" +
                             MemberName);
                    if (DataReader.Read())
                    {
                        Content = DataReader.GetString(0);
                        DataReader.Close();
                        string[] PageSplit = Regex.Split(Content, "<page>");
                        // When the first page is being edited, the editor text starts the body and
                        // the loop below only appends pages 1 and on.
                        if (PageDrop.SelectedIndex == 0)
                        {
                            Content = TextFormat.InString(PageTxt.Text) + "<caption>" + PageContent.
                                                                                            InDataBaseText;
                        }
                        // Rebuilds the body in page order, taking the editor for the selected page
                        // and the stored text for the rest; e.g. 3 pages with page 1 selected
                        // gives stored 0, "<page>" editor, "<page>" stored 2. Stored pages get
                        // single quotes doubled for the SQL literal.
                        for (int i = 0; i < PageDrop.Items.Count; i++)
                        {
                            if (i == 0 && PageDrop.SelectedIndex != 0)
                            {
                                Content = PageSplit[i].Replace("'", "''");
                            }
                            else if (i == PageDrop.SelectedIndex && i != 0)
                            {
                                string[]
                                    Parts =
                                        {
                                            Content, "<page>", TextFormat.InString(PageTxt.Text), "<caption>"
                                            , PageContent.InDataBaseText
                                        };
                                Content = String.Concat(Parts);
                            }
                            else if (i > 0 && i != PageDrop.SelectedIndex)
                            {
                                Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                            }
                        }

                        // Single quotes turn the body into a SQL string literal, matching the
                        // single-page branch.
                        Content = "'" + Content + "'";
                    }
                }

                StringBuilder sqlstr = new StringBuilder();

                // Checkbox values are concatenated as True/False. VipNews is stored only together
                // with MemberNews, the same rule the client script in DataLoad enforces.
                sqlstr.Append("Update Article Set Classid=" + Classid + ",Title=" + Title + ",Content=" +
                              Content + ",Summary=" + Summary + ",Nkey=" + Nkey
                              + ",IndexTop=" + IndexTopChk.Checked + ",HeadLine=" + HeadLineChk.Checked +
                              ",HighLight=" + HighLightChk.Checked + ",Passed=" + PassedChk.Checked
                              + ",SortTop=" + SortTopChk.Checked + ",ImgNews=" + ImgNewsChk.Checked + ",TitleImg=" + TitleImg +
                              ",Topicid=" + Topicid + ",Source=" + Source + ",SourceUrl=" + SourceUrl
                              + ",Author=" + Author + ",AuthorEmail=" + AuthorEmail + ",ReMark=" + ReMarkChk.Checked + ",VipNews=" + (VipNewsChk.Checked && MemberNewsChk.Checked) + ",MemberNews=" + MemberNewsChk.Checked + " Where Articleid=" +
                              Convert.ToInt32(Request.QueryString["id"]));
                OleDbHelper.ExecuteNonQuery(sqlstr.ToString());
                // Records the edit in Logs under the member name from the cookie.
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改新闻')");
                Response.Redirect("admin_article.aspx");
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Prepares the edit form on the first request: wires client scripts and validators, fills
        /// the class and topic lists, loads the article by id into the controls, and seeds
        /// Article_temp with its full body.
        /// </summary>
        private void DataLoad()
        {
            // A missing or non-positive id in the query string sends the user to the error page
            // instead.
            if (Convert.ToInt32(Request.QueryString["id"]) > 0)
            {
                PageContent.ConvertMedia = true;
                PageContent.AutoConfigure = FreeTextBoxControls.AutoConfigure.Alternate;
                PageDrop.AutoPostBack = true;
                // Changing page posts back, but only after the validators pass; otherwise an alert
                // asks for a page caption and text.
                PageDrop.Attributes["onchange"] = "if (!Page_ClientValidate()) alert('请输入分页标题及内容。');";
                // Checking VipNews also checks MemberNews, and unchecking MemberNews clears
                // VipNews, so VIP implies member-only.
                VipNewsChk.Attributes[
                    "onclick"] = "if (this.checked) MemberNewsChk.checked = this.checked";
                MemberNewsChk.Attributes[
                    "onclick"] = "if (!this.checked) VipNewsChk.checked = false";
                PageDel.CausesValidation = false;
                PageDel.OnClientClick = "if (PageDrop.options.length == 1) this.disabled = true;";
                // The first valid click changes the caption to a wait message; a second click
                // while it shows that message disables the button, blocking a double submit.
                ArticleBtn.OnClientClick =
                    "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                aClassValRE.ControlToValidate = "aClassDrop";
                // Classes that do not allow adding get the value "0" below, and this pattern
                // rejects it, so only addable classes can be saved.
                aClassValRE.ValidationExpression = @"[1-9]\d*";
                TitleValR.ControlToValidate = "TitleTxt";
                PageValR.ControlToValidate = "PageTxt";
                PageContentValR.ControlToValidate = "PageContent";
                SummaryValR.ControlToValidate = "SummaryTxt";
                NkeyValRE.ControlToValidate = "NkeyTxt";
                // Requires a keyword of at least two characters whose first character is not a
                // digit.
                NkeyValRE.ValidationExpression = "[" + @"\D" + "].+";
                // Fills the class list from the cached tree rows, using the indented tree text as
                // the label.
                for (int i = 0; i < NavigateTree.InfinityTree.Rows.Count; i++)
                {
                    ListItem item =
                        new ListItem(NavigateTree.InfinityTree.Rows[i]["StrTree"].ToString(),
                                     (Convert.ToBoolean(NavigateTree.InfinityTree.Rows[i]["CanAdd"])
                                          ? NavigateTree.InfinityTree.Rows[i]["Classid"].ToString()
                                          : "0"));
                    aClassDrop.Items.Add(item);
                }
                TopicDrop.DataSource =
                    OleDbHelper.ExecuteReader("Select Topicid,Topic From aTopic Order By Topicid Desc");
                TopicDrop.DataTextField = "Topic";
                TopicDrop.DataValueField = "Topicid";
                TopicDrop.DataBind();
                ((OleDbDataReader)TopicDrop.DataSource).Close();
                // Marks the last topic with a closing branch glyph and the others with a middle
                // one, so the list reads as a tree.
                for (int i = 0; i < TopicDrop.Items.Count; i++)
                {
                    if (i == TopicDrop.Items.Count - 1)
                    {
                        TopicDrop.Items[i].Text = "└" + TopicDrop.Items[i].Text;
                    }
                    else
                    {
                        TopicDrop.Items[i].Text = "├" + TopicDrop.Items[i].Text;
                    }
                }
                // Placeholder at index 0 with value "0", which ArticleBtn_Click treats as no
                // topic.
                TopicDrop.Items.Insert(0, "");
                TopicDrop.Items[0].Text = "选择专题";
                TopicDrop.Items[0].Value = "0";
                // Columns are read by ordinal below, so the code depends on the column order of
                // Article.
                DataReader =
                    OleDbHelper.
                        ExecuteReader("Select * From Article Where Articleid=" +
                                      Convert.ToInt32(Request.QueryString["id"]));
                if (DataReader.Read())
                {
                    // Selects the class whose value equals the stored Classid; if the stored class
                    // was given "0", no item matches.
                    for (int i = 0; i < aClassDrop.Items.Count; i++)
                    {
                        if (Convert.ToInt32(aClassDrop.Items[i].Value) == Convert.ToInt32(DataReader.GetValue(1)))
                        {
                            aClassDrop.SelectedIndex = i;
                        }
                    }
                    TitleTxt.Text = TextFormat.OutString(DataReader.GetString(2));
                    Content = DataReader.GetString(3);
                    SummaryTxt.Text = TextFormat.OutString(DataReader.GetString(4));
                    NkeyTxt.Text = TextFormat.OutString(DataReader.GetValue(5).ToString());
                    IndexTopChk.Checked = DataReader.GetBoolean(6);
                    HeadLineChk.Checked = DataReader.GetBoolean(7);
                    HighLightChk.Checked = DataReader.GetBoolean(8);
                    PassedChk.Checked = DataReader.GetBoolean(9);
                    SortTopChk.Checked = DataReader.GetBoolean(10);
                    // Ordinals 11, 12, 16 and 17 are not shown in the form.
                    ImgNewsChk.Checked = DataReader.GetBoolean(13);
                    TitleImgTxt.Text = DataReader.GetValue(14).ToString();
                    for (int i = 0; i < TopicDrop.Items.Count; i++)
                    {
                        if (Convert.ToInt32(TopicDrop.Items[i].Value) == Convert.ToInt32(DataReader.GetValue(15)))
                        {
                            TopicDrop.SelectedIndex = i;
                        }
                    }
                    SourceTxt.Text = TextFormat.OutString(DataReader.GetValue(18).ToString());
                    SourceUrlTxt.Text = DataReader.GetValue(19).ToString();
                    AuthorTxt.Text = TextFormat.OutString(DataReader.GetValue(20).ToString());
                    AuthorEmailTxt.Text = DataReader.GetValue(21).ToString();
                    ReMarkChk.Checked = DataReader.GetBoolean(22);
                    VipNewsChk.Checked = DataReader.GetBoolean(23);
                    MemberNewsChk.Checked = DataReader.GetBoolean(24);
                    /*先关闭该DataReader，以在下面DataReadrended中使用*/
                    DataReader.Close();
                    // Splits the body into pages; the first page goes to the editor and the rest
                    // stay in the temp row.
                    string[] PageData = Regex.Split(Content, "<page>");
                    string FirstPageData = PageData[0];
                    string[] FirstSplit = Regex.Split(FirstPageData, "<caption>");
                    PageTxt.Text = TextFormat.OutString(FirstSplit[0]);
                    // Assumes the first page contains "<caption>"; without it there is no second
                    // element to read.
                    PageContent.Text = FirstSplit[1];
                    // Adds one list item per page after the first, labelled with its page number,
                    // so the list has one item per page.
                    for (int i = 2; i <= PageData.Length; i++)
                    {
                        PageDrop.Items.Add("第" + i + "页");
                    }
                    // Doubles single quotes and wraps the body as a SQL literal for the temp copy.
                    Content = "'" + Content.Replace("'", "''") + "'";
                    MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                    DataReader =
                        OleDbHelper.
                            ExecuteReader("Select MemberName From Article_temp Where MemberName=" + MemberName);
                    // Updates the member's existing temp row or inserts one, so each member keeps
                    // a single working copy.
                    bool has = DataReader.Read();
                    DataReader.Close();
                    if (has)
                    {
                        OleDbHelper.
                            ExecuteNonQuery("Update Article_temp Set Content=" + Content +
                                            " Where MemberName=" + MemberName);
                    }
                    else
                    {
                        string[] Parts = {
                                             "Insert Into Article_temp (Content,MemberName) Values(", Content,
                                             ",", MemberName,
                                             ")"
                                         };
                        OleDbHelper.ExecuteNonQuery(String.Concat(Parts));
                    }
                    // The editor now shows page 0.
                    ViewState["Page"] = 0;
                }
            }
            else
            {
                Response.Redirect("admin_error.aspx?error=dataload");
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Runs the admin permission check on every request and redirects if it fails; the form is
        /// loaded only on the first request because post-backs keep control state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (AdminCheck.Check(this, "Article"))
            {
                Header.Title = ApplicationInfo.ApplicationName + " - 编辑新闻";
                HeaderTextInfo.Initialization();
                HeaderTextInfo.GetAdminHeader(this, null);
                if (!Page.IsPostBack)
                {
                    DataLoad();
                }
            }
            else
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }

        /// <summary>
        /// Inserts an empty page right after the one being edited: saves the editor page, adds
        /// "&lt;page&gt;&lt;caption&gt;" after it, then clears the editor for the new page.
        /// </summary>
        protected void PageAdd_Click(object sender, EventArgs e)
        {
            if (Page.IsValid)
            {
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                DataReader =
                    OleDbHelper.
                        ExecuteReader("Select Content From Article_temp Where MemberName=" + MemberName);
                if (DataReader.Read())
                {
                    Content = DataReader.GetString(0);
                    DataReader.Close();
                    string[] PageSplit = Regex.Split(Content, "<page>");
                    // Editing page 0: the body starts with the editor page followed by the new
                    // empty page.
                    if (Convert.ToInt32(ViewState["Page"]) == 0)
                    {
                        Content = TextFormat.InString(PageTxt.Text) + "<caption>" + PageContent.InDataBaseText +
                                  "<page><caption>";
                    }
                    // Same merge as in ArticleBtn_Click but keyed on ViewState["Page"]; e.g. 2
                    // pages, editing page 0, gives editor, empty page, stored 1.
                    for (int i = 0; i < PageDrop.Items.Count; i++)
                    {
                        if (i == 0 && Convert.ToInt32(ViewState["Page"]) != 0)
                        {
                            Content = PageSplit[i].Replace("'", "''");
                        }
                        else if (i == Convert.ToInt32(ViewState["Page"]) && i != 0)
                        {
                            string[] Parts = {
                                                 Content, "<page>", TextFormat.InString(PageTxt.Text),
                                                 "<caption>", PageContent.
                                                                  InDataBaseText, "<page><caption>"
                                             };
                            Content = String.Concat(Parts);
                        }
                        else if (i != Convert.ToInt32(ViewState["Page"]) && i > 0)
                        {
                            Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                        }
                    }
                    Content = "'" + Content + "'";
                    OleDbHelper.
                        ExecuteNonQuery("Update Article_temp Set Content=" + Content + " Where MemberName=" +
                                        MemberName);
                }
                // Page labels are positional, so one more label is added at the end while the
                // selection moves to the new page just after the current one.
                PageDrop.Items.Add("第" + (PageDrop.Items.Count + 1) + "页");
                PageDrop.SelectedIndex += 1;
                ViewState["Page"] = PageDrop.SelectedIndex;
                PageTxt.Text = "";
                PageContent.Text = "";
            }
        }

        /// <summary>
        /// Removes the selected page from the temp body and loads a neighbouring page into the
        /// editor. Unsaved edits to the removed page are dropped.
        /// </summary>
        protected void PageDel_Click(object sender, EventArgs e)
        {
            if (PageDrop.Items.Count > 1)
            {
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                DataReader =
                    OleDbHelper.
                        ExecuteReader("Select Content From Article_temp Where MemberName=" + MemberName);
                if (DataReader.Read())
                {
                    Content = DataReader.GetString(0);
                    DataReader.Close();
                    string[] PageSplit = Regex.Split(Content, "<page>");
                    for (int i = 0; i < PageDrop.Items.Count; i++)
                    {
                        // The first page kept is page 1 when page 0 is deleted, otherwise page 0;
                        // the loop then appends every other page except the selected one.
                        if (i == (PageDrop.SelectedIndex == 0 ? 1 : 0))
                        {
                            Content = PageSplit[i].Replace("'", "''");
                        }
                        else if (i > 0 && PageDrop.SelectedIndex != i)
                        {
                            Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                        }
                    }
                    Content = "'" + Content + "'";
                    OleDbHelper.
                        ExecuteNonQuery("Update Article_temp Set Content=" + Content + " Where MemberName=" +
                                        MemberName);
                    // Shows the next page when the first is deleted (it becomes the new page 0),
                    // otherwise the previous page, moving the selection back by one.
                    string PageDatas;
                    if (PageDrop.SelectedIndex == 0)
                    {
                        PageDatas = PageSplit[PageDrop.SelectedIndex + 1];
                    }
                    else
                    {
                        PageDatas = PageSplit[PageDrop.SelectedIndex - 1];
                        PageDrop.SelectedIndex--;
                    }
                    string[] PageSplits = Regex.Split(PageDatas, "<caption>");
                    PageTxt.Text = TextFormat.OutString(PageSplits[0]);
                    PageContent.Text = PageSplits[1];
                }
                // Labels are positional, so the last label is removed regardless of which page was
                // deleted; e.g. deleting page 2 of 3 leaves labels for 2 pages with page 1
                // selected.
                PageDrop.Items.RemoveAt(PageDrop.Items.Count - 1);
                ViewState["Page"] = PageDrop.SelectedIndex;
            }
        }

        /// <summary>
        /// Switches the editor to another page: saves the editor into the slot of the previously
        /// shown page (ViewState["Page"]), writes the body back, then loads the newly selected
        /// page.
        /// </summary>
        protected void PageDrop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With an empty caption or text nothing is saved, and the selection goes back to the
            // page still in the editor.
            if (PageTxt.Text != "" && PageContent.Text != "")
            {
                MemberName = "'" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "'";
                DataReader =
                    OleDbHelper.
                        ExecuteReader("Select Content From Article_temp Where MemberName=" + MemberName);
                if (DataReader.Read())
                {
                    Content = DataReader.GetString(0);
                    DataReader.Close();
                    string[] PageSplit = Regex.Split(Content, "<page>");
                    // The target page is taken from the stored split before the body is rebuilt.
                    string SelectedData = PageSplit[PageDrop.SelectedIndex];
                    string[] PageSplits = Regex.Split(SelectedData, "<caption>");
                    // Editing page 0: the editor text starts the body and the loop appends only
                    // the stored pages 1 and on.
                    if (Convert.ToInt32(ViewState["Page"]) == 0)
                    {
                        Content = TextFormat.InString(PageTxt.Text) + "<caption>" + PageContent.
                                                                                        InDataBaseText;
                    }
                    for (int i = 0; i < PageDrop.Items.Count; i++)
                    {
                        if (i == 0 && Convert.ToInt32(ViewState["Page"]) > 0)
                        {
                            Content = PageSplit[i].Replace("'", "''");
                        }
                        else if (i == Convert.ToInt32(ViewState["Page"]) && i > 0)
                        {
                            string[]
                                Parts =
                                    {
                                        Content, "<page>", TextFormat.InString(PageTxt.Text),
                                        "<caption>",
                                        PageContent.InDataBaseText
                                    };
                            Content = String.Concat(Parts);
                        }
                        else if (i > 0 && i != Convert.ToInt32(ViewState["Page"]))
                        {
                            Content = Content + "<page>" + PageSplit[i].Replace("'", "''");
                        }
                    }

                    Content = "'" + Content + "'";
                    OleDbHelper.
                        ExecuteNonQuery("Update Article_temp Set Content=" + Content + " Where MemberName=" +
                                        MemberName);
                    PageTxt.Text = TextFormat.OutString(PageSplits[0]);
                    PageContent.Text = PageSplits[1];
                }
                // Records the page now in the editor for the next add, delete or switch.
                ViewState["Page"] = PageDrop.SelectedIndex;
            }
            else
            {
                // Undoes the switch so the list matches the page still in the editor.
                PageDrop.SelectedIndex = Convert.ToInt32(ViewState["Page"]);
            }
        }

        #endregion
    }
}
