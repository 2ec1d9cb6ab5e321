/*
 * Handles visitor sign-up when the site configuration allows registration. On the first GET,
 * DataLoad does one of three things. With no "agree" query value it shows only the agreement
 * table. With that value it hides the table and prepares the full form: defaults, client scripts,
 * validator targets and patterns. When registration is off it redirects to an error page. On a
 * valid postback RegBtn_Click escapes each text field and turns away a name or e-mail already in
 * Member. Otherwise it inserts a row in which empty optional fields become SQL null, sets cookies
 * and goes to the home page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DaldeZo.Function;

namespace DaldeZo.Pages
{
	/// <summary>
	///模块名: MemberReg
	///概要:   会员注册
	///详细:   其中数据验证控件要通过后才能执行保存动作,用户名验证未通过
	///        则表示该用户名已经存在,这样可以给出该用户名已经存在的提示
	///完成日期: 2005-2-28
	///</summary>
	public class MemberReg : BasePage, IRequiresSessionState
	{
		#region 数据定义

        /// <summary>
        /// All of these inputs have view state switched off in DataLoad, so they rely on posted
        /// form values alone.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox MemberNameTxt;
        protected System.Web.UI.WebControls.TextBox MemberPassTxt;
        protected System.Web.UI.WebControls.TextBox ReMemberPassTxt;
        protected System.Web.UI.WebControls.TextBox EmailTxt;
        protected System.Web.UI.WebControls.CheckBox HideEmailChk;
        protected System.Web.UI.WebControls.TextBox QuestionTxt;
        protected System.Web.UI.WebControls.TextBox AnswerTxt;
        protected System.Web.UI.WebControls.TextBox QQTxt;
        protected System.Web.UI.WebControls.TextBox IcqTxt;
        protected System.Web.UI.WebControls.TextBox MsnTxt;
        protected System.Web.UI.WebControls.TextBox RealNameTxt;
        protected System.Web.UI.WebControls.RadioButtonList SexRadl;
        protected System.Web.UI.WebControls.TextBox BirthdayTxt;
        protected System.Web.UI.WebControls.CheckBox BirthdayChk;
        protected System.Web.UI.WebControls.TextBox PhotoTxt;
        protected System.Web.UI.WebControls.DropDownList BloodTypeDrop;
        protected System.Web.UI.WebControls.TextBox CountryTxt;
        protected System.Web.UI.WebControls.TextBox ProvinceTxt;
        protected System.Web.UI.WebControls.TextBox CityTxt;
        protected System.Web.UI.WebControls.TextBox PhoneTxt;
        protected System.Web.UI.WebControls.TextBox AddressTxt;
        protected System.Web.UI.WebControls.TextBox PostcodeTxt;
        protected System.Web.UI.WebControls.DropDownList JobDrop;
        protected System.Web.UI.WebControls.DropDownList EduDrop;
        protected System.Web.UI.WebControls.TextBox SchoolTxt;
        protected System.Web.UI.WebControls.DropDownList GroupDrop;
        protected System.Web.UI.WebControls.TextBox IntroductionTxt;
		protected System.Web.UI.WebControls.Button RegBtn;
        //数据验证控件判断
        protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassValR;
        protected System.Web.UI.WebControls.CompareValidator MemberPassValC;
        protected System.Web.UI.WebControls.RegularExpressionValidator PostcodeValRE;
        protected System.Web.UI.WebControls.RegularExpressionValidator QQValRE;
        protected System.Web.UI.WebControls.RegularExpressionValidator IcqValRE;
        protected System.Web.UI.WebControls.RegularExpressionValidator EmailValRE;
        protected System.Web.UI.WebControls.RegularExpressionValidator MsnValRE;
        protected System.Web.UI.WebControls.RequiredFieldValidator QuestionValR;
        protected System.Web.UI.WebControls.RequiredFieldValidator AnswerValR;
        protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValR;
        protected System.Web.UI.WebControls.RegularExpressionValidator MemberNameValRE;
        protected System.Web.UI.WebControls.RequiredFieldValidator ReMemberPassValR;
        protected System.Web.UI.WebControls.RequiredFieldValidator EmailValR;

        protected System.Web.UI.HtmlControls.HtmlForm RegForm;
        protected System.Web.UI.UserControl UC_NavigateList;
        protected System.Web.UI.UserControl UC_CopyRight;
        /// <summary>
        /// Agreement table, shown until the visitor comes back with "agree" in the query string.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTable AgreeTbl;

		#endregion
        #region 函数定义

        /// <summary>
        /// 装载数据
        /// </summary>
        private void DataLoad()
        {
            // When the configuration disables registration, no form is prepared and the visitor
            // goes to the error page.
            if (Common.ConfigInfo.MemberReg == true)
            {
                // Only the presence of "agree" matters; its value is never read.
                if (Request.QueryString["agree"] != null)
                {
                    // Birthday defaults to today but starts disabled with the checkbox checked.
                    // RegBtn_Click stores no birthday while that box is checked.
                    BirthdayTxt.Text = System.DateTime.Now.ToShortDateString();
                    AgreeTbl.Visible = false;
                    SexRadl.SelectedIndex = 0;
                    BirthdayTxt.Enabled = false;
                    BirthdayChk.Checked = true;
                    MemberNameTxt.Attributes["onfocus"] = "select()";
                    EmailTxt.Attributes["onfocus"] = "select()";
                    // Client script keeps the birthday box disabled whenever the checkbox is
                    // checked.
                    BirthdayChk.Attributes["onclick"] = "BirthdayTxt.disabled = BirthdayChk.checked;";
                    //注册按钮客户端事件
                    RegBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                    //数据验证
                    MemberNameValR.ControlToValidate = "MemberNameTxt";
                    // The validator must match the whole value. The pattern needs a non-digit
                    // first and then at least four more characters, so the minimum is five. For
                    // example "a1234" passes and "12345" fails. An empty value is left to
                    // MemberNameValR.
                    MemberNameValRE.ControlToValidate = "MemberNameTxt";
                    MemberNameValRE.ValidationExpression = @"[\D].{4,}";
                    MemberPassValR.ControlToValidate = "MemberPassTxt";
                    ReMemberPassValR.ControlToValidate = "ReMemberPassTxt";
                    // The retyped password must equal the first one; ReMemberPassValR separately
                    // rejects an empty retype.
                    MemberPassValC.ControlToValidate = "ReMemberPassTxt";
                    MemberPassValC.ControlToCompare = "MemberPassTxt";
                    EmailValR.ControlToValidate = "EmailTxt";
                    EmailValRE.ControlToValidate = "EmailTxt";
                    EmailValRE.ValidationExpression = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
                    QuestionValR.ControlToValidate = "QuestionTxt";
                    AnswerValR.ControlToValidate = "AnswerTxt";
                    QQValRE.ControlToValidate = "QQTxt";
                    // Digits only. Regular-expression validators skip empty input, so QQ, ICQ and
                    // postcode stay optional, and MSN likewise.
                    QQValRE.ValidationExpression = @"\d+";
                    IcqValRE.ControlToValidate = "IcqTxt";
                    IcqValRE.ValidationExpression = @"\d+";
                    MsnValRE.ControlToValidate = "MsnTxt";
                    MsnValRE.ValidationExpression = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
                    PostcodeValRE.ControlToValidate = "PostcodeTxt";
                    PostcodeValRE.ValidationExpression = @"\d+";

                    // Posted values still reach these controls on postback even with view state
                    // off.
                    MemberNameTxt.EnableViewState = false;
                    MemberPassTxt.EnableViewState = false;
                    ReMemberPassTxt.EnableViewState = false;
                    EmailTxt.EnableViewState = false;
                    HideEmailChk.EnableViewState = false;
                    QuestionTxt.EnableViewState = false;
                    AnswerTxt.EnableViewState = false;
                    QQTxt.EnableViewState = false;
                    IcqTxt.EnableViewState = false;
                    MsnTxt.EnableViewState = false;
                    RealNameTxt.EnableViewState = false;
                    SexRadl.EnableViewState = false;
                    BirthdayTxt.EnableViewState = false;
                    BirthdayChk.EnableViewState = false;
                    PhotoTxt.EnableViewState = false;
                    BloodTypeDrop.EnableViewState = false;
                    CountryTxt.EnableViewState = false;
                    ProvinceTxt.EnableViewState = false;
                    CityTxt.EnableViewState = false;
                    PhoneTxt.EnableViewState = false;
                    AddressTxt.EnableViewState = false;
                    PostcodeTxt.EnableViewState = false;
                    JobDrop.EnableViewState = false;
                    EduDrop.EnableViewState = false;
                    SchoolTxt.EnableViewState = false;
                    IntroductionTxt.EnableViewState = false;
                    RegBtn.EnableViewState = false;
                }
                else
                {
                    // Without "agree", the whole form is hidden and only the agreement table is
                    // shown.
                    RegForm.Visible = false;
                }
                // The header is set up whether or not the form is visible.
                Header.Title = ApplicationInfo.ApplicationName + " - 会员注册";
                HeaderTextInfo header = new HeaderTextInfo();
                header.DefaultStyle = Common.ConfigInfo.StyleSheet;
                header.GetDefaultHeader(this, "	<script language=\"javascript\" src=\"JScript/DateInput.js\" type=\"text/javascript\"></script>\r\n");
            }
            else
            {
                Response.Redirect("error.aspx?error=rejectreg");
            }
        }

        /// <summary>
        /// 装载会员注册
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // DataLoad, including the registration-enabled check, runs only on the first GET; a
            // postback goes straight to the click handler.
            if (!Page.IsPostBack)
            {
                DataLoad();
            }
        }
        /// <summary>
        /// 添加会员
        /// </summary>
        protected void RegBtn_Click(object sender, System.EventArgs e)
        {
            // If validation fails, nothing is saved and the page re-renders with the validator
            // messages.
            if (Page.IsValid)
            {
                // The escaped values are written back into the controls, so the duplicate check,
                // the INSERT and the cookie all use the same text.
                MemberNameTxt.Text = DaldeZo.Function.TextFormat.InString(MemberNameTxt.Text);
                EmailTxt.Text = DaldeZo.Function.TextFormat.InStrUrl(EmailTxt.Text);
                //先判断会员用户名或者Email是否有重复，有了给出提示，提示用户重新注册
                System.Data.IDataReader DataReader;
                // A match on either the name or the e-mail counts as a duplicate.
                DataReader = DaldeZo.Data.OleDbHelper.ExecuteReader("Select Memberid From Member Where MemberName='" + MemberNameTxt.Text + "' Or Email='" + EmailTxt.Text + "'");
                if (DataReader.Read())
                {
                    DataReader.Close();
                    // Response.Redirect ends the response, so the redirect to index.aspx below
                    // does not also run.
                    Response.Redirect("error.aspx?error=reg");
                }
                else
                {
                    DataReader.Close();
                    //注册信息存储
                    string SqlString;
                    string QQ, ICQ, MSN, Birthday, RealName, Country, Province, City, Phone, Address, Postcode, BloodType, School, Photo, Introduction;
                    // The 24 column names must stay in the same order as the 24 values appended to
                    // Str below: 11 in the first Append and 13 in the second.
                    SqlString = "MemberName,MemberPass,Email,HideEmail,QQ,ICQ,MSN,Question,Answer,Sex,Birthday,RealName,Country,Province,City,Phone,Address,Postcode,BloodType,Job,Edu,School,Photo,Introduction";
                    // Each optional value starts as the bare word null, so an empty field inserts
                    // SQL NULL. A filled field replaces it with a quoted string.
                    QQ = "null";
                    ICQ = "null";
                    MSN = "null";
                    Birthday = "null";
                    RealName = "null";
                    Country = "null";
                    Province = "null";
                    City = "null";
                    Phone = "null";
                    Address = "null";
                    Postcode = "null";
                    BloodType = "null";
                    School = "null";
                    Photo = "null";
                    Introduction = "null";
                    // The password box now holds the EncryptPassWord result. That value is what
                    // gets inserted and later stored in the cookie.
                    MemberPassTxt.Text = DaldeZo.Function.TextFormat.EncryptPassWord(MemberPassTxt.Text);
                    QQTxt.Text = TextFormat.InString(QQTxt.Text);
                    if (QQTxt.Text != "") { QQ = "'" + QQTxt.Text + "'"; }
                    IcqTxt.Text = TextFormat.InString(IcqTxt.Text);
                    if (IcqTxt.Text != "") { ICQ = "'" + IcqTxt.Text + "'"; }
                    MsnTxt.Text = TextFormat.InStrUrl(MsnTxt.Text);
                    if (MsnTxt.Text != "") { MSN = "'" + MsnTxt.Text + "'"; }
                    QuestionTxt.Text = TextFormat.InString(QuestionTxt.Text);
                    AnswerTxt.Text = TextFormat.InString(AnswerTxt.Text);
                    DateTime BirthdayDate;
                    // A birthday is stored only when the checkbox is clear and the text parses as
                    // a date; it goes between # delimiters. Example: checked box, Birthday stays
                    // null.
                    if (BirthdayChk.Checked == false && DateTime.TryParse(BirthdayTxt.Text, out BirthdayDate)) { Birthday = "#" + BirthdayDate.ToShortDateString() + "#"; }
                    RealNameTxt.Text = TextFormat.InString(RealNameTxt.Text);
                    if (RealNameTxt.Text != "") { RealName = "'" + RealNameTxt.Text + "'"; }
                    CountryTxt.Text = TextFormat.InString(CountryTxt.Text);
                    if (CountryTxt.Text != "") { Country = "'" + CountryTxt.Text + "'"; }
                    ProvinceTxt.Text = TextFormat.InString(ProvinceTxt.Text);
                    if (ProvinceTxt.Text != "") { Province = "'" + ProvinceTxt.Text + "'"; }
                    CityTxt.Text = TextFormat.InString(CityTxt.Text);
                    if (CityTxt.Text != "") { City = "'" + CityTxt.Text + "'"; }
                    PhoneTxt.Text = TextFormat.InString(PhoneTxt.Text);
                    if (PhoneTxt.Text != "") { Phone = "'" + PhoneTxt.Text + "'"; }
                    AddressTxt.Text = TextFormat.InString(AddressTxt.Text);
                    if (AddressTxt.Text != "") { Address = "'" + AddressTxt.Text + "'"; }
                    PostcodeTxt.Text = TextFormat.InString(PostcodeTxt.Text);
                    if (PostcodeTxt.Text != "") { Postcode = "'" + PostcodeTxt.Text + "'"; }
                    // Index 0 of the blood type list is taken to mean no choice.
                    if (BloodTypeDrop.SelectedIndex != 0) { BloodType = "'" + BloodTypeDrop.SelectedValue + "'"; }
                    SchoolTxt.Text = TextFormat.InString(SchoolTxt.Text);
                    if (SchoolTxt.Text != "") { School = "'" + SchoolTxt.Text + "'"; }
                    PhotoTxt.Text = TextFormat.InStrUrl(PhotoTxt.Text);
                    if (PhotoTxt.Text != "") { Photo = "'" + PhotoTxt.Text + "'"; }
                    // The introduction is the only field passed through InMultiLine, with 255 as
                    // its second argument.
                    IntroductionTxt.Text = TextFormat.InMultiLine(IntroductionTxt.Text, 255);
                    if (IntroductionTxt.Text != "") { Introduction = "'" + IntroductionTxt.Text + "'"; }
                    System.Text.StringBuilder Str = new System.Text.StringBuilder();
                    // HideEmail is joined as a bool, giving the text True or False, and Sex is
                    // unquoted, so the radio list values must be valid SQL literals.
                    Str.Append("'" + MemberNameTxt.Text + "','" + MemberPassTxt.Text + "','" + EmailTxt.Text + "'," + HideEmailChk.Checked + "," + QQ + "," + ICQ + "," + MSN + ",'" + QuestionTxt.Text + "','" + AnswerTxt.Text + "'," + SexRadl.SelectedValue + "," + Birthday + ",");
                    // Job and Edu are always quoted, so they are never stored as null.
                    Str.Append("" + RealName + "," + Country + "," + Province + "," + City + "," + Phone + "," + Address + "," + Postcode + "," + BloodType + ",'" + JobDrop.SelectedValue + "','" + EduDrop.SelectedValue + "'," + School + "," + Photo + "," + Introduction + "");
                    DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Insert Into Member (" + SqlString + ") Values(" + Str + ")");
                    // The cookies receive the escaped name and the converted password, not the raw
                    // input.
                    Response.Cookies["MemberName"].Value = MemberNameTxt.Text;
                    Response.Cookies["MemberPass"].Value = MemberPassTxt.Text;
                }
                // Reached only after the insert path, since the duplicate branch has already
                // redirected.
                Response.Redirect("index.aspx");
            }
        }
        #endregion
	}
}
