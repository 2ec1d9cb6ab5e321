namespace DaldeZo.Admin
{
	public partial class GroupEdit
	{
		protected global::System.Web.UI.WebControls.CheckBox ArticleChk;
		protected global::System.Web.UI.WebControls.CheckBox BulletinChk;
		protected global::System.Web.UI.WebControls.CheckBox ClassChk;
		protected global::System.Web.UI.WebControls.CheckBox LinkChk;
		protected global::System.Web.UI.WebControls.CheckBox MaintainChk;
		protected global::System.Web.UI.WebControls.CheckBox MemberChk;
		protected global::System.Web.UI.WebControls.Button GroupEditBtn;
		protected global::System.Web.UI.HtmlControls.HtmlForm GroupEditForm;
		protected global::System.Web.UI.WebControls.TextBox GroupNameTxt;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator GroupNameValR;
	}
}
