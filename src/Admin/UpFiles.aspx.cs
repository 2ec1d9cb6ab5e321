/*
 * Lists the files in the site's UpLoad folder newest first, twenty per grid page, with
 * previous/next and numbered page links, and deletes the files whose row check boxes are ticked.
 * The list comes from FilesInfo as a table sorted on AddDate. FileName is the grid's data key,
 * from which the delete handler rebuilds each file's path. Access requires the Maintain right.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using DaldeZo.Data;
using DaldeZo.Function;

namespace DaldeZo.Admin
{
    public class UpFiles : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
        protected Button DeleteBtn;
        protected DataGrid FilesGrid;
        protected string NextPrev;
        protected string Pagination;
        protected HtmlForm TableForm;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!AdminCheck.Check(this,"Maintain"))
            {
                Response.Redirect(AdminCheck.RedirectPage);
            }
            else
            {
                if (!IsPostBack)
                {
                    DataLoad();
                }
            }
        }

        //数据加载
        private void DataLoad()
        {
            FilesInfo FI = new FilesInfo();
            FI.FilesDataBind(Server.MapPath("../UpLoad"));

            PagedDataSource myPds = new PagedDataSource();
            System.Data.DataView DV = FI.FilesTable.DefaultView;
            DV.Sort = "AddDate Desc";
            myPds.DataSource = DV;
            myPds.AllowPaging = true;
            myPds.PageSize = 20;

            // A missing page parameter converts to 0 and is raised to 1, and a value past the end
            // is lowered to the last page; for example 45 files give PageCount 3, so page=7 shows
            // page 3, index 2.
            int page = Convert.ToInt32(Request.QueryString["page"]);
            page = (page < 1) ? 1 : page;
            page = (page > myPds.PageCount ? myPds.PageCount : page);
            myPds.CurrentPageIndex = page - 1;
            FilesGrid.DataSource = myPds;
            FilesGrid.DataKeyField = "FileName";
            FilesGrid.AutoGenerateColumns = false;
            FilesGrid.DataBind();

            // Both link builders get the clamped page, so the marked page matches the rows shown.
            NextPrev = PagedLink.GetNextPrev("admin_upfiles.aspx", myPds.PageCount, page, true);
            Pagination = PagedLink.GetNumericPages("admin_upfiles.aspx", myPds.PageCount, page, false, true);

            Header.Title = ApplicationInfo.ApplicationName + " - 上传管理";
            HeaderTextInfo.Initialization();
            // The extra head line links the CheckAll script into this page.
            HeaderTextInfo.GetAdminHeader(this, "	<script language=\"javascript\" src=\"../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");

            DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";

            FilesGrid.Controls[0].EnableViewState = false;
            DeleteBtn.EnableViewState = false;
        }


        //删除文件记录
        protected void DeleteBtn_Click(object sender, EventArgs e)
        {
            // Only rows that are checked and whose file still exists are deleted; DataKeys is
            // indexed by the row's ItemIndex to get its FileName.
            foreach (DataGridItem DGI in FilesGrid.Items)
            {
                CheckBox DGChk = (CheckBox)DGI.FindControl("FileChk");
                if ((DGChk.Checked) && File.Exists(Server.MapPath("../UpLoad/" + FilesGrid.DataKeys[DGI.ItemIndex])))
                {
                    //删除文件
                    File.Delete(Server.MapPath("../UpLoad/" + FilesGrid.DataKeys[DGI.ItemIndex]));
                }
            }

            // One log row is written per click, however many files were removed, and the redirect
            // reloads the list at page 1.
            OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除文件')");
           
            Response.Redirect("admin_upfiles.aspx");
        }

        protected void FilesGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Rows other than header and footer swap CSS class on mouse over and out to show a
            // hover highlight.
            if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
            {
                e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
                e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
            }
        }
    }
}
