/*
 * Lets a user upload one image, Flash or archive file into the UpLoad folder. The page has two
 * modes: with a fileid query value it shows the stored path for copying, and otherwise it shows
 * the upload form. The click handler checks a one-minute cookie limit and an extension list, then
 * saves the file under a unique timestamp name. For JPEG uploads it either makes a small image or
 * adds the watermark named in AppConfig.config. It sets the limit cookie for sessions without
 * Admin and redirects back with fileid, which switches the page to its display mode.
 */
namespace DaldeZo.Utility
{
	using System;
	using System.IO;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Xml;
	using DaldeZo.Function;
	using DaldeZo.Strings;

	public class UpFiles : System.Web.UI.Page, IRequiresSessionState 
	{
		protected System.Web.UI.WebControls.FileUpload FileUpld;
		protected System.Web.UI.WebControls.Button UploadBtn;
		protected System.Web.UI.WebControls.RequiredFieldValidator UploadFieldValR;
		protected System.Web.UI.WebControls.RegularExpressionValidator UploadValRE;
		protected System.Web.UI.HtmlControls.HtmlForm UpFileForm;
		protected System.Web.UI.WebControls.CheckBox SmallImageChk;
		protected System.Web.UI.HtmlControls.HtmlInputText CopyTxt;
		protected System.Web.UI.HtmlControls.HtmlTable UploadedTbl;
		protected System.Web.UI.UserControl UC_CopyRight;

		private void DataLoad() 
		{
			if (StringHandler.CheckValiable(Request.QueryString["fileid"]))
			{
				// After an upload the redirect supplies fileid, so only the resulting path is
				// shown and the form is hidden.
				this.CopyTxt.Value = "UpLoad/" + Request.QueryString["fileid"];
				this.UpFileForm.Visible = false;
			}
			else
			{
				this.UploadedTbl.Visible = false;
				UploadBtn.OnClientClick = "if (this.value == '请稍候……') this.disabled = true; else if (Page_ClientValidate()) this.value = '请稍候……';";
				UploadFieldValR.ControlToValidate = "FileUpld";
				UploadValRE.ControlToValidate = "FileUpld";
				// Requires a dot followed by three or four word characters, such as "a.jpg". The
				// allowed types are checked separately in UploadBtn_Click.
				UploadValRE.ValidationExpression = @".+\.[\w]{3,4}";
				FileUpld.EnableViewState = false;
				SmallImageChk.EnableViewState = false;
				UploadBtn.EnableViewState = false;
			}

			Response.Expires = 0;
			this.Header.Title = ApplicationInfo.ApplicationName + " - 上传附件";
			HeaderTextInfo HeaderInfo = new HeaderTextInfo();
			HeaderInfo.DefaultScriptPath = "../";
			HeaderInfo.GetDefaultHeader(this,"	<base target=\"_self\" />\r\n	<script language=\"javascript\" src=\"../JScript/CopyText.js\" type=\"text/javascript\"></script>\r\n");
		}

		protected void Page_Load(object sender, System.EventArgs e) 
		{
			if (!this.Page.IsPostBack) 
			{
				this.DataLoad();
			}
		}

		protected void UploadBtn_Click(object sender, System.EventArgs e) 
		{
			// While the Uploaded cookie exists, further uploads are refused.
			if (StringHandler.CheckValiable(Request.Cookies["Uploaded"]))
			{
                MessageBox.Show("文件上传间隔为1分钟", true);
                return;
			}

			if (this.Page.IsValid && FileUpld.HasFile) 
			{
				// Upper-cased so ".jpg" and ".JPG" both match the list.
				string FileExtension = System.IO.Path.GetExtension(this.FileUpld.FileName).ToUpper();
				if (FileExtension == ".GIF" || FileExtension == ".JPG" || FileExtension == ".JPEG" || FileExtension == ".PNG" || FileExtension == ".SWF" || FileExtension == ".RAR" || FileExtension == ".ZIP")
				{
					DateTime thetime = System.DateTime.Now;
					while (File.Exists(Server.MapPath("../UpLoad/") + thetime.ToString("yyyyMMddHHmmss") + FileExtension)) thetime = thetime.AddSeconds(1);
					string ServerFileName = thetime.ToString("yyyyMMddHHmmss");

					string FilePath = Server.MapPath("../UpLoad/") + ServerFileName + FileExtension;

					// Save the file...
					FileUpld.SaveAs(FilePath);

					// Decided from the content type the browser reports, not from the extension.
					if (this.FileUpld.PostedFile.ContentType == "image/pjpeg" || this.FileUpld.PostedFile.ContentType == "image/jpeg")
					{
						if (this.SmallImageChk.Checked) 
						{
							DrawMark ImageDrawer = new DrawMark();
							ImageDrawer.GetSmallImage(FilePath, 120);
						}
						else
						{
							#region 水印
							XmlDocument WebSiteXML = new XmlDocument();
							WebSiteXML.Load(Server.MapPath("../Config/AppConfig.config"));
							string MarkUrl = WebSiteXML.GetElementsByTagName("Mark").Item(0).Attributes["value"].Value;

							if (MarkUrl != "")
							{
								// Paths starting with inc or upload are moved up one level,
								// because MapPath resolves them relative to this page's folder.
								if (MarkUrl.ToLower().StartsWith("inc") || MarkUrl.ToLower().StartsWith("upload"))
								{
									MarkUrl = "../" + MarkUrl;
								}

								string MarkPath = Server.MapPath(MarkUrl);
								if (File.Exists(MarkPath))
								{
									// Convert.ToByte throws when the value is outside 0–255; the
									// byte is cast directly to DrawMark.Location.
									byte MarkLocus = Convert.ToByte(WebSiteXML.GetElementsByTagName("MarkLocus").Item(0).Attributes["value"].Value);
									DrawMark ImageDrawer = new DrawMark();
									ImageDrawer.GetImage(FilePath, MarkPath, (DrawMark.Location)MarkLocus);
								}
							}
							#endregion
						}
					}
					// Only sessions without Admin get the one-minute cookie, so admins are not
					// rate-limited.
					if (Session["Admin"] == null)
					{
						Response.Cookies["Uploaded"].Expires = DateTime.Now.AddMinutes(1);
						Response.Cookies["Uploaded"].Value = ServerFileName;
					}

					Response.Redirect("upfiles.aspx?fileid=" + ServerFileName + FileExtension);
				}
				else
				{
					MessageBox.Show("不支持该文件类型。",true);
				}
			}
			else 
			{
				MessageBox.Show("请输入正确的文件路径。",true);
			}
		}
	}
}
