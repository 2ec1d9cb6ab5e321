/*
 * Member account tests over the web pages: registration, login and logout, profile editing and
 * viewing, the member list, password recovery, article submission across several pages, and
 * picture upload with a watermark. Each test creates its members with an mt prefix and acts
 * through a Browser whose Html holds the last response. Outcomes are checked in the database with
 * SQL, including stored passwords in the form TextFormat.EncryptPassWord gives. The upload tests
 * build and post a multipart form by hand, then read the stored file back from the site folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using DaldeZo.Function;
using Xunit;

namespace DaldeZo.Tests
{
	[Collection("Site")]
	public class MemberTests
	{
		private readonly SiteFixture site;

		public MemberTests(SiteFixture site) { this.site = site; }

		/// <summary>
		/// Returns a Browser after one login attempt, whether it failed or not, so tests can
		/// inspect the resulting page and cookies.
		/// </summary>
		private Browser LoggedIn(string name, string password)
		{
			Browser b = new Browser(site);
			b.LogIn(name, password);
			return b;
		}

		[Fact]
		public void RegisterAfterTheAgreementStoresAndLogsInTheMember()
		{
			Browser b = new Browser(site);
			// The plain page only offers the agreement link; the form itself appears with
			// agree=yes.
			Assert.Contains("memberreg.aspx?agree=", b.Get("memberreg.aspx"));
			b.Get("memberreg.aspx?agree=yes");
			b.Submit("RegBtn", "MemberNameTxt", "mtregister", "MemberPassTxt", "secret1", "ReMemberPassTxt", "secret1",
				"EmailTxt", "mtregister@example.com", "QuestionTxt", "pet", "AnswerTxt", "cat", "CityTxt", "Suzhou");
			Assert.EndsWith("/index.aspx", b.Location.AbsolutePath);
			// The row is found only if the password was stored as EncryptPassWord's output rather
			// than as typed.
			Assert.Equal("Suzhou", site.Sql("SELECT City FROM Member WHERE MemberName='mtregister' AND MemberPass='" + TextFormat.EncryptPassWord("secret1") + "'"));
			Assert.Equal("mtregister", b.Cookie("MemberName"));
		}

		[Fact]
		public void RegisterWithAnEmptyRequiredFieldIsRefused()
		{
			Browser b = new Browser(site);
			b.Get("memberreg.aspx?agree=yes");
			b.Submit("RegBtn", "MemberNameTxt", "mtnoquestion", "MemberPassTxt", "secret1", "ReMemberPassTxt", "secret1",
				"EmailTxt", "mtnoquestion@example.com", "QuestionTxt", "", "AnswerTxt", "cat");
			// A refused registration stays on memberreg.aspx, shows the missing-question message
			// and stores no row.
			Assert.EndsWith("/memberreg.aspx", b.Location.AbsolutePath);
			Assert.Contains("请输入密码提示问题", b.Html);
			Assert.Equal(0, site.Count("SELECT COUNT(*) FROM Member WHERE MemberName='mtnoquestion'"));
		}

		[Fact]
		public void LogInThroughTheHomePageBoxAndTheBoxGreetsTheMember()
		{
			site.AddMember("mtlogin", "secret1");
			Browser b = new Browser(site);
			b.Get("Utility/LoginFrame.aspx");
			b.Location = new Uri(new Uri(site.Url), "index.aspx");	// the box is shown inside the home page
			b.Submit(null, "MemberNameTxt", "mtlogin", "MemberPassTxt", "secret1", "KeepLoginDrop", "2");
			Assert.Contains("登陆成功", b.Html);
			Assert.Contains("欢迎您，mtlogin", b.Get("Utility/LoginFrame.aspx"));
			Assert.Contains("memberlogout.aspx", b.Html);
			// LogTimes counts logins, so this first login makes it 1.
			Assert.Equal(1, site.Count("SELECT LogTimes FROM Member WHERE MemberName='mtlogin'"));
		}

		[Fact]
		public void LogInWithAWrongPasswordOrLockedIsRefused()
		{
			site.AddMember("mtwrongpass", "secret1");
			Browser b = LoggedIn("mtwrongpass", "secret2");
			Assert.Contains("用户名或密码错误", b.Html);
			Assert.Null(b.Cookie("MemberName"));

			// MemberLock -1 causes even the right password to be refused, and no cookie is set.
			site.Sql("UPDATE Member SET MemberLock=-1 WHERE MemberName='mtwrongpass'");
			b = LoggedIn("mtwrongpass", "secret1");
			Assert.Contains("帐号尚未激活或已被冻结", b.Html);
			Assert.Null(b.Cookie("MemberName"));
		}

		[Fact]
		public void LogOutForgetsTheMember()
		{
			site.AddMember("mtlogout", "secret1");
			Browser b = LoggedIn("mtlogout", "secret1");
			Assert.Contains("欢迎您，mtlogout", b.Get("Utility/LoginFrame.aspx"));
			Assert.Contains("您已退出登陆", b.Get("memberlogout.aspx"));
			Assert.Null(b.Cookie("MemberName"));
			Assert.DoesNotContain("欢迎您", b.Get("Utility/LoginFrame.aspx"));
		}

		[Fact]
		public void ModifyChangesTheProfileAndThePassword()
		{
			site.AddMember("mtmodify", "secret1");
			Browser b = LoggedIn("mtmodify", "secret1");
			Assert.Contains("mtmodify", b.Get("membermodify.aspx"));
			b.Submit("EditBtn", "CityTxt", "Hangzhou", "MemberPassTxt", "secret9", "ReMemberPassTxt", "secret9");
			Assert.Equal("Hangzhou", site.Sql("SELECT City FROM Member WHERE MemberName='mtmodify'"));
			// A fresh browser logs in with the new password to prove that it was stored.
			Assert.Contains("登陆成功", LoggedIn("mtmodify", "secret9").Html);
		}

		[Fact]
		public void ProfileShowsTheMemberAndTheirArticlesAndNoIdMeansMe()
		{
			site.AddMember("mtviewer", "secret1");
			int id = site.AddMember("mtauthor", "secret1");
			site.Sql("INSERT INTO Article (Classid,Title,Content,Passed,AddUserName) VALUES (1,'mt作者的新闻','正文<caption>正文',-1,'mtauthor')");
			Browser b = LoggedIn("mtviewer", "secret1");
			string html = b.Get("memberprofile.aspx?Memberid=" + id);
			Assert.Contains("mtauthor", html);
			Assert.Contains("mt作者的新闻", html);
			// With no Memberid, the profile page shows the logged-in member's own articles.
			Assert.Contains("mtviewer 添加的新闻", b.Get("memberprofile.aspx"));
		}

		[Fact]
		public void MemberListFindsMembersByName()
		{
			site.AddMember("mtlistalpha", "secret1");
			site.AddMember("mtlistbeta", "secret1");
			Browser b = new Browser(site);
			Assert.Contains("name=\"who\"", b.Get("memberlist.aspx"));
			// who=mtlistal acts as a name prefix here: it matches mtlistalpha but not mtlistbeta.
			string html = b.Get("memberlist.aspx?who=mtlistal");
			Assert.Contains("mtlistalpha", html);
			Assert.DoesNotContain("mtlistbeta", html);
		}

		[Fact]
		public void LostPasswordAnsweredRightSetsTheNewOne()
		{
			site.AddMember("mtlost", "secret1", email: "mtlost@example.com", answer: "blue");
			Browser b = new Browser(site);
			// The page is kept because each Submit replaces b.Html; it is put back before each
			// later post.
			string page = b.Get("memberlostpass.aspx");
			// __CALLBACKID and __CALLBACKPARAM make an ASP.NET client callback to the page itself;
			// given the email, it answers with the member's question.
			Assert.Contains("mtlost的问题", b.Submit(null, "__CALLBACKID", "__Page", "__CALLBACKPARAM", "mtlost@example.com"));
			b.Html = page;
			// The callback parameter is the email and the answer joined by a line break and
			// URL-escaped; the reply True means the answer matched.
			Assert.Contains("True", b.Submit(null, "__CALLBACKID", "__Page", "__CALLBACKPARAM", Uri.EscapeDataString("mtlost@example.com\nblue")));
			b.Html = page;
			// A full postback then sets the new password, which is checked against EncryptPassWord
			// of the same text.
			b.Submit("NewPassBtn", "EmailTxt", "mtlost@example.com", "AnswerTxt", "blue", "NewPassTxt", "secret7");
			Assert.Equal(TextFormat.EncryptPassWord("secret7"), site.Sql("SELECT MemberPass FROM Member WHERE MemberName='mtlost'"));
		}

		[Fact]
		public void MemberSubmitsATwoPageArticleThatWaitsForReview()
		{
			site.AddMember("mtwriter", "secret1");
			Browser b = LoggedIn("mtwriter", "secret1");
			b.Get("newsadd.aspx");
			// PageAdd keeps the typed page and opens page 2, which the page list names.
			b.Submit("PageAdd", "TitleTxt", "mtTwoPages", "SummaryTxt", "summary", "PageTxt", "first", "PageContent", "one body");
			Assert.Contains("第2页", b.Html);
			b.Submit("ArticleAddBtn", "PageTxt", "second", "PageContent", "two body");
			Assert.Contains("请等待管理员审核", b.Html);
			// Pages are stored as title<caption>body and joined by <page>; Passed 0 means the
			// article waits for review.
			Assert.Equal("first<caption>one body<page>second<caption>two body", site.Sql("SELECT Content FROM Article WHERE Title='mtTwoPages' AND Passed=0 AND AddUserName='mtwriter'"));
		}

		[Fact]
		public void ArticleFromALoginWhosePasswordChangedIsRefused()
		{
			site.AddMember("mtstale", "secret1");
			Browser b = LoggedIn("mtstale", "secret1");
			b.Get("newsadd.aspx");
			// The password changes between loading the form and posting it, so the post comes from
			// a stale login and must store nothing.
			site.Sql("UPDATE Member SET MemberPass='changed' WHERE MemberName='mtstale'");
			b.Submit("ArticleAddBtn", "TitleTxt", "mtStale", "SummaryTxt", "summary", "PageTxt", "first", "PageContent", "one body");
			Assert.Equal(0, site.Count("SELECT COUNT(*) FROM Article WHERE Title='mtStale'"));
		}

		[Fact]
		public void DeletingTheFirstPageKeepsTheOthersOnce()
		{
			site.AddMember("mtdeleter", "secret1");
			Browser b = LoggedIn("mtdeleter", "secret1");
			b.Get("newsadd.aspx");
			b.Submit("PageAdd", "TitleTxt", "mtDeleteFirst", "SummaryTxt", "summary", "PageTxt", "first", "PageContent", "one body");
			b.Submit("PageAdd", "PageTxt", "second", "PageContent", "two body");
			// While page 3 is being typed, PageDrop selects page 1 through a postback that names
			// PageDrop as the event target; the typed third page is expected to be kept.
			b.Submit(null, "PageTxt", "third", "PageContent", "three body", "PageDrop", "第1页", "__EVENTTARGET", "PageDrop");
			Assert.Contains("one body", b.Html);
			// Deleting page 1 shows what was page 2, and saving must keep the second and third
			// pages exactly once each.
			b.Submit("PageDel");
			Assert.Contains("two body", b.Html);
			b.Submit("ArticleAddBtn");
			Assert.Equal("second<caption>two body<page>third<caption>three body", site.Sql("SELECT Content FROM Article WHERE Title='mtDeleteFirst'"));
		}

		/// <summary>Uploads the picture through Utility/upfiles.aspx with Config Mark set to the given picture; gives the stored file.</summary>
		private byte[] Upload(string markPng)
		{
			// The watermark file is written into the site's UpLoad folder and named in Config Mark
			// before the upload page is loaded.
			File.WriteAllBytes(Path.Combine(site.Root, "UpLoad/mtmark.png"), Convert.FromBase64String(markPng));
			site.SetConfig("Mark", "UpLoad/mtmark.png");
			try
			{
				Browser b = new Browser(site);
				b.Get("Utility/upfiles.aspx");
				MultipartFormDataContent form = new MultipartFormDataContent();
				// Every hidden input of the page, such as the view state, is copied into the
				// multipart body so the server accepts the postback.
				foreach (Match m in Regex.Matches(b.Html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
					form.Add(new StringContent(m.Groups[2].Value), m.Groups[1].Value);
				form.Add(new StringContent("upload"), "UploadBtn");
				ByteArrayContent file = new ByteArrayContent(Convert.FromBase64String(PictureJpg));
				file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/jpeg");
				form.Add(file, "FileUpld", "photo.jpg");
				// The HttpClient shares the Browser's cookie container, so the post carries the
				// same session.
				using (HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = b.Cookies }))
				{
					HttpResponseMessage response = http.PostAsync(b.Location, form).Result;
					// The response is decoded as GB2312, the encoding the fixture uses for the
					// site.
					string html = SiteFixture.Gb2312.GetString(response.Content.ReadAsByteArrayAsync().Result);
					// Stored uploads are named by fourteen digits and .JPG inside UpLoad; an empty
					// match fails the test before any file is read.
					string path = Regex.Match(html, @"value=""(UpLoad/\d{14}\.JPG)""").Groups[1].Value;
					Assert.NotEqual("", path);
					return File.ReadAllBytes(Path.Combine(site.Root, path));
				}
			}
			finally
			{
				// Mark is cleared even when the upload or its asserts fail.
				site.SetConfig("Mark", "");
			}
		}

		[Fact]
		public void UploadedPictureLandsInUpLoadWithTheWatermark()
		{
			// Any byte difference from the sent picture counts as the mark having been drawn.
			Assert.False(Upload(SmallMarkPng).SequenceEqual(Convert.FromBase64String(PictureJpg)), "the watermark was drawn on the picture");
		}

		[Fact]
		public void UploadKeepsAFileStoredUnderTheSameSecond()
		{
			DateTime now = DateTime.Now;
			// These are names for the current second and the next 59, in the yyyyMMddHHmmss form
			// that uploads use, so a full minute of timestamps is taken before the upload starts.
			string[] taken = Enumerable.Range(0, 60).Select(s => Path.Combine(site.Root, "UpLoad/" + now.AddSeconds(s).ToString("yyyyMMddHHmmss") + ".JPG")).ToArray();
			foreach (string f in taken) File.WriteAllText(f, "earlier upload");
			Upload(SmallMarkPng);
			// The upload must have picked a free name: each pre-made file still holds its text.
			Assert.All(taken, f => Assert.Equal("earlier upload", File.ReadAllText(f)));
		}

		[Fact]
		public void PictureSmallerThanTheWatermarkIsKept()
		{
			// With the larger mark, the stored file must equal the sent picture byte for byte.
			Assert.Equal(Convert.FromBase64String(PictureJpg), Upload(LargeMarkPng));
		}

		// a 40x30 white JPEG, and 8x8 and 64x64 black PNGs for the watermark
		private const string PictureJpg = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAgGBgcGBQgHBwcJCQgKDBQNDAsLDBkSEw8UHRofHh0aHBwgJC4nICIsIxwcKDcpLDAxNDQ0Hyc5PTgyPC4zNDL/2wBDAQkJCQwLDBgNDRgyIRwhMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjIyMjL/wAARCAAeACgDASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwD3+iiigAooooAKKKKACiiigAooooAKKKKAP//Z";
		private const string SmallMarkPng = "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAYAAADED76LAAAABGdBTUEAALGPC/xhBQAAAAFzUkdCAK7OHOkAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAAABVJREFUGJVjZGBg+M+ABzDhkxw+CgAMUwEPjlgNSAAAAABJRU5ErkJggg==";
		private const string LargeMarkPng = "iVBORw0KGgoAAAANSUhEUgAAAEAAAABACAYAAACqaXHeAAAABGdBTUEAALGPC/xhBQAAAAFzUkdCAK7OHOkAAAAgY0hSTQAAeiYAAICEAAD6AAAAgOgAAHUwAADqYAAAOpgAABdwnLpRPAAAAJZJREFUeJzt0EERwDAAw7Cs/Dl3MPSohcDnb9vdw44O0BqgA7QG6ACtATpAa4AO0BqgA7QG6ACtATpAa4AO0BqgA7QG6ACtATpAa4AO0BqgA7QG6ACtATpAa4AO0BqgA7QG6ACtATpAa4AO0BqgA7QG6ACtATpAa4AO0BqgA7QG6ACtATpAa4AO0BqgA7QG6ACtATpA+wFQtAF/ACpk+QAAAABJRU5ErkJggg==";
	}
}
