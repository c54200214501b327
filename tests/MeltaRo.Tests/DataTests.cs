/*
 * Calls the data classes the way the pages do and checks the values read back, each test against a
 * database set up fresh by FreshDatabase. The checks rely on seeded rows: members named "editor"
 * and "buyer", member IDs 2 and 3, and product fields 1 and 2. The AddCategory helper at the end
 * pairs each insert with a tree reset, because tree fields are filled only by ResetAllCategory.
 */
using System;
using System.Data;
using MeltaRo.Utility;
using Xunit;

namespace MeltaRo.Tests
{
	/// <summary>
	/// The data classes' jobs, as the program calls them, each on a fresh database.
	/// </summary>
	public class DataTests : FreshDatabase
	{
		[Fact]
		public void CouponIsAddedHandedToMembersByNameAndExchanged()
		{
			CouponDB couponDB = new CouponDB();
			int couponID = couponDB.AddCoupon("满百减十", "C100", "10", 100.5m, DateTime.Today.AddDays(7), 0, 0, "", "", 50, "", 1, "说明", 1, DateTime.Today.AddDays(30), 5, 0);
			CouponDetails details = couponDB.GetCouponDetails(couponID);
			Assert.Equal("满百减十", details.Name);
			Assert.Equal(100.5m, details.LowestConsumption);
			Assert.Equal(DateTime.Today.AddDays(7), details.ExpireDate);
			Assert.True(couponDB.IsExist("C100"));

			int addSum = 0;
			string wrong = "";
			// The comma list names three members. Two exist, so addSum is 2. "edit" is reported in
			// wrong with a trailing comma even though it is a prefix of "editor", because names
			// are matched whole.
			int givenID = couponDB.AddCoupon("赠券", "G1", "5", 0m, DateTime.Today.AddDays(7), 0, 0, "", "", "", 1, "", 0, "editor,buyer,edit", ref addSum, ref wrong);
			Assert.Equal(2, addSum);
			Assert.Equal("edit,", wrong);
			Assert.True(couponDB.ExistCoupon(2, givenID));
			Assert.True(couponDB.ExistCoupon(3, givenID));
			// CouponCount is expected to equal the number of members the coupon was handed to.
			Assert.Equal(2, couponDB.GetCouponDetails(givenID).CouponCount);

			// Activating the first coupon for member 3 changes one row and raises its
			// ReadyExchangeCount to 1. Member 3 then holds two coupons: the given one and this
			// one.
			Assert.Equal(1, couponDB.ActiveCoupon(3, couponID, DateTime.Now));
			Assert.Equal(1, couponDB.GetCouponDetails(couponID).ReadyExchangeCount);
			var coupons = couponDB.GetCoupons(3);
			int count = 0;
			while (coupons.Read()) count++;
			coupons.Close();
			Assert.Equal(2, count);
		}

		[Fact]
		public void CurrencyBecomesTheDefault()
		{
			CurrencyDB currencyDB = new CurrencyDB();
			currencyDB.AddCurrency("人民币", "CNY", "￥", 1m, true);
			int dollar = currencyDB.AddCurrency("美元", "USD", "$", 7.1m, false);
			currencyDB.SetDefaultCurrency(dollar);

			Assert.Equal("$", currencyDB.GetDefaultCurrencySign());
			Assert.Equal(dollar.ToString(), currencyDB.GetDefaultCurrencyCurrencyID());
			Assert.Equal(dollar, currencyDB.GetCurrencyIDByCode("USD"));
			Assert.Equal(7.1m, currencyDB.GetCurrencyDetails(dollar).Rate);
			Assert.False(currencyDB.GetCurrencyDetails(1).IsDefault);
		}

		[Fact]
		public void AdvancedSearchListsTheCategorysSearchableFields()
		{
			ProductFieldDB productFieldDB = new ProductFieldDB();
			int size = productFieldDB.AddProductField("尺寸", "S|M|L", true, false, true);
			CategoryDB categoryDB = new CategoryDB();
			// CustomField lists the category's product field IDs separated by "|".
			int categoryID = categoryDB.AddCategory("服装", "2|" + size, 0, true, 0, 20, false, true, "", "", "", "", DateTime.Now, 0);

			// Field 2 of the seed is in the category but not searchable; field 1 is searchable but
			// not in the category.
			var fields = productFieldDB.GetProductFieldsForAdvSearch(categoryID);
			Assert.True(fields.Read());
			Assert.Equal("尺寸", fields["FieldName"].ToString());
			Assert.False(fields.Read());
			fields.Close();
			Assert.True(productFieldDB.GetProductFieldDetails(size, 1).AddToAdvSearch);
		}

