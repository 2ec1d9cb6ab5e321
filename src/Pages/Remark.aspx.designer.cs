namespace DaldeZo.Pages
{
	public partial class Remark
	{
		protected global::System.Web.UI.WebControls.PlaceHolder CanRemarkPH;
		protected global::System.Web.UI.WebControls.Repeater RemarkList;
	}
}
