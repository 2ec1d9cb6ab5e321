using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DaldeZo.Utility
{
    public class Imprint : System.Web.UI.Page, IRequiresSessionState
    {
        protected Literal AppNameLit;
        protected Literal AuthorLit;
        protected Literal CopyRightLit;
        protected Literal DotNetVerLit;
        protected Literal EditionLit;
        protected HtmlHead Head1;
        protected Literal VerLit;

        private void DataLoad()
        {
            this.EnableViewState = false;

            Header.Title = ApplicationInfo.ApplicationName + " - 版本信息";
            HeaderTextInfo ini = new HeaderTextInfo();
            ini.DefaultScriptPath = "../";
            // The base tag with target _self makes links on this page open in the same browsing
            // context.
            ini.GetDefaultHeader(this, @"	<base target=""_self"" />
");
            AppNameLit.Text = "蓝海新闻系统";
            AuthorLit.Text = "pwalker";
            EditionLit.Text = GetEdition;
            // VerLit and DotNetVerLit both receive the same runtime version text.
            VerLit.Text = GetDotNetVer;
            DotNetVerLit.Text = GetDotNetVer;
            CopyRightLit.Text = "Copyright (C) 蓝海 2005-2006 Powered pwalker";
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            DataLoad();
        }

        /// <summary>
        /// Environment.Version is the version of the running common language runtime, prefixed here
        /// with ".NET Framework ".
        /// </summary>
        protected string GetDotNetVer
        {
            get
            {
                return ".NET Framework " + Environment.Version.ToString();
            }
        }

        protected string GetEdition
        {
            get
            {
                return "Free For Personal";
            }
        }
    }
}
