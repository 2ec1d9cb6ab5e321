/*
 * Base page for site pages. It builds HTML fragments (hover pop-up links, a breadcrumb path, a
 * title with an optional image) and offers small database helpers. The pop counter gives each
 * pop-up span a distinct id within one page instance, so several calls on one request do not
 * collide. Site URL, style sheet path and site name are read from configuration when the page
 * object is created.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using DaldeZo.Data;
using DaldeZo.Strings;
using DaldeZo.Function;
using System.Security.Cryptography;

namespace DaldeZo
{
    /// <summary>
    /// BasePage 的摘要说明
    /// </summary>
    public class BasePage : Page
    {
        /// <summary>
        /// Suffix for the next pop-up id. It starts at 0 on each page instance and goes up by one
        /// after each GetPopMessage.
        /// </summary>
        int pop;
        protected string CurrentUrl = ApplicationInfo.ApplicationUrl;
        protected string StyleSheetPath = Common.ConfigInfo.StyleSheetPath;//CSS路徑
        protected string HtmlTitle = Common.ConfigInfo.SiteName;//網站名稱
        string commandText;
        public BasePage()
        {
        }
        protected string GetPopMessage(string popmessage)
        {
            return this.GetPopMessage(null, false, popmessage);
        }
        protected string GetPopMessage(string Message, bool ImageMessage, string PopMessage)
        {
            return this.GetPopMessage(Message, ImageMessage, null, PopMessage);
        }
        /// <summary>
        /// A null Message gets a default label. ImageMessage replaces Message with the hint image
        /// even when Message was given, and a null Href becomes "#". For example, the first call
        /// produces an anchor calling show('pop0') and a span with id pop0; the second uses pop1.
        /// </summary>
        protected string GetPopMessage(string Message, bool ImageMessage, string Href, string PopMessage)
        {
            if (Message == null)
            {
                Message = "[提示]";
            }
            if (ImageMessage)
            {
                Message = "<img src='" + ApplicationInfo.ApplicationPath + "images/hint.gif' />";
            }
            if (Href == null)
            {
                Href = "#";
            }
            string result=
            "<a href=\"" + Href +
                "\" onmouseover=\"show('pop" + this.pop.ToString() +
                "')\" onmouseout=\"hide('pop" +
                this.pop.ToString() +
                "')\"/>" + Message +
                "</a><span id=\"pop" +
                this.pop.ToString() + "\" style=\"text-align:left;\" class=\"pop\">" +
                PopMessage + "</span>";
            this.pop++;
            return result;
        }
        /// <summary>
        /// Adds the given markup as a literal at the end of the target page's head.
        /// </summary>
        protected void AddDefaultHeader(Page CustomPage, string AppendScript)
        {
            Literal DefaultScript = new Literal();
            DefaultScript.Text = AppendScript;
            CustomPage.Header.Controls.Add(DefaultScript);
        }
        protected string GetCurrentPath(string pathName)
        {
            return this.GetCurrentPath(pathName, null);
        }
        protected string GetCurrentPath(string pathName, string symbol)
        {
            return GetCurrentPath(pathName, symbol, null);
        }

        /// <summary>
        /// pathName is required. For the separator, imagePath wins over symbol, and the arrow is
        /// used only when both are null. For example, GetCurrentPath("News") gives the home link,
        /// &amp;nbsp;, →, &amp;nbsp;News.
        /// </summary>
        protected string GetCurrentPath(string pathName, string symbol, string imagePath)
        {
            if (pathName == null)
            {
                throw new Exception("必须填写文件路径名称");
            }
            string HtmlText = "<a href=\"index.aspx\" title=\"返回首页\">首页</a>&nbsp;";
            if (imagePath != null)
            {
                HtmlText += "<img src=\"" + imagePath + "\" />";
            }
            else if (symbol != null)
            {
                HtmlText += symbol;
            }
            else
            {
                HtmlText += "→";
            }
            HtmlText += "&nbsp;" + pathName;
            return HtmlText;
        }

        /// <summary>
        /// ClassName
        /// </summary>
        protected string GetClassName(int ClassID)
        {
            // ClassID is an int, so it is concatenated as plain digits.
            commandText = "Select ClassName From aClass Where Classid=" + ClassID;
            return OleDbHelper.ExecuteScalar(commandText).ToString();
        }
        protected string GetTitlePic(string TitleName, string Imagepath)
        {
            if (TitleName == null)
            {
                TitleName = "";
            }
            // An empty Imagepath returns the title alone. Otherwise the image tag comes before the
            // title, separated by a non-breaking space.
            if (Imagepath != string.Empty && Imagepath.Length > 0)
            {
                Imagepath = "<img src=\"" + Imagepath + "\" />";
                return Imagepath + "&nbsp;" + TitleName;
            }
            else
            {
                return TitleName;
            }
        }
        /// <summary>
        /// Binds every aClass row to a new Repeater added to the page, then data-binds the whole
        /// page.
        /// </summary>
        protected void TopList(int id)
        {
            Repeater ArticleRpt = new Repeater();
            ArticleRpt.ID = "ArticleRpt";
            ArticleRpt.DataSource = OleDbHelper.ExecuteDataset("Select * From aClass");
            ArticleRpt.DataBind();
            this.Controls.Add(ArticleRpt);
            this.DataBind();
        }
    }
}
