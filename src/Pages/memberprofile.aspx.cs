/*
 * Shows a member's profile and a paged list of that member's articles. Without a positive
 * Memberid, the page shows the signed-in member's own profile, found by the cookie credentials;
 * otherwise the member is looked up by id. Profile fields are read by column position from a
 * Select *, and the article list is then paged by the member's name.
 */
namespace DaldeZo.Pages
{
	using System;
	using System.Data;
	using System.Web.UI;
	using Function;
	using Data;
	using Strings;

	public partial class MemberProfile : BasePage
	{
		protected string AddNum;

		protected string Birthday;

		protected string BloodType;

		protected UserControl UC_CopyRight;

		private IDataReader DataReader;

		protected string Edu;

		protected string ICQ;

		protected string Introduction;

		protected string Job;

		protected string LastLog;

		protected string Location;

		protected string LogTimes;

		protected string MemberEmail;

		protected string MemberName;

		protected string MSN;

		protected System.Web.UI.WebControls.DataList NewsList;

		protected string NextPrev;

		protected string Pagination;

		protected string Phone;

		protected string Photo;

		protected string QQ;

		protected string School;

		protected string Sex;

		protected UserControl UC_NavigateList;

		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid, PageTitle, Count, HighLight);
		}

		protected static string GetNewsLink(int Pageid, string PageTitle, int Count, DateTime Time, bool HighLight)
		{
			return TextConvert.GetNewsLink(Pageid, PageTitle, Count, Time, HighLight);
		}

		private void DataLoad()
		{
			// A missing Memberid is replaced by "0" so the numeric check passes. Both cookies must
			// be valid, otherwise the page redirects to the logout error.
			if (StringHandler.CheckValiable(Request.Cookies["MemberName"]) && StringHandler.CheckValiable(Request.Cookies["MemberPass"]) && StringHandler.CheckIsNumberAndValiable(Request.QueryString["Memberid"] ?? "0"))
			{
				EnableViewState = false;
				Header.Title = ApplicationInfo.ApplicationName + " - 会员资料";
				HeaderTextInfo HeaderText = new HeaderTextInfo();
				HeaderText.DefaultStyle = DaldeZo.Common.ConfigInfo.StyleSheet;
				HeaderText.GetDefaultHeader(this, null);
				string SqlString;
				// Convert.ToInt32 of a missing parameter gives 0, so that case takes the
				// own-profile branch.
				if (Convert.ToInt32(Request.QueryString["Memberid"]) <= 0)
				{
					SqlString = "Select * From Member Where MemberName='" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "' And MemberPass='" + TextFormat.InString(Request.Cookies["MemberPass"].Value) + "'";
				}
				else
				{
					SqlString = "Select * From Member Where Memberid=" + Convert.ToInt32(Request.QueryString["Memberid"]);
				}

				DataReader = OleDbHelper.ExecuteReader(SqlString);
				if (DataReader.Read())
				{
					// All reads below depend on the column order of the Member table, because the
					// query uses Select *. Adding or reordering columns would shift positions 1
					// through 29.
					MemberName = DataReader.GetString(1);
					Header.Title = MemberName + " 的个人资料 - " + ApplicationInfo.ApplicationName;
					AddNum = DataReader.GetValue(3).ToString();
					LogTimes = DataReader.GetValue(6).ToString();
					DateTime LogDate = DataReader.GetDateTime(7);
					LastLog = LogDate.ToShortDateString();
					// The address is hidden only when the flag in column 9 is true and the profile
					// is viewed by id. A member viewing their own profile always sees the mailto
					// link.
					MemberEmail = (DataReader.GetBoolean(9) == true && Convert.ToInt32(Request.QueryString["Memberid"]) > 0) ? "保密" : ("<a href=\"mailto:" + DataReader.GetValue(8).ToString() + "\">" + DataReader.GetValue(8).ToString() + "</a>");
					QQ = DataReader.GetValue(10).ToString();
					ICQ = DataReader.GetValue(11).ToString();
					MSN = DataReader.GetValue(12).ToString();
					Sex = DataReader.GetBoolean(15) == true ? "男" : "女";
					// A null birthday shows the hidden marker. LogDate is reused here only as a
					// temporary holder.
					Birthday = DataReader.IsDBNull(16) == false ? (LogDate = DataReader.GetDateTime(16)).ToShortDateString() : "保密";
					Phone = DataReader.GetValue(21).ToString();
					Location = DataReader.GetValue(22).ToString();
					BloodType = DataReader.GetValue(24).ToString();
					Job = DataReader.GetValue(25).ToString();
					Edu = DataReader.GetValue(26).ToString();
					School = DataReader.GetValue(27).ToString();
					// A null photo column falls back to the default image. Both branches render at
					// a fixed 120x90.
					Photo = DataReader.IsDBNull(28) == true ? "<img alt=\"个人照片\" src=\"Images/no_picture.gif\" width=\"120\" height=\"90\" />" : "<img alt=\"个人照片\" src=\"" + DataReader.GetValue(28).ToString() + "\" width=\"120\" height=\"90\" />";
					Introduction = DataReader.GetValue(29).ToString();
					
					string Fields = "Articleid,Title,Summary,AddTime,HighLight,Hits,Passed";
					// Single quotes in the name are doubled so it stays inside the SQL string
					// literal.
					string Where = "AddUserName='" + MemberName.Replace("'", "''") + "'";
					// This query string is carried into the paging links so later pages keep the
					// same member. When viewing one's own profile, it carries Memberid=0.
					string Query = "Memberid=" + Convert.ToInt32(Request.QueryString["Memberid"]);
					PagedDataSet NewsData = new PagedDataSet();
					// Articles come 20 per page, newest Articleid first, filtered by the Where
					// clause on AddUserName.
					NewsData.DataSource("Article", "Articleid", Fields, Where, "Articleid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
					NextPrev = PagedLink.GetNextPrev("memberprofile.aspx", Query, NewsData.PageCount, NewsData.CurrentPage, true);
					Pagination = PagedLink.GetNumericPages("memberprofile.aspx", Query, NewsData.PageCount, NewsData.CurrentPage, false, true);
					NewsData.Connection.Open();
					NewsList.DataSource = NewsData.SelectCommand.ExecuteReader();
					NewsList.DataBind();
					NewsData.Connection.Close();
					NewsData.Dispose();
				}
				else
				{
					Response.Redirect("error.aspx?error=dataload");
				}
			}
			else
			{
				Response.Redirect("error.aspx?error=logout");
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
