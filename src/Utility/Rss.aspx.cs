/*
 * Serves an RSS 2.0 feed of the 20 newest passed articles as XML text. An optional numeric Classid
 * narrows the feed to that class and every class beneath it in the navigation site map, collected
 * recursively. The query result fills a data set, and GetXml turns its rows into channel items;
 * the response is then ended.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Xml;
using DaldeZo.Data;
using DaldeZo.Function;
using DaldeZo.Strings;

namespace DaldeZo.Utility
{
    public partial class Rss : System.Web.UI.Page
    {
        private string ApplicationUrl;

        /// <summary>
        /// Comma-separated class ids for the SQL IN list, starting with the requested class and
        /// extended by ShowClass.
        /// </summary>
        private string ClassCollect;
        protected int Classid;
        private XmlNode Node;
        DataSet ds;

        #region Method

        private void DataLoad()
        {
            string SqlWhere = null;
            // Without a valid Classid no filter is added and the feed covers all classes.
            if (StringHandler.CheckIsNumberAndValiable(Request.QueryString["Classid"]))
            {
                Classid = Convert.ToInt32(Request.QueryString["Classid"]);
                ClassCollect = Classid.ToString();
                // Finds the first site map node whose Classid attribute matches; if none matches,
                // only the requested class itself is used.
                for (int i = 0;
                     i < NavigateTree.Document.GetElementsByTagName("siteMapNode").Count;
                     i++)
                {
                    if (
                        NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i).Attributes["Classid"].Value ==
                        Classid.ToString())
                    {
                        Node = NavigateTree.Document.GetElementsByTagName("siteMapNode").Item(i);
                        ShowClass(Node);
                        break;
                    }
                }
                // E.g. class 3 with subclasses 5 and 6 gives " And A.Classid in  (3,5,6)".
                SqlWhere = " And A.Classid in  (" + ClassCollect + ")";
            }
            ds = new DataSet();
            // Newest first by Articleid, limited to 20 rows, joined to aClass for the category
            // name.
            OleDbHelper.
                FillDataset(
                    "Select Top 20 A.Articleid,A.Title,C.ClassName,A.Summary,A.Hits,A.Author,A.AddTime From Article as A Inner Join aClass as C On A.Classid=C.Classid Where A.Passed=true" +
                    SqlWhere + " Order By Articleid Desc", ds, new[] {"Article"});
            ApplicationUrl = ApplicationInfo.ApplicationUrl;
            Response.ContentType = "text/xml";
            Response.Write(GetXml());
            Response.End();
        }

        /// <summary>
        /// Builds the feed by string concatenation; titles, links, authors, categories and
        /// summaries go inside CDATA sections so their markup is not parsed. Must run after the
        /// data set is filled, and it disposes the data set at the end.
        /// </summary>
        private string GetXml()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"gb2312\" ?>" + Environment.NewLine);
            sb.Append("<?xml-stylesheet type=\"text/xsl\" href=\"" + ApplicationInfo.ApplicationPath +
                      "inc/rss.xsl\" version=\"1.0\" ?>" + Environment.NewLine);
            sb.Append("<rss version=\"2.0\">" + Environment.NewLine);
            sb.Append("\t<channel>" + Environment.NewLine);
            sb.Append("\t\t<title>" + ApplicationInfo.ApplicationName + "</title>" + Environment.NewLine);
            sb.Append("\t\t<link><![CDATA[" + ApplicationUrl + "]]></link>" + Environment.NewLine);
            sb.Append("\t\t<description><![CDATA[Exampleco Asp.Net 2.0 新闻系统]]></description>" + Environment.NewLine);
            sb.Append("\t\t<language>zh-CN</language><generator>samplegen</generator>" + Environment.NewLine);
            sb.Append("\t<image>" + Environment.NewLine);
            sb.Append("\t\t<title><![CDATA[" + Common.ConfigInfo.SiteName + "]]></title>" + Environment.NewLine);
            sb.Append("\t\t<url>" + StringHandler.AddFirst(Common.ConfigInfo.Logo, "/") + "</url>" + Environment.NewLine);
            sb.Append("\t\t<link>" + Common.ConfigInfo.Url + "</link>" + Environment.NewLine);
            sb.Append("\t</image>" + Environment.NewLine);
            for (int i = 0; i < ds.Tables["Article"].Rows.Count; i++)
            {
                sb.Append("\t\t<item>" + Environment.NewLine);
                sb.Append("\t\t\t<title><![CDATA[" + ds.Tables["Article"].Rows[i]["Title"] + "]]></title>" +
                          Environment.NewLine);
                // Links use either the query-string page or the rewritten form; e.g. Articleid 42
                // gives "n42." plus the configured extension.
                sb.Append("\t\t\t<link><![CDATA[" + ApplicationUrl +
                          ((!Common.ConfigInfo.Rewriter)
                               ? "shownews.aspx?Newsid=" + ds.Tables["Article"].Rows[i]["Articleid"]
                               : "n" + ds.Tables["Article"].Rows[i]["Articleid"] + "." +
                                 Common.ConfigInfo.UrlRewriteExt) + "]]></link>" + Environment.NewLine);
                sb.Append("\t\t\t<author><![CDATA[" + ds.Tables["Article"].Rows[i]["Author"] + "]]></author>" +
                          Environment.NewLine);
                // The R format gives an RFC 1123 date, e.g. "Mon, 05 Feb 2007 10:00:00 GMT".
                sb.Append("\t\t\t<pubDate>" + string.Format("{0:R}", ds.Tables["Article"].Rows[i]["AddTime"]) +
                          "</pubDate>" + Environment.NewLine);
                sb.Append("\t\t\t<category><![CDATA[" + ds.Tables["Article"].Rows[i]["ClassName"] + "]]></category>" +
                          Environment.NewLine);
                sb.Append("\t\t\t<description><![CDATA[" + ds.Tables["Article"].Rows[i]["Summary"] + "]]></description>" +
                          Environment.NewLine);
                sb.Append("\t\t</item>" + Environment.NewLine);
            }

            sb.Append("\t</channel>" + Environment.NewLine);
            sb.Append("</rss>" + Environment.NewLine);
            ds.Dispose();
            return sb.ToString();
        }

        /// <summary>
        /// Depth-first walk appending every descendant's Classid; e.g. node 3 with children 5
        /// (child 7) and 6 yields "3,5,7,6".
        /// </summary>
        private void ShowClass(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                ClassCollect = ClassCollect + "," + node.ChildNodes[i].Attributes["Classid"].Value;
                ShowClass(node.ChildNodes[i]);
            }
        }

        #endregion

        #region Initialization

        protected void Page_Load(object sender, EventArgs e)
        {
            DataLoad();
        }

        #endregion
    }
}
