/*
 * Shows the approved friend links, twenty per page and sorted by name, in a grid with paging
 * links. Every load runs DataLoad, which pages the aLink rows and reads the visitor's group from
 * the member cookies. It then attaches each link owner's Memberid by matching names against the
 * whole Member table and binds the grid. GetLogo and CanEdit format row values, and CanEdit needs
 * Group to have been set by DataLoad first.
 */
namespace DaldeZo.Pages
{
	#region 引用命名空间
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Web.SessionState;
	using DaldeZo.Data;
	using DaldeZo.Function;
    #endregion 引用命名空间

    #region Links 类
    /// <summary>
    /// 友情链接类。显示友情链接列表。
    /// </summary>
    public class Links : BasePage
	{
		#region 定义成员
		protected System.Web.UI.UserControl UC_CopyRight;
		protected System.Web.UI.WebControls.DataGrid LinkGrid;
		protected System.Web.UI.UserControl UC_NavigateList;
		protected string NextPrev;
        protected string Pagination;
		/// <summary>
		/// Group id of the visitor found through the cookies. It stays 0 when the cookies are
		/// missing or match no member, so editing can then only come from owning the link.
		/// </summary>
		private int Group;
		#endregion 定义成员

		#region 数据绑定
		private void DataLoad()
		{
			PagedDataSet pds=new PagedDataSet();
			// Only rows with LinkPassed=true are listed, ordered by LinkName ascending, 20 per
			// page. A missing page query value gives 0, because Convert.ToInt32(null) returns 0.
			pds.DataSource("aLink","Linkid","Linkid,LinkName,LinkUrl,LinkRemark,LinkLogo,MemberName","LinkPassed=true","LinkName",PagedDataSet.SortBy.Asc,20,Convert.ToInt32(Request.QueryString["page"]));
			pds.DataBind();
			NextPrev=PagedLink.GetNextPrev("links.aspx",pds.PageCount,pds.CurrentPage,true);
			Pagination=PagedLink.GetNumericPages("links.aspx",pds.PageCount,pds.CurrentPage,false,true);
			if ((Request.Cookies["MemberName"] != null) && (Request.Cookies["MemberPass"] != null))
			{
				IDataReader Reader=OleDbHelper.ExecuteReader(@"Select Groupid From Member Where MemberName='"+TextFormat.InString(Request.Cookies["MemberName"].Value)+@"' And MemberPass='"+TextFormat.InString(Request.Cookies["MemberPass"].Value)+@"'");
				if (Reader.Read()) Group=Convert.ToInt32(Reader.GetValue(0));
				Reader.Dispose();
			}
			System.Data.DataSet Ds=new System.Data.DataSet();
			OleDbHelper.FillDataset(@"Select Memberid,MemberName,Groupid From Member",Ds,new string[] {"Member"});
			// Adds a Memberid column and fills it by comparing each link's MemberName with every
			// member name. A link whose owner is not found keeps a DBNull Memberid.
			pds.PagedTable.Columns.Add("Memberid",typeof(int));
			for(int i=0;i<pds.PagedTable.Rows.Count;i++)
			{
				for(int j=0;j<Ds.Tables["Member"].Rows.Count;j++)
				{
					if (pds.PagedTable.Rows[i]["MemberName"].ToString() == Ds.Tables["Member"].Rows[j]["MemberName"].ToString())
						pds.PagedTable.Rows[i]["Memberid"]=Ds.Tables["Member"].Rows[j]["Memberid"];
				}
			}
			LinkGrid.DataSource=pds.PagedTable;
			LinkGrid.AutoGenerateColumns=false;
			LinkGrid.DataBind();
			pds.Dispose();
			Ds.Dispose();
			Header.Title = ApplicationInfo.ApplicationName + @" - 友情链接";
			HeaderTextInfo myHeaderTextInfo=new HeaderTextInfo();
			myHeaderTextInfo.DefaultStyle=DaldeZo.Common.ConfigInfo.StyleSheet;
			myHeaderTextInfo.GetDefaultHeader(this,null);
			//禁止回发，用于加快简单网页的显示速度。
			EnableViewState=false;
		}
		#endregion 数据绑定

		#region GetLogo 方法
		/// <summary>
		/// 获取Logo。
		/// </summary>
		/// <param name="Logo"></param>
		/// <returns></returns>
		protected string GetLogo(object Logo)
		{
			// A DBNull logo produces no markup. Any other value becomes the src of an 88×31 image.
			if (Logo != DBNull.Value) {
				return "<img alt='Logo' src='" + Logo + @"' width='88' height='31'>";
			} else {
				return null;
			}
		}
		#endregion GetLogo 方法

		#region CanEdit 方法
		protected string CanEdit(object Name)
		{
			// Editing is offered to group 1, or to the member whose MemberName cookie equals the
			// link's owner name.
			if ((Group == 1) || ((Request.Cookies["MemberName"] != null) && Request.Cookies["MemberName"].Value == Name.ToString()))
			{
				return "修改";
			}
			else return null;
		} 
		#endregion CanEdit 方法

		#region LinkGrid_ItemDataBound 方法
		protected void LinkGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{				
			//指定为数据行。
			if (e.Item.ItemType!=ListItemType.Header && e.Item.ItemType!=ListItemType.Footer)
			{				
				//数据行的全局事件。
				e.Item.Attributes["onmouseover"]="this.className='tdbg-dark'";
				// Every item that is not a header or footer gets a hover highlight by swapping its
				// CSS class.
				e.Item.Attributes["onmouseout"]="this.className='tdbg'";
			}
		}
		#endregion LinkGrid_ItemDataBound 方法

		#region Page_Load 事件
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on postbacks too, because view state is switched off and the grid must be
			// rebuilt each time.
			DataLoad();
		}
		#endregion Page_Load 事件
	}
	#endregion Links 类
}
