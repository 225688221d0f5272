/*
 * Holds one content category as stored in the local database, extending ContentCategory with a row
 * id plus server-updated and deleted flags. The full constructor copies the database columns,
 * turns an empty sub category type into None, and derives the string Order from the integer order.
 * Predicate methods classify the category by DynamicType or CategoryType. Both content methods
 * throw, so a category cannot list or fetch contents, and Clone returns a shallow copy.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /**
     Content Category Information.

     Store values in local DB
     */
    public class Category : ContentCategory
    {
        /// <summary>
        /// The row id is fixed once the object is built; the parameterless constructor sets it to
        /// INVALID_ID, which is -1.
        /// </summary>
        private readonly int id;
        internal readonly int INVALID_ID = -1;
        public bool ServerUpdated { get; set; }
        public bool Deleted { get; set; }

        /// <summary>
        /// LogoURL, LogoPath, RepresentativeContentID and UserRawData start empty rather than null,
        /// and SubCategoryType starts as None; other inherited fields keep their defaults.
        /// </summary>
        public Category()
        {
            this.id = INVALID_ID;
            this.LogoURL = String.Empty;
            this.LogoPath = String.Empty;
            this.RepresentativeContentID = String.Empty;
            this.Deleted = false;

            this.UserRawData = String.Empty;
            this.SubCategoryType = ServerDefine.SubCategoryType.None;
        }

        public Category(int id, string categoryID, string parentID, string categoryType,
            string categoryName, string englishName, string categoryVersion, int numOfContent, bool serverUpdated,
            string logoURL, string logoPath, string subCategoryType, string dynamicType, List<string> tag, string representativeContentID,
            int categoryOrder, string linkID, string description, string languageCode, string nameType
            )
        {
            this.id = id;
            this.CategoryID = categoryID;
            this.ParentID = parentID;

            this.CategoryType = categoryType; // category, store, etc
            this.CategoryName = categoryName; // related Text
            this.EnglishName = englishName;
            this.CategoryVersion = categoryVersion; // Interface version

            this.NumOfContent = numOfContent;
            this.ServerUpdated = serverUpdated;

            this.LogoURL = logoURL; // Thumbnail Image
            this.LogoPath = logoPath;

            this.RepresentativeContentID = representativeContentID;
            // A null or empty sub category type becomes None, so comparisons with
            // ServerDefine.SubCategoryType values never meet null from this constructor.
            this.SubCategoryType = string.IsNullOrEmpty(subCategoryType) ? ServerDefine.SubCategoryType.None : subCategoryType;

            this.Tag = tag;
            this.DynamicType = dynamicType;

            this.CategoryOrder = categoryOrder;
            // Order is the string form of CategoryOrder, for example 3 gives "3"; the two match
            // only at construction, because the setters are independent.
            this.Order = categoryOrder.ToString();
            this.LinkID = linkID;
            this.Description = description;
            this.LanguageCode = languageCode;
            this.NameType = nameType;
            // UserRawData is not a parameter, so it always starts empty here.
            this.UserRawData = String.Empty;
        }

        public bool IsPartnerType()
        {
            // Only an exact match with the Partner dynamic type returns true; null or any other
            // value returns false.
            if (this.DynamicType == ServerDefine.DynamicType.Partner)
            {
                return true;
            }

            return false;
        }

        public bool IsExhibitionType()
        {
            return this.DynamicType == ServerDefine.DynamicType.Exhibition;
        }

        public bool IsStoreCategoryType()
        {
            // Exactly these five store types count as store categories; StoreArtistAll and null
            // both give false.
            if (CategoryType == ContentDefine.CategoryType.Store
                || CategoryType == ContentDefine.CategoryType.StoreArtist
                || CategoryType == ContentDefine.CategoryType.StoreCategory
                || CategoryType == ContentDefine.CategoryType.StoreFeatured
                || CategoryType == ContentDefine.CategoryType.StoreSubscribe)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A category does not serve as a list source (as Content); Clone copies its fields.
        /// </summary>
        public override bool GetContents(List<ContentBase> list)
        {
            throw new NotSupportedException();
        }

        public override bool GetContent(ref ContentBase contentBase, string id)
        {
            throw new NotSupportedException();
        }

        public override object Clone()
        {
            // MemberwiseClone is shallow: the clone keeps the same row id and shares reference
            // fields such as the Tag list with the source.
            return MemberwiseClone();
        }
    }
}
