/*
 * Holds one row of a content listing, linking a content item to its category, its parent and its
 * position. Rows are compared by identity fields only. Equals, the object override and GetHashCode
 * all use the same five fields, so two rows that differ only in version, page, subtype or dynamic
 * type count as the same row in hash-based collections.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class ContentList : IEquatable<ContentList>
    {
        #region Property
        public int Index { get; set; }

        public string CategoryID { get; set; }

        public string ParentID { get; set; }

        public string CategoryType { get; set; }

        public string ContentID { get; set; }

        public string Version { get; set; }

        public int ContentOrder { get; set; }

        public string SubCategoryType { get; set; }

        public string DynamicType { get; set; }

        public string CategoryVersion { get; set; }

        public string PageID { get; set; }

        public string PageVersion { get; set; }
        #endregion Property

        /// <summary>
        /// Strings are compared by value with ==, and a null on both sides counts as a match.
        /// Example: two rows with the same CategoryID, ParentID, CategoryType and ContentID, both
        /// with ContentOrder 3, are equal even when their Version differs.
        /// </summary>
        public bool Equals(ContentList other)
        {
            if (other == null)
                return false;

            return this.CategoryID == other.CategoryID &&
                   this.ParentID == other.ParentID &&
                   this.CategoryType == other.CategoryType &&
                   this.ContentID == other.ContentID &&
                   this.ContentOrder == other.ContentOrder;
        }

        public override bool Equals(Object obj)
        {
            // A non-ContentList argument becomes null through "as", so the call returns false.
            return Equals(obj as ContentList);
        }

        public override int GetHashCode()
        {
            // The tuple hash covers exactly the fields Equals checks, so equal rows land in the
            // same bucket; changing one method without the other breaks set and dictionary
            // lookups.
            return (CategoryID, ParentID, CategoryType, ContentID, ContentOrder).GetHashCode();
        }

        public override string ToString()
        {
            return "[" + ParentID + "][" + CategoryID + "][" + ContentID + "][" + ContentOrder + "][" + CategoryType + "][" + SubCategoryType + "][" + DynamicType + "]Page(" + PageID + "/" + PageVersion + ")";
        }
    }
}
