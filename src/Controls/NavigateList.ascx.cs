/*
 * Feeds the control's markup. DataLoad copies the site name, URL, logo and banner into fields, and
 * GetPopMenu builds the top-level category bar. It also builds a script that fills a JavaScript
 * linkset array with each category's children for the hover menu driven by JScript/PopMenu.js. The
 * combined markup is cached under "PopMenu" and reused until that entry is removed.
 */
namespace DaldeZo.Controls {
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.UI;
	using System.Text;

	using DaldeZo.Data;

	public class NavigateList : UserControl {

		protected string Banner;
		protected System.Web.UI.WebControls.Literal CopyRightLit;
		protected string Logo;
		protected string SiteName;
		protected string SiteUrl;
		
		private void DataLoad() {

			SiteName = ApplicationInfo.ApplicationName;
			SiteUrl	= Common.ConfigInfo.Url;
			Logo	= Common.ConfigInfo.Logo;
			Banner	= Common.ConfigInfo.Banner;
			EnableViewState = false;
		}

		/// <summary>获取下拉菜单数据</summary>
		/// <param name="AlternatingImage">图片分隔符</param>
		/// <param name="RepeatColumns">每行显示的列数</param>
		/// <param name="Flow">是否流式显示</param>
		protected string GetPopMenu(string AlternatingImage,int RepeatColumns,bool Flow) {

		    // A cached result is returned whatever the arguments are, so the first call's
		    // AlternatingImage, RepeatColumns and Flow stay in effect until the entry is removed,
		    // as UpdateCacheBtn_Click on the maintenance page does.
		    if(Cache["PopMenu"] != null) return Cache["PopMenu"].ToString();

		    DataSet Ds = new DataSet();

		    OleDbCommand cmd =OleDbHelper.CreateCommand("Select Classid,ClassName,Target,LinkUrl,ClassSummary From aClass Where Parentid=0 Order By Orderid");//读取一级栏目集合
		    OleDbHelper.FillDataset(cmd, Ds, "ParentClass");

		    // Children are ordered by parent and then Orderid, so each parent's items come out in
		    // menu order; the nested loop below scans the whole child table once for every parent.
		    cmd.CommandText = "Select Classid,ClassName,Target,Parentid,LinkUrl,ClassSummary From aClass Where Parentid>0 Order By Parentid,Orderid";//读取二级栏目集合
		    OleDbHelper.FillDataset(cmd, Ds, "ChildClass");

		    int ii=0;

		    StringBuilder SbJs=new StringBuilder();
		    SbJs.Append(@"
<div id=""popmenu"" class=""menuskin"" style=""z-index:100"" onmouseover=""clearhidemenu(); highlightmenu(event,'on')"" onmouseout=""highlightmenu(event,'off'); dynamichide(event)""></div>
");
		    SbJs.Append("<script language=\"javascript\" type=\"text/javascript\">\r\n");
		    SbJs.Append("<!--\r\n");
		    for(int i=0;i<Ds.Tables["ParentClass"].Rows.Count;i++) {
			    for(int j=0;j<Ds.Tables["ChildClass"].Rows.Count;j++) {
				    if(Convert.ToInt32(Ds.Tables["ChildClass"].Rows[j]["Parentid"]) == Convert.ToInt32(Ds.Tables["ParentClass"].Rows[i]["Classid"])) {

					    if(ii==0) {//如果是该栏目的第一个子栏目，则创建该栏目的子栏目数组
						    SbJs.Append("	linkset["+ Ds.Tables["ParentClass"].Rows[i]["Classid"] +"] = new Array();"+Environment.NewLine);
					    }
					    // ii is the position within the current parent. For example, parent 3 with
					    // children 7 and 9 writes linkset[3] = new Array(), then linkset[3][0] and
					    // linkset[3][1]. A null LinkUrl links to newslist.aspx?Classid=7, or to
					    // c7.aspx when Rewriter is on and UrlRewriteExt is aspx. A false Target
					    // adds nothing, because null concatenates as an empty string.
					    SbJs.Append("	linkset["+ Ds.Tables["ParentClass"].Rows[i]["Classid"] +"]["+ ii.ToString() +"] = \"<div class='menuitems'><a" +	
						    (Ds.Tables["ChildClass"].Rows[j]["LinkUrl"]==DBNull.Value
							    ? " href='"+ApplicationInfo.ApplicationPath+(!Common.ConfigInfo.Rewriter ? "newslist.aspx?Classid="+ Ds.Tables["ChildClass"].Rows[j]["Classid"] : "c" + Ds.Tables["ChildClass"].Rows[j]["Classid"] + "." + Common.ConfigInfo.UrlRewriteExt)+"'"
							    : " href='" + Ds.Tables["ChildClass"].Rows[j]["LinkUrl"] + "'")
						    +" title='"+ Ds.Tables["ChildClass"].Rows[j]["ClassSummary"] +"'"
						    + (Convert.ToBoolean(Ds.Tables["ChildClass"].Rows[j]["Target"]) ? " target='_blank'" : null) + ">"
						    + Ds.Tables["ChildClass"].Rows[j]["ClassName"] + "</a></div>\";"
						    + Environment.NewLine);
					    ii++;
				    }
			    }
			    // A parent with children gets an anchor whose hover calls showmenu with its
			    // Classid. The row's ClassName is overwritten with this HTML, which the layout
			    // loops below write out as is. ii is then reset for the next parent.
			    if(ii>0) {				
				    Ds.Tables["ParentClass"].Rows[i]["ClassName"] = "<a onmouseover=\"showmenu(event," + Ds.Tables["ParentClass"].Rows[i]["Classid"] + ",1,false)\" onmouseout=\"delayhidemenu()\"" 
					    + (Ds.Tables["ParentClass"].Rows[i]["LinkUrl"]!=DBNull.Value
						    ? " href=\"" + Ds.Tables["ParentClass"].Rows[i]["LinkUrl"]
						    : " href=\"" + ApplicationInfo.ApplicationPath + (!Common.ConfigInfo.Rewriter ? "newslist.aspx?Classid=" + Ds.Tables["ParentClass"].Rows[i]["Classid"] : "c" + Ds.Tables["ParentClass"].Rows[i]["Classid"] + "." + Common.ConfigInfo.UrlRewriteExt))
					    +"\"" 
					    +" title=\""+ Ds.Tables["ParentClass"].Rows[i]["ClassSummary"]+"\""
					    + (Convert.ToBoolean(Ds.Tables["ParentClass"].Rows[i]["Target"]) ? " target=\"_blank\"" : null)+">"
					    + Ds.Tables["ParentClass"].Rows[i]["ClassName"]
					    + "</a>";
				    ii=0;
			    }else {
				    // A childless parent gets a plain anchor that follows the same href, title and
				    // target rules.
				    Ds.Tables["ParentClass"].Rows[i]["ClassName"] = "<a" 
					    +(Ds.Tables["ParentClass"].Rows[i]["LinkUrl"]!=DBNull.Value
						    ? " href=\"" + Ds.Tables["ParentClass"].Rows[i]["LinkUrl"]
						    : " href=\"" + ApplicationInfo.ApplicationPath + (!Common.ConfigInfo.Rewriter ? "newslist.aspx?Classid=" + Ds.Tables["ParentClass"].Rows[i]["Classid"] : "c" + Ds.Tables["ParentClass"].Rows[i]["Classid"] + "." + Common.ConfigInfo.UrlRewriteExt))
					    +"\"" 
					    +" title=\""+ Ds.Tables["ParentClass"].Rows[i]["ClassSummary"] +"\""
					    + (Convert.ToBoolean(Ds.Tables["ParentClass"].Rows[i]["Target"]) ? " target=\"_blank\"" : null)
					    + ">"
					    + Ds.Tables["ParentClass"].Rows[i]["ClassName"]
					    + "</a>";			
			    }
		    }		
		    SbJs.Append("	jsdone = true;"+ Environment.NewLine);
		    SbJs.Append("// -->\r\n");
		    SbJs.Append("</script>"+ Environment.NewLine);


		    StringBuilder sb=new StringBuilder();
		    sb.Append("<script language=\"javascript\" type=\"text/javascript\" src=\"JScript/PopMenu.js\"></script>"+ Environment.NewLine);
		    // Every item but the last is followed either by a break after each RepeatColumns-th
		    // item or by the separator. The last item is written alone so nothing trails it. For
		    // example, five items in two columns give item, separator, item, break, item,
		    // separator, item, break, item. RepeatColumns must be nonzero, or the modulo throws
		    // DivideByZeroException.
		    if(Flow) {
			    sb.Append("<span id=\"PopMenuList\">"+ Environment.NewLine);
			    // A null or empty separator is left as is and so appends nothing.
			    if(AlternatingImage != null && AlternatingImage!="") {
				    AlternatingImage="	<span><img alt=\"\" src=\"" + AlternatingImage + "\" /></span>"+ Environment.NewLine;
			    }
			    for(int i=0;i<Ds.Tables["ParentClass"].Rows.Count-1;i++) {
				    sb.Append("	<span>" + Ds.Tables["ParentClass"].Rows[i]["ClassName"] + "</span>"+ Environment.NewLine);
				    if((i+1)%RepeatColumns==0) {
					    sb.Append("	<br />"+ Environment.NewLine);
				    }else {
					    sb.Append(AlternatingImage);
				    }
			    }

			    // The Count check keeps an empty category list from indexing row -1.
			    if(Ds.Tables["ParentClass"].Rows.Count>0) sb.Append("	<span>" + Ds.Tables["ParentClass"].Rows[Ds.Tables["ParentClass"].Rows.Count-1]["ClassName"] + "</span>"+ Environment.NewLine); 
			    sb.Append("</span>"+ Environment.NewLine);
		    }else {
			    sb.Append("<table id=\"PopMenuList\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\">"+ Environment.NewLine);
			    sb.Append("	<tr>"+ Environment.NewLine);

			    if(AlternatingImage != null && AlternatingImage!="") {
				    AlternatingImage="		<td align=\"center\"><img alt=\"\" src=\"" + AlternatingImage + "\" /></td>"+ Environment.NewLine;
			    }
			    // Same layout as the flow branch, with a row break in place of <br />.
			    for(int i=0;i<Ds.Tables["ParentClass"].Rows.Count-1;i++) {
				    sb.Append("		<td align=\"center\">" + Ds.Tables["ParentClass"].Rows[i]["ClassName"] + "</td>"+ Environment.NewLine);
				    if((i+1)%RepeatColumns==0) {
					    sb.Append("	</tr>"+ Environment.NewLine); //若要较理想的间隔显示，就在每行开始处加该换行符
					    sb.Append("	<tr>"+ Environment.NewLine);
				    }else {					
					    sb.Append(AlternatingImage);//交替图片间隔
				    }
			    }

			    if(Ds.Tables["ParentClass"].Rows.Count>0) sb.Append("		<td align=\"center\">" + Ds.Tables["ParentClass"].Rows[Ds.Tables["ParentClass"].Rows.Count-1]["ClassName"] + "</td>"+ Environment.NewLine); 

			    // Pads the last row with Count % RepeatColumns blank cells, each after a
			    // separator; five items in two columns add one. A zero remainder adds none, and
			    // with no categories the table holds a single empty row.
			    for(int i=0;i<Ds.Tables["ParentClass"].Rows.Count%RepeatColumns;i++) {
				    sb.Append(AlternatingImage);
				    sb.Append("		<td align=\"center\">&nbsp;</td>"+ Environment.NewLine);//显示空格对齐表格列
			    }
			    sb.Append("	</tr>"+ Environment.NewLine);
			    sb.Append("</table>"+ Environment.NewLine);
		    }
		    Ds.Dispose();	
		    // Stored through the Cache indexer with no expiry or dependency. The list markup comes
		    // before the popmenu div and its script.
		    Cache["PopMenu"]=sb.ToString()+SbJs.ToString();
		    return sb.ToString()+SbJs.ToString();
		}

		protected void Page_Load(object sender, System.EventArgs e) {

			DataLoad();
		}
	}
}
