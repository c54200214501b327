/*
 * Reads and writes coupon data over OLE DB, using the Coupon, CouponMember and Member tables.
 * Every method opens its own connection from ConnectionString.GetConnectionString() and runs one
 * or a few SQL statements. Methods that return an OleDbDataReader leave the connection open until
 * the caller closes the reader. New CouponID and CouponMemberID values are found as Max + 1 just
 * before each insert. Most write methods return the affected row count, or -1 when any exception
 * is caught. CouponDetails carries one Coupon row as filled by GetCouponDetails.
 */
using System;
using System.Data;
using System.Data.OleDb;
using MeltaRo.WebUI;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 优惠券详细信息
	/// </summary>
	public class CouponDetails
	{
		/// <summary>
		/// GetCouponDetails fills these fields. When no row matches, every field keeps its default:
		/// 0, null or DateTime.MinValue.
		/// </summary>
		public int CouponID;
		public string Account;
		public string Name;
		public DateTime ExpireDate;
		public string Price;
		/// <summary>
		/// UpdateCouponStatus sets this to -1, and GetCouponCount counts the rows where it is 0.
		/// </summary>
		public int Status;
		/// <summary>
		/// GetDHCoupon lists only coupons whose MemberID is 0.
		/// </summary>
		public int MemberID;
		public decimal LowestConsumption;
		public string ThumbnailImg;//缩略图
		public string GiftPic;//赠送图片
		public int Score;//使用优惠券所需要消耗的积分
		public string Memberdiscount;//会员等级所能予的面值或折扣
		/// <summary>
		/// GetDHCoupon uses this value as its filter.
		/// </summary>
		public int Type;
		public string Reviews;//评价信息
		public string Remake;//优惠券会员说明
		public int CouponType;//优惠券类型0：已经兑换的 1允许兑换的
		/// <summary>
		/// This and the next two dates stay at DateTime.MinValue when the database value cannot be
		/// read as a date.
		/// </summary>
		public DateTime Exchangetime;//兑换时间
		public DateTime ExchangeExpireDate;//兑此过期时间
		public DateTime Usetime;//使用时间
		/// <summary>
		/// The member-list AddCoupon sets both counts to the number of matched member names, and
		/// ActiveCoupon adds 1 to ReadyExchangeCount on each exchange.
		/// </summary>
		public int CouponCount;//当前余下数量
		public int ReadyExchangeCount;//当前兑换人数
	}
	

	/// <summary>
	/// CouponDB 的摘要说明。
	/// </summary>
	public class CouponDB
	{
		public CouponDB()
		{
		}

		//获优惠券
		public OleDbDataReader GetCoupons()
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT * FROM Coupon ORDER BY CouponID", conn);
			conn.Open();
			// CloseConnection ties the connection to the reader, so the caller must close the
			// reader to release it.
			return cmd.ExecuteReader(CommandBehavior.CloseConnection);
		}

		//获优惠券
		public OleDbDataReader GetCoupons(int memberID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Returns the member's unused and unexpired holdings, newest first. The ExpireDate
			// check compares against today's date, formatted by SQL Server's CONVERT with style
			// 112. A null Usetime marks a holding as unused.
			OleDbCommand cmd = new OleDbCommand("SELECT CouponMemberID,Name,Account,Type,Price,LowestConsumption,CouponMember.Exchangetime,ExpireDate,CouponMember.Usetime FROM CouponMember,Coupon WHERE CouponMember.MemberID = " + memberID + " and CouponMember.CouponID = Coupon.CouponID and Coupon.[ExpireDate] >= CONVERT(varchar(100), GETDATE(), 112) and CouponMember.Usetime is null ORDER BY CouponMemberID DESC", conn);
			conn.Open();
			//将连接池打开后的连接交给OleDbDataReader
			return cmd.ExecuteReader(CommandBehavior.CloseConnection);
		}
		//获优惠券（不限制过期时间）
		public OleDbDataReader GetCouponsByMeberID(int memberID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			// Uses the same join and columns as GetCoupons(memberID), but without the expiry or
			// Usetime filters, so used and expired holdings are included.
			OleDbCommand cmd = new OleDbCommand("SELECT CouponMemberID,Name,Account,Type,Price,LowestConsumption,CouponMember.Exchangetime,ExpireDate,CouponMember.Usetime FROM CouponMember,Coupon WHERE CouponMember.MemberID = " + memberID + " and CouponMember.CouponID = Coupon.CouponID ORDER BY CouponMemberID DESC", conn);

			return cmd.ExecuteReader(CommandBehavior.CloseConnection);
		}
		//是否存在
		public bool IsExist(string account)
		{
			bool flag = true;
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT CouponID FROM Coupon WHERE Account = ?",conn);
			cmd.Parameters.AddWithValue("@Account", account.Trim());
			conn.Open();
			// ExecuteScalar returns null when no row matches the trimmed account, so the result is
			// false only in that case.
			if (cmd.ExecuteScalar() == null)
				flag = false;
			else
				flag = true;
			conn.Close();
			return flag;
		}

		//得到优惠券细信息
		public CouponDetails GetCouponDetails(int couponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// The column order here sets the ordinals 0 to 20 that the reads below depend on.
			OleDbCommand cmd = new OleDbCommand("SELECT CouponID,Name,Account,Price,LowestConsumption,ExpireDate,Status,MemberID,ThumbnailImg,GiftPic,score,Memberdiscount,Type,Reviews,Remake,CouponType,Exchangetime,ExchangeExpireDate,Usetime,CouponCount,ReadyExchangeCount FROM Coupon WHERE	CouponID = " + couponID, conn);
			conn.Open();
			OleDbDataReader reader = cmd.ExecuteReader();
			
			// 构建优惠券详细信息类
			CouponDetails details = new CouponDetails();
			// When no row matches, the caller gets a CouponDetails with all fields at their
			// defaults rather than null.
			if (reader.HasRows)
			{
				reader.Read();
				details.CouponID = couponID;
				details.Name = reader.GetString(1);
				details.Account = reader.GetString(2);
				details.Price = reader.GetString(3);
				details.LowestConsumption=reader.GetDecimal(4);
				details.ExpireDate = reader.GetDateTime(5);
				details.Status = reader.GetInt32(6);
				details.MemberID = reader.GetInt32(7);
				details.ThumbnailImg = reader.GetString(8);
				details.GiftPic = reader.GetString(9);
				details.Score = reader.GetInt32(10);
				details.Memberdiscount = reader.GetString(11);
				details.Type = reader.GetInt32(12);
				// GetString throws on a database null, so Reviews and Remake fall back to "" when
				// either is null.
				try{
					details.Reviews = reader.GetString(13);
				}catch{details.Reviews = "";}
				try{
					details.Remake =reader.GetString(14);
				}catch{details.Remake = "";}
				details.CouponType=reader.GetInt32(15);
				// A null date throws here and is swallowed, which leaves the field at
				// DateTime.MinValue.
				try{
					details.Exchangetime=reader.GetDateTime(16);
				}catch{}
				try{
					details.ExchangeExpireDate=reader.GetDateTime(17);
				}catch{}
				try{
					details.Usetime = reader.GetDateTime(18);
				}catch{}
				// These counts have no guard, so a null in either column throws out of the method.
				details.CouponCount = reader.GetInt32(19);
				details.ReadyExchangeCount = reader.GetInt32(20);
			}
			conn.Close();
			return details;
		}

		//添加优惠券
		public int AddCoupon(string name, string account, string price, decimal lowestConsumption, DateTime expireDate, int status, int memberID ,string thumbnailImg,string giftPic,int score,string memberdiscount,int type,string remake, int couponType, DateTime exchangeExpireDate, int couponCount, int readyExchangeCount)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			// On an empty table Max returns NULL. ExecuteScalar then yields DBNull, whose ToString
			// is "", so the first ID becomes 1. For example, a maximum of 41 gives 42.
			OleDbCommand cmd = new OleDbCommand("SELECT Max(CouponID) + 1 FROM Coupon", conn);
			string max = cmd.ExecuteScalar().ToString();
			int couponID = int.Parse(max == "" ? "1" : max);

			// OLE DB binds the ? markers by position, not by name. The values must therefore be
			// added in this order: Name, Account, Price, LowestConsumption, ExpireDate, Remake,
			// ExchangeExpireDate. The other values are built into the SQL text, with single quotes
			// doubled in the string values.
			OleDbCommand cmdInsert = new OleDbCommand("INSERT INTO Coupon (CouponID,Name,Account,Price,LowestConsumption,ExpireDate,Status,MemberID,ThumbnailImg,GiftPic,score,Memberdiscount,Type,Remake,CouponType,ExchangeExpireDate,CouponCount,ReadyExchangeCount) VALUES (" + couponID + ",?,?,?,?,?," + status + "," + memberID + ",'" +thumbnailImg.Replace("'","''")+ "','" +giftPic.Replace("'","''")+ "'," + score + ",'" + memberdiscount.Replace("'","''") + "'," + type + ",?," + couponType +",?," + couponCount + "," + readyExchangeCount + ")", conn);
			cmdInsert.Parameters.AddWithValue("@Name", name ?? "");
			cmdInsert.Parameters.AddWithValue("@Account", account ?? "");
			cmdInsert.Parameters.AddWithValue("@Price", price ?? "");
			cmdInsert.Parameters.AddWithValue("@LowestConsumption", lowestConsumption);
			cmdInsert.Parameters.AddWithValue("@ExpireDate", expireDate);
			cmdInsert.Parameters.AddWithValue("@Remake", remake ?? "");
			cmdInsert.Parameters.AddWithValue("@ExchangeExpireDate", exchangeExpireDate);
			// If the insert fails, the method returns -1 instead of the computed ID. The finally
			// block still closes the connection.
			try{
				cmdInsert.ExecuteNonQuery();
			}
			catch
			{
				couponID = -1;
			}
			finally
			{
				conn.Close();
			}

			return couponID;
		}
		/// <summary>
		/// 重载AddCoupon
		/// </summary>
		public int AddCoupon(string name, string account, string price, decimal lowestConsumption, DateTime expireDate, int status, int memberID ,string thumbnailImg,string giftPic,string memberdiscount,int type,string remake, int couponType, string memberNames, ref int addSum, ref string wrong)
		{
			// This overload issues one coupon to a comma-separated list of member names. It counts
			// the names found into addSum and appends the names not found to wrong. It then
			// inserts the coupon with both counts equal to addSum and adds one CouponMember row
			// for each matching member. Because addSum and wrong are ref parameters, they add onto
			// the caller's starting values.
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			string names = "";
			OleDbCommand cmdNames = new OleDbCommand("select Name from Member",conn);
			OleDbDataReader reader = cmdNames.ExecuteReader(); 
			while(reader.Read()) 
			{ 
				// Builds a single comma-joined string of every member name, with a trailing comma.
				names = names + reader.GetString(0)+","; 
			} 
			reader.Close(); 
			string[] memberNameList = memberNames.Split(',');
			for(int i=0;i<memberNameList.Length;i++)
			{
				// A name counts as found when LeeAddSign of that name appears inside LeeAddSign of
				// the joined list. For example, with "a,b" given and only a in Member, addSum
				// rises by 1 and wrong gains "b,".
				if(WebUtils.LeeAddSign(names).IndexOf(WebUtils.LeeAddSign(memberNameList[i]))>=0)
				{
					addSum=addSum+1;
				}
				else
				{
					wrong=wrong+memberNameList[i]+",";
				}
			}
			OleDbCommand cmd = new OleDbCommand("SELECT Max(CouponID) + 1 FROM Coupon", conn);
			string max = cmd.ExecuteScalar().ToString();
			int couponID = int.Parse(max == "" ? "1" : max);

			// CouponCount and ReadyExchangeCount are both set to addSum. Remake is the sixth
			// positional parameter.
			OleDbCommand cmdInsert = new OleDbCommand("INSERT INTO Coupon (CouponID,Name,Account,Price,LowestConsumption,ExpireDate,Status,MemberID,ThumbnailImg,GiftPic,Memberdiscount,Type,Remake,CouponType,CouponCount,ReadyExchangeCount) VALUES (" + couponID + ",?,?,?,?,?," + status + "," + memberID + ",'" +thumbnailImg.Replace("'","''")+ "','" +giftPic.Replace("'","''")+ "','" +memberdiscount.Replace("'","''")+ "'," + type + ",?," + couponType +","+addSum+","+ addSum +")", conn);
			cmdInsert.Parameters.AddWithValue("@Name", name ?? "");
			cmdInsert.Parameters.AddWithValue("@Account", account ?? "");
			cmdInsert.Parameters.AddWithValue("@Price", price ?? "");
			cmdInsert.Parameters.AddWithValue("@LowestConsumption", lowestConsumption);
			cmdInsert.Parameters.AddWithValue("@ExpireDate", expireDate);
			cmdInsert.Parameters.AddWithValue("@Remake", remake ?? "");
			try{
				cmdInsert.ExecuteNonQuery();
				// Builds one ? for each name given. For example, three names give "?,?,?".
				string placeholders = "";
				for(int i=0;i<memberNameList.Length;i++)
				{
					placeholders = placeholders + (i == 0 ? "" : ",") + "?";
				}
				// IN matches names exactly, so a name repeated in the list still returns its
				// MemberID only once.
				OleDbCommand cmdselectMemberID = new OleDbCommand("select MemberID from Member where Name in (" + placeholders + ")",conn);
				for(int i=0;i<memberNameList.Length;i++)
				{
					cmdselectMemberID.Parameters.AddWithValue("@Name" + i, memberNameList[i]);
				}
				OleDbDataReader readerMemberID = cmdselectMemberID.ExecuteReader(); 
				// Each holding is inserted on a second connection, because conn is still busy with
				// the open readerMemberID.
				while(readerMemberID.Read())
				{
					OleDbConnection connMember = new OleDbConnection(ConnectionString.GetConnectionString());
					try
					{
						connMember.Open();
						OleDbCommand cmdMaxID = new OleDbCommand("SELECT Max(CouponMemberID) + 1 FROM CouponMember", connMember);
						// Computes the next CouponMemberID separately for each member, as Max + 1
						// at that moment.
						string maxID = cmdMaxID.ExecuteScalar().ToString();
						int couponMemberID = int.Parse(maxID == "" ? "1" : maxID);
						OleDbCommand cmdInsertCouponMember = new OleDbCommand("INSERT INTO CouponMember (CouponMemberID,CouponID,MemberID,Exchangetime) VALUES (" + couponMemberID + "," + couponID + "," + readerMemberID.GetInt32(0) + ",?)", connMember);
						cmdInsertCouponMember.Parameters.AddWithValue("@Exchangetime", DateTime.Now);
						cmdInsertCouponMember.ExecuteNonQuery();
					}
					finally
					{
						connMember.Close();
					}
				}
				
			}
			catch
			{
				// No transaction wraps these steps. A failure returns -1, but the coupon row and
				// any CouponMember rows already written stay in the database.
				couponID = -1;
			}
			finally
			{
				conn.Close();
			}

			return couponID;
		}
	
		//更新优惠券
		public int UpdateCoupon(int couponID, string account, string password, string name, DateTime expireDate, string price, int status, int memberID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Account, Password and Name are written as N'' Unicode literals with quotes doubled.
			// ExpireDate and Price are bound positionally, in that order. The method returns 0
			// when the ID is not found and -1 on error.
			OleDbCommand cmd = new OleDbCommand("UPDATE Coupon SET Account = N'" + account.Replace("'","''") + "',Password = N'" + password.Replace("'","''") + "',Name = N'" + name.Replace("'","''") + "',ExpireDate = ?,Price = ?,Status = " + status + ",MemberID = " + memberID + " WHERE CouponID = " + couponID, conn);
			cmd.Parameters.AddWithValue("@ExpireDate", expireDate);
			cmd.Parameters.AddWithValue("@Price", price ?? "");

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

		//更新优惠券使用状态
		public int UpdateCouponStatus(int couponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Marks the coupon with Status -1, which takes it out of the Status = 0 count that
			// GetCouponCount returns.
			OleDbCommand cmd = new OleDbCommand("UPDATE Coupon SET Status = -1 WHERE CouponID = " + couponID, conn);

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

	
		//会员删除优惠券
		public int DeleteCoupon(int couponMemberID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Removes only one member's holding. The Coupon row itself stays.
			OleDbCommand cmd = new OleDbCommand("DELETE FROM CouponMember WHERE CouponMemberID = " + couponMemberID, conn);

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
		
		//系统管理员删除优惠券
		public int AdminDeleteCoupon(int couponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Deletes only the Coupon row. This statement leaves any CouponMember rows for the
			// coupon untouched.
			OleDbCommand cmd = new OleDbCommand("DELETE FROM Coupon WHERE CouponID = " + couponID, conn);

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
		//兑换优惠券
		public int ActiveCoupon(int memberID, int couponID, DateTime exchangetime)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
		
			conn.Open();
			
			int result = 0;
			try
			{
				// The counter is raised first. The result is then overwritten by the insert's row
				// count, so it is 1 when both steps succeed. If the insert fails, the method
				// returns -1, but the increment stays.
				OleDbCommand cmdUpdateCouponCount = new OleDbCommand("UPDATE Coupon SET ReadyExchangeCount = ReadyExchangeCount + 1 WHERE CouponID = " + couponID, conn);
				result = cmdUpdateCouponCount.ExecuteNonQuery();
				OleDbCommand cmdMaxID = new OleDbCommand("SELECT Max(CouponMemberID) + 1 FROM CouponMember", conn); //兑换优惠券
				string max = cmdMaxID.ExecuteScalar().ToString();
				int couponMemberID = int.Parse(max == "" ? "1" : max); //取得CouponMember表中最大的ID并顺序增加1
				OleDbCommand cmdInsert = new OleDbCommand("INSERT INTO CouponMember (CouponMemberID,CouponID,MemberID,Exchangetime) VALUES (" + couponMemberID + "," + couponID + "," + memberID + ",?)", conn);
				cmdInsert.Parameters.AddWithValue("@Exchangetime", exchangetime);
				result = cmdInsert.ExecuteNonQuery();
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

		/// <summary>
		/// Returns 0 when the row is missing or the score is null. A missing row gives null from
		/// ExecuteScalar and a null score gives "" for int.Parse, and both exceptions are caught.
		/// </summary>
		public int SelectCouponscore(int couponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			int result = 0;
			try
			{
				OleDbCommand cmdSelectscore = new OleDbCommand("SELECT score from Coupon WHERE CouponID = " + couponID, conn);
				result = int.Parse(cmdSelectscore.ExecuteScalar().ToString());
			}
			catch
			{
				result =  0;
			}
			finally
			{
				conn.Close();
			}

			return result;

		}
		public string SelectCouponPrice(int couponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmdSelectPrice = new OleDbCommand("SELECT Price from Coupon WHERE CouponID = " + couponID, conn);
			conn.Open();
			string result = "";
			// Runs the query a second time to read the value. It returns a single space when no
			// row matches, and "" when Price is null, because DBNull's ToString is "".
			if(cmdSelectPrice.ExecuteScalar() != null)
				result = cmdSelectPrice.ExecuteScalar().ToString();
			else
				result = " ";
			conn.Close();

			return result;
		}
		public string SelectCouponConditions(int couponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Follows the same rule as SelectCouponPrice: a space when no row matches, "" for a
			// null Conditions value.
			OleDbCommand cmdSelectConditions = new OleDbCommand("SELECT Conditions from Coupon WHERE CouponID = " + couponID, conn);
			conn.Open();
			string result = "";
			if(cmdSelectConditions.ExecuteScalar() != null)
				result = cmdSelectConditions.ExecuteScalar().ToString();
			else
				result = " ";
			conn.Close();

			return result;
		}
		public string SelectCouponAccount(int couponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Follows the same rule as SelectCouponPrice: a space when no row matches, "" for a
			// null Account.
			OleDbCommand cmdSelectAccount = new OleDbCommand("SELECT Account from Coupon WHERE CouponID = " + couponID, conn);
			conn.Open();
			string result = "";
			if(cmdSelectAccount.ExecuteScalar() != null)
				result = cmdSelectAccount.ExecuteScalar().ToString();
			else
				result = " ";
			conn.Close();

			return result;
		}
	
		//得到优惠券DataSet
		public DataSet GetDHCoupon(int type)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Lists the coupons that can still be exchanged: those held by no member, of the given
			// Type, with CouponType 1 and not yet expired. The result goes into the DataSet table
			// named "Coupons".
			OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM Coupon where MemberID=0 and Type=" + type + " and CouponType=1 and [ExpireDate] >= CONVERT(varchar(100), GETDATE(), 112) ORDER BY CouponID", conn);
			DataSet ds = new DataSet();
			conn.Open();
			adapter.Fill(ds, "Coupons");
			conn.Close();
			return ds;
		}
		//得到优惠券DataSet
		public DataSet GetCouponss(string keys)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// keys is placed between the table name and ORDER BY, so the caller passes a whole
			// WHERE clause, or "" to get all coupons. Fill opens and closes the connection itself.
			OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM Coupon " + keys + " ORDER BY CouponID DESC",conn);
			DataSet ds = new DataSet();
			adapter.Fill(ds);
			return ds;
		}
		/// <summary>
		/// 查询“待审核”记录数
		/// </summary>
		public int GetCouponCount()
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Counts the coupons with Status 0. The method returns -1 if the query or the parse
			// fails.
			OleDbCommand cmd = new OleDbCommand("SELECT Count(*) FROM Coupon WHERE Status=0", conn);
			int count=0;
			try 
			{
				conn.Open();
				count = int.Parse(cmd.ExecuteScalar().ToString());
			}
			catch
			{
				count = -1;
			}
			finally
			{
				conn.Close();
			}
			return count;

		}
		//////////////////修改优惠券的评价Reviews字段
		public int UpCouponReviews(int CouponID,string reviews)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			int result = 0;
			try
			{
				// Reviews is the only positional parameter. A null value is stored as "".
				OleDbCommand cmdUpdateCouponReviews = new OleDbCommand("UPDATE Coupon SET Reviews = ? WHERE CouponID = " + CouponID, conn);
				cmdUpdateCouponReviews.Parameters.AddWithValue("@Reviews", reviews ?? "");
				result = cmdUpdateCouponReviews.ExecuteNonQuery();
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

		//////////////////修改优惠券的使用时间Usetime字段
		public int UpdateUsetime(int CouponID, DateTime usetime, int memberID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			int result = 0;
			try
			{
				// Updates every holding this member has of the coupon, so repeated holdings all
				// receive the same Usetime. Once set, GetCoupons(memberID) no longer lists them.
				OleDbCommand cmdUpdateUsetime = new OleDbCommand("UPDATE CouponMember SET Usetime = ? WHERE CouponID = " + CouponID + " And MemberID = "+memberID+"", conn);
				cmdUpdateUsetime.Parameters.AddWithValue("@Usetime", usetime);
				result = cmdUpdateUsetime.ExecuteNonQuery();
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
		//////////////////修改优惠券的使用时间Usetime字段(赠送的优惠券)
		public int UpdateUsetime(int CouponID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			int result = 0;
			try
			{
				// Clears Usetime on the Coupon row itself, not on CouponMember.
				OleDbCommand cmdUpdateUsetime = new OleDbCommand("UPDATE Coupon SET Usetime=null WHERE CouponID = " + CouponID, conn);
				result = cmdUpdateUsetime.ExecuteNonQuery();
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
		/// <summary>
		/// 得到会员优惠券某些特定信息字段值
		/// </summary>
		/// <param name="couponMemberID">会员优惠券id</param>
		/// <param name="args">参数字段</param>
		/// <returns></returns>
		public string GetCouponMemberValues(int couponMemberID, string args)
		{
			string strTemp="";
			OleDbConnection Conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// args becomes the SELECT column list. The first column of the first row comes back as
			// text, or "" when no row matches, because the resulting exception is caught.
			OleDbCommand Cmd = new OleDbCommand("SELECT " + args + " FROM CouponMember where CouponMemberID = " + couponMemberID, Conn);
			Conn.Open();
			try
			{
				strTemp = Cmd.ExecuteScalar().ToString();
			}
			catch{}   
			Conn.Close();
			Conn.Dispose();
			return strTemp;
		}
		//判断优惠券的状态
		//说明：判断某会员是否已经存在此优惠券
		//如果存在则：返回true，否则：返回假
		public bool ExistCoupon(int memberID, int couponID)
		{
			bool existCoupon = false;
			OleDbConnection Conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Returns true only when at least one holding exists. It returns false if the query
			// fails.
			OleDbCommand Cmd = new OleDbCommand("SELECT count(*) FROM CouponMember where MemberID = " + memberID + " And CouponID = " + couponID, Conn);
			Conn.Open();
			try
			{
				if(Convert.ToInt32(Cmd.ExecuteScalar())>0)
					existCoupon=true;
			}
			catch
			{
			}   
			Conn.Close();
			Conn.Dispose();
			return existCoupon;
		}
	}
}
