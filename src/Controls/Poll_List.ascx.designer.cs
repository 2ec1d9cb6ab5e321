namespace DaldeZo.Controls
{
	public partial class PollList
	{
		protected global::System.Web.UI.WebControls.Literal NoPollLit;
		protected global::System.Web.UI.WebControls.Repeater VoteItemsList;
	}
}
