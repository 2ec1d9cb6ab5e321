using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Xml;

namespace DaldeZo.Controls
{
    public class CopyRight : System.Web.UI.UserControl
    {
        protected Literal CopyRightLit;

        protected void Page_Load(object sender, EventArgs e)
        {
            XmlDocument CopyRightXD = new XmlDocument();
            CopyRightXD.Load(Server.MapPath("~/Config/CopyRight.xml"));
            string CopyRightText = CopyRightXD.GetElementsByTagName("CopyRight").Item(0).FirstChild.InnerText;
            UserBind UB = new UserBind();
            // RunStatus is called twice, once to test for text and once to append it.
            if (UB.RunStatus() != "")
            {
                CopyRightText += UB.RunStatus();
            }
            CopyRightLit.Text = CopyRightText;
            base.EnableViewState = false;
        }
    }
}
