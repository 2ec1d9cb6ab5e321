/*
 * Site map page; every load sets the title, adds the default head tags with the configured
 * stylesheet and turns off view state.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace DaldeZo.Pages
{
    public partial class NavigateMap : BasePage
    {
        private void DataLoad()
        {
            Header.Title = ApplicationInfo.ApplicationName + " - 网站地图";

            HeaderTextInfo _HeaderTextInfo = new HeaderTextInfo();

            // StyleSheet is the value LoadStateInfo read from AppConfig.config.
            _HeaderTextInfo.DefaultStyle = Common.ConfigInfo.StyleSheet;
            _HeaderTextInfo.GetDefaultHeader(this, null);

            this.EnableViewState = false;
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            DataLoad();
        }
    }
}
