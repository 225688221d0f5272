/*
 * Models one tile of the browser grid: its texts, a thumbnail URL or local path, a type, and the
 * deep link opened when the tile is chosen. Three constructors fill the tile from a local
 * category, a server category item or a server content item, and each sets up DeepLinkInfo
 * differently. Subclasses call the category constructor and then set the deep link command and
 * content type and the thumbnail. Category type strings map to BrowserItemType through the static
 * typeMap, and protected helpers find a preinstalled thumbnail or a bundled default image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class BrowserItem
    {
        public string ItemID { get; set; }
        public string MainText { get; set; }
        public string EnglishName { get; set; }
        public string SubText { get; set; }
        public string ThumbUrl { get; set; }
        public string ThumbPath { get; set; }
        public string ExtraInfo { get; set; }
        public string Version { get; set; }
        public int Num { get; set; }
        public string Tag { get; set; }
        public BrowserItemType Type { get; set; }
        private string typeString;
        /// <summary>
        /// TypeString is worked out from Type through typeMap on each read; a type missing from the
        /// map reads as "UNKNOWN".
        /// </summary>
        public string TypeString
        {
            get
            {
                if (typeMap.ContainsKey(this.Type))
                {
                    return typeMap[this.Type];
                }

                return "UNKNOWN";
            }
        }
        public DeepLinkItem DeepLinkInfo { get; set; }

        #region static
        /*
         * Key : BrowserItemType, Value : contentType (ServerDefine.ContentType...)
         */
        public static Dictionary<BrowserItemType, String> typeMap = new Dictionary<BrowserItemType, String>()
        {
            {BrowserItemType.Preinstall         , "Preinstall"},
            {BrowserItemType.Server             , "Server"},
            {BrowserItemType.USB                , "USB"},
            {BrowserItemType.Mobile             , "Mobile"},
            {BrowserItemType.USBStorage         , "USBStorage"},
            {BrowserItemType.RelatedPhoto       , "RelatedPhoto"},
            {BrowserItemType.RelatedVideo       , "RelatedVideo"},
            {BrowserItemType.Logo               , "Logo"},
            {BrowserItemType.App                , "TEMPLATEAPP"},
            {BrowserItemType.StaticImage        , "STATIC_IMAGE"},
            {BrowserItemType.Video              , "VIDEO"},
            {BrowserItemType.Routine            , "ROUTINE"},

            {BrowserItemType.Artist             , "C_STORE_ARTIST"},
            {BrowserItemType.ArtistAll          , "C_STORE_ARTIST_ALL"},
            {BrowserItemType.Recent             , "C_RECENT"},
            {BrowserItemType.Favorite           , "C_FAVORITE"},
            {BrowserItemType.Purchased          , "C_PURCHASED"},
            {BrowserItemType.StoreSubscribe     , "C_STORE_SUBSCRIBE"},
            {BrowserItemType.PaymentInfo        , "C_PAYMENT_INFO"},
            {BrowserItemType.FreeArtwork        , "C_SAM_CATEGORY"},
            {BrowserItemType.StoreCategory      , "C_STORE_CATEGORY"},
            {BrowserItemType.MyPhotos           , "C_MYPHOTOS"},

            {BrowserItemType.ALL                , "ALL"}
        };

        /// <summary>
        /// The cast converts by numeric value only, so a ContentType whose number matches no
        /// BrowserItemType member still casts, to an undefined enum value.
        /// </summary>
        public static BrowserItemType ConvertContentTypeToBrowserType(ContentDefine.ContentType contentType)
        {
            return (BrowserItemType)contentType;
        }
        #endregion

        // for Empty page
        public BrowserItem()
        {
        }

        // for BrowserBackend : CategoryArea (Category is from local DB)
        public BrowserItem(Category category)
        {
            this.ItemID = category.CategoryID;
            this.MainText = category.CategoryName;
            this.EnglishName = category.EnglishName;
            this.Num = category.NumOfContent;
            // The plural text is used only for counts above one: Num 5 formats MIX_PIECES with 5,
            // while Num 1 or 0 gives the single-piece text.
            this.SubText = this.Num > 1 ? string.Format(ArtAppTextResources.Resources.TV_SID_FRAMETV20_MIX_PIECES, this.Num)
                                        : ArtAppTextResources.Resources.TV_SID_SEARCH_CBJUL_1_PIECE;
            this.ThumbUrl = category.LogoURL;
            // A category type string missing from typeMap falls back to BrowserItemType.ALL.
            this.Type = ConvertCategoryTypeToBrowserType(category.CategoryType);

            // This constructor sets only Mode and ID. Category subclasses rely on DeepLinkInfo
            // already existing here and then set Command and ContentType themselves.
            DeepLinkInfo = new DeepLinkItem();
            DeepLinkInfo.Mode = DeepLinkDefine.ModeDeepLink;
            DeepLinkInfo.ID = category.CategoryID;
            // Tag takes the first entry of category.Tag, or null when that list is null or empty.
            this.Tag = category.Tag?.FirstOrDefault();
        }

        // for BrowserBackend : CategoryArea (Category is from server - HomeItem)
        public BrowserItem(HomeItem categoryItem, int numOfContent)
        {
            this.ItemID = categoryItem.ItemID;
            this.MainText = categoryItem.ItemName;
            this.EnglishName = categoryItem.EnglishName;
            this.Num = numOfContent;
            this.SubText = this.Num > 1 ? string.Format(ArtAppTextResources.Resources.TV_SID_FRAMETV20_MIX_PIECES, this.Num)
                                        : ArtAppTextResources.Resources.TV_SID_SEARCH_CBJUL_1_PIECE;
            this.ThumbUrl = categoryItem.ItemUrl;
            this.Type = ConvertCategoryTypeToBrowserType(categoryItem.ItemType);
            this.Tag = string.Empty;

            // Unlike the local-category constructor, this one fixes the grid command and
            // subcategory content type itself, and its Tag is empty rather than null.
            DeepLinkInfo = new DeepLinkItem();
            DeepLinkInfo.Mode = DeepLinkDefine.ModeDeepLink;
            DeepLinkInfo.ID = categoryItem.ItemID;
            DeepLinkInfo.Command = DeepLinkDefine.CommandGrid;
            DeepLinkInfo.ContentType = DeepLinkDefine.ContentTypeSubCategory;
        }

        // for BrowserBackend : ContentArea
        public BrowserItem(HomeItem contentItem, string categoryID)
        {
            this.ItemID = contentItem.ItemID;
            this.MainText = contentItem.ItemName;
            this.EnglishName = contentItem.EnglishName;
            this.SubText = contentItem.ItemExtraInfo;
            this.ThumbUrl = contentItem.ItemUrl;
            // Content items are always of Server type, and the deep link carries the owning
            // category ID in Extra beside the content ID.
            this.Type = BrowserItemType.Server;

            DeepLinkInfo = new DeepLinkItem();
            DeepLinkInfo.Mode = DeepLinkDefine.ModeDeepLink;
            DeepLinkInfo.ID = contentItem.ItemID;
            DeepLinkInfo.Command = DeepLinkDefine.CommandFullscreen;
            DeepLinkInfo.ContentType = DeepLinkDefine.ContentTypeArtContent;
            DeepLinkInfo.Extra = categoryID;
        }

        public override string ToString()
        {
            // DeepLinkInfo is null for items made by the empty constructor and then prints as empty.
            return $"{ItemID},{MainText},{SubText},{ThumbUrl},{ThumbPath},{ExtraInfo}," +
                $"{Tag},{Type},DeepLinkInfo({DeepLinkInfo?.ToString()})";
        }

        /// <summary>
        /// Returns true only when the content is preinstalled and its thumbnail file exists on
        /// disk; in every other case it returns false with an empty path.
        /// </summary>
        protected bool IsPreinstallContentThumbnail(string contentID, out string preinstallThumbnailPath)
        {
            preinstallThumbnailPath = String.Empty;

            bool isPreinstall = DataContent.Instance.IsPreinstallContentItem(contentID);
            if (isPreinstall)
            {
                DataUtil.GetContentPath(contentID, isPreinstall, out string pHOrigin, out string pHThumb, out string thumbnail);
                ArtLog.E.Invoke($"{isPreinstall}, {contentID}, {thumbnail}");
                if (File.Exists(thumbnail))
                {
                    preinstallThumbnailPath = thumbnail;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does something only when ThumbUrl is null or empty, so a URL always takes priority. The
        /// default image path can itself be empty for category types that have no bundled image.
        /// </summary>
        protected void SetThumbPathIfNeeded(Category category)
        {
            if (string.IsNullOrEmpty(ThumbUrl))
            {
                this.ThumbPath = GetDefaultThemeResourceCategoryImage(category);
                ArtLog.E.Invoke($"[url is null!] Get default category image [{category.CategoryType}] -> {ThumbPath}");
            }
        }

        /// <summary>
        /// Searches typeMap's values one by one; the values are all different, so at most one key
        /// matches, and a null or unknown string returns ALL.
        /// </summary>
        private BrowserItemType ConvertCategoryTypeToBrowserType(string categoryType)
        {
            foreach (BrowserItemType type in typeMap.Keys)
            {
                if (typeMap[type] == categoryType)
                {
                    return type;
                }
            }

            return BrowserItemType.ALL;
        }

        /// <summary>
        /// Gives bundled images for four category types. For FreeArtwork, the Classic and
        /// Contemporary IDs get fixed resources, and other IDs get the representative content's
        /// preinstalled thumbnail if that file exists. Favorite, StoreArtistAll and MyPhotos get
        /// fixed resources. Any other type returns an empty string.
        /// </summary>
        private string GetDefaultThemeResourceCategoryImage(Category category)
        {
            switch (category.CategoryType)
            {
                case ContentDefine.CategoryType.FreeArtwork:
                    ArtLog.E.Invoke($"{category.CategoryType},{category.CategoryID}, {category.EnglishName}");
                    if (category.CategoryID == ContentDefine.CategoryID.Classic)
                    {
                        return Config.GetResourcePath("com.quavilor.tv.coba.art", "category/lifestyle_home_category_classic.webp");
                    }
                    else if (category.CategoryID == ContentDefine.CategoryID.Contemporary)
                    {
                        return Config.GetResourcePath("com.quavilor.tv.coba.art", "category/lifestyle_home_category_contemporary.webp");
                    }
                    else if (DataContent.Instance.IsPreinstallContentItem(category.RepresentativeContentID))
                    {
                        DataUtil.GetContentPath(category.RepresentativeContentID, true, out string pHOrigin, out string pHThumb, out string thumbnail);
                        ArtLog.E.Invoke($"{category.RepresentativeContentID} : {thumbnail}");
                        if (System.IO.File.Exists(thumbnail))
                        {
                            return thumbnail;
                        }
                    }
                    // A FreeArtwork category that matches none of the branches, or whose thumbnail
                    // file is missing, leaves the switch and gets an empty path.
                    break;

                case ContentDefine.CategoryType.Favorite:
                    return Config.GetResourcePath("com.quavilor.tv.coba.art", "mypage/lifestyle_home_mypage_favorites.webp");

                case ContentDefine.CategoryType.StoreArtistAll:
                    return Config.GetResourcePath("com.quavilor.tv.coba.art", "lifestyle_home_img_artist_normal.svg");

                case ContentDefine.CategoryType.MyPhotos:
                    return Config.GetResourcePath("com.quavilor.tv.coba.art", "lifestyle_home_img_myphotos.webp");
            }

            return String.Empty;
        }
    }
}
