namespace DaldeZo.Admin
{
	public partial class Skin
	{
		protected global::System.Web.UI.WebControls.Button DeleteBtn;
		protected global::System.Web.UI.WebControls.DataGrid SkinGrid;
	}
}
