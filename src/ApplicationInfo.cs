using System;
using System.Configuration;
using System.Web;
using System.Reflection;

using DaldeZo.Strings;

namespace DaldeZo
{
	/// <summary>
	/// ApplicationInfo 的摘要说明。
	/// </summary>
	public class ApplicationInfo
	{
        #region 多种信息

        /// <summary>
        /// 得到部分应用程序信息。
        /// </summary>
        public	string	VersionInfo
        {
            get
            {
                return "<!-- 示例软件 --><table cellpadding=\"0\" cellspacing=\"0\" width=\"90%\"><tr><td>示例软件新闻系统个人版，版本号：" + Ver 
                    + "</td></tr><tr><td align=\"right\">程序设计：devauthor<br />版权所有 &copy; 2005-2006</td></tr></table>";
            }
        }

		public	string	Ver
		{
			get
			{
				string	strAssemblyVersion	=	Assembly.GetAssembly(this.GetType()).FullName;
				string[]	strVersionInfo	=	strAssemblyVersion.Split(',');
				return	strVersionInfo[1].Substring(9);
			}
		}

        #endregion

        #region 应用程序的三个相关属性

        /// <summary>
        /// 版权信息。
        /// </summary>
        public const string CopyRight	=	"Copyright (C) 示例软件 2005-2006 Powered devauthor";

		/// <summary>
		/// Login area markup: an empty LoginWin span plus a hidden iframe loading
		/// Utility/LoginFrame.aspx, a path resolved relative to the page that emits it.
		/// </summary>
		public const string LoginWindow=	"<table cellpadding=\"0\" cellspacing=\"0\" width=\"100%\"><tr><td align=\"center\"><span id=\"LoginWin\"></span><iframe src=\"Utility/LoginFrame.aspx\" style=\"display: none\"></iframe></td></tr></table>";

        /// <summary>
        /// 应用程序的名称。
        /// </summary>
        private static	string	AppName	=	null;

        /// <summary>
        /// 应用程序的名称。
        /// </summary>
        public	static	string	ApplicationName
        {
            // Not cached: each read re-runs GetApplicationName, so a changed SiteName takes effect
            // on the next read.
            get
            {
                GetApplicationName();
                return	AppName;
            }
        }

        /// <summary>
        /// 应用程序的虚拟目录。
        /// </summary>
        private static	string	AppPath	=	null;

        /// <summary>
        /// 应用程序的虚拟目录。
        /// </summary>
        public	static	string	ApplicationPath
        {
            get
            {
                GetApplicationPath();
                return	AppPath;
            }
        }

        /// <summary>
        /// 得到应用程序的URL。
        /// </summary>
        public	static	string	ApplicationUrl
        {
            get
            {
                // The scheme is fixed to http whatever the request used. Host and port come from
                // the current request.
                return	"http://" + HttpContext.Current.Request.Url.Authority + ApplicationPath;
            }
        }

        /// <summary>
        /// 应用程序的物理路径。
        /// </summary>
        private	static	string	PhysicalAppPath	=	null;

        /// <summary>
        /// 应用程序的物理路径。
        /// </summary>
        public	static	string	PhysicalApplicationPath
        {
            get
            {
                GetPhysicalApplicationPath();
                return	PhysicalAppPath;
            }
        }
        #endregion

        #region 获取各个配置属性值的方法

        private static void GetApplicationName()
        {
            string	strName	=	Common.ConfigInfo.SiteName;
            // A null SiteName falls back to the ApplicationName app setting.
            AppName	=	(null == strName ) ? ConfigurationManager.AppSettings["ApplicationName"] : strName;
        }

        /// <summary>
        /// 获取应用程序虚拟目录。
        /// </summary>
        private static void GetApplicationPath()
        {
            // Only the first call reads the request. After that the static value is reused for
            // every request, so it keeps the application path seen by that first request.
            if (null == AppPath)
            {
                string	strAppPath	=	HttpContext.Current.Request.ApplicationPath;
                //	最后一级必须是‘/’。
                AppPath	=	StringHandler.AddLast(strAppPath, "/");
            }
        }

        /// <summary>
        /// 获取应用程序物理路径。
        /// </summary>
        private static void GetPhysicalApplicationPath()
        {
            if (null == PhysicalAppPath)
            {
                // Cached the same way as AppPath, on first use only.
                PhysicalAppPath	=	HttpContext.Current.Request.PhysicalApplicationPath;
            }
        }

        #endregion
    }
}
