/*
 * Manages the news category tree shown in a DataGrid. DataLoad binds the admin tree on the first
 * visit. Each grid command reads the chosen aClass row and then reorders or deletes categories
 * with SQL statements run on one OleDb command and connection. Siblings share a Parentid, are
 * numbered from 1 by Orderid, and the last one carries LastNode=true; each branch updates these
 * fields so that the pattern holds. After any command the navigation tree and template info are
 * rebuilt and the page redirects to itself.
 */
using System; 
using System.Data; 
using System.Data.OleDb; 
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Text.RegularExpressions; 
using DaldeZo.Data; 
using DaldeZo.Function;
using System.IO;

namespace DaldeZo.Admin 
{
	/// <summary>
	/// 新闻类别管理
	/// </summary>
	public class Class : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
	{
    private string ChildClass;//下级类别
    protected DataGrid ClassGrid;
		private int Classid;//类别ID
		private DataSet ClassDataSet;
		private IDbCommand command;
		private IDataReader DataReader;
    protected Button InitBtn;
    private int Parentid;//父类ID
    protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		#region dataload
    /// <summary>
    /// 数据加载过程
    /// </summary>
    private void DataLoad() 
    {
      //绑定列表
			ClassGrid.DataSource=NavigateTree.AdminTree;
      ClassGrid.DataKeyField="Classid";
      ClassGrid.AutoGenerateColumns=false;
      ClassGrid.DataBind();

			Header.Title=ApplicationInfo.ApplicationName+" - 管理分类";
			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this,null);

			InitBtn.OnClientClick="return confirm('此操作将清除所有分类详细信息，执行后不可还原，确实要执行吗？')";
			UpdateHtmlBtn.OnClientClick="return confirm('执行后不可还原，确实要删除吗？')";
      ClassGrid.Controls[0].EnableViewState=false;
      InitBtn.EnableViewState=false;
      UpdateHtmlBtn.EnableViewState=false;
    }
    #endregion
    
    /// <summary>
    /// 页面加载过程
    /// </summary>
		protected void Page_Load(object sender, System.EventArgs e) 
		{
			if(AdminCheck.Check(this,"Class"))
			{
        // Binding happens only on the first request, because each shown handler ends by
        // redirecting to admin_class.aspx.
        if(!Page.IsPostBack) 
        {
          DataLoad();
				}
			}
      else
      {
        Response.Redirect(AdminCheck.RedirectPage);
			}
		}

