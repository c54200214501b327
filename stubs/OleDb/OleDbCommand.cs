// Stand-in for System.Data.OleDb.OleDbCommand: runs the SQL, turned into SQLite's dialect, on SQLite.
using System;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbCommand
	{
		internal SqliteCommand Command;
		public OleDbParameterCollection Parameters;

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			Command = new SqliteCommand(SqlServerDialect.Translate(cmdText), connection.Connection);
			Parameters = new OleDbParameterCollection(Command.Parameters);
		}

		public int ExecuteNonQuery()
		{
			return Command.ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			return Command.ExecuteScalar();
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader(Command.ExecuteReader());
		}

		public OleDbDataReader ExecuteReader(CommandBehavior behavior)
		{
			return new OleDbDataReader(Command.ExecuteReader(behavior));
		}
	}

	/// <summary>
	/// OLE DB binds parameters by position, whatever their names: each is added without a name, so
	/// that SQLite binds it to the next "?".
	/// </summary>
	public class OleDbParameterCollection
	{
		private SqliteParameterCollection parameters;

		internal OleDbParameterCollection(SqliteParameterCollection parameters)
		{
			this.parameters = parameters;
		}

		public void AddWithValue(string parameterName, object value)
		{
			SqliteParameter parameter = new SqliteParameter();
			parameter.Value = value;
			parameters.Add(parameter);
		}
	}
}
