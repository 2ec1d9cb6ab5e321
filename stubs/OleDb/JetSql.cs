// Part of the OleDb stand-in: rewrites the Access (Jet) SQL that the site gives into SQLite:
// Top n -> LIMIT n at the end of the same (sub)query, Now(), Date(), DateDiff('d',a,b),
// #date# literals, true/false as Jet's -1/0 and "=Not col" as Jet's bitwise Not.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
	internal static class JetSql
	{
		private static readonly Regex Top = new Regex(@"\bSelect\s+Top\s+(\d+)\s+", RegexOptions.IgnoreCase);
		private static readonly Regex DateDiff = new Regex(@"\bDateDiff\s*\(\s*\x01\d+\x02\s*,", RegexOptions.IgnoreCase);

		public static string Translate(string sql)
		{
			// keep string literals out of the way
			List<string> literals = new List<string>();
			string s = Regex.Replace(sql, @"'(?:[^']|'')*'", m => { literals.Add(m.Value); return "\x01" + (literals.Count - 1) + "\x02"; });

			s = Regex.Replace(s, @"#([^#]+)#", m =>
			{
				literals.Add("'" + DateTime.Parse(m.Groups[1].Value, CultureInfo.CurrentCulture).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'");
				return "\x01" + (literals.Count - 1) + "\x02";
			});

			Match top;
			while ((top = Top.Match(s)).Success)
			{
				int end = QueryEnd(s, top.Index + top.Length);
				s = s.Substring(0, end) + " LIMIT " + top.Groups[1].Value + s.Substring(end);
				s = s.Remove(top.Index, top.Length).Insert(top.Index, "Select ");
			}

			Match diff;
			while ((diff = DateDiff.Match(s)).Success)
			{
				int comma = ArgumentEnd(s, diff.Index + diff.Length);
				int close = ArgumentEnd(s, comma + 1);
				string from = s.Substring(diff.Index + diff.Length, comma - diff.Index - diff.Length);
				string to = s.Substring(comma + 1, close - comma - 1);
				s = s.Substring(0, diff.Index) + "CAST(julianday(date(" + to + "))-julianday(date(" + from + ")) AS INTEGER)" + s.Substring(close + 1);
			}

			s = Regex.Replace(s, @"\bNow\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"\bDate\s*\(\s*\)", "date('now','localtime')", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"\btrue\b", "-1", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"\bfalse\b", "0", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"=\s*Not\s+(\w+)", "=~$1", RegexOptions.IgnoreCase);

			return Regex.Replace(s, "\x01(\\d+)\x02", m => literals[int.Parse(m.Groups[1].Value)]);
		}

		// the position where the query that starts before "from" ends: a closing bracket of an
		// enclosing level, or the end of the text
		private static int QueryEnd(string s, int from)
		{
			int depth = 0;
			for (int i = from; i < s.Length; i++)
			{
				if (s[i] == '(') depth++;
				else if (s[i] == ')' && depth-- == 0) return i;
			}
			return s.Length;
		}

		// the position of the comma or bracket that ends a function argument
		private static int ArgumentEnd(string s, int from)
		{
			int depth = 0;
			for (int i = from; i < s.Length; i++)
			{
				if (s[i] == '(') depth++;
				else if (s[i] == ')' && depth-- == 0) return i;
				else if (s[i] == ',' && depth == 0) return i;
			}
			return s.Length;
		}
	}
}
