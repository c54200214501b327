/*
 * Reads and updates rows of the Admin table through OleDb, each call opening its own connection
 * from ConnectionString and closing it before it returns. Both public lookups share one private
 * query keyed by AdminID or MemberID. When no row matches, they return an AdminDetails with
 * MemberID 0, an empty Power and Flag 0 rather than null.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 管理员详细信息。Power 为以 "|" 分隔的权限名；Flag 为 3 时是超级管理员。
	/// </summary>
	public class AdminDetails
	{
		public int MemberID;
		public string Power = "";
		public int Flag;
	}

	/// <summary>
	/// AdminDB 的摘要说明。
	/// </summary>
	public class AdminDB
	{
		//取得指定管理员详细信息
		public AdminDetails GetAdminDetails(int adminID)
		{
			return GetAdminDetails("AdminID", adminID);
		}

		//取得会员的管理员信息，不是管理员的会员得到空权限
		public AdminDetails GetAdminDetailsFromMemberID(int memberID)
		{
			return GetAdminDetails("MemberID", memberID);
		}

		/// <summary>
		/// keyColumn is concatenated into the SQL, so it must stay one of the two fixed column
		/// names the public overloads pass; only id is bound as a parameter. Only the first
		/// matching row is read.
		/// </summary>
		private AdminDetails GetAdminDetails(string keyColumn, int id)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT MemberID,Power,Flag FROM Admin WHERE " + keyColumn + " = ?", conn);
			cmd.Parameters.AddWithValue("@ID", id);
			conn.Open();
			OleDbDataReader reader = cmd.ExecuteReader();

			AdminDetails details = new AdminDetails();
			if (reader.HasRows)
			{
				reader.Read();
				details.MemberID = reader.GetInt32(0);
				details.Power = reader.GetString(1);
				details.Flag = reader.GetInt32(2);
			}
			reader.Close();
			conn.Close();
			return details;
		}

		//更新管理员权限
		public int UpdateAdminPower(int adminID, string power)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("UPDATE Admin SET Power = ? WHERE AdminID = ?", conn);
			cmd.Parameters.AddWithValue("@Power", power);
			cmd.Parameters.AddWithValue("@AdminID", adminID);

			int result = 0;
			try
			{
				conn.Open();
				result = cmd.ExecuteNonQuery();
			}
			catch
			{
				result = -1;
			}
			finally
			{
				conn.Close();
			}
			return result;
		}
	}
}
