/*
 * Lets a signed-in member edit a link they own, or any link when their group is 1. DataLoad
 * matches the cookie credentials against Member, loads the link and fills the form, redirecting to
 * the error page when the id is invalid, the link is missing or the member is not its owner. On
 * postback, LinkEditBtn_Click checks ownership again with a parameterized count, updates the row,
 * marks it passed and returns to links.aspx.
 */
namespace DaldeZo.Pages
{
	using System;
	using System.Data;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Function;
	using Data;
	using Strings;

	public partial class LinkEdit : System.Web.UI.Page
	{
		protected UserControl UC_CopyRight;

		protected Button LinkEditBtn;

		protected HtmlForm LinkEditForm;

		protected CheckBox LinkIndexChk;

		protected TextBox LinkLogoTxt;

		protected TextBox LinkNameTxt;

		protected RequiredFieldValidator LinkNameValR;

		protected TextBox LinkRemarkTxt;

		protected RequiredFieldValidator LinkRemarkValR;

		protected TextBox LinkUrlTxt;

		protected RequiredFieldValidator LinkUrlValR;
		protected RegularExpressionValidator LinkUrlValRE;

		private void DataLoad()
		{
			// The id must pass CheckIsNumberAndValiable before it is placed into any query.
			if (StringHandler.CheckIsNumberAndValiable(Request.QueryString["id"]))
			{
				string UserName = null;
				// When the cookies match no member, UserName stays null and Group stays 0, so the
				// ownership test below fails and the page redirects.
				int Group = 0;
				IDbCommand cmd = OleDbHelper.CreateCommand("Select MemberName,Groupid From Member Where MemberName='" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "' And MemberPass='" + TextFormat.InString(Request.Cookies["MemberPass"].Value) + "'");
				cmd.Connection.Open();
				IDataReader DataReader = cmd.ExecuteReader();
				if (DataReader.Read())
				{
					UserName = DataReader.GetString(0);
					Group = Convert.ToInt32(DataReader.GetValue(1));
				}

				DataReader.Close();
				// The same command and open connection are reused for the second query. The first
				// reader was closed before this point.
				cmd.CommandText = "Select LinkName,LinkUrl,LinkRemark,LinkLogo,LinkIndex,MemberName From aLink Where Linkid=" + Convert.ToInt32(Request.QueryString["id"]);
				DataReader = cmd.ExecuteReader();
				if (DataReader.Read())
				{
					// Access is granted when the stored MemberName equals the signed-in name, or
					// when the member's group is 1.
					if (DataReader.GetValue(5).ToString() == UserName || Group == 1)
					{
						LinkNameTxt.Text = TextFormat.OutString(DataReader.GetString(0));
						LinkUrlTxt.Text = DataReader.GetString(1);
						LinkRemarkTxt.Text = TextFormat.OutString(DataReader.GetString(2));
						LinkLogoTxt.Text = DataReader.GetValue(3).ToString();
						LinkIndexChk.Checked = DataReader.GetBoolean(4);
						Header.Title = ApplicationInfo.ApplicationName + " - 友情链接";
						HeaderTextInfo HeaderText = new HeaderTextInfo();
						HeaderText.DefaultStyle = DaldeZo.Common.ConfigInfo.StyleSheet;
						HeaderText.GetDefaultHeader(this, null);
						LinkEditBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
						LinkNameValR.ControlToValidate = "LinkNameTxt";
						LinkUrlValR.ControlToValidate = "LinkUrlTxt";
						LinkUrlValRE.ControlToValidate = "LinkUrlTxt";
						LinkUrlValRE.ValidationExpression = "http://([\\w-]+\\.)+[\\w-]+(/[\\w- ./?%&=]*)?";
						LinkRemarkValR.ControlToValidate = "LinkRemarkTxt";
						LinkNameTxt.EnableViewState = false;
						LinkIndexChk.EnableViewState = false;
						LinkUrlTxt.EnableViewState = false;
						LinkLogoTxt.EnableViewState = false;
						LinkRemarkTxt.EnableViewState = false;
						LinkEditBtn.EnableViewState = false;
					}
					else
					{
						// Response.Redirect ends the response by throwing, so the disposal at the
						// end of the method is never reached on this path. The reader and
						// connection are therefore released here first.
						DataReader.Dispose();
						cmd.Connection.Close();
						Response.Redirect("error.aspx?error=dataload");
					}
				}
				else
				{
					DataReader.Dispose();
					cmd.Connection.Close();
					Response.Redirect("error.aspx?error=dataload");
				}

				DataReader.Dispose();
				cmd.Connection.Close();
				cmd.Dispose();
			}
			else
			{
				Response.Redirect("error.aspx?error=dataload");
			}
		}

		protected void LinkEditBtn_Click(object sender, EventArgs e)
		{
			// The count is nonzero only when the link exists, the cookie credentials match a
			// member, and that member owns the link or is in group 1. OleDb binds the ?
			// placeholders by position, so parameters must be added in this order; their names are
			// ignored.
			System.Data.OleDb.OleDbCommand check = OleDbHelper.CreateCommand("Select Count(Linkid) From aLink,Member Where Linkid=? And Member.MemberName=? And MemberPass=? And (aLink.MemberName=Member.MemberName Or Groupid=1)");
			check.Parameters.AddWithValue("@Linkid", Convert.ToInt32(Request.QueryString["id"]));
			check.Parameters.AddWithValue("@MemberName", TextFormat.InString(Request.Cookies["MemberName"].Value));
			check.Parameters.AddWithValue("@MemberPass", TextFormat.InString(Request.Cookies["MemberPass"].Value));
			check.Connection.Open();
			int owned = Convert.ToInt32(check.ExecuteScalar());
			check.Connection.Close();
			// Ownership is queried even when validation fails. The update runs only when both
			// checks pass.
			if (this.Page.IsValid && owned > 0)
			{
				// The text boxes are overwritten with quoted SQL literals that are concatenated
				// into the update below.
				LinkNameTxt.Text = "'" + TextFormat.InString(LinkNameTxt.Text) + "'";
				LinkUrlTxt.Text = "'" + TextFormat.InStrUrl(LinkUrlTxt.Text) + "'";
				LinkLogoTxt.Text = TextFormat.InStrUrl(LinkLogoTxt.Text);
				LinkRemarkTxt.Text = "'" + TextFormat.InMultiLine(LinkRemarkTxt.Text,255) + "'";
				// The logo is escaped first and wrapped afterwards. An empty logo becomes the
				// unquoted SQL word null.
				LinkLogoTxt.Text = LinkLogoTxt.Text == "" ? "null" : "'" + LinkLogoTxt.Text + "'";
				// Checked is concatenated as "True" or "False". Every saved edit also sets
				// LinkPassed to true.
				OleDbHelper.ExecuteNonQuery("Update aLink Set LinkName=" + LinkNameTxt.Text + ",LinkUrl=" + LinkUrlTxt.Text + ",LinkLogo=" + LinkLogoTxt.Text + ",LinkRemark=" + LinkRemarkTxt.Text + ",LinkIndex=" + LinkIndexChk.Checked + ",LinkPassed=true Where Linkid=" + Convert.ToInt32(Request.QueryString["id"]));
			}

			// The redirect runs whether or not the update happened.
			Response.Redirect("links.aspx");
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// This only checks that both cookies are present. Their values are verified against
			// Member in DataLoad and in the click handler.
			if (Request.Cookies["MemberName"] != null && Request.Cookies["MemberPass"] != null)
			{
				if (!this.Page.IsPostBack)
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
