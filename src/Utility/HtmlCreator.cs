/*
 * Turns a dynamic page into a static .html file and redirects to that file, rebuilding it when it
 * is more than an hour old. The file query value picks one of three page types, and each needs a
 * numeric id and a numeric page. RequestPath is the .aspx URL with user=creater added, and
 * WritePath is a file name made from a letter, the id and the page. WriteFile fetches RequestPath
 * over HTTP from the same host and saves the body to WritePath.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Net;
using System.IO;
using System.Text;

namespace DaldeZo.Utility
{
	public class HtmlCreator : Page, IRequiresSessionState
	{
		private void DataLoad()
		{
			this.EnableViewState = false;
			string RequestPath = null;
			string WritePath = null;
			string ServerPath = Request.ApplicationPath;
			// A root application reports "/", which would give a double slash once joined with the
			// paths below, so it becomes null. With the application at /site the result is
			// /site/c5p2.html, and at the root it is /c5p2.html.
			ServerPath = (ServerPath == "/") ? null : ServerPath;

			if (((Request.QueryString["file"] == "newslist" && DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["classid"])) || (Request.QueryString["file"] == "shownews" && DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["newsid"])) || (Request.QueryString["file"] == "showtopic" && DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["topicid"]))) && DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["page"]))
			{
				if (Request.QueryString["file"] == "newslist")
				{
					RequestPath = ServerPath + "/newslist.aspx?Classid=" + Request.QueryString["classid"] + "&page=" + Request.QueryString["page"] + "&user=creater";
					// For example, classid=5&page=2 gives the file c5p2.html.
					WritePath = ServerPath + "/c" + Request.QueryString["classid"] + "p" + Request.QueryString["page"] + ".html";
				}
				else if (Request.QueryString["file"] == "shownews")
				{
					RequestPath = ServerPath + "/shownews.aspx?newsid=" + Request.QueryString["newsid"] + "&page=" + Request.QueryString["page"] + "&user=creater";
					WritePath = ServerPath + "/n" + Request.QueryString["newsid"] + "p" + Request.QueryString["page"] + ".html";
				}
				else if (Request.QueryString["file"] == "showtopic")
				{
					// The key is Topicid here but topicid in the check above.
					// HttpRequest.QueryString ignores case, so both read the same value.
					RequestPath = ServerPath + "/showtopic.aspx?Topicid=" + Request.QueryString["Topicid"] + "&page=" + Request.QueryString["page"] + "&user=creater";
					WritePath = ServerPath + "/t" + Request.QueryString["Topicid"] + "p" + Request.QueryString["page"] + ".html";
				}
				else
				{
					Response.Redirect(ServerPath + "/error.aspx?error=dataload");
				}
				if (!File.Exists(Server.MapPath(WritePath)))
				{
					WriteFile(RequestPath, WritePath);
				}
				else
				{
					// The file is rebuilt only when TotalHours exceeds 1. For example, a file
					// written 90 minutes ago gives 1.5 and is rewritten, while one written 40
					// minutes ago is served as it is.
					TimeSpan NowTimeSpan = DateTime.Now - File.GetLastWriteTime(Server.MapPath(WritePath));
					if (NowTimeSpan.TotalHours > 1)
					{
						WriteFile(RequestPath, WritePath);
					}
				}
				Response.Redirect(WritePath);
			}
			else
			{
				Response.Redirect(ServerPath + "/error.aspx?error=dataload");
			}
		}
		
		private void WriteFile(string RequestPath, string WritePath)
		{
			// The page is fetched with plain http on the current host and port. The response is
			// read as gb2312, and the file is overwritten in that same encoding.
			WebRequest webrequest = WebRequest.Create("http://" + Request.Url.Authority + RequestPath);
			WebResponse webresponse = webrequest.GetResponse();
			StreamReader sr = new StreamReader(webresponse.GetResponseStream(), Encoding.GetEncoding("gb2312"));
			string webcontent = sr.ReadToEnd();
			sr.Close();
			StreamWriter sw = new StreamWriter(Server.MapPath(WritePath), false, Encoding.GetEncoding("gb2312"));
			sw.Write(webcontent);
			sw.Close();
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
