namespace DaldeZo.Admin
{
	public partial class Statistic
	{
		protected global::System.Web.UI.WebControls.DataGrid StatisticGrid;
	}
}
