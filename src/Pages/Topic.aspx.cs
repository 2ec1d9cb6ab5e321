/*
 * Lists one page of news topics, ten per page by descending Topicid, each with its approved
 * articles. The paged topic table is copied into a new DataSet and the articles of just those
 * topics are filled beside it. A relation then links the two tables by Topicid, so each bound
 * topic item can reach its articles through Relation_Article.
 */
using System; 
using System.Data;
using System.Web; 
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using DaldeZo.Data;
using DaldeZo.Strings;
using DaldeZo.Function;

namespace DaldeZo.Pages
{
	/// <summary>
	/// Topic 的摘要说明。
	/// </summary>
	public class Topic : BasePage , System.Web.SessionState.IRequiresSessionState
	{
    //定义控件应用
    protected string ClassName;
    protected System.Web.UI.UserControl UC_CopyRight;
    protected string NextPrev; 
    protected string Pagination; 
    protected System.Web.UI.WebControls.DataList TopicList;
    protected System.Web.UI.UserControl UC_HitsList;
    protected System.Web.UI.UserControl UC_NavigateList;
    protected System.Web.UI.UserControl UC_WeekHitsList;

    #region 数据操作
    /// <summary>
    /// 数据加载过程
    /// </summary>
    private void DataLoad() 
    {
      PagedDataSet TopicPagedDs=new PagedDataSet();
      TopicPagedDs.DataSource("aTopic","Topicid","Topicid,Topic,AddTime","Topicid",PagedDataSet.SortBy.Desc,10,Convert.ToInt32(Request.QueryString["page"]));
      TopicPagedDs.DataBind();
      TopicPagedDs.PagedTable.TableName="Topic";

      DataSet TopicDatas=new DataSet();
      // Adding a copy leaves the paged source's own table untouched, since a DataTable can belong
      // to only one DataSet.
      TopicDatas.Tables.Add(TopicPagedDs.PagedTable.Copy());
      
      NextPrev=PagedLink.GetNextPrev("topic.aspx",TopicPagedDs.PageCount,TopicPagedDs.CurrentPage,true);
      Pagination=PagedLink.GetNumericPages("topic.aspx",TopicPagedDs.PageCount,TopicPagedDs.CurrentPage,false,true);


      // With no topics on this page, the article query and binding are skipped and TopicList stays
      // unbound.
      if(TopicDatas.Tables["Topic"].Rows.Count>0)
      {
        string TopicIDs=null;

        for(int i=0;i<TopicDatas.Tables["Topic"].Rows.Count;i++)
        {
          // Builds a comma-led list, so topics 9 and 5 give ",9,5", which TrimStart turns into
          // "9,5".
          TopicIDs=TopicIDs+","+TopicDatas.Tables["Topic"].Rows[i]["Topicid"].ToString();
				}

        string Sqlstr="Select Articleid,Title,AddTime,HighLight,Topicid From Article Where Topicid In ("+TopicIDs.TrimStart(',')+") And Passed=true Order By Articleid";
        OleDbHelper.FillDataset(Sqlstr,TopicDatas,new string[] {"Article"});
        
        System.Data.DataColumn ParentColumn=TopicDatas.Tables["Topic"].Columns["Topicid"];
        System.Data.DataColumn ChildColumn=TopicDatas.Tables["Article"].Columns["Topicid"];
        // Adding the relation also requires each article's Topicid to exist among the topics, and
        // the In filter keeps that true.
        TopicDatas.Relations.Add("Relation_Article",ParentColumn,ChildColumn);

        TopicList.DataSource=TopicDatas.Tables["Topic"].DefaultView;
        TopicList.DataBind();
			}

      TopicPagedDs.Dispose();
      TopicDatas.Dispose();

      //定义页面头部信息
			Header.Title=ApplicationInfo.ApplicationName+" - 新闻专题";
			HeaderTextInfo headerinfo=new HeaderTextInfo();
			headerinfo.DefaultStyle=Common.ConfigInfo.StyleSheet;
			headerinfo.GetDefaultHeader(this,null);

			this.EnableViewState = false;
    }
    #endregion

    #region 公共方法
    protected static string GetNewsLink(int Pageid,string PageTitle,int Count,DateTime Time,bool HighLight)
    {
      return TextConvert.GetNewsLink(Pageid,PageTitle,Count,Time,HighLight);
    }

    protected static string GetTopicLink(int Pageid,string PageTitle){
      return TextConvert.GetTopicLink(Pageid,PageTitle);
		}
    #endregion

    /// <summary>
    /// 页面加载过程
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
      DataLoad();
    }
	}
}
