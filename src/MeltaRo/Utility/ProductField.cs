/*
 * Reads and writes rows of the ProductField table over OleDb. Each method opens its own connection
 * from ConnectionString.GetConnectionString() and builds its SQL by concatenation.
 * GetProductFieldDetails fills a ProductFieldDetails record from one row. The cho argument on two
 * lookups chooses a filter on the IsChoice column. Write methods return -1 instead of throwing,
 * and readers are returned with their connection still open.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Plain record for one ProductField row; a lookup that finds no row returns it with default
	/// values (0, null, false).
	/// </summary>
	public class ProductFieldDetails
	{
		public int ProductFieldID;
		public string FieldName;
		public string FieldValues;
		public bool AddToAdvSearch;
		public bool IsMultiple;
	}

	public class ProductFieldDB
	{
		/// <summary>
		/// cho 0 keeps rows whose IsChoice is not 1, cho 1 keeps rows with IsChoice 1, and any
		/// other value ignores IsChoice. COUNT(*) always yields one row, so the scalar can be
		/// parsed.
		/// </summary>
		public bool IsProductFieldExist(int pfID,int cho)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			string sql="";
			if(cho==0)
			{
				sql="SELECT COUNT(*) FROM ProductField WHERE IsChoice<>1 and ProductFieldID = " + pfID;
			}
			else if(cho==1)
			{
				sql="SELECT COUNT(*) FROM ProductField WHERE IsChoice=1 and ProductFieldID = " + pfID;
			}
			else
			{
				sql="SELECT COUNT(*) FROM ProductField WHERE ProductFieldID = " + pfID;
			}
			OleDbCommand myCommand = new OleDbCommand(sql,myConnection);
			myConnection.Open();
            int result=int.Parse(myCommand.ExecuteScalar().ToString());
			myConnection.Close();
			return (result > 0);
		}
		
		/// <summary>
		/// When no row matches, ExecuteScalar returns null and ToString throws; the empty catch
		/// swallows that, like any database error, so the caller gets an empty string.
		/// </summary>
		public string GetProductFieldName(int pfID)
		{
			string result = "";
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			string sql = "SELECT FieldName FROM ProductField WHERE ProductFieldID = " + pfID;
			OleDbCommand SelectCommand = new OleDbCommand(sql, conn);
			try { 
				conn.Open();
                result = SelectCommand.ExecuteScalar().ToString();
			}
			catch
			{}
			finally
			{
				conn.Close();
			}
			return result;
		}

		/// <summary>
		/// Same pattern as GetProductFieldName: a missing row, a NULL value (DBNull prints as
		/// empty) or a database error all yield an empty string.
		/// </summary>
		public string GetProductFieldValues(int pfID)
		{
			string result = "";
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			string sql = "SELECT FieldValues FROM ProductField WHERE ProductFieldID = " + pfID;
			OleDbCommand SelectCommand = new OleDbCommand(sql, conn);
			try
			{
				conn.Open();
                result = SelectCommand.ExecuteScalar().ToString();
			}
			catch
			{}
			finally
			{
				conn.Close();
			}
			return result;
		}
		/// <summary>
		/// The reader is opened with CloseConnection, so the connection stays open until the caller
		/// closes the reader.
		/// </summary>
		public OleDbDataReader GetProductFields()
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT * FROM ProductField ORDER BY ProductFieldID",myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// A nonzero categoryID limits the result to the field IDs listed in that category's
		/// CustomField; categoryID 0 returns every field with AddToAdvSearch 1, highest ID first.
		/// </summary>
		public OleDbDataReader GetProductFieldsForAdvSearch(int categoryID)
		{
			string sql="";
			if(categoryID!=0)
			{
				CategoryDB categoryDB=new CategoryDB();
				CategoryDetails categoryDetails=categoryDB.GetCategoryDetails(categoryID);
				string[] listpid=categoryDetails.CustomField.Split('|');
				string listpids="";
				for(int i=0;i<listpid.Length;i++)
				{
					int fieldID;
					// Entries that are not integers are skipped: "3| 5|x|" gives "3,5," because
					// trimming turns " 5" into 5, while "x" and the empty last entry are dropped.
					if(int.TryParse(listpid[i].Trim(), out fieldID))
					{
						listpids=listpids + fieldID.ToString() + ",";
					}
				}
				if(listpid.Length>0)
				{
					// Removes the trailing comma left by the loop, turning "3,5," into "3,5".
					if(listpids.EndsWith(","))
					{
						listpids=listpids.Remove(listpids.Length-1,1);
					}
					if(listpids!="")
					{
						sql="SELECT * FROM ProductField WHERE AddToAdvSearch = 1 and "
							+"  ProductFieldID in (" +listpids+ ")";
					}
					else
					{
						// When nothing parsed, IN (-1) keeps the statement valid SQL, since an
						// empty IN () list would not parse.
						sql="SELECT * FROM ProductField WHERE AddToAdvSearch = 1 and "
							+"  ProductFieldID in (-1)";
					}
				}
				else
				{
					sql="SELECT * FROM ProductField WHERE AddToAdvSearch = 1 order by ProductFieldID desc";
				}
			}
			else
			{
				sql="SELECT * FROM ProductField WHERE AddToAdvSearch = 1 order by ProductFieldID desc";
			}
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand(sql,myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// cho filters on IsChoice exactly as in IsProductFieldExist; columns are then read by
		/// their position in the SELECT list.
		/// </summary>
		public ProductFieldDetails GetProductFieldDetails(int productFieldID,int cho)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			string sql="";
			if(cho==0)
			{
				sql="SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple" +
					" FROM ProductField WHERE IsChoice<>1 and ProductFieldID = " + productFieldID;
			}
			else if(cho==1)
			{
				sql="SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple" +
					" FROM ProductField WHERE IsChoice=1 and ProductFieldID = " + productFieldID;
			}
			else
			{
				sql="SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple" +
					" FROM ProductField WHERE ProductFieldID = " + productFieldID;
			}
			OleDbCommand myCommand = new OleDbCommand(sql,myConnection);
			myConnection.Open();
			OleDbDataReader result = myCommand.ExecuteReader();
			ProductFieldDetails productFieldDetails = new ProductFieldDetails();
			if ( result.HasRows )
			{
				result.Read();
				// The ID is taken from the argument rather than column 0; the WHERE clause makes
				// the two equal.
				productFieldDetails.ProductFieldID = productFieldID;
				// GetString expects text in FieldName and FieldValues; each flag is true only when
				// its value prints as exactly "1".
				productFieldDetails.FieldName = result.GetString(1);
				productFieldDetails.FieldValues = result.GetString(2);
				productFieldDetails.AddToAdvSearch = (result.GetValue(3).ToString()=="1" ? true : false);
				productFieldDetails.IsMultiple = (result.GetValue(4).ToString()=="1" ? true : false);
			}
			myConnection.Close();
			return productFieldDetails;
		}

		/// <summary>
		/// Returns the new row's ID, or -1 if the insert throws.
		/// </summary>
		public int AddProductField(string fieldName, string fieldValues, bool addToAdvSearch, bool isMultiple,bool isChoice)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			myConnection.Open();
			OleDbCommand myMaxCommand = new OleDbCommand("SELECT Max(ProductFieldID) + 1 FROM ProductField", myConnection);
			string resultMax = myMaxCommand.ExecuteScalar().ToString();
			// On an empty table Max(...) + 1 is NULL, which prints as an empty string, so
			// numbering starts at 1; with a maximum of 7 the new row gets 8.
			int  intResult = int.Parse(resultMax==""?"1":resultMax);
			// Doubling single quotes keeps text such as O'Neil inside its SQL string literal as
			// O''Neil.
			OleDbCommand myCommand = new OleDbCommand("INSERT INTO ProductField" + 
						" (ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice)" +
						" VALUES (" +
              intResult + ",'" +
			fieldName.Replace("'","''")+ "','" +
			fieldValues.Replace("'","''")+ "'," +
			(addToAdvSearch ? "1" : "0") + "," +
			(isMultiple ? "1" : "0")
			+","+(isChoice ? "1" : "0")+ ")",myConnection);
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
		/// Overwrites every editable column of the row; returns the number of rows changed (0 when
		/// the ID does not exist) or -1 when opening or executing fails.
		/// </summary>
		public int UpdateProductField(int productFieldID, string fieldName, string fieldValues, bool addToAdvSearch, bool isMultiple,bool isChoice)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("UPDATE ProductField SET" +
						"	FieldName = '" + fieldName.Replace("'","''")+ "'," +
						"FieldValues = '" +
						fieldValues.Replace("'","''")+ "'," +
						"AddToAdvSearch = " + (addToAdvSearch ? "1" : "0") + "," +
						"IsMultiple = " + (isMultiple ? "1" : "0")
						+"," +"IsChoice = " + (isChoice ? "1" : "0")+
						"" +
						" WHERE ProductFieldID = " + productFieldID, myConnection);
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
		/// Returns the number of rows deleted, 0 for an unknown ID, or -1 on a database error.
		/// </summary>
		public int DeleteProductField(int productFieldID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("DELETE FROM ProductField WHERE ProductFieldID = " + productFieldID, myConnection);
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
