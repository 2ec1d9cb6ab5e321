/*
 * Lets an administrator with "Maintain" permission view and overwrite a text file under the
 * application root, named by the "filepath" query-string value. GetFilePath turns that value into
 * an absolute path and returns null unless the path lies inside the application folder and is not
 * a directory. On first load DataLoad reads the file as gb2312 into the text box. The button
 * handler writes the box back in the same encoding, replacing the whole file.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using DaldeZo.Function;
using FreeTextBoxControls;
using DaldeZo.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;


namespace DaldeZo.Admin
{
	/// <summary>
	///模块名: FileEdit
	///概要:   编辑文件
	///详细:   管理员可以编辑网站的配置文件和与功能有关的文件
    ///完成日期: 2005-3-18
	///修改日志:
    ///   修改人 修改功能 日期 备注
    ///   管理员信息和权限取信息统一从Cookie回传
	/// </summary>	
	public class FileEdit : System.Web.UI.Page, IRequiresSessionState
	{
		#region 数据定义
		
		protected System.Web.UI.WebControls.Label CurrentFile;
		protected System.Web.UI.WebControls.TextBox FileBody;

		protected System.Web.UI.WebControls.Button FileEditBtn;
		protected System.Web.UI.HtmlControls.HtmlForm TableForm;

		/// <summary>
		/// Set by GetFilePath and used by DataLoad and the click handler; it is worked out again on
		/// every request.
		/// </summary>
		private string FilePath;			//文件路径
		#endregion
		#region 函数定义
		/// <summary>
		/// 装载数据
		/// </summary>
		private void DataLoad()
		{
			FilePath = GetFilePath();
			// File.Exists returns false for null, so a rejected path falls into the not-found
			// branch.
			if (File.Exists(FilePath))
			{
				CurrentFile.Text = "当前文件路径：" + FilePath;
				//读取数据
				FileStream HtmlFile = new FileStream(FilePath,FileMode.Open,FileAccess.Read);
				StreamReader HtmlReader = new StreamReader(HtmlFile,Encoding.GetEncoding("gb2312"));
				// The whole file is read into the text box at once.
				FileBody.Text = HtmlReader.ReadToEnd();
				HtmlFile.Close();
				HtmlReader.Dispose();
			}
			else
			{
				CurrentFile.Text = "找不到该文件，请确认文件是否存在！";
				// With the box disabled, the user cannot submit text for a missing file.
				FileBody.Enabled = false;
			}
		}

		/// <summary>
		/// 获得文件路径
		/// </summary>
		/// <returns>返回文件路径</returns>
		private string GetFilePath()
		{
			FilePath = Request.QueryString["filepath"] ?? "";
			// Adds a leading slash so the value joins onto ApplicationPath; for example
			// "web.config" becomes "/web.config".
			FilePath = FilePath.StartsWith("/") ? FilePath : "/" + FilePath;
			// GetFullPath resolves ".." segments before the containment check, so "/../x" is
			// judged by where it really points.
			FilePath = Path.GetFullPath(Server.MapPath(ApplicationInfo.ApplicationPath + FilePath));
			if (!IsInsideApplication(FilePath) || Directory.Exists(FilePath))
			{
				FilePath = null;
			}
			return FilePath;
		}

		/// <summary>
		/// 判断文件路径是否位于网站目录之内
		/// </summary>
		private bool IsInsideApplication(string fullPath)
		{
			string basePath = Path.GetFullPath(Server.MapPath(ApplicationInfo.ApplicationPath));
			// The trailing separator keeps a sibling folder with a longer name, such as "site2"
			// next to "site", from matching the prefix.
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				basePath += Path.DirectorySeparatorChar;
			}
			// Ordinal, case-insensitive comparison, matching how Windows treats path case.
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// 文件修改
		/// </summary>		
		protected void FileEditBtn_OnClick(object sender, System.EventArgs e)
		{
			FilePath = GetFilePath();
			if (FilePath == null)
			{
				CurrentFile.Text = "找不到该文件，请确认文件是否存在！";
				return;
			}
            // The false argument overwrites the file, creating it if it is absent.
            StreamWriter FileStr = new StreamWriter(FilePath, false, Encoding.GetEncoding("gb2312"));
            FileStr.Write(FileBody.Text);
            FileStr.Close();
            CurrentFile.Text = "修改成功！";
		}


		/// <summary>
		/// 页面加载
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Header setup runs on every permitted request, including postbacks, unlike DataLoad.
			if (AdminCheck.Check(this,"Maintain"))
			{
			    Header.Title = ApplicationInfo.ApplicationName + " - 文件编辑";
			    HeaderTextInfo.Initialization();
		        HeaderTextInfo.GetAdminHeader(this, null);

				if (!Page.IsPostBack)
				{
					DataLoad();
                }
			}
			else
			{
				Response.Redirect(AdminCheck.RedirectPage);
			}
		}
		#endregion
	}
}
