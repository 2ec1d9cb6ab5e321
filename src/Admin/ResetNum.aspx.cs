/*
 * Builds the admin statistics page. Page_Load runs the permission check, and on a first,
 * non-postback request it calls DataLoad. DataLoad runs a series of COUNT queries through one
 * reused OleDb command and connection, storing each result in a field of State. It then reads the
 * visit total from an XML file and the online count from application state, and sets the page
 * title and the admin header.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Xml;

using DaldeZo.Data;

namespace DaldeZo.Admin
{
	/// <summary>
	/// ResetNum 的摘要说明。
	/// </summary>
	public class ResetNum : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
	{
	    /// <summary>
	    /// Receives every counter that DataLoad computes.
	    /// </summary>
	    protected Common.ResInfo State;
        private	void DataLoad()
        {
            // One command serves every count: only its text changes before each ExecuteScalar. The
            // connection is opened once here and closed only after the last query.
            IDbCommand  DbCommand	=	OleDbHelper.CreateCommand("Select Count(Bulletinid) From aBulletin");
            DbCommand.Connection.Open();
            // ExecuteScalar returns the single COUNT value as an object, and Convert.ToInt32 turns
            // it into the int field.
            State.BulletinNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            // Counts bulletins whose EndDate is before today, because DateDiff in days from
            // EndDate to Date() is positive only then. For example, a bulletin that ended
            // yesterday gives 1 and is counted, while one ending today gives 0 and is not.
            DbCommand.CommandText	=	"Select Count(Bulletinid) From aBulletin Where DateDiff('D',EndDate,Date())>0";
            State.BulletinEnd		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Classid) From aClass";
            State.ClassNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Classid) From aClass Where ImgClass=true";
            State.ImgClassNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Keyid) From aKey";
            State.KeyNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Linkid) From aLink";
            State.LinkNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());
            DbCommand.CommandText	=	"Select Count(Linkid) From aLink Where LinkPassed=true";
            State.PassLinkNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Voteid) From aPoll";
            State.PollNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());
            DbCommand.CommandText	=	"Select Count(Voteid) From aPoll Where inIndex=true";
            State.PollIndexNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Articleid) From Article";
            State.NewsNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());
            DbCommand.CommandText	=	"Select Count(Articleid) From Article Where ImgNews=true";
            State.ImgNewsNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());
            DbCommand.CommandText	=	"Select Count(Articleid) From Article Where Passed = False";
            State.UncheckNewsNum	=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Topicid) From Atopic";
            State.TopicNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Groupid) From Groups";
            State.GroupNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Messageid) From GuestBook";
            State.MessageNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Memberid) From Member";
            State.MemberNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());
            // Any member with a Groupid above zero is counted as an administrator.
            DbCommand.CommandText	=	"Select Count(Memberid) From Member Where Groupid>0";
            State.AdminNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());
            DbCommand.CommandText	=	"Select Count(Memberid) From Member Where Vip=true";
            State.VipNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());
            DbCommand.CommandText	=	"Select Count(Memberid) From Member Where MemberLock=true";
            State.MemberLockNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            // Repeats the aClass count used for ClassNum, so PopMenuNum holds the same total.
            DbCommand.CommandText	=	"Select Count(Classid) From aClass";
            State.PopMenuNum		=	Convert.ToInt32(DbCommand.ExecuteScalar());

            DbCommand.CommandText	=	"Select Count(Remarkid) From Remark";
            State.RemarkNum			=	Convert.ToInt32(DbCommand.ExecuteScalar());

            // Closed before the XML and application-state reads, which need no database.
            DbCommand.Connection.Close();
            DbCommand.Dispose();
			
            XmlDocument	XmlDoc				=	new XmlDocument();
            XmlDoc.Load(Server.MapPath("../Config/Statistic.xml"));
            // Takes the value attribute of the first Count element. A missing element, a missing
            // attribute or a non-numeric value throws here.
            State.AccessNum				=	Convert.ToInt32(XmlDoc.GetElementsByTagName("Count").Item(0).Attributes["value"].Value);

            // Application state may lack the OnLine entry, in which case the count is stored as 0.
            State.OnLine				=	(Application["OnLine"] != null ) ? Convert.ToInt32(Application["OnLine"]) : 0;

            //	页面标题
            Header.Title        =   ApplicationInfo.ApplicationName + " - 数据统计";
            HeaderTextInfo.Initialization();
            //	页头内容
            HeaderTextInfo.GetAdminHeader(this, null);
            //	视图状态
            this.EnableViewState=	false;
        }

		/// <summary>
		/// Data is loaded only for a request that passes the Maintain check, and only on the first
		/// load, not on postbacks. DataLoad also turns view state off, so nothing from that load is
		/// kept in view state.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(AdminCheck.Check(this,"Maintain"))
			{	
				if (!Page.IsPostBack)
				{
					DataLoad();				
				}
			}
			else
			{
				// A request that fails the check is sent to the page that AdminCheck names
				// instead.
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}
	}

}
