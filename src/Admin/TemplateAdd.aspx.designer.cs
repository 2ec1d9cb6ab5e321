namespace DaldeZo.Admin
{
	public partial class TemplateAdd
	{
		protected global::System.Web.UI.WebControls.CheckBox DefaultChk;
		protected global::System.Web.UI.WebControls.TextBox FileUrlTxt;
		protected global::System.Web.UI.WebControls.TextBox PicUrlTxt;
		protected global::System.Web.UI.WebControls.TextBox TemplateNameTxt;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator FileUrlValR;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator TemplateNameValR;
		protected global::System.Web.UI.WebControls.DropDownList TemplateSortDrop;
	}
}
