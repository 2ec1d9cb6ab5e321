using System.Data.OleDb;
using System.Net.Mail;
using System.Net.Sockets;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace DaldeZo.Function
{
    #region 特殊结构定义

    /// <summary>
    /// 导航树样式结构
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// This Common is a separate type from DaldeZo.Common because it sits in the
        /// DaldeZo.Function namespace; a using directive for both makes the name ambiguous.
        /// </summary>
        public struct NavTreeSymbol
        {
            public string StrTreeSymbol;
            public string ImgTreeSymbol;
        }
    }

    #endregion
}
