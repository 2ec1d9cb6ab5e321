/*
 * Lets an administrator with "Bulletin" permission edit one row of the aBulletin table, chosen by
 * the "id" query-string value. On the first GET, Page_Load checks permission and calls DataLoad.
 * DataLoad reads the title, body and end date into the controls and the EndDate field, then sets
 * up the header, the client click script and the validators. A missing or non-positive id, or no
 * matching row, sends the user to the error page instead. On postback the click handler writes the
 * edited values back for the same id, adds a Logs row naming the cookie's MemberName, and returns
 * to the bulletin list.
 */
namespace DaldeZo.Admin
{
    using DaldeZo.Data;
    using DaldeZo.Function;
    using System;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using FreeTextBoxControls;

    /// <summary>
    /// 模块名: BulletinEdit
    /// 概要:   公告编辑
    /// 详细:   编辑公告
    /// 完成日期: 2005-3-21
    /// 修改日志:
    ///    修改人 修改功能 日期 备注
    ///    管理员信息和权限取信息统一从Cookie回传
    ///    增加公告编辑权限
    /// </summary>	
    public class BulletinEdit : System.Web.UI.Page, IRequiresSessionState
    {
        #region 数据定义
        protected System.Web.UI.WebControls.TextBox BulletinTitleTxt;
        protected FreeTextBoxControls.FreeTextBox BulletinBodyTxt;
        protected System.Web.UI.WebControls.TextBox EndDateTxt;
        protected System.Web.UI.WebControls.Button BulletinEditBtn;
        //数据验证控件判断


        protected System.Web.UI.WebControls.RequiredFieldValidator BulletinTitleValR;
        protected System.Web.UI.WebControls.RequiredFieldValidator BulletinBodyValR;
        /// <summary>
        /// End date as a short date string for the markup to show; it is set only in DataLoad, so
        /// it stays null on postbacks.
        /// </summary>
        protected string EndDate;
        /// <summary>
        /// DataLoad closes this reader on both the found and the not-found branch before going on
        /// or redirecting.
        /// </summary>
        private System.Data.IDataReader DataReader;
        #endregion
        protected System.Web.UI.HtmlControls.HtmlForm BulletinEditForm;

        #region 函数定义

        /// <summary>
        /// 修改公告
        /// </summary>
        protected void BulletinEditBtn_Click(object sender, System.EventArgs e)
        {
            DateTime EndDateValue;
            // Nothing is written unless every validator passes and the end date text parses as a
            // date; the redirect below happens either way.
            if (Page.IsValid && DateTime.TryParse(EndDateTxt.Text, out EndDateValue))
            {
                // The id is read again from the query string, so the postback must keep the same
                // URL. The date goes into the SQL text between # delimiters. The title passes
                // through TextFormat.InString and the body uses the editor's InDataBaseText.
                OleDbHelper.ExecuteNonQuery("Update aBulletin Set BulletinTitle='" + TextFormat.InString(BulletinTitleTxt.Text) + "',BulletinBody='" + BulletinBodyTxt.InDataBaseText + "',EndDate=#" + EndDateValue.ToShortDateString() + "# Where Bulletinid=" + Convert.ToInt32(Request.QueryString["id"]));
                // The affected row count of the update is not checked, so this log row is added
                // even when no bulletin matched. The MemberName cookie must be present.
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改公告')");
            }
            // Runs after a saved edit and after failed validation alike, so the user always lands
            // on the list page.
            Response.Redirect("admin_bulletin.aspx");

        }

        /// <summary>
        /// 载入数据
        /// </summary>
        private void DataLoad()
        {
            // The order of the tests matters: null and empty are rejected before Convert.ToInt32
            // runs. Example: id=0 fails the last test and goes to the error page, while a
            // non-numeric id throws in the conversion.
            if (Request.QueryString["id"] != null && Request.QueryString["id"] != "" && Convert.ToInt32(Request.QueryString["id"]) > 0)
            {
                //按传入的系统编号获取公告内容
                DataReader = OleDbHelper.ExecuteReader("Select BulletinTitle,BulletinBody,EndDate From aBulletin Where Bulletinid=" + Convert.ToInt32(Request.QueryString["id"]));
                if (DataReader.Read())
                {

                    // Editor options are set before its Text is assigned.
                    BulletinBodyTxt.ConvertMedia = true;
                    BulletinBodyTxt.AutoConfigure = AutoConfigure.Alternate;
                    //公告标题
                    BulletinTitleTxt.Text = TextFormat.OutString(DataReader.GetValue(0).ToString());
                    BulletinBodyTxt.Text = DataReader.GetValue(1).ToString();
                    //单独取出时间部分
                    EndDate = DataReader.GetDateTime(2).ToShortDateString();
                    DataReader.Close();

                    // Header setup is reached only when the record exists, because the other
                    // branches redirect.
                    Header.Title = ApplicationInfo.ApplicationName + " - 编辑公告";
                    HeaderTextInfo.Initialization();
                    HeaderTextInfo.GetAdminHeader(this, "	<script language=\"javascript\" src=\"../JScript/DateInput.js\" type=\"text/javascript\"></script>\r\n");

                    //注册按钮事件
                    BulletinEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                    // Validators are bound to their controls here rather than in markup.
                    BulletinTitleValR.ControlToValidate = "BulletinTitleTxt";
                    BulletinBodyValR.ControlToValidate = "BulletinBodyTxt";

                    // View state is off for these controls because their values come back in the
                    // posted form; DataLoad does not run on postback to refill them.
                    BulletinTitleTxt.EnableViewState = false;
                    EndDateTxt.EnableViewState = false;
                    BulletinEditBtn.EnableViewState = false;
                }
                else
                {
                    DataReader.Close();
                    Response.Redirect("admin_error.aspx?error=dataload");
                }
            }
            else
            {
                Response.Redirect("admin_error.aspx?error=dataload");
            }
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The permission check runs on every request, before the click handler. A failed check
            // redirects, and Response.Redirect ends the response.
            if (AdminCheck.Check(this, "Bulletin"))
            {
                // Loading only on the first request keeps the user's posted edits from being
                // overwritten by database values.
                if (!Page.IsPostBack)
                {
                    DataLoad();
                }
            }
            else
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
        }
        #endregion
    }
}
