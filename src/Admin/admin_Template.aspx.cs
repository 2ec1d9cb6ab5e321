/*
 * Shows the aTemplate table in a paged admin grid sorted by TemplateSort and deletes templates
 * either one row at a time or through checked boxes. Page_Load requires the "Maintain" permission
 * and binds the grid only on the first request. The single-row delete first confirms that the row
 * still exists, while the batch button joins the checked keys into one IN list. Both delete paths
 * log a row named after the MemberName cookie and redirect back to the page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using DaldeZo.Function;
using DaldeZo.Data;
using System.Data;

namespace DaldeZo.Admin
{
	///<summary>
	///模板管理页
	///</summary>
    public class Template : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
    {
		///<summary>
		///批量删除按钮
		///</summary>
		protected System.Web.UI.WebControls.Button DeleteBtn;

		///<summary>
		///上下页连接
		///</summary>
		protected string NextPrev;

		///<summary>
		///页码连接
		///</summary>
		protected string Pagination;

		///<summary>
		///数据库查询命令
		///</summary>
		private IDbCommand command;

		///<summary>
		///页面头部
		///</summary>
		protected System.Web.UI.HtmlControls.HtmlHead Head1;

		///<summary>
		///模板管理页表单
		///</summary>
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		///<summary>
		///模板列表
		///</summary>
		protected System.Web.UI.WebControls.DataGrid TemplateGrid;

		///<summary>
		///模板编号
		///</summary>
		private int Templateid;

		///<summary>
		///载入数据
		///</summary>
		private void DataLoad()
		{
			PagedDataSet PagedSet = new PagedDataSet();
			// This overload takes no where clause; it reads 20 rows per page in ascending
			// TemplateSort order.
			PagedSet.DataSource("aTemplate", "Templateid", "*", "TemplateSort", PagedDataSet.SortBy.Asc, 20, Convert.ToInt32(Request.QueryString["page"]));
			NextPrev = PagedLink.GetNextPrev("admin_Template.aspx", PagedSet.PageCount, PagedSet.CurrentPage, true);
			Pagination = PagedLink.GetNumericPages("admin_Template.aspx", PagedSet.PageCount, PagedSet.CurrentPage, false, true);
			// The grid is bound straight to a live reader, so the connection must be open before
			// ExecuteReader and stay open until DataBind has read every row.
			PagedSet.Connection.Open();
			TemplateGrid.DataSource = PagedSet.SelectCommand.ExecuteReader();
			TemplateGrid.DataKeyField = "Templateid";
			TemplateGrid.AutoGenerateColumns = false;
			TemplateGrid.DataBind();
			// The connection closes only after binding has consumed the reader; then PagedSet is
			// disposed.
			PagedSet.Connection.Close();
			PagedSet.Dispose();
			
			Header.Title = ApplicationInfo.ApplicationName + " - 模板管理";
 			HeaderTextInfo.Initialization();
			// A script tag for CheckAll.js is passed to the admin header as extra content.
			HeaderTextInfo.GetAdminHeader(this, "\t<script language=\"javascript\" src=\"" + "../JScript/CheckAll.js\" type=\"text/javascript\"></script>\r\n");
			
			// The batch delete button asks for confirmation; cancelling stops the postback.
			DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
			DeleteBtn.EnableViewState = false;
		}

		///<summary>
		///获取模板分类对应的页面名称
		///</summary>
		///<param name="TemplateSortName">页面分类名称</param>
		///<returns>页面名称</returns>
		protected string GetSortName(string TemplateSortName)
		{
			// Maps the four known TemplateSort keys to display names. Any other key returns null,
			// and the lookup is case-sensitive, so "Index" also gives null. The table is rebuilt
			// on every call.
			Hashtable PageSort = new Hashtable();
			PageSort["index"] = "首页";
			PageSort["newslist"] = "新闻分类页";
			PageSort["shownews"] = "新闻显示页";
			PageSort["showtopic"] = "专题显示页";
			return (string)PageSort[TemplateSortName];
		}

		///<summary>
		///Page对象Load事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">事件参数</param>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (AdminCheck.Check(this, "Maintain"))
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

		///<summary>
		///模板列表的DeleteCommand服务器事件处理方法
		///</summary>
		///<param name="source">引发事件的对象</param>
		///<param name="e">与事件关联的参数</param>
		protected void TemplateGrid_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The key comes from DataKeys by row index and is only used inside this handler.
			Templateid = Convert.ToInt32(this.TemplateGrid.DataKeys[e.Item.ItemIndex]);
			// The count check comes first. If the row is already gone, the count is 0 and neither
			// the delete nor the log runs.
			command = DaldeZo.Data.OleDbHelper.CreateCommand("Select Count(Templateid) From aTemplate Where Templateid = " + Templateid);
			command.Connection.Open();
			int ExistTemplate = Convert.ToInt32(command.ExecuteScalar());
			if (ExistTemplate > 0)
			{
				// The same command and open connection are reused for the delete and the log; only
				// CommandText changes.
				command.CommandText = "Delete From aTemplate Where Templateid = " + Templateid;
				command.ExecuteNonQuery();
				command.CommandText = "Insert Into Logs (MemberName,LogContent) Values('" + DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除模板')";
				command.ExecuteNonQuery();
			}
			// Cleanup must come before Response.Redirect, which ends the response, so code placed
			// after it would not run.
			command.Connection.Close();
			command.Dispose();
			Response.Redirect("admin_Template.aspx");
		}

		///<summary>
		///模板列表的ItemDataBound服务器事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">与事件关联的参数</param>
		protected void TemplateGrid_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// Header and footer rows lack DeleteBtn, so they are skipped.
			if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType != ListItemType.Header)
			{
				e.Item.Attributes["onmouseover"] = "this.className='tdbg-dark'";
				e.Item.Attributes["onmouseout"] = "this.className='tdbg'";
				LinkButton DeleteBtn = (LinkButton)e.Item.FindControl("DeleteBtn");
				DeleteBtn.OnClientClick = "return confirm('执行后不可还原，确定要删除吗？')";
			}
		}

		///<summary>
		///批量删除按钮的Click服务器事件处理方法
		///</summary>
		///<param name="sender">引发事件的对象</param>
		///<param name="e">与事件关联的参数</param>
		protected void DeleteBtn_Click(object sender, System.EventArgs e)
		{
			// Checked keys are collected as ",3,7,9", and TrimStart turns that into "3,7,9".
			// TrimStart is needed because every key is appended with a leading comma. A null
			// result means no box was checked, so nothing is deleted.
			string TemplateStrid = null;
			foreach (DataGridItem Item in TemplateGrid.Items)
			{
				// Each row must contain a CheckBox with ID TemplateChk. Its state comes from the
				// posted form on a grid restored from view state.
				CheckBox TemplateChk = (CheckBox)Item.FindControl("TemplateChk");
				if (TemplateChk.Checked)
				{
					TemplateStrid += "," + TemplateGrid.DataKeys[Item.ItemIndex];
				}
			}
			if (TemplateStrid != null)
			{
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Delete From aTemplate Where Templateid in (" + TemplateStrid.TrimStart(',') + ")");
				// Only one log row is written, however many templates were deleted.
				DaldeZo.Data.OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + DaldeZo.Function.TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除模板')");
			}
			Response.Redirect("admin_Template.aspx");
		}
	}
}
