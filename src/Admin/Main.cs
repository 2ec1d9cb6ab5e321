/*
 * Renders the admin home page, which sums up the signed-in user's permissions next to server,
 * process and runtime figures. Page_Load runs DataLoad on every request once the Admin session
 * value and the MemberName cookie exist, and otherwise sends the user to the login page. DataLoad
 * fills protected string fields that the page markup outputs. Its helper methods each return a
 * fixed fallback label when a call throws. It also times its own run in milliseconds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Management;

using DaldeZo.Data;

namespace DaldeZo.Admin
{
    /// <summary>
    /// 系统主页
    /// </summary>
    public class Main : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        #region 变量申明
        protected String AdminLevel, AspNetCpu, AspNetN, CpuSum, CpuType, MachineName, MemberName, ServerApp, ServerAppN;
        protected String ServerArea, ServerCache, ServerFso, ServerNet, ServerOS, ServerPath, ServerSessions, ServerSoft;
        protected String ServerName, ServerStart, ServerTimeOut, PrStart, RunTime;
        protected System.Web.UI.WebControls.Literal BulletinLit, VersionTxt;
        #endregion

        /// <summary>
        /// 检测组件支持
        /// </summary>
        /// <param name="Obj">组件的prog id值</param>
        /// <returns>返回是否支持某个功能部件</returns>
        private string Check(string Obj)
        {
            // Reports the component as available only if Server.CreateObject succeeds for the
            // given ProgID; any exception gives the "not supported" label.
            try
            {
                Server.CreateObject(Obj);

                return "支持";
            }
            catch
            {
                return "不支持";
            }
        }

        /// <summary>
        /// 数据载入
        /// </summary>
        private void DataLoad()
        {
            DateTime StartTime = DateTime.Now;

            //获取管理组名
            MemberName = Server.HtmlEncode(Request.Cookies["MemberName"].Value);
            // A session value of 1 marks the super administrator; any other value is used as the
            // Groupid to look up.
            if (Convert.ToInt32(Session["Admin"]) == 1)
            {
                AdminLevel = "<br />您是系统超级管理员，拥有最高权限。<br />";
            }
            else
            {
                // Reads the group name and six permission flags, in the column order that the
                // GetBoolean indexes 1 to 6 below depend on.
                IDataReader dr = OleDbHelper.ExecuteReader("Select GroupName,Article,Bulletin,Class,Member,Link,Maintain From Groups Where Groupid=" + Convert.ToInt32(Session["Admin"]));

                // If no group row matches, AdminLevel stays null and the page shows no permission
                // summary.
                if (dr.Read())
                {
                    System.Text.StringBuilder Power = new System.Text.StringBuilder();
                    Power.Append("<br />所属用户组：" + Server.HtmlEncode(dr.GetString(0)) + "<br /><br />\r\n");
                    // Each flag becomes a green tick when true and a red cross when false.
                    Power.Append("新闻管理：" + (dr.GetBoolean(1) ? "<span style='color: #00cc33'>√</span>\r\n" : "<span style='color: Red'>×</span>") + "<br />\r\n");
                    Power.Append("公告/调查管理：" + (dr.GetBoolean(2) ? "<span style='color: #00cc33'>√</span>\r\n" : "<span style='color: Red'>×</span>") + "<br />\r\n");
                    Power.Append("分类管理：" + (dr.GetBoolean(3) ? "<span style='color: #00cc33'>√</span>\r\n" : "<span style='color: Red'>×</span>") + "<br />\r\n");
                    Power.Append("会员管理：" + (dr.GetBoolean(4) ? "<span style='color: #00cc33'>√</span>\r\n" : "<span style='color: Red'>×</span>") + "<br />\r\n");
                    Power.Append("友情链接管理：" + (dr.GetBoolean(5) ? "<span style='color: #00cc33'>√</span>\r\n" : "<span style='color: Red'>×</span>") + "<br />\r\n");
                    Power.Append("系统维护：" + (dr.GetBoolean(6) ? "<span style='color: #00cc33'>√</span>\r\n" : "<span style='color: Red'>×</span>") + "<br />\r\n");

                    AdminLevel = Power.ToString();
                }
                dr.Close();
            }

            // The following figures are read from the process environment and from IIS server
            // variables, and stored as they come for display.
            ServerOS = Environment.OSVersion.ToString();
            CpuSum = Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS");
            CpuType = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
            ServerSoft = Request.ServerVariables["SERVER_SOFTWARE"];
            MachineName = Server.MachineName;
            ServerName = Request.ServerVariables["SERVER_NAME"];
            ServerPath = Request.ServerVariables["APPL_PHYSICAL_PATH"];
            ServerNet = ".NET CLR " + Environment.Version.ToString();

            TimeSpan TimeZone = DateTime.Now - DateTime.UtcNow;
            // Local time minus UTC in hours, with a plus sign only for positive offsets; for
            // example UTC+8 shows "+8", UTC-5 shows "-5", and UTC shows "0".
            ServerArea = TimeZone.TotalHours > 0 ? "+" + TimeZone.TotalHours.ToString() : TimeZone.TotalHours.ToString();

            ServerTimeOut = Server.ScriptTimeout.ToString();
            // TickCount counts milliseconds since the system started, so dividing by 3,600,000
            // gives hours; for example 7,200,000 shows "2.00".
            ServerStart = (Environment.TickCount / 3600000.0).ToString("N2");

            PrStart = GetPrStart();
            AspNetN = GetAspNetN();
            AspNetCpu = GetAspNetCpu();
            // These are counts of items held in session state, application state and the cache,
            // not counts of users.
            ServerSessions = Session.Contents.Count.ToString();
            ServerApp = Application.Contents.Count.ToString();
            ServerCache = Cache.Count.ToString();
            ServerAppN = GetServerAppN();

            ServerFso = Check("Scripting.FileSystemObject");
            // The unit label is appended after the raw number has been copied.
            ServerTimeOut += "毫秒";

            #region 载入系统版本信息
            // Version text comes from a new ApplicationInfo instance, while the title uses the
            // static ApplicationName.
            this.VersionTxt.Visible = true;
            ApplicationInfo AInfo = new ApplicationInfo();
            VersionTxt.Text = AInfo.VersionInfo;
            #endregion
            //设置页头
            Header.Title = ApplicationInfo.ApplicationName + " - 系统管理";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);

            // Page view state is turned off because all output is rebuilt on every request.
            this.EnableViewState = false;

            DateTime End = DateTime.Now;
            TimeSpan Span = End - StartTime;
            // Elapsed time from the start of DataLoad to here, so it covers the group query and
            // every probe above.
            RunTime = Span.TotalMilliseconds.ToString();
        }

        /// <summary>
        /// 获取当前程序启动时间
        /// </summary>
        /// <returns>返回当前程序启动时间</returns>
        private string GetPrStart()
        {
            try
            {
                System.Diagnostics.Process PrInfo = System.Diagnostics.Process.GetCurrentProcess();
                // Formats the start time of the current process; any exception, for example from
                // restricted process access, gives the "unknown" label.
                return PrInfo.StartTime.ToString();
            }
            catch
            {
                return "未知";
            }
        }

        /// <summary>
        /// 获取当前进程内存
        /// </summary>
        /// <returns>返回当前进程内存</returns>
        private string GetAspNetN()
        {
            try
            {
                System.Diagnostics.Process PrInfo = System.Diagnostics.Process.GetCurrentProcess();
                // Working set in bytes divided by 1024 twice gives megabytes; for example
                // 52,428,800 bytes shows "50.00M".
                return (PrInfo.WorkingSet64 / 1024.0 / 1024).ToString("N2") + "M";
            }
            catch
            {
                return "未知";
            }
        }

        /// <summary>
        /// 获取当前进程CPU使用时间
        /// </summary>
        /// <returns>返回当前进程CPU使用时间</returns>
        private string GetAspNetCpu()
        {
            try
            {
                System.Diagnostics.Process PrInfo = System.Diagnostics.Process.GetCurrentProcess();
                // Total CPU time used by this process, in whole seconds with no decimals.
                return PrInfo.TotalProcessorTime.TotalSeconds.ToString("N0");
            }
            catch
            {
                return "未知";
            }
        }

        /// <summary>
        /// 获取当前应用程序内存使用量
        /// </summary>
        /// <returns>返回当前应用程序内存使用量</returns>
        private string GetServerAppN()
        {
            try
            {
                // Managed heap size without forcing a collection, converted to megabytes in the
                // same way as GetAspNetN.
                return (GC.GetTotalMemory(false) / 1024.0 / 1024).ToString("N2") + "M";
            }
            catch
            {
                return "未知";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Requires the Admin session value and the MemberName cookie; DataLoad reads the
            // cookie without checking it, so it must exist before the call.
            if (Session["Admin"] != null && Request.Cookies["MemberName"] != null && Request.Cookies["MemberName"] != null)
            {
                DataLoad();
            }
            else
                Response.Redirect("admin_login.aspx");
        }
    }
}
