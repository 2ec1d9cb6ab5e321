/*
 * Turns the "error" query value into an HTML message held in RunError, with a back link or a home
 * link. The "close" case reads its text from Config/State.xml. Every other known value has a fixed
 * message, and unknown or missing values fall to the default case. After choosing the message,
 * DataLoad sets the title and default header and turns off view state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

namespace DaldeZo.Pages
{
    public partial class Error : System.Web.UI.Page, IRequiresSessionState
    {
        protected System.Web.UI.UserControl UC_CopyRight;
        protected string RunError;
        
        private void DataLoad()
        {
            
            // Matching is exact and case-sensitive. "Close" or a missing value (null) falls
            // through to the default case.
            string Error = Request.QueryString["error"];
            
            switch(Error)
            {
                //关闭
                case "close":

                    XmlDocument XmlDoc = new XmlDocument();
                    // MapPath resolves this relative path against the current request's folder.
                    // The text is the first child of the first Message element.
                    XmlDoc.Load(Server.MapPath("Config/State.xml"));
                    RunError = XmlDoc.GetElementsByTagName("Message").Item(0).FirstChild.InnerText;
                    break;
                    
                //数据库加载失败
                case "dataload":

                    RunError = "<p>未能正确加载数据。</p><p><a href=\"javascript:history.back()\">返回上一页</a></p>";
                    break;
                    
                //数据库保存失败
                case "datawrite":

                    RunError = "<p>数据写入失败。</p><p><a href=\"javascript:history.back()\">返回上一页</a></p>";
                    break;
                    
                //禁止登陆
                case "login":
                
                    RunError = "<p>本站已禁止用户登陆。</p><p><a href=\"index.aspx\">返回网站首页</a></p>";
                    break;
                
                //未登录状态
                case "logout":
                
                    RunError = "<p>未登录用户无法使用此服务。</p><p><a href=\"memberlogin.aspx\">会员登陆</a></p>";
                    break;
                    
                //修改失败
                case "modify":
                
                    RunError = "<p>修改失败，邮箱已被别人使用。</p><p><a href=\"javascript:history.back()\">重新填写资料</a></p>";
                    break;
                
                //非VIP会员
                case "notvip":
                
                    RunError = "<p>本站已关闭该功能,目前此服务仅限VIP会员使用。</p><p><a href=\"javascript:history.back()\">返回上一页</a></p>";
                    break;
                
                //注册失败
                case "reg":
                
                    RunError = "<p>注册失败，用户名或邮箱已被别人使用。</p><p><a href=\"javascript:history.back()\">重新填写注册信息</a></p>";
                    break;
                    
                //禁止注册
                case "rejectreg":
                
                    RunError = "<p>本站已禁止用户注册。</p><p><a href=\"index.aspx\">返回网站首页</a></p>";
                    break;
                    
                //禁止频繁刷新
                case "refresh":
                
                    RunError = "<p>站点已启用防刷新策略，请不要频繁刷新页面。</p><p><a href=\"javascript:history.back()\">返回上一页</a></p>";
                    break;
                    
                //新闻不存在或未通过审核
                case "notpassed":
                
                    RunError = "<p>新闻不存在或未通过审核。</p><p><a href=\"index.aspx\">返回网站首页</a></p>";
                    break;

                // These two keys are mixed case and must be sent exactly as written.
                case "NoAccess":
                    RunError = "<p>对不起，您没有访问的权限。</p><p><a href=\"index.aspx\">返回网站首页</a></p>";
                    break;
               case "FileNotFound":
                    RunError = "<p>您访问的网页没有找到，请确认您的输入是否正确。</p><p><a href=\"index.aspx\">返回网站首页</a></p>";
                    break;
                //其它错误
                default:
                    
                    // Any unmatched value, including none at all, gets the generic retry message.
                    RunError = "<p>发生未知错误，请重试。</p><p><a href=\"javascript:history.back()\">返回上一页</a></p>";
                    break;
            }

            Header.Title = ApplicationInfo.ApplicationName;
            
            // An instance of HeaderTextInfo is used here, with DefaultStyle taken from the site
            // configuration.
            HeaderTextInfo MyHeaderText = new HeaderTextInfo();
            MyHeaderText.DefaultStyle = Common.ConfigInfo.StyleSheet;
            MyHeaderText.GetDefaultHeader(this, null);
            //页面与ViewState无关
            this.EnableViewState = false;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
                // DataLoad runs on every request, postbacks included, since there is no IsPostBack
                // check.
                DataLoad();
        }
 
    }
}
