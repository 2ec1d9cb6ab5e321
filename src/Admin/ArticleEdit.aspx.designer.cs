namespace DaldeZo.Admin
{
	public partial class ArticleEdit
	{
		protected global::System.Web.UI.WebControls.Button ArticleBtn;
		protected global::System.Web.UI.WebControls.Button PageAdd;
		protected global::System.Web.UI.WebControls.Button PageDel;
		protected global::System.Web.UI.WebControls.TextBox AuthorEmailTxt;
		protected global::System.Web.UI.WebControls.TextBox AuthorTxt;
		protected global::System.Web.UI.WebControls.TextBox NkeyTxt;
		protected global::System.Web.UI.WebControls.TextBox PageTxt;
		protected global::System.Web.UI.WebControls.TextBox SourceTxt;
		protected global::System.Web.UI.WebControls.TextBox SourceUrlTxt;
		protected global::System.Web.UI.WebControls.TextBox SummaryTxt;
		protected global::System.Web.UI.WebControls.TextBox TitleImgTxt;
		protected global::System.Web.UI.WebControls.TextBox TitleTxt;
		protected global::System.Web.UI.WebControls.CheckBox HeadLineChk;
		protected global::System.Web.UI.WebControls.CheckBox HighLightChk;
		protected global::System.Web.UI.WebControls.CheckBox ImgNewsChk;
		protected global::System.Web.UI.WebControls.CheckBox IndexTopChk;
		protected global::System.Web.UI.WebControls.CheckBox MemberNewsChk;
		protected global::System.Web.UI.WebControls.CheckBox PassedChk;
		protected global::System.Web.UI.WebControls.CheckBox ReMarkChk;
		protected global::System.Web.UI.WebControls.CheckBox SortTopChk;
		protected global::System.Web.UI.WebControls.CheckBox VipNewsChk;
		protected global::System.Web.UI.WebControls.RegularExpressionValidator NkeyValRE;
		protected global::System.Web.UI.WebControls.RegularExpressionValidator aClassValRE;
		protected global::FreeTextBoxControls.FreeTextBox PageContent;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator PageContentValR;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator PageValR;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator SummaryValR;
		protected global::System.Web.UI.WebControls.RequiredFieldValidator TitleValR;
		protected global::System.Web.UI.WebControls.DropDownList PageDrop;
		protected global::System.Web.UI.WebControls.DropDownList TopicDrop;
		protected global::System.Web.UI.WebControls.DropDownList aClassDrop;
	}
}
