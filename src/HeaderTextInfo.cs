/*
 * Builds a page's head tags (meta tags, stylesheet link and script links) as one Literal and adds
 * it to the page's Header. The static admin version takes its path and stylesheet from statics
 * that Initialization sets, so Initialization has to be called before GetAdminHeader. The instance
 * version uses fields that the constructor fills and callers can change, and adds a transition
 * meta tag when ConfigInfo.Transition is on.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

namespace DaldeZo
{
	public class HeaderTextInfo
	{
		public string DefaultStyle;
		public string Author;
		public string Description;
		public string Generator;
		/// <summary>
		/// Not set in the constructor, so it stays null unless a caller sets it; null concatenates
		/// as empty and leaves the stylesheet href relative to the page.
		/// </summary>
		public string DefaultScriptPath;
		public string KeyWords;
		
		public static string AdminStyle;
		public static string AdminScriptPath;

		private static Literal HeaderLit;
		private StringBuilder StrDefaultHeader;
		private static StringBuilder StrAdminHeader;

		public HeaderTextInfo()
		{
			DefaultStyle = "Styles/Default.css";
			Author = "newsauthor";
			Description = "示范新闻系统, ASP.NET 2.0";
			Generator = "Visual Studio 2005, C# 2.0, ASP.NET 2.0";
			// Copied when the object is built, so an existing instance does not pick up a later
			// config reload.
			KeyWords = Common.ConfigInfo.KeyWords;
		}

		public static void GetAdminHeader(Page CustomPage, string AppendScript)
		{
			// These locals hide the static fields of the same names. A new Literal is made on
			// every call because a control can belong to only one page header.
			StringBuilder StrAdminHeader = new StringBuilder();
			Literal HeaderLit = new Literal();
			StrAdminHeader.Append("\r\n\t<meta name=\"author\" content=\"newsauthor\" />" + Environment.NewLine);
			StrAdminHeader.Append("\t<meta name=\"description\" content=\"示范新闻系统, Visual Studio 2005\" />" + Environment.NewLine);
			StrAdminHeader.Append("\t<meta name=\"generator\" content=\"Visual Studio 2005, C# 2.0\" />" + Environment.NewLine);
			StrAdminHeader.Append("\t<meta name=\"keywords\" content=\"示范 ASP.NET 2.0 新闻系统\" />" + Environment.NewLine);
			StrAdminHeader.Append("\t<meta http-equiv=\"content-type\" content=\"text/html; charset=gb2312\" />" + Environment.NewLine);
			// After Initialization this gives "../Styles/Admin_Default.css"; if Initialization
			// never ran, both parts are null and the href is empty.
			StrAdminHeader.Append("\t<link href=\"" + AdminScriptPath + AdminStyle + "\" rel=\"stylesheet\" type=\"text/css\" />" + Environment.NewLine);
			StrAdminHeader.Append("\t<script language=\"javascript\" src=\"" + AdminScriptPath + "JScript/Media.js\" type=\"text/javascript\"></script>" + Environment.NewLine);
			StrAdminHeader.Append("\t<script language=\"javascript\" src=\"" + AdminScriptPath + "JScript/ShowDialog.js\" type=\"text/javascript\"></script>" + Environment.NewLine);
			StrAdminHeader.Append("\t<script language=\"javascript\" src=\"" + AdminScriptPath + "JScript/Pop.js\" type=\"text/javascript\"></script>" + Environment.NewLine);
			// Extra markup from the caller goes after the standard tags; a null value adds
			// nothing.
			HeaderLit.Text = StrAdminHeader.ToString() + AppendScript;

			CustomPage.Header.Controls.Add(HeaderLit);
		}

		public void GetDefaultHeader(Page CustomPage, string AppendScript)
		{
			// Replaced with a new builder on each call, so calling again on the same instance does
			// not repeat the tags from the last call.
			StrDefaultHeader = new StringBuilder();
			Literal HeaderLit = new Literal();
			StrDefaultHeader.Append("\r\n\t<meta name=\"author\" content=\"" + Author + "\" />" + Environment.NewLine);
			StrDefaultHeader.Append("\t<meta name=\"description\" content=\"" + Description + "\" />" + Environment.NewLine);
			StrDefaultHeader.Append("\t<meta name=\"generator\" content=\"" + Generator + "\" />" + Environment.NewLine);
			StrDefaultHeader.Append("\t<meta name=\"keywords\" content=\"" + KeyWords + "\" />" + Environment.NewLine);
			StrDefaultHeader.Append("\t<meta http-equiv=\"content-type\" content=\"text/html; charset=gb2312\" />" + Environment.NewLine);

			if (Common.ConfigInfo.Transition)
			{
				// Added only when the Transition setting is on.
				StrDefaultHeader.Append("\t<meta content=\"BlendTrans(Duration=0.1)\" http-equiv=\"Page-Exit\" />" + Environment.NewLine);
			}

			StrDefaultHeader.Append("\t<link href=\"" + DefaultScriptPath + DefaultStyle + "\" rel=\"stylesheet\" type=\"text/css\" />" + Environment.NewLine);
			StrDefaultHeader.Append("\t<script language=\"javascript\" src=\"" + DefaultScriptPath + "JScript/Media.js\" type=\"text/javascript\"></script>" + Environment.NewLine);
			StrDefaultHeader.Append("\t<script language=\"javascript\" src=\"" + DefaultScriptPath + "JScript/ShowDialog.js\" type=\"text/javascript\"></script>" + Environment.NewLine);
			HeaderLit.Text = StrDefaultHeader.ToString() + AppendScript;

			CustomPage.Header.Controls.Add(HeaderLit);
		}

		public static void Initialization()
		{
			// Clears the shared builder if it already exists instead of making a new one, so
			// repeated calls start from empty text.
			if (HeaderLit == null)
			{
				HeaderLit = new Literal();
			}

			if (StrAdminHeader != null)
			{
				StrAdminHeader.Remove(0, StrAdminHeader.Length);
			}
			else
			{
				StrAdminHeader = new StringBuilder();
			}

			// GetAdminHeader depends on these two values; Global's Application_Start and admin
			// pages both call this method.
			AdminScriptPath = "../";
			AdminStyle = "Styles/Admin_Default.css";
		}
	}
}
