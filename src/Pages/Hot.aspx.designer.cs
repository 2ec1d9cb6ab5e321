namespace DaldeZo.Pages
{
	public partial class Hot
	{
		protected global::System.Web.UI.WebControls.Repeater ClassList;
	}
}
