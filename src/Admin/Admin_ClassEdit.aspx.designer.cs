namespace DaldeZo.Admin
{
	public partial class ClassEdit
	{
		protected global::System.Web.UI.WebControls.CheckBox AddNews;
		protected global::System.Web.UI.WebControls.CheckBox ChildClassTempChk;
		protected global::System.Web.UI.WebControls.CheckBox ChildCodeChk;
		protected global::System.Web.UI.WebControls.CheckBox ChildNewsTempChk;
		protected global::System.Web.UI.WebControls.CheckBox ChildStyleChk;
		protected global::System.Web.UI.WebControls.CheckBox ImgClass;
		protected global::System.Web.UI.WebControls.CheckBox OnClassChk;
		protected global::System.Web.UI.WebControls.CheckBox OnNavChk;
		protected global::System.Web.UI.WebControls.CheckBox ShowPicChk;
		protected global::System.Web.UI.WebControls.Button ClassEditBtn;
		protected global::System.Web.UI.WebControls.TextBox ClassNameTxt;
		protected global::System.Web.UI.WebControls.TextBox ClassPicTxt;
		protected global::System.Web.UI.WebControls.TextBox ClassSummaryTxt;
		protected global::System.Web.UI.WebControls.TextBox LinkUrlTxt;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator ClassNameValR;
		protected global::System.Web.UI.WebControls.DropDownList ClassTempDrop;
		protected global::System.Web.UI.WebControls.DropDownList NewsTempDrop;
		protected global::System.Web.UI.WebControls.DropDownList SkinDrop;
		protected global::System.Web.UI.WebControls.DropDownList aClassDrop;
		protected global::FreeTextBoxControls.FreeTextBox HeadCodeTxt;
		protected global::FreeTextBoxControls.FreeTextBox FootCodeTxt;
	}
}
