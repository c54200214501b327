// Part of the OLE DB stand-in: turns the SQL Server forms the project's SQL uses into SQLite's.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
	internal static class SqlServerDialect
	{
		public static string Translate(string sql)
		{
			Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
			if (top.Success)
				sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
			// Each string literal is read whole, '' included: the split puts the literals at the
			// odd places and the SQL between them at the even ones.
			string[] parts = Regex.Split(sql, @"((?:\bN)?'(?:[^']|'')*')");
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < parts.Length; i++)
				result.Append(i % 2 == 0 ? TranslateCode(parts[i]) : TranslateLiteral(parts[i]));
			return result.ToString();
		}

		private static string TranslateCode(string code)
		{
			// A datetime column compared with today's date in style 112 (yyyymmdd) is compared with today, midnight.
			code = Regex.Replace(code, @"CONVERT\s*\(\s*varchar\s*\(\s*\d+\s*\)\s*,\s*GETDATE\s*\(\s*\)\s*,\s*112\s*\)", "date('now','localtime')", RegexOptions.IgnoreCase);
			code = Regex.Replace(code, @"GETDATE\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
			// avg() of an int column is an int in SQL Server, the fraction cut off.
			return Regex.Replace(code, @"\bavg\s*\(([^()]*)\)", "CAST(avg($1) AS INTEGER)", RegexOptions.IgnoreCase);
		}

		private static string TranslateLiteral(string literal)
		{
			if (literal.StartsWith("N"))
				literal = literal.Substring(1);
			return literal;
		}
	}
}
