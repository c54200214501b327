/*
 * Reads and writes the Review table, which holds product reviews and, in rows with ProductID 0,
 * messages not tied to any product. Queries separate the two kinds by ProductID, and the listings
 * for display keep only Status 1 rows, newest first. Results arrive as open readers closed by the
 * caller, or as DataTables from a DataSet. Counts and scores fall back to 0 on any failure, and
 * inserts number rows from Max(ReviewID) + 1.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Record for one Review row; it stays at defaults, with AddTime at DateTime.MinValue, when the
	/// ID is not found.
	/// </summary>
	public class ReviewDetails
	{
		public int ReviewID;
		public int ProductID;
		public string UserName;
		public string Email;
		public bool HideEmail;
		public string Body;
		public string Reply;
		public DateTime AddTime;
		public string IP;
		public int MemberID;
		public int Status;
		public int Score;
	}

	public class ReviewDB
	{
		/// <summary>
		/// Every row, product review or not, in ID order; the caller closes the reader to release
		/// the connection.
		/// </summary>
		public OleDbDataReader GetReviews()
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT * FROM Review ORDER BY ReviewID",myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}

		/// <summary>
		/// Columns are read by position in the SELECT list; GetString, GetDateTime and GetInt32
		/// expect non-NULL values of those types, so an empty Reply must be stored as '' rather
		/// than NULL.
		/// </summary>
		public ReviewDetails GetReviewDetails(int reviewID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT ReviewID,ProductID,UserName,Email,HideEmail,Body,Reply,AddTime,IP,MemberID,Status,Score" +
						" FROM Review WHERE	ReviewID = " + reviewID,myConnection);
			myConnection.Open();
			OleDbDataReader result = myCommand.ExecuteReader();
			ReviewDetails reviewDetails = new ReviewDetails();
			if ( result.HasRows )
			{
				result.Read();
				reviewDetails.ReviewID = reviewID;
				reviewDetails.ProductID = result.GetInt32(1);
				reviewDetails.UserName = result.GetString(2);
				reviewDetails.Email = result.GetString(3);
				// HideEmail is true only when the stored value prints as exactly "1".
				reviewDetails.HideEmail = (result.GetValue(4).ToString()=="1" ? true : false);
				reviewDetails.Body = result.GetString(5);
				reviewDetails.Reply = result.GetString(6);
				reviewDetails.AddTime = result.GetDateTime(7);
				reviewDetails.IP = result.GetString(8);
				reviewDetails.MemberID = result.GetInt32(9);
				reviewDetails.Status = result.GetInt32(10);
				reviewDetails.Score = result.GetInt32(11);
			}
			myConnection.Close();
			return reviewDetails;
		}

		/// <summary>
		/// Returns the new ID, one more than the current maximum (1 on an empty table), or -1 if
		/// the insert throws.
		/// </summary>
		public int AddReview(int productID, string userName, string email, bool hideEmail, string body, string reply, DateTime addTime, string iP, int memberID, int status,int score)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			myConnection.Open();
			OleDbCommand myMaxCommand = new OleDbCommand("SELECT Max(ReviewID) + 1 FROM Review", myConnection);
			string resultMax = myMaxCommand.ExecuteScalar().ToString();
			int  intResult = int.Parse(resultMax==""?"1":resultMax);
			// AddTime enters through the single ? placeholder, so the provider receives the
			// DateTime as a typed value instead of concatenated text.
			OleDbCommand myCommand = new OleDbCommand("INSERT INTO Review" + 
						" (ReviewID,ProductID,UserName,Email,HideEmail,Body,Reply,AddTime,IP,MemberID,Status,Score)" +
						" VALUES (" +
              intResult + "," +
			productID + ",'" +
			userName.Replace("'","''")+ "','" +
			email.Replace("'","''")+ "'," +
			(hideEmail ? "1" : "0") + ",'" +
			body.Replace("'","''")+ "','" +
			reply.Replace("'","''")+ "',?,'" +
			iP.Replace("'","''")+ "'," +
			memberID + "," +
			status + "," +
			score + ")",myConnection);
			// OleDb binds parameters by position, not by name, so this value fills the only ? in
			// the statement; the name @AddTime is not matched against the SQL.
			myCommand.Parameters.AddWithValue("@AddTime", addTime);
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
		/// Changes body, reply and status together and leaves the other columns as stored; returns
		/// rows affected, or -1 on error.
		/// </summary>
		public int UpdateReview(int reviewID, string body, string reply, int status)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("UPDATE Review SET " +
						"Body = '" +
						body.Replace("'","''")+ "'," +
						"Reply = '" +
						reply.Replace("'","''")+ "'," +
						"Status = " + status + 
						" WHERE ReviewID = " + reviewID, myConnection);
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
		/// Changes only Status, leaving body and reply as they are.
		/// </summary>
		public int UpdateReview(int reviewID, int status)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("UPDATE Review SET " +
						"Status = " + status + 
						" WHERE ReviewID = " + reviewID, myConnection);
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
		/// Returns rows deleted, 0 for an unknown ID, or -1 on error.
		/// </summary>
		public int DeleteReview(int reviewID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("DELETE FROM Review WHERE ReviewID = " + reviewID, myConnection);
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
		/// Product reviews only; ORDER BY Reply puts rows with an empty reply before answered ones,
		/// and AddTime DESC orders newest first within each Reply value.
		/// </summary>
		public OleDbDataReader GetProductReviews()
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT * FROM Review where ProductID <> 0 ORDER BY Reply,AddTime DESC",myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
        /// <summary>
        /// Only Status 1 reviews with a nonzero Score, newest first; if opening or filling throws,
        /// the exception is swallowed, no "Reviews" table exists and null is returned.
        /// </summary>
        public System.Data.DataTable GetProductReviewsHasScore(int productID)
        {
            string queryStr = "SELECT * FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0 ORDER BY AddTime DESC";
            OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter adapter = new OleDbDataAdapter(queryStr, conn);
            DataSet ds = new DataSet();
            try
            {
                conn.Open();
                adapter.Fill(ds, "Reviews");
            }
            catch
            {
            }
            finally
            {
                conn.Close();
            }
            return ds.Tables["Reviews"];
        }
        /// <summary>
        /// Counts product reviews whose Reply is exactly ''; a NULL Reply does not satisfy = '' and
        /// is not counted. Any failure returns 0.
        /// </summary>
        public int GetProductReviewsNoReply()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM Review where ProductID <> 0 and Reply = ''",myConnection);
            int result = 0;
            try
            {
                myConnection.Open();
                object obj=myCommand.ExecuteScalar();
                result = int.Parse(obj.ToString());
            }
            catch
            {
                result = 0;
            }
            finally
            {
                myConnection.Close();
            }
            return result;
        }

        /// <summary>
        /// 前台留言
        /// </summary>
        public System.Data.DataTable GetFrontGuest()
        {
            // Messages are the rows with ProductID 0; only Status 1 ones are returned, newest
            // first, and a swallowed failure leaves the table absent so the result is null.
            string queryStr = "SELECT * FROM Review WHERE ProductID = 0 and Status=1 ORDER BY AddTime DESC";
            OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter adapter = new OleDbDataAdapter(queryStr, conn);
            DataSet ds = new DataSet();
            try
            {
                conn.Open();
                adapter.Fill(ds, "Articles");
            }
            catch
            {
            }
            finally
            {
                conn.Close();
            }
            return ds.Tables["Articles"];
        }
        /// <summary>
        /// 所有留言
        /// </summary>
        public System.Data.DataTable GetGuest()
        {
            // All statuses are included, with unanswered (empty Reply) messages listed first.
            string queryStr = "SELECT * FROM Review WHERE ProductID = 0 ORDER BY Reply,AddTime DESC";
            OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter adapter = new OleDbDataAdapter(queryStr, conn);
            DataSet ds = new DataSet();
            try
            {
                conn.Open();
                adapter.Fill(ds, "Articles");
            }
            catch
            {
            }
            finally
            {
                conn.Close();
            }
            return ds.Tables["Articles"];
        }
        /// <summary>
        /// 没回复留言数
        /// </summary>
        public int GetGuestNoReply()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            // Same counting rule as GetProductReviewsNoReply, applied to ProductID 0 rows.
            OleDbCommand myCommand = new OleDbCommand("SELECT Count(*) FROM Review WHERE ProductID = 0 and Reply = ''", myConnection);
            int result = 0;
            try
            {
                myConnection.Open();
                object obj = myCommand.ExecuteScalar();
                result = int.Parse(obj.ToString());
            }
            catch
            {
                result = 0;
            }
            finally
            {
                myConnection.Close();
            }
            return result;
        }

		/// <summary>
		/// At most the ten newest Status 1 reviews of one product.
		/// </summary>
		public OleDbDataReader GetTop10ProductReviews(int productID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT TOP 10 * FROM Review WHERE ProductID = " + productID + " and Status =1 ORDER BY AddTime DESC",myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
        
        public System.Data.DataTable GetProductReviews(int productID)
        {
            // Full list under the same filter as GetTop10ProductReviews, as a DataTable that is
            // null when the query fails.
            string queryStr = "SELECT * FROM Review WHERE ProductID = " + productID + " and Status =1 ORDER BY AddTime DESC";
            OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter adapter = new OleDbDataAdapter(queryStr, conn);
            DataSet ds = new DataSet();
            try
            {
                conn.Open();
                adapter.Fill(ds, "Reviews");
            }
            catch
            {
            }
            finally
            {
                conn.Close();
            }
            return ds.Tables["Reviews"];
        }
		/// <summary>
		/// Score 0 rows are left out of the total; scores 4 and 5 give 9. With no qualifying row
		/// SUM is NULL, which prints as empty, so int.Parse throws and the catch returns 0.
		/// </summary>
		public int GetProductReviewsScore(int productID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT sum(Score) FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0",myConnection);
			int result = 0;
			try
			{
				myConnection.Open();
				object obj=myCommand.ExecuteScalar();
				result = int.Parse(obj.ToString());
			}
			catch
			{
				result = 0;
			}
			finally
			{
				myConnection.Close();
			}
			return result;
		}
		/// <summary>
		/// Averages the same rows as GetProductReviewsScore, e.g. scores 4 and 4 give 4; when none
		/// qualify the NULL result ends in the catch and 0 is returned.
		/// </summary>
		public int GetAVGProductReviewsScore(int productID)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand myCommand = new OleDbCommand("SELECT avg(Score) FROM Review WHERE ProductID = " + productID + " and Status =1 and Score <> 0",myConnection);
			int result = 0;
			try
			{
				myConnection.Open();
				object obj=myCommand.ExecuteScalar();
				result = int.Parse(obj.ToString());
			}
			catch
			{
				result = 0;
			}
			finally
			{
				myConnection.Close();
			}
			return result;
		}

        /// <summary>
        /// Same rows and order as GetProductReviews(), as a table. Fill opens and closes a closed
        /// connection itself, Tables[0] is the "ProductReviews" table it creates, and errors
        /// propagate to the caller.
        /// </summary>
        public System.Data.DataTable GetProductReviewsTable()
        {
            OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM Review where ProductID <> 0 ORDER BY Reply,AddTime DESC", myConnection);
            DataSet ds = new DataSet();
            adapter.Fill(ds, "ProductReviews");
            myConnection.Close();
            return ds.Tables[0];
        }
		public OleDbDataReader GetDefaultReviews(int topNumber)
		{
			OleDbConnection myConnection = new OleDbConnection(ConnectionString.GetConnectionString());
			// topNumber is written straight into the TOP clause; product reviews and messages are
			// mixed, keeping Status 1 only.
			OleDbCommand myCommand = new OleDbCommand("SELECT TOP "+ topNumber + " * FROM Review WHERE Status =1 ORDER BY AddTime DESC",myConnection);
			myConnection.Open();
			return myCommand.ExecuteReader(CommandBehavior.CloseConnection);
		}
       
        /// <summary>
        /// 根据评论ReviewID得到productID
        /// </summary>
        public int GetProductIDByReviewID(int reviewID)
        {
            OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
            OleDbCommand cmd = new OleDbCommand("SELECT ProductID FROM Review where ReviewID=" + reviewID, conn);
            conn.Open();
            int result = 0;
            // No matching review makes ExecuteScalar return null and the result stays 0; otherwise
            // the query runs again and its value is parsed.
            if (cmd.ExecuteScalar() != null)
                result = Int32.Parse(cmd.ExecuteScalar().ToString());
            conn.Close();
            return result;
        }
     }
}
