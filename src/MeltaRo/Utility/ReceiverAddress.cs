/*
 * Stores and reads delivery addresses, each tied to a member by MemberID, in the ReceiverAddress
 * table. Every ReceiverAddressDB method opens its own OleDb connection and builds SQL by
 * concatenation. Results come back as open readers, a count, a filled ReceiverAddressDetails or a
 * new ID. Writes return a row count, with -1 for failure.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Record filled from one ReceiverAddress row; its fields stay at defaults when the ID is not
	/// found.
	/// </summary>
	public class ReceiverAddressDetails
	{
		public int ReceiverAddressID;
		public string ReceiverName;
		public string ReceiverAddress;
		public string ReceiverZip;
		public string ReceiverPhone;
		public string ReceiverMobile;
		public int MemberID;
	}

	public class ReceiverAddressDB
	{
		/// <summary>
		/// Both overloads return a reader opened with CloseConnection, so the caller must close it
		/// to release the connection; this one lists every member's addresses in ID order.
		/// </summary>
		public OleDbDataReader GetReceiverAddresss()
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT * FROM ReceiverAddress ORDER BY ReceiverAddressID",myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// Limits the list to one member's addresses, still in ascending ReceiverAddressID order.
		/// </summary>
		public OleDbDataReader GetReceiverAddresss(int memberID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT * FROM ReceiverAddress" +
						" WHERE MemberID = " + memberID + " ORDER BY ReceiverAddressID",myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
		/// <summary>
		/// COUNT(*) always returns one row, so the scalar parses; a member with no addresses gives
		/// 0.
		/// </summary>
		public int GetReceiverAddressCount(int memberID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT count(*) FROM ReceiverAddress" +
						" WHERE MemberID = " + memberID,myConnection);
			myConnection.Open();
			int result= int.Parse(myCommand.ExecuteScalar().ToString());
			myConnection.Close();
			return result;
		}

		/// <summary>
		/// Columns are read by their position in the SELECT list, so reordering that list shifts
		/// every Get call; GetString and GetInt32 expect non-NULL text and integer values.
		/// </summary>
		public ReceiverAddressDetails GetReceiverAddressDetails(int receiverAddressID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT ReceiverAddressID,ReceiverName,ReceiverAddress,ReceiverZip,ReceiverPhone,ReceiverMobile,MemberID" +
						" FROM ReceiverAddress WHERE	ReceiverAddressID = " + receiverAddressID,myConnection);
			myConnection.Open();
			OleDbDataReader result = myCommand.ExecuteReader();
			ReceiverAddressDetails receiverAddressDetails = new ReceiverAddressDetails();
			if ( result.HasRows )
			{
				result.Read();
				receiverAddressDetails.ReceiverAddressID = receiverAddressID;
				receiverAddressDetails.ReceiverName = result.GetString(1);
				receiverAddressDetails.ReceiverAddress = result.GetString(2);
				receiverAddressDetails.ReceiverZip = result.GetString(3);
				receiverAddressDetails.ReceiverPhone = result.GetString(4);
				receiverAddressDetails.ReceiverMobile = result.GetString(5);
				receiverAddressDetails.MemberID = result.GetInt32(6);
			}
			myConnection.Close();
			return receiverAddressDetails;
		}

		/// <summary>
		/// The new ID is Max(ReceiverAddressID) + 1 read on the same connection, or 1 on an empty
		/// table where the NULL maximum prints as an empty string. For example, a maximum of 12
		/// gives 13. Returns that ID, or -1 if the insert throws.
		/// </summary>
		public int AddReceiverAddress(string receiverName, string receiverAddress, string receiverZip, string receiverPhone, string receiverMobile, int memberID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			myConnection.Open();
			OleDbCommand myMaxCommand = new OleDbCommand("SELECT Max(ReceiverAddressID) + 1 FROM ReceiverAddress", myConnection);
			string resultMax = myMaxCommand.ExecuteScalar().ToString();
			int  intResult = int.Parse(resultMax==""?"1":resultMax);
			// Each text value has its single quotes doubled so it stays within its quoted SQL
			// literal.
			OleDbCommand myCommand = new OleDbCommand("INSERT INTO ReceiverAddress" + 
						" (ReceiverAddressID,ReceiverName,ReceiverAddress,ReceiverZip,ReceiverPhone,ReceiverMobile,MemberID)" +
						" VALUES (" +
              intResult + ",'" +
			receiverName.Replace("'","''")+ "','" +
			receiverAddress.Replace("'","''")+ "','" +
			receiverZip.Replace("'","''")+ "','" +
			receiverPhone.Replace("'","''")+ "','" +
			receiverMobile.Replace("'","''")+ "'," +
			memberID + ")",myConnection);
			try
			{
				myCommand.ExecuteNonQuery();
			}
			catch
			{
				intResult = -1;
			}
			finally
			{
				myConnection.Close ();
			}
			return intResult;
		}

		/// <summary>
		/// Overwrites every column including MemberID, so an address can be reassigned to another
		/// member; returns rows affected, 0 for an unknown ID, or -1 on error.
		/// </summary>
		public int UpdateReceiverAddress(int receiverAddressID, string receiverName, string receiverAddress, string receiverZip, string receiverPhone, string receiverMobile, int memberID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("UPDATE ReceiverAddress SET" +
						"	ReceiverName = '" + receiverName.Replace("'","''")+ "'," +
						"ReceiverAddress = '" +
						receiverAddress.Replace("'","''")+ "'," +
						"ReceiverZip = '" +
						receiverZip.Replace("'","''")+ "'," +
						"ReceiverPhone = '" +
						receiverPhone.Replace("'","''")+ "'," +
						"ReceiverMobile = '" +
						receiverMobile.Replace("'","''")+ "'," +
						"MemberID = " + memberID + 
						" WHERE ReceiverAddressID = " + receiverAddressID, myConnection);
			int result = 0;
			try
			{
				myConnection.Open();
				result = myCommand.ExecuteNonQuery();
			}
			catch
			{
				result = -1;
			}
			finally
			{
				myConnection.Close();
			}
			return result;
		}
		/// <summary>
		/// Returns the number of rows deleted, 0 if none matched, or -1 on error.
		/// </summary>
		public int DeleteReceiverAddress(int receiverAddressID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("DELETE FROM ReceiverAddress WHERE ReceiverAddressID = " + receiverAddressID, myConnection);
			int result = 0;
			try
			{
				myConnection.Open();
				result = myCommand.ExecuteNonQuery();
			}
			catch
			{
				result = -1;
			}
			finally
			{
				myConnection.Close();
			}
			return result;
		}
	}
}
