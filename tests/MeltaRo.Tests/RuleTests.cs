/*
 * Checks the rules the data classes rest on, each test on a fresh database. It covers date
 * comparison and ordering, quotes and a trailing N kept in text, decimals under a comma-decimal
 * culture, newest-first results with a row limit, and the category tree's order, markers, paging
 * and flag filters. It also checks admin and member lookups against seeded rows.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using MeltaRo.Utility;
using Xunit;

namespace MeltaRo.Tests
{
	/// <summary>
	/// The rules the data classes' jobs rest on: SQL Server's dates, TOP and N'' as the stand-in
	/// carries them out, leaving other text as it is, the category tree's order, markers, paging
	/// and filters, and who is an administrator.
	/// </summary>
	public class RuleTests : FreshDatabase
	{
		[Fact]
		public void CouponsExpireAfterTheirLastDayInDateOrder()
		{
			CouponDB couponDB = new CouponDB();
			// The coupons expire yesterday, today and in 2099. The expected list shows that a
			// coupon still counts on its expiry day and that the latest expiry comes first.
			int yesterday = couponDB.AddCoupon("过期", "A1", "5", 0m, DateTime.Today.AddDays(-1), 0, 0, "", "", 0, "", 1, "", 1, DateTime.Today, 1, 0);
			int today = couponDB.AddCoupon("今天", "A2", "5", 0m, DateTime.Today, 0, 0, "", "", 0, "", 1, "", 1, DateTime.Today, 1, 0);
			int later = couponDB.AddCoupon("明年", "A3", "5", 0m, new DateTime(2099, 1, 2), 0, 0, "", "", 0, "", 1, "", 1, DateTime.Today, 1, 0);
			foreach (int couponID in new int[] {yesterday, today, later})
				couponDB.ActiveCoupon(3, couponID, DateTime.Now);

			var coupons = couponDB.GetCoupons(3);
			string names = "";
			while (coupons.Read()) names = names + coupons["Name"] + ",";
			coupons.Close();
			Assert.Equal("明年,今天,", names);
			Assert.Equal(2, couponDB.GetDHCoupon(1).Tables["Coupons"].Rows.Count);
		}

		[Fact]
		public void UpdatedCouponKeepsQuotedUnicodeText()
		{
			CouponDB couponDB = new CouponDB();
			int couponID = couponDB.AddCoupon("券", "B1", "5", 0m, DateTime.Today, 0, 0, "", "", 0, "", 1, "", 1, DateTime.Today, 1, 0);
			// Name and account both carry a single quote that must reach the database intact, and
			// exactly one row is expected to change.
			Assert.Equal(1, couponDB.UpdateCoupon(couponID, "B'1", "pw", "优惠'券", DateTime.Today.AddDays(3), "8", 1, 3));
			CouponDetails details = couponDB.GetCouponDetails(couponID);
			Assert.Equal("优惠'券", details.Name);
			Assert.Equal("B'1", details.Account);
			Assert.Equal(DateTime.Today.AddDays(3), details.ExpireDate);
		}

		[Fact]
		public void RatesAndAmountsKeepTheirFractionUnderACommaCulture()
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			// de-DE writes decimals with a comma, so a value turned into text under this culture
			// would read "7,25". The test expects the fraction to survive, and the finally block
			// restores the culture for other tests.
			Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				CurrencyDB currencyDB = new CurrencyDB();
				int euro = currencyDB.AddCurrency("欧元", "EUR", "€", 7.5m, false);
				Assert.Equal(1, currencyDB.UpdateCurrency(euro, "欧元", "EUR", "€", 7.25m, false));
				Assert.Equal(7.25m, currencyDB.GetCurrencyDetails(euro).Rate);
				CouponDB couponDB = new CouponDB();
				int couponID = couponDB.AddCoupon("券", "D1", "5", 99.5m, DateTime.Today, 0, 0, "", "", 0, "", 1, "", 1, DateTime.Today, 1, 0);
				Assert.Equal(99.5m, couponDB.GetCouponDetails(couponID).LowestConsumption);
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void TextEndingInNIsStoredAsGiven()
		{
			ProductFieldDB productFieldDB = new ProductFieldDB();
			int fieldID = productFieldDB.AddProductField("Block N", "Y|N", false, false, false);
			Assert.Equal("Block N", productFieldDB.GetProductFieldName(fieldID));
			Assert.Equal("Y|N", productFieldDB.GetProductFieldValues(fieldID));

			CouponDB couponDB = new CouponDB();
			int couponID = couponDB.AddCoupon("券", "C1", "5", 0m, DateTime.Today, 0, 0, "", "", 0, "", 1, "", 1, DateTime.Today, 1, 0);
			couponDB.UpdateCoupon(couponID, "VIP-N", "", "券", DateTime.Today, "5", 1, 0);
			Assert.Equal("VIP-N", couponDB.GetCouponDetails(couponID).Account);
		}

		[Fact]
		public void NewestReviewsComeFirstAndTopLimitsThem()
		{
			ReviewDB reviewDB = new ReviewDB();
			reviewDB.AddReview(5, "a", "", false, "旧", "", new DateTime(2025, 12, 31), "", 0, 1, 3);
			reviewDB.AddReview(5, "b", "", false, "新", "", new DateTime(2026, 1, 2), "", 0, 1, 3);

			// The two reviews fall either side of a new year. A limit of 1 must return only the
			// later one, so results run newest first and the argument caps the count.
			var newest = reviewDB.GetDefaultReviews(1);
			Assert.True(newest.Read());
			Assert.Equal("新", newest["Body"].ToString());
			Assert.False(newest.Read());
			newest.Close();
			Assert.Equal("新", reviewDB.GetProductReviews(5).Rows[0]["Body"].ToString());
		}

		[Fact]
		public void AdvancedSearchFieldsOfACategoryWithoutFieldsAreNone()
		{
			CategoryDB categoryDB = new CategoryDB();
			int categoryID = DataTests.AddCategory(categoryDB, "空", 0);
			ProductFieldDB productFieldDB = new ProductFieldDB();

			// A category with an empty CustomField yields no fields, while ID 0 is expected to
			// list the seeded searchable field.
			var none = productFieldDB.GetProductFieldsForAdvSearch(categoryID);
			Assert.False(none.Read());
			none.Close();
			var all = productFieldDB.GetProductFieldsForAdvSearch(0);
			Assert.True(all.Read());
			Assert.Equal("颜色", all["FieldName"].ToString());
			all.Close();
		}

		[Fact]
		public void SortMarkersHideAtTheEndsOfSiblings()
		{
			CategoryDB categoryDB = new CategoryDB();
			// Each helper call adds with sort 0, so Sort equals the new ID and the three become
			// siblings under 0 in creation order.
			int[] ids = new int[] {DataTests.AddCategory(categoryDB, "甲", 0), DataTests.AddCategory(categoryDB, "乙", 0), DataTests.AddCategory(categoryDB, "丙", 0)};
			string markers = "";
			foreach (int id in ids)
			{
				int sort = categoryDB.GetCategoryDetails(id).Sort;
				markers = markers + categoryDB.GetCatArrayVisibility(sort, 0, "up") + "/" + categoryDB.GetCatArrayVisibility(sort, 0, "down") + " ";
			}
			// The first has nothing above it, the last nothing below it, and the middle one has
			// both.
			Assert.Equal("hidden/visible visible/visible visible/hidden ", markers);
		}

		[Fact]
		public void CategoriesArePagedBranchedAndFilteredInTreeOrder()
		{
			CategoryDB categoryDB = new CategoryDB();
			int first = DataTests.AddCategory(categoryDB, "甲", 0);
			// second skips the helper and has InBar on. Its tree fields are filled by the
			// whole-tree reset in the next helper call.
			int second = categoryDB.AddCategory("乙", "", 0, true, 0, 20, true, true, "", "", "", "", DateTime.Now, 0);
			int child = DataTests.AddCategory(categoryDB, "甲一", first);

			int count = 0;
			// Tree order is first, child, second, even though second was added before child. With
			// pageSize 2, page 1 holds first and child, page 2 holds second, and count is 3.
			DataTable page = categoryDB.GetSortCategories(0, 1, 2, ref count);
			Assert.Equal(3, count);
			Assert.Equal(new object[] {first, child}, new object[] {page.Rows[0]["CategoryID"], page.Rows[1]["CategoryID"]});
			Assert.Equal(second, (int)categoryDB.GetSortCategories(0, 2, 2, ref count).Rows[0]["CategoryID"]);
			// Row 1 of the CanAdd-filtered tree is child, one level down, so its Depth is 1.
			Assert.Equal(1, (int)categoryDB.GetSortCategories(true, false, false, false, false).Rows[1]["Depth"]);

			// The branch of first holds itself and child.
			Assert.Equal(2, categoryDB.GetSortCategories(first, true, false, false, false, false).Rows.Count);
			// Only second has InBar set, so it alone passes this filter.
			DataTable inBar = categoryDB.GetSortCategories(false, true, false, false, false);
			Assert.Equal(1, inBar.Rows.Count);
			Assert.Equal(second, (int)inBar.Rows[0]["CategoryID"]);
		}

		[Fact]
		public void OnlyAdministratorsHavePowers()
		{
			AdminDB adminDB = new AdminDB();
			// Member 3 has no Admin row, so Power keeps its empty default. Member 1's row is
			// expected to have Flag 3.
			Assert.Equal("", adminDB.GetAdminDetailsFromMemberID(3).Power);
			Assert.Equal(3, adminDB.GetAdminDetailsFromMemberID(1).Flag);
			// Admin 2 exists, so one row changes, and the new Power is read back by AdminID.
			Assert.Equal(1, adminDB.UpdateAdminPower(2, "Cache|Coupon|"));
			Assert.Equal("Cache|Coupon|", adminDB.GetAdminDetails(2).Power);
		}

		[Fact]
		public void MembersAreSearchedInTheChosenColumnAndGroup()
		{
			MemberDB memberDB = new MemberDB();
			// The seed is expected to hold three members: one name containing "edit", every email
			// containing "example", and none in group 2. Searching "example" in Name finds nobody.
			Assert.Equal(3, memberDB.GetMembers("", "Name", "0").Tables[0].Rows.Count);
			Assert.Equal(1, memberDB.GetMembers("edit", "Name", "0").Tables[0].Rows.Count);
			Assert.Equal(0, memberDB.GetMembers("example", "Name", "1").Tables[0].Rows.Count);
			Assert.Equal(3, memberDB.GetMembers("example", "Email", "1").Tables[0].Rows.Count);
			Assert.Equal(0, memberDB.GetMembers("", "Name", "2").Tables[0].Rows.Count);
		}
	}
}
