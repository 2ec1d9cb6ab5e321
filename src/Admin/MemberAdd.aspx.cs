/*
 * Serves an admin form that creates one member row in an OleDb database, with a permission check
 * on every request. On the first GET, DataLoad fills the group list, puts today's date in the
 * birthday box, wires up client scripts and binds each validator to its input. On postback,
 * MemberAddBtn_Click runs the server-side path. It rejects a name or email already in Member.
 * Otherwise it builds one insert statement from the formatted inputs, bumps the chosen group's
 * MemberNum and writes a log row. Both the saved path and the invalid-input path end by
 * redirecting to the member list.
 */
namespace DaldeZo.Admin
{
    using System;
    using System.Data;
    using System.Web.SessionState;

    public class MemberAdd : System.Web.UI.Page, IRequiresSessionState
    {
        protected System.Web.UI.WebControls.TextBox AddressTxt;
        protected System.Web.UI.WebControls.TextBox AnswerTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator AnswerValR;
        protected System.Web.UI.WebControls.CheckBox BirthdayChk;
        protected System.Web.UI.WebControls.TextBox BirthdayTxt;
        protected System.Web.UI.WebControls.DropDownList BloodTypeDrop;
        protected System.Web.UI.WebControls.TextBox CityTxt;
        protected System.Web.UI.WebControls.TextBox CountryTxt;
        /// <summary>
        /// Used only for the duplicate check in MemberAddBtn_Click, where it is opened and then
        /// closed on both branches, so no reader stays open while the later statements run.
        /// </summary>
        private IDataReader DataReader;
        protected System.Web.UI.WebControls.DropDownList EduDrop;
        protected System.Web.UI.WebControls.TextBox EmailTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator EmailValR;
        protected System.Web.UI.WebControls.RegularExpressionValidator EmailValRE;
        protected System.Web.UI.WebControls.DropDownList GroupDrop;
        protected System.Web.UI.WebControls.CheckBox HideEmailChk;
        protected System.Web.UI.WebControls.TextBox IcqTxt;
        protected System.Web.UI.WebControls.RegularExpressionValidator IcqValRE;
        protected System.Web.UI.WebControls.TextBox IntroductionTxt;
        protected System.Web.UI.WebControls.DropDownList JobDrop;
        protected System.Web.UI.WebControls.Button MemberAddBtn;
        protected System.Web.UI.HtmlControls.HtmlForm MemberAddForm;
        protected System.Web.UI.WebControls.TextBox MemberNameTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator MemberNameValR;
        protected System.Web.UI.WebControls.RegularExpressionValidator MemberNameValRE;
        protected System.Web.UI.WebControls.TextBox MemberPassTxt;
        protected System.Web.UI.WebControls.CompareValidator MemberPassValC;
        protected System.Web.UI.WebControls.RequiredFieldValidator MemberPassValR;
        protected System.Web.UI.WebControls.TextBox MsnTxt;
        protected System.Web.UI.WebControls.RegularExpressionValidator MsnValRE;
        protected System.Web.UI.WebControls.TextBox PhoneTxt;
        protected System.Web.UI.WebControls.TextBox PhotoTxt;
        protected System.Web.UI.WebControls.TextBox PostcodeTxt;
        protected System.Web.UI.WebControls.RegularExpressionValidator PostcodeValRE;
        protected System.Web.UI.WebControls.TextBox ProvinceTxt;
        protected System.Web.UI.WebControls.TextBox QQTxt;
        protected System.Web.UI.WebControls.RegularExpressionValidator QQValRE;
        protected System.Web.UI.WebControls.TextBox QuestionTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator QuestionValR;
        protected System.Web.UI.WebControls.TextBox RealNameTxt;
        protected System.Web.UI.WebControls.TextBox ReMemberPassTxt;
        protected System.Web.UI.WebControls.RequiredFieldValidator ReMemberPassValR;
        protected System.Web.UI.WebControls.TextBox SchoolTxt;
        protected System.Web.UI.WebControls.RadioButtonList SexRadl;

