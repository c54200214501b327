// Part of the OLE DB stand-in: turns the SQL Server forms the project's SQL uses into SQLite's.
using System;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
	internal static class SqlServerDialect
	{
		public static string Translate(string sql)
		{
			// A datetime column compared with today's date in style 105 is compared with today, midnight.
			sql = Regex.Replace(sql, @"CONVERT\s*\(\s*varchar\s*\(\s*\d+\s*\)\s*,\s*GETDATE\s*\(\s*\)\s*,\s*105\s*\)", "date('now','localtime')", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"GETDATE\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, @"\bN'", "'");
			// avg() of an int column is an int in SQL Server, the fraction cut off.
			sql = Regex.Replace(sql, @"\bavg\s*\(([^()]*)\)", "CAST(avg($1) AS INTEGER)", RegexOptions.IgnoreCase);
			Match top = Regex.Match(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
			if (top.Success)
				sql = "SELECT " + sql.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
			// Dates written into the SQL as text of the current culture are stored in ISO form, so
			// that they read back as dates and compare in date order.
			return Regex.Replace(sql, @"'(\d{1,4}[-/.]\d{1,2}[-/.]\d{1,4}[^']*)'", delegate(Match m)
			{
				DateTime date;
				if (DateTime.TryParse(m.Groups[1].Value, out date))
					return "'" + date.ToString("yyyy-MM-dd HH:mm:ss") + "'";
				return m.Value;
			});
		}
	}
}
