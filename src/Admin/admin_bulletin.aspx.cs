/*
 * Lists bulletins in a paged grid for administrators and deletes the rows they tick. Page_Load
 * checks the "Bulletin" permission and binds the grid only on the first request. DeleteBtn_Click
 * gathers the keys of the checked rows, removes them in one statement, writes a log entry and
 * redirects back, so the list is rebuilt through DataLoad on a fresh GET.
 */
namespace DaldeZo.Admin
{
	using System;
	using System.Web.UI.WebControls;
	using Function;
	using Data;

	public partial class Bulletin : System.Web.UI.Page
	{
		protected DataGrid BulletinGrid;

		protected Button DeleteBtn;

		protected string NextPrev;

		protected string Pagination;

		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		protected void BulletinGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType !=ListItemType.Header)
			{
				// Only data rows get the hover class swap; header and footer rows keep their
				// styling.
				e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
				e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
			}
		}

		private void DataLoad()
		{
			PagedDataSet BulletinData = new PagedDataSet();
			// A missing page parameter converts to 0, so PagedDataSet is asked for page 0 in that
			// case. Rows come 20 per page, newest Bulletinid first.
			BulletinData.DataSource("aBulletin", "Bulletinid", "*", "Bulletinid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
			NextPrev = PagedLink.GetNextPrev("admin_bulletin.aspx", BulletinData.PageCount, BulletinData.CurrentPage, true);
			Pagination = PagedLink.GetNumericPages("admin_bulletin.aspx", BulletinData.PageCount, BulletinData.CurrentPage, false, true);
			// The reader streams from this connection, so the connection is closed only after
			// DataBind has consumed it.
			BulletinData.Connection.Open();
			BulletinGrid.DataSource = BulletinData.SelectCommand.ExecuteReader();
			BulletinGrid.DataKeyField = "Bulletinid";
			BulletinGrid.AutoGenerateColumns = false;
			BulletinGrid.DataBind();
			BulletinData.Connection.Close();
			BulletinData.Dispose();
			Header.Title = ApplicationInfo.ApplicationName + " - 公告管理";

			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
			DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";			
			BulletinGrid.Controls[0].EnableViewState = false;
			DeleteBtn.EnableViewState = false;
		}

		protected void DeleteBtn_Click(object sender, EventArgs e)
		{
			string BulletinID = null;
			foreach (DataGridItem deleteItem in BulletinGrid.Items)
			{
				CheckBox TempChk=(CheckBox)deleteItem.FindControl("BulletinChk");
				if (TempChk.Checked)
				{
					// Builds a list with a leading comma. For example, checked keys 5 and 9 give
					// ",5,9", which TrimStart turns into "5,9" for the IN clause.
					BulletinID+=","+BulletinGrid.DataKeys[deleteItem.ItemIndex];
				}
			}

			// Null means no row was checked, so nothing is deleted or logged and only the redirect
			// runs.
			if (BulletinID != null)
			{
				OleDbHelper.ExecuteNonQuery("Delete From aBulletin Where Bulletinid in (" + BulletinID.TrimStart(',') + ")");
				OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除公告')");
			}

			Response.Redirect("admin_bulletin.aspx");
		}

		protected static string GetEnd(object EndDate)
		{
			TimeSpan Days = Convert.ToDateTime(EndDate) - DateTime.Today;
			// The difference is negative only when the end date is before today. An end date of
			// today gives 0 days and takes the green branch.
			if (Days.Days < 0)
			{
				return "<span style='color: Red'>是</span>";
			}

			return "<span style='color: #00cc33'>否</span>";
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			if (AdminCheck.Check(this,"Bulletin"))
			{
				if (!this.Page.IsPostBack)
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