        /// <summary>
        /// Runs only on a non-postback request (see Page_Load). GroupDrop is the one control whose
        /// view state is left on, so the group items loaded here survive the click postback. The
        /// other controls have view state turned off and take their values from the posted form
        /// data.
        /// </summary>
        private void DataLoad()
        {
            // Prefilled so that unchecking the birthday box shows a parseable date to start from.
            BirthdayTxt.Text = DateTime.Now.ToShortDateString();
            DataSet dataSet = new DataSet();
            // Each Groups row becomes a ListItem that shows GroupName and carries Groupid as its
            // value. Ordering by Groupid makes the lowest id the default selection.
            DaldeZo.Data.OleDbHelper.FillDataset("Select Groupid,GroupName From Groups Order By Groupid", dataSet, new string[] { "Group" });
            for (int i = 0; i < dataSet.Tables["Group"].Rows.Count; i++)
            {
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(dataSet.Tables["Group"].Rows[i]["GroupName"].ToString(), dataSet.Tables["Group"].Rows[i]["Groupid"].ToString());
                GroupDrop.Items.Add(item);
            }
            dataSet.Dispose();
            Header.Title = ApplicationInfo.ApplicationName + " - 添加会员";
            HeaderTextInfo.Initialization();
            HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/DateInput.js\" type=\"text/javascript\"></script>\r\n");
            SexRadl.SelectedIndex = 0;
            BirthdayChk.Checked = true;
            BirthdayTxt.Enabled = false;
            MemberNameTxt.Attributes["onfocus"] = "select()";
            EmailTxt.Attributes["onfocus"] = "select()";
            // A checked box means no birthday. This script keeps the date box disabled while the
            // box is checked, matching the server-side defaults set just above. The click handler
            // reads the date only when the box is unchecked.
            BirthdayChk.Attributes["onclick"] = "BirthdayTxt.disabled = BirthdayChk.checked;";
            // A click that passes client validation swaps the button label to the waiting text. A
            // later click that sees that label disables the button, so repeated clicks do not keep
            // posting.
            MemberAddBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
            MemberNameValR.ControlToValidate = "MemberNameTxt";
            MemberNameValRE.ControlToValidate = "MemberNameTxt";
            // The validator requires the whole input to match, so a name must be at least five
            // characters long and must not start with a digit. For example, "a1234" passes, "abcd"
            // is too short, and "1abcd" fails on its first character.
            MemberNameValRE.ValidationExpression = "[\\D].{4,}";
            MemberPassValR.ControlToValidate = "MemberPassTxt";
            ReMemberPassValR.ControlToValidate = "ReMemberPassTxt";
            // Fails when the retyped password differs from the first one; each of the two fields
            // also has its own RequiredFieldValidator.
            MemberPassValC.ControlToValidate = "ReMemberPassTxt";
            MemberPassValC.ControlToCompare = "MemberPassTxt";
            EmailValR.ControlToValidate = "EmailTxt";
            EmailValRE.ControlToValidate = "EmailTxt";
            EmailValRE.ValidationExpression = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
            QuestionValR.ControlToValidate = "QuestionTxt";
            AnswerValR.ControlToValidate = "AnswerTxt";
            QQValRE.ControlToValidate = "QQTxt";
            // Regular expression validators skip empty input, so QQ, ICQ, MSN and postcode stay
            // optional. They only have to be digits, or an address shape for MSN, when they are
            // filled in.
            QQValRE.ValidationExpression = @"\d+";
            IcqValRE.ControlToValidate = "IcqTxt";
            IcqValRE.ValidationExpression = @"\d+";
            MsnValRE.ControlToValidate = "MsnTxt";
            MsnValRE.ValidationExpression = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
            PostcodeValRE.ControlToValidate = "PostcodeTxt";
            PostcodeValRE.ValidationExpression = @"\d+";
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
            MemberAddBtn.EnableViewState = false;
        }

