/*
 * Exercises the admin login and the content pages end to end over HTTP. Each test acts through the
 * fixture's logged-in admin `Browser`, then checks the result two ways: in the database through
 * `site.Sql` and `site.Count`, and on the public home page read by a fresh visitor `Browser` after
 * `Home` rebuilds the caches. The `Row`, `Box` and `Click` helpers pull control names out of a
 * grid row of the page last loaded, so a test always loads the list or form page before it
 * submits. All classes in the "Site" collection share one site and one database, so test data
 * carries the ACT suffix and rows are found by their unique titles rather than by fixed ids.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace DaldeZo.Tests
{
	/// <summary>The admin's way in (captcha, login, main page) and the content pages: articles, columns, topics, keywords, bulletins.</summary>
	[Collection("Site")]
	public class AdminContentTests
	{
		/// <summary>
		/// One fixture shared by every class in the "Site" collection. xUnit does not run that
		/// collection's tests in parallel, but data written by one test stays visible to the
		/// others.
		/// </summary>
		private readonly SiteFixture site;

		public AdminContentTests(SiteFixture site) { this.site = site; }

		/// <summary>The grid row of the current page that shows the text (entities decoded).</summary>
		private static string Row(Browser b, string text)
		{
			// Decoding matters because the raw row writes the quotes around the `__doPostBack`
			// argument as `&#39;`. After decoding, `Click` can match a plain `'`.
			return HttpUtility.HtmlDecode(b.Row(text));
		}

		/// <summary>The name of the row's check box whose ID is the given one.</summary>
		private static string Box(Browser b, string text, string id)
		{
			// The `$` before the id is escaped so it matches the literal separator in ASP.NET
			// control names. For example, `name="Grid$ctl02$ArticleChk"` with id `ArticleChk`
			// yields `Grid$ctl02$ArticleChk`. With no match the result is an empty string.
			return Regex.Match(Row(b, text), "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
		}

		/// <summary>Clicks the row's link button, as its __doPostBack does.</summary>
		private static string Click(Browser b, string text, string id)
		{
			// Posting the current page's form with no button and `__EVENTTARGET` set to the link's
			// control name is what the link's script would send. The page returned by that
			// postback becomes the browser's current page.
			return b.Submit(null, "__EVENTTARGET", Regex.Match(Row(b, text), @"__doPostBack\('([^']*\$" + id + ")'").Groups[1].Value);
		}

		/// <summary>A top-level column added through the add page.</summary>
		private int AddColumn(string name)
		{
			// The add page must be loaded first so that `Submit` posts its form.
			site.Admin.Get("Admin/admin_classadd.aspx");
			site.Admin.Submit("ClassAddBtn", "ClassNameTxt", name);
			// The new id is read back by name, so each caller must pass a name not already in
			// `aClass`. `Convert` copes with whatever numeric type the scalar comes back as.
			return Convert.ToInt32(site.Sql("SELECT Classid FROM aClass WHERE ClassName='" + name + "'"));
		}

		private string Home()
		{
			// The home page is built from cached data, so changes made through the admin pages or
			// straight through SQL only show after the rebuild.
			site.RebuildCaches();
			// A new `Browser` carries no admin cookies, so this is the page an anonymous visitor
			// gets.
			return new Browser(site).Get("index.aspx");
		}

		/// <summary>
		/// Matching the `href` tail together with the `title` ties the name to that exact column
		/// id. For column 7 named X, the result is `newslist.aspx?Classid=7" title="X"`.
		/// </summary>
		private static string NavLink(int column, string name) { return "newslist.aspx?Classid=" + column + "\" title=\"" + name + "\""; }

		// the way in

		[Fact]
		public void AdministratorLogsInWithTheCaptchaCode()
		{
			// A correct login lands on the admin frame page. That page links the main page, and
			// its menu offers article adding.
			Browser b = new Browser(site);
			b.LogInAdmin();
			Assert.EndsWith("/Admin/index.htm", b.Location.AbsolutePath);
			Assert.Contains("admin_main.aspx", b.Html);
			Assert.Contains("admin_articleadd.aspx", b.Get("Admin/menu.htm"));
			// The newest row in `Logs` must be the login entry this test just caused.
			Assert.Contains("登陆后台管理", (string)site.Sql("SELECT LogContent FROM Logs ORDER BY Logid DESC LIMIT 1"));
		}

		[Fact]
		public void WrongCaptchaCodeIsRefused()
		{
			Browser b = new Browser(site);
			// After the refused login, a protected admin page still redirects to the login page,
			// so no admin session was set up.
			Assert.Contains("验证码错误", b.LogInAdmin(rightCode: false));
			b.Get("Admin/admin_article.aspx");
			Assert.EndsWith("/Admin/admin_login.aspx", b.Location.AbsolutePath);
		}

		[Fact]
		public void CaptchaCodeSetInACookieIsRefused()
		{
			Browser b = new Browser(site);
			// A member login comes first, then the admin login page is loaded, so the form below
			// is that page's.
			b.LogIn("admin", "admin888");
			b.Get("Admin/admin_login.aspx");
			// The cookie holds "1234" hashed with the site's own `EncryptPassWord`. Entering the
			// same code must still fail, so the code is not taken from anything the client sends.
			b.Cookies.Add(new Uri(site.Url), new System.Net.Cookie("ValiCode", Function.TextFormat.EncryptPassWord("1234")));
			Assert.Contains("验证码已过期", b.Submit("LoginBtn", "AdminNameTxt", "admin", "AdminPwdTxt", "admin888", "ValidateTxt", "1234"));
			Assert.EndsWith("/Admin/admin_login.aspx", b.Location.AbsolutePath);
		}

		[Fact]
		public void MemberOutsideAdminGroupsIsRefused()
		{
			// The member is added with no group, so it belongs to none of the admin groups.
			site.AddMember("memberACT", "pass123");
			Browser b = new Browser(site);
			b.LogIn("memberACT", "pass123");
			Assert.Contains("您不是网站管理员", b.Get("Admin/admin_login.aspx"));
			// Opening the admin login as such a member redirects with this error query.
			Assert.Equal("?error=cantlog", b.Location.Query);
		}

		[Fact]
		public void MainPageShowsTheAdministratorsGroupAndTheServer()
		{
			string main = site.Admin.Get("Admin/admin_main.aspx");
			Assert.Contains("欢迎您，admin", main);
			Assert.Contains("系统超级管理员", main);
			// The page shows the server's machine name, and it matches here because the site runs
			// on the same machine as the tests.
			Assert.Contains(Environment.MachineName, main);
		}

		[Fact]
		public void GroupAdminSeesItsRightsAndIsRefusedOtherAreas()
		{
			// A value of -1 turns on a right (the tests also use -1 for `Passed`), and this group
			// has only the bulletin flag set.
			site.Sql("INSERT INTO Groups (GroupName,Bulletin) VALUES ('公告组ACT',-1)");
			site.AddMember("bulletinACT", "pass123", Convert.ToInt32(site.Sql("SELECT Groupid FROM Groups WHERE GroupName='公告组ACT'")));
			Browser b = new Browser(site);
			b.LogInAdmin("bulletinACT", "pass123");
			Assert.Contains("所属用户组：公告组ACT", b.Get("Admin/admin_main.aspx"));
			b.Get("Admin/admin_bulletin.aspx");
			// The path stays unchanged, meaning no redirect to the error page happened.
			Assert.EndsWith("/Admin/admin_bulletin.aspx", b.Location.AbsolutePath);
			Assert.Contains("没有管理此功能的权限", b.Get("Admin/admin_article.aspx"));
		}

		// articles

		[Fact]
		public void AdminAddsTwoPageArticleSeenOnHomePage()
		{
			Browser a = site.Admin;
			a.Get("Admin/admin_articleadd.aspx");
			// `PageAdd` stores the first page and moves the form on to a second page, which the
			// drop-down then shows selected. Passing null for a check box leaves it unticked.
			a.Submit("PageAdd", "aClassDrop", "1", "TitleTxt", "两页新闻ACT", "PageTxt", "第一页ACT", "PageContent", "正文一", "SummaryTxt", "摘要", "VipNewsChk", null, "MemberNewsChk", null);
			Assert.Contains("<option selected=\"selected\" value=\"第2页\">", a.Html);
			// `ArticleAddBtn` saves the page still in the form together with the one stored
			// earlier.
			a.Submit("ArticleAddBtn", "PageTxt", "第二页ACT", "PageContent", "正文二", "VipNewsChk", null, "MemberNewsChk", null);
			Assert.EndsWith("/Admin/admin_article.aspx", a.Location.AbsolutePath);
			// `Content` keeps pages separated by `<page>`, with each page's heading and body
			// separated by `<caption>`. The pages here are heading "第一页ACT" with body "正文一", then
			// heading "第二页ACT" with body "正文二".
			Assert.Equal("第一页ACT<caption>正文一<page>第二页ACT<caption>正文二", site.Sql("SELECT Content FROM Article WHERE Title='两页新闻ACT'"));
			Assert.Contains("两页新闻ACT", Home());
		}

		[Fact]
		public void AdminEditsArticleSeenOnHomePage()
		{
			int id = site.AddArticle("改前新闻ACT", content: "一<caption>甲<page>二<caption>乙");
			site.Admin.Get("Admin/admin_articleedit.aspx?id=" + id);
			// Only the title changes; the content stored for both pages must survive the save
			// untouched.
			site.Admin.Submit("ArticleBtn", "TitleTxt", "改后新闻ACT", "VipNewsChk", null, "MemberNewsChk", null);
			Assert.Equal("一<caption>甲<page>二<caption>乙", site.Sql("SELECT Content FROM Article WHERE Articleid=" + id));
			string home = Home();
			Assert.Contains("改后新闻ACT", home);
			Assert.DoesNotContain("改前新闻ACT", home);
		}

		[Fact]
		public void DeletingTheFirstPageOfAnArticleKeepsTheOthers()
		{
			int id = site.AddArticle("三页新闻ACT", content: "一<caption>甲<page>二<caption>乙<page>三<caption>丙");
			Browser a = site.Admin;
			a.Get("Admin/admin_articleedit.aspx?id=" + id);
			// `PageDel` removes the page shown, which is the first. The form then shows the second
			// page's heading.
			a.Submit("PageDel");
			Assert.Contains("value=\"二\"", a.Html);
			a.Submit("ArticleBtn", "VipNewsChk", null, "MemberNewsChk", null);
			// Of the three pages, the first is gone and the other two keep their order.
			Assert.Equal("二<caption>乙<page>三<caption>丙", site.Sql("SELECT Content FROM Article WHERE Articleid=" + id));
		}

		[Fact]
		public void AdminApprovesArticleSeenOnHomePage()
		{
			// An unapproved article stays off the home page until it is checked.
			int id = site.AddArticle("待审新闻ACT", content: "一<caption>甲", passed: false);
			Assert.DoesNotContain("待审新闻ACT", Home());
			site.Admin.Get("Admin/admin_articlechk.aspx");
			site.Admin.Submit("CheckBtn", Box(site.Admin, "待审新闻ACT", "ArticleChk"), "on");
			// Any nonzero `Passed` counts as approved.
			Assert.Equal(1L, site.Count("SELECT count(*) FROM Article WHERE Passed<>0 AND Articleid=" + id));
			Assert.Contains("待审新闻ACT", Home());
		}

		[Fact]
		public void AdminMovesAColumnsArticlesSeenUnderTheOther()
		{
			int from = AddColumn("移出栏目ACT"), to = AddColumn("移入栏目ACT");
			site.AddArticle("移动新闻ACT", from, "一<caption>甲");
			site.Admin.Get("Admin/admin_articlemove.aspx");
			// The move re-homes every article of the old column under the new one.
			site.Admin.Submit("MoveBtn", "OldClassDrop", from.ToString(), "NewClassDrop", to.ToString());
			// `Singleline` lets `.*?` cross line breaks, and the lazy match stops each block at
			// its first `</div>`. `Single` also asserts that exactly one block holds the moved
			// title.
			string block = Regex.Matches(Home(), "<div class=\"lastnews\">.*?</div>", RegexOptions.Singleline).Cast<Match>().Single(m => m.Value.Contains("移动新闻ACT")).Value;
			Assert.Contains(NavLink(to, "移入栏目ACT"), block);
		}

		[Fact]
		public void AdminDeletesArticleGoneFromHomePage()
		{
			int id = site.AddArticle("删除新闻ACT", content: "一<caption>甲");
			Assert.Contains("删除新闻ACT", Home());
			site.Admin.Get("Admin/admin_article.aspx");
			site.Admin.Submit("DeleteBtn", Box(site.Admin, "删除新闻ACT", "ArticleChk"), "on");
			Assert.Equal(0L, site.Count("SELECT count(*) FROM Article WHERE Articleid=" + id));
			Assert.DoesNotContain("删除新闻ACT", Home());
		}

		[Fact]
		public void ArticleListKeepsTheColumnFilterOnPageTwo()
		{
			int column = AddColumn("分页栏目ACT");
			// The recursive CTE counts i from 101 to 121, inserting 21 approved articles titled
			// `分页新闻ACT101` through `分页新闻ACT121` into the new column.
			site.Sql("WITH RECURSIVE n(i) AS (SELECT 101 UNION ALL SELECT i+1 FROM n WHERE i<121) INSERT INTO Article (Classid,Title,Content,Passed) SELECT " + column + ",'分页新闻ACT'||i,'一<caption>甲',-1 FROM n");
			// The next-page link must carry the column filter (`id=`) as well as the page number.
			string next = Regex.Match(site.Admin.Get("Admin/admin_article.aspx?id=" + column), "href=\"([^\"]*)\">下一页").Groups[1].Value;
			Assert.Equal("admin_article.aspx?id=" + column + "&page=2", next);
			string page2 = site.Admin.Get("Admin/" + next);
			// Page two holds the first-inserted row (101) but not the last (121). This shows the
			// split falls inside this column's 21 rows, not across the whole table.
			Assert.Contains("分页新闻ACT101", page2);
			Assert.DoesNotContain("分页新闻ACT121", page2);
		}

		[Fact]
		public void UncheckedArticleListKeepsTheColumnFilterOnPageTwo()
		{
			int column = AddColumn("待审分页栏目ACT");
			// Same 21-row setup as above but with `Passed` 0, so the rows land on the unchecked
			// list.
			site.Sql("WITH RECURSIVE n(i) AS (SELECT 101 UNION ALL SELECT i+1 FROM n WHERE i<121) INSERT INTO Article (Classid,Title,Content,Passed) SELECT " + column + ",'待审分页新闻ACT'||i,'一<caption>甲',0 FROM n");
			string next = Regex.Match(site.Admin.Get("Admin/admin_articlechk.aspx?id=" + column), "href=\"([^\"]*)\">下一页").Groups[1].Value;
			Assert.Equal("admin_articlechk.aspx?id=" + column + "&page=2", next);
			Assert.Contains("待审分页新闻ACT101", site.Admin.Get("Admin/" + next));
		}

		// columns

		[Fact]
		public void AdminAddsColumnSeenInNavigation()
		{
			int column = AddColumn("添加栏目ACT");
			// After the add, the browser is on the column list, which must have a row for the new
			// column.
			Assert.Contains("添加栏目ACT", Row(site.Admin, "添加栏目ACT"));
			Assert.Contains(NavLink(column, "添加栏目ACT"), Home());
		}

		[Fact]
		public void AdminEditsColumnSeenInNavigation()
		{
			int column = AddColumn("改前栏目ACT");
			site.Admin.Get("Admin/Admin_ClassEdit.aspx?id=" + column);
			// The newline in the summary is stored as `<br />`.
			site.Admin.Submit("ClassEditBtn", "ClassNameTxt", "改后栏目ACT", "ClassSummaryTxt", "第一行\n第二行");
			// Reloading and saving without changes checks the round trip. The edit form must turn
			// `<br />` back into a newline, or the second save would store the markup escaped or
			// doubled.
			site.Admin.Get("Admin/Admin_ClassEdit.aspx?id=" + column);
			site.Admin.Submit("ClassEditBtn");
			Assert.Equal("第一行<br />第二行", site.Sql("SELECT ClassSummary FROM aClass WHERE Classid=" + column));
			string home = Home();
			Assert.Contains(NavLink(column, "改后栏目ACT"), home);
			Assert.DoesNotContain("改前栏目ACT", home);
		}

		[Fact]
		public void AdminMovesColumnUpSeenInNavigation()
		{
			int first = AddColumn("上栏目ACT"), second = AddColumn("下栏目ACT");
			// The move-up link of the lower column swaps it with the one above.
			Click(site.Admin, "下栏目ACT", "OrderUpBtn");
			Assert.True(site.Admin.Html.IndexOf("下栏目ACT") < site.Admin.Html.IndexOf("上栏目ACT"), "the list shows the new order");
			string home = Home();
			int up = home.IndexOf(NavLink(second, "下栏目ACT")), down = home.IndexOf(NavLink(first, "上栏目ACT"));
			// `up > 0` also guards against either link being missing, since `IndexOf` returns -1
			// then.
			Assert.True(up > 0 && down > up, "the navigation shows the new order");
		}

		[Fact]
		public void AdminDeletesColumnGoneFromNavigation()
		{
			int column = AddColumn("删除栏目ACT");
			site.AddArticle("删除栏目新闻ACT", column, "一<caption>甲");
			// The column list is the page last loaded, from `AddColumn`.
			Click(site.Admin, "删除栏目ACT", "DeleteBtn");
			// Deleting a column also removes its articles, so both counts must add up to zero.
			Assert.Equal(0L, site.Count("SELECT count(*) FROM aClass WHERE Classid=" + column) + site.Count("SELECT count(*) FROM Article WHERE Classid=" + column));
			Assert.DoesNotContain("删除栏目ACT", Home());
		}

		// topics

		[Fact]
		public void AdminEditsTopic()
		{
			site.Sql("INSERT INTO aTopic (Topic) VALUES ('改前专题ACT')");
			object id = site.Sql("SELECT Topicid FROM aTopic WHERE Topic='改前专题ACT'");
			site.Admin.Get("Admin/admin_topicedit.aspx?id=" + id);
			// The save returns a page that shows the new name.
			Assert.Contains("改后专题ACT", site.Admin.Submit("TopicEditBtn", "TopicTxt", "改后专题ACT", "TopicSummaryTxt", "第一行\n第二行"));
			// As with columns, a second unchanged save must keep the stored `<br />` intact.
			site.Admin.Get("Admin/admin_topicedit.aspx?id=" + id);
			site.Admin.Submit("TopicEditBtn");
			Assert.Equal("第一行<br />第二行", site.Sql("SELECT TopicSummary FROM aTopic WHERE Topicid=" + id));
		}

		[Fact]
		public void DeletedTopicLeavesItsArticlesEditable()
		{
			site.Sql("INSERT INTO aTopic (Topic) VALUES ('删除专题ACT')");
			// The article is tied to the topic that is about to be deleted.
			int article = site.AddArticle("专题新闻ACT", 1, "一<caption>甲", topic: Convert.ToInt32(site.Sql("SELECT Topicid FROM aTopic WHERE Topic='删除专题ACT'")));
			site.Admin.Get("Admin/admin_topic.aspx");
			Click(site.Admin, "删除专题ACT", "DeleteBtn");
			Assert.Equal(0L, site.Count("SELECT count(*) FROM aTopic WHERE Topic='删除专题ACT'"));
			// The edit page must still load the article's title after its topic is gone.
			Assert.Contains("value=\"专题新闻ACT\"", site.Admin.Get("Admin/admin_articleedit.aspx?id=" + article));
		}

		// keywords

		[Fact]
		public void AdminAddsKeyword()
		{
			site.Admin.Get("Admin/admin_keyadd.aspx");
			// The URL's `&` characters must be stored as typed, not entity-encoded.
			Assert.Contains("添加关键字ACT", site.Admin.Submit("KeyAddBtn", "KeyNameTxt", "添加关键字ACT", "KeyUrlTxt", "http://key.example/a?b=1&c=2", "KeyAltTxt", "说明ACT"));
			// `KeyUrl` and `KeyAlt` are joined with `|` so one query checks both columns.
			Assert.Equal("http://key.example/a?b=1&c=2|说明ACT", site.Sql("SELECT KeyUrl||'|'||KeyAlt FROM aKey WHERE KeyName='添加关键字ACT'"));
		}

		[Fact]
		public void AdminEditsKeyword()
		{
			site.Sql("INSERT INTO aKey (KeyName,KeyUrl) VALUES ('改前关键字ACT','http://key.example/')");
			object id = site.Sql("SELECT Keyid FROM aKey WHERE KeyName='改前关键字ACT'");
			site.Admin.Get("Admin/admin_keyedit.aspx?id=" + id);
			Assert.Contains("改后关键字ACT", site.Admin.Submit("KeyEditBtn", "KeyNameTxt", "改后关键字ACT", "KeyUrlTxt", "http://key.example/?a=1&b=2"));
			Assert.Equal("改后关键字ACT|http://key.example/?a=1&b=2", site.Sql("SELECT KeyName||'|'||KeyUrl FROM aKey WHERE Keyid=" + id));
		}

		// bulletins

		[Fact]
		public void AdminAddsBulletinSeenOnHomePage()
		{
			site.Admin.Get("Admin/admin_bulletinadd.aspx");
			// The default end date is taken from the page's own `DateInput` script, so the
			// submitted value is in the format the page expects.
			string endDate = Regex.Match(site.Admin.Html, @"DateInput\('EndDateTxt', '([^']+)'\)").Groups[1].Value;
			site.Admin.Submit("BulletinAddBtn", "BulletinTitleTxt", "添加公告ACT", "BulletinBodyTxt", "公告正文", "EndDateTxt", endDate);
			Assert.Contains("添加公告ACT", site.Admin.Html);
			Assert.Contains("添加公告ACT", new Browser(site).Get("index.aspx"));
		}

		[Fact]
		public void AdminEditsBulletinSeenOnHomePage()
		{
			// The end date is a week ahead, so the bulletin is still current and listed on the
			// home page.
			site.Sql("INSERT INTO aBulletin (BulletinTitle,BulletinBody,EndDate) VALUES ('改前公告ACT','公告正文',date('now','+7 days'))");
			object id = site.Sql("SELECT Bulletinid FROM aBulletin WHERE BulletinTitle='改前公告ACT'");
			site.Admin.Get("Admin/admin_bulletinedit.aspx?id=" + id);
			// The date is again taken from the page, so the save does not fail on a missing end
			// date.
			string endDate = Regex.Match(site.Admin.Html, @"DateInput\('EndDateTxt', '([^']+)'\)").Groups[1].Value;
			site.Admin.Submit("BulletinEditBtn", "BulletinTitleTxt", "改后公告ACT", "EndDateTxt", endDate);
			string home = new Browser(site).Get("index.aspx");
			Assert.Contains("改后公告ACT", home);
			Assert.DoesNotContain("改前公告ACT", home);
		}
	}
}
