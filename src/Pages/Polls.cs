/*
 * Lists polls from aPoll twenty per page, in ascending Voteid order. Before binding, it replaces
 * each row's VoteNum with the sum of its newline-separated counts. The page has no permission
 * check. DataLoad runs on every request, including postbacks, and view state is switched off.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Pages
{
    public class Polls : BasePage, IRequiresSessionState
    {
        protected UserControl UC_CopyRight;
        protected string NextPrev;
        protected string Pagination;
        protected DataGrid PollGrid;

        private void DataLoad()
        {
            PagedDataSet ds = new PagedDataSet();
            // This overload has no filter, so every poll is paged.
            ds.DataSource("aPoll", "Voteid", "Voteid,VoteTitle,VoteNum", "Voteid", PagedDataSet.SortBy.Asc, 20, Convert.ToInt32(Request.QueryString["page"]));
            ds.DataBind();
            NextPrev = PagedLink.GetNextPrev("polls.aspx", ds.PageCount, ds.CurrentPage, true);
            Pagination = PagedLink.GetNumericPages("polls.aspx", ds.PageCount, ds.CurrentPage, false, true);
            for (int i = 0; i < ds.PagedTable.Rows.Count; i++)
            {
                int intVoteNum = 0;
                // VoteNum holds one count per line, for example "3\n5\n0" totals 8; an empty line,
                // such as one left by a trailing newline, makes Convert.ToInt32 throw.
                string[] VoteNums = ds.PagedTable.Rows[i]["VoteNum"].ToString().Split('\n');
                foreach (string VoteNum in VoteNums)
                {
                    intVoteNum += Convert.ToInt32(VoteNum);
                }
                ds.PagedTable.Rows[i]["VoteNum"] = intVoteNum;
            }
            PollGrid.DataSource = ds.PagedTable;
            PollGrid.AutoGenerateColumns = false;
            PollGrid.DataBind();
            ds.Dispose();

            Header.Title = ApplicationInfo.ApplicationName + " - 网站调查";
            // The public header uses an instance with the configured site stylesheet rather than
            // the static admin header calls.
            HeaderTextInfo HeaderText = new HeaderTextInfo();
            HeaderText.DefaultStyle = Common.ConfigInfo.StyleSheet;
            HeaderText.GetDefaultHeader(this, null);
            EnableViewState = false;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            DataLoad();
        }

        protected void PollGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Footer || e.Item.ItemType == ListItemType.Header)
                return;

            e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
            e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
        }
    }
}
