/*
 * Null-tolerant helpers that check request values, strip characters from text meant for SQL, and
 * adjust strings and paths.
 */
namespace DaldeZo.Strings
{
	using System;
	using System.Text.RegularExpressions;
	using System.Web;

	///<summary>
	///字符串检查与处理
	///</summary>
	public static class StringHandler
	{
		///<summary>
		///字符串不为空
		///</summary>
		public static bool CheckValiable(string str)
		{
			return str != null && str.Trim().Length > 0;
		}

		///<summary>
		///Cookie存在且值不为空
		///</summary>
		public static bool CheckValiable(HttpCookie cookie)
		{
			return cookie != null && CheckValiable(cookie.Value);
		}

		///<summary>
		///字符串为整数(Int32)
		///</summary>
		public static bool CheckIsNumberAndValiable(string str)
		{
			int number;
			// The pattern rules out the sign and surrounding spaces that int.TryParse would
			// accept. TryParse then rejects anything past Int32.MaxValue, so "2147483648" gives
			// false while "007" gives true.
			return str != null && Regex.IsMatch(str, @"^\d+$") && int.TryParse(str, out number);
		}

		///<summary>
		///去掉可改变SQL语句的字符
		///</summary>
		public static string CheckSql(string str)
		{
			// Each ' " ; % < > and each "--" is removed before trimming, so "a'--b " becomes "ab".
			return Regex.Replace(str ?? "", @"['"";%<>]|--", "").Trim();
		}

		///<summary>
		///确保以first开头
		///</summary>
		public static string AddFirst(string str, string first)
		{
			// A null str counts as empty, so AddFirst(null, "/") gives "/".
			str = str ?? "";
			return str.StartsWith(first) ? str : first + str;
		}

		///<summary>
		///确保以last结尾
		///</summary>
		public static string AddLast(string str, string last)
		{
			str = str ?? "";
			return str.EndsWith(last) ? str : str + last;
		}

		///<summary>
		///虚拟路径转为物理路径
		///</summary>
		public static string GetRealFile(string path)
		{
			// Only paths that start with ~ go through Server.MapPath, which needs a current
			// HttpContext. Any other path is returned unchanged.
			return path.StartsWith("~") ? HttpContext.Current.Server.MapPath(path) : path;
		}
	}
}
