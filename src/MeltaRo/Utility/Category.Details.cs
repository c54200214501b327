/*
 * Holds one category's data in public, writable fields with no logic or checks, so whatever fills
 * an instance must set each field itself; fields left unset keep their default of 0, false or
 * null.
 */
using System;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
    /// <summary>
    /// CategoryDetails 的摘要说明
    /// </summary>
    public class CategoryDetails
    {
        public int CategoryID;
        public string Name;
        public string CustomField;
        public int ParentID;
        public bool CanAdd;
        public int ProductNum;

        public int ProductPageSize;
        public bool InBar;
        public bool InNav;

        public string PicsAndCSS;

        public string Logo;
        public string ProductAd;
        public string HeadAd;

        /// <summary>
        /// Left unassigned, this stays at DateTime.MinValue, because DateTime is a value type.
        /// </summary>
        public DateTime LastUpdate;
        public string ParentPath;
        public string ChildIDs;
        public int Depth;
        public int Child;
        public int Sort;
        public bool IsDeleted;
        public bool IsShow;    
    }
}
