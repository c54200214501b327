// Stand-in for System.Data.OleDb.OleDbConnection: the connection string opens a SQLite database.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : IDisposable
	{
		internal SqliteConnection Connection;

		public OleDbConnection(string connectionString)
		{
			Connection = new SqliteConnection(connectionString);
		}

		public void Open()
		{
			Connection.Open();
		}

		public void Close()
		{
			Connection.Close();
		}

		public void Dispose()
		{
			Connection.Dispose();
		}
	}
}