		[Fact]
		public void ReceiverAddressIsAddedChangedAndDeleted()
		{
			ReceiverAddressDB addressDB = new ReceiverAddressDB();
			int addressID = addressDB.AddReceiverAddress("张三", "北京路1号", "100000", "010-1234", "13800000000", 3);
			addressDB.UpdateReceiverAddress(addressID, "张三", "上海路2号", "200000", "021-1234", "13800000000", 3);

			Assert.Equal(1, addressDB.GetReceiverAddressCount(3));
			Assert.Equal("上海路2号", addressDB.GetReceiverAddressDetails(addressID).ReceiverAddress);
			Assert.Equal(1, addressDB.DeleteReceiverAddress(addressID));
			Assert.Equal(0, addressDB.GetReceiverAddressCount(3));
		}

		[Fact]
		public void ReviewScoresCountApprovedReviewsOnly()
		{
			ReviewDB reviewDB = new ReviewDB();
			reviewDB.AddReview(7, "buyer", "b@example.com", false, "好", "", DateTime.Now.AddDays(-2), "127.0.0.1", 3, 1, 4);
			int latest = reviewDB.AddReview(7, "buyer", "b@example.com", true, "很好", "", DateTime.Now, "127.0.0.1", 3, 1, 5);
			int hidden = reviewDB.AddReview(7, "buyer", "b@example.com", false, "差", "", DateTime.Now, "127.0.0.1", 3, 0, 1);

			// Only reviews whose tenth argument is 1 count, giving scores 4 and 5. They sum to 9,
			// and the average is expected to be the whole number 4. After UpdateReview sets the
			// third review to 1, (4+5+1)/3 is expected to give 3.
			Assert.Equal(9, reviewDB.GetProductReviewsScore(7));
			Assert.Equal(4, reviewDB.GetAVGProductReviewsScore(7));
			reviewDB.UpdateReview(hidden, 1);
			Assert.Equal(3, reviewDB.GetAVGProductReviewsScore(7));
			Assert.True(reviewDB.GetReviewDetails(latest).HideEmail);
			Assert.Equal(7, reviewDB.GetProductIDByReviewID(latest));
		}

		[Fact]
		public void CategoryTreeFollowsAddMoveAndDelete()
		{
			CategoryDB categoryDB = new CategoryDB();
			int books = AddCategory(categoryDB, "书籍", 0);
			int music = AddCategory(categoryDB, "音乐", 0);
			int novels = AddCategory(categoryDB, "小说", books);
			// AddCategory's helper already reset the tree, so books' ChildIDs lists itself and
			// then novels.
			Assert.Equal(books + "," + novels, categoryDB.GetCategoryDetails(books).ChildIDs);

			// Moving novels under music changes only ParentID; the tree fields stay stale until
			// the reset on the next line.
			categoryDB.UpdateCategory(novels, "小说", "", music, true, "", "", 20, 0, 0, 0, 0, false, false, true, "", "", "", "", DateTime.Now, 0);
			categoryDB.ResetAllCategory(novels);
			CategoryDetails moved = categoryDB.GetCategoryDetails(novels);
			Assert.Equal(music, moved.ParentID);
			Assert.Equal("0," + music, moved.ParentPath);
			Assert.Equal(1, moved.Depth);
			Assert.Equal(music + "," + novels, categoryDB.GetCategoryDetails(music).ChildIDs);
			// books lost its only child, so after the reset its Child is 0.
			Assert.Equal(0, categoryDB.GetCategoryDetails(books).Child);

			// Deleting music removes novels as well. After the reset, the CanAdd filter leaves
			// only books.
			categoryDB.DeleteCategory(music);
			categoryDB.ResetAllCategory(0);
			DataTable left = categoryDB.GetSortCategories(true, false, false, false, false);
			Assert.Equal(1, left.Rows.Count);
			Assert.Equal(books, (int)left.Rows[0]["CategoryID"]);
		}

		/// <summary>
		/// Shared by both test classes: adds a category with sort 0 and CanAdd on, then recomputes
		/// the tree so ParentPath, Depth and ChildIDs are filled.
		/// </summary>
		internal static int AddCategory(CategoryDB categoryDB, string name, int parentID)
		{
			int categoryID = categoryDB.AddCategory(name, "", parentID, true, 0, 20, false, true, "", "", "", "", DateTime.Now, 0);
			categoryDB.ResetAllCategory(categoryID);
			return categoryID;
		}
	}
}
