/*
 * Decides whether the current request may use an admin area. The session must hold "Admin" and the
 * MemberName cookie must exist. A Groups row must also have the column named by Area set to true
 * for the session's group id. On refusal it stores the page the caller should redirect to.
 */
using System;
using System.Web;
using System.Web.UI;

namespace DaldeZo
{
	public static class AdminCheck
	{
		/// <summary>
		/// This is a static field shared by all requests in the application. Callers read it right
		/// after Check returns false.
		/// </summary>
		public static string RedirectPage;
		public static bool Check(Page ValidatePage,string Area)
		{
			//********判读用户登录状态及有效性
			if(ValidatePage.Session["Admin"]!=null&&ValidatePage.Request.Cookies["MemberName"]!=null&&ValidatePage.Request.Cookies["MemberName"]!=null)
			{
				// Area is placed in the SQL as a column name, so callers pass Groups column names
				// such as "Bulletin", "Member" or "Article".
				System.Data.IDataReader Reader=Data.OleDbHelper.ExecuteReader("Select Groupid From Groups Where "+Area+"=true And Groupid="+Convert.ToInt32(ValidatePage.Session["Admin"]));
				bool Allowed;
				try
				{
					Allowed=Reader.Read();
				}
				finally
				{
					// The finally block closes the reader even if Read throws, and Allowed is only
					// used after the reader is closed.
					Reader.Close();
				}
				if(Allowed)
				{
					return true;
				}
				else
				{
					RedirectPage="admin_error.aspx?error=cantmanage";
					return false;
				}
			}
			else
			{
				RedirectPage="admin_login.aspx";
				return false;
			}
		}
	}
}
