/*
 * Administers topics through a paged grid, with per-row delete, a reset of every topic's detail
 * fields, and removal of generated static html files from the application root. Page_Load checks
 * the "Class" permission and binds only on GET. Every handler ends by redirecting to
 * admin_topic.aspx, so the grid is always rebuilt by DataLoad.
 */
namespace DaldeZo.Admin
{
	using System;
	using System.Web.UI.WebControls;
	using System.IO;
	using System.Text.RegularExpressions;
	using Function;
	using Data;

	public partial class Topic : System.Web.UI.Page
	{
		protected string NextPrev;

		protected string Pagination;

		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		protected DataGrid TopicGrid;

		protected Button InitBtn;
        protected Button UpdateHtmlBtn;

		private void DataLoad()
		{
			PagedDataSet PageData = new PagedDataSet();
			// Only id, title and time are fetched for the grid, at 20 rows per page in descending
			// id order.
			PageData.DataSource("aTopic", "Topicid", "Topicid,Topic,AddTime", "Topicid", PagedDataSet.SortBy.Desc, 20, Convert.ToInt32(Request.QueryString["page"]));
			NextPrev = PagedLink.GetNextPrev("admin_topic.aspx", PageData.PageCount, PageData.CurrentPage, true);
			Pagination = PagedLink.GetNumericPages("admin_topic.aspx", PageData.PageCount, PageData.CurrentPage, false, true);
			PageData.Connection.Open();
			TopicGrid.DataSource = PageData.SelectCommand.ExecuteReader();
			TopicGrid.DataKeyField = "Topicid";
			TopicGrid.AutoGenerateColumns = false;
			TopicGrid.DataBind();
			PageData.Connection.Close();
			PageData.Dispose();
			Header.Title = ApplicationInfo.ApplicationName + " - 专题管理";

			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this, null);
			InitBtn.OnClientClick = "return confirm('此操作将清除所有专题详细信息，执行后不可还原，确实要执行吗？')";
            UpdateHtmlBtn.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
			TopicGrid.Controls[0].EnableViewState = false;
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			if (AdminCheck.Check(this,"Class"))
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

		protected void TopicGrid_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			if (e.CommandName == "Delete")
			{
				// The topic row is removed first, and then its articles are detached by resetting
				// their Topicid to 0. Both statements read the same key from DataKeys.
				OleDbHelper.ExecuteNonQuery("Delete From aTopic Where Topicid=" + Convert.ToInt32(TopicGrid.DataKeys[e.Item.ItemIndex]));
				OleDbHelper.ExecuteNonQuery("Update Article Set Topicid=0 Where Topicid=" + Convert.ToInt32(TopicGrid.DataKeys[e.Item.ItemIndex]));
				OleDbHelper.ExecuteNonQuery("Insert Into Logs (MemberName,LogContent) Values('" + TextFormat.InString(Request.Cookies["MemberName"].Value) + "','删除新闻专题')");
			}

			// The redirect runs for any command name, not only Delete.
			Response.Redirect("admin_topic.aspx");
		}

		protected void TopicGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType != ListItemType.Footer && e.Item.ItemType !=ListItemType.Header)
			{
				e.Item.Attributes["onmouseover"]="this.className='tdbg-dark'";
				e.Item.Attributes["onmouseout"]="this.className='tdbg'";
				// Every data row's template must contain a LinkButton with ID DeleteBtn. Otherwise
				// the cast yields null and the assignment below throws.
				LinkButton DelBtnTemp=(LinkButton)e.Item.FindControl("DeleteBtn");
				DelBtnTemp.OnClientClick = "return confirm('执行后不可还原，确实要删除吗？')";
			}
		}

		protected void InitBtn_Click(object sender, EventArgs e)
		{
			// Without a Where clause, this clears the detail columns on every topic row. The
			// topics themselves and their ids are kept.
			OleDbHelper.ExecuteNonQuery("Update aTopic Set TopicPic=null,TopicStyle=null,TopicTemp=null,TopicSummary=null,HeadCode=null,FootCode=null");
			Response.Redirect("admin_topic.aspx");
		}

        protected void UpdateHtmlBtn_Click(object sender, EventArgs e)
        {
            DirectoryInfo FileRoot = new DirectoryInfo(Request.PhysicalApplicationPath);
            // The pattern matches names such as "t12.html" or "t12p3.html". It is not anchored, so
            // "art5.html" also matches through its "t5.html" substring.
            string Pattern = @"t\d+p?\d*\.html";
            Regex r = new Regex(Pattern, RegexOptions.IgnoreCase);
            // GetFiles lists only the top level of the application root; subfolders are not
            // searched.
            foreach (System.IO.FileInfo fileD in FileRoot.GetFiles())
            {
                if (r.IsMatch(fileD.Name))
                {
                    fileD.Delete();
                }
            }
            Response.Redirect("admin_topic.aspx");
        }
	}
}
