/*
 * Keeps the product category tree in the Category table, where rows link upward by ParentID.
 * AddCategory and UpdateCategory write only a row's own fields; ResetAllCategory then rewrites
 * ParentPath, Depth, Child and ChildIDs for every row by walking down from the roots. Reads either
 * fetch one row through GetCategoryDetails or load the whole table with GetCategories and lay it
 * out depth first with AddBranch. The filter, branch, paging and delete paths all build on that
 * layout. Flag columns count as true only when their value reads as "1".
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
	/// <summary>
	/// CategoryDB 的摘要说明。类别树：ParentID 为 0 的是一级类别，同级类别按 Sort 排列；
	/// ParentPath、Depth、Child 和 ChildIDs 由 ResetAllCategory 计算。
	/// </summary>
	public class CategoryDB
	{
		/// <summary>
		/// Ordered to match the flags array built in GetSortCategories: entry i names the column
		/// that flag i tests in AddCategoryRow.
		/// </summary>
		private static readonly string[] FlagColumns = new string[] {"CanAdd", "InBar", "InNav", "IsDeleted", "IsShow"};
		/// <summary>
		/// The column order fixes the reader ordinals in GetCategoryDetails, so adding or moving a
		/// column means renumbering those reads.
		/// </summary>
		private const string Columns = "CategoryID,Name,CustomField,ParentID,CanAdd,ProductNum,ProductPageSize,InBar,InNav,PicsAndCSS,Logo,ProductAd,HeadAd,LastUpdate,ParentPath,ChildIDs,Depth,Child,Sort,IsDeleted,IsShow";

		//取得类别详细信息
		public CategoryDetails GetCategoryDetails(int categoryID)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbCommand cmd = new OleDbCommand("SELECT " + Columns + " FROM Category WHERE CategoryID = ?", conn);
			cmd.Parameters.AddWithValue("@CategoryID", categoryID);
			conn.Open();
			OleDbDataReader reader = cmd.ExecuteReader();

			// An unknown categoryID returns a CategoryDetails left at its default values, not
			// null.
			CategoryDetails details = new CategoryDetails();
			if (reader.HasRows)
			{
				reader.Read();
				details.CategoryID = categoryID;
				details.Name = reader.GetString(1);
				details.CustomField = reader.GetString(2);
				details.ParentID = reader.GetInt32(3);
				details.CanAdd = reader.GetValue(4).ToString()=="1";
				details.ProductNum = reader.GetInt32(5);
				details.ProductPageSize = reader.GetInt32(6);
				details.InBar = reader.GetValue(7).ToString()=="1";
				details.InNav = reader.GetValue(8).ToString()=="1";
				details.PicsAndCSS = reader.GetString(9);
				details.Logo = reader.GetString(10);
				details.ProductAd = reader.GetString(11);
				details.HeadAd = reader.GetString(12);
				details.LastUpdate = reader.GetDateTime(13);
				details.ParentPath = reader.GetString(14);
				details.ChildIDs = reader.GetString(15);
				details.Depth = reader.GetInt32(16);
				details.Child = reader.GetInt32(17);
				details.Sort = reader.GetInt32(18);
				details.IsDeleted = reader.GetValue(19).ToString()=="1";
				details.IsShow = reader.GetValue(20).ToString()=="1";
			}
			reader.Close();
			conn.Close();
			return details;
		}

		//按树形顺序取得全部类别；为 true 的标志只保留该标志成立的类别
		public DataTable GetSortCategories(bool canAdd, bool inBar, bool inNav, bool isDeleted, bool isShow)
		{
			return GetSortCategories(0, canAdd, inBar, inNav, isDeleted, isShow);
		}

		//按树形顺序取得类别 categoryID 及其下的全部类别（categoryID 为 0 时取全部类别）
		public DataTable GetSortCategories(int categoryID, bool canAdd, bool inBar, bool inNav, bool isDeleted, bool isShow)
		{
			// One in-memory copy of the table feeds both the root lookup and the recursive walk,
			// so the whole tree comes from a single query.
			DataTable categories = GetCategories();
			DataTable sorted = categories.Clone();
			bool[] flags = new bool[] {canAdd, inBar, inNav, isDeleted, isShow};
			// The root row itself goes first. For categoryID 0 no row matches, so only the walk
			// from ParentID 0 adds rows. A filter that drops a row does not drop its children,
			// because AddBranch still descends through it.
			foreach (DataRow row in categories.Select("CategoryID = " + categoryID))
				AddCategoryRow(sorted, row, flags);
			AddBranch(categories, sorted, categoryID, flags);
			return sorted;
		}

		//分页取得类别：返回第 pageIndex 页，count 得到类别总数
		public DataTable GetSortCategories(int categoryID, int pageIndex, int pageSize, ref int count)
		{
			DataTable sorted = GetSortCategories(categoryID, false, false, false, false, false);
			DataTable page = sorted.Clone();
			count = sorted.Rows.Count;
			// Pages are 1-based. With pageSize 2, page 1 copies rows 0 and 1 and page 2 starts at
			// row 2. The count bound cuts a short last page, and a page past the end comes back
			// empty with count still set.
			for (int i = (pageIndex - 1) * pageSize; i < pageIndex * pageSize && i < count; i++)
				page.ImportRow(sorted.Rows[i]);
			return page;
		}

		private DataTable GetCategories()
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT " + Columns + " FROM Category", conn);
			DataSet ds = new DataSet();
			adapter.Fill(ds, "Categories");
			conn.Close();
			return ds.Tables["Categories"];
		}

		private void AddBranch(DataTable categories, DataTable sorted, int parentID, bool[] flags)
		{
			// Siblings are ordered by Sort, with CategoryID breaking ties, and each row is
			// followed at once by its whole subtree: parent, its children, then the next sibling.
			// The walk assumes ParentID links form a tree with no cycle.
			foreach (DataRow row in categories.Select("ParentID = " + parentID, "Sort, CategoryID"))
			{
				AddCategoryRow(sorted, row, flags);
				AddBranch(categories, sorted, (int)row["CategoryID"], flags);
			}
		}

		private void AddCategoryRow(DataTable sorted, DataRow row, bool[] flags)
		{
			for (int i = 0; i < flags.Length; i++)
				if (flags[i] && row[FlagColumns[i]].ToString() != "1") return;
			sorted.ImportRow(row);
		}

		//同级类别中第一个不显示上移标记，最后一个不显示下移标记
		public string GetCatArrayVisibility(int sort, int parentID, string type)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Only the operator comes from type: "up" counts siblings with a smaller Sort, and any
			// other value counts larger ones. With siblings at Sort 1, 2 and 3, the first has none
			// smaller, so its up marker is "hidden"; the last likewise hides down.
			OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM Category WHERE ParentID = ? AND Sort " + (type == "up" ? "<" : ">") + " ?", conn);
			cmd.Parameters.AddWithValue("@ParentID", parentID);
			cmd.Parameters.AddWithValue("@Sort", sort);
			conn.Open();
			int count = int.Parse(cmd.ExecuteScalar().ToString());
			conn.Close();
			return count > 0 ? "visible" : "hidden";
		}

		//添加类别，返回新类别编号；sort 为 0 时排在同级类别之后
		public int AddCategory(string name, string customField, int parentID, bool canAdd, int productNum, int productPageSize, bool inBar, bool inNav, string picsAndCSS, string logo, string productAd, string headAd, DateTime lastUpdate, int sort)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			// The new ID is the current maximum plus one, read on the same connection before the
			// insert. On an empty table Max gives NULL, whose text is empty, so the first category
			// gets 1.
			OleDbCommand cmd = new OleDbCommand("SELECT Max(CategoryID) + 1 FROM Category", conn);
			string max = cmd.ExecuteScalar().ToString();
			int categoryID = int.Parse(max == "" ? "1" : max);

			OleDbCommand cmdInsert = new OleDbCommand("INSERT INTO Category (CategoryID,Name,CustomField,ParentID,CanAdd,ProductNum,ProductPageSize,InBar,InNav,PicsAndCSS,Logo,ProductAd,HeadAd,LastUpdate,Sort) VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)", conn);
			// OleDb binds ? placeholders by position, so this array must follow the INSERT column
			// list. A sort of 0 becomes the new ID, which places the category after siblings whose
			// Sort values also came from their IDs.
			object[] values = new object[] {categoryID, name, customField, parentID, canAdd ? 1 : 0, productNum, productPageSize, inBar ? 1 : 0, inNav ? 1 : 0, picsAndCSS, logo, productAd, headAd, lastUpdate, sort == 0 ? categoryID : sort};
			foreach (object value in values)
				cmdInsert.Parameters.AddWithValue("@Value", value);
			try
			{
				cmdInsert.ExecuteNonQuery();
			}
			catch
			{
				// A failed insert reports -1 instead of throwing.
				categoryID = -1;
			}
			finally
			{
				conn.Close();
			}
			return categoryID;
		}

		//更新类别：只写编辑表单所设的字段，树形字段留给 ResetAllCategory
		public int UpdateCategory(int categoryID, string name, string customField, int parentID, bool canAdd, string parentPath, string childIDs, int productPageSize, int productNum, int depth, int child, int sort, bool isDeleted, bool inBar, bool inNav, string picsAndCSS, string logo, string productAd, string headAd, DateTime lastUpdate, int isShow)
		{
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			// Values bind by position, ending with categoryID for the WHERE clause. A changed
			// parentID leaves the tree fields of this row and of its old and new ancestors stale
			// until ResetAllCategory runs.
			OleDbCommand cmd = new OleDbCommand("UPDATE Category SET Name = ?,CustomField = ?,ParentID = ?,CanAdd = ?,ProductPageSize = ?,InBar = ?,InNav = ?,Logo = ?,ProductAd = ?,HeadAd = ?,LastUpdate = ? WHERE CategoryID = ?", conn);
			object[] values = new object[] {name, customField, parentID, canAdd ? 1 : 0, productPageSize, inBar ? 1 : 0, inNav ? 1 : 0, logo, productAd, headAd, lastUpdate, categoryID};
			foreach (object value in values)
				cmd.Parameters.AddWithValue("@Value", value);

			// Returns the number of rows changed: 0 for an unknown ID, or -1 if the update throws.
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

		//删除类别及其下的全部类别，不留下没有父级的子类别
		public int DeleteCategory(int categoryID)
		{
			// The unfiltered branch holds categoryID first and then all its descendants. For
			// categoryID 0 it holds every category.
			DataTable branch = GetSortCategories(categoryID, false, false, false, false, false);
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());

			int result = 0;
			try
			{
				conn.Open();
				foreach (DataRow row in branch.Rows)
				{
					OleDbCommand cmd = new OleDbCommand("DELETE FROM Category WHERE CategoryID = ?", conn);
					cmd.Parameters.AddWithValue("@CategoryID", row["CategoryID"]);
					// result sums the rows deleted. An exception turns it into -1, but rows
					// deleted before the failure stay deleted. Afterwards the parent's Child and
					// ChildIDs still list the removed rows until ResetAllCategory runs.
					result += cmd.ExecuteNonQuery();
				}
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

		//重新计算整棵类别树的 ParentPath、Depth、Child 和 ChildIDs（ChildIDs 含类别自身及其下的全部类别）
		public void ResetAllCategory(int categoryID)
		{
			// Always recomputes every row from the roots, whatever categoryID is passed. All rows
			// are loaded before any update, so the walk follows the ParentID values as they stood
			// at that point.
			DataTable categories = GetCategories();
			OleDbConnection conn = new OleDbConnection(ConnectionString.GetConnectionString());
			conn.Open();
			ResetBranch(categories, conn, 0, "0", 0);
			conn.Close();
		}

		//返回 parentID 之下全部类别的编号，每个前面带逗号
		private string ResetBranch(DataTable categories, OleDbConnection conn, int parentID, string parentPath, int depth)
		{
			string branchIDs = "";
			foreach (DataRow row in categories.Select("ParentID = " + parentID))
			{
				int id = (int)row["CategoryID"];
				string childIDs = id + ResetBranch(categories, conn, id, parentPath + "," + id, depth + 1);
				OleDbCommand cmd = new OleDbCommand("UPDATE Category SET ParentPath = ?,Depth = ?,Child = ?,ChildIDs = ? WHERE CategoryID = ?", conn);
				cmd.Parameters.AddWithValue("@ParentPath", parentPath);
				cmd.Parameters.AddWithValue("@Depth", depth);
				// Child counts direct children only.
				cmd.Parameters.AddWithValue("@Child", categories.Select("ParentID = " + id).Length);
				cmd.Parameters.AddWithValue("@ChildIDs", childIDs);
				cmd.Parameters.AddWithValue("@CategoryID", id);
				cmd.ExecuteNonQuery();
				branchIDs = branchIDs + "," + childIDs;
			}
			return branchIDs;
		}
	}
}
