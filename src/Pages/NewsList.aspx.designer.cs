namespace DaldeZo.Pages
{
	public partial class NewsList
	{
		protected global::System.Web.UI.WebControls.Repeater ArticleList;
		protected global::System.Web.UI.WebControls.PlaceHolder ClassPicPH;
	}
}
