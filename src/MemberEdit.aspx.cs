/*
 * Lets an admin edit any member record, with the member chosen by the numeric "id" query value.
 * Page_Load checks the "Member" permission. On the first request, DataLoad fills the group list,
 * loads the member row by column position and stores the original name and group id in page
 * ViewState. On a valid postback, MemberEditBtn_Click rejects a name or email that another member
 * already uses, then builds one UPDATE. It uses the saved ViewState values to carry a rename into
 * five other tables and to move one count between groups. If admins edit their own account, their
 * login cookies and admin session are cleared.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo
{
    namespace Admin
    {
        public class MemberEdit : Page, IRequiresSessionState
        {
            protected TextBox AddressTxt;
            protected TextBox AnswerTxt;
            protected RequiredFieldValidator AnswerValR;
            protected CheckBox BirthdayChk;
            protected TextBox BirthdayTxt;
            protected DropDownList BloodTypeDrop;
            protected TextBox CityTxt;
            protected TextBox CountryTxt;
            /// <summary>
            /// Shared by DataLoad and the click handler. Each path closes the reader before it
            /// redirects or goes on with other queries.
            /// </summary>
            private IDataReader DataReader;
            protected DropDownList EduDrop;
            protected TextBox EmailTxt;
            protected RequiredFieldValidator EmailValR;
            protected RegularExpressionValidator EmailValRE;
            protected DropDownList GroupDrop;
            protected CheckBox HideEmailChk;
            protected TextBox IcqTxt;
            protected RegularExpressionValidator IcqValRE;
            protected TextBox IntroductionTxt;
            protected DropDownList JobDrop;
            protected Button MemberEditBtn;
            protected HtmlForm MemberEditForm;
            protected TextBox MemberNameTxt;
            protected RequiredFieldValidator MemberNameValR;
            protected RegularExpressionValidator MemberNameValRE;
            protected TextBox MemberPassTxt;
            protected CompareValidator MemberPassValC;
            protected TextBox MsnTxt;
            protected RegularExpressionValidator MsnValRE;
            protected TextBox PhoneTxt;
            protected TextBox PhotoTxt;
            protected TextBox PostcodeTxt;
            protected RegularExpressionValidator PostcodeValRE;
            protected TextBox ProvinceTxt;
            protected TextBox QQTxt;
            protected RegularExpressionValidator QQValRE;
            protected TextBox QuestionTxt;
            protected RequiredFieldValidator QuestionValR;
            protected TextBox RealNameTxt;
            protected TextBox ReMemberPassTxt;
            protected TextBox SchoolTxt;
            protected RadioButtonList SexRadl;

            private void DataLoad()
            {
                // Null, empty, zero or negative ids go to the error page. A non-numeric id makes
                // Convert.ToInt32 throw a FormatException instead.
                if ((base.Request.QueryString["id"] != null) && ((base.Request.QueryString["id"] != "") && (Convert.ToInt32(base.Request.QueryString["id"]) > 0)))
                {
                    DataSet dataSet = new DataSet();
                    string[] tables = new string[] { "Group" };
                    // Groups are loaded before the member row so the dropdown already holds every
                    // group when the member's group is selected below.
                    OleDbHelper.FillDataset("Select Groupid,GroupName From Groups Order By Groupid", dataSet, tables);
                    for (int i = 0; i < dataSet.Tables["Group"].Rows.Count; i++)
                    {
                        this.GroupDrop.Items.Add(new ListItem(dataSet.Tables["Group"].Rows[i]["GroupName"].ToString(), dataSet.Tables["Group"].Rows[i]["Groupid"].ToString()));
                    }
                    dataSet.Dispose();
                    // The id passes through Convert.ToInt32, so only an integer is added to the
                    // query text.
                    this.DataReader = OleDbHelper.ExecuteReader("Select * From Member Where Memberid=" + Convert.ToInt32(base.Request.QueryString["id"]));
                    // A missing member closes the reader and redirects. Response.Redirect(string)
                    // ends the request, so the fill-in code in the else branch never runs for that
                    // case.
                    if (!this.DataReader.Read())
                    {
                        this.DataReader.Close();
                        base.Response.Redirect("admin_error.aspx?error=dataload");
                    }
                    else
                    {
                        // The columns are read by position in the order of "Select *": 1 is the
                        // name, 4 the group id, 8 the email, 9 the hide-email flag and so on up to
                        // 29. Changing the Member table's column order would shift every one of
                        // these reads.
                        this.MemberNameTxt.Text = TextFormat.OutString(this.DataReader.GetString(1));
                        // The raw stored name is kept here. The click handler compares it with the
                        // submitted name to detect a rename, and with the admin's cookie to detect
                        // self-editing.
                        base.ViewState["MemberName"] = this.DataReader.GetString(1);
                        for (int j = 0; j < this.GroupDrop.Items.Count; j++)
                        {
                            // Groupid is written to ViewState only when the member's group matches
                            // a list item. The click handler reads that entry with ToString, so
                            // the member's group must exist in Groups.
                            if (Convert.ToInt32(this.GroupDrop.Items[j].Value) == Convert.ToInt32(this.DataReader.GetValue(4)))
                            {
                                this.GroupDrop.SelectedIndex = j;
                                base.ViewState["Groupid"] = this.DataReader.GetValue(4);
                            }
                        }
                        this.EmailTxt.Text = this.DataReader.GetString(8);
                        this.HideEmailChk.Checked = this.DataReader.GetBoolean(9);
                        this.QQTxt.Text = this.DataReader.GetValue(10).ToString();
                        this.IcqTxt.Text = this.DataReader.GetValue(11).ToString();
                        this.MsnTxt.Text = this.DataReader.GetValue(12).ToString();
                        this.QuestionTxt.Text = TextFormat.OutString(this.DataReader.GetString(13));
                        this.AnswerTxt.Text = TextFormat.OutString(this.DataReader.GetString(14));
                        // A stored true for sex selects the second radio item, and false selects
                        // the first. The click handler writes back SelectedIndex == 1, so the
                        // mapping stays the same in both directions.
                        this.SexRadl.SelectedIndex = this.DataReader.GetBoolean(15) ? 1 : 0;
                        // A NULL birthday (column 16) shows today's date, disables the box and
                        // ticks BirthdayChk. A ticked box therefore means "no birthday", and the
                        // click handler saves NULL for it.
                        this.BirthdayTxt.Text = this.DataReader.IsDBNull(0x10) ? DateTime.Now.ToShortDateString() : this.DataReader.GetDateTime(0x10).ToShortDateString();
                        this.BirthdayTxt.Enabled = !this.DataReader.IsDBNull(0x10);
                        this.BirthdayChk.Checked = this.DataReader.IsDBNull(0x10);
                        this.RealNameTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x11).ToString());
                        this.CountryTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x12).ToString());
                        this.ProvinceTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x13).ToString());
                        this.CityTxt.Text = TextFormat.OutString(this.DataReader.GetValue(20).ToString());
                        this.PhoneTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x15).ToString());
                        this.AddressTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x16).ToString());
                        this.PostcodeTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x17).ToString());
                        // Blood type (column 24) can be NULL and is matched only when present. Job
                        // (25) and education (26) use GetString with no null check, so those
                        // columns must hold text.
                        if (!this.DataReader.IsDBNull(0x18))
                        {
                            for (int k = 0; k < this.BloodTypeDrop.Items.Count; k++)
                            {
                                if (this.BloodTypeDrop.Items[k].Value == this.DataReader.GetString(0x18))
                                {
                                    this.BloodTypeDrop.SelectedIndex = k;
                                }
                            }
                        }
                        for (int m = 0; m < this.JobDrop.Items.Count; m++)
                        {
                            if (this.JobDrop.Items[m].Value == this.DataReader.GetString(0x19))
                            {
                                this.JobDrop.SelectedIndex = m;
                            }
                        }
                        for (int n = 0; n < this.EduDrop.Items.Count; n++)
                        {
                            if (this.EduDrop.Items[n].Value == this.DataReader.GetString(0x1a))
                            {
                                this.EduDrop.SelectedIndex = n;
                            }
                        }
                        this.SchoolTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x1b).ToString());
                        this.PhotoTxt.Text = this.DataReader.GetValue(0x1c).ToString();
                        this.IntroductionTxt.Text = TextFormat.OutString(this.DataReader.GetValue(0x1d).ToString());
                        this.DataReader.Close();
                        // Member id 1 cannot be moved to another group from this page. A disabled
                        // dropdown keeps its loaded selection, so the group-change branch in the
                        // handler does not fire for it.
                        if (Convert.ToInt32(base.Request.QueryString["id"]) == 1)
                        {
                            this.GroupDrop.Enabled = false;
                        }
                        Header.Title = ApplicationInfo.ApplicationName + " - 修改会员资料";
                        HeaderTextInfo.Initialization();
                        // Adds the date-input script to the admin header for the birthday box.
                        HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/DateInput.js\" type=\"text/javascript\"></script>\r\n");
                        this.MemberNameTxt.Attributes["onfocus"] = "select()";
                        this.EmailTxt.Attributes["onfocus"] = "select()";
                        // The client click handler mirrors the server rule: ticking "no birthday"
                        // disables the date box right away in the browser.
                        this.BirthdayChk.Attributes["onclick"] = "BirthdayTxt.disabled = BirthdayChk.checked;";
                        this.MemberEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
                        this.MemberNameValR.ControlToValidate = "MemberNameTxt";
                        this.MemberNameValRE.ControlToValidate = "MemberNameTxt";
                        // The name must start with a non-digit and have at least four more
                        // characters, at least five in all. For example, "alice" passes, while
                        // "1alice" and "abcd" fail.
                        this.MemberNameValRE.ValidationExpression = "[\\D].{4,}";
                        // CompareValidator skips an empty input. If the confirmation is left
                        // blank, the page is still valid and the handler keeps the old password.
                        this.MemberPassValC.ControlToValidate = "ReMemberPassTxt";
                        this.MemberPassValC.ControlToCompare = "MemberPassTxt";
                        this.EmailValR.ControlToValidate = "EmailTxt";
                        this.EmailValRE.ControlToValidate = "EmailTxt";
                        this.EmailValRE.ValidationExpression = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
                        this.QuestionValR.ControlToValidate = "QuestionTxt";
                        this.AnswerValR.ControlToValidate = "AnswerTxt";
                        this.QQValRE.ControlToValidate = "QQTxt";
                        this.QQValRE.ValidationExpression = @"\d+";
                        this.IcqValRE.ControlToValidate = "IcqTxt";
                        this.IcqValRE.ValidationExpression = @"\d+";
                        this.MsnValRE.ControlToValidate = "MsnTxt";
                        this.MsnValRE.ValidationExpression = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
                        this.PostcodeValRE.ControlToValidate = "PostcodeTxt";
                        this.PostcodeValRE.ValidationExpression = @"\d+";
                        // These controls are refilled from the database only on the first request.
                        // On postback their values come from the posted form, so their view state
                        // is not needed.
                        this.MemberNameTxt.EnableViewState = false;
                        this.MemberPassTxt.EnableViewState = false;
                        this.ReMemberPassTxt.EnableViewState = false;
                        this.EmailTxt.EnableViewState = false;
                        this.HideEmailChk.EnableViewState = false;
                        this.QuestionTxt.EnableViewState = false;
                        this.AnswerTxt.EnableViewState = false;
                        this.QQTxt.EnableViewState = false;
                        this.IcqTxt.EnableViewState = false;
                        this.MsnTxt.EnableViewState = false;
                        this.RealNameTxt.EnableViewState = false;
                        this.SexRadl.EnableViewState = false;
                        this.BirthdayTxt.EnableViewState = false;
                        this.BirthdayChk.EnableViewState = false;
                        this.PhotoTxt.EnableViewState = false;
                        this.BloodTypeDrop.EnableViewState = false;
                        this.CountryTxt.EnableViewState = false;
                        this.ProvinceTxt.EnableViewState = false;
                        this.CityTxt.EnableViewState = false;
                        this.PhoneTxt.EnableViewState = false;
                        this.AddressTxt.EnableViewState = false;
                        this.PostcodeTxt.EnableViewState = false;
                        this.JobDrop.EnableViewState = false;
                        this.EduDrop.EnableViewState = false;
                        this.SchoolTxt.EnableViewState = false;
                        this.IntroductionTxt.EnableViewState = false;
                        this.MemberEditBtn.EnableViewState = false;
                    }
                }
                else
                {
                    base.Response.Redirect("admin_error.aspx?error=dataload");
                }
            }

            /// <summary>
            /// Only the confirmation box decides whether the password changes. Fields left empty
            /// are saved as NULL rather than kept.
            /// </summary>
            protected void MemberEditBtn_Click(object sender, EventArgs e)
            {
                if (this.Page.IsValid)
                {
                    // Name and email are formatted before the duplicate check, so the check
                    // compares the same form that is stored.
                    this.MemberNameTxt.Text = TextFormat.InString(this.MemberNameTxt.Text);
                    this.EmailTxt.Text = TextFormat.InStrUrl(this.EmailTxt.Text);
                    // Looks for any other member (different id) with the same name or email. A
                    // match sends the user to the modify error page, and nothing is updated.
                    this.DataReader = OleDbHelper.ExecuteReader("Select Memberid From Member Where Memberid<>" + Convert.ToInt32(base.Request.QueryString["id"]) + " And (MemberName='" + this.MemberNameTxt.Text + "' Or Email='" + this.EmailTxt.Text + "')");
                    if (this.DataReader.Read())
                    {
                        this.DataReader.Close();
                        base.Response.Redirect("admin_error.aspx?error=modify");
                    }
                    else
                    {
                        this.DataReader.Close();
                        // The defaults are SQL fragments, not values. "MemberPass" makes the
                        // statement "MemberPass=MemberPass", which keeps the stored password, and
                        // "null" clears an optional column whose box is empty.
                        string memberPass = "MemberPass";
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
                        if (this.ReMemberPassTxt.Text != "")
                        {
                            // A new password is stored only as the result of EncryptPassWord,
                            // wrapped in quotes.
                            memberPass = TextFormat.EncryptPassWord(this.ReMemberPassTxt.Text);
                            memberPass = "'" + memberPass + "'";
                        }
                        this.QQTxt.Text = TextFormat.InString(this.QQTxt.Text);
                        if (this.QQTxt.Text != "")
                        {
                            qq = "'" + this.QQTxt.Text + "'";
                        }
                        this.IcqTxt.Text = TextFormat.InString(this.IcqTxt.Text);
                        if (this.IcqTxt.Text != "")
                        {
                            icq = "'" + this.IcqTxt.Text + "'";
                        }
                        this.MsnTxt.Text = TextFormat.InStrUrl(this.MsnTxt.Text);
                        if (this.MsnTxt.Text != "")
                        {
                            msn = "'" + this.MsnTxt.Text + "'";
                        }
                        this.QuestionTxt.Text = TextFormat.InString(this.QuestionTxt.Text);
                        this.AnswerTxt.Text = TextFormat.InString(this.AnswerTxt.Text);
                        DateTime birthdayDate;
                        // Saves NULL when "no birthday" is ticked or the text does not parse.
                        // Otherwise the date is written as a #-delimited literal in yyyy-MM-dd
                        // form: 5 March 1990 becomes #1990-03-05#.
                        if (!this.BirthdayChk.Checked && DateTime.TryParse(this.BirthdayTxt.Text, out birthdayDate))
                        {
                            birthday = "#" + birthdayDate.ToString("yyyy-MM-dd") + "#";
                        }
                        this.RealNameTxt.Text = TextFormat.InString(this.RealNameTxt.Text);
                        if (this.RealNameTxt.Text != "")
                        {
                            realName = "'" + this.RealNameTxt.Text + "'";
                        }
                        this.CountryTxt.Text = TextFormat.InString(this.CountryTxt.Text);
                        if (this.CountryTxt.Text != "")
                        {
                            country = "'" + this.CountryTxt.Text + "'";
                        }
                        this.ProvinceTxt.Text = TextFormat.InString(this.ProvinceTxt.Text);
                        if (this.ProvinceTxt.Text != "")
                        {
                            province = "'" + this.ProvinceTxt.Text + "'";
                        }
                        this.CityTxt.Text = TextFormat.InString(this.CityTxt.Text);
                        if (this.CityTxt.Text != "")
                        {
                            city = "'" + this.CityTxt.Text + "'";
                        }
                        this.PhoneTxt.Text = TextFormat.InString(this.PhoneTxt.Text);
                        if (this.PhoneTxt.Text != "")
                        {
                            phone = "'" + this.PhoneTxt.Text + "'";
                        }
                        this.AddressTxt.Text = TextFormat.InString(this.AddressTxt.Text);
                        if (this.AddressTxt.Text != "")
                        {
                            address = "'" + this.AddressTxt.Text + "'";
                        }
                        this.PostcodeTxt.Text = TextFormat.InString(this.PostcodeTxt.Text);
                        if (this.PostcodeTxt.Text != "")
                        {
                            postcode = "'" + this.PostcodeTxt.Text + "'";
                        }
                        // The first blood-type item counts as "none" and gives NULL. Single quotes
                        // in the chosen value are doubled before quoting.
                        if (this.BloodTypeDrop.SelectedIndex != 0)
                        {
                            bloodType = "'" + this.BloodTypeDrop.SelectedValue.Replace("'", "''") + "'";
                        }
                        this.SchoolTxt.Text = TextFormat.InString(this.SchoolTxt.Text);
                        if (this.SchoolTxt.Text != "")
                        {
                            school = "'" + this.SchoolTxt.Text + "'";
                        }
                        this.PhotoTxt.Text = TextFormat.InStrUrl(this.PhotoTxt.Text);
                        if (this.PhotoTxt.Text != "")
                        {
                            photo = "'" + this.PhotoTxt.Text + "'";
                        }
                        // The introduction goes through the multi-line formatter with 255 as its
                        // numeric argument, and an empty result is stored as NULL.
                        this.IntroductionTxt.Text = TextFormat.InMultiLine(this.IntroductionTxt.Text, 0xff);
                        if (this.IntroductionTxt.Text != "")
                        {
                            introduction = "'" + this.IntroductionTxt.Text + "'";
                        }
                        StringBuilder builder = new StringBuilder();
                        // The SET list is built in four parts. HideEmail and Sex go in as unquoted
                        // True or False, and Groupid is forced through an integer conversion.
                        string[] textArray1 = new string[] { 
                            "MemberName='", this.MemberNameTxt.Text, "',MemberPass=", memberPass, ",Groupid=", Convert.ToInt32(this.GroupDrop.SelectedValue).ToString(), ",Email='", this.EmailTxt.Text, "',HideEmail=", this.HideEmailChk.Checked.ToString(), ",QQ=", qq, ",ICQ=", 
                            icq, ",MSN=", msn
                         };
                        builder.Append(string.Concat(textArray1));
                        string[] textArray2 = new string[] { ",Question='", this.QuestionTxt.Text, "',Answer='", this.AnswerTxt.Text, "',Sex=", (this.SexRadl.SelectedIndex == 1).ToString(), ",Birthday=", birthday, ",RealName=", realName };
                        builder.Append(string.Concat(textArray2));
                        string[] textArray3 = new string[] { 
                            ",Country=", country, ",Province=", province, ",City=", city, ",Phone=", phone, ",Address=", address, ",Postcode=", 
                            postcode, ",BloodType=", bloodType
                         };
                        builder.Append(string.Concat(textArray3));
                        // Job and Edu are always written as quoted values, never NULL, which keeps
                        // the non-null reads in DataLoad valid.
                        string[] textArray4 = new string[] { ",Job='", this.JobDrop.SelectedValue.Replace("'", "''"), "',Edu='", this.EduDrop.SelectedValue.Replace("'", "''"), "',School=", school, ",Photo=", photo, ",Introduction=", introduction };
                        builder.Append(string.Concat(textArray4));
                        // The row is chosen by the integer id only, the same member that DataLoad
                        // showed.
                        OleDbHelper.ExecuteNonQuery("Update Member Set " + builder.ToString() + " Where Memberid=" + Convert.ToInt32(base.Request.QueryString["id"]));
                        // The original name comes from ViewState, set on the first load. If the
                        // name changed, the rows in Article, Article_temp, aLink, aBulletin and
                        // Remark that carry the old name are rewritten to the new one.
                        string oldMemberName = base.ViewState["MemberName"].ToString();
                        if (this.MemberNameTxt.Text != oldMemberName)
                        {
                            string[] textArray5 = new string[] { "Update Article Set AddUserName='", this.MemberNameTxt.Text, "' Where AddUserName='", oldMemberName, "'" };
                            OleDbHelper.ExecuteNonQuery(string.Concat(textArray5));
                            string[] textArray6 = new string[] { "Update Article_temp Set MemberName='", this.MemberNameTxt.Text, "' Where MemberName='", oldMemberName, "'" };
                            OleDbHelper.ExecuteNonQuery(string.Concat(textArray6));
                            string[] textArray7 = new string[] { "Update aLink Set MemberName='", this.MemberNameTxt.Text, "' Where MemberName='", oldMemberName, "'" };
                            OleDbHelper.ExecuteNonQuery(string.Concat(textArray7));
                            string[] textArray8 = new string[] { "Update aBulletin Set MemberName='", this.MemberNameTxt.Text, "' Where MemberName='", oldMemberName, "'" };
                            OleDbHelper.ExecuteNonQuery(string.Concat(textArray8));
                            string[] textArray9 = new string[] { "Update Remark Set MemberName='", this.MemberNameTxt.Text, "' Where MemberName='", oldMemberName, "'" };
                            OleDbHelper.ExecuteNonQuery(string.Concat(textArray9));
                        }
                        // Both values are compared as strings. On a change, the old group's
                        // MemberNum goes down by one and the new group's goes up by one, so the
                        // per-group counts stay in step with the members.
                        if (this.GroupDrop.SelectedValue != base.ViewState["Groupid"].ToString())
                        {
                            OleDbHelper.ExecuteNonQuery("Update Groups Set MemberNum=MemberNum-1 Where Groupid=" + base.ViewState["Groupid"]);
                            OleDbHelper.ExecuteNonQuery("Update Groups Set MemberNum=MemberNum+1 Where Groupid=" + Convert.ToInt32(this.GroupDrop.SelectedValue));
                        }
                        // Logs the edit under the acting admin's MemberName cookie. A missing
                        // cookie makes .Value throw here.
                        OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(base.Request.Cookies["MemberName"].Value) + "','修改会员资料')");
                        // When admins edit their own account, the name and password cookies are
                        // expired and the admin session flag is removed, so they must log in again
                        // with the new details.
                        if (base.Request.Cookies["MemberName"].Value == base.ViewState["MemberName"].ToString())
                        {
                            base.Response.Cookies["MemberName"].Expires = DateTime.Now;
                            base.Response.Cookies["MemberPass"].Expires = DateTime.Now;
                            base.Session.Remove("Admin");
                        }
                        // Goes back to the member list and passes on the "url" query value as the
                        // new query string. When "url" is absent, the null part adds nothing, not
                        // even the "?".
                        base.Response.Redirect("admin_member.aspx" + ((base.Request.QueryString["url"] == null) ? null : ("?" + base.Request.QueryString["url"])));
                    }
                }
            }

            /// <summary>
            /// Users without the "Member" permission are redirected. DataLoad runs only on the
            /// first request, so on postback the posted values survive until the click handler
            /// reads them.
            /// </summary>
            protected void Page_Load(object sender, EventArgs e)
            {
                if (AdminCheck.Check(this, "Member"))
                {
                    if (!this.Page.IsPostBack)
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
}
