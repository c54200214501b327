// Stand-in for System.Data.OleDb.OleDbDataReader: reads the rows of a SQLite query.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	/// <summary>
	/// Unlike the real reader, this one is neither IDisposable nor enumerable, so cannot be
	/// data-bound.
	/// </summary>
	public class OleDbDataReader
	{
		private SqliteDataReader reader;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			this.reader = reader;
		}

		public bool HasRows
		{
			get { return reader.HasRows; }
		}

		public object this[int i]
		{
			get { return reader[i]; }
		}

		public object this[string name]
		{
			get { return reader[name]; }
		}

		public bool Read()
		{
			return reader.Read();
		}

		public void Close()
		{
			reader.Close();
		}

		public string GetString(int i)
		{
			return reader.GetString(i);
		}

		public int GetInt32(int i)
		{
			return reader.GetInt32(i);
		}

		public decimal GetDecimal(int i)
		{
			return reader.GetDecimal(i);
		}

		public DateTime GetDateTime(int i)
		{
			return reader.GetDateTime(i);
		}

		public object GetValue(int i)
		{
			return reader.GetValue(i);
		}
	}
}
