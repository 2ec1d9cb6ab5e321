namespace DaldeZo.Admin
{
	public partial class BulletinAdd
	{
		protected global::System.Web.UI.WebControls.Button BulletinAddBtn;
		protected global::FreeTextBoxControls.FreeTextBox BulletinBodyTxt;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator BulletinBodyValR;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator BulletinTitleValR;
		protected global::System.Web.UI.WebControls.TextBox BulletinTitleTxt;
		protected global::System.Web.UI.WebControls.TextBox EndDateTxt;
	}
}
