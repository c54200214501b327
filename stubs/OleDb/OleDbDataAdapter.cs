// Stand-in for System.Data.OleDb.OleDbDataAdapter: fills DataSets from a SQLite query.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbDataAdapter
	{
		private SqliteDataAdapter adapter;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			// The query text is rewritten into SQLite's dialect, unlike the real adapter.
			adapter = new SqliteDataAdapter(new OleDbCommand(selectCommandText, selectConnection).Command);
		}

		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			adapter = new SqliteDataAdapter(selectCommand.Command);
		}

		public int Fill(DataSet dataSet)
		{
			return adapter.Fill(dataSet);
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return adapter.Fill(dataSet, srcTable);
		}
	}
}
