/*
 * Returns the member groups in ID order as an open reader. Closing the reader also closes its
 * connection, so the caller must close it.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
	/// <summary>
	/// MemberGroupDB 的摘要说明。
	/// </summary>
	public class MemberGroupDB
	{
		//获会员组列表：第 0 列为编号，第 1 列为名称
		public OleDbDataReader GetMemberGroups()
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT MemberGroupID,Name FROM MemberGroup ORDER BY MemberGroupID", conn);
			conn.Open();
			return cmd.ExecuteReader(CommandBehavior.CloseConnection);
		}
	}
}
