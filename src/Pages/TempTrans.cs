/*
 * Page base class that picks a template file from the query values and transfers the request to
 * it. Trans gets a name from GetTemp, strips leading slashes with GetPath and calls
 * Server.Transfer, or writes an error when no name results. Per-class names come from a cached
 * DataTable and per-topic names from a cached Hashtable, both read from Common.ConfigInfo after
 * TempInfo setup. The ConfigInfo defaults apply when a class or topic has no name of its own.
 */
namespace DaldeZo.Pages
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Collections;

	public class TempTrans : Page
	{
		public enum TemplateType
		{
			Index,
			NewsList,
			ShowTopic,
			ShowNews
		}

		public TempTrans() {}

		public void Trans(TemplateType type) 
		{
			string filePath = GetPath(GetTemp(type));
			if (filePath == "") 
			{
				Response.Write("<span style=\"font:12pt Arial\">模板文件不存在，请检查你的设置！</span>");
				return;
			}
			// Discards output already buffered, so only the template's output is sent.
			Response.Clear();
			Server.Transfer(filePath);
		}

		private string GetTemp(TemplateType type) 
		{
			if (type == TemplateType.Index) 
				return Common.ConfigInfo.IndexTemp;
			// Missing values convert to 0. Classid takes priority over Newsid, and Newsid over
			// Topicid.
			int Classid = Convert.ToInt32(Request.QueryString["Classid"]);
			int Newsid = Convert.ToInt32(Request.QueryString["Newsid"]);
			int Topicid = Convert.ToInt32(Request.QueryString["Topicid"]);
			if (Classid > 0) 
			{
				return GetTemp(type,Classid);
			} 
			else if (Newsid > 0) 
			{
				// A news request uses the template of the article's class.
				Classid = Convert.ToInt32(DaldeZo.Data.OleDbHelper.ExecuteScalar("Select Classid From Article Where Articleid=" + Newsid));
				return GetTemp(type,Classid);
			} 
			else if (Topicid > 0) 
			{
				return GetTemp(type,Topicid);
			} 
			else 
				return "";
		}

		/// <summary>
		/// 获取真实路径
		/// </summary>
		/// <param name="FilePath"></param>
		/// <returns></returns>
		private string GetPath(string FilePath) 
		{  
			// TrimStart drops every leading slash, so /tpl/index.aspx becomes tpl/index.aspx.
			FilePath = (FilePath.StartsWith("/")?FilePath.TrimStart('/'):FilePath);
			return FilePath;
		}
		
		private string GetTemp(TemplateType type,int sortID) 
		{
			string filename = "";
			switch (type) 
			{
				case TemplateType.NewsList:
					filename = GetTemp("ClassTemp",sortID);
					filename = (filename != ""?filename:Common.ConfigInfo.ClassTemp);
					return filename;
				case TemplateType.ShowNews:
					filename = GetTemp("NewsTemp",sortID);
					filename = (filename != ""?filename:Common.ConfigInfo.NewsTemp);
					return filename;
				case TemplateType.ShowTopic:
					Hashtable ht = GetTopicTempTable();
					// A missing key gives null, which Convert.ToString turns into an empty string,
					// so the default topic template is used.
					filename = Convert.ToString(ht[sortID]);
					filename = (filename != "" ? filename : Common.ConfigInfo.TopicTemp);
					return filename;
				default:
					return "";
			}
		}

		/// <summary>
		/// Scans the class table row by row for the first match. A DBNull column value gives an
		/// empty string, so the caller's default still applies.
		/// </summary>
		private string GetTemp(string FieldName,int sortID) 
		{
			DataTable dt = GetClassTempTable();
			for (int i = 0;i < dt.Rows.Count;i++) 
			{
				if (Convert.ToInt32(dt.Rows[i]["Classid"]) == sortID) 
					return dt.Rows[i][FieldName].ToString();
			}
			return "";
		}

		private DataTable GetClassTempTable() 
		{
			if (Cache["ClassTempTable"] != null) 
				return (DataTable)Cache["ClassTempTable"];
			else 
			{
				// Initializes only when the class table is still null. The topic table below
				// re-runs TempInfoInit every time its cache entry is missing.
				if (Common.ConfigInfo.ClassTempTable == null) 
				{
					TempInfo st = new TempInfo();
					st.TempInfoInit();
				}
			}
			Cache["ClassTempTable"] = Common.ConfigInfo.ClassTempTable;
			return Common.ConfigInfo.ClassTempTable;
		}

		private Hashtable GetTopicTempTable() 
		{
			if (Cache["TopicTempTable"] != null) 
				return (Hashtable)Cache["TopicTempTable"];
			else 
			{
				TempInfo st = new TempInfo();
				st.TempInfoInit();
			}
			Cache["TopicTempTable"] = Common.ConfigInfo.TopicTempTable;
			return Common.ConfigInfo.TopicTempTable;
		}
	}
}