		#region ClassGrid
    /// <summary>
    /// 绑定数据发生
    /// </summary>
		protected void ClassGrid_ItemCommand(object source,System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The reader's columns are read by position: 0 Classid, 1 Parentid, 2 Orderid, 3
			// LastNode.
			Classid=Convert.ToInt32(ClassGrid.DataKeys[e.Item.ItemIndex]);
			command=OleDbHelper.CreateCommand("Select Classid,Parentid,Orderid,LastNode From aClass Where Classid="+Classid);
			command.Connection.Open();
			DataReader=command.ExecuteReader();
      // If no row has this key, nothing changes, but the tree is still rebuilt and the page
      // redirected.
      if(DataReader.Read()) 
      {
        //类上移动
				if(e.CommandName=="OrderUp" && Convert.ToInt32(DataReader.GetValue(2))!=1) 
				{
					// Moving up is refused at Orderid 1. When the item is the last sibling, the
					// sibling above takes over LastNode. For example, an item at Orderid 3 under
					// parent 2 swaps with the sibling at 2, so the sibling becomes 3 and the item
					// becomes 2.
					if(DataReader.GetBoolean(3)) 
					{
						Parentid=Convert.ToInt32(DataReader.GetValue(1));
						int Orderid=Convert.ToInt32(DataReader.GetValue(2));
						DataReader.Close();
						// The reader is closed before this statement so the command can run again
						// on the same connection. The sibling is moved before the item, because
						// moving the item first would give both rows Orderid-1, and this filter
						// would then match the item as well.
						command.CommandText="Update aClass Set LastNode=true,Orderid=Orderid+1 Where Parentid="+Parentid+" And Orderid="+(Orderid-1);
						command.ExecuteNonQuery();
						command.CommandText="Update aClass Set LastNode=false,Orderid=Orderid-1 Where Classid="+Classid;
						command.ExecuteNonQuery();
					}
					else
					{
						Parentid=Convert.ToInt32(DataReader.GetValue(1));
						int Orderid=Convert.ToInt32(DataReader.GetValue(2));
						DataReader.Close();
						command.CommandText="Update aClass Set Orderid=Orderid+1 Where Parentid="+Parentid+" And Orderid="+(Orderid-1);
						command.ExecuteNonQuery();
						command.CommandText="Update aClass Set Orderid=Orderid-1 Where Classid="+Classid;
						command.ExecuteNonQuery();
					}
				}

        //类下移动
				if(e.CommandName=="OrderDown" && DataReader.GetBoolean(3)==false)
				{
					// Moving down is allowed only for a sibling that is not last. It swaps with
					// the sibling at Orderid+1, and if that sibling was last, LastNode passes to
					// the item. If there is no such sibling, nothing is updated.
					Parentid=Convert.ToInt32(DataReader.GetValue(1));
					int Orderid=Convert.ToInt32(DataReader.GetValue(2));
					DataReader.Close();
					command.CommandText="Select Classid,Parentid,Orderid,LastNode From aClass Where Parentid="+Parentid+" And Orderid="+(Orderid+1);
					DataReader=command.ExecuteReader();
					if(DataReader.Read())
					{
						if(DataReader.GetBoolean(3))
						{
							int NextSelf=Convert.ToInt32(DataReader.GetValue(0));
							DataReader.Close();
							command.CommandText="Update aClass Set LastNode=true,Orderid=Orderid+1 Where Classid="+Classid;
							command.ExecuteNonQuery();
							command.CommandText="Update aClass Set LastNode=false,Orderid=Orderid-1 Where Classid="+NextSelf;
							command.ExecuteNonQuery();
						}
						else
						{
							int NextSelf=Convert.ToInt32(DataReader.GetValue(0));
							DataReader.Close();
							command.CommandText="Update aClass Set Orderid=Orderid+1 Where Classid="+Classid;
							command.ExecuteNonQuery();
							command.CommandText="Update aClass Set Orderid=Orderid-1 Where Classid="+NextSelf;
							command.ExecuteNonQuery();
						}
					}
				}
				/////////////////////////////////////////////////////////////////////////////////////
				/// 类删除
				//
				if(e.CommandName=="Delete") 
				{
					// Deleting the last sibling passes LastNode to the one before it and needs no
					// renumbering. Deleting any other sibling shifts every later sibling down by
					// one, so removing Orderid 2 of 4 turns 3 and 4 into 2 and 3.
					Parentid=Convert.ToInt32(DataReader.GetValue(1));

          //同步父子类有向量树
					if(DataReader.GetBoolean(3)) 
					{
						int Orderid=Convert.ToInt32(DataReader.GetValue(2));
						DataReader.Close();
						command.CommandText="Update aClass Set LastNode=true Where Parentid="+Parentid+" And Orderid="+(Orderid-1);
						command.ExecuteNonQuery();
					}
					else
					{
						int Orderid=Convert.ToInt32(DataReader.GetValue(2));
						DataReader.Close();
						command.CommandText="Update aClass Set Orderid=Orderid-1 Where Parentid="+Parentid+" And Orderid>"+Orderid;
						command.ExecuteNonQuery();
					}

          //删除父类的子类数
          command.CommandText="Update aClass Set Child=Child-1 Where Classid="+Parentid;
          command.ExecuteNonQuery();
					
          //删除指定的类及其子类
          command.CommandText="Select Classid,Parentid,LastNode From aClass Order By Orderid";
					// The whole category table is loaded once, so GetChildClass can find
					// descendants in memory.
					ClassDataSet=OleDbHelper.ExecuteDataset((OleDbCommand)command);
					GetChildClass(Classid);
					// The clicked id is put in front of the comma-led descendant list. Class 5
					// with child 7 and grandchild 9 gives ",7,9" and then "5,7,9"; with no
					// descendants the list is just "5".
					ChildClass=Classid+ChildClass;
          
          
          // Remarks are deleted first, because their subquery finds articles through Article,
          // which the next statement clears for these classes.
          command.CommandText="Delete From Remark Where Articleid In (Select Articleid From Article Where Classid In ("+ChildClass+"))";
          command.ExecuteNonQuery();

          //删除评论等信息
          command.CommandText="Delete From Article Where Classid In ("+ChildClass+")";
          command.ExecuteNonQuery();

          command.CommandText="Delete From aClass Where Classid In ("+ChildClass+")";
					command.ExecuteNonQuery();

          //写入操作日志
          command.CommandText="Insert Into Logs (MemberName,LogContent) Values('"+TextFormat.InString(Request.Cookies["MemberName"].Value)+"','删除新闻分类')";
          command.ExecuteNonQuery();
				}
			}

			//关闭更改分类树
			command.Connection.Close();
			command.Dispose();

      //生成树与样式
			WebSiteInfo SiteInfo=new WebSiteInfo();
      SiteInfo.SiteNavTreeInit();
			TempInfo ti =new TempInfo();
			ti.TempInfoInit();

			Response.Redirect("admin_class.aspx");
		}

