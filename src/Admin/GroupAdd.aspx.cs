/*
 * Lets an administrator with member rights create a member group. A name and six permission flags
 * from check boxes are inserted into the Groups table, then a log row is written and the browser
 * goes back to the group list. Controls and header are set up only on the first request, since
 * every post ends in a redirect.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Web.SessionState;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    public class GroupAdd : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        protected CheckBox ArticleChk;
        protected CheckBox BulletinChk;
        protected CheckBox ClassChk;
        protected Button GroupAddBtn;
        protected HtmlForm GroupAddForm;
        protected TextBox GroupNameTxt;
        protected RequiredFieldValidator GroupNameValR;
        protected CheckBox LinkChk;
        protected CheckBox MaintainChk;
        protected CheckBox MemberChk;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!AdminCheck.Check(this,"Member"))
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
            else
            {
                if (!IsPostBack)
                {
                    DataLoad();
                }
            }
        }


        //数据加载
        private void DataLoad()
        {
            // Header text is set only on the first GET; a postback always ends in the redirect to
            // the group list and needs no header.
            Header.Title = ApplicationInfo.ApplicationName + " - 添加新闻";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, null);

            // The first valid click swaps the caption to the wait text and submits; a click while
            // the caption already shows it disables the button, so the group is not posted twice.
            GroupAddBtn.OnClientClick =
                "if (this.value == '" + "请稍候……" + "') this.disabled = true; " +
                "else if (Page_ClientValidate()) this.value = '" + "请稍候……" + "';";

            GroupNameValR.ControlToValidate = "GroupNameTxt";

            // View state is off for the inputs and the button; text box and check box values still
            // arrive with the posted form, so nothing else has to be kept.
            GroupNameTxt.EnableViewState = false;
            ArticleChk.EnableViewState = false;
            BulletinChk.EnableViewState = false;
            ClassChk.EnableViewState = false;
            MemberChk.EnableViewState = false;
            LinkChk.EnableViewState = false;
            MaintainChk.EnableViewState = false;
            GroupAddBtn.EnableViewState = false;
        }

        //添加会员分组
        protected void GroupAddBtn_Click(object sender, EventArgs e)
        {
            if ((Page.IsValid == true))
            {
                // The flags are concatenated as True or False text, in the column order Article,
                // Bulletin, Class, Member, Link, Maintain, which the check boxes after the name
                // must follow.
                OleDbHelper.ExecuteNonQuery("Insert Into Groups (GroupName,Article,Bulletin,Class,Member,Link,Maintain) Values('" +
                    TextFormat.InString(GroupNameTxt.Text) + "'," + ArticleChk.Checked + "," + BulletinChk.Checked + ","
                    + ClassChk.Checked + "," + MemberChk.Checked + "," + LinkChk.Checked + "," + MaintainChk.Checked + ")");
                OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','添加会员分组')");
            }
            Response.Redirect("admin_group.aspx");
        }
    }
}
