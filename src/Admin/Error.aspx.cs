using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin {
	public class Error : System.Web.UI.Page {
		protected string RunError;
		protected System.Web.UI.WebControls.Literal CopyRight;

		private void DataLoad() {
			string strError = Request.QueryString["error"];
			// Matching is exact and case-sensitive. A missing parameter (null) or any unlisted
			// value falls to default, so ?error=CantLog shows the unknown-error text.
			switch (strError){
				case "cantlog":
					RunError = "<p>对不起，您不是网站管理员，没有登陆权限。</p><p><a href=\"../index.aspx\" target=\"_top\">返回网站首页</a></p>";break;
				case "cantmanage":
					RunError = "<p>对不起，您没有管理此功能的权限。</p><p><a href=\"admin_main.aspx\">返回管理首页</a></p>";break;
				case "dataload":
					RunError = "<p>未能正确加载数据。</p><p><a href=\"admin_main.aspx\">返回管理首页</a></p>";break;
				case "logout":
					RunError = "<p>请先以会员身份登录</p><p><a href=\"../memberlogin.aspx\" target=\"_top\">会员登陆</a></p>";break;
				case "modify":
					RunError = "<p>修改失败，用户名或邮箱已被别人使用。</p><p><a href=\"javascript:history.back()\">重新填写资料</a></p>";break;
				case "reg":
					RunError = "<p>注册失败，用户名或邮箱已被别人使用。</p><p><a href=\"javascript:history.back()\">重新填写资料</a></p>";break;
				case "noreceive":
					RunError = "<p>请选择接收邮件的会员。</p><p><a href=\"javascript:history.back()\">重新填写</a></p>";break;
				case "notreg":
					RunError = "<p>您只有注册本程序才能使用本功能！</p><p><a href=\"admin_main.aspx\">返回管理首页</a></p>";break;
				default:
					RunError = "<p>发生未知错误，请重试。</p><p><a href=\"admin_main.aspx\">返回管理首页</a></p>";
					break;
			}
			this.EnableViewState = false;
			this.Header.Title = ApplicationInfo.ApplicationName + " - 管理错误";
			// Only this page sets AdminStyle, and it does so after Initialization and before
			// GetAdminHeader builds the header.
			HeaderTextInfo.Initialization();
			HeaderTextInfo.AdminStyle = "Styles/Default.css";
			HeaderTextInfo.GetAdminHeader(this,null);
			CopyRight.Visible = true;
			CopyRight.Text = "Copyright (C) 样例软件 2005-2006 Powered ExampleAuthor";
		}
		protected void Page_Load(object sender, System.EventArgs e) {
			DataLoad();
		}
	}
}
