namespace DaldeZo.Admin
{
	public partial class Key
	{
		protected global::System.Web.UI.WebControls.Button DeleteBtn;
		protected global::System.Web.UI.WebControls.DataGrid KeyGrid;
	}
}
