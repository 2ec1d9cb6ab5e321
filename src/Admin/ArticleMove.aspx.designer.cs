namespace DaldeZo.Admin
{
	public partial class ArticleMove
	{
		protected global::System.Web.UI.WebControls.Button MoveBtn;
		protected global::System.Web.UI.WebControls.DropDownList NewClassDrop;
		protected global::System.Web.UI.WebControls.DropDownList OldClassDrop;
	}
}
