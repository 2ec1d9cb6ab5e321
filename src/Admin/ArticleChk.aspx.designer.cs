namespace DaldeZo.Admin
{
	public partial class ArticleChk
	{
		protected global::System.Web.UI.WebControls.DataGrid ArticleGrid;
		protected global::System.Web.UI.WebControls.Button ChangeClassBtn;
		protected global::System.Web.UI.WebControls.Button CheckBtn;
		protected global::System.Web.UI.WebControls.Button DeleteBtn;
		protected global::System.Web.UI.WebControls.DropDownList ClassDrop;
	}
}
