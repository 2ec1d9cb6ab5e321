/*
 * Tests for member and visitor interactions: link submission and editing, polls, comments, the
 * guest book and mailing an article to a friend. They drive a Browser against the shared site and
 * check both the returned HTML and the database through direct SQL. Rows persist between tests in
 * the collection, so each test uses names or titles of its own and reads back only those rows.
 * Member logins are created once and reused by later tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DaldeZo.Tests
{
	[Collection("Site")]
	public class InteractionTests
	{
		private readonly SiteFixture site;

		public InteractionTests(SiteFixture site) { this.site = site; }

		/// <summary>A browser logged in as a member of this class's own, made in the database when missing.</summary>
		private Browser Member(string name)
		{
			// An existing account of that name is reused, so calling Member twice across tests
			// neither fails nor duplicates the member; every account made here gets the same
			// password.
			if (site.Count("SELECT COUNT(*) FROM Member WHERE MemberName='" + name + "'") == 0)
				site.AddMember(name, "pass123");
			Browser b = new Browser(site);
			b.LogIn(name, "pass123");
			return b;
		}

		/// <summary>Keeps only the form that holds the text, so Submit(null) posts that one.</summary>
		private static void OnlyForm(Browser b, string text)
		{
			// Singleline lets the dot span line breaks and the lazy match stops at the first
			// closing tag, giving one match per form; First throws when no form holds the text.
			b.Html = Regex.Matches(b.Html, @"<form\b.*?</form>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(text)).Value;
		}

		[Fact]
		public void SubmittedLinkWaitsThenShowsOnceApproved()
		{
			Browser b = Member("iact_owner");
			Assert.Contains("linkadd.aspx", b.Get("links.aspx"));
			b.Get("linkadd.aspx");
			string html = b.Submit("LinkAddBtn", "LinkNameTxt", "iact pending link", "LinkUrlTxt", "http://iact.example/", "LinkRemarkTxt", "a link");

			Assert.Contains("请等待管理员审核", html);
			// LinkPassed 0 marks a link that awaits approval; setting it to -1 below approves it,
			// after which the public list shows it.
			Assert.Equal(0L, site.Count("SELECT LinkPassed FROM aLink WHERE LinkName='iact pending link' AND MemberName='iact_owner'"));
			Assert.DoesNotContain("iact pending link", b.Get("links.aspx"));
			site.Sql("UPDATE aLink SET LinkPassed=-1 WHERE LinkName='iact pending link'");
			Assert.Contains("<a href=\"http://iact.example/\" target=\"_blank\">iact pending link</a>", b.Get("links.aspx"));
		}

		[Fact]
		public void OwnerEditsLinkOthersAreRefused()
		{
			Browser owner = Member("iact_owner");
			site.Sql("INSERT INTO aLink (LinkName,LinkUrl,LinkRemark,MemberName,LinkPassed) VALUES ('互动旧名','http://edit.example/','说明','iact_owner',-1)");
			// Count is used here to read a single value, the new link's id.
			long id = site.Count("SELECT Linkid FROM aLink WHERE LinkName='互动旧名'");
			string edit = "linkedit.aspx?id=" + id;

			Assert.Contains(edit + "\">修改</a>", owner.Get("links.aspx"));
			owner.Get(edit);
			owner.Submit("LinkEditBtn", "LinkNameTxt", "iact new name");
			Assert.Equal("iact new name", site.Sql("SELECT LinkName FROM aLink WHERE Linkid=" + id));
			Assert.Contains("iact new name", owner.Html);

			Browser other = Member("iact_other");
			// Other members see the edit link with no text inside it.
			Assert.Contains(edit + "\"></a>", other.Get("links.aspx"));
			other.Get(edit);
			Assert.Contains("error=dataload", other.Location.Query);
			// The other member's browser gets the owner's edit form but keeps its own cookies, so
			// the post is made as the other member; the name must stay as the owner set it.
			other.Html = owner.Get(edit);
			other.Submit("LinkEditBtn", "LinkNameTxt", "iact other name");
			Assert.Equal("iact new name", site.Sql("SELECT LinkName FROM aLink WHERE Linkid=" + id));
		}

		[Fact]
		public void LinkAndMailFromALoginWhosePasswordChangedAreRefused()
		{
			int id = site.AddArticle("互动旧登录文章");
			Browser b = Member("iact_stale");
			// The mail form is fetched while the login is still valid and is kept for later.
			string mail = b.Get("Utility/Mail.aspx?Newsid=" + id);
			b.Get("linkadd.aspx");
			// Changing the stored password makes the cookie login stale before either form is
			// posted.
			site.Sql("UPDATE Member SET MemberPass='changed' WHERE MemberName='iact_stale'");
			b.Submit("LinkAddBtn", "LinkNameTxt", "iact stale link", "LinkUrlTxt", "http://stale.example/", "LinkRemarkTxt", "a link");
			Assert.Equal(0L, site.Count("SELECT COUNT(*) FROM aLink WHERE LinkName='iact stale link'"));
			b.Html = mail;
			// The page and address of the mail form are restored, so Submit posts back to
			// Mail.aspx rather than to the last page loaded.
			b.Location = new Uri(new Uri(site.Url), "Utility/Mail.aspx?Newsid=" + id);
			Assert.Contains("未登录用户无法使用此服务", b.Submit("MailSendBtn", "UserNameTxt", "iact stale", "MailFromTxt", "stale@example.com", "MailToTxt", "friend@example.com"));
		}

		[Fact]
		public void HomeBallotCountsOnceAndRefusesSecondVote()
		{
			// VoteItems and VoteNum hold one line per choice. The second poll sets Multiple to -1,
			// and inIndex -1 places both polls on the home page.
			site.Sql("INSERT INTO aPoll (VoteTitle,VoteItems,VoteNum,Multiple,inIndex) VALUES ('互动单选','是\n否','0\n0',0,-1)");
			site.Sql("INSERT INTO aPoll (VoteTitle,VoteItems,VoteNum,Multiple,inIndex) VALUES ('互动多选','甲\n乙\n丙','0\n0\n0',-1,-1)");
			Browser b = new Browser(site);
			b.Get("index.aspx");
			OnlyForm(b, "互动多选");
			// This ticks choices 0 and 2 of the multi-choice form. The counts go from 0\n0\n0 to
			// 1\n0\n1, a total of 2, and the single-choice poll stays untouched.
			b.Html = b.Html.Replace("value=\"0\" />", "value=\"0\" checked />").Replace("value=\"2\" />", "value=\"2\" checked />");
			Assert.Contains("总投票数：2", b.Submit(null));
			Assert.Equal("1\n0\n1", site.Sql("SELECT VoteNum FROM aPoll WHERE VoteTitle='互动多选'"));
			Assert.Equal("0\n0", site.Sql("SELECT VoteNum FROM aPoll WHERE VoteTitle='互动单选'"));

			b.Get("index.aspx");
			OnlyForm(b, "互动多选");
			// A second ballot from the same browser, ticking choice 1, is refused: the total and
			// the counts stay as they were after the first vote.
			b.Html = b.Html.Replace("value=\"1\" />", "value=\"1\" checked />");
			Assert.Contains("总投票数：2", b.Submit(null));
			Assert.Equal("1\n0\n1", site.Sql("SELECT VoteNum FROM aPoll WHERE VoteTitle='互动多选'"));
		}

		[Fact]
		public void PollListShowsTotals()
		{
			site.Sql("INSERT INTO aPoll (VoteTitle,VoteItems,VoteNum) VALUES ('互动合计','一\n二\n三','2\n3\n4')");
			long id = site.Count("SELECT Voteid FROM aPoll WHERE VoteTitle='互动合计'");
			// The list shows the sum of VoteNum, 2+3+4 = 9, in the cell after the title.
			Assert.Contains("<a href=\"pollview.aspx?Pollid=" + id + "&amp;poll=view\">互动合计</a></td><td>9</td>", new Browser(site).Get("polls.aspx"));
		}

		[Fact]
		public void CommentIsPostedShownAndPaged()
		{
			int id = site.AddArticle("互动评论文章");
			Browser b = Member("iact_owner");
			string html = b.Post("remark.aspx", new[] { new KeyValuePair<string, string>("Newsid", id.ToString()), new KeyValuePair<string, string>("body", "iact first comment"), new KeyValuePair<string, string>("face", "") });
			Assert.Contains("iact first comment", html);
			Assert.Contains("iact_owner", html);

			// Twenty newer comments push the first one off the first page of comments.
			for (int i = 0; i < 20; i++)
				site.Sql("INSERT INTO Remark (Articleid,MemberName,RemarkBody) VALUES (" + id + ",'iact_other','后来的评论')");
			Assert.DoesNotContain("iact first comment", b.Get("remark.aspx?Newsid=" + id));
			// The href is HTML-encoded in the page, so it is decoded before being followed.
			string next = System.Web.HttpUtility.HtmlDecode(Regex.Match(b.Html, "href=\"([^\"]*)\">下一页").Groups[1].Value);
			Assert.Contains("iact first comment", b.Get(next));
		}

		[Fact]
		public void CommentsClosedShowNoForm()
		{
			int open = site.AddArticle("互动可评论"), closed = site.AddArticle("互动禁评论", remark: false);
			Browser b = Member("iact_owner");
			Assert.Contains("name=\"body\"", b.Get("remark.aspx?Newsid=" + open));
			Assert.DoesNotContain("name=\"body\"", b.Get("remark.aspx?Newsid=" + closed));
			// Posting straight to remark.aspx gets around the missing form; the closed article
			// must still receive no comment.
			b.Post("remark.aspx", new[] { new KeyValuePair<string, string>("Newsid", closed.ToString()), new KeyValuePair<string, string>("body", "iact closed comment") });
			Assert.Equal(0L, site.Count("SELECT COUNT(*) FROM Remark WHERE Articleid=" + closed));
		}

		[Fact]
		public void GuestBookMessageIsPostedAndListed()
		{
			Browser b = new Browser(site);
			b.Get("message.aspx");
			string html = b.Submit("MessageAddBtn", "TitleTxt", "iact guest title", "UserNameTxt", "iact guest", "EmailTxt", "guest@example.com", "ContentTxt", "iact guest body");
			Assert.Contains("iact guest title", html);
			Assert.Contains("iact guest body", html);
		}

		[Fact]
		public void GuestBookRefusesEmptyTitle()
		{
			Browser b = new Browser(site);
			b.Get("message.aspx");
			b.Submit("MessageAddBtn", "TitleTxt", "", "UserNameTxt", "iact untitled", "EmailTxt", "guest@example.com", "ContentTxt", "untitled body");
			// With an empty title nothing is stored, which is checked through the caller name.
			Assert.Equal(0L, site.Count("SELECT COUNT(*) FROM GuestBook WHERE Caller='iact untitled'"));
		}

		[Fact]
		public void MemberMailsArticleToFriend()
		{
			int id = site.AddArticle("互动推荐文章");
			Browser b = Member("iact_owner");
			b.Get("Utility/Mail.aspx?Newsid=" + id);
			// Two recipients are separated by semicolons, with a trailing one at the end; each
			// recipient is checked for a mail of its own below.
			string html = b.Submit("MailSendBtn", "UserNameTxt", "iact member", "MailFromTxt", "iact@example.com", "MailToTxt", "friend@example.com;second@example.com;");
			Assert.Contains("邮件已发送成功", html);
			Assert.DoesNotContain("邮件未能正确发送", html);

			// Only mails whose text names this article are considered, since the shared fixture
			// also holds mails from other tests.
			string[] mails = site.Mails().Where(m => m.Contains("《互动推荐文章》")).ToArray();
			Assert.Contains(mails, m => m.Contains("To: friend@example.com"));
			Assert.Contains(mails, m => m.Contains("To: second@example.com"));
		}
	}
}
