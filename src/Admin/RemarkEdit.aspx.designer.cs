namespace DaldeZo.Admin
{
	public partial class RemarkEdit
	{
		protected global::System.Web.UI.WebControls.TextBox RemarkBodyTxt;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator RemarkBodyValR;
		protected global::System.Web.UI.WebControls.Button RemarkEditBtn;
	}
}
