/*
 * Builds the BrowserItem tiles shown in each row and section of the frame home screen. Row and
 * section IDs come from the category table. For each section, GetHomeItemListFromHomeSection
 * (server sections) or the Category overload of GetHomeItemList picks a source by section type:
 * filtered server items, child categories, artist categories, or content read through DBControl,
 * with the string-typed GetHomeItemList switch as the fallback. Content becomes a tile through
 * ConvertContentToBrowserItem, which attaches a fullscreen deep link, and categories through
 * ConvertCategoryToBrowserItem, which picks a BrowserItem subclass from a type table.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DataHomeFrame
    {
        /// <summary>
        /// Maps a category type to the BrowserItem subclass built for it.
        /// ConvertCategoryToBrowserItem creates these with Activator.CreateInstance(type,
        /// category), so each listed type needs a constructor taking a Category. Types that are not
        /// listed fall back to the plain BrowserItem.
        /// </summary>
        private readonly Dictionary<string, Type> categoryTypeToBrowserItem =
            new Dictionary<string, Type>()
            {
                ["C_AMBIENT"] = typeof(SubCategoryCommonBrowserItem),
                ["C_RECENT"] = typeof(SubCategoryCommonBrowserItem),
                ["C_MYPHOTOS"] = typeof(CategoryCommonBrowserItem),
                ["C_PURCHASED"] = typeof(CategoryCommonBrowserItem),
                ["C_FAVORITE"] = typeof(CategoryCommonBrowserItem),
                ["C_STORE_SUBSCRIBE"] = typeof(StoreSubscribeBrowserItem),
                ["C_PAYMENT_INFO"] = typeof(MyPaymentInfoBrowserItem),
                ["C_STORE_ARTIST_ALL"] = typeof(StoreArtistAllBrowserItem),
                ["C_STORE_ARTIST"] = typeof(StoreArtistBrowserItem),
                ["C_SAM_CATEGORY"] = typeof(StoreCategoryBrowserItem),
                ["C_STORE_CATEGORY"] = typeof(StoreCategoryBrowserItem)
            };

        /// <summary>
        /// The shared instance is created eagerly. The constructor stays public, so other instances
        /// can still be made, each with its own copy of the type table.
        /// </summary>
        public static DataHomeFrame Instance { get; } = new DataHomeFrame();

        public bool GetRowList(out List<string> rowIDs)
        {
            // Rows are the CategoryID values of the categories whose ParentID is ROOT.
            var ret = DBControl.Instance.GetStringValueListInCatagoryTable(out rowIDs, "CategoryID", "ParentID", "ROOT", false);
            ArtLog.E($"{ret}{rowIDs?.Count}");
            return ret;
        }

        public bool GetSectionList(out List<Category> sectionIDs, string rowID)
        {
            // The sections of a row are the child categories of that row ID, as DataCategory
            // returns them.
            var ret = DataCategory.Instance.GetCategoryList(out sectionIDs, rowID, false);
            ArtLog.I($"{ret}");

            foreach (var cate in sectionIDs)
            {
                ArtLog.E($"[arthome] [{rowID}] CategoryID({cate.CategoryID}), CategoryType({cate.CategoryType})");
            }

            return ret;
        }

        /// <summary>
        /// Converts one server section into tiles. Store category sections filter and count their
        /// own items. Store and artist content sections wrap each server item with the section ID.
        /// Album, ambient and my-page sections list child categories, and artist sections list
        /// artist categories. Any other type goes to the string-typed GetHomeItemList. Any
        /// exception is logged and gives false, and items keeps whatever was added before the
        /// exception.
        /// </summary>
        public bool GetHomeItemListFromHomeSection(out List<BrowserItem> items, HomeSection section, List<string> deletedCategoryIDs, bool isFramePrivacyDisclaimerAgreed)
        {
            // The list is created first so the out parameter is set on every path, including the
            // catch.
            items = new List<BrowserItem>();

            try
            {
                ArtLog.E($"    section[{section.SectionID}][{section.SectionType}][{section.DynamicType}][{section.SectionName}][{section.SectionEnglishName}]");

                if (section.SectionType == "SEC_ART_STORE_CATEGORY" || section.SectionType == "SEC_ART_STORE_POPULAR_CATEGORY")
                {
                    // A store category section with no items is reported as a failure, unlike the
                    // other section types.
                    if (section.Items == null || section.Items.Count <= 0)
                    {
                        ArtLog.E($"     section[{section.SectionID}][{section.SectionType}][{section.DynamicType}][{section.SectionName}][{section.SectionEnglishName}] setion.Items invalid! return false");
                        return false;
                    }

                    // Sorting uses the item type's own ordering, so the tiles follow that order.
                    section.Items.Sort();

                    foreach (var item in section.Items)
                    {
                        if (string.IsNullOrEmpty(item.Command))
                        {
                            ArtLog.I($"      {item} skip! Command is null! ");
                            continue;
                        }

                        // Normal and dynamic items need a URL. The two conditions differ only in
                        // the command they test.
                        if ((item.Command == ServerDefine.SubCategoryType.Normal && string.IsNullOrEmpty(item.ItemUrl))
                            || (item.Command == ServerDefine.SubCategoryType.Dynamic && string.IsNullOrEmpty(item.ItemUrl)))
                        {
                            ArtLog.I($"      {item} skip! ( url({item.ItemUrl}) )is null! ");
                            continue;
                        }

                        // A normal item with neither a dynamic type nor a representative ID is
                        // skipped.
                        if (item.Command == ServerDefine.SubCategoryType.Normal
                            && string.IsNullOrEmpty(item.DynamicType)
                            && string.IsNullOrEmpty(item.RepresentativeID))
                        {
                            ArtLog.I($"      {item} skip! ( RepresentativeID({item.RepresentativeID}) or url({item.ItemUrl}) )is null! ");
                            continue;
                        }

                        // Personal items are kept only when the frame privacy disclaimer has been
                        // agreed.
                        if (item.Command == ServerDefine.SubCategoryType.Personal && isFramePrivacyDisclaimerAgreed == false)
                        {
                            ArtLog.I($"      {item} skip! personal type ( FramePrivacyDisclaimerAgreed is false) ");
                            continue;
                        }

                        // Categories the caller lists as deleted are dropped. A null
                        // deletedCategoryIDs makes Contains throw, which ends the whole section
                        // through the catch.
                        if (deletedCategoryIDs.Contains(item.ItemID))
                        {
                            ArtLog.I($"      {item} skip! deletedCategoryIDs.Contains true! ");
                            continue;
                        }

                        // Only normal items take their count from the server. For example, an
                        // ItemCount of "12" gives 12 and skips the database count below, while an
                        // empty ItemCount leaves 0.
                        int numOfContent = 0;
                        if (item.Command == ServerDefine.SubCategoryType.Normal)
                        {
                            if (string.IsNullOrEmpty(item.ItemCount))
                            {
                                ArtLog.I($"      {item} skip! server ItemCount IsNullOrEmpty! ");
                            }
                            else if (NumericUtil.TryParse(item.ItemCount, out numOfContent))
                            {
                                ArtLog.I($"      {item}: server ItemCount({numOfContent})! ");
                            }
                        }

                        // With no server count, the database count of the category's contents
                        // decides. A failed lookup or a count of zero drops the item, so empty
                        // categories are not shown from this path.
                        if (numOfContent == 0)
                        {
                            if (DBControl.Instance.GetContentCountOfCategory(out numOfContent, item.ItemID) == false || numOfContent == 0)
                            {
                                ArtLog.I($"      {item} skip! db numOfContent is 0! ");
                                continue;
                            }
                        }

                        var browserItem = new BrowserItem(item, numOfContent);

                        // Personal and dynamic items take their thumbnail from the category's
                        // representative content, and its small thumbnail URL replaces ThumbUrl. A
                        // missing URL drops the tile. If no representative content is found, the
                        // tile keeps whatever the BrowserItem constructor gave it.
                        if (item.Command == ServerDefine.SubCategoryType.Personal || item.Command == ServerDefine.SubCategoryType.Dynamic)
                        {
                            if (DBControl.Instance.GetRepresentativeContentItem(item.ItemID, out string contentId))
                            {
                                if (!DBControl.Instance.GetContentValue(out string value, DBDefine.FieldName.ContentTable.SmallThumbnailURL, contentId) || string.IsNullOrEmpty(value))
                                {
                                    ArtLog.I($"      {item} skip! {contentId} url is null! ");
                                    continue;
                                }
                                else
                                {
                                    browserItem.ThumbUrl = value;
                                }
                            }
                        }

                        ArtLog.I($"      {item}, numOfContent({numOfContent})");
                        items.Add(browserItem);
                    }

                    return true;
                }
                else if (section.SectionType == "SEC_ART_STORE_CONTENT"
                    || section.SectionType == "SEC_ART_STORE_CONTENT_SLIDESHOW"
                    || section.SectionType == "SEC_ART_ARTIST_CONTENT"
                    || section.SectionType == "SEC_ART_ARTIST_CONTENT_SLIDESHOW")
                {
                    // Each server item becomes a tile tagged with the section ID, with none of the
                    // filtering applied to store category items.
                    foreach (var item in section.Items)
                    {
                        var browserItem = new BrowserItem(item, section.SectionID);
                        ArtLog.I($"      {browserItem}");
                        items.Add(browserItem);
                    }

                    return true;
                }
                else if (section.SectionType == "SEC_CLIENT_MY_ALBUM"
                    || section.SectionType == "SEC_ART_AMBIENT_CATEGORY"
                    || section.SectionType == "SEC_CLIENT_MY_PAGE")
                {
                    // The section's child categories become tiles, and a failed category lookup
                    // makes the whole section fail.
                    if (DataCategory.Instance.GetCategoryList(out var list, section.SectionID, false))
                    {
                        GetCategoryBrowserItems(ref items, list);
                        return true;
                    }

                    return false;
                }
                else if (section.SectionType == "SEC_ART_STORE_ARTIST")
                {
                    // Artist categories under this section ID become tiles, and the loop below
                    // only logs them.
                    DataCategory.Instance.GetArtistCategoryList(out var artist, section.SectionID, false);

                    foreach (var cate in artist)
                    {
                        ArtLog.E($"[arthome][default] [{section.SectionType}] CategoryType({cate.CategoryType}), CategoryID({cate.CategoryID}),CategoryName({cate.CategoryName}) NumOfContent({cate.NumOfContent}), {cate.Thumbnail}");
                    }

                    GetCategoryBrowserItems(ref items, artist);
                    return true;
                }

                // Section types not handled above go to the type switch, keyed by section ID.
                return GetHomeItemList(ref items, section.SectionID, section.SectionType);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Uses the same dispatch as GetHomeItemListFromHomeSection, but for a section stored as a
        /// Category. Here the store category types list child categories from the database instead
        /// of filtering server items. Exceptions are not caught here and reach the caller.
        /// </summary>
        public bool GetHomeItemList(out List<BrowserItem> items, Category section)
        {
            ArtLog.E($"    [{section.CategoryID}][{section.CategoryType}][{section.DynamicType}]");
            items = new List<BrowserItem>();

            if (section.CategoryType == "SEC_CLIENT_MY_ALBUM"
                || section.CategoryType == "SEC_ART_STORE_POPULAR_CATEGORY"
                || section.CategoryType == "SEC_ART_AMBIENT_CATEGORY"
                || section.CategoryType == "SEC_ART_STORE_CATEGORY"
                || section.CategoryType == "SEC_CLIENT_MY_PAGE")
            {
                if (DataCategory.Instance.GetCategoryList(out var list, section.CategoryID, false))
                {
                    GetCategoryBrowserItems(ref items, list);
                    return true;
                }

                return false;
            }
            else if (section.CategoryType == "SEC_ART_STORE_ARTIST")
            {
                DataCategory.Instance.GetArtistCategoryList(out var artist, section.CategoryID, false);

                foreach (var cate in artist)
                {
                    ArtLog.E($"[arthome][default] [{section.CategoryType}] CategoryType({cate.CategoryType}), CategoryID({cate.CategoryID}),CategoryName({cate.CategoryName}) NumOfContent({cate.NumOfContent}), {cate.Thumbnail}");
                }

                GetCategoryBrowserItems(ref items, artist);
                return true;
            }

            return GetHomeItemList(ref items, section.CategoryID, section.CategoryType);
        }

        /// <summary>
        /// Appends to the caller's list, which is why it is passed by ref, choosing the source by
        /// section type. It returns true for every type, and unknown types add nothing and only
        /// log.
        /// </summary>
        public bool GetHomeItemList(ref List<BrowserItem> items, string sectionCategoryID, string sectionCategoryType)
        {
            ArtLog.E($"========== CategoryID({sectionCategoryID}), CategoryType({sectionCategoryType})");

            switch (sectionCategoryType)
            {
                case "SEC_LAST_CONTENT":
                    {
                        // Only the first ID in the recent list becomes a tile. If that entry can't
                        // be loaded, the section stays empty.
                        if (DBControl.Instance.GetRecentContentList(out List<string> recents) && recents.Count > 0)
                        {
                            BrowserItem item;
                            if (GetRecentItem(out item, recents[0], sectionCategoryID))
                            {
                                items.Add(item);
                            }
                        }
                    }
                    break;
                case "SEC_RECENT_ALL":
                    // Each recent ID becomes a tile. IDs that GetRecentItem can't load are
                    // skipped, so there can be fewer tiles than recent entries.
                    if (DBControl.Instance.GetRecentContentList(out List<string> recentContents) && recentContents.Count > 0)
                    {
                        foreach (var item in recentContents)
                        {
                            BrowserItem browserItem;
                            if (GetRecentItem(out browserItem, item, sectionCategoryID))
                            {
                                items.Add(browserItem);
                            }
                        }
                    }
                    break;
                case "SEC_ART_STORE_FEATURED":
                case "SEC_ART_STORE_FEATURED_SLIDESHOW":
                    // Featured sections go through DataContent, which receives the section type as
                    // well as the ID.
                    DataContent.Instance.GetContentList(out List<Content> featured, sectionCategoryID, sectionCategoryType);

                    foreach (Content content in featured)
                    {
                        items.Add(ConvertContentToBrowserItem(content, sectionCategoryID));
                    }
                    break;
                case "C_SAM_CATEGORY":
                case "SEC_ART_STORE_CONTENT":
                case "SEC_ART_STORE_CONTENT_SLIDESHOW":
                case "SEC_ART_ARTIST_CONTENT":
                case "SEC_ART_ARTIST_CONTENT_SLIDESHOW":
                    // These types read the category's contents directly from DBControl, keyed by
                    // the section ID.
                    DBControl.Instance.GetContentList(out List<Content> conts, sectionCategoryID);

                    foreach (var content in conts)
                    {
                        var item = ConvertContentToBrowserItem(content, sectionCategoryID);
                        items.Add(item);
                    }
                    break;
                case "C_AMBIENT":
                case "SEC_AMBIENT_CONTENT":
                    {
                        DBControl.Instance.GetContentList(out List<Content> ambientContents, sectionCategoryID);

                        foreach (var content in ambientContents)
                        {
                            var item = ConvertContentToBrowserItem(content, sectionCategoryID);
                            items.Add(item);
                        }
                    }
                    break;
                case "SEC_AMBIENT_MY_ALBUM":
                    // The fixed category MY-C0002 becomes the first tile, ahead of the section's
                    // own contents, when it exists and converts.
                    if (DBControl.Instance.GetCategoryItem(out Category ambientAlbum, "MY-C0002"))
                    {
                        if (ConvertCategoryToBrowserItem(out BrowserItem tmpItem, ambientAlbum))
                        {
                            ArtLog.E($"[{sectionCategoryID},{sectionCategoryType}] {tmpItem.ItemID}, {tmpItem.MainText},{tmpItem.ThumbPath}, {tmpItem.DeepLinkInfo.Command}");
                            items.Add(tmpItem);
                        }
                    }

                    DBControl.Instance.GetContentList(out List<Content> ambientMyAlbums, sectionCategoryID);

                    foreach (var content in ambientMyAlbums)
                    {
                        var item = ConvertContentToBrowserItem(content, sectionCategoryID);
                        items.Add(item);
                    }
                    break;
                default:
                    ArtLog.E($"[arthome][default]{sectionCategoryType}, {sectionCategoryID}");
                    break;
            }

            return true;
        }

        /// <summary>
        /// Loads a recent entry and reuses the content conversion, then rewrites the deep link.
        /// Command becomes recent, ContentType the recent type, ID the recent entry ID, and Extra
        /// the content ID instead of the category ID. Returns false with a null item when the ID is
        /// not found.
        /// </summary>
        private bool GetRecentItem(out BrowserItem item, string ID, string categoryID)
        {
            if (DBControl.Instance.GetRecentItemByID(out Recent recent, ID))
            {
                item = ConvertContentToBrowserItem(recent.Content, categoryID);

                item.DeepLinkInfo.Command = "recent";
                item.DeepLinkInfo.ContentType = recent.Type.ToString();
                item.DeepLinkInfo.ID = recent.ID;
                item.DeepLinkInfo.Extra = recent.Content.ContentID;

                return true;
            }

            item = null;
            return false;
        }

        /// <summary>
        /// Adds one tile for each category that converts. Categories that
        /// ConvertCategoryToBrowserItem rejects are skipped without a log here.
        /// </summary>
        private void GetCategoryBrowserItems(ref List<BrowserItem> items, List<Category> list)
        {
            foreach (var category in list)
            {
                if (ConvertCategoryToBrowserItem(out BrowserItem item, category))
                {
                    ArtLog.I($"         {item.ToString()}");
                    items.Add(item);
                }
            }
        }

        /// <summary>
        /// Maps content types to deep link type strings. Any type not listed gives art.
        /// </summary>
        private string GetDeepLinkContentType(ContentDefine.ContentType contentType)
        {
            string ret = "art";

            switch (contentType)
            {
                case ContentDefine.ContentType.App:
                    ret = "TEMPLATEAPP";
                    break;
                case ContentDefine.ContentType.StaticImage:
                    ret = "STATIC_IMAGE";
                    break;
                case ContentDefine.ContentType.Video:
                    ret = "VIDEO";
                    break;
                case ContentDefine.ContentType.Routine:
                    ret = "routine";
                    break;
                default:
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Builds a content tile whose deep link uses mode deeplink and command fullscreen. ID is
        /// the content ID and Extra is the category ID passed in.
        /// </summary>
        private BrowserItem ConvertContentToBrowserItem(Content content, string categoryID)
        {
            var browserItem = new BrowserItem();

            browserItem.Type = BrowserItem.ConvertContentTypeToBrowserType(content.ContentType);
            browserItem.ItemID = content.ContentID;
            browserItem.MainText = content.Title;
            browserItem.SubText = content.ArtistName;
            browserItem.ThumbUrl = content.SmallThumbnailUrl;
            browserItem.ThumbPath = content.SmallThumbnailPath;

            // Set DeepLinkInfo
            browserItem.DeepLinkInfo = new DeepLinkItem();
            browserItem.DeepLinkInfo.Mode = "deeplink";
            browserItem.DeepLinkInfo.Command = "fullscreen";

            browserItem.DeepLinkInfo.ContentType = GetDeepLinkContentType(content.ContentType);
            browserItem.DeepLinkInfo.ID = content.ContentID;
            browserItem.DeepLinkInfo.Extra = categoryID;

            ArtLog.I($"{browserItem.ItemID},{browserItem.DeepLinkInfo.Extra}, {browserItem.MainText}, {browserItem.SubText}, {browserItem.ThumbPath}/ PreInstalled({content.PreInstalled})/{browserItem.DeepLinkInfo.ToString()}");

            return browserItem;
        }

        /// <summary>
        /// Returns false for a purchased category with no content, and when construction throws. In
        /// the second case the exception is logged and item stays null.
        /// </summary>
        private bool ConvertCategoryToBrowserItem(out BrowserItem item, Category category)
        {
            item = null;

            try
            {
                // An empty purchased category is hidden rather than shown as an empty tile.
                if (category.CategoryType == "C_PURCHASED" && category.NumOfContent == 0)
                {
                    ArtLog.E($"    [{category.CategoryID}][{category.CategoryType}] category.NumOfContent == 0 skip!");
                    return false;
                }

                // Listed types are built by reflection, passing the category to the subclass
                // constructor. For example, C_FAVORITE creates a CategoryCommonBrowserItem. Null,
                // empty or unlisted types use the base BrowserItem.
                if (!string.IsNullOrEmpty(category.CategoryType)
                    && categoryTypeToBrowserItem.TryGetValue(category.CategoryType, out var type))
                {
                    item = Activator.CreateInstance(type, category) as BrowserItem;
                }
                else
                {
                    item = new BrowserItem(category);
                }

                ArtLog.E($"    [{item?.ItemID}][{item?.Type}]{item?.MainText},{item?.ThumbUrl}, {item?.ThumbPath} DeepLinkInfo({item?.DeepLinkInfo?.ToString()})");

                return true;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return false;
        }
    }
}
