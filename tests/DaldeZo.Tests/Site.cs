/*
 * Runs a throwaway copy of the site for xUnit tests and drives it like a visitor's browser.
 * SiteFixture copies src to a temporary folder, builds a fresh SQLite database from schema.sql,
 * starts a local SMTP server that logs to App_Data/mail.log, then launches start.sh on free ports
 * and waits until a stylesheet answers. Tests seed data with Sql, AddMember and AddArticle, and
 * read sent mail with Mails. Browser keeps cookies and the last page's HTML and final URL, and
 * Submit and Post work from them, so a page must be fetched before its form is submitted. Admin
 * logs in once and that browser is reused.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Mono.Data.Sqlite;
using Xunit;

namespace DaldeZo.Tests
{
	/// <summary>
	/// A copy of src/ with a fresh database from schema.sql, served by start.sh (fastcgi-mono-server4
	/// behind nginx) on free loopback ports for the whole test run.
	/// </summary>
	public class SiteFixture : IDisposable
	{
		public static readonly Encoding Gb2312 = Encoding.GetEncoding("gb2312");
		public readonly string Root;
		public readonly string Url;
		public readonly int Port;
		private readonly Process server;
		private readonly Process smtp;
		public readonly string SmtpHost;
		private readonly string MailLog;

		public SiteFixture()
		{
			// Walks up from the test binaries' folder until it reaches the folder that holds
			// start.sh.
			string repo = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(Path.Combine(repo, "start.sh"))) repo = Path.GetDirectoryName(repo.TrimEnd('/'));
			Root = Path.Combine(Path.GetTempPath(), "daldezo-" + Guid.NewGuid().ToString("N"));
			// Copy leaves out files named news.mdb* and obj folders, so the next line builds the
			// database from schema.sql alone.
			Copy(Path.Combine(repo, "src"), Root);
			Run("sqlite3", "\"" + Db + "\" \".read '" + Root + "/App_Data/schema.sql'\"");
			// a local SMTP server, which prints each message it gets, on a loopback address of its own
			SmtpHost = "127.0.0." + new Random().Next(2, 250);
			MailLog = Path.Combine(Root, "App_Data/mail.log");
			// Written before start.sh runs, so the site reads this SMTP host when it starts.
			SetConfig("SmtpServer", SmtpHost);
			// With exec, python replaces the bash process, so smtp.Kill stops the server itself.
			// With -u, each message reaches mail.log as it arrives, which Mails depends on.
			ProcessStartInfo smtpStart = new ProcessStartInfo("bash", "-c \"exec /usr/bin/python3 -u -m aiosmtpd -n -l " + SmtpHost + ":25 > '" + MailLog + "' 2>&1\"") { UseShellExecute = false };
			smtp = Process.Start(smtpStart);
			Port = FreePort();
			Url = "http://127.0.0.1:" + Port + "/";
			ProcessStartInfo start = new ProcessStartInfo("bash", "\"" + Path.Combine(repo, "start.sh") + "\"") { UseShellExecute = false, RedirectStandardOutput = true };
			start.EnvironmentVariables["SITE_ROOT"] = Root;
			start.EnvironmentVariables["PORT"] = Port.ToString();
			start.EnvironmentVariables["FCGI_PORT"] = FreePort().ToString();
			server = Process.Start(start);
			// Redirected output is read and thrown away so the server never blocks on a full pipe.
			server.OutputDataReceived += (s, e) => { };
			server.BeginOutputReadLine();
			// Polls every half second. Once five minutes have passed, the when filter stops
			// catching the WebException and construction fails.
			DateTime until = DateTime.Now.AddMinutes(5);
			while (true)
			{
				try
				{
					using (WebClient probe = new WebClient()) probe.DownloadData(Url + "Styles/Default.css");
					break;
				}
				catch (WebException) when (DateTime.Now < until) { Thread.Sleep(500); }
			}
		}

		public string Db { get { return Path.Combine(Root, "App_Data/news.mdb"); } }

		private Browser admin;

		/// <summary>A browser logged in as the seeded administrator.</summary>
		public Browser Admin
		{
			get
			{
				// The first access logs in. Later accesses reuse the same cookies and session.
				if (admin == null)
				{
					admin = new Browser(this);
					admin.LogInAdmin();
				}
				return admin;
			}
		}

		/// <summary>Rebuilds the site's caches as the administrator does, through admin_maintain.aspx.</summary>
		public void RebuildCaches()
		{
			// Loads the page first, because Submit takes its form from Html.
			Admin.Get("Admin/admin_maintain.aspx");
			Admin.Submit("UpdateCacheBtn");
		}

		public void Dispose()
		{
			// Sends the default kill signal to the bash running start.sh and waits up to 20
			// seconds. It then stops the SMTP server and deletes the copy along with its database.
			Run("kill", server.Id.ToString());
			server.WaitForExit(20000);
			smtp.Kill();
			Directory.Delete(Root, true);
		}

		/// <summary>Runs SQL on the site's database; gives the first column of the first row.</summary>
		public object Sql(string sql)
		{
			// The busy_timeout makes test writes wait up to 30 seconds while the site holds a
			// lock, instead of failing at once.
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + Db + ";Journal Mode=WAL"))
			{
				conn.Open();
				using (SqliteCommand cmd = new SqliteCommand("PRAGMA busy_timeout=30000", conn)) cmd.ExecuteNonQuery();
				// AddMember and AddArticle rely on this to return the new id from their trailing
				// SELECT last_insert_rowid().
				using (SqliteCommand cmd = new SqliteCommand(sql, conn)) return cmd.ExecuteScalar();
			}
		}

		/// <summary>
		/// A null result (no rows) converts to 0.
		/// </summary>
		public long Count(string sql) { return Convert.ToInt64(Sql(sql)); }

		/// <summary>A member as registration stores one, in the group (0: none); an ASCII name, since the cookie holds it. Gives its id.</summary>
		public int AddMember(string name, string password, int group = 0, string email = null, string answer = "answer")
		{
			return Convert.ToInt32(Sql("INSERT INTO Member (MemberName,MemberPass,Groupid,Email,Question,Answer,Job,Edu) VALUES ('" + name + "','" + Function.TextFormat.EncryptPassWord(password) + "'," + group + ",'"
				+ (email ?? name + "@example.com") + "','" + name + "的问题','" + Function.TextFormat.InString(answer) + "','保密','保密'); SELECT last_insert_rowid()"));
		}

		/// <summary>An article of one page (or the given pages) in the column; gives its id.</summary>
		public int AddArticle(string title, int classid = 1, string content = null, bool passed = true, int topic = 0, bool remark = true)
		{
			// Passed and ReMark are written as -1 or 0, the Jet true and false that JetSql also
			// maps to.
			return Convert.ToInt32(Sql("INSERT INTO Article (Classid,Title,Content,Summary,Passed,Topicid,ReMark) VALUES (" + classid + ",'" + title + "','" + (content ?? title + "<caption>正文") + "','摘要',"
				+ (passed ? -1 : 0) + "," + topic + "," + (remark ? -1 : 0) + "); SELECT last_insert_rowid()"));
		}

		/// <summary>The messages the local SMTP server has received, each with its encoded words and base64 body decoded after it.</summary>
		public string[] Mails()
		{
			string log;
			// FileShare.ReadWrite lets the log be read while the SMTP process still has it open
			// for writing.
			using (FileStream f = new FileStream(MailLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using (StreamReader r = new StreamReader(f)) log = r.ReadToEnd();
			// Splits the log on the server's "MESSAGE FOLLOWS" banner lines. Skip(1) drops
			// whatever came before the first message.
			return Regex.Split(log, "-+ MESSAGE FOLLOWS -+").Skip(1).Select(message =>
			{
				// Decodes each header encoded word =?charset?B|Q?text?=. B is base64. With Q,
				// underscores become spaces and =XX becomes a byte. For example,
				// =?utf-8?Q?a=41_b?= gives bytes 61 41 20 62, which read as "aA b".
				string text = Regex.Replace(message, @"=\?([^?]+)\?([QqBb])\?([^?]*)\?=", w => Encoding.GetEncoding(w.Groups[1].Value).GetString(w.Groups[2].Value.ToUpper() == "B"
					? Convert.FromBase64String(w.Groups[3].Value)
					: Regex.Matches(w.Groups[3].Value.Replace('_', ' '), "=([0-9A-Fa-f]{2})|.", RegexOptions.Singleline).Cast<Match>()
						.SelectMany(c => c.Groups[1].Success ? new[] { Convert.ToByte(c.Groups[1].Value, 16) } : Encoding.ASCII.GetBytes(c.Value)).ToArray()));
				// Only the first base64 part is decoded, as UTF-8, and it is appended after the
				// message text.
				Match body = Regex.Match(text, @"Content-Transfer-Encoding: base64.*?\r?\n\r?\n([A-Za-z0-9+/=\r\n]+)", RegexOptions.Singleline);
				return body.Success ? text + Encoding.UTF8.GetString(Convert.FromBase64String(body.Groups[1].Value.Replace("\r", "").Replace("\n", ""))) : text;
			}).ToArray();
		}

		/// <summary>Sets value="..." of an element of Config/AppConfig.config; the site reads it on its next day, or after RebuildCaches.</summary>
		public void SetConfig(string element, string value)
		{
			string file = Path.Combine(Root, "Config/AppConfig.config");
			// Replaces the value in every element with that name. If the element is absent, the
			// file is written back unchanged.
			File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "<" + element + " value=\"[^\"]*\"", "<" + element + " value=\"" + value + "\""));
		}

		public static void Run(string file, string args)
		{
			using (Process p = Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }))
				p.WaitForExit();
		}

		public static int FreePort()
		{
			// Port 0 lets the system choose a free port. The listener is stopped so the caller can
			// bind it.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		private static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from))
				if (!Path.GetFileName(f).StartsWith("news.mdb")) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from))
				if (Path.GetFileName(d) != "obj") Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}
	}

	/// <summary>
	/// Test classes marked [Collection("Site")] share one SiteFixture, created before the first of
	/// them and disposed after the last.
	/// </summary>
	[CollectionDefinition("Site")]
	public class SiteCollection : ICollectionFixture<SiteFixture> { }

	/// <summary>A visitor's browser: cookies, gb2312 pages, forms posted back as the browser posts them.</summary>
	public class Browser
	{
		private readonly SiteFixture site;
		public readonly CookieContainer Cookies = new CookieContainer();
		private readonly HttpClient http;
		public string Html;
		public Uri Location;

		public Browser(SiteFixture site)
		{
			this.site = site;
			// Redirects are followed; Send records the final URL in Location.
			http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = true });
			http.Timeout = TimeSpan.FromMinutes(3);
		}

		public string Get(string path)
		{
			return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(site.Url), path)));
		}

		public string Post(string path, IEnumerable<KeyValuePair<string, string>> fields)
		{
			// Keys and values are URL-encoded as gb2312. The result is pure ASCII, so it is sent
			// as ASCII bytes.
			string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key, SiteFixture.Gb2312) + "=" + HttpUtility.UrlEncode(f.Value ?? "", SiteFixture.Gb2312)));
			// The path resolves against the last page's URL, so an empty or relative form action
			// posts back beside the current page.
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, new Uri(Location ?? new Uri(site.Url), path));
			request.Content = new ByteArrayContent(Encoding.ASCII.GetBytes(body));
			request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
			return Send(request);
		}

		/// <summary>
		/// Posts the form of the current page that holds the named button (or the first form): its
		/// fields as they stand, then the given ones, and the button.
		/// </summary>
		public string Submit(string button, params string[] nameValues)
		{
			// Takes the first form containing name="button", or the first form when button is
			// null. With no match the form is empty and only the given fields are sent.
			string form = Regex.Matches(Html, @"<form\b.*?</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Cast<Match>()
				.Select(m => m.Value).FirstOrDefault(f => button == null || f.Contains("name=\"" + button + "\"")) ?? "";
			List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
			foreach (Match m in Regex.Matches(form, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
			{
				string type = (Attr(m.Value, "type") ?? "text").ToLower(), name = Attr(m.Value, "name");
				if (name == null || type == "submit" || type == "image" || type == "button" || type == "file") continue;
				// Skips unchecked boxes and radios. A "checked" followed by "." or "(" is taken as
				// script rather than the attribute.
				if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(m.Value, @"\schecked\b(?!\s*[.(])")) continue;
				// A checkbox without a value sends "on", as browsers do.
				fields.Add(new KeyValuePair<string, string>(name, Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "")));
			}
			foreach (Match m in Regex.Matches(form, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				fields.Add(new KeyValuePair<string, string>(Attr(m.Value, "name"), HttpUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'))));
			foreach (Match m in Regex.Matches(form, @"<select\b[^>]*>.*?</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				MatchCollection options = Regex.Matches(m.Value, @"<option\b[^>]*>", RegexOptions.IgnoreCase);
				// Uses the selected option, or else the first one, as a browser does for a single
				// select.
				Match chosen = options.Cast<Match>().FirstOrDefault(o => Regex.IsMatch(o.Value, @"\bselected\b")) ?? options.Cast<Match>().FirstOrDefault();
				if (chosen != null) fields.Add(new KeyValuePair<string, string>(Attr(m.Value, "name"), Attr(chosen.Value, "value")));
			}
			// Arguments come in name, value pairs. Every field of that name is removed first, so a
			// null value removes the field, e.g. Submit("Btn", "A", null) sends no A.
			for (int i = 0; i < nameValues.Length; i += 2)
			{
				fields.RemoveAll(f => f.Key == nameValues[i]);
				if (nameValues[i + 1] != null) fields.Add(new KeyValuePair<string, string>(nameValues[i], nameValues[i + 1]));
			}
			if (button != null)
			{
				Match b = Regex.Match(form, "<input\\b[^>]*name=\"" + Regex.Escape(button) + "\"[^>]*>");
				// Sends the pressed button's name and value, so the page can tell which button was
				// pressed.
				fields.Add(new KeyValuePair<string, string>(button, b.Success ? Attr(b.Value, "value") ?? "" : ""));
			}
			// Entities such as &amp; in the action are decoded. A missing action becomes "", which
			// Post resolves to the current page.
			string action = HttpUtility.HtmlDecode(Attr(Regex.Match(form, @"<form\b[^>]*>", RegexOptions.IgnoreCase).Value, "action") ?? "");
			return Post(action, fields);
		}

		public static string Attr(string tag, string name)
		{
			// Only quoted values match. The \s before the name keeps it from matching the end of a
			// longer attribute name.
			Match m = Regex.Match(tag, @"\s" + name + @"\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
		}

		/// <summary>The table row of the current page that shows the text.</summary>
		public string Row(string text)
		{
			// First throws when no row contains the text.
			return Regex.Matches(Html, @"<tr\b.*?</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(text)).Value;
		}

		public string Cookie(string name)
		{
			Cookie c = Cookies.GetCookies(new Uri(site.Url))[name];
			return c == null ? null : c.Value;
		}

		/// <summary>Logs in on the site through the login page's form.</summary>
		public string LogIn(string name, string password)
		{
			Get("memberlogin.aspx");
			return Submit("LoginBtn", "MemberNameTxt", name, "MemberPassTxt", password);
		}

		/// <summary>
		/// Logs in on the site, then to the admin area: the captcha is read as a user reads the picture,
		/// by finding the code that, drawn as verifyimg.aspx draws it, gives the same pixels.
		/// </summary>
		public string LogInAdmin(string name = "admin", string password = "admin888", bool rightCode = true)
		{
			LogIn(name, password);
			Get("Admin/admin_login.aspx");
			string code;
			// Fetched with the same client, so the code belongs to this browser's session. A
			// picture drawn differently from the table throws KeyNotFoundException.
			using (Bitmap image = new Bitmap(new MemoryStream(http.GetByteArrayAsync(new Uri(new Uri(site.Url), "Admin/verifyimg.aspx")).Result)))
				code = Captchas.Value[Pixels(image)];
			// For a wrong code it sends 1111 when the right one is 0000, and 0000 otherwise.
			return Submit("LoginBtn", "AdminNameTxt", name, "AdminPwdTxt", password, "ValidateTxt", rightCode ? code : (code == "0000" ? "1111" : "0000"));
		}

		/// <summary>Each code drawn as verifyimg.aspx draws it, by its pixels.</summary>
		private static readonly Lazy<Dictionary<string, string>> Captchas = new Lazy<Dictionary<string, string>>(() =>
		{
			Dictionary<string, string> codes = new Dictionary<string, string>();
			using (Bitmap image = new Bitmap(60, 22))
			using (Graphics g = Graphics.FromImage(image))
			using (Font font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold))
				for (int n = 0; n < 10000; n++)
				{
					g.Clear(Color.White);
					g.DrawString(n.ToString("0000"), font, Brushes.Black, 4, 2);
					codes[Pixels(image)] = n.ToString("0000");
				}
			return codes;
		});

		private static string Pixels(Bitmap image)
		{
			// Locking as 32bpp ARGB gives the same byte layout whatever the bitmap's own format,
			// so a loaded picture and a drawn one hash alike.
			BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			byte[] bytes = new byte[data.Stride * data.Height];
			Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
			image.UnlockBits(data);
			using (SHA1 sha = SHA1.Create()) return Convert.ToBase64String(sha.ComputeHash(bytes));
		}

		private string Send(HttpRequestMessage request)
		{
			HttpResponseMessage response = http.SendAsync(request).Result;
			// After redirects this is the final URL, which Post resolves paths against.
			Location = response.RequestMessage.RequestUri;
			// The body is always decoded as gb2312, whatever the response headers say.
			Html = Gb2312.GetString(response.Content.ReadAsByteArrayAsync().Result);
			return Html;
		}

		private static Encoding Gb2312 { get { return SiteFixture.Gb2312; } }
	}
}
