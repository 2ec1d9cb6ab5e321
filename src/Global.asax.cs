/*
 * Handles application, request and session events to keep site-wide settings in Common.ConfigInfo,
 * rewrite URLs and count visits. Application_Start stores yesterday's weekday so that the first
 * LoadStateInfo call always loads AppConfig.config, State.xml and Statistic.xml, which also
 * creates the shared Document that later calls lock on. Each request then calls LoadStateInfo
 * under that lock, and it reloads only when the weekday has changed. If the site is open, the
 * request may then be rewritten to short URLs or to the HTML creator. Session start and end update
 * a visit count in Statistic.xml and an online counter in Application state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Xml;
using System.Web.UI;
using System.Text.RegularExpressions;

namespace DaldeZo
{
	public class Global : System.Web.HttpApplication
	{
		/// <summary>
		/// Shared by every request and loaded in turn with three different files; it is also the
		/// lock object, so it must exist before BeginRequest runs.
		/// </summary>
		private static XmlDocument Document;
		/// <summary>
		/// Thread-static, so each thread has its own copy and requests running on other threads
		/// cannot overwrite them. Every method sets them again before using them.
		/// </summary>
		[ThreadStatic] private static Regex Expressions;
		[ThreadStatic] private static string OldUrlPath;
		[ThreadStatic] private static string ReWriteUrl;

		public static System.Text.StringBuilder RunInfo;

		private void Application_BeginRequest(object sender, System.EventArgs e)
		{
			Config.dtStartTime = DateTime.Now;

			// Throws if Document is still null, which is why Application_Start has to load it
			// first.
			lock (Document)
			{
				LoadStateInfo();
			}

			// SiteState rewrites to the closed page when needed and returns false, in which case
			// neither kind of rewriting runs.
			if (SiteState())
			{
				if (Common.ConfigInfo.Rewriter)
				{
					UrlRewriting();
				}

				if (Common.ConfigInfo.CreateHtml)
				{
					CreateHtml();
				}
			}

			if (!Common.ConfigInfo.MemberLogin)
			{
				// When member login is off, the member cookies are expired by setting Expires to
				// now, but only if both of them came with the request.
				if (Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
				{
					Response.Cookies["MemberName"].Expires = DateTime.Now;
					Response.Cookies["MemberPass"].Expires = DateTime.Now;
				}
			}
		}

		private void Application_EndRequest(object sender, System.EventArgs e)
		{
		}

		private void Application_End(object sender, System.EventArgs e)
		{
			WebSiteInfo.Dispose();
			TempInfo.Dispose();
		}

		private void Application_Error(object sender, System.EventArgs e)
		{
		}

		private void Application_Start(object sender, System.EventArgs e)
		{
			// Yesterday's weekday is never today's, so the day check in LoadStateInfo succeeds.
			// For example, a Tuesday start stores Monday and forces a full load.
			DateTime Time = DateTime.Today.AddDays(-1);
			Common.ConfigInfo.DateInfo = Time.DayOfWeek;

			LoadStateInfo();

			WebSiteInfo WebSiteInfoInitialize = new WebSiteInfo();
			WebSiteInfoInitialize.SiteNavTreeInit();

			TempInfo _TempInfo = new TempInfo();
			_TempInfo.TempInfoInit();

			HeaderTextInfo.Initialization();
		}

		private void CreateHtml()
		{
			// Matches list and detail URLs with the configured extension, one id and an optional
			// page. The greedy (.*) starts at the beginning of the URL, so Replace swaps the whole
			// URL. For example, ".../shownews.aspx?newsid=12&page=2" becomes
			// "~/Utility/htmlcreator.aspx?file=shownews&newsid=12&page=2".
			OldUrlPath = "(.*)/(newslist|shownews|showtopic)\\." + Common.ConfigInfo.UrlRewriteExt + "\\?(classid|newsid|topicid)=(\\d+)(&page=\\d+)?\\z";
			Expressions = new Regex(OldUrlPath, RegexOptions.IgnoreCase);

			if (Expressions.IsMatch(Request.Url.ToString()))
			{
				if (Expressions.Match(Request.Url.ToString()).Groups[2].Value == "shownews")
				{
					// Group 4 matched only digits, so the id that is spliced in is numeric.
					Data.OleDbHelper.ExecuteNonQuery("Update Article Set Hits=Hits+1 Where Articleid=" + Expressions.Match(Request.Url.ToString()).Groups[4].Value);
				}

				int _Page = 1;

				// A missing page converts to 0 and a negative one fails the test, so both keep
				// page 1.
				if (Convert.ToInt32(Request.QueryString["page"]) > 0)
				{
					_Page = Convert.ToInt32(Request.QueryString["page"]);
				}

				ReWriteUrl = Expressions.Replace(Request.Url.ToString(), "~/Utility/htmlcreator.aspx?file=$2&$3=$4&page=" + _Page);
				Context.RewritePath(ReWriteUrl);
			}
		}

		private void LoadStateInfo()
		{
			string _Path;

			// Runs the whole reload only on the first call after the weekday changes. DateInfo is
			// updated only near the end, so if an exception is thrown earlier, the next request
			// tries again.
			if (Common.ConfigInfo.DateInfo != DateTime.Today.DayOfWeek)
			{
				if (Document == null)
				{
					Document = new XmlDocument();
					Document.XmlResolver = null;
				}

				Document.Load(ApplicationInfo.PhysicalApplicationPath + "Config/AppConfig.config");
				// Each setting is the "value" attribute of the first element with that tag. A
				// missing element or attribute throws, and Convert.ToBoolean accepts only
				// true/false text.
				Common.ConfigInfo.StyleSheet = Document.GetElementsByTagName("Style").Item(0).Attributes["value"].Value;
				_Path = Common.ConfigInfo.StyleSheet;
				// Keeps everything up to and including the last '/': "Skins/Blue/style.css" gives
				// "Skins/Blue/". With no '/', LastIndexOf returns -1, so the result is "".
				Common.ConfigInfo.StyleSheetPath = _Path.Substring(0, _Path.LastIndexOf('/') + 1);
				Common.ConfigInfo.SiteName = Document.GetElementsByTagName("SiteName").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.Url = Document.GetElementsByTagName("Url").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.Logo = Document.GetElementsByTagName("Logo").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.Banner = Document.GetElementsByTagName("Banner").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.KeyWords = Document.GetElementsByTagName("KeyWords").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.MasterName = Document.GetElementsByTagName("MasterName").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.MasterEmail = Document.GetElementsByTagName("MasterEmail").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.IndexTemp = Document.GetElementsByTagName("IndexTemp").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.ClassTemp = Document.GetElementsByTagName("ClassTemp").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.NewsTemp = Document.GetElementsByTagName("NewsTemp").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.TopicTemp = Document.GetElementsByTagName("TopicTemp").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.Rewriter = Convert.ToBoolean(Document.GetElementsByTagName("Rewriter").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.UrlRewriteExt = Document.GetElementsByTagName("UrlRewriteExt").Item(0).Attributes["value"].Value;
				Common.ConfigInfo.CreateHtml = Convert.ToBoolean(Document.GetElementsByTagName("CreateHtml").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.Transition = Convert.ToBoolean(Document.GetElementsByTagName("Transition").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.Refresh = Convert.ToBoolean(Document.GetElementsByTagName("Refresh").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.MemberReg = Convert.ToBoolean(Document.GetElementsByTagName("MemberReg").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.MemberLogin = Convert.ToBoolean(Document.GetElementsByTagName("MemberLogin").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.Statistic = Convert.ToBoolean(Document.GetElementsByTagName("Statistic").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.BackupData = Convert.ToBoolean(Document.GetElementsByTagName("BackupData").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.AddNews = Convert.ToBoolean(Document.GetElementsByTagName("AddNews").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.Passed = Convert.ToBoolean(Document.GetElementsByTagName("Passed").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.CnCode = Convert.ToBoolean(Document.GetElementsByTagName("CnCode").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.ShowRunInfo = Convert.ToBoolean(Document.GetElementsByTagName("ShowRunInfo").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.ListNum = Convert.ToByte(Document.GetElementsByTagName("ListNum").Item(0).Attributes["value"].Value);

				// Maps the stored code to a row count: 0 gives 10, 1 gives 15, and anything else
				// gives 20.
				switch (Common.ConfigInfo.ListNum)
				{
					case 0:
						Common.ConfigInfo.ListNum = 10;
						break;
					case 1:
						Common.ConfigInfo.ListNum = 15;
						break;
					case 2:
						Common.ConfigInfo.ListNum = 20;
						break;
					default:
						Common.ConfigInfo.ListNum = 20;
						break;
				}

				Common.ConfigInfo.TopImgNum = Convert.ToByte(Document.GetElementsByTagName("TopImgNum").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.TopNewsNum = Convert.ToByte(Document.GetElementsByTagName("TopNewsNum").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.ImgNum = Convert.ToByte(Document.GetElementsByTagName("ImgNum").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.NewsNum = Convert.ToByte(Document.GetElementsByTagName("NewsNum").Item(0).Attributes["value"].Value);
				// Values outside 8 to 15 fall back to 10; for example, 20 becomes 10 and 12 stays
				// 12.
				Common.ConfigInfo.NewsNum = Common.ConfigInfo.NewsNum < 8 || Common.ConfigInfo.NewsNum > 15 ? Convert.ToByte(10) : Common.ConfigInfo.NewsNum;

				Document.Load(ApplicationInfo.PhysicalApplicationPath + "Config/State.xml");
				Common.ConfigInfo.Open = Convert.ToBoolean(Document.GetElementsByTagName("Open").Item(0).Attributes["value"].Value);
				Common.ConfigInfo.DateInfo = DateTime.Today.DayOfWeek;

				//检测统计记录时间,若不为系统时间则转储统计数据
				Document.Load(ApplicationInfo.PhysicalApplicationPath + "Config/Statistic.xml");

				// Compares text in the current culture's short date format. On a new day the file
				// is optionally copied to StatisticBak.xml, then the count is reset to 0, all
				// Access children are removed and today's date is stamped in.
				if (Document.GetElementsByTagName("Count").Item(0).Attributes["StatisticDate"].Value != DateTime.Today.ToShortDateString())
				{
					if (Common.ConfigInfo.BackupData)
					{
						System.IO.File.Copy(ApplicationInfo.PhysicalApplicationPath + "Config/Statistic.xml", ApplicationInfo.PhysicalApplicationPath + "Config/StatisticBak.xml", true);
					}

					Document.GetElementsByTagName("Count").Item(0).Attributes["value"].Value = "0";
					Document.GetElementsByTagName("Access").Item(0).InnerXml = "";
					Document.GetElementsByTagName("Count").Item(0).Attributes["StatisticDate"].Value = DateTime.Today.ToShortDateString();
					Document.Save(ApplicationInfo.PhysicalApplicationPath + "Config/Statistic.xml");
				}
			}
		}

		//统计系统
		private void LogCount()
		{
			// Adds to the login count of the member whose cookie name and password match; without
			// both cookies this step is skipped.
			if (System.Web.HttpContext.Current.Request.Cookies["MemberName"] != null && System.Web.HttpContext.Current.Request.Cookies["MemberPass"] != null)
			{
				Data.OleDbHelper.ExecuteNonQuery("Update Member Set LogTimes=LogTimes+1,LastLog=Now() Where MemberName='" + Function.TextFormat.InString(System.Web.HttpContext.Current.Request.Cookies["MemberName"].Value) + "' And MemberPass='" + Function.TextFormat.InString(System.Web.HttpContext.Current.Request.Cookies["MemberPass"].Value) + "'");
			}

			// Reloads the file from disk before incrementing, so each visit builds on the saved
			// count ("41" becomes "42"). Callers must hold the lock on Document.
			Document.Load(ApplicationInfo.PhysicalApplicationPath + "Config/Statistic.xml");
			Document.GetElementsByTagName("Count").Item(0).Attributes["value"].Value = Convert.ToString(Convert.ToInt32(Document.GetElementsByTagName("Count").Item(0).Attributes["value"].Value) + 1);

			if (Common.ConfigInfo.Statistic)
			{
				// When Statistic is enabled, each visit also appends a Visitor element with the
				// time, client address and path plus query.
				XmlNode _Access = Document.GetElementsByTagName("Access").Item(0);
				XmlElement _Visitor = Document.CreateElement("Visitor");
				_Visitor.SetAttribute("AccessTime", DateTime.Now.ToString());
				_Visitor.SetAttribute("Address", System.Web.HttpContext.Current.Request.UserHostAddress);
				_Visitor.SetAttribute("AccessPage", System.Web.HttpContext.Current.Request.Url.PathAndQuery);
				_Access.AppendChild(_Visitor);
			}

			Document.Save(ApplicationInfo.PhysicalApplicationPath + "Config/Statistic.xml");
		}

		//在线用户量
		private void OnLineIn()
		{
			// Creates the counter at 0 the first time, then adds one for each new session.
			if (Application["OnLine"] == null)
			{
				Application["OnLine"] = 0;
			}

			Application["OnLine"] = Convert.ToInt32(Application["OnLine"]) + 1;
		}

		//离开
		private void OnLineOut()
		{
			// Never lets the counter drop below zero.
			if (Application["OnLine"] != null && Convert.ToInt32(Application["OnLine"]) > 0)
			{
				Application["OnLine"] = Convert.ToInt32(Application["OnLine"]) - 1;
			}
		}

		//刷新检测器
		private bool RefreshChk()
		{
		    // A Refresh cookie still present at session start means a new session began within the
		    // cookie's lifetime. Unless the URL contains admin, error or WebResource, the user is
		    // redirected to the refresh error page.
		    if (Common.ConfigInfo.Refresh == true)
		    {
				if (HttpContext.Current.Request.Cookies["Refresh"] != null)
				{
					OldUrlPath = "(.*)/(admin|error|WebResource)(.*)";
					Expressions = new Regex(OldUrlPath, RegexOptions.IgnoreCase);

					if (!Expressions.IsMatch(HttpContext.Current.Request.Url.ToString()))
					{
						HttpContext.Current.Response.Redirect("~/error.aspx?error=refresh");
					}

					return false;
				}
				else
				{
					//刷新检测时间设置为0.5秒,欲调整请修改0.5的数值,单位为"秒"
					Response.Cookies["Refresh"].Expires = System.DateTime.Now.AddSeconds(0.5);
					// The expiry time is also written as the cookie value, so the cookie is not
					// empty.
					Response.Cookies["Refresh"].Value = Response.Cookies["Refresh"].Expires.ToString();
					return true;
				}

		    }
			else
			{
				return true;
			}
		}

		private bool SiteState()
		{
			// When the site is closed, any URL without admin, error, memberlogin, verifyimg or
			// WebResource in it is rewritten to the closed page. The method still returns false
			// for allowed URLs, so no URL rewriting happens for them either.
			if (!Common.ConfigInfo.Open)
			{
				OldUrlPath = "(.*)/(admin|error|memberlogin|verifyimg|WebResource)(.*)";
				Expressions = new Regex(OldUrlPath, RegexOptions.IgnoreCase);

				if (!Expressions.IsMatch(Request.Url.ToString()))
				{
					Context.RewritePath("~/error.aspx?error=close");
				}

				return false;
			}

			return true;
		}

		private void Session_End(object sender, System.EventArgs e)
		{
			OnLineOut();
		}

		private void Session_Start(object sender, System.EventArgs e)
		{
			// Loopback requests skip the refresh check and visit counting but are still counted as
			// online.
			if (System.Web.HttpContext.Current.Request.UserHostAddress != "127.0.0.1")
			{
				RefreshChk();

				// LogCount loads and saves through the shared Document, so it takes the same lock
				// as BeginRequest.
				lock (Document)
				{
					LogCount();
				}
			}

			OnLineIn();
		}

		//Url重写
		private void UrlRewriting()
		{
			// First stage: a long URL with only an id is changed to the short form. With extension
			// "aspx", ".../newslist.aspx?classid=5" becomes "c5.aspx"; the "?" added in
			// RewritePath gives an empty query string.
			OldUrlPath = "(.*)/(newslist|shownews|showtopic)\\." + Common.ConfigInfo.UrlRewriteExt + "\\?(classid|newsid|topicid)=(\\d+)\\z";
			Expressions = new Regex(OldUrlPath, RegexOptions.IgnoreCase);

			if (Expressions.IsMatch(Request.Url.ToString()))
			{
				switch (Expressions.Match(Request.Url.ToString()).Groups[2].Value.ToLower())
				{
                    case "newslist":
                        ReWriteUrl = Expressions.Replace(Request.Url.ToString(), "c$4." + Common.ConfigInfo.UrlRewriteExt);
                        break;
                    case "shownews":
                        ReWriteUrl = Expressions.Replace(Request.Url.ToString(), "n$4." + Common.ConfigInfo.UrlRewriteExt);
                        break;
                    case "showtopic":
                        ReWriteUrl = Expressions.Replace(Request.Url.ToString(), "t$4." + Common.ConfigInfo.UrlRewriteExt);
                        break;
				}
				Context.RewritePath(ReWriteUrl + "?");
			}

            // Second stage: a short URL is mapped back to a real page. For "n12p3.aspx", group 2
            // is "n", group 3 is "12" and group 5 is "3", which gives
            // "shownews.aspx?Newsid=12&page=3".
            OldUrlPath = "(.*)/([cnt])(\\d+)(p)?(\\d+)?\\." + Common.ConfigInfo.UrlRewriteExt;

			Expressions = new Regex(OldUrlPath, RegexOptions.IgnoreCase);

			if (Expressions.IsMatch(Request.Url.ToString()))
			{
				int _Page;
				string _DefaultPage;

				_Page = 1;
				_DefaultPage = Expressions.Match(Request.Url.ToString()).Groups[5].Value;

				// An unmatched optional group has an empty Value, so "n12.aspx" gets page 1.
				if (_DefaultPage == "" || _DefaultPage == null)
				{
					_Page = 1;
				}
				else
				{
					// "p0" converts to 0 and fails the test, so the page stays 1.
					if (Convert.ToInt32(_DefaultPage) > 0)
					{
						_Page = Convert.ToInt32(_DefaultPage);
					}
				}

				switch (Expressions.Match(Request.Url.ToString()).Groups[2].Value.ToLower())
				{
                    case "c":
                        ReWriteUrl = Expressions.Replace(Request.Url.ToString(), "newslist.aspx?Classid=$3&page=" + _Page);
                        break;
                    case "n":
                        ReWriteUrl = Expressions.Replace(Request.Url.ToString(), "shownews.aspx?Newsid=$3&page=" + _Page);
                        break;
                    case "t":
                        ReWriteUrl = Expressions.Replace(Request.Url.ToString(), "showtopic.aspx?Topicid=$3&page=" + _Page);
                        break;
				}
				Context.RewritePath(ReWriteUrl);
			}
		}
	}
}
