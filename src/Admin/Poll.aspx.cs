/*
 * Lists polls 20 per page and lets an admin delete the checked ones. Page_Load requires the
 * "Bulletin" right and builds the grid only on the first GET. DataLoad replaces each row's VoteNum
 * with the total of its stored counts before binding. DeleteBtn_Click reads the Voteid keys of the
 * checked rows, deletes them in one statement, logs the action and reloads the list.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin {
	public class Poll : System.Web.UI.Page {
		protected System.Web.UI.WebControls.DataGrid PollGrid;
		protected System.Web.UI.WebControls.Button DeleteBtn;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;
		protected string Pagination;
		protected string NextPrev;

		private void DataLoad() {
			PagedDataSet Display = new PagedDataSet();
            // The page number comes from ?page=. Convert.ToInt32 turns a missing value into 0, and
            // a non-numeric value throws FormatException.
            Display.DataSource("aPoll", "Voteid", "*", "Voteid", PagedDataSet.SortBy.Asc, 20, System.Convert.ToInt32(Request.QueryString["page"]));
			Display.DataBind();
			NextPrev = PagedLink.GetNextPrev("admin_poll.aspx",Display.PageCount,Display.CurrentPage,true);
			Pagination = PagedLink.GetNumericPages("admin_poll.aspx",Display.PageCount,Display.CurrentPage,false,true);
			for(int i = 0;i < Display.PagedTable.Rows.Count;i ++){
				int PollNum = 0;
				// VoteNum holds one count per line, so "3\n5\n0" adds up to 8. An empty or
				// non-numeric piece throws FormatException.
				string[] PollArray = Display.PagedTable.Rows[i]["VoteNum"].ToString().Split('\n');
				foreach(string PollStr in PollArray){
					PollNum += Convert.ToInt32(PollStr);
				}
				Display.PagedTable.Rows[i]["VoteNum"] = PollNum;
			}
			PollGrid.DataSource = Display.PagedTable;
			// Voteid is the key that DeleteBtn_Click reads from DataKeys for each checked row.
			PollGrid.DataKeyField = "Voteid";
			PollGrid.AutoGenerateColumns = false;
			PollGrid.DataBind();
			Display.Dispose();
			this.Header.Title = ApplicationInfo.ApplicationName + " - 添加投票";
			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this,"	<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
			this.DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
			this.PollGrid.Controls[0].EnableViewState = false;
			this.DeleteBtn.EnableViewState = false;
		}
		protected void Page_Load(object sender, System.EventArgs e) {
			if(AdminCheck.Check(this,"Bulletin") == true){
				if(this.Page.IsPostBack == false){
					DataLoad();
				}
			}else{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}

		protected void DeleteBtn_Click(object sender, System.EventArgs e) {
			// DeleteStr stays null until a row is checked. If rows 4 and 7 are checked it becomes
			// ",4,7", and TrimStart gives "in (4,7)". A null value skips both the delete and the
			// log entry.
			string DeleteStr = null;
			foreach(DataGridItem ItemRow in PollGrid.Items){
				CheckBox PollChk = (CheckBox)ItemRow.FindControl("PollChk");
				if(PollChk.Checked == true){
					DeleteStr += "," + PollGrid.DataKeys[ItemRow.ItemIndex];
				}
			}
			if(DeleteStr != null){
				OleDbHelper.ExecuteNonQuery("Delete From aPoll Where Voteid in (" + DeleteStr.TrimStart(',') + ")");
				OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除调查项目')");
			}
			Response.Redirect("admin_poll.aspx");
		}

		protected void PollGrid_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e) {
			if(e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header){
				e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
				e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
			}
		}
	}
}
