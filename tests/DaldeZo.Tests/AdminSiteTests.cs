/*
 * Exercises the admin's site-wide pages: settings, templates, skins, the file editor, uploads,
 * visit statistics, recounts, logs and maintenance. Many of these tests change state that every
 * other test on the shared site depends on: the config, the column template, the open flag in
 * `Config/State.xml` and template files. Those tests put the state back in `finally` blocks, and
 * after direct file edits they call `RebuildCaches` so the site rereads them. `SaveConfig` posts
 * the settings form as loaded plus the given changes. `RowInput` finds a row's check box or link
 * button by the end of its control name.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace DaldeZo.Tests
{
	/// <summary>The admin's settings, templates, skins, file editing, uploads, statistics, counts, logs and maintenance.</summary>
	[Collection("Site")]
	public class AdminSiteTests
	{
		/// <summary>
		/// Shared with the other "Site" test classes, so settings changed here would leak into them
		/// if not restored.
		/// </summary>
		private readonly SiteFixture site;

		public AdminSiteTests(SiteFixture site) { this.site = site; }

		/// <summary>
		/// Saves the settings page as it stands with the given changes. Rewriter and CreateHtml are
		/// off (their onclick scripts say "this.checked", which Browser.Submit takes for a tick).
		/// </summary>
		private string SaveConfig(params string[] nameValues)
		{
			site.Admin.Get("Admin/admin_config.aspx");
			// The two nulls come first and the caller's pairs are appended after them. Each save
			// therefore posts the whole form as loaded, with only the named fields changed.
			return site.Admin.Submit("ConfigBtn", new[] { "RewriterChk", null, "CreateHtmlChk", null }.Concat(nameValues).ToArray());
		}

		/// <summary>The name of the input whose name ends in <paramref name="id"/> in the grid row of the current page that shows <paramref name="text"/>.</summary>
		private static string RowInput(Browser b, string text, string id)
		{
			// The first alternative matches a check box's `name="…"`. The second matches a link
			// button's raw `__doPostBack(&#39;…`, which ends at `&`. For example,
			// `name="Grid$ctl03$LogChk"` with id `LogChk` yields `Grid$ctl03$LogChk`.
			return Regex.Match(b.Row(text), "(?:name=\"|__doPostBack\\(&#39;)([^\"&]*\\$" + id + ")").Groups[1].Value;
		}

		/// <summary>
		/// The file is read fresh on every access, so it reflects the latest save from the
		/// maintenance page.
		/// </summary>
		private string State { get { return File.ReadAllText(Path.Combine(site.Root, "Config/State.xml")); } }

		[Fact]
		public void SiteNameSavedInSettingsShowsOnTheHomePage()
		{
			try
			{
				SaveConfig("SiteNameTxt", "设置测试站AST");
				Assert.EndsWith("/Admin/admin_main.aspx", site.Admin.Location.AbsolutePath);
				// A successful save redirects to the admin main page. A visitor's home page title
				// then uses the new site name.
				Assert.Contains("设置测试站AST - 首页", new Browser(site).Get("index.aspx"));
			}
			finally
			{
				// Restores the site name other tests expect, even if an assertion above failed;
				// the check after the block confirms it.
				SaveConfig("SiteNameTxt", "蓝海新闻系统");
			}
			Assert.Contains("蓝海新闻系统 - 首页", new Browser(site).Get("index.aspx"));
		}

		[Fact]
		public void TemplateAddedEditedAndChosenForColumnsIsServed()
		{
			// The template is written in GB2312, the encoding these tests use for all site
			// template files.
			File.WriteAllText(Path.Combine(site.Root, "Template/AdminSiteTests.aspx"), "<%@ Page Language=\"C#\" %>\n<html><body>模板测试页AST</body></html>\n", SiteFixture.Gb2312);
			site.Admin.Get("Admin/admin_templateadd.aspx");
			// The new template is registered under the `newslist` sort, which makes it available
			// to the column page setting.
			string list = site.Admin.Submit("TemplateAddBtn", "TemplateNameTxt", "栏目模板AST", "TemplateSortDrop", "newslist", "FileUrlTxt", "Template/AdminSiteTests.aspx");
			Assert.Contains("栏目模板AST", list);
			object id = site.Sql("SELECT Templateid FROM aTemplate WHERE TemplateName='栏目模板AST'");
			site.Admin.Get("Admin/admin_templateedit.aspx?id=" + id);
			list = site.Admin.Submit("TemplateEditBtn", "TemplateNameTxt", "栏目模板AST改");
			Assert.EndsWith("/Admin/admin_Template.aspx", site.Admin.Location.AbsolutePath);
			Assert.Contains("栏目模板AST改", list);
			try
			{
				// Choosing the template for columns makes the column list page render from the
				// file written above.
				SaveConfig("ClassTempDrop", "Template/AdminSiteTests.aspx");
				Assert.Contains("模板测试页AST", new Browser(site).Get("newslist.aspx?Classid=1"));
			}
			finally
			{
				// Restores the default column template before the template record is deleted.
				SaveConfig("ClassTempDrop", "Template/NewsList.aspx");
			}
			site.Admin.Get("Admin/admin_Template.aspx");
			// The delete link is fired through its postback target; the test file is removed
			// afterwards.
			site.Admin.Submit(null, "__EVENTTARGET", RowInput(site.Admin, "栏目模板AST改", "DeleteBtn"));
			Assert.Equal(0, site.Count("SELECT COUNT(*) FROM aTemplate WHERE TemplateName LIKE '栏目模板AST%'"));
			File.Delete(Path.Combine(site.Root, "Template/AdminSiteTests.aspx"));
		}

		[Fact]
		public void SkinAddedEditedAndDeleted()
		{
			site.Admin.Get("Admin/admin_skinadd.aspx");
			Assert.Contains("皮肤AST", site.Admin.Submit("SkinAddBtn", "SkinNameTxt", "皮肤AST", "SkinStyleTxt", "Skins/AST/Style.css", "SkinRemarkTxt", "测试皮肤"));
			object id = site.Sql("SELECT Skinid FROM Skin WHERE SkinName='皮肤AST'");
			site.Admin.Get("Admin/admin_skinedit.aspx?id=" + id);
			string list = site.Admin.Submit("SkinEditBtn", "SkinNameTxt", "皮肤AST改");
			Assert.EndsWith("/Admin/admin_skin.aspx", site.Admin.Location.AbsolutePath);
			Assert.Contains("皮肤AST改", list);
			// The edit changed only the name, so the stored style path must stay the same.
			Assert.Equal("Skins/AST/Style.css", site.Sql("SELECT StyleUrl FROM Skin WHERE Skinid=" + id));
			// Ticking the row's box and deleting removes the skin from both the list and the
			// table.
			list = site.Admin.Submit("DeleteBtn", RowInput(site.Admin, "皮肤AST改", "SkinChk"), "on");
			Assert.DoesNotContain("皮肤AST", list);
			Assert.Equal(0, site.Count("SELECT COUNT(*) FROM Skin WHERE Skinid=" + id));
		}

		[Fact]
		public void FileEditedInGb2312AndReadBack()
		{
			// The original text is kept so the `finally` block can restore the home template
			// exactly.
			string file = Path.Combine(site.Root, "Template/Index.aspx"), template = File.ReadAllText(file, SiteFixture.Gb2312);
			// The editor shows the file HTML-escaped, so the server code block appears as `&lt;%=
			// … %&gt;` rather than running.
			Assert.Contains("新闻：&lt;%= State.NewsNum %&gt;", site.Admin.Get("Admin/admin_fileedit.aspx?filepath=Template%2fIndex.aspx"));
			try
			{
				Assert.Contains("修改成功", site.Admin.Submit("FileEditBtn", "FileBody", template + "<p>模板新行</p>\n"));
				// The save must write the text back in GB2312, byte-compatible with how it is read
				// here.
				Assert.Equal(template + "<p>模板新行</p>\n", File.ReadAllText(file, SiteFixture.Gb2312));
				// Mono notices the changed page a moment after the save
				string home = new Browser(site).Get("index.aspx");
				// The loop retries up to 20 times at 500 ms, about ten seconds in all.
				for (int i = 0; i < 20 && !home.Contains("<p>模板新行</p>"); i++)
				{
					Thread.Sleep(500);
					home = new Browser(site).Get("index.aspx");
				}
				Assert.Contains("<p>模板新行</p>", home);
				Assert.Contains("新闻：", home);
				// The code block still runs on the live page, so no raw `%= State` text leaks into
				// the output.
				Assert.DoesNotContain("%= State", home);
			}
			finally
			{
				File.WriteAllText(file, template, SiteFixture.Gb2312);
			}
		}

		[Fact]
		public void FileEditFindsNoFileOutsideTheSiteNorWithoutAPath()
		{
			// The file sits next to the site root, not inside it, so `../` plus its name points
			// outside the site.
			string outside = site.Root + "-AdminSiteTests.txt";
			File.WriteAllText(outside, "站外文件");
			try
			{
				string page = site.Admin.Get("Admin/admin_fileedit.aspx?filepath=../" + Path.GetFileName(outside));
				Assert.Contains("找不到该文件", page);
				Assert.DoesNotContain("站外文件", page);
				// A save on the refused page must not write to that outside file.
				site.Admin.Submit("FileEditBtn", "FileBody", "改写");
				Assert.Equal("站外文件", File.ReadAllText(outside));
			}
			finally
			{
				File.Delete(outside);
			}
			// With no `filepath` at all, both opening and saving report that the file is not
			// found.
			Assert.Contains("找不到该文件", site.Admin.Get("Admin/admin_fileedit.aspx"));
			Assert.Contains("找不到该文件", site.Admin.Submit("FileEditBtn", "FileBody", "改写"));
		}

		[Fact]
		public void UploadedFileListedAndDeleted()
		{
			string file = Path.Combine(site.Root, "UpLoad/AdminSiteTests.txt");
			File.WriteAllText(file, "上传");
			string list = site.Admin.Get("Admin/admin_upfiles.aspx");
			Assert.Contains("AdminSiteTests.txt", list);
			// Deleting the ticked row removes the file from the folder as well as from the list.
			Assert.DoesNotContain("AdminSiteTests.txt", site.Admin.Submit("DeleteBtn", RowInput(site.Admin, "AdminSiteTests.txt", "FileChk"), "on"));
			Assert.False(File.Exists(file));
		}

		[Fact]
		public void StatisticsShowAVisitFromAnotherAddress()
		{
			using (HttpClient http = new HttpClient())
			{
				// The visit goes to the IPv6 loopback, so the statistics record `::1` as the
				// visitor's address. The admin's own requests come from a different address.
				HttpRequestMessage visit = new HttpRequestMessage(HttpMethod.Get, "http://[::1]:" + site.Port + "/index.aspx?from=AdminSiteTests");
				// Mono cannot build Request.Url from a Host header of [::1]:port, so name the host as localhost
				visit.Headers.Host = "localhost:" + site.Port;
				http.SendAsync(visit).Result.EnsureSuccessStatusCode();
			}
			string page = site.Admin.Get("Admin/admin_statistic.aspx");
			Assert.Contains("今日访问量：", page);
			// In the pattern the `?` is escaped, while the dots stay regex wildcards that also
			// match a literal dot.
			Assert.Matches("<td>::1</td><td>/index.aspx\\?from=AdminSiteTests</td>", page);
		}

		[Fact]
		public void RecountShowsBulletinsAndExpiredOnes()
		{
			// The bulletin ended three days ago by local date, so it counts as expired.
			site.Sql("INSERT INTO aBulletin (BulletinTitle,BulletinBody,EndDate) VALUES ('过期公告AST','正文',date('now','localtime','-3 days'))");
			string page = site.Admin.Get("Admin/admin_resetnum.aspx");
			// Each expected figure is counted from the same database right before comparing, so
			// rows left by other tests do not break the check.
			Assert.Contains("公告数量：</td><td>" + site.Count("SELECT COUNT(*) FROM aBulletin") + "<", page);
			Assert.Contains("过期公告：</td><td>" + site.Count("SELECT COUNT(*) FROM aBulletin WHERE date(EndDate) < date('now','localtime')") + "<", page);
			// Members with a `Groupid` above zero count as administrators.
			Assert.Contains("管理员：</td><td>" + site.Count("SELECT COUNT(*) FROM Member WHERE Groupid>0") + "<", page);
			site.Sql("DELETE FROM aBulletin WHERE BulletinTitle='过期公告AST'");
		}

		[Fact]
		public void LogsListedDeletedAndCleared()
		{
			site.Sql("INSERT INTO Logs (MemberName,LogContent) VALUES ('admin','日志一AST'),('admin','日志二AST')");
			string list = site.Admin.Get("Admin/admin_logs.aspx");
			Assert.Contains("日志二AST", list);
			// Deleting one ticked entry writes a new log entry for the deletion itself, which then
			// shows in the list.
			list = site.Admin.Submit("DeleteBtn", RowInput(site.Admin, "日志一AST", "LogChk"), "on");
			Assert.DoesNotContain("日志一AST", list);
			Assert.Contains("日志二AST", list);
			Assert.Contains("删除管理日志", list);
			// Clearing all logs leaves exactly one row, the entry that records the clear.
			site.Admin.Submit("DeleteAllBtn");
			Assert.Equal(1, site.Count("SELECT COUNT(*) FROM Logs"));
			Assert.Equal("清空管理日志", site.Sql("SELECT LogContent FROM Logs"));
		}

		[Fact]
		public void ClosedSiteTurnsVisitorsAwayAtOnceWhileTheAdminGetsIn()
		{
			try
			{
				site.Admin.Get("Admin/admin_maintain.aspx");
				// Closing stores the open flag and the message in `State.xml`.
				Assert.Contains("站点状态：关闭", site.Admin.Submit("CloseBtn", "MessageTxt", "维护中AST"));
				Assert.Contains("<Open value=\"False\"", State);
				Assert.Contains("维护中AST", State);
				// A visitor no longer gets the normal home page, without any cache rebuild.
				Assert.DoesNotContain(" - 首页", new Browser(site).Get("index.aspx"));
				Assert.Equal("关闭站点", site.Sql("SELECT LogContent FROM Logs ORDER BY Logid DESC LIMIT 1"));
				// Pressing the same button again reopens the site.
				Assert.Contains("站点状态：开放", site.Admin.Submit("CloseBtn"));
				Assert.Contains("<Open value=\"True\"", State);
				Assert.Contains(" - 首页", new Browser(site).Get("index.aspx"));
			}
			finally
			{
				// If the test stopped while the site was closed, the flag is reset in the file and
				// the caches are rebuilt, so other tests find the site open.
				if (!State.Contains("<Open value=\"True\""))
				{
					File.WriteAllText(Path.Combine(site.Root, "Config/State.xml"), State.Replace("<Open value=\"False\"", "<Open value=\"True\""));
					site.RebuildCaches();
				}
			}
		}

		[Fact]
		public void CompactedDatabaseStillServesArticles()
		{
			site.Sql("INSERT INTO Article (Classid,Title,Content,Passed) VALUES (1,'压缩前文章AST','正文<caption>正文',-1)");
			site.Admin.Get("Admin/admin_maintain.aspx");
			site.Admin.Submit("CompressBtn");
			Assert.EndsWith("/Admin/admin_maintain.aspx", site.Admin.Location.AbsolutePath);
			// No `.bak` file is left behind after a successful compaction.
			Assert.False(File.Exists(site.Db + ".bak"));
			// Rows inserted after compaction must also appear, showing the database is still in
			// use at the same path.
			site.Sql("INSERT INTO Article (Classid,Title,Content,Passed) VALUES (1,'压缩后文章AST','正文<caption>正文',-1)");
			site.RebuildCaches();
			string home = new Browser(site).Get("index.aspx");
			Assert.Contains("压缩前文章AST", home);
			Assert.Contains("压缩后文章AST", home);
		}

		[Fact]
		public void FailedCompactionLeavesTheDatabaseInPlace()
		{
			site.Sql("INSERT INTO Article (Classid,Title,Content,Passed) VALUES (1,'压缩失败文章AST','正文<caption>正文',-1)");
			// a folder where the backup copy's log goes makes the engine fail
			Directory.CreateDirectory(site.Db + ".bak-wal");
			try
			{
				site.Admin.Get("Admin/admin_maintain.aspx");
				site.Admin.Submit("CompressBtn");
			}
			finally { Directory.Delete(site.Db + ".bak-wal", true); }
			site.RebuildCaches();
			// The article written before the failed compaction is still served, so the original
			// database was left in place.
			Assert.Contains("压缩失败文章AST", new Browser(site).Get("index.aspx"));
		}

		[Fact]
		public void StaticPagesDeletedAndOtherFilesKept()
		{
			// Three sample static page names are created in the site root.
			string[] pages = { "c91p1.html", "n92p2.html", "t93.html" };
			foreach (string p in pages) File.WriteAllText(Path.Combine(site.Root, p), "静态");
			// This `.html` file has a different name pattern and must survive the static page
			// cleanup.
			string other = Path.Combine(site.Root, "AdminSiteTests.html");
			File.WriteAllText(other, "其它");
			site.Admin.Get("Admin/admin_maintain.aspx");
			site.Admin.Submit("UpdateHtmlBtn");
			Assert.All(pages, p => Assert.False(File.Exists(Path.Combine(site.Root, p)), p));
			Assert.True(File.Exists(other));
			File.Delete(other);
		}

		[Fact]
		public void MaintenanceIsRefusedToAVisitor()
		{
			Browser visitor = new Browser(site);
			// A visitor is not shown the maintenance page and ends up at another path.
			Assert.DoesNotContain("站点状态", visitor.Get("Admin/admin_maintain.aspx"));
			Assert.DoesNotContain("admin_maintain.aspx", visitor.Location.AbsolutePath);
		}
	}
}
