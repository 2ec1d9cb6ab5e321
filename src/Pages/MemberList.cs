/*
 * Shows members 20 per page, ordered by Memberid descending and filtered by the gid or who query
 * value, with a group name added to each row. DataLoad chooses a WHERE clause and a matching query
 * string for the page links, then lets PagedDataSet fetch the current page. It then adds a
 * GroupName column, fills it from the Groups table and binds the result to MemberGrid.
 * MemberGrid_ItemDataBound adds hover class switching to the rows. DataLoad runs on every request,
 * and view state is turned off.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Pages
{
	public class MemberList : BasePage, IRequiresSessionState
	{
		protected UserControl UC_CopyRight;
		protected DataGrid MemberGrid;
		protected string MemberGroup;
		protected string NextPrev;
		protected string Pagination;
		protected UserControl UC_NavigateList;
		
		private void DataLoad()
		{
			string LinkUrl = null;
			string WhereCase = null;
			// The checks run in order: gid=admin, then a gid accepted by CheckIsNumberAndValiable,
			// then a gid converting to 0, then who. For example, gid=admin gives Groupid>0, and
			// gid=3 gives Groupid=3 with the link query gid=3.
			if (Request.QueryString["gid"] != null && Request.QueryString["gid"] == "admin")
			{
				WhereCase = "Groupid>0";
				MemberGroup = "<a href=\"memberlist.aspx\"><strong>查看所有会员</strong></a>";
				LinkUrl = "gid=" + Request.QueryString["gid"];
			}
			else if (DaldeZo.Strings.StringHandler.CheckIsNumberAndValiable(Request.QueryString["gid"]))
			{
				WhereCase = "Groupid=" + Convert.ToInt32(Request.QueryString["gid"]);
				MemberGroup = "<a href=\"memberlist.aspx\"><strong>查看所有会员</strong></a>";
				LinkUrl = "gid=" + Convert.ToInt32(Request.QueryString["gid"]);
			}
			else if (Request.QueryString["gid"] != null && Convert.ToInt32(Request.QueryString["gid"]) == 0)
			{
				WhereCase = "Groupid=" + Convert.ToInt32(Request.QueryString["gid"]);
				MemberGroup = "<a href=\"memberlist.aspx\"><strong>查看所有会员</strong></a>";
				LinkUrl = "gid=" + Convert.ToInt32(Request.QueryString["gid"]);
			}
			else if (DaldeZo.Strings.StringHandler.CheckValiable(Request.QueryString["who"]))
			{
				// Spaces in the search term become % wildcards, so who=ab cd gives MemberName Like
				// '%ab%cd%'. The link query keeps the URL-encoded original term.
				WhereCase = "MemberName Like '%" + TextFormat.InString(Request.QueryString["who"]).Replace(" ", "%") + "%'";
				MemberGroup = "<a href=\"memberlist.aspx\"><strong>查看所有会员</strong></a>";
				LinkUrl = "who=" + Server.UrlEncode(Request.QueryString["who"]);
			}
			else
			{
				// With no filter, WhereCase and LinkUrl stay null, so all members are listed and
				// the header link points to the admin view.
				MemberGroup = "<a href=\"memberlist.aspx?gid=admin\"><strong>查看管理员</strong></a>";
			}
            DataSet ds = new DataSet();
            string SelectList = "Memberid,MemberName,LogTimes,Groupid,Email,HideEmail,AddDate,Sex,Vip,MemberLock";
            PagedDataSet p = new PagedDataSet();
            // A missing page value converts to 0, because Convert.ToInt32 on a null string returns
            // 0.
            p.DataSource("Member", "Memberid", SelectList, WhereCase, "Memberid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
            p.DataBind();
            NextPrev = PagedLink.GetNextPrev("memberlist.aspx", LinkUrl, p.PageCount, p.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("memberlist.aspx", LinkUrl, p.PageCount, p.CurrentPage, false, true);

            // Each row's Groupid is compared with every Groups row, which costs rows times groups.
            // If Groupid repeats in Groups, the last match wins. A row with no match keeps DBNull
            // in GroupName and gets the default label below.
            p.PagedTable.Columns.Add("GroupName", typeof(string));
            OleDbHelper.FillDataset("Select Groupid,GroupName From Groups", ds, new string[] { "Groups" });
            for (int i = 0; i < p.PagedTable.Rows.Count; i++)
            {
                for (int j = 0; j < ds.Tables["Groups"].Rows.Count; j++)
                {
                    if (Convert.ToInt32(p.PagedTable.Rows[i]["Groupid"]) == Convert.ToInt32(ds.Tables["Groups"].Rows[j]["Groupid"]))
                    {
                        p.PagedTable.Rows[i]["GroupName"] = ds.Tables["Groups"].Rows[j]["GroupName"];
                    }
                }
                if (p.PagedTable.Rows[i]["GroupName"] == System.DBNull.Value)
                {
                    p.PagedTable.Rows[i]["GroupName"] = "普通会员";
                }
            }

            MemberGrid.DataSource = p.PagedTable;
			MemberGrid.AutoGenerateColumns = false;
			MemberGrid.DataBind();
			p.Dispose();
            ds.Dispose();

			Header.Title = ApplicationInfo.ApplicationName + " - 会员列表";
			HeaderTextInfo HeaderTextObj = new HeaderTextInfo();
			HeaderTextObj.DefaultStyle = Common.ConfigInfo.StyleSheet;
			HeaderTextObj.GetDefaultHeader(this, null);
			this.EnableViewState = false;
		}

		/// <summary>
		/// When HideEmail is false, this returns a mailto link whose visible text is the address
		/// passed through OutString with Count. Otherwise it returns the fixed hidden-address text.
		/// </summary>
		protected static string GetEmail(string Email, bool HideEmail, int Count)
		{
			return ((HideEmail == false) ? "<a href=\"mailto:" + Email + "\" target=\"_blank\">" + TextFormat.OutString(Email, Count, true) + "</a>" : "保密");
		}

		protected void MemberGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// Header and footer rows are skipped, so only the data rows switch between tdbg and
			// tdbg-dark on hover.
			if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
			{
				e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
				e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
			}
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			DataLoad();
		}
	}
}
