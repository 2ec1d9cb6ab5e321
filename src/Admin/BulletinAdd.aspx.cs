/*
 * Admin page for adding a bulletin, open only to sessions that AdminCheck allows into the
 * "Bulletin" area. The first load sets up the rich-text body box, the page header, the validators
 * and the button script. A valid submit inserts the bulletin, then writes a log row, then goes
 * back to the bulletin list.
 */
namespace DaldeZo.Admin
{
	public partial class BulletinAdd : System.Web.UI.Page
	{
		protected void BulletinAddBtn_Click(object sender,System.EventArgs e)
		{
			// The redirect at the end runs whether or not the page is valid, so a post that fails
			// validation returns to the list without saving anything.
			if(Page.IsValid)
			{
				//********写入数据库
				Data.OleDbHelper.ExecuteNonQuery
					("Insert Into aBulletin (BulletinTitle,BulletinBody,MemberName,EndDate) Values('"+Function.TextFormat.InString(BulletinTitleTxt.Text)+"','"+BulletinBodyTxt.InDataBaseText+"','"+Function.TextFormat.InString(Request.Cookies["MemberName"].Value)+"',#"+System.Convert.ToDateTime(EndDateTxt.Text).ToString("yyyy-MM-dd HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture)+"#)");
				//********写入日志
				Data.OleDbHelper.ExecuteNonQuery
					("Insert Into Logs (MemberName,LogContent) Values('"+Function.TextFormat.InString(Request.Cookies["MemberName"].Value)+"','添加公告')");
			}
			Response.Redirect("admin_bulletin.aspx");
		}
		//********数据载入
		private void DataLoad()
		{
			BulletinBodyTxt.ConvertMedia=true;
			BulletinBodyTxt.AutoConfigure=FreeTextBoxControls.AutoConfigure.EnableAll;
			Header.Title=ApplicationInfo.ApplicationName+" - 添加公告";
			HeaderTextInfo.Initialization();
			// Passes an extra script tag for DateInput.js, to be emitted in the admin header.
			HeaderTextInfo.GetAdminHeader(this,"\t<script language=\"javascript\" src=\"../JScript/DateInput.js\" type=\"text/javascript\"></script>\r\n");
			// On the first click of a valid form, the script switches the button to the waiting
			// label. A second click while that label shows disables the button, so it cannot post
			// again.
			BulletinAddBtn.OnClientClick="if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
			//********载入验证控件
			BulletinTitleValR.ControlToValidate="BulletinTitleTxt";
			BulletinBodyValR.ControlToValidate="BulletinBodyTxt";
			//********禁用VIEWSTATE
			BulletinTitleTxt.EnableViewState=false;
			EndDateTxt.EnableViewState=false;
			BulletinAddBtn.EnableViewState=false;
		}
		//********初始化
		protected void Page_Load(object sender,System.EventArgs e)
		{
			// AdminCheck.Check sets RedirectPage before it returns false, so the redirect target
			// is read only after a failed check.
			if(!AdminCheck.Check(this,"Bulletin"))
			{
				Response.Redirect(AdminCheck.RedirectPage);
				return;
			}
			if(!Page.IsPostBack)
				DataLoad();
		}
	}
}
