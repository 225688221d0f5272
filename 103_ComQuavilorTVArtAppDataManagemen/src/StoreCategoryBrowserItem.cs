/*
 * Makes a subcategory grid tile for a store category and refuses categories with no content.
 * Partner, Popular and FreeCollection dynamic types keep the base logo URL. Personal subcategories
 * take the small thumbnail URL of their representative content from the database, and all others
 * use a preinstalled thumbnail when one exists. SetThumbPathIfNeeded runs last, so a default image
 * applies only while ThumbUrl is still empty.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class StoreCategoryBrowserItem : BrowserItem
    {
        public StoreCategoryBrowserItem(Category category) : base(category)
        {
            if (this.Num == 0)
            {
                throw new ArgumentException("There is no content in the category. " + category.CategoryType + "," + category.SubCategoryType + ", " + category.DynamicType + "," + category.CategoryID + ", " + category.LogoURL + ", " + category.LogoPath);
            }

            DeepLinkInfo.Command = DeepLinkDefine.CommandGrid;
            DeepLinkInfo.ContentType = DeepLinkDefine.ContentTypeSubCategory;

            // The dynamic type is checked first, so a Partner category whose subcategory type is
            // Personal still takes this branch and keeps its logo URL.
            if (category.DynamicType == ServerDefine.DynamicType.Partner ||
                category.DynamicType == ServerDefine.DynamicType.Popular ||
                category.DynamicType == ServerDefine.DynamicType.FreeCollection)
            {
                ArtLog.I.Invoke($"DynamicType({category.DynamicType}) {category.CategoryID}");
            }
            else if (category.SubCategoryType == ServerDefine.SubCategoryType.Personal)
            {
                ArtLog.E.Invoke($"[Personal] {category.CategoryID}, {category.CategoryType}, {category.SubCategoryType}, {category.DynamicType}, {category.RepresentativeContentID}");
                // A failed database lookup or an empty URL throws, so a Personal category without
                // a usable thumbnail produces no tile.
                if (!DBControl.Instance.GetContentValue(out string thumbnailUrl, "SmallThumbnailURL", category.RepresentativeContentID)
                    || string.IsNullOrEmpty(thumbnailUrl))
                {
                    throw new Exception("[Personal] Invalid SmallThumbnailURL. " + category.CategoryID + ", " + category.RepresentativeContentID);
                }

                ThumbUrl = thumbnailUrl;
            }
            else
            {
                ArtLog.I.Invoke($"[else] {category.CategoryID}, {category.CategoryType}," +
                    $"{category.SubCategoryType}, {category.DynamicType}");
                if (IsPreinstallContentThumbnail(category.RepresentativeContentID, out string preinstallThumbPath))
                {
                    this.ThumbPath = preinstallThumbPath;
                }
            }

            SetThumbPathIfNeeded(category);
        }
    }
}
