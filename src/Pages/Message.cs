/*
 * Guestbook page that lists GuestBook entries twenty per page, newest first, and adds new entries
 * from its form. DataLoad runs only on the first request and sets up paging links, the list, the
 * page header and the validators. MessageAddBtn_Click inserts the entry and then redirects to
 * message.aspx, so the list is rebuilt by a fresh request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo;
using DaldeZo.Function;
using DaldeZo.Data;


namespace DaldeZo.Pages
{
    /// <summary>
    /// Message 的摘要说明
    /// </summary>
    public class Message : BasePage,IRequiresSessionState
    {
     
        protected TextBox ContentTxt;

        protected RequiredFieldValidator ContentValR;

        protected UserControl UC_CopyRight;

        protected TextBox EmailTxt;

        protected RequiredFieldValidator EmailValR;

        protected RegularExpressionValidator EmailValRE;

        /// <summary>
        /// Number shown for the first entry on the current page, counting down from the total row
        /// count.
        /// </summary>
        protected int Layer;

        protected Button MessageAddBtn;

        protected HtmlForm MessageForm;

        protected DataList MessageList;

        protected string NextPrev;

        protected string Pagination;

        protected TextBox TitleTxt;

        protected RequiredFieldValidator TitleValR;

        protected UserControl UC_NavigateList;

        protected TextBox UserNameTxt;

        protected RequiredFieldValidator UserNameValR;

        private void DataLoad()
        {
            PagedDataSet PagedDataSet = new PagedDataSet();
            // The page number comes from the query string; a missing value converts to 0.
            PagedDataSet.DataSource("GuestBook", "Messageid", "*", "Messageid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            NextPrev = PagedLink.GetNextPrev("message.aspx", PagedDataSet.PageCount, PagedDataSet.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("message.aspx", PagedDataSet.PageCount, PagedDataSet.CurrentPage, false, true);
            // Example: 45 rows on page 2 gives 45 − 20 = 25. The 20 must match the page size
            // passed above.
            Layer = PagedDataSet.RowsCount - ((PagedDataSet.CurrentPage - 1) * 20);
            // The connection stays open only while the reader is bound to the list.
            PagedDataSet.Connection.Open();
            MessageList.DataSource = PagedDataSet.SelectCommand.ExecuteReader();
            MessageList.DataBind();
            PagedDataSet.Connection.Close();
            PagedDataSet.Dispose();
            Header.Title = ApplicationInfo.ApplicationName + " - 意见反馈";
            HeaderTextInfo header = new HeaderTextInfo();
            header.DefaultStyle = Common.ConfigInfo.StyleSheet;
            header.GetDefaultHeader(this, null);
            // After validation passes, the first click changes the button label, and a second
            // click disables the button.
            MessageAddBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
            TitleValR.ControlToValidate = "TitleTxt";
            ContentValR.ControlToValidate = "ContentTxt";
            EmailValR.ControlToValidate = "EmailTxt";
            EmailValRE.ControlToValidate = "EmailTxt";
            EmailValRE.ValidationExpression = "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";
            UserNameValR.ControlToValidate = "UserNameTxt";
            // The form fields do not keep view state, since the page redirects after every submit.
            TitleTxt.EnableViewState = false;
            ContentTxt.EnableViewState = false;
            EmailTxt.EnableViewState = false;
            UserNameTxt.EnableViewState = false;
            MessageAddBtn.EnableViewState = false;
        }
        protected void MessageAddBtn_Click(object sender, EventArgs e)
        {
            if (Page.IsValid)
            {
                // Each field passes through a TextFormat routine suited to its kind, and the
                // client IP comes from REMOTE_ADDR.
                string[] values = { "Insert Into GuestBook (Title,Caller,Content,CallerEmail,CallerIP) Values('", TextFormat.InString(TitleTxt.Text), "','", TextFormat.InString(UserNameTxt.Text), "','", TextFormat.InMultiLine(ContentTxt.Text), "','", TextFormat.InStrUrl(EmailTxt.Text), "','", Request.ServerVariables["REMOTE_ADDR"], "')" };
                OleDbHelper.ExecuteNonQuery(string.Concat(values));
            }
            // The redirect happens whether or not validation passed.
            Response.Redirect("message.aspx");
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                DataLoad();
            }
        }
    }
}
