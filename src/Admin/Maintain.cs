/*
 * Runs the site-maintenance admin page. Once AdminCheck passes, DataLoad fills the page from
 * State.xml and the database file, on the first GET only. Each button handler does one job and
 * then redirects back to admin_maintain.aspx: CloseBtn_Click flips the Open flag and saves the
 * message, CompressBtn_Click compacts the Jet database through a .bak copy, UpdateCacheBtn_Click
 * drops cached items and rebuilds navigation and template data, and UpdateHtmlBtn_Click deletes
 * generated .html files. The redirect turns each postback into a fresh GET, so the page always
 * shows the state just written.
 */
namespace DaldeZo.Admin {
	using System;
	using System.Configuration;
	using System.Data.OleDb;
	using System.IO;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Xml;
	using JRO;
	using DaldeZo.Data;
	using DaldeZo.Function;
	using DaldeZo.Strings;

	/// <summary>
	/// 系统维护
	/// </summary>
	public class Maintain : Page, IRequiresSessionState {
		protected Button CloseBtn;
		protected HtmlForm CompactDBForm;
		protected Button CompressBtn;
		private string DataBaseFilePath;
		protected string DataBaseSize;
		private XmlDocument Document;
		protected TextBox MessageTxt;
		protected string StateInfo;
		protected Button UpdateCacheBtn;
		protected Button UpdateHtmlBtn;	

		protected void CloseBtn_Click(object sender,EventArgs e) {

			//----读取XML配置文件
			Document=new XmlDocument();
			Document.Load(Server.MapPath("../Config/State.xml"));

			// Convert.ToBoolean accepts "True" or "False" in any letter case and throws
			// FormatException on any other text; the values written back below parse again on the
			// next load.
			if(Convert.ToBoolean(Document.GetElementsByTagName("Open").Item(0).Attributes["value"].Value)==true) {
				Document.GetElementsByTagName("Open").Item(0).Attributes["value"].Value="False";
				
			}else {
				Document.GetElementsByTagName("Open").Item(0).Attributes["value"].Value="True";
			}			
			
			// The Message element must have a child node; if it is empty, FirstChild is null and
			// this assignment throws.
			Document.GetElementsByTagName("Message").Item(0).FirstChild.InnerText=MessageTxt.Text;
			
			Document.Save(Server.MapPath("../Config/State.xml"));

			//----记录日志
			using(OleDbConnection LogConn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Server.MapPath(@"../"+ConfigurationManager.ConnectionStrings["ConnectionString"]))) {
				// The ConnectionString entry is concatenated as a file path relative to the site
				// root. The log text is the button caption plus the word for site; DataLoad set
				// that caption to the action name, and view state carries it across the postback.
				// A missing MemberName cookie makes the indexer return null and throws here.
				OleDbCommand LogCmd = new OleDbCommand("Insert Into Logs (MemberName,LogContent) Values(?,?)", LogConn);
				LogCmd.Parameters.AddWithValue("@MemberName", Request.Cookies["MemberName"].Value);
				LogCmd.Parameters.AddWithValue("@LogContent", CloseBtn.Text + "站点");
				LogConn.Open();
				LogCmd.ExecuteNonQuery();
			}

			//----重读ConfigInfo
			DaldeZo.Common.ConfigInfo.DateInfo=DateTime.Today.AddDays(-1).DayOfWeek;
			// Reloading as a GET lets DataLoad show the new status and the opposite caption.
			Response.Redirect("admin_maintain.aspx");
		}

		protected void CompressBtn_Click(object sender,EventArgs e) {

			DataBaseFilePath=Server.MapPath(@"../"+ConfigurationManager.ConnectionStrings["ConnectionString"]);

			// The copy overwrites any older .bak, and the live file is deleted because JRO
			// CompactDatabase does not write over an existing destination.
			File.Copy(DataBaseFilePath,DataBaseFilePath+".bak",true);
			File.Delete(DataBaseFilePath);

			String SourceConnectionStr="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DataBaseFilePath + ".bak";
			String DestConnectionStr  ="Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DataBaseFilePath;

			JetEngine Engine=new JetEngine();
			try {
				// Compacts the .bak copy into a new file at the original path. On any failure the
				// copy is put back over that path and the exception is rethrown, leaving the .bak
				// in place.
				Engine.CompactDatabase(SourceConnectionStr,DestConnectionStr);
			} catch {
				File.Copy(DataBaseFilePath + ".bak",DataBaseFilePath,true);
				throw;
			}

			// Reached only after a successful compaction.
			File.Delete(DataBaseFilePath + ".bak");

			Response.Redirect("admin_maintain.aspx");
		}

