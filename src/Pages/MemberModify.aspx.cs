/*
 * Shows and saves the profile of the member named by the MemberName and MemberPass cookies.
 * Page_Load sends visitors without both cookies to the logout error page, and on the first request
 * calls DataLoad. DataLoad reads the matching Member row by column position into the form
 * controls, fills the group list, and sets up validators and client script. On postback,
 * EditBtn_Click refuses an email already used by another member, then builds one Update statement
 * from the edited fields, writing null for empty optional ones. The DataReader field is reused by
 * both paths.
 */
namespace DaldeZo.Pages 
{
	using System;
	using System.Text;
	using System.Data;

	public class MemberModify : BasePage, System.Web.SessionState.IRequiresSessionState
	{
		protected System.Web.UI.WebControls.TextBox AddressTxt, AnswerTxt, BirthdayTxt, CityTxt, CountryTxt, EmailTxt, IcqTxt, IntroductionTxt, MemberPassTxt, MsnTxt, PhoneTxt, PhotoTxt, PostcodeTxt, ProvinceTxt, QQTxt, QuestionTxt, RealNameTxt, ReMemberPassTxt, SchoolTxt;
		protected System.Web.UI.WebControls.DropDownList BloodTypeDrop, EduDrop, GroupDrop, JobDrop;
		protected System.Web.UI.WebControls.RequiredFieldValidator AnswerValR, EmailValR, QuestionValR;
		protected System.Web.UI.WebControls.CheckBox BirthdayChk, HideEmailChk;
		protected System.Web.UI.WebControls.Label MemberNameLbl;
		protected System.Web.UI.WebControls.RadioButtonList SexRadl;
		protected System.Web.UI.WebControls.Button EditBtn;
		protected System.Web.UI.WebControls.CompareValidator MemberPassValC;
		protected System.Web.UI.WebControls.RegularExpressionValidator EmailValRE, IcqValRE, MsnValRE, PostcodeValRE, QQValRE;
		protected System.Web.UI.HtmlControls.HtmlForm EditForm;
		protected System.Web.UI.UserControl UC_CopyRight, UC_NavigateList;
		/// <summary>
		/// Holds whichever reader is open at the moment; DataLoad and EditBtn_Click each assign it
		/// before use.
		/// </summary>
		private IDataReader DataReader = null;

