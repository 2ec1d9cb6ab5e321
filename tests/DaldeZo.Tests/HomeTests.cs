/*
 * Home page and admin login tests that share the site fixture. Each test seeds or removes rows
 * with SQL, rebuilds the site's caches so pages read the new data, fetches a page through a
 * Browser and checks its HTML.
 */
using Xunit;

namespace DaldeZo.Tests
{
	[Collection("Site")]
	public class HomeTests
	{
		private readonly SiteFixture site;

		public HomeTests(SiteFixture site) { this.site = site; }

		[Fact]
		public void HomePageShowsArticlesNewestFirstBulletinLinkAndColumn()
		{
			// The older article gets a fixed early AddTime, while the next one leaves AddTime to
			// the table's default; the test expects that second one to be listed first.
			site.Sql("INSERT INTO Article (Classid,Title,Content,Passed,AddTime) VALUES (1,'首页旧闻','旧闻<caption>正文',-1,'2026-01-01 08:00:00')");
			site.Sql("INSERT INTO Article (Classid,Title,Content,Passed) VALUES (1,'首页新闻','新闻<caption>正文',-1)");
			site.Sql("INSERT INTO aBulletin (BulletinTitle,BulletinBody,EndDate) VALUES ('首页公告','公告正文',date('now','+7 days'))");
			site.Sql("INSERT INTO aLink (LinkName,LinkUrl,LinkPassed,LinkIndex) VALUES ('首页链接','http://links.example/',-1,-1)");
			site.RebuildCaches();

			string html = new Browser(site).Get("index.aspx");

			Assert.Contains("首页公告", html);
			Assert.Contains("首页链接", html);
			Assert.Contains("newslist.aspx?Classid=1\" title=\"新闻\"", html);
			int newer = html.IndexOf("首页新闻"), older = html.IndexOf("首页旧闻");
			Assert.True(newer > 0 && older > newer, "the newest article comes first");
		}

		[Fact]
		public void HomePageWithNoColumnsYetShowsAnEmptyMenu()
		{
			// Every column is copied into a backup table before aClass is emptied. The finally
			// block copies them back and rebuilds the caches, so later tests in the collection
			// still find their columns.
			site.Sql("CREATE TABLE aClassBak AS SELECT * FROM aClass; DELETE FROM aClass");
			try
			{
				site.RebuildCaches();
				Assert.Contains("<span id=\"PopMenuList\">", new Browser(site).Get("index.aspx"));
			}
			finally
			{
				site.Sql("INSERT INTO aClass SELECT * FROM aClassBak; DROP TABLE aClassBak");
				site.RebuildCaches();
			}
		}

		[Fact]
		public void AdministratorLogsIn()
		{
			Browser b = new Browser(site);
			b.LogInAdmin();
			Assert.EndsWith("/Admin/index.htm", b.Location.AbsolutePath);
			Assert.Contains("admin_main.aspx", b.Get("Admin/index.htm"));
			Assert.Contains("系统超级管理员", b.Get("Admin/admin_main.aspx"));
		}
	}
}
