/*
 * Lists members in an admin grid, 20 per page, filtered by a group id or a name search taken from
 * the query string, and applies lock, VIP and delete commands from the grid rows. Page_Load runs
 * the "Member" permission check and calls DataLoad only on the first request. Postbacks go to
 * MemberGrid_ItemCommand, which writes to the database, appends a log row and redirects back to
 * the bare page, so the list is rebuilt from scratch. DataLoad also fills the protected strings
 * MemberGroup, NextPrev, Pagination and UrlParameter.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DaldeZo.Function;
using DaldeZo.Data;
using System.Data;

namespace DaldeZo.Admin
{
	///<summary>
	///会员管理页
	///</summary>
    public class Member : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
		///<summary>
		///数据读取接口
		///</summary>
		private System.Data.IDataReader DataReader;

		///<summary>
		///会员列表
		///</summary>
		protected System.Web.UI.WebControls.DataGrid MemberGrid;

		///<summary>
		///会员组导航信息
		///</summary>
		protected string MemberGroup;

		///<summary>
		///上下页连接
		///</summary>
		protected string NextPrev;

		///<summary>
		///页码连接
		///</summary>
		protected string Pagination;

		///<summary>
		///会员管理页表单
		///</summary>
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		///<summary>
		///获取参数信息
		///</summary>
		protected string UrlParameter;

		///<summary>
		///载入数据
		///</summary>
		private void DataLoad()
		{
			// Collect is the query-string fragment that keeps the active filter in the paging
			// links; null means no filter.
			string Collect = null;
			string sqlWhere = null;
			// The "admin" text must be tested before any Convert.ToInt32 call, because that
			// conversion cannot parse it.
			if (Request.QueryString["gid"] != null && Request.QueryString["gid"] == "admin")
			{
				// Shows every member whose Groupid is above zero, so members in group 0 are left
				// out.
				sqlWhere = "Groupid>0";
				MemberGroup = "<a href=\"admin_member.aspx\"><strong>查看所有会员</strong></a>";
				Collect = "gid=admin";
			}
			else if (Request.QueryString["gid"] != null && Convert.ToInt32(Request.QueryString["gid"]) > 0)
			{
				// A positive gid narrows the list to one group. For example, gid=3 gives the
				// filter "Groupid=3" and the paging fragment "gid=3".
				sqlWhere = "Groupid=" + Convert.ToInt32(Request.QueryString["gid"]);
				MemberGroup = "<a href=\"admin_member.aspx\"><strong>查看所有会员</strong></a>";
				Collect = "gid=" + Convert.ToInt32(Request.QueryString["gid"]);
			}
			else if (Request.QueryString["gid"] != null && Convert.ToInt32(Request.QueryString["gid"]) == 0)
			{
				// gid=0 gets its own branch but produces the same form, "Groupid=0". A negative
				// gid matches no gid branch and falls through to the name search or to the
				// unfiltered list.
				sqlWhere = "Groupid=" + Convert.ToInt32(Request.QueryString["gid"]);
				MemberGroup = "<a href=\"admin_member.aspx\"><strong>查看所有会员</strong></a>";
				Collect = "gid=" + Convert.ToInt32(Request.QueryString["gid"]);
			}
			else if (Request.QueryString["who"] != null && Request.QueryString["who"].Trim() != "")
			{
				// Spaces in the search become SQL wildcards, so "li wei" becomes "MemberName Like
				// '%li%wei%'".
				sqlWhere = "MemberName Like '%" + DaldeZo.Function.TextFormat.InString(Request.QueryString["who"]).Replace(" ", "%") + "%'";
				MemberGroup = "<a href=\"admin_member.aspx\"><strong>查看所有会员</strong></a>";
				// The raw search text is URL-encoded so that paging links repeat the same search.
				Collect = "who=" + Server.UrlEncode(Request.QueryString["who"]);
			}
			else
			{
				// With no usable filter, every member is listed and the navigation link switches
				// to the administrator view.
				sqlWhere = null;
				MemberGroup = "<a href=\"admin_member.aspx?gid=admin\"><strong>查看管理员</strong></a>";
				Collect = null;
			}

			// The whole current query, URL-encoded, is passed on as a "url" parameter. For
			// example, "?gid=3&page=2" becomes "&url=gid%3d3%26page%3d2". UrlParameter is null
			// when the request had no query.
			UrlParameter = Request.Url.Query == string.Empty ? null : "&url=" + Server.UrlEncode(Request.Url.Query.TrimStart('?'));
			PagedDataSet PagedSet = new PagedDataSet();
			// Newest members come first, 20 per page. A missing page parameter converts to 0, and
			// PagedDataSet decides which page that means.
			PagedSet.DataSource("Member", "Memberid", "Memberid,MemberName,AddNum,Groupid,AddDate,Sex,Vip,MemberLock", sqlWhere, "Memberid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
			PagedSet.DataBind();
			// Both link builders receive Collect, so moving between pages keeps the current
			// filter.
			NextPrev = PagedLink.GetNextPrev("admin_member.aspx", Collect, PagedSet.PageCount, PagedSet.CurrentPage, true);
			Pagination = PagedLink.GetNumericPages("admin_member.aspx", Collect, PagedSet.PageCount, PagedSet.CurrentPage, false, true);
			// GroupName is not in Member, so it is added here and filled by scanning the whole
			// Groups table once for each row on the page.
			PagedSet.PagedTable.Columns.Add("GroupName", typeof(string));
			DataSet DataSet = new DataSet();
			OleDbHelper.FillDataset("Select Groupid,GroupName From Groups", DataSet, new string[] { "Group" });
			for (int i = 0; i < PagedSet.PagedTable.Rows.Count; i++)
			{
				for (int j = 0; j < DataSet.Tables["Group"].Rows.Count; j++)
				{
					if (Convert.ToInt32(PagedSet.PagedTable.Rows[i]["Groupid"]) == Convert.ToInt32(DataSet.Tables["Group"].Rows[j]["Groupid"]))
					{
						PagedSet.PagedTable.Rows[i]["GroupName"] = DataSet.Tables["Group"].Rows[j]["GroupName"];
					}
				}
				// A row whose Groupid matches no Groups row still holds DBNull here and gets the
				// fixed default group label.
				if (PagedSet.PagedTable.Rows[i]["GroupName"] == System.DBNull.Value)
				{
					PagedSet.PagedTable.Rows[i]["GroupName"] = "普通会员";
				}
			}
			DataSet.Dispose();

			// Automatic columns are off, so only explicitly defined grid columns appear.
			// DataKeyField lets ItemCommand read Memberid through DataKeys.
			MemberGrid.DataSource = PagedSet.PagedTable;
			MemberGrid.DataKeyField = "Memberid";
			MemberGrid.AutoGenerateColumns = false;
			MemberGrid.DataBind();
			PagedSet.Dispose();
			
			Header.Title = ApplicationInfo.ApplicationName + " - 会员管理";
 			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this, null);
			
			// Turns off view state only for the grid's first child control. The grid's own view
			// state, which holds DataKeys, is left as is.
			MemberGrid.Controls[0].EnableViewState = false;
		}

		///<summary>
		///格式化文本
		///</summary>
		///<param name="instr">已经存在的字符串</param>
		///<param name="Count">总共字数</param>
		///<returns>输出字符串</returns>
		protected static string Format(string instr, int Count)
		{
			// This is a protected static wrapper, so page binding expressions can call
			// TextFormat.OutString.
			return DaldeZo.Function.TextFormat.OutString(instr, Count, true);
		}

		///<summary>
		///会员列表的ItemCommand服务器事件处理方法
		///</summary>
		///<param name="source">引发事件的对象</param>
		///<param name="e">与事件关联的参数</param>
		protected void MemberGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The member id comes from DataKeys by row index. Every command, including an unknown
			// one, ends in the redirect at the bottom.
			int Memberid = Convert.ToInt32(MemberGrid.DataKeys[e.Item.ItemIndex]);
			if (e.CommandName == "Lock")
			{
				// Not flips the stored flag, so clicking twice restores it. The log text is the
				// same fixed message in both directions.
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update Member Set MemberLock=Not MemberLock Where Memberid=" + Memberid);
				// The log's admin name is read from the MemberName request cookie, so that cookie
				// must be present.
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','冻结会员帐号')");
			}
			else if (e.CommandName == "VIP")
			{
				// Toggles VIP the same way as the lock flag and logs a fixed message.
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update Member Set VIP=Not VIP Where Memberid=" + Memberid);
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','修改VIP会员')");
			}
			else if (e.CommandName == "Delete" && Memberid > 1)
			{
				// Deletion is skipped for Memberid 1 and below. memberName holds the bare text
				// null, so if the member row is not found, the later "= null" comparisons match no
				// rows. A found name is quoted instead, for example 'bob'.
				string memberName = "null";
				// If the member row is not found, groupid stays 0, and group 0's count is the one
				// decremented.
				int groupid = 0;
				// The name and group are read before the delete because the cleanup steps below
				// need them after the row is gone.
				DataReader = OleDbHelper.ExecuteReader("Select MemberName,Groupid From Member Where Memberid=" + Memberid);
				if (DataReader.Read())
				{
					memberName = "'" + DaldeZo.Function.TextFormat.InString(DataReader.GetString(0)) + "'";
					groupid = Convert.ToInt32(DataReader.GetValue(1));
				}
				DataReader.Close();
				// After the delete, the member's name is cleared in Article, aLink, aBulletin and
				// Remark; those rows are kept, not deleted.
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Delete From Member Where Memberid=" + Memberid);
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update Article Set AddUserName=null Where AddUserName=" + memberName);
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update aLink Set MemberName=null Where MemberName=" + memberName);
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update aBulletin Set MemberName=null Where MemberName=" + memberName);
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update Remark Set MemberName=null Where MemberName=" + memberName);
				// Keeps the stored member count of the deleted member's group in step with the
				// removal.
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Update Groups Set MemberNum=MemberNum-1 Where Groupid=" + groupid);
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除会员帐号')");
			}
			// The redirect drops the query string, so after any command the admin lands on the
			// unfiltered first page.
			Response.Redirect("admin_member.aspx");
		}

		///<summary>
		///会员列表的ItemDataBound服务器事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">与事件关联的参数</param>
		protected void MemberGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Only rows other than the header and footer carry the DeleteBtn control and get the
			// hover classes.
			if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
			{
				e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
				e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
				LinkButton DeleteBtn = (LinkButton)e.Item.FindControl("DeleteBtn");
				// If the browser confirm returns false, the click does not post back, so no delete
				// runs.
				DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
			}
		}

		///<summary>
		///Page对象Load事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">事件参数</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// If the check fails, the visitor is redirected. On postbacks DataLoad is skipped, and
			// command events run against the grid restored from view state.
			if (AdminCheck.Check(this, "Member"))
			{
				if (!Page.IsPostBack)
				{
					DataLoad();
				}
			}
			else
			{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}
	}
}
