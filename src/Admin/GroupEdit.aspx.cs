/*
 * Admin page for editing one member group, selected by the id query value. It requires the
 * "Member" permission. The first load copies the group's name and six permission flags into the
 * form. A valid submit writes them back with an Update, logs the change and returns to the group
 * list. Group 1 is loaded for display only, with the form and button disabled. The click handler
 * reads id from the query string again, so the form must post back to the same URL.
 */
using System;

namespace DaldeZo.Admin
{
	public partial class GroupEdit : System.Web.UI.Page
	{
		private System.Data.IDataReader DataReader;
		private void DataLoad()
		{
			// The conditions short-circuit. A missing or empty id goes to the error redirect, a
			// non-numeric id throws from Convert.ToInt32, and zero or a negative value also goes
			// to the error redirect.
			if(Request.QueryString["id"]!=null&&Request.QueryString["id"]!=""&&Convert.ToInt32(Request.QueryString["id"])>0)
			{
				//********显示原会员组
				if(Convert.ToInt32(Request.QueryString["id"])==1)
				{
					GroupEditForm.Disabled=true;
					GroupEditBtn.Enabled=false;
				}
				// Select * is read by ordinal, so the table's column order must match. Column 1 is
				// the name, column 2 is skipped, and columns 3 to 8 feed the six checkboxes, for
				// example GetBoolean(3) sets ArticleChk.
				DataReader=Data.OleDbHelper.ExecuteReader("Select * From Groups Where Groupid="+Convert.ToInt32(Request.QueryString["id"]));
                if (DataReader.Read())
                {
                    GroupNameTxt.Text = Function.TextFormat.OutString(DataReader.GetString(1));
                    ArticleChk.Checked = DataReader.GetBoolean(3);
                    BulletinChk.Checked = DataReader.GetBoolean(4);
                    ClassChk.Checked = DataReader.GetBoolean(5);
                    MemberChk.Checked = DataReader.GetBoolean(6);
                    LinkChk.Checked = DataReader.GetBoolean(7);
                    MaintainChk.Checked = DataReader.GetBoolean(8);
                    DataReader.Close();
                }
                else
                {
                    // The reader is closed on both branches before leaving. The return keeps the
                    // header setup from running after a failed load.
                    DataReader.Close();
                    Response.Redirect("admin_error.aspx?error=dataload");
                    return;
                }
                Header.Title = ApplicationInfo.ApplicationName + " - 修改会员组";
				HeaderTextInfo.Initialization();
				HeaderTextInfo.GetAdminHeader(this,null);
				GroupEditBtn.OnClientClick="if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
				GroupNameValR.ControlToValidate="GroupNameTxt";
				//********禁用VIEWSTATE
				GroupNameTxt.EnableViewState=false;
				ArticleChk.EnableViewState=false;
				BulletinChk.EnableViewState=false;
				ClassChk.EnableViewState=false;
				MemberChk.EnableViewState=false;
				LinkChk.EnableViewState=false;
				MaintainChk.EnableViewState=false;
				GroupEditBtn.EnableViewState=false;
			}
			else
			{
				Response.Redirect("admin_error.aspx?error=dataload");
			}
		}
		//********提交事件
		protected void GroupEditBtn_Click(object sender,EventArgs e)
		{
			if(Page.IsValid)
			{
				//********更新数据库
				Data.OleDbHelper.ExecuteNonQuery
					("Update Groups Set GroupName='"+Function.TextFormat.InString(GroupNameTxt.Text)+"',Article="+ArticleChk.Checked+",Bulletin="+BulletinChk.Checked+",Class="+ClassChk.Checked+",Member="+MemberChk.Checked+",Link="+LinkChk.Checked+",Maintain="+MaintainChk.Checked+" Where Groupid="+Convert.ToInt32(Request.QueryString["id"]));
				//********写入日志
				Data.OleDbHelper.ExecuteNonQuery
					("Insert Into Logs (MemberName,LogContent) Values('"+Function.TextFormat.InString(Request.Cookies["MemberName"].Value)+"','修改会员分组')");
			}
			// Reached whether or not the update ran.
			Response.Redirect("admin_group.aspx");
		}
		protected void Page_Load(object sender,EventArgs e)
		{
			if(!AdminCheck.Check(this,"Member"))
			{
				Response.Redirect(AdminCheck.RedirectPage);
				return;
			}
			if(!Page.IsPostBack)
				DataLoad();
		}
	}
}