		private void DataLoad() {

			DataBaseFilePath=Server.MapPath(@"../"+ConfigurationManager.ConnectionStrings["ConnectionString"]);

			FileInfo fi = new FileInfo(DataBaseFilePath);
			// Integer division truncates: a 2,500,000-byte file shows as 2441kb.
			DataBaseSize=(fi.Length/1024).ToString()+"kb";

			//----读取XML配置文件
			Document=new XmlDocument();
			Document.Load(Server.MapPath("../Config/State.xml"));

			String JsStr;

			// Sets the status text, a button caption naming the opposite action and a matching
			// confirm prompt.
			if( Convert.ToBoolean(Document.GetElementsByTagName("Open").Item(0).Attributes["value"].Value)==true ) {
				StateInfo="开放";
				CloseBtn.Text="关闭";
				JsStr="return confirm('关闭站点将拒绝所有用户访问，确实要关闭吗？')";
			}else {
				StateInfo="关闭";
				CloseBtn.Text="开放";
				JsStr="return confirm('开放站点前请确保数据库状态正常，确实要开放吗？')";
			}

			MessageTxt.Text=Document.GetElementsByTagName("Message").Item(0).FirstChild.InnerText;

			Header.Title=ApplicationInfo.ApplicationName+" - 系统维护";

			HeaderTextInfo.Initialization();
			HeaderTextInfo.GetAdminHeader(this,null);

			// Each script returns the confirm result, so choosing Cancel stops the postback.
			CloseBtn.OnClientClick=JsStr;
			CompressBtn.OnClientClick="return confirm('为确保操作的成功，压缩数据库前请先关闭站点，确实要压缩吗？')";
			UpdateCacheBtn.OnClientClick="return confirm('此操作将销毁所有缓存对象，重建缓存时间可能会很长，确实要执行吗？')";
			UpdateHtmlBtn.OnClientClick="return confirm('此操作可能需要等待很长的时间，确实要执行吗？')";


			// These controls need no view state because every handler redirects. MessageTxt still
			// posts its edited text, which CloseBtn_Click reads. CloseBtn keeps view state so its
			// caption survives for the log entry.
			MessageTxt.EnableViewState=false;
			CompressBtn.EnableViewState=false;
			UpdateCacheBtn.EnableViewState=false;
			UpdateHtmlBtn.EnableViewState=false;
		}

		protected void Page_Load(object sender,EventArgs e) {
			// Every request, postbacks included, must pass the check for "Maintain"; DataLoad runs
			// only on the first GET.
			if( AdminCheck.Check(this,"Maintain") ) {
				if(!IsPostBack) DataLoad();
			}else {
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}

		protected void UpdateCacheBtn_Click(object sender,EventArgs e) {

			// PopMenu is the key NavigateList.GetPopMenu fills, so its markup is rebuilt the next
			// time it is rendered.
			Cache.Remove("BigNews");
			Cache.Remove("ClassNavigation");
			Cache.Remove("LastNews");
			Cache.Remove("PopMenu");
			Cache.Remove("ClassTempTable");
			Cache.Remove("TopicTempTable");

			DateTime Yesterday= DateTime.Today.AddDays(-1);

			DaldeZo.Common.ConfigInfo.DateInfo=Yesterday.DayOfWeek;

			//----重建导航树缓存
			WebSiteInfo s = new WebSiteInfo();
			s.SiteNavTreeInit();

			//====重读模板缓存
			TempInfo t = new TempInfo();
			t.TempInfoInit();

			Response.Redirect("admin_maintain.aspx");
		}

		protected void UpdateHtmlBtn_Click(object sender,EventArgs e) {

			DirectoryInfo di = new DirectoryInfo(Request.PhysicalApplicationPath);

			// The pattern is unanchored, so any file name that contains c, n or t followed by
			// digits, an optional p with digits, and .html matches. For example c12.html and
			// n5p2.html match, and topic3.html also matches through its c3.html tail. GetFiles
			// lists only the application root, not its subfolders.
			String patt = @"[cnt]\d+p?\d*\.html";

			Regex r = new Regex(patt,RegexOptions.IgnoreCase);

			foreach(FileInfo fi in di.GetFiles()) {
				if(r.IsMatch(fi.Name)==true) {					
					fi.Delete();
				}
			}

			Response.Redirect("admin_maintain.aspx");
		}
	}
}
