/*
 * Signs a member out by expiring the name and password cookies. It then shows a page that returns
 * to index.aspx after five seconds through a meta refresh, while a script counts the seconds down
 * on screen.
 */
namespace DaldeZo.Pages
{
	using System;
	using System.Web.UI;
	using Function;

	public partial class MemberLogout : BasePage
	{
		protected UserControl UC_CopyRight;

		private void DataLoad()
		{
			// Setting Expires to now tells the browser to drop each cookie on this response.
			Response.Cookies["MemberName"].Expires = DateTime.Now;
			Response.Cookies["MemberPass"].Expires = DateTime.Now;
			Header.Title = ApplicationInfo.ApplicationName + " - 用户注销";			
			HeaderTextInfo Info=new HeaderTextInfo();
			Info.DefaultStyle = DaldeZo.Common.ConfigInfo.StyleSheet;
			// Clock writes into an element named Rest, which the page markup must provide. It
			// ticks from 5 once every 1000 ms to match the five-second refresh.
			string AppendHead = "\r\n\t<meta content=\"5; url=index.aspx\" http-equiv=\"refresh\" />\r\n\t"+
				"<script language=\"javascript\" type=\"text/javascript\">\r\n\t\t<!--\r\n\t\t"+
				"var time = 5;\r\n\t\t"+
				"function Clock() {\r\n\t\t\t"+
				"Rest.innerHTML = time;\r\n\t\t\t"+
				"if (time > 0) {\r\n\t\t\t\ttime--;\r\n\t\t\t\t"+
				"setTimeout(\"Clock()\",1000);\r\n\t\t\t}\r\n\t\t}\r\n\t\t"+
				"// -->\r\n\t</script>\r\n";
			Info.GetDefaultHeader(this,AppendHead);	
			EnableViewState = false;
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
