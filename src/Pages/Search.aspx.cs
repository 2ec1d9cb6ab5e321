/*
 * Runs a paged news search from the query string and binds up to 20 matching approved articles per
 * page to NewsList. DataLoad builds a Like filter on the column named by "where", optionally
 * limited to one Classid, and builds page links that carry the same parameters. The split keywords
 * go into the static KeyWords field, which the static HighLight methods read while list items
 * render.
 */
using System; 
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
 
using DaldeZo.Strings;
using DaldeZo.Function;

namespace DaldeZo.Pages
{
	/// <summary>
	/// 新闻搜索结果页
	/// </summary>
	public class Search : BasePage, System.Web.SessionState.IRequiresSessionState
	{
		//定义控件应用
		protected string ArticleSearch;//新闻搜索结果
    protected System.Web.UI.UserControl UC_CopyRight;//版权信息
    protected System.Web.UI.WebControls.DataList NewsList;
    protected string NextPrev; 
    protected string Pagination; 
		private static string[] KeyWords;
		private int Classid=0;//新闻类
    protected System.Web.UI.UserControl UC_HitsList;
    protected System.Web.UI.UserControl UC_NavigateList;
    protected System.Web.UI.UserControl UC_WeekHitsList;

    #region 数据操作
    /// <summary>
    /// 新闻搜索
    /// </summary>
    private void DataLoad()
    {
      ArticleSearch = "请输入搜索内容";

      // The "where" value is put into the SQL as a column name, so it must look like an
      // identifier: letters, digits and underscores, not starting with a digit.
      if(StringHandler.CheckValiable(Request.QueryString["keyword"]) && StringHandler.CheckValiable(Request.QueryString["where"]) && Regex.IsMatch(Request.QueryString["where"] ?? "","^[A-Za-z_][A-Za-z0-9_]*$"))
      {
				// TrimEnd stops trailing spaces from adding empty keywords, but a doubled inner
				// space still yields an empty entry.
				KeyWords = Request.QueryString["keyword"].TrimEnd().Split(' ');
        string ClassType=null;
				string ClassQuery=null;
        string Fields=null;
        string SearchLink;
        string WhereStr;

				string SearchStr=StringHandler.CheckSql(Request.QueryString["keyword"]);
        if(StringHandler.CheckIsNumberAndValiable(Request.QueryString["Classid"]))//如果指定类
        {
					Classid=Convert.ToInt32(Request.QueryString["Classid"]);
          ClassType="Classid="+Classid+" And ";
          ClassQuery="&Classid="+Classid;
        }
        SearchLink="keyword="+Server.UrlEncode(SearchStr)+"&where="+Request.QueryString["where"];
        // Spaces become % wildcards. If the helpers leave the letters unchanged, "a b" with
        // where=Title and Classid=3 gives Classid=3 And Title Like '%a%b%' And Passed=true.
        WhereStr=ClassType+Request.QueryString["where"]+" Like '%"+TextFormat.InString(SearchStr).Replace(" ","%")+"%' And Passed=true";
        Fields="Articleid,Title,Summary,AddTime,Hits";
        
        try
        {					
          PagedDataSet pagedds=new PagedDataSet();
          // A missing page value converts to 0. A non-numeric one throws, and the catch turns that
          // into a redirect to the error page.
          pagedds.DataSource("Article","Articleid",Fields,WhereStr,"Articleid",PagedDataSet.SortBy.Desc,20,Convert.ToInt32(Request.QueryString["page"]));
          if(pagedds.RowsCount>0)
          {
            ArticleSearch="共搜索到新闻&nbsp;<span style='color: black'>"+pagedds.RowsCount+"</span>&nbsp;条";
            NextPrev=PagedLink.GetNextPrev("search.aspx",SearchLink+ClassQuery,pagedds.PageCount,pagedds.CurrentPage,true);
            Pagination=PagedLink.GetNumericPages("search.aspx",SearchLink+ClassQuery,pagedds.PageCount,pagedds.CurrentPage,false,true);
            pagedds.Connection.Open();
            NewsList.DataSource=pagedds.SelectCommand.ExecuteReader();
            NewsList.DataBind();
            pagedds.Connection.Close();
					}
          else
          {
            ArticleSearch="没有符合搜索条件的新闻";
          }
          pagedds.Dispose();
				}
        catch
        {
          Response.Redirect("error.aspx?error=dataload");
				}
			}

			//定义页面头部信息
			Header.Title=ApplicationInfo.ApplicationName+" - 新闻搜索";
			HeaderTextInfo headerinfo=new HeaderTextInfo();
			headerinfo.DefaultStyle=Common.ConfigInfo.StyleSheet;
			headerinfo.GetDefaultHeader(this,null);

      //设置ViewState和Response.BufferOutput
      this.EnableViewState=false;
      Response.BufferOutput=false;
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// 获取新闻地址
    /// </summary>
    /// <param name="Pageid">新闻ID</param>
    /// <param name="PageTitle">新闻标题</param>
    /// <param name="Count">标题长度</param>
    /// <param name="HighLight">是否应用HTML格式</param>
    protected static string GetNewsLink(int Pageid,string PageTitle,int Count,Boolean HighLight)
    {
      return TextConvert.GetNewsLink(Pageid,PageTitle,Count,HighLight);
    }

    /// <summary>
    /// 显示关键词
    /// </summary>
    /// <param name="instr">输入字符串</param>
    protected static string HighLight(string instr)
    {
			return TextConvert.KeyWordHighLight(instr,KeyWords);
    }

    /// <summary>
    /// 新闻显示超链接格式
    /// </summary>
    /// <param name="Pageid">新闻ID</param>
    /// <param name="PageTitle">新闻标题</param>
    /// <param name="Count">新闻标题长度</param>
    /// <param name="Time">发布时间</param>
    protected static string HighLight(int Pageid,string PageTitle,int Count,DateTime Time)
    {
			// Links to shownews.aspx?Newsid=id, or to n{id}.{ext} when rewriting is on, so id 42
			// with extension html gives n42.html. The title is shortened to Count before keywords
			// are highlighted.
			return "<a href=\""+ApplicationInfo.ApplicationPath+((Common.ConfigInfo.Rewriter==false)?"shownews.aspx?Newsid="+Pageid:"n"+Pageid+"."+Common.ConfigInfo.UrlRewriteExt)+"\" target=\"_blank\" title=\""+PageTitle+"\">"+TextConvert.KeyWordHighLight(TextFormat.OutString(PageTitle,Count,true),KeyWords)+"</a>"+TextConvert.GetNewImage(Time);
		}
    #endregion
    
    /// <summary>
    /// 页面加载过程
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      DataLoad();
    }
	}
}