        /// <summary>
        /// Acts only when server-side validation passed; an invalid post goes straight to the final
        /// redirect without saving anything. The TextFormat helpers rewrite inputs in place before
        /// use, so the duplicate check and the insert see the same formatted name and email.
        /// </summary>
        protected void MemberAddBtn_Click(object sender, EventArgs e)
        {
            if (base.Page.IsValid)
            {
                MemberNameTxt.Text = DaldeZo.Function.TextFormat.InString(MemberNameTxt.Text);
                EmailTxt.Text = DaldeZo.Function.TextFormat.InStrUrl(EmailTxt.Text);
                // Matches on name or email. A hit on either redirects to the error page with
                // error=reg, and Response.Redirect ends the response there, so the final redirect
                // to the member list is not reached.
                this.DataReader = DaldeZo.Data.OleDbHelper.ExecuteReader("Select Memberid From Member Where MemberName='" + MemberNameTxt.Text + "' Or Email='" + EmailTxt.Text + "'");
                if (this.DataReader.Read())
                {
                    this.DataReader.Close();
                    base.Response.Redirect("admin_error.aspx?error=reg");
                }
                else
                {
                    this.DataReader.Close();
                    // The values list built below must follow this column order exactly; adding a
                    // column means adding its value at the same position.
                    string columns = "MemberName,MemberPass,Groupid,Email,HideEmail,QQ,ICQ,MSN,Question,Answer,Sex,Birthday,RealName,Country,Province,City,Phone,Address,Postcode,BloodType,Job,Edu,School,Photo,Introduction";
                    // Optional fields start as the bare SQL keyword null and are replaced by a
                    // quoted literal only when the formatted text is non-empty. For example, a
                    // blank city stays null, while "Paris" becomes 'Paris'.
                    string qq = "null";
                    string icq = "null";
                    string msn = "null";
                    string birthday = "null";
                    string realName = "null";
                    string country = "null";
                    string province = "null";
                    string city = "null";
                    string phone = "null";
                    string address = "null";
                    string postcode = "null";
                    string bloodType = "null";
                    string school = "null";
                    string photo = "null";
                    string introduction = "null";
                    // Only the result of EncryptPassWord reaches the insert, because the textbox
                    // text is overwritten with it before the values are built.
                    MemberPassTxt.Text = DaldeZo.Function.TextFormat.EncryptPassWord(MemberPassTxt.Text);
                    QQTxt.Text = DaldeZo.Function.TextFormat.InString(QQTxt.Text);
                    if (QQTxt.Text != "")
                    {
                        qq = "'" + QQTxt.Text + "'";
                    }
                    IcqTxt.Text = DaldeZo.Function.TextFormat.InString(IcqTxt.Text);
                    if (IcqTxt.Text != "")
                    {
                        icq = "'" + IcqTxt.Text + "'";
                    }
                    MsnTxt.Text = DaldeZo.Function.TextFormat.InStrUrl(MsnTxt.Text);
                    if (MsnTxt.Text != "")
                    {
                        msn = "'" + MsnTxt.Text + "'";
                    }
                    QuestionTxt.Text = DaldeZo.Function.TextFormat.InString(QuestionTxt.Text);
                    AnswerTxt.Text = DaldeZo.Function.TextFormat.InString(AnswerTxt.Text);
                    DateTime birthdayDate;
                    if (!BirthdayChk.Checked && DateTime.TryParse(BirthdayTxt.Text, out birthdayDate))
                    {
                        // Written as a #...# date literal in a fixed yyyy-MM-dd layout, so 3 March
                        // 1990 becomes #1990-03-03#. An unparseable date, or a checked box, leaves
                        // the column null.
                        birthday = "#" + birthdayDate.ToString("yyyy-MM-dd") + "#";
                    }
                    RealNameTxt.Text = DaldeZo.Function.TextFormat.InString(RealNameTxt.Text);
                    if (RealNameTxt.Text != "")
                    {
                        realName = "'" + RealNameTxt.Text + "'";
                    }
                    CountryTxt.Text = DaldeZo.Function.TextFormat.InString(CountryTxt.Text);
                    if (CountryTxt.Text != "")
                    {
                        country = "'" + CountryTxt.Text + "'";
                    }
                    ProvinceTxt.Text = DaldeZo.Function.TextFormat.InString(ProvinceTxt.Text);
                    if (ProvinceTxt.Text != "")
                    {
                        province = "'" + ProvinceTxt.Text + "'";
                    }
                    CityTxt.Text = DaldeZo.Function.TextFormat.InString(CityTxt.Text);
                    if (CityTxt.Text != "")
                    {
                        city = "'" + CityTxt.Text + "'";
                    }
                    PhoneTxt.Text = DaldeZo.Function.TextFormat.InString(PhoneTxt.Text);
                    if (PhoneTxt.Text != "")
                    {
                        phone = "'" + PhoneTxt.Text + "'";
                    }
                    AddressTxt.Text = DaldeZo.Function.TextFormat.InString(AddressTxt.Text);
                    if (AddressTxt.Text != "")
                    {
                        address = "'" + AddressTxt.Text + "'";
                    }
                    PostcodeTxt.Text = DaldeZo.Function.TextFormat.InString(PostcodeTxt.Text);
                    if (PostcodeTxt.Text != "")
                    {
                        postcode = "'" + PostcodeTxt.Text + "'";
                    }
                    // Index 0 of the blood type list means no choice and leaves the column null;
                    // any other entry stores its value in quotes.
                    if (BloodTypeDrop.SelectedIndex != 0)
                    {
                        bloodType = "'" + BloodTypeDrop.SelectedValue + "'";
                    }
                    SchoolTxt.Text = DaldeZo.Function.TextFormat.InString(SchoolTxt.Text);
                    if (SchoolTxt.Text != "")
                    {
                        school = "'" + SchoolTxt.Text + "'";
                    }
                    PhotoTxt.Text = DaldeZo.Function.TextFormat.InStrUrl(PhotoTxt.Text);
                    if (PhotoTxt.Text != "")
                    {
                        photo = "'" + PhotoTxt.Text + "'";
                    }
                    // Unlike the other fields, the raw text is tested for emptiness before
                    // formatting, and InMultiLine receives 0xff (255) as its second argument.
                    if (IntroductionTxt.Text != "")
                    {
                        introduction = "'" + DaldeZo.Function.TextFormat.InMultiLine(IntroductionTxt.Text, 0xff) + "'";
                    }
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    // Group id and sex value go in unquoted. HideEmailChk.Checked is appended
                    // through bool's ToString as True or False. Job and education are always
                    // quoted, so these five columns always get a value rather than null.
                    builder.Append("'" + MemberNameTxt.Text + "','" + MemberPassTxt.Text + "'," + GroupDrop.SelectedValue + ",'" + EmailTxt.Text + "'," + HideEmailChk.Checked + "," + qq + "," + icq + "," + msn + ",'" + QuestionTxt.Text + "','" + AnswerTxt.Text + "'," + SexRadl.SelectedValue + "," + birthday + "," + realName + "," + country + "," + province + "," + city + "," + phone + "," + address + "," + postcode + "," + bloodType + ",'" + JobDrop.SelectedValue + "','" + EduDrop.SelectedValue + "'," + school + "," + photo + "," + introduction);
                    DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Insert Into Member (" + columns + ") Values(" + builder.ToString() + ")");
                    // Runs after the insert so that the group's MemberNum counter counts the new
                    // member. Each of the three statements is a separate ExecuteNonQuery call.
                    DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update Groups Set MemberNum=MemberNum+1 Where Groupid=" + GroupDrop.SelectedValue);
                    // Records the acting admin from the MemberName cookie, so this line expects
                    // that cookie to be present on the request.
                    DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + DaldeZo.Function.TextFormat.InString(base.Request.Cookies["MemberName"].Value) + "','添加会员')");
                }
            }
            base.Response.Redirect("admin_member.aspx");
        }

        /// <summary>
        /// Every request, including the click postback, must pass AdminCheck.Check for "Member"; on
        /// failure it redirects to AdminCheck.RedirectPage before any data is touched. DataLoad
        /// runs only on the first request, so postbacks keep the values the admin entered.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (AdminCheck.Check(this, "Member"))
            {
                if (!base.Page.IsPostBack)
                {
                    this.DataLoad();
                }
            }
            else
            {
                base.Response.Redirect(AdminCheck.RedirectPage);
            }
        }
    }
}
