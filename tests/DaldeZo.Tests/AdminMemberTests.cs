/*
 * Exercises the admin pages for members, groups, links, polls, comments, the guest book and mass
 * mail, going through the same shared site and admin `Browser` as the other admin tests. Members
 * are added by the local `AddMember` with one fixed password and an address built from the name. A
 * member's login result is read from the query of the page it is redirected to. Grid actions go
 * through `CheckBox`, which ticks a row's box, and `PostBack`, which fires a row's link button by
 * its caption. Both work on the raw, undecoded row HTML of the page last loaded. Checks read the
 * database through `site.Sql` and `site.Count`, the captured mail through `site.Mails()`, and
 * files under `site.Root`.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace DaldeZo.Tests
{
	/// <summary>The admin area, part 2: members, groups, links, polls, comments, guest book, mass mail.</summary>
	[Collection("Site")]
	public class AdminMemberTests
	{
		/// <summary>
		/// One fixture shared across the "Site" collection, so members and groups created here
		/// remain for later tests and every name must be unique.
		/// </summary>
		private readonly SiteFixture site;

		public AdminMemberTests(SiteFixture site) { this.site = site; }

		[Fact]
		public void LockedMemberCannotLogInUntilUnlocked()
		{
			// The `who` filter narrows the list to this member, so `PostBack` finds its row.
			AddMember("amlocked");
			Browser admin = site.Admin;
			admin.Get("Admin/admin_member.aspx?who=amlocked");
			PostBack(admin, "amlocked", "冻结");
			// After locking, the same row offers the opposite action, unlocking.
			Assert.Contains("解冻", admin.Row("amlocked"));

			Browser member = new Browser(site);
			member.LogIn("amlocked", "ampass01");
			// A locked member's login ends on a page whose query says `log=lock`; a working login
			// says `log=pass`.
			Assert.Contains("log=lock", member.Location.Query);

			admin.Get("Admin/admin_member.aspx?who=amlocked");
			PostBack(admin, "amlocked", "解冻");
			member.LogIn("amlocked", "ampass01");
			Assert.Contains("log=pass", member.Location.Query);
		}

		[Fact]
		public void MemberMadeVip()
		{
			int id = AddMember("amvipman");
			site.Admin.Get("Admin/admin_member.aspx?who=amvipman");
			PostBack(site.Admin, "amvipman", "设为VIP");

			// As with locking, the row's caption flips to the undo action, and the `Vip` column
			// becomes true.
			Assert.Contains("取消VIP", site.Admin.Row("amvipman"));
			Assert.True(Convert.ToBoolean(site.Sql("SELECT Vip FROM Member WHERE Memberid=" + id)));
		}

		[Fact]
		public void AddedMemberCanLogInAndIsInTheChosenGroup()
		{
			int group = AddGroup("会员添加组");
			Browser admin = site.Admin;
			admin.Get("Admin/admin_memberadd.aspx");
			// The introduction carries an apostrophe, a tag and a CRLF to check how the text is
			// encoded on save.
			admin.Submit("MemberAddBtn", "MemberNameTxt", "amadded1", "MemberPassTxt", "ampass02", "ReMemberPassTxt", "ampass02",
				"EmailTxt", "amadded1@mail.example", "QuestionTxt", "问题", "AnswerTxt", "答案", "GroupDrop", group.ToString(), "IntroductionTxt", "Tom's <b>\r\n第二行");
			Assert.EndsWith("/Admin/admin_member.aspx", admin.Location.AbsolutePath);

			// `Count` is used here to read a single number, the member's `Groupid`.
			Assert.Equal(group, site.Count("SELECT Groupid FROM Member WHERE MemberName='amadded1'"));
			// The group is new, so its member count going to 1 shows the add updated `MemberNum`.
			Assert.Equal(1L, site.Count("SELECT MemberNum FROM Groups WHERE Groupid=" + group));
			// The apostrophe becomes `&#39;`, the angle brackets become `&lt;` and `&gt;`, and the
			// CRLF becomes `<br />`.
			Assert.Equal("Tom&#39;s &lt;b&gt;<br />第二行", site.Sql("SELECT Introduction FROM Member WHERE MemberName='amadded1'"));
			Browser member = new Browser(site);
			member.LogIn("amadded1", "ampass02");
			Assert.Contains("log=pass", member.Location.Query);
		}

		[Fact]
		public void OrdinaryMemberMovedIntoAGroup()
		{
			int id = AddMember("amordinary");
			int group = AddGroup("会员修改组");
			Browser admin = site.Admin;
			// The `url` parameter holds the list query to return to. It is URL-encoded because it
			// contains `=`.
			admin.Get("Admin/admin_memberedit.aspx?id=" + id + "&url=" + HttpUtility.UrlEncode("who=amordinary"));
			// A member with no group shows the option with value 0 selected.
			Assert.Contains("<option selected=\"selected\" value=\"0\">普通会员</option>", admin.Html);
			admin.Submit("MemberEditBtn", "GroupDrop", group.ToString());

			// After saving, the browser returns to the list with the query passed in `url`.
			Assert.Equal("/Admin/admin_member.aspx?who=amordinary", admin.Location.PathAndQuery);
			Assert.Equal(group, site.Count("SELECT Groupid FROM Member WHERE Memberid=" + id));
			Assert.Equal(1L, site.Count("SELECT MemberNum FROM Groups WHERE Groupid=" + group));
		}

		[Fact]
		public void MemberRenamedToATakenNameIsRefused()
		{
			AddMember("amtaken1");
			int id = AddMember("amrename");
			site.Admin.Get("Admin/admin_memberedit.aspx?id=" + id);
			// `amtaken1` already belongs to another member.
			site.Admin.Submit("MemberEditBtn", "MemberNameTxt", "amtaken1");

			Assert.EndsWith("/Admin/admin_error.aspx", site.Admin.Location.AbsolutePath);
			// The refused rename leaves the original name in place.
			Assert.Equal(1L, site.Count("SELECT COUNT(*) FROM Member WHERE MemberName='amrename'"));
		}

		[Fact]
		public void GroupWithOnlyTheLinkRightOpensLinksButNotArticles()
		{
			site.Admin.Get("Admin/admin_groupadd.aspx");
			site.Admin.Submit("GroupAddBtn", "GroupNameTxt", "只管链接组", "LinkChk", "on");
			Assert.Contains("只管链接组", site.Admin.Html);
			// Casting to int is safe here because `Count` returns the group's id, not a row count.
			int group = (int)site.Count("SELECT Groupid FROM Groups WHERE GroupName='只管链接组'");
			// The SQL expression is 1 only if `Link` is -1 (on) and the other five rights are 0.
			Assert.Equal(1L, site.Count("SELECT Link=-1 AND Article=0 AND Bulletin=0 AND Class=0 AND Member=0 AND Maintain=0 FROM Groups WHERE Groupid=" + group));
			AddMember("amlinkman", group);

			Browser member = new Browser(site);
			member.LogInAdmin("amlinkman", "ampass01");
			member.Get("Admin/admin_link.aspx");
			Assert.EndsWith("/Admin/admin_link.aspx", member.Location.AbsolutePath);
			// The link page shows its approve button to this group.
			Assert.Contains("LinkChkBtn", member.Html);
			member.Get("Admin/admin_article.aspx");
			// Any area outside the group's rights redirects to the error page with `cantmanage`.
			Assert.Equal("/Admin/admin_error.aspx?error=cantmanage", member.Location.PathAndQuery);
		}

		[Fact]
		public void SubmittedLinkApprovedIsSeenOnLinksPage()
		{
			// The row is inserted without an approval value, so it starts unapproved and is hidden
			// from the public links page.
			site.Sql("INSERT INTO aLink (LinkName,LinkUrl,LinkRemark,LinkLogo,MemberName) VALUES ('待审的友情链接','http://am-link.example/','会员提交','Images/am-logo.gif','amlinker')");
			Assert.DoesNotContain("待审的友情链接", new Browser(site).Get("links.aspx"));

			site.Admin.Get("Admin/admin_link.aspx");
			Assert.Contains("未审核", site.Admin.Row("待审的友情链接"));
			// The logo path stored relative is shown with a leading `/`.
			Assert.Contains("src='/Images/am-logo.gif'", site.Admin.Row("待审的友情链接"));
			// Ticking the row's box and pressing the approve button approves it; the list then
			// shows it as approved.
			site.Admin.Submit("LinkChkBtn", CheckBox(site.Admin, "待审的友情链接"), "on");

			Assert.Contains("已审核", site.Admin.Row("待审的友情链接"));
			Assert.Contains("待审的友情链接", new Browser(site).Get("links.aspx"));
		}

		[Fact]
		public void PollAddedThenEdited()
		{
			site.Admin.Get("Admin/admin_polladd.aspx");
			// Items entered one per line with CRLF; the multiple-choice box is ticked.
			site.Admin.Submit("PollAddBtn", "VoteTitleTxt", "后台新调查", "VoteItemsTxt", "选项甲\r\n选项乙", "MultipleChk", "on");
			Assert.Contains("后台新调查", site.Admin.Html);
			// `Count` again reads a single id, the new poll's `Voteid`.
			long id = site.Count("SELECT Voteid FROM aPoll WHERE VoteTitle='后台新调查'");
			// CRLF line ends are stored as bare `\n`.
			Assert.Equal("选项甲\n选项乙", site.Sql("SELECT VoteItems FROM aPoll WHERE Voteid=" + id));
			Assert.True(Convert.ToBoolean(site.Sql("SELECT Multiple FROM aPoll WHERE Voteid=" + id)));

			site.Admin.Get("Admin/admin_polledit.aspx?id=" + id);
			Assert.Contains("选项乙", site.Admin.Html);
			// Null unticks the multiple-choice box, so the edit must store false.
			site.Admin.Submit("PollEditBtn", "VoteTitleTxt", "后台改调查", "VoteItemsTxt", "选项甲\r\n选项乙\r\n选项丙", "MultipleChk", null);

			Assert.Contains("后台改调查", site.Admin.Html);
			Assert.Equal("选项甲\n选项乙\n选项丙", site.Sql("SELECT VoteItems FROM aPoll WHERE Voteid=" + id));
			Assert.False(Convert.ToBoolean(site.Sql("SELECT Multiple FROM aPoll WHERE Voteid=" + id)));
		}

		[Fact]
		public void CommentEditedThenDeletedFromItsArticlesList()
		{
			// Articles 9101 to 9103 are used only as comment keys in this class, so filtering by
			// them finds just this test's rows.
			site.Sql("INSERT INTO Remark (Articleid,MemberName,RemarkBody,Face,MemberIP) VALUES (9101,'amcommenter','原来的评论','1','127.0.0.1')");
			long id = site.Count("SELECT Remarkid FROM Remark WHERE Articleid=9101");

			site.Admin.Get("Admin/admin_remarkedit.aspx?id=" + id);
			Assert.Contains("原来的评论", site.Admin.Html);
			site.Admin.Submit("RemarkEditBtn", "RemarkBodyTxt", "改过的评论");
			Assert.Equal("改过的评论", site.Sql("SELECT RemarkBody FROM Remark WHERE Remarkid=" + id));

			site.Admin.Get("Admin/admin_remark.aspx?Newsid=9101");
			// The delete happens from the comment list of one article, reached through `Newsid`.
			site.Admin.Submit("DeleteBtn", CheckBox(site.Admin, "改过的评论"), "on");
			Assert.Equal(0L, site.Count("SELECT COUNT(*) FROM Remark WHERE Remarkid=" + id));
			// After deleting, the list stays filtered on the same article.
			Assert.Equal("/Admin/admin_remark.aspx?Newsid=9101", site.Admin.Location.PathAndQuery);
		}

		[Fact]
		public void CommentPagesOfOneArticleKeepTheArticle()
		{
			// The recursive CTE inserts 21 comments, numbered 1 to 21, for article 9102. A single
			// comment for 9103 checks that the filter holds on later pages too.
			site.Sql("WITH RECURSIVE n(x) AS (SELECT 1 UNION ALL SELECT x+1 FROM n WHERE x<21) INSERT INTO Remark (Articleid,RemarkBody,Face,MemberIP) SELECT 9102,'分页评论'||x,'1','127.0.0.1' FROM n");
			site.Sql("INSERT INTO Remark (Articleid,RemarkBody,Face,MemberIP) VALUES (9103,'别篇的评论','1','127.0.0.1')");

			string html = site.Admin.Get("Admin/admin_remark.aspx?Newsid=9102");
			Assert.Contains("admin_remark.aspx?Newsid=9102&page=2", html);
			html = site.Admin.Get("Admin/admin_remark.aspx?Newsid=9102&page=2");
			// The trailing `<` pins the match to comment 1. Without it, "分页评论1" would also match
			// inside comments 10 to 19 and 21.
			Assert.Contains("分页评论1<", html);
			Assert.DoesNotContain("别篇的评论", html);
		}

		[Fact]
		public void GuestBookMessageDeleted()
		{
			site.Sql("INSERT INTO GuestBook (Title,Caller,Content) VALUES ('要删的留言','amcaller','第一行<br />第二行')");
			// The `<br />` stored in the content is shown in the admin list as a plain newline.
			Assert.Contains("第一行\n第二行", site.Admin.Get("Admin/admin_message.aspx"));
			site.Admin.Submit("DeleteBtn", CheckBox(site.Admin, "要删的留言"), "on");

			Assert.DoesNotContain("要删的留言", site.Admin.Html);
			Assert.Equal(0L, site.Count("SELECT COUNT(*) FROM GuestBook WHERE Title='要删的留言'"));
		}

		[Fact]
		public void MailingToTwoNamedMembersIsReceivedTwice()
		{
			AddMember("ammailone");
			AddMember("ammailtwo");
			site.Admin.Get("Admin/Admin_SendMail_Add.aspx");
			// the first named member has the larger id: the one before must not be skipped
			site.Admin.Submit("SendBtn", "UserTypeRbl", "0", "MemberNameTxt", "ammailtwo,ammailone", "MailSubjectTxt", "会员群发测试", "MailBodyTxt", "<p>群发正文</p>");
			Assert.EndsWith("/Admin/Admin_SendMail.aspx", site.Admin.Location.AbsolutePath);
			// The row's link to send the mailing carries its `AddTime` key.
			string send = Regex.Match(site.Admin.Row("会员群发测试"), "href=\"(Admin_SendMail.aspx\\?AddTime=[^\"]*)\"").Groups[1].Value;

			// The `href` is HTML-encoded in the page, so it is decoded before the request.
			string alert = site.Admin.Get("Admin/" + HttpUtility.HtmlDecode(send));
			Assert.Contains("邮件已成功发送", alert);
			Assert.DoesNotContain("未能正确发送", alert);
			// Only captured mails with this subject are counted, since earlier tests leave other
			// mail behind.
			string[] mails = site.Mails().Where(m => m.Contains("会员群发测试")).ToArray();
			Assert.Equal(2, mails.Length);
			Assert.Contains(mails, m => m.Contains("To: ammailone@mail.example"));
			Assert.Contains(mails, m => m.Contains("To: ammailtwo@mail.example"));
			// opening the link again sends the mailing no more
			site.Admin.Get("Admin/" + HttpUtility.HtmlDecode(send));
			Assert.Equal(2, site.Mails().Count(m => m.Contains("会员群发测试")));
		}

		[Fact]
		public void TickedMailingsAreDeleted()
		{
			AddMember("amdelmail");
			site.Admin.Get("Admin/Admin_SendMail_Add.aspx");
			site.Admin.Submit("SendBtn", "UserTypeRbl", "0", "MemberNameTxt", "amdelmail", "MailSubjectTxt", "要删的群发", "MailBodyTxt", "正文");
			Assert.Contains("要删的群发", site.Admin.Html);
			// Every mail check box in `SendMailGrid` is matched. `SelectMany` flattens the matches
			// into name, "on" pairs, ticking every row, including mailings left by other tests.
			string[] ticked = Regex.Matches(site.Admin.Html, "name=\"(SendMailGrid\\$[^\"]*MailChk)\"").Cast<Match>().SelectMany(m => new[] { m.Groups[1].Value, "on" }).ToArray();
			site.Admin.Submit("DeleteBtn", ticked);

			Assert.EndsWith("/Admin/Admin_SendMail.aspx", site.Admin.Location.AbsolutePath);
			Assert.DoesNotContain("要删的群发", site.Admin.Html);
			// Mailings are kept in this config file as well as listed, so the deletion must remove
			// the subject from it too.
			Assert.DoesNotContain("要删的群发", File.ReadAllText(Path.Combine(site.Root, "Config/SendMailLog.config")));
		}

		private int AddMember(string name, int group = 0)
		{
			return site.AddMember(name, "ampass01", group, name + "@mail.example");
		}

		private int AddGroup(string name)
		{
			// The name is put straight into the SQL text, so callers pass names without quotes.
			// The id is read back by that name, so names must be unique.
			site.Sql("INSERT INTO Groups (GroupName) VALUES ('" + name + "')");
			return (int)site.Count("SELECT Groupid FROM Groups WHERE GroupName='" + name + "'");
		}

		/// <summary>The name of the check box in the grid row that shows the text.</summary>
		private static string CheckBox(Browser b, string text)
		{
			// The first check box in the row gives the name `Submit` needs to tick it.
			// `Browser.Attr` reads its `name` attribute.
			return Browser.Attr(Regex.Match(b.Row(text), "<input\\b[^>]*type=\"checkbox\"[^>]*>").Value, "name");
		}

		/// <summary>Clicks the link button with the caption in the grid row that shows the text.</summary>
		private static void PostBack(Browser b, string text, string caption)
		{
			// The row is not decoded, so the quotes appear as `&#39;`, and `[^&]*` stops the
			// target at the closing one. The caption picks among several link buttons in one row.
			string target = Regex.Match(b.Row(text), "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\">" + caption + "<").Groups[1].Value;
			// An empty target would post the form without firing any link, so the test fails here
			// instead.
			Assert.NotEqual("", target);
			b.Submit(null, "__EVENTTARGET", target);
		}
	}
}
