/*
 * Looks up and changes members in the Member table, with each method opening and closing its own
 * OleDb connection. The login check compares the name and an already-hashed password in SQL.
 * Searches return a DataSet joined with the group name. A missing member yields a MemberDetails
 * with MemberID 0 and a null Name.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 会员详细信息。Status：1 正常，0 禁用，-1 已删除。
	/// </summary>
	public class MemberDetails
	{
		public int MemberID;
		public string Name;
		public int Status;
	}

	/// <summary>
	/// MemberDB 的摘要说明。
	/// </summary>
	public class MemberDB
	{
		//取得会员名
		public string GetMemberNameByMemberID(int memberID)
		{
			// An unknown memberID gives null, because the details object is then left empty.
			return GetMemberDetails(memberID).Name;
		}

		//核对会员名和密码（MD5），返回会员编号，不符时返回 0
		public int GetMemberIDByLogin(string name, string password)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT MemberID FROM Member WHERE Name = ? AND Password = ?", conn);
			cmd.Parameters.AddWithValue("@Name", name);
			cmd.Parameters.AddWithValue("@Password", password);
			conn.Open();
			object memberID = cmd.ExecuteScalar();
			conn.Close();
			// ExecuteScalar gives null when no row matches, and that becomes 0. If several rows
			// match, the first ID returned is used. The caller must pass the hash, not the plain
			// password.
			return memberID == null ? 0 : int.Parse(memberID.ToString());
		}

		//搜索会员：按关键字在 searchField 列中查找，groupID 为 "0" 时不限会员组
		public DataSet GetMembers(string keyword, string searchField, string groupID)
		{
			// Only "Email" selects the Email column; any other searchField, including null,
			// searches Name. Only these two fixed names ever reach the concatenated SQL.
			string column = (searchField == "Email") ? "Email" : "Name";
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT Member.MemberID,Member.Name,Member.Email,Member.Status,MemberGroup.Name AS GroupName FROM Member LEFT JOIN MemberGroup ON Member.GroupID = MemberGroup.MemberGroupID WHERE Member." + column + " LIKE ? AND (? = 0 OR Member.GroupID = ?) ORDER BY Member.MemberID", conn);
			// The keyword is matched anywhere in the column, so an empty keyword matches every
			// row.
			cmd.Parameters.AddWithValue("@Keyword", "%" + keyword + "%");
			// The group ID is bound twice because OleDb placeholders are positional: the first
			// fills "? = 0" and the second "Member.GroupID = ?". A groupID of "0" therefore
			// matches every group. A non-numeric groupID makes int.Parse throw before any query
			// runs.
			cmd.Parameters.AddWithValue("@GroupID", int.Parse(groupID));
			cmd.Parameters.AddWithValue("@GroupID", int.Parse(groupID));
			// The LEFT JOIN keeps members whose group is missing, with a null GroupName. The
			// adapter opens and closes the connection itself during Fill.
			OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);
			DataSet ds = new DataSet();
			adapter.Fill(ds, "Members");
			conn.Close();
			return ds;
		}

		//取得会员详细信息
		public MemberDetails GetMemberDetails(int memberID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT MemberID,Name,Status FROM Member WHERE MemberID = ?", conn);
			cmd.Parameters.AddWithValue("@MemberID", memberID);
			conn.Open();
			OleDbDataReader reader = cmd.ExecuteReader();

			MemberDetails details = new MemberDetails();
			if (reader.HasRows)
			{
				reader.Read();
				details.MemberID = reader.GetInt32(0);
				details.Name = reader.GetString(1);
				details.Status = reader.GetInt32(2);
			}
			reader.Close();
			conn.Close();
			return details;
		}

		//更新会员状态
		public int UpdateMemberStatus(int memberID, int status)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("UPDATE Member SET Status = ? WHERE MemberID = ?", conn);
			cmd.Parameters.AddWithValue("@Status", status);
			cmd.Parameters.AddWithValue("@MemberID", memberID);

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
