/*
 * Shows one news topic page: header details from its aTopic row and a paged list of approved
 * articles in that topic, highest Articleid first. Page_Load calls DataLoad, which checks the
 * numeric Topicid query value and fills the topic fields and page header from one row. It then
 * pages the Article rows through PagedDataSet and binds them to TopicRpt. Next/previous and
 * numbered page links are built in rewritten or plain form depending on configuration.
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
    public class ShowTopic : BasePage, System.Web.SessionState.IRequiresSessionState
    {
        protected string FootCode;
        protected HtmlHead  Head1;
        protected string HeadCode;
        protected string NextPrev;
        protected System.Web.UI.WebControls.Literal NoTopicLit;
        protected string Pagination;
        protected int Topicid;
        protected string TopicName;
        protected string TopicPic;
        protected System.Web.UI.WebControls.PlaceHolder TopicPicPH;
        protected System.Web.UI.WebControls.Repeater TopicRpt;
        protected string TopicSummary;
        protected System.Web.UI.UserControl UC_CopyRight;
        protected System.Web.UI.UserControl UC_HitsList;
        protected System.Web.UI.UserControl UC_ImageNewsList;
        protected System.Web.UI.UserControl UC_NavigateList;
        protected System.Web.UI.UserControl UC_NewsSearch;
        protected System.Web.UI.UserControl UC_TopicList;
        protected System.Web.UI.UserControl UC_WeekHitsList;

        private void DataLoad()
        {
            if ((StringHandler.CheckIsNumberAndValiable(Request.QueryString["Topicid"])))
            {
                Topicid = System.Convert.ToInt32(Request.QueryString["Topicid"]);
                IDataReader TempReader = OleDbHelper.ExecuteReader(@"Select Topicid,Topic,TopicStyle,TopicPic,TopicSummary,HeadCode,FootCode From aTopic Where Topicid=" + Topicid);
                if ((TempReader.Read()))
                {
                    Header.Title = ApplicationInfo.ApplicationName + " - [新闻专题]" + TempReader.GetString(1);
                    HeaderTextInfo HeaderText = new HeaderTextInfo();
                    HeaderText.DefaultStyle = Common.ConfigInfo.StyleSheet;
                    this.EnableViewState = false;
                    Response.BufferOutput = false;
                    Topicid = System.Convert.ToInt32(TempReader.GetValue(0));
                    TopicName = TempReader.GetValue(1).ToString();
                    Header.Title = TopicName + " - " + ApplicationInfo.ApplicationName;
                    // Each nullable column falls back when it is DBNull: TopicStyle falls back to
                    // the configured stylesheet, and HeadCode and FootCode keep whatever they
                    // already held.
                    HeaderText.DefaultStyle = (TempReader.IsDBNull(2)) ? HeaderText.DefaultStyle : TempReader.GetValue(2).ToString();
                    TopicPic = (TempReader.IsDBNull(3)) ? null : TempReader.GetValue(3).ToString();
                    // The picture placeholder shows only when TopicPic is neither null nor empty.
                    TopicPicPH.Visible = ((TopicPic != "") && (TopicPic != null));
                    TopicSummary = (TempReader.IsDBNull(4)) ? null : TempReader.GetValue(4).ToString();
                    HeaderText.Description = (TopicSummary == null) ? HeaderText.Description : TopicSummary;
                    // Runs after the style and description are chosen, so the generated header
                    // uses the topic's own values.
                    HeaderText.GetDefaultHeader(this, null);
                    HeadCode = (TempReader.IsDBNull(5)) ? HeadCode : TempReader.GetValue(5).ToString();
                    FootCode = (TempReader.IsDBNull(6)) ? FootCode : TempReader.GetValue(6).ToString();
                }
                else
                {
                    Response.Redirect("error.aspx?error=dataload");
                }
                TempReader.Close();
                string ColumnName = "Articleid,Title,AddTime,HighLight";
                PagedDataSet MyPage = new PagedDataSet();
                // Page size comes from ListNum, and the page number comes from the "page" query
                // value; Convert.ToInt32 turns a missing value into 0. The links below are built
                // from the PageCount and CurrentPage this object computes.
                MyPage.DataSource("Article", "Articleid", ColumnName, @"Passed=true and Topicid=" + Topicid, "Articleid", PagedDataSet.SortBy.Desc, (int)Common.ConfigInfo.ListNum, System.Convert.ToInt32(Request.QueryString["page"]));
                // Rewritten links are built from "t" plus the id, for example "t12", with the
                // rewrite extension. Otherwise they point to showtopic.aspx with a Topicid query.
                if (Common.ConfigInfo.Rewriter)
                {
                    NextPrev = ReWriteLink.GetNextPrev(@"t" + Topicid, Common.ConfigInfo.UrlRewriteExt, MyPage.PageCount, MyPage.CurrentPage, true);
                    Pagination = ReWriteLink.GetNumericPages(@"t" + Topicid, Common.ConfigInfo.UrlRewriteExt, MyPage.PageCount, MyPage.CurrentPage, false, true);
                }
                else
                {
                    NextPrev = PagedLink.GetNextPrev(@"showtopic.aspx", @"Topicid=" + Topicid, MyPage.PageCount, MyPage.CurrentPage, true);
                    Pagination = PagedLink.GetNumericPages(@"showtopic.aspx", @"Topicid=" + Topicid, MyPage.PageCount, MyPage.CurrentPage, false, true);
                }
                // The repeater reads directly from an open data reader, so the connection must
                // stay open until DataBind finishes and can be closed only afterward.
                MyPage.Connection.Open();
                TopicRpt.DataSource = MyPage.SelectCommand.ExecuteReader();
                TopicRpt.DataBind();
                MyPage.Connection.Close();
                MyPage.Dispose();
                // With no matching articles the repeater is hidden and NoTopicLit shows in its
                // place.
                TopicRpt.Visible = (TopicRpt.Items.Count != 0);
                NoTopicLit.Visible = !(TopicRpt.Visible);
                this.EnableViewState = false;
            }
            else
            {
                // The Topicid query value was missing or not a usable number.
                Response.Redirect("error.aspx?error=dataload");
            }
        }

        /// <summary>
        /// Passes all arguments straight to TextConvert.GetNewsLink. Being protected, it can be
        /// reached from the page's markup class.
        /// </summary>
        protected static string GetNewsLink(int Pageid, string PageTitle, int Count, System.DateTime Time, bool HighLight)
        {
            return TextConvert.GetNewsLink(Pageid, PageTitle, Count, Time, HighLight);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            DataLoad();
        }
    }
}