    /// <summary>
    /// 删除时提示
    /// </summary>
		protected void ClassGrid_ItemDataBound(object sender,System.Web.UI.WebControls.DataGridItemEventArgs e)
		{		
      // Header and footer rows are skipped. Every other row must contain a LinkButton with ID
      // DeleteBtn, or setting OnClientClick fails on a null.
      if(e.Item.ItemType !=ListItemType.Footer && e.Item.ItemType !=ListItemType.Header)
      {
        e.Item.Attributes["onmouseover"]="this.className='tdbg-dark'";
        e.Item.Attributes["onmouseout"]="this.className='tdbg'";

        LinkButton btnDel=((LinkButton)(e.Item.FindControl("DeleteBtn")));
        btnDel.OnClientClick="return confirm('执行后不可还原，确实要删除吗？')";
			}
		}

    /// <summary>
    /// 生成下级类字串
    /// </summary>
    /// <param name="Pid">父类</param>
		private void GetChildClass(int Pid) 
		{		
			// Walks the tree depth-first, appending ",Classid" for each row whose Parentid equals
			// Pid and then descending into that class. ClassDataSet must be filled first.
			for(int i=0;i<ClassDataSet.Tables[0].Rows.Count;i++) 
			{
				if(Convert.ToInt32(ClassDataSet.Tables[0].Rows[i]["Parentid"])==Pid)
				{
					ChildClass=ChildClass+","+ClassDataSet.Tables[0].Rows[i]["Classid"].ToString();
					GetChildClass(Convert.ToInt32(ClassDataSet.Tables[0].Rows[i]["Classid"]));
				}
			}
		}
		#endregion

    #region InitBtn按扭
    /// <summary>
    /// 初始化类信息表
    /// </summary>
    protected void InitBtn_Click(object sender, System.EventArgs e)
    {
      // There is no Where clause, so the reset applies to every category row.
      OleDbHelper.ExecuteNonQuery("Update aClass Set CanAdd=true,ImgClass=false,ShowPic=false,ClassPic=null,ClassStyle=null,ClassSummary=null,HeadCode=null,FootCode=null");

      Response.Redirect("admin_class.aspx");
    }
    #endregion

    protected System.Web.UI.WebControls.Button UpdateHtmlBtn;

    #region UpdateHtmlBtn按扭
    /// <summary>
    /// 更新静态分类页
    /// </summary>
    protected void UpdateHtmlBtn_Click(object sender, System.EventArgs e)
    {
      //获取目录列表
      DirectoryInfo objRoot=new DirectoryInfo(Request.PhysicalApplicationPath);
      // The pattern is unanchored and case-insensitive, so c12.html and C12p3.html match, as does
      // any name that merely contains such a run.
      string MatchString="c\\d+p?\\d*\\.html";
      Regex reg=new Regex(MatchString,RegexOptions.IgnoreCase);

			// GetFiles with no search option lists only the application root, so subfolders are
			// untouched.
			FileInfo[] Files=objRoot.GetFiles();

			foreach(FileInfo ff in Files)
			{
				if(reg.IsMatch(ff.Name))
				{
					ff.Delete();
				}
			}

			Response.Redirect("admin_class.aspx");
		}
    #endregion

	}
}
