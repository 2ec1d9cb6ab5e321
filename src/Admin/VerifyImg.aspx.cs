/*
 * Draws a random code in black on a white 60×22 bitmap and sends it as PNG, clearing any content
 * already buffered. The session gets either the code itself or its MD5 hex from EncryptPassWord,
 * as ConfigInfo.CnCode selects.
 */
namespace DaldeZo.Admin
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Web.SessionState;
	using System.Web.UI;
	using DaldeZo.Function;

	///<summary>
	///后台登陆验证码图片：随机四位数字，Session ValiCode 保存 Login 比较的值
	///</summary>
	public class VerifyImg : Page, IRequiresSessionState
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			// Next(10000) gives 0 to 9999, and the "0000" format pads it, so 42 is shown as
			// "0042".
			string code = new Random().Next(10000).ToString("0000");
			Session["ValiCode"] = DaldeZo.Common.ConfigInfo.CnCode ? code : TextFormat.EncryptPassWord(code.ToUpper());
			using (Bitmap image = new Bitmap(60, 22))
			using (Graphics g = Graphics.FromImage(image))
			using (Font font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold))
			using (MemoryStream ms = new MemoryStream())
			{
				g.Clear(Color.White);
				g.DrawString(code, font, Brushes.Black, 4, 2);
				image.Save(ms, ImageFormat.Png);
				Response.ClearContent();
				Response.ContentType = "image/png";
				Response.BinaryWrite(ms.ToArray());
			}
		}
	}
}
