/*
 * Converts user text before it is stored and restores it afterwards. The In methods HTML-encode
 * the text and double its single quotes, and InMultiLine also turns line breaks into <br />.
 * OutString reverses these steps, either for a text box or for re-encoded display.
 */
namespace DaldeZo.Function
{
	using System;
	using System.Security.Cryptography;
	using System.Text;
	using System.Web;

	///<summary>
	///文本格式化类：输入数据库前的转换与输出时的还原
	///</summary>
	public static class TextFormat
	{
		///<summary>
		///单行文本：HTML编码，可放入SQL单引号内
		///</summary>
		public static string InString(string str)
		{
			return HttpUtility.HtmlEncode(str ?? "").Replace("'", "''");
		}

		///<summary>
		///网址或Email：可放入SQL单引号内
		///</summary>
		public static string InStrUrl(string str)
		{
			return (str ?? "").Trim().Replace("'", "''");
		}

		///<summary>
		///多行文本，换行转为&lt;br /&gt;
		///</summary>
		public static string InMultiLine(string str)
		{
			return InMultiLine(str, 0, true);
		}

		///<summary>
		///多行文本，IsBr为false时保留换行符
		///</summary>
		public static string InMultiLine(string str, bool IsBr)
		{
			return InMultiLine(str, 0, IsBr);
		}

		///<summary>
		///多行文本，截取前MaxLength个字符
		///</summary>
		public static string InMultiLine(string str, int MaxLength)
		{
			return InMultiLine(str, MaxLength, true);
		}

		public static string InMultiLine(string str, int MaxLength, bool IsBr)
		{
			// \r is dropped first, so \r\n yields a single <br />. The cut comes before encoding,
			// so MaxLength counts input characters: "a<b" (3) is stored as "a&lt;b" (6).
			str = (str ?? "").Replace("\r", "");
			if (MaxLength > 0 && str.Length > MaxLength) str = str.Substring(0, MaxLength);
			str = InString(str);
			return IsBr ? str.Replace("\n", "<br />") : str;
		}

		///<summary>
		///还原为文本框中的文本
		///</summary>
		public static string OutString(string str)
		{
			// <br /> is replaced before decoding, so only the breaks that InMultiLine added become
			// newlines. A user's typed "<br />" was stored encoded, so it decodes back to text.
			return HttpUtility.HtmlDecode((str ?? "").Replace("<br />", "\n"));
		}

		///<summary>
		///截取前Count个字符，IsDot为true时在截断处加省略号
		///</summary>
		public static string OutString(string str, int Count, bool IsDot)
		{
			// Decoding first makes Count count visible characters. For example, "a&amp;bcd" with
			// Count 3 and IsDot gives "a&b...", which is then encoded again as "a&amp;b...".
			str = HttpUtility.HtmlDecode((str ?? "").Replace("<br />", "\n"));
			if (Count > 0 && str.Length > Count) str = str.Substring(0, Count) + (IsDot ? "..." : "");
			return HttpUtility.HtmlEncode(str);
		}

		///<summary>
		///密码单向加密(MD5)
		///</summary>
		public static string EncryptPassWord(string PassWord)
		{
			byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(PassWord ?? ""));
			// The 16-byte digest is written as 32 uppercase hex characters once the hyphens are
			// removed.
			return BitConverter.ToString(hash).Replace("-", "");
		}
	}
}
