/*
 * Renders the member status panel shown inside a frame. When both member cookies are present,
 * DataLoad looks up an unlocked Member row matching them. A match fills MemberName, AdminLink and
 * VipLink and hides the LogPH placeholder. No match expires both cookies and hides LoginTbl. The
 * DisplayLogin script copies this page's body into the parent's LoginWin element, or goes to
 * ../index.aspx when the page is opened on its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.OleDb;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Utility
{
	public class LoginFrame : Page, IRequiresSessionState
	{
		protected string AdminLink;
		protected HtmlTable LoginTbl;
		protected PlaceHolder LogPH;
		protected string MemberName;
		protected string VipLink;
		
		private void DataLoad()
		{
			if (DaldeZo.Strings.StringHandler.CheckValiable(Request.Cookies["MemberName"]) && DaldeZo.Strings.StringHandler.CheckValiable(Request.Cookies["MemberPass"]))
			{
				IDataReader DataReader = OleDbHelper.ExecuteReader("Select MemberName,AddNum,Groupid,Vip From Member Where MemberName='" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "' And MemberPass='" + TextFormat.InString(Request.Cookies["MemberPass"].Value) + "' And MemberLock=false");
				if (DataReader.Read())
				{
					MemberName = DataReader.GetString(0);
					// Groupid above 0 gives the admin link. Otherwise the Vip flag chooses between
					// the VIP member link and the ordinary member link.
					AdminLink = (Convert.ToInt32(DataReader.GetValue(2)) > 0) ? "<a href=\"Admin/admin_login.aspx\" target=\"_blank\">进入管理</a>" : ((DataReader.GetBoolean(3) == true) ? "<a href=\"memberlist.aspx\" target=\"_blank\">您是本站VIP会员</a>" : "<a href=\"memberlist.aspx\" target=\"_blank\">您是本站普通会员</a>");
					// Because && binds tighter than ||, the recommend-news link appears for VIP
					// non-admins, or for everyone when AddNews is set. For example, an admin with
					// AddNews off gets only the my-news link. The AddNum count is shown in both
					// forms.
					VipLink = (DataReader.GetBoolean(3) == true && Convert.ToInt32(DataReader.GetValue(2)) <= 0 || Common.ConfigInfo.AddNews) ? "<a href=\"newsadd.aspx\" target=\"_blank\">我要推荐新闻</a>&nbsp;<a href=\"memberprofile.aspx\" target=\"_blank\" title=\"我添加的新闻\">(" + DataReader.GetValue(1) + ")</a>" : "<a href=\"memberprofile.aspx\" target=\"_blank\" title=\"我添加的新闻\">我添加的新闻</a>&nbsp;(" + DataReader.GetValue(1) + ")";
					LogPH.Visible = false;
				}
				else
				{
					// Setting Expires to the current time on the response cookies makes the
					// browser drop them, so the next request is treated as logged out.
					Response.Cookies["MemberName"].Expires = DateTime.Now;
					Response.Cookies["MemberPass"].Expires = DateTime.Now;
					LoginTbl.Visible = false;
				}
				DataReader.Close();
			}
			else
			{
				LoginTbl.Visible = false;
			}

			// The script is written into the head through InnerHtml, and it replaces whatever the
			// head held before except the title set on the next line.
			Header.InnerHtml = "\r\n\t<script type=\"text/javascript\">\r\n\t<!--\r\n\t\tfunction DisplayLogin() {\r\n\t\t\tvar LoginWin = parent.document.getElementById('LoginWin');\r\n\t\t\tif (LoginWin) {\r\n\t\t\t\tvar SelfContext = document.body.innerHTML;\r\n\t\t\t\tLoginWin.innerHTML = SelfContext;\r\n\t\t\t} else if (self == top) {\r\n\t\t\t\tlocation = \"../index.aspx\";\r\n\t\t\t}\r\n\t\t}\r\n\t// -->\r\n\t</script>\r\n";
			Header.Title = ApplicationInfo.ApplicationName + " - 会员登陆";
			
			this.EnableViewState = false;
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
