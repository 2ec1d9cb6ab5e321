/*
 * Shows the comments of one approved article and accepts new ones. Page_Load chooses the path: a
 * posted Newsid form field means a submission for DataWrite, otherwise a Newsid query value leads
 * to DataLoad, and with neither nothing is loaded. DataWrite uses a parameterised count query to
 * confirm the article accepts comments and that the cookie name and password match a member before
 * inserting. It then redirects back to the listing.
 */
using System;
using DaldeZo.Strings;

namespace DaldeZo.Pages
{
	public partial class Remark : BasePage
	{
		private System.Data.IDataReader DataReader;
		protected int Articleid;
		protected string ArticleTitle;
		/// <summary>
		/// Total comments minus those on earlier pages. For example, 45 comments on page 2 give 45
		/// - 20 = 25.
		/// </summary>
		protected int Layer;
		protected string NextPrev;
		protected string Pagination;
		//********数据载入
		private void DataLoad()
		{
			if(StringHandler.CheckIsNumberAndValiable(Request.QueryString["Newsid"]))
			{
				Articleid=Convert.ToInt32(Request.QueryString["Newsid"]);
				//********查询文章信息
				DataReader=Data.OleDbHelper.ExecuteReader("Select Title,Remark From Article Where Articleid="+Articleid+" And Passed=true");
				// If the article is missing or not passed, no list is bound, but the header is
				// still emitted below.
				if(DataReader.Read())
				{
					ArticleTitle=Function.TextFormat.OutString(DataReader.GetString(0),32,true);
					Header.Title=ArticleTitle+" 的评论 - "+Header.Title;
					// The comment area is shown only when the article's Remark flag is true and
					// both cookies are present. Only the cookies' presence is tested here;
					// DataWrite matches them against a member.
					CanRemarkPH.Visible=Convert.ToBoolean(DataReader.GetValue(1))&&Request.Cookies["MemberName"]!=null&&Request.Cookies["MemberPass"]!=null;
					//********绑定数据表格
					Function.PagedDataSet pds=new Function.PagedDataSet();
					pds.DataSource("Remark","Remarkid","*","Articleid="+Articleid,"Remarkid",Function.PagedDataSet.SortBy.Desc,20,Convert.ToInt32(Request.QueryString["page"]));
					NextPrev=Function.PagedLink.GetNextPrev("remark.aspx","Newsid="+Articleid,pds.PageCount,pds.CurrentPage,true);
					Pagination=Function.PagedLink.GetNumericPages("remark.aspx","Newsid="+Articleid,pds.PageCount,pds.CurrentPage,false,true);
					Layer=pds.RowsCount-((pds.CurrentPage-1)*20);
					pds.Connection.Open();
					RemarkList.DataSource=pds.SelectCommand.ExecuteReader();
					RemarkList.DataBind();
					pds.Connection.Close();
					pds.Dispose();
				}
				DataReader.Close();
				//********载入文件头尾
				Header.Title+=ApplicationInfo.ApplicationName;
				HeaderTextInfo header=new HeaderTextInfo();
				header.DefaultStyle=Common.ConfigInfo.StyleSheet;
				header.GetDefaultHeader(this,"\t<script language=\"javascript\" src=\"JScript/TextManage.js\" type=\"text/javascript\"></script>\r\n");
			}
			else
			{
				Response.Redirect("error.aspx?error=dataload");
			}
		}
		//********写入数据库
		private void DataWrite()
		{
			// The body must be non-blank after trimming and at most 255 characters long.
			if(Request.Cookies["MemberName"]!=null&&Request.Cookies["MemberPass"]!=null&&Request.Form["body"].Trim()!=""&&Request.Form["body"].Length<=255)
			{
				// OLE DB binds ? placeholders by position, so the three AddWithValue calls must
				// stay in this order; their names are not used for matching.
				System.Data.OleDb.OleDbCommand cmd=Data.OleDbHelper.CreateCommand("Select Count(Articleid) From Article,Member Where Articleid=? And Passed=true And ReMark=true And MemberName=? And MemberPass=?");
				cmd.Parameters.AddWithValue("@Articleid",Convert.ToInt32(Request.Form["Newsid"]));
				cmd.Parameters.AddWithValue("@MemberName",Function.TextFormat.InString(Request.Cookies["MemberName"].Value));
				cmd.Parameters.AddWithValue("@MemberPass",Function.TextFormat.InString(Request.Cookies["MemberPass"].Value));
				cmd.Connection.Open();
				// A count above zero means the article exists, is passed and accepts comments, and
				// that the name and password pair matches a Member row.
				int allowed=Convert.ToInt32(cmd.ExecuteScalar());
				cmd.Connection.Close();
				//********执行插入
				if(allowed>0)
				Data.OleDbHelper.ExecuteNonQuery
					("Insert Into Remark (Articleid,MemberName,RemarkBody,Face,MemberIP) Values("+Convert.ToInt32(Request.Form["Newsid"])+",'"+Function.TextFormat.InString(Request.Cookies["MemberName"].Value)+"','"+Function.TextFormat.InMultiLine(Request.Form["body"],255,false)+"','"+(Request.Form["face"]??"").Replace("'","''")+"','"+(Request.ServerVariables["REMOTE_ADDR"]??"").Replace("'","''")+"')");
			}
			// Runs whether or not the comment was inserted, so a rejected post simply returns to
			// the listing.
			Response.Redirect("remark.aspx?Newsid="+Request.Form["Newsid"]);
		}
		//********初始化
		protected void Page_Load(object sender,System.EventArgs e)
		{
			// The form field is checked first, so a post that also carries Newsid in the query
			// string goes to DataWrite.
			if(Request.Form["Newsid"]!=null)
				DataWrite();
			else if(Request.QueryString["Newsid"]!=null)
				DataLoad();
		}
	}
}
