/*
 * Manages the Currency table over OLE DB, opening a new connection for each call. IsDefault is
 * stored as 1 or 0. SetDefaultCurrency clears the flag on every row and then sets it on one row.
 * The default-currency lookups take the highest CurrencyID among the rows flagged 1, and return ""
 * when there is none.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 货币详细信息
	/// </summary>
	public class CurrencyDetails
	{
		/// <summary>
		/// GetCurrencyDetails fills these fields. They stay at their defaults when the ID is not
		/// found.
		/// </summary>
		public int CurrencyID;
		public string Name;
		public string Code;
		public string Sign;
		public decimal Rate;
		public Boolean IsDefault;
	}

	/// <summary>
	/// CurrencyDB 的摘要说明。
	/// </summary>
	public class CurrencyDB
	{
		//获得当前货币个数
		public int GetCurrentyNum()
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT COUNT(CurrencyID) FROM [Currency]", conn);
			conn.Open();
			// This has no try block, so a failure to open or query throws to the caller.
			int num = int.Parse(cmd.ExecuteScalar().ToString());
			conn.Close();

			return num;
		}

		//获货币列表
		public OleDbDataReader GetCurrencies()
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT * FROM [Currency] ORDER BY CurrencyID", conn);
			conn.Open();
			// Closing the returned reader also closes its connection.
			return cmd.ExecuteReader(CommandBehavior.CloseConnection);
		}

		//取得指定货币详细信息
		public CurrencyDetails GetCurrencyDetails(int currencyID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT CurrencyID,[Name],Code,Sign,Rate,IsDefault FROM [Currency] WHERE\tCurrencyID = " + currencyID, conn);
			conn.Open();
			OleDbDataReader reader = cmd.ExecuteReader();
			
			//构建货币详细信息类
			CurrencyDetails details = new CurrencyDetails();
			// When no row matches, the caller gets a CurrencyDetails with default fields rather
			// than null.
			if (reader.HasRows)
			{
				reader.Read();
				details.CurrencyID = currencyID;
				details.Name = reader.GetString(1);
				details.Code = reader.GetString(2);
				details.Sign = reader.GetString(3);
				details.Rate = reader.GetDecimal(4);
				// True only when the column value's text is exactly "1".
				details.IsDefault = reader.GetValue(5).ToString()=="1" ? true : false;
			}
			conn.Close();

			return details;
		}

		//添加货币
		public int AddCurrency(string name, string code, string sign, decimal rate, Boolean isDefault)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			OleDbCommand cmd = new OleDbCommand("SELECT Max(CurrencyID) + 1 FROM [Currency]", conn);
			//取得货币表中最大的ID并顺序增加1
			string max = cmd.ExecuteScalar().ToString();
			// An empty table gives Max NULL, which becomes "", so the first ID is 1.
			int currencyID = int.Parse(max == "" ? "1" : max);


			// Rate is the only bound parameter, and the text values have single quotes doubled.
			// Inserting with isDefault true does not clear the flag on other rows;
			// SetDefaultCurrency does that.
			OleDbCommand cmdInsert = new OleDbCommand("INSERT INTO [Currency] (CurrencyID,[Name],Code,Sign,Rate,IsDefault) VALUES (" + currencyID + ",'" + name.Replace("'","''") + "','" + code.Replace("'","''") + "','" + sign.Replace("'","''") + "',?," + (isDefault?"1":"0") + ")", conn);
			cmdInsert.Parameters.AddWithValue("@Rate", rate);
			try
			{
				cmdInsert.ExecuteNonQuery();
			}
			catch
			{
				currencyID = -1;
			}
			finally
			{
				conn.Close();
			}

			return currencyID;
		}

		//更新货币
		public int UpdateCurrency(int currencyID, string name, string code, string sign, decimal rate, bool isDefault)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Rate is bound positionally. The method returns 0 when the ID is not found and -1 on
			// error.
			OleDbCommand cmd = new OleDbCommand("UPDATE [Currency] SET\t[Name] = '" + name.Replace("'","''") + "',Code = '" + code.Replace("'","''") + "',Sign = '" + sign.Replace("'","''") + "',Rate = ?,IsDefault = " + (isDefault?"1":"0") + " WHERE CurrencyID = " + currencyID, conn);
			cmd.Parameters.AddWithValue("@Rate", rate);
			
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

		//删除货币
		public int DeleteCurrency(int currencyID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("DELETE FROM [Currency] WHERE CurrencyID = " + currencyID, conn);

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

		//设置缺省的货币
		public void SetDefaultCurrency(int currencyID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// The flag is cleared on all rows before it is set on one. If currencyID does not
			// exist, no row is left as default. Exceptions are not caught.
			OleDbCommand cmdSet = new OleDbCommand("UPDATE [Currency] SET IsDefault = 0", conn);
			OleDbCommand cmdUpdate = new OleDbCommand("UPDATE [Currency] SET IsDefault = 1 WHERE CurrencyID = " + currencyID, conn);

			conn.Open();
			cmdSet.ExecuteNonQuery();
			cmdUpdate.ExecuteNonQuery();
			conn.Close();
		}
		
     
		//取得缺省货币的符号
		public string GetDefaultCurrencySign()
		{
			// A missing default makes obj null, and the resulting exception is caught, so the
			// method returns "".
			string sqlSearch = "SELECT TOP 1 Sign FROM [Currency] where IsDefault = 1 ORDER BY CurrencyID DESC";
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand(sqlSearch, conn);

			string temp = "";
			try
			{
				conn.Open();
				object obj = cmd.ExecuteScalar();
				temp = obj.ToString();
			}
			catch
			{
				temp = "";
			}
			finally
			{
				conn.Close();
			}
			return temp;
		}
		//取得缺省货币的编号
		public string GetDefaultCurrencyCurrencyID()
		{
			// Returns the ID as text, or "" when no currency is flagged as default.
			string sqlSearch = "SELECT TOP 1 CurrencyID FROM [Currency] where IsDefault = 1 ORDER BY CurrencyID DESC";
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand(sqlSearch, conn);

			string temp = "";
			try
			{
				conn.Open();
				object obj = cmd.ExecuteScalar();
				temp = obj.ToString();
			}
			catch
			{
				temp = "";
			}
			finally
			{
				conn.Close();
			}
			return temp;
		}

		//根据货币Code取得货币编号
		public int GetCurrencyIDByCode(string code)
		{
			// Returns -1 when the code matches no row or the query fails.
			string sqlSearch = "SELECT CurrencyID FROM [Currency] where Code = ?";
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand(sqlSearch, conn);
			cmd.Parameters.AddWithValue("@Code", code ?? "");
			int temp = 0;
			try
			{
				conn.Open();
				object obj = cmd.ExecuteScalar();
				temp = int.Parse(obj.ToString());
			}
			catch
			{
				temp = -1;
			}
			finally
			{
				conn.Close();
			}
			return temp;
		}



	}
}
