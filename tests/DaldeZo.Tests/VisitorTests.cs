/*
 * Visitor page tests covering column lists and their paging, article pages, topics, hot lists,
 * search, bulletins, the site map, error pages, the closed-site message, RSS, the imprint, static
 * HTML output and rewritten URLs. Each test seeds its own rows by SQL, often into a new top-level
 * column so other tests' articles stay out of its lists, then reads pages through a Browser. Tests
 * that change Config or state files do so inside try blocks whose finally restores the setting and
 * rebuilds the caches.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace DaldeZo.Tests
{
	[Collection("Site")]
	public class VisitorTests
	{
		private readonly SiteFixture site;

		public VisitorTests(SiteFixture site) { this.site = site; }

		private int Insert(string sql)
		{
			// SQLite's last_insert_rowid() is appended so the same call returns the new row's id,
			// which is converted from the Sql result to an int.
			return Convert.ToInt32(site.Sql(sql + "; SELECT last_insert_rowid()"));
		}

		private int Column(string name)
		{
			// A new top-level column, with Parentid 0 and Depth 0.
			return Insert("INSERT INTO aClass (ClassName,Parentid,Orderid,Depth) VALUES ('" + name + "',0,90,0)");
		}

		[Fact]
		public void ColumnListShowsEachPageItsOwnSlicePinnedFirst()
		{
			int classid = Column("访客分页栏目");
			// Titles 01 to 12 are added in insertion order; 03 is then pinned with SortTop -1.
			for (int i = 1; i <= 12; i++) site.AddArticle("分页新闻" + i.ToString("00"), classid);
			site.Sql("UPDATE Article SET SortTop=-1 WHERE Title='分页新闻03'");
			Browser b = new Browser(site);

			string first = b.Get("newslist.aspx?Classid=" + classid);
			Assert.Contains("<strong>访客分页栏目</strong>", first);
			// As the asserts imply, page 1 holds ten items: pinned 03, then 12 down to 04. Page 2
			// holds the remaining 02 and 01.
			Assert.True(first.IndexOf("title=\"分页新闻03\"") < first.IndexOf("title=\"分页新闻12\""), "the pinned article comes first");
			Assert.Contains("title=\"分页新闻04\"", first);
			Assert.DoesNotContain("title=\"分页新闻02\"", first);
			Assert.Contains("newslist.aspx?Classid=" + classid + "&page=2", first);

			string second = b.Get("newslist.aspx?Classid=" + classid + "&page=2");
			Assert.Contains("title=\"分页新闻02\"", second);
			Assert.Contains("title=\"分页新闻01\"", second);
			Assert.DoesNotContain("title=\"分页新闻03\"", second);
			Assert.DoesNotContain("title=\"分页新闻04\"", second);
		}

		[Fact]
		public void ArticleShowsItsPagesCountsHitsAndCarriesTheCommentForm()
		{
			int classid = Column("访客文章栏目");
			int prev = site.AddArticle("文章上一篇", classid);
			int id = site.AddArticle("两页文章", classid, "第一页标题<caption>第一页正文<page>第二页标题<caption>第二页正文");
			int next = site.AddArticle("文章下一篇", classid);
			site.AddArticle("文章再下一篇", classid);
			site.Sql("INSERT INTO Remark (Articleid,MemberName,RemarkBody,Face) VALUES (" + id + ",'admin','访客看到的评论',':)')");
			Browser b = new Browser(site);
			b.LogIn("admin", "admin888");

			string first = b.Get("shownews.aspx?Newsid=" + id);
			// The title text follows the line break and tab that the page emits after <title>.
			Assert.Contains("<title>\r\n\t两页文章 - ", first);
			Assert.Contains("第一页正文", first);
			Assert.Contains("点击：1", first);
			// The previous and next links point to the articles added just before and just after
			// this one.
			Assert.Contains("上一篇：<a href=\"/shownews.aspx?Newsid=" + prev + "\"", first);
			Assert.Contains("下一篇：<a href=\"/shownews.aspx?Newsid=" + next + "\"", first);
			Assert.Contains("访客看到的评论", first);
			Assert.Contains("<form method=\"post\" action=\"remark.aspx\">", first);
			Assert.Contains("name=\"Newsid\" type=\"hidden\" value=\"" + id + "\"", first);
			Assert.Contains("Utility/Mail.aspx?Newsid=" + id, first);

			string second = b.Get("shownews.aspx?Newsid=" + id + "&page=2");
			Assert.Contains("第二页正文", second);
			Assert.DoesNotContain("第一页正文", second);
			// Each view counts one hit: the first page view gave 1, and the page-2 view makes it
			// 2.
			Assert.Equal(2L, site.Count("SELECT Hits FROM Article WHERE Articleid=" + id));
		}

		[Fact]
		public void TopicListLeadsToTheTopicAndItsArticles()
		{
			int topicid = Insert("INSERT INTO aTopic (Topic,TopicSummary) VALUES ('访客专题','专题的摘要')");
			int id = site.AddArticle("专题里的新闻");
			// The article is attached to the topic through Article.Topicid.
			site.Sql("UPDATE Article SET Topicid=" + topicid + " WHERE Articleid=" + id);
			Browser b = new Browser(site);

			string list = b.Get("topic.aspx");
			Assert.Contains("/showtopic.aspx?Topicid=" + topicid + "\"", list);
			Assert.Contains("title=\"专题里的新闻\"", list);

			string topic = b.Get("showtopic.aspx?Topicid=" + topicid);
			Assert.Contains("<strong>访客专题</strong>", topic);
			Assert.Contains("专题的摘要", topic);
			Assert.Contains("title=\"专题里的新闻\"", topic);
		}

		[Fact]
		public void HotListsTheMostReadPassedArticlesOfEachSection()
		{
			int classid = Column("访客热点栏目");
			site.Sql("UPDATE Article SET Hits=5 WHERE Articleid=" + site.AddArticle("少读的热点", classid));
			site.Sql("UPDATE Article SET Hits=50 WHERE Articleid=" + site.AddArticle("多读的热点", classid));
			// Hits are set to 5, 50 and 500, and the 500-hit article is unpassed. The list must
			// show 50 before 5 and leave the unpassed one out.
			site.Sql("UPDATE Article SET Hits=500 WHERE Articleid=" + site.AddArticle("未审的热点", classid, passed: false));

			string html = new Browser(site).Get("hot.aspx");

			Assert.Contains("title=\"访客热点栏目\"", html);
			Assert.True(html.IndexOf("多读的热点") < html.IndexOf("少读的热点"), "the most read comes first");
			Assert.DoesNotContain("未审的热点", html);
		}

		[Fact]
		public void SearchFindsOneOfTwoTitles()
		{
			site.AddArticle("搜索红苹果");
			site.AddArticle("搜索青香蕉");
			Browser b = new Browser(site);
			string form = b.Get("search.aspx");
			Assert.Contains("<form method=\"get\" action=\"search.aspx\">", form);
			Assert.Contains("name=\"keyword\"", form);

			// The keyword is URL-encoded as GB2312 to match the site, and where=Title searches
			// titles.
			string html = b.Get("search.aspx?keyword=" + HttpUtility.UrlEncode("红苹果", SiteFixture.Gb2312) + "&where=Title&Classid=");

			Assert.Contains("共搜索到新闻&nbsp;<span style='color: black'>1</span>", html);
			// Only the NewsList table is checked, so titles shown elsewhere on the page do not
			// count.
			string found = Regex.Match(html, "<table id=\"NewsList\".*?</table>", RegexOptions.Singleline).Value;
			Assert.Contains("title=\"搜索红苹果\"", found);
			Assert.DoesNotContain("搜索青香蕉", found);
		}

		[Fact]
		public void BulletinShowsItsTitleAndBody()
		{
			// EndDate is set three days after today by SQLite's date().
			int id = Insert("INSERT INTO aBulletin (BulletinTitle,BulletinBody,MemberName,EndDate) VALUES ('访客公告','访客公告的正文','admin',date('now','+3 days'))");

			string html = new Browser(site).Get("bulletin.aspx?Bulletinid=" + id);

			Assert.Contains("访客公告", html);
			Assert.Contains("访客公告的正文", html);
			Assert.Contains("发布：admin", html);
		}

		[Fact]
		public void SiteMapShowsColumnsAndTheirChildren()
		{
			int parent = Column("地图父栏目");
			int child = Insert("INSERT INTO aClass (ClassName,Parentid,Orderid,Depth) VALUES ('地图子栏目'," + parent + ",1,1)");
			// The parent is marked as having a child, and the caches are rebuilt so the map reads
			// the new tree.
			site.Sql("UPDATE aClass SET Child=1,LastNode=0 WHERE Classid=" + parent);
			site.RebuildCaches();

			string html = new Browser(site).Get("navigatemap.aspx");

			Assert.Contains("newslist.aspx?Classid=" + parent + "\"", html);
			Assert.Contains("newslist.aspx?Classid=" + child + "\"", html);
			Assert.Contains("地图子栏目", html);
		}

		[Fact]
		public void UnpassedArticleLeadsToItsErrorMessage()
		{
			int id = site.AddArticle("访客未审新闻", passed: false);
			Browser b = new Browser(site);

			string html = b.Get("shownews.aspx?Newsid=" + id);

			Assert.Equal("/error.aspx", b.Location.AbsolutePath);
			Assert.Equal("?error=notpassed", b.Location.Query);
			Assert.Contains("新闻不存在或未通过审核。", html);
			b.Get("shownews.aspx?Newsid=999999");
			// An id far beyond the seeded rows gives the same error as an unpassed article.
			Assert.Equal("?error=notpassed", b.Location.Query);
		}

		[Fact]
		public void ClosedSiteShowsItsMessageOnEveryVisitorPage()
		{
			string state = Path.Combine(site.Root, "Config/State.xml");
			string open = File.ReadAllText(state);
			try
			{
				// The Open flag in State.xml is flipped; the original text is kept and written
				// back in finally, then the caches are rebuilt.
				File.WriteAllText(state, open.Replace("<Open value=\"True\"", "<Open value=\"False\""));
				site.RebuildCaches();
				Browser b = new Browser(site);
				Assert.Contains("<div class=\"error\">网站正在维护，请稍后访问。</div>", b.Get("index.aspx"));
				Assert.Contains("网站正在维护，请稍后访问。", b.Get("hot.aspx"));
			}
			finally
			{
				File.WriteAllText(state, open);
				site.RebuildCaches();
			}
			// This is checked after finally, confirming that the site is open again for later
			// tests.
			Assert.DoesNotContain("网站正在维护", new Browser(site).Get("hot.aspx"));
		}

		[Fact]
		public void RssFeedOfAColumnListsItsPassedArticles()
		{
			int classid = Column("访客订阅栏目");
			int id = site.AddArticle("订阅里的新闻", classid);
			site.AddArticle("订阅里未审的新闻", classid, passed: false);
			site.AddArticle("别的栏目的新闻");
			Browser b = new Browser(site);

			string xml = b.Get("Utility/Rss.aspx?Classid=" + classid);

			Assert.Contains("<?xml-stylesheet type=\"text/xsl\" href=\"/inc/rss.xsl\"", xml);
			Assert.Contains("<title><![CDATA[订阅里的新闻]]></title>", xml);
			// Item links are absolute, built from the site's base URL.
			Assert.Contains("<link><![CDATA[" + site.Url + "shownews.aspx?Newsid=" + id + "]]></link>", xml);
			Assert.Contains("<category><![CDATA[访客订阅栏目]]></category>", xml);
			Assert.DoesNotContain("未审的新闻", xml);
			Assert.DoesNotContain("别的栏目的新闻", xml);
			Assert.Contains("xsl:stylesheet", b.Get("inc/rss.xsl"));
		}

		[Fact]
		public void ImprintShowsTheProductAndItsVersion()
		{
			string html = new Browser(site).Get("Utility/Imprint.aspx");

			Assert.Contains("蓝海新闻系统", html);
			Assert.Contains("Free For Personal", html);
			// Only fixed text and the framework label are checked, not a version number.
			Assert.Contains(".NET Framework ", html);
		}

		[Fact]
		public void ArticleIsServedAsAStaticPageWhenCreateHtmlIsOn()
		{
			int id = site.AddArticle("静态页新闻");
			try
			{
				site.SetConfig("CreateHtml", "True");
				site.RebuildCaches();
				Browser b = new Browser(site);

				string html = b.Get("shownews.aspx?Newsid=" + id);

				// With CreateHtml on, shownews.aspx redirects to n{id}p1.html, for example
				// /n42p1.html for id 42, and that file is written into the site root as GB2312.
				Assert.Equal("/n" + id + "p1.html", b.Location.AbsolutePath);
				Assert.Contains("<title>\r\n\t静态页新闻 - ", html);
				Assert.Contains("静态页新闻 - ", File.ReadAllText(Path.Combine(site.Root, "n" + id + "p1.html"), SiteFixture.Gb2312));
			}
			finally
			{
				site.SetConfig("CreateHtml", "False");
				site.RebuildCaches();
			}
		}

		[Fact]
		public void RewrittenUrlsReachTheColumn()
		{
			int classid = Column("访客重写栏目");
			int id = site.AddArticle("重写里的新闻", classid);
			try
			{
				site.SetConfig("Rewriter", "True");
				site.RebuildCaches();
				Browser b = new Browser(site);

				string html = b.Get("c" + classid + ".aspx");
				Assert.Contains("<strong>访客重写栏目</strong>", html);
				// With Rewriter on, c{classid}.aspx serves the column and article links take the
				// form /n{id}.aspx; the plain newslist URL keeps working.
				Assert.Contains("href=\"/n" + id + ".aspx\"", html);

				Assert.Contains("<strong>访客重写栏目</strong>", b.Get("newslist.aspx?Classid=" + classid));
				Assert.Contains("重写里的新闻 - ", b.Get("n" + id + ".aspx"));
			}
			finally
			{
				site.SetConfig("Rewriter", "False");
				site.RebuildCaches();
			}
		}
	}
}