		private void DataLoad()
		{
			// The cookie password is compared directly with the stored column, so the cookie must
			// hold the encoded form that EditBtn_Click writes back after a password change.
			IDbCommand SqlCommand = Data.OleDbHelper.CreateCommand("Select * From Member Where MemberName='" + Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "' And MemberPass='" + Function.TextFormat.InString(Request.Cookies["MemberPass"].Value) + "'");
	
			// The connection stays open across both queries below; the readers are closed in
			// between so the same command can run again.
			SqlCommand.Connection.Open();
			DataReader = SqlCommand.ExecuteReader();

			if (DataReader.Read())
			{
				// Columns are read by position: 1 name, 4 group id, 8 email, 9 hide-email flag,
				// 10-12 QQ/ICQ/MSN, 13-14 question and answer, 15 sex, 16 birthday, 17-23 contact
				// details, 24 blood type, 25 job, 26 education, 27-29 school, photo, introduction.
				// GetString throws on DBNull, so columns 1, 8, 13, 14, 25 and 26 must hold values,
				// while GetValue().ToString() turns a null into an empty string.
				MemberNameLbl.Text = DataReader.GetString(1);
				int GroupId = Convert.ToInt32(DataReader.GetValue(4));
				EmailTxt.Text = DataReader.GetString(8);
				HideEmailChk.Checked = DataReader.GetBoolean(9);
				QQTxt.Text = DataReader.GetValue(10).ToString();
				IcqTxt.Text = DataReader.GetValue(11).ToString();
				MsnTxt.Text = DataReader.GetValue(12).ToString();
				QuestionTxt.Text = Function.TextFormat.OutString(DataReader.GetString(13));
				AnswerTxt.Text = Function.TextFormat.OutString(DataReader.GetString(14));

				// A true flag selects the second radio item, and EditBtn_Click maps it back with
				// SelectedIndex == 1.
				if (DataReader.GetBoolean(15))
				{
					SexRadl.SelectedIndex = 1;
				}
				else
				{
					SexRadl.SelectedIndex = 0;
				}

				if (!DataReader.IsDBNull(16))
				{
					DateTime Birthday = DataReader.GetDateTime(16);
					BirthdayTxt.Text = Birthday.ToShortDateString();
				}
				else
				{
					// Today's date is only filler text; while the box stays checked, EditBtn_Click
					// stores null.
					BirthdayChk.Checked = true;
					BirthdayTxt.Enabled = false;
					BirthdayTxt.Text = System.DateTime.Now.ToShortDateString();
				}
				RealNameTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(17).ToString());
				CountryTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(18).ToString());
				ProvinceTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(19).ToString());
				CityTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(20).ToString());
				PhoneTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(21).ToString());
				AddressTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(22).ToString());
				PostcodeTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(23).ToString());

				if (!DataReader.IsDBNull(24))
				{
					// When no item matches, the selection is left as it was; if several match, the
					// last one wins.
					for (int Index = 0; Index < BloodTypeDrop.Items.Count; Index ++)
					{
						if (BloodTypeDrop.Items[Index].Value == DataReader.GetString(24))
						{
							BloodTypeDrop.SelectedIndex = Index;
						}
					}
				}

				// Unlike blood type, job and education are not guarded by IsDBNull.
				for (int Index = 0; Index < JobDrop.Items.Count; Index ++)
				{
					if (JobDrop.Items[Index].Value == DataReader.GetString(25))
					{
						JobDrop.SelectedIndex = Index;
					}
				}
				for (int Index = 0; Index < EduDrop.Items.Count; Index ++)
				{
					if (EduDrop.Items[Index].Value == DataReader.GetString(26))
					{
						EduDrop.SelectedIndex = Index;
					}
				}
				SchoolTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(27).ToString());
				PhotoTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(28).ToString());
				IntroductionTxt.Text = Function.TextFormat.OutString(DataReader.GetValue(29).ToString());
				// This reader must be closed before the same command runs the group query.
				DataReader.Close();

				// A group id of 0 or less shows a fixed default name. If no Groups row matches,
				// the list stays empty. The list is display only, and EditBtn_Click never writes
				// the group.
				if (GroupId > 0)
				{
					SqlCommand.CommandText = "Select GroupName From Groups Where Groupid=" + GroupId;
					DataReader = SqlCommand.ExecuteReader();

					if (DataReader.Read())
					{
						GroupDrop.Items.Add(DataReader.GetString(0));
					}
				}
				else
				{
					GroupDrop.Items.Add("普通会员");
				}
				DataReader.Close();

				Header.Title = ApplicationInfo.ApplicationName + " - 修改资料";
				HeaderTextInfo HeaderText = new HeaderTextInfo();
				HeaderText.DefaultStyle = Common.ConfigInfo.StyleSheet;
				HeaderText.GetDefaultHeader(this, "	<script language=\"javascript\" src=\"JScript/DateInput.js\" type=\"text/javascript\"></script>\r\n");

				EmailTxt.Attributes["onfocus"] = "select()";
				// In the browser the text box is disabled exactly while the checkbox is checked,
				// matching the server-side state set above.
				BirthdayChk.Attributes["onclick"] = "BirthdayTxt.disabled = BirthdayChk.checked;";
				// The first click on a valid page swaps the caption for a waiting text. A second
				// click while that text shows disables the button, so the form is not submitted
				// twice.
				EditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";

				// The retyped password must equal the new one, so EditBtn_Click can read
				// ReMemberPassTxt alone.
				MemberPassValC.ControlToCompare = "MemberPassTxt";
				MemberPassValC.ControlToValidate = "ReMemberPassTxt";

				EmailValR.ControlToValidate = "EmailTxt";
				EmailValRE.ControlToValidate = "EmailTxt";
				EmailValRE.ValidationExpression = "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";

				QuestionValR.ControlToValidate = "QuestionTxt";
				AnswerValR.ControlToValidate = "AnswerTxt";

				QQValRE.ControlToValidate = "QQTxt";
				// A RegularExpressionValidator needs the whole value to match and skips empty
				// input, so these fields accept only digits or nothing.
				QQValRE.ValidationExpression = "\\d+";
				IcqValRE.ControlToValidate = "IcqTxt";
				IcqValRE.ValidationExpression = "\\d+";
				MsnValRE.ControlToValidate = "MsnTxt";
				MsnValRE.ValidationExpression = "\\w+([-+.]\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*";
				PostcodeValRE.ControlToValidate = "PostcodeTxt";
				PostcodeValRE.ValidationExpression = "\\d+";

				// Input controls still read their posted values from the form, so EditBtn_Click
				// sees the edits. GroupDrop, however, loses its added item on postback because
				// DataLoad does not run again.
				MemberPassTxt.EnableViewState = false;
				ReMemberPassTxt.EnableViewState = false;

				EmailTxt.EnableViewState = false;
				HideEmailChk.EnableViewState = false;

				QuestionTxt.EnableViewState = false;
				AnswerTxt.EnableViewState = false;

				GroupDrop.EnableViewState = false;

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

				EditBtn.EnableViewState = false;
			}
			else
			{
				Response.Redirect("error.aspx?error=dataload");
			}

			SqlCommand.Connection.Close();
			SqlCommand.Dispose();
		}

		protected void EditBtn_Click(System.Object sender, System.EventArgs e)
		{
			// If validation fails, nothing is saved and the page is shown again.
			if (Page.IsValid)
			{
				EmailTxt.Text = Function.TextFormat.InStrUrl(EmailTxt.Text);

				// Searches for a different member already using this email. The name goes in as a
				// positional parameter.
				IDbCommand CheckCommand = Data.OleDbHelper.CreateCommand("Select Memberid From Member Where Email='" + EmailTxt.Text + "' And MemberName<>?");
				AddParameter(CheckCommand, MemberNameLbl.Text);
				CheckCommand.Connection.Open();
				DataReader = CheckCommand.ExecuteReader(CommandBehavior.CloseConnection);
				if (DataReader.Read())
				{
					// A duplicate email ends here without any update.
					Response.Redirect("error.aspx?error=modify");
				}
				else
				{
					DataReader.Close();

					// Each Tmp value is a ready SQL fragment. MemberPass defaults to its own
					// column name, so "MemberPass=MemberPass" keeps the stored password. The other
					// fields default to the literal null, which clears the column when the field
					// is left empty.
					String TmpMemberPass = "MemberPass";
					String TmpQQ = "null";
					String TmpIcq = "null";
					String TmpMsn = "null";
					String TmpBirthday = "null";
					String TmpRealName = "null";
					String TmpCountry = "null";
					String TmpProvince = "null";
					String TmpCity = "null";
					String TmpPhone = "null";
					String TmpAddress = "null";
					String TmpPostcode = "null";
					String TmpBloodType = "null";
					String TmpSchool = "null";
					String TmpPhoto = "null";
					String TmpIntroduction = "null";

					// Only the retyped box is checked, since the compare validator has already
					// made both boxes equal. The cookie gets the same encoded value as the table,
					// so later lookups in DataLoad still match.
					if (ReMemberPassTxt.Text != "")
					{
						TmpMemberPass = Function.TextFormat.EncryptPassWord(ReMemberPassTxt.Text);
						Response.Cookies["MemberPass"].Value = TmpMemberPass;

						TmpMemberPass = "'" + TmpMemberPass + "'";
					}

					QQTxt.Text = Function.TextFormat.InString(QQTxt.Text);
					if (QQTxt.Text != "")
					{
						TmpQQ = "'" + QQTxt.Text + "'";
					}

					IcqTxt.Text = Function.TextFormat.InString(IcqTxt.Text);
					if (IcqTxt.Text != "")
					{
						TmpIcq = "'" + IcqTxt.Text + "'";
					}

					MsnTxt.Text = Function.TextFormat.InStrUrl(MsnTxt.Text);
					if (MsnTxt.Text != "")
					{
						TmpMsn = "'" + MsnTxt.Text + "'";
					}

					QuestionTxt.Text = Function.TextFormat.InString(QuestionTxt.Text);
					AnswerTxt.Text = Function.TextFormat.InString(AnswerTxt.Text);

					// A checked box or text that does not parse leaves the birthday null. A parsed
					// 5 March 1990 becomes the date literal #1990-03-05#. Using the invariant
					// culture keeps that format whatever culture the server runs under.
					if (!(BirthdayChk.Checked))
					{
						DateTime BirthdayValue;
						if (DateTime.TryParse(BirthdayTxt.Text, out BirthdayValue))
						{
							TmpBirthday = "#" + BirthdayValue.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "#";
						}
					}

					RealNameTxt.Text = Function.TextFormat.InString(RealNameTxt.Text);
					if (RealNameTxt.Text != "")
					{
						TmpRealName = "'" + RealNameTxt.Text + "'";
					}

					CountryTxt.Text = Function.TextFormat.InString(CountryTxt.Text);
					if (CountryTxt.Text != "")
					{
						TmpCountry = "'" + CountryTxt.Text + "'";
					}

					ProvinceTxt.Text = Function.TextFormat.InString(ProvinceTxt.Text);
					if (ProvinceTxt.Text != "")
					{
						TmpProvince = "'" + ProvinceTxt.Text + "'";
					}

					CityTxt.Text = Function.TextFormat.InString(CityTxt.Text);
					if (CityTxt.Text != "")
					{
						TmpCity = "'" + CityTxt.Text + "'";
					}

					PhoneTxt.Text = Function.TextFormat.InString(PhoneTxt.Text);
					if (PhoneTxt.Text != "")
					{
						TmpPhone = "'" + PhoneTxt.Text + "'";
					}

					AddressTxt.Text = Function.TextFormat.InString(AddressTxt.Text);
					if (AddressTxt.Text != "")
					{
						TmpAddress = "'" + AddressTxt.Text + "'";
					}

					PostcodeTxt.Text = Function.TextFormat.InString(PostcodeTxt.Text);
					if (PostcodeTxt.Text != "")
					{
						TmpPostcode = "'" + PostcodeTxt.Text + "'";
					}

					// Index 0 means no blood type was chosen and stores null. Any other choice
					// becomes a placeholder whose value is added at 337.
					if (BloodTypeDrop.SelectedIndex != 0)
					{
						TmpBloodType = "?";
					}

					SchoolTxt.Text = Function.TextFormat.InString(SchoolTxt.Text);
					if (SchoolTxt.Text != "")
					{
						TmpSchool = "'" + SchoolTxt.Text + "'";
					}

					PhotoTxt.Text = Function.TextFormat.InStrUrl(PhotoTxt.Text);
					if (PhotoTxt.Text != "")
					{
						TmpPhoto = "'" + PhotoTxt.Text + "'";
					}

					IntroductionTxt.Text = Function.TextFormat.InMultiLine(IntroductionTxt.Text, 255);
					if (IntroductionTxt.Text != "")
					{
						TmpIntroduction = "'" + IntroductionTxt.Text + "'";
					}

					StringBuilder SqlStr = new StringBuilder();
					// HideEmail and Sex are booleans joined as text, giving True or False in the
					// statement.
					SqlStr.Append("MemberPass=" + TmpMemberPass + ",Email='" + EmailTxt.Text + "',HideEmail=" + HideEmailChk.Checked + "," + "QQ=" + TmpQQ + ",ICQ=" + TmpIcq + ",MSN=" + TmpMsn);
					SqlStr.Append(",Question='" + QuestionTxt.Text + "',Answer='" + AnswerTxt.Text + "',Sex=" + (SexRadl.SelectedIndex == 1) + ",Birthday=" + TmpBirthday + ",RealName=" + TmpRealName);
					SqlStr.Append(",Country=" + TmpCountry + ",Province=" + TmpProvince + ",City=" + TmpCity + ",Phone=" + TmpPhone + ",Address=" + TmpAddress + ",Postcode=" + TmpPostcode + ",BloodType=" + TmpBloodType);
					SqlStr.Append(",Job=?,Edu=?,School=" + TmpSchool + "," + "Photo=" + TmpPhoto + ",Introduction=" + TmpIntroduction);

					IDbCommand UpdateCommand = Data.OleDbHelper.CreateCommand("Update Member Set " + SqlStr.ToString() + " Where MemberName=?");
					// OleDb binds parameters by position, so these calls must follow the order of
					// the ? marks: blood type (only when chosen), job, education, then member
					// name. With no blood type only three parameters are added.
					if (BloodTypeDrop.SelectedIndex != 0)
					{
						AddParameter(UpdateCommand, BloodTypeDrop.SelectedValue);
					}
					AddParameter(UpdateCommand, JobDrop.SelectedValue);
					AddParameter(UpdateCommand, EduDrop.SelectedValue);
					// The label keeps its view state, unlike the edited fields, so the name set in
					// DataLoad is still there on postback to identify the row.
					AddParameter(UpdateCommand, MemberNameLbl.Text);

					UpdateCommand.Connection.Open();
					UpdateCommand.ExecuteNonQuery();
					UpdateCommand.Connection.Close();
					UpdateCommand.Dispose();
				}
				
				Response.Redirect("index.aspx");
			}
		}

		/// <summary>
		/// Creates an unnamed parameter. The provider matches it to a ? by the order in which
		/// parameters were added.
		/// </summary>
		private static void AddParameter(IDbCommand Command, object Value)
		{
			IDbDataParameter Parameter = Command.CreateParameter();
			Parameter.Value = Value;
			Command.Parameters.Add(Parameter);
		}

		protected void Page_Load(System.Object sender, System.EventArgs e)
		{
			// Both cookies are required. On postback DataLoad is skipped and the button's click
			// handler does the work instead.
			if (Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
			{
				if (!Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect("error.aspx?error=logout");
			}
		}
	}
}
