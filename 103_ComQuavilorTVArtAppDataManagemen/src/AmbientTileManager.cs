/*
 * Turns the ambient home's cached lists into the row, section and tile structure written out for
 * the home screen. The Set* methods convert database records into tiles and keep them in per-kind
 * lists and maps keyed by category id. BuildHomeData calls one Build* method per row kind in a
 * fixed order; each appends rows to a fresh HomeUIData, and the serialized result goes to
 * UpdateHomeData only when it differs from the last string written. Fixed rows take their position
 * from a counter passed by ref, category rows add their own order to it, and the routine row is
 * placed at 999. The tile caches persist between builds, so a favorite-only or routine-only update
 * still emits every row from the latest data of each kind.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.DownloadableApplications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Each value is cast to int into data_update_type of the output, so the numbers are part of
    /// the serialized data.
    /// </summary>
    internal enum HomeDataUpdateType
    {
        All = 0,
        FavouriteUpdate = 1,
        RoutineUpdate = 2,
        News = 3,
        CategoryUpdate = 4
    }

    internal partial class HomeDataManager
    {
        /// <summary>
        /// Tile caches are filled by the Set* methods and read by the Build* methods. Each setter
        /// replaces its cache only on non-empty input, so a cache holds the latest successful load.
        /// </summary>
        List<HomeUITile> bannerTileList = new List<HomeUITile>();
        List<HomeUITile> launcherTileList = new List<HomeUITile>();

        /// <summary>
        /// Keyed by category id, with one list of tiles per category. Each key becomes one row as
        /// long as its category is still in categories.
        /// </summary>
        Dictionary<string, List<HomeUITile>> contentAppTileMap = new Dictionary<string, List<HomeUITile>>();
        Dictionary<string, List<HomeUITile>> artAppTileMap = new Dictionary<string, List<HomeUITile>>();
        List<HomeUITile> routineTileList = new List<HomeUITile>();

        /// <summary>
        /// Favorite tiles in favorite-list order. SetFavoriteContentList clears them even when the
        /// new list is empty.
        /// </summary>
        List<HomeUITile> favoriteContentTileList = new List<HomeUITile>();

        /// <summary>
        /// Starts true, so the first favorite-only update is widened to a full one.
        /// SetFavoriteContentList recomputes it on each call from whether the favorite row appears
        /// or disappears.
        /// </summary>
        bool favoriteRowDisplayChange = true;
        /// <summary>
        /// Package name and store id pairs recorded by BuildNFT. OnChange searches this list by
        /// store id and removes the matching entry.
        /// </summary>
        List<(string pkgName, string storeId)> thirdPartyAppList =
            new List<(string pkgName, string storeId)>();

        #region Build Row Functions
        /// <summary>
        /// Adds one row with a single section holding all banner tiles. A position is used only
        /// when there are banners, so with none the launcher row takes position 0.
        /// </summary>
        void BuildBannerTiles(HomeUIData homeUIData, ref int pos)
        {
            if (bannerTileList.Count > 0)
            {
                HomeUISection section = new HomeUISection();
                section.title = "Banner";
                section.tiles = new List<HomeUITile>();
                foreach (var tile in bannerTileList)
                {
                    section.tiles.Add(tile);
                }
                section.position = 0;
                section.section_id = "banner";

                HomeUIRow row = new HomeUIRow();
                row.row_id = "ROW_banner";
                row.position = pos++;
                row.property = "BannerLayer";
                row.sections = new List<HomeUISection>() { section };
                homeUIData.rows.Add(row);
            }
        }

        /// <summary>
        /// Same one-row, one-section shape as the banner row, placed right after it by the shared
        /// counter.
        /// </summary>
        void BuildLauncherTiles(HomeUIData homeUIData, ref int pos)
        {
            if (launcherTileList.Count > 0)
            {
                HomeUISection section = new HomeUISection();
                section.title = "AmbientLauncher";
                section.tiles = new List<HomeUITile>();
                foreach (var tile in launcherTileList)
                {
                    section.tiles.Add(tile);
                }
                section.position = 0;
                section.section_id = "launcherList";

                HomeUIRow row = new HomeUIRow();
                row.row_id = "ROW_launcher";
                row.position = pos++;
                row.property = "LauncherLayer";
                row.sections = new List<HomeUISection>() { section };
                homeUIData.rows.Add(row);
            }
        }

        /// <summary>
        /// Does not advance pos. The row position is pos plus the favorite category's order, e.g.
        /// pos 2 and order 5 give 7. If no category carries the favorite tag, the tiles are left
        /// out of this build.
        /// </summary>
        void BuildFavoriteTiles(HomeUIData homeUIData, ref int pos)
        {
            if (favoriteContentTileList.Count > 0)
            {
                Category favoriteCategory = categories.Find(c => IsFavoriteCategory(c));
                if (favoriteCategory == null)
                {
                    ArtLog.E("there is no favorite category but have tiles");
                    return;
                }

                HomeUISection section = new HomeUISection();
                section.section_id = "favorite";
                section.title = favoriteCategory.CategoryName;
                section.tiles = new List<HomeUITile>();
                foreach (var tile in favoriteContentTileList)
                {
                    section.tiles.Add(tile);
                }
                section.position = 0;

                HomeUIRow row = new HomeUIRow();
                row.row_id = "ROW_" + favoriteCategory.CategoryID;
                row.position = pos + favoriteCategory.CategoryOrder;
                row.property = "FavoriteLayer";
                row.sections = new List<HomeUISection>() { section };
                homeUIData.rows.Add(row);
            }
        }

        void BuildNFTTiles(HomeUIData homeUIData, ref int pos)
        {
            if (nftMap == null || nftMap.Count == 0)
            {
                ArtLog.E("nftMap was empty, no NFT data exist!");
                return;
            }

            // Each nftMap entry pairs a package with its category and preview data. One row is
            // built per package, with one section per server sub-item whose ctype matches a
            // preview section position.
            foreach (string appPreviewKey in nftMap.Keys)
            {
                ArtLog.E("Start to build the data for NFT 3rdParty App : " + appPreviewKey);
                // The category looked up here can be null if it was removed earlier; that package
                // is then skipped.
                Category category = categories.Find(c => c.CategoryID.Equals(nftMap[appPreviewKey].Item1.CategoryID));
                if (category == null)
                {
                    ArtLog.E("can not find category for " + appPreviewKey);
                    continue;
                }
                // A null accelerator means the preview could not be read or was cleared after an
                // uninstall. The package is then skipped without removing its category.
                ContentDBAccelerator acc = nftMap[appPreviewKey].Item2;
                if (acc == null || acc.Sections == null)
                {
                    ArtLog.E(appPreviewKey + " acc is null or sections is null");
                    continue;
                }

                string tvNftIcon = string.Empty;
                string cpIcon = FindNFTCPIcon(acc.Sections, GetNFTAppId(category));
                JArray subItems = null;
                bool buildSuccess = false;

                // Sections come only from the category's raw JSON. Without that JSON or its
                // sub_items array, nothing is built and the category is removed below.
                if (!string.IsNullOrEmpty(category.UserRawData))
                {
                    JObject rawData = JObject.Parse(category.UserRawData);
                    // The size placeholder in the icon template is filled with a fixed size, e.g.
                    // ".../{w}x{h}.png" becomes ".../64x32.png".
                    tvNftIcon = rawData?["tv_nft"]?.ToString()?.Replace("{w}x{h}", "64x32");
                    subItems = FindJsonArrayInObject(rawData, "sub_items");
                    if (subItems != null)
                    {
                        // The row is appended before any section exists, so it stays in the output
                        // even if no sub-item yields a section.
                        HomeUIRow row = new HomeUIRow();
                        row.row_id = "ROW_" + category.CategoryID;
                        row.position = pos + category.CategoryOrder;
                        row.tv_nft = tvNftIcon;
                        row.tv_nft_cp = cpIcon;
                        row.property = "ThirdPartyLayer";
                        row.sections = new List<HomeUISection>();
                        homeUIData.rows.Add(row);

                        // The sort casts item_order to int, so a sub-item missing it, or with a
                        // non-numeric value, throws. That exception escapes to BuildHomeData's
                        // catch, and nothing is written for that build.
                        List<JToken> orderedItems = subItems.OrderBy(x => (int)x["item_order"]).ToList();
                        for (int i = 0; i < orderedItems.Count; i++)
                        {
                            // The ctype attribute picks the preview section with the same
                            // Position. -1 means the attribute list is missing or has no ctype
                            // entry.
                            int ctypeValue = GetNFTSectionAttributeCtype(FindJsonArrayInObject(orderedItems[i] as JObject, "item_attribute_list"));
                            if (ctypeValue == -1)
                            {
                                ArtLog.E("ctypeValue was -1, Error Data From Server Side!");
                                continue;
                            }

                            // Find returns the first section with that position, so later sections
                            // sharing the position are ignored.
                            ContentDBSection dbSection = acc.Sections.Find(o => o.Position == ctypeValue);
                            if (dbSection == null || dbSection.Tiles == null)
                            {
                                ArtLog.E($"Preview DB side do not found section that Postion was {ctypeValue}.");
                                continue;
                            }

                            HomeUISection section = new HomeUISection();
                            section.title = orderedItems[i]["item_detail"]?["item_name"]?.ToString();
                            section.tiles = new List<HomeUITile>();
                            foreach (ContentDBTile nftTile in dbSection.Tiles)
                            {
                                string appId = GetNFTAppId(category);
                                HomeUITile tile = NFTItemTile(nftTile, appId);
                                if (tile != null)
                                {
                                    section.tiles.Add(tile);
                                }
                            }
                            NumericUtil.TryParse(orderedItems[i]?["item_order"]?.ToString(), out int order);
                            section.position = order;
                            // The package key and the preview section id are joined with no
                            // separator, e.g. key "pkg.a" and id 3 give "pkg.a3".
                            section.section_id = appPreviewKey + dbSection.ID.ToString();
                            section.section_description = category.Description;
                            row.sections.Add(section);
                            buildSuccess = true;
                        }
                    }
                }

                // categories is the shared list, so the removal affects the builders that run
                // after this one and every later build, until the next SetCategoryList replaces
                // the list.
                if (!buildSuccess)
                {
                    ArtLog.E("Build Data Failed! For This CP : " + appPreviewKey + ", remove its category at Home List!");
                    categories.Remove(category);
                }
            }
        }

        void BuildCustomCompTiles(HomeUIData homeUIData, ref int pos)
        {
            // Every custom-component category found here has a non-empty tag list, because
            // IsCustomCompCategory checks the tag count.
            List<Category> customCompCategories = categories.FindAll(c => IsCustomCompCategory(c));
            if (customCompCategories == null || customCompCategories.Count == 0)
            {
                ArtLog.E("There is no customcomp type of category!");
                return;
            }

            foreach (var category in customCompCategories)
            {
                string compId = string.Empty;
                // The first tag starting with comp_id wins, and only the text between its first
                // and second '=' is kept, e.g. "comp_id=clock" gives "clock". A tag "comp_id" with
                // no '=' throws out of the whole build.
                foreach (string s in category.Tag)
                {
                    if (s.StartsWith("comp_id"))
                    {
                        compId = s.Split('=')?[1];
                        break;
                    }
                }

                if (string.IsNullOrEmpty(compId))
                {
                    ArtLog.E("category " + category.CategoryID + " is customcomp but don't have comp_id , SKIP !");
                    continue;
                }

                // These rows carry no sections. The row id is the component id itself, and the
                // category's raw JSON is passed unchanged in extra.
                HomeUIRow row = new HomeUIRow();
                row.row_id = compId;
                row.position = pos + category.CategoryOrder;
                row.property = "CustomCompLayer";
                row.extra = category.UserRawData;
                homeUIData.rows.Add(row);
            }
        }

        /// <summary>
        /// Builds one row per key in contentAppTileMap, even when its tile list is empty. Keys
        /// whose category is no longer in categories, such as one removed by BuildNFTTiles earlier
        /// in this build, are skipped.
        /// </summary>
        void BuildAmbientAppTiles(HomeUIData homeUIData, ref int pos)
        {
            foreach (var pair in contentAppTileMap)
            {
                Category category = categories.Find(c => c.CategoryID == pair.Key);
                if (category == null)
                {
                    ArtLog.E("can not find " + pair.Key + " category");
                    continue;
                }

                HomeUISection section = new HomeUISection();
                section.title = category.CategoryName;
                section.tiles = new List<HomeUITile>();
                foreach (var tile in pair.Value)
                {
                    section.tiles.Add(tile);
                }
                section.position = 0;
                // All tags are joined with underscores, e.g. tags ["a","b"] give "a_b". A null tag
                // list falls back to the category id, and an empty one gives an empty string.
                section.section_id = category.Tag == null ? category.CategoryID : string.Join("_", category.Tag);
                section.section_description = category.Description;

                HomeUIRow row = new HomeUIRow();
                row.row_id = "ROW_" + category.CategoryID;
                row.position = pos + category.CategoryOrder;
                row.property = "ContentAppLayer";
                row.sections = new List<HomeUISection>() { section };
                homeUIData.rows.Add(row);
            }
        }

        /// <summary>
        /// Same row shape as BuildAmbientAppTiles, but built from the image and video contents and
        /// marked as the art layer.
        /// </summary>
        void BuildFreeArtContentTiles(HomeUIData homeUIData, ref int pos)
        {
            foreach (var pair in artAppTileMap)
            {
                Category category = categories.Find(c => c.CategoryID == pair.Key);
                if (category == null)
                {
                    ArtLog.E("can not find " + pair.Key + " category");
                    continue;
                }

                HomeUISection section = new HomeUISection();
                section.title = category.CategoryName;
                section.tiles = new List<HomeUITile>();
                foreach (var tile in pair.Value)
                {
                    section.tiles.Add(tile);
                }
                section.position = 0;
                section.section_id = category.Tag == null ? category.CategoryID : string.Join("_", category.Tag);
                section.section_description = category.Description;

                HomeUIRow row = new HomeUIRow();
                row.row_id = "ROW_" + category.CategoryID;
                row.position = pos + category.CategoryOrder;
                row.property = "ArtAppLayer";
                row.sections = new List<HomeUISection>() { section };
                homeUIData.rows.Add(row);
            }
        }

        /// <summary>
        /// BuildHomeData passes pos as 999, so this row lands at 999 whatever rows came before it.
        /// </summary>
        void BuildRoutineTiles(HomeUIData homeUIData, ref int pos)
        {
            if (routineTileList?.Count > 0)
            {
                HomeUISection section = new HomeUISection();
                section.title = "Routine";
                section.tiles = new List<HomeUITile>();
                foreach (var tile in routineTileList)
                {
                    section.tiles.Add(tile);
                }
                section.position = 0;
                section.section_id = "routine";

                HomeUIRow row = new HomeUIRow();
                row.row_id = "ROW_ROUTINE";
                row.position = pos++;
                row.property = "RoutineLayer";
                row.sections = new List<HomeUISection>() { section };
                homeUIData.rows.Add(row);
            }
        }
        #endregion

        void BuildHomeData(HomeDataUpdateType updateType = HomeDataUpdateType.All)
        {
            ArtLog.E($"BuildHomeData... update type : [{updateType}]");

            /** 
             * - for ambient home
             * 1. If favoriteRowDisplay is true, update should use all data
            */
            try
            {
                // For example, if favorites go from empty to three items, the output carries
                // data_update_type 0 (All) rather than 1.
                if (updateType == HomeDataUpdateType.FavouriteUpdate &&
                    favoriteRowDisplayChange)
                {
                    updateType = HomeDataUpdateType.All;
                }

                HomeUIData homeUIData = new HomeUIData();
                homeUIData.app_pkg_name = Config.Define.ApplicationID.ArtApp;
                homeUIData.rows = new List<HomeUIRow>();
                homeUIData.data_update_type = (int)updateType;
                // Computed from categories before BuildNFTTiles can remove NFT categories it fails
                // to build, so those apps still appear in this list.
                homeUIData.third_party_apps = GetThirdPartyApps(categories);

                // Banner and launcher each take the next value of this counter, while category
                // rows add their order to it without moving it. With both fixed rows present the
                // counter reaches 2, so a category of order 3 gets position 5.
                int rowOrder = 0;

                BuildBannerTiles(homeUIData, ref rowOrder);
                BuildLauncherTiles(homeUIData, ref rowOrder);

                BuildFavoriteTiles(homeUIData, ref rowOrder);
                BuildNFTTiles(homeUIData, ref rowOrder);
                BuildCustomCompTiles(homeUIData, ref rowOrder);
                BuildAmbientAppTiles(homeUIData, ref rowOrder);
                BuildFreeArtContentTiles(homeUIData, ref rowOrder);
                rowOrder = 999;
                //make sure the routine will always at the end of the layer
                BuildRoutineTiles(homeUIData, ref rowOrder);

                // The whole serialized string is compared with the last one UpdateHomeData stored.
                // An identical build sends nothing at all, not even the vconf notice.
                if (previewStrCacheStr != homeUIData.ToString())
                {
                    UpdateHomeData("HomeDataUpdated", homeUIData.ToString(), homeUIData.third_party_apps);
                }
                else
                {
                    ArtLog.E(">>>>>>>>>>> Ambient Server Data was same with local side, ingore this request!");
                }
            }
            catch (Exception e)
            {
                // An exception from any builder abandons the whole update. Nothing is written, and
                // the cached string keeps its previous value.
                ArtLog.E(e.StackTrace);
            }
        }

        #region Set List Data Functions
        /// <summary>
        /// Null or empty input keeps the old categories and the old nftMap. The list is copied, so
        /// removals made by BuildNFTTiles do not change the caller's list, while BuildNFTList
        /// receives the caller's list.
        /// </summary>
        void SetCategoryList(List<Category> categories)
        {
            if (categories == null || categories.Count == 0)
            {
                ArtLog.E("SetCategoryList data is null or empty");
                return;
            }

            this.categories = new List<Category>(categories);

            BuildNFTList(categories);
        }

        /// <summary>
        /// Banners without a thumbnail are dropped by BannerTile. Empty input returns before Clear,
        /// so the previous banners stay in the next build.
        /// </summary>
        void SetBannerList(List<AmbientBanner> banners)
        {
            if (banners == null || banners.Count == 0)
            {
                ArtLog.E("SetBannerList data is null or empty");
                return;
            }
            bannerTileList.Clear();
            foreach (var item in banners)
            {
                HomeUITile tile = BannerTile(item);
                if (tile != null)
                {
                    bannerTileList.Add(tile);
                }
            }
        }


        /// <summary>
        /// The raw launcher items are kept as well, because GetThirdPartyApps and
        /// BuildUpdateVconfValue read them. Empty input keeps both the previous items and the
        /// previous tiles.
        /// </summary>
        void SetLauncherList(List<AmbientLauncherItem> launcherList)
        {
            if (launcherList == null || launcherList.Count == 0)
            {
                ArtLog.E("SetLauncherList data is null or empty");
                return;
            }
            this.launcherList = launcherList;
            launcherTileList.Clear();
            foreach (var item in launcherList)
            {
                HomeUITile tile = LauncherTile(item);
                if (tile != null)
                {
                    launcherTileList.Add(tile);
                }
            }
        }

        /// <summary>
        /// contentLists maps a category id to its ordered entries. Each entry is joined to
        /// contentApps by ContentID, and entries with no matching content are left out. If either
        /// input is empty, the previous map is kept.
        /// </summary>
        void SetContentAppList(List<Content> contentApps,
            Dictionary<string, List<ContentList>> contentLists)
        {
            if (contentApps == null || contentApps.Count == 0)
            {
                ArtLog.E("SetContentAppList contentApps is null or empty");
                return;
            }

            if (contentLists == null || contentLists.Count == 0)
            {
                ArtLog.E("SetContentAppList contentLists is null or empty");
                return;
            }

            contentAppTileMap.Clear();
            foreach (var pair in contentLists)
            {
                List<HomeUITile> tiles = new List<HomeUITile>();
                foreach (var contentlist in pair.Value)
                {
                    Content content = contentApps.Find(c => c.ContentID == contentlist.ContentID);
                    if (content != null)
                    {
                        HomeUITile tile = ContentAppTile(content, contentlist.ContentOrder, contentlist.CategoryID);
                        if (tile != null)
                        {
                            tiles.Add(tile);
                        }
                    }
                }
                // Keys come from a dictionary and the map was cleared above, so Add cannot hit a
                // duplicate key.
                contentAppTileMap.Add(pair.Key, tiles);
            }
        }

        /// <summary>
        /// Same join as SetContentAppList, for the image and video contents that fill the art rows.
        /// </summary>
        void SetArtAppList(List<Content> artApps,
            Dictionary<string, List<ContentList>> contentLists)
        {
            if (artApps == null || artApps.Count == 0)
            {
                ArtLog.E("SetArtAppList artApps is null or empty");
                return;
            }

            if (contentLists == null || contentLists.Count == 0)
            {
                ArtLog.E("SetArtAppList contentLists is null or empty");
                return;
            }

            artAppTileMap.Clear();
            foreach (var pair in contentLists)
            {
                List<HomeUITile> tiles = new List<HomeUITile>();
                foreach (var contentlist in pair.Value)
                {
                    Content content = artApps.Find(c => c.ContentID == contentlist.ContentID);
                    if (content != null)
                    {
                        HomeUITile tile = ContentAppTile(content, contentlist.ContentOrder, contentlist.CategoryID);
                        if (tile != null)
                        {
                            tiles.Add(tile);
                        }
                    }
                }
                artAppTileMap.Add(pair.Key, tiles);
            }
        }

        /// <summary>
        /// Empty input keeps the previous routine tiles.
        /// </summary>
        void SetRoutineList(List<AmbientContentRoutine> routines)
        {
            if (routines == null || routines.Count == 0)
            {
                ArtLog.E("SetRoutineList data is null or empty");
                return;
            }
            routineTileList.Clear();
            foreach (var item in routines)
            {
                ArtLog.E("SetRoutineList ID : " + item.RoutineID);
                routineTileList.Add(RoutineTile(item));
            }
        }

        /// <summary>
        /// Returns without touching the tiles or the flag when no category carries the favorite
        /// tag. Otherwise the flag is set before the list is cleared. For example, 0 previous tiles
        /// and a new list of 2 set it true; 3 previous tiles and a new list of 2 set it false.
        /// </summary>
        void SetFavoriteContentList(List<Content> favoriteList)
        {
            Category favoriteCategory = categories?.Find(c => IsFavoriteCategory(c));
            if (favoriteCategory == null)
            {
                ArtLog.E("there is no favorite from server , ignore");
                return;
            }

            //update favorite display change
            if (favoriteList?.Count == 0 && favoriteContentTileList.Count != 0)
            {

                favoriteRowDisplayChange = true;
            }
            else if (favoriteList?.Count != 0 && favoriteContentTileList.Count == 0)
            {

                favoriteRowDisplayChange = true;
            }
            else
            {
                favoriteRowDisplayChange = false;
            }

            favoriteContentTileList.Clear();

            if (favoriteList == null || favoriteList.Count == 0)
            {
                ArtLog.E("favoriteList data is null or empty");
                return;
            }

            // Tiles get positions 0, 1, 2 and so on in list order. The counter advances even when
            // a tile fails, which leaves a gap.
            int order = 0;
            foreach (var item in favoriteList)
            {
                HomeUITile tile = RecentFavoriteContentTile(item, order++, "favorite");
                if (tile != null)
                {
                    favoriteContentTileList.Add(tile);
                }
            }
        }

        #endregion

        #region Convert Data to Home UI Data Functions
        //common content tile
        HomeUITile CommonTile(Content content, int position, string categoryId)
        {
            try
            {
                // Builds the tile shared by content-app, art and favorite rows. Any exception
                // returns null, and the callers skip that tile.
                HomeUITile tile = new HomeUITile();
                tile.extra_app_id = content.ContentID;
                // A remote thumbnail is used as the URL, plus a local path if a preinstalled copy
                // exists. Otherwise the thumbnail path field is taken as a local file.
                if (StringStartWithHttp(content.SmallThumbnailUrl))
                {
                    tile.image_url = content.SmallThumbnailUrl;

                    string path = AmbientDefaultDataUtil.PreInstallContentThumbnail(content.ContentID);
                    if (!string.IsNullOrEmpty(path))
                    {
                        tile.image_path = path;
                    }
                }
                else
                {
                    tile.image_path = content.SmallThumbnailPath;
                }
                tile.title = content.Title;
                tile.subtitle = content.ArtistName;
                tile.tile_type = HomeUITileManager.TypeString(HomeUITileManager.HomeUITileType.Common);
                tile.description = string.Empty;
                tile.type = GetContentType(content.ContentType);
                tile.position = position;
                tile.tile_id = content.ContentID;

                //these deep link info will also be delivered to 3rd party ap if
                //this tile is been selected
                tile.deep_link_info = new HomeUITileDeeplinkInfo();
                tile.deep_link_info.deep_link_mode = "deeplink";
                tile.deep_link_info.deep_link_command = "fullscreen";
                tile.deep_link_info.deep_link_type = GetContentType(content.ContentType);
                tile.deep_link_info.deep_link_id = content.ContentID;
                // Carries the category id. For favorites it is the content id plus a suffix, as
                // built by RecentFavoriteContentTile.
                tile.deep_link_info.deep_link_extra = categoryId;
                // This call also writes content.UseNetwork as a side effect.
                tile.use_network = GetAmbientAppUsingNetwork(content);
                // True only when Attribute is non-null and contains the userdefinedbg marker.
                tile.custom_bg_tag = content.Attribute?.Contains("userdefinedbg") == true;

                return tile;
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
                return null;
            }
        }

        //banner tile
        HomeUITile BannerTile(AmbientBanner banner)
        {
            // Returns null for a missing thumbnail, and SetBannerList skips it. There is no catch
            // here, so any other exception propagates to SyncAmbientHomeData's catch, which
            // returns false before anything is built.
            if (string.IsNullOrWhiteSpace(banner.BannerThumbnailUrl))
            {
                ArtLog.E("Banner [" + banner.BannerId + "] thumbnail url is null or white space!");
                return null;
            }

            string bannerName = DataUtil.GetString(banner.BannerName);
            string bannerNameSub = DataUtil.GetString(banner.BannerSubName);
            string bannerDesc = DataUtil.GetString(banner.BannerDescription);
            string bannerBtnLabel = DataUtil.GetString(banner.BannerButtonLabelText);

            HomeUITile tile = new HomeUITile();
            tile.extra_app_id = "";
            if (StringStartWithHttp(banner.BannerThumbnailUrl))
            {
                tile.image_url = banner.BannerThumbnailUrl;
            }
            else
            {
                tile.image_path = banner.BannerThumbnailUrl;
            }
            tile.title = bannerName;
            tile.tile_id = banner.BannerId;
            tile.position = banner.BannerOrder;
            tile.tile_type = HomeUITileManager.TypeString(HomeUITileManager.HomeUITileType.Banner);

            tile.banner_info = new HomeUITileBannerInfo();
            tile.banner_info.bnr_type = banner.BannerType;
            tile.banner_info.bnr_name_sub = bannerNameSub;
            tile.banner_info.bnr_desc = bannerDesc;
            tile.banner_info.bnr_btn_label = bannerBtnLabel;
            tile.banner_info.qr_url = banner.BannerQRCodeUrl;
            tile.banner_info.qr_image_path = banner.BannerQRCodeImagePath;
            tile.banner_info.rtl_image_url = banner.BannerThumbnailRTLUrl;

            tile.deep_link_info = new HomeUITileDeeplinkInfo();

            // The deep link is copied from the banner's own action fields. Content tiles instead
            // build a fixed fullscreen deep link.
            tile.deep_link_info.deep_link_mode = banner.BannerActionMode;
            tile.deep_link_info.deep_link_command = banner.BannerActionCommand;
            tile.deep_link_info.deep_link_type = banner.BannerActionContentType;
            tile.deep_link_info.deep_link_id = banner.BannerActionId;
            return tile;
        }

        //launcher tile
        HomeUITile LauncherTile(AmbientLauncherItem launcherItem)
        {
            HomeUITile tile = new HomeUITile();

            tile.title = launcherItem.Item_Name;
            tile.tile_id = launcherItem.Item_ID;
            tile.position = launcherItem.Item_Order;
            tile.tile_type = HomeUITileManager.TypeString(HomeUITileManager.HomeUITileType.Launcher);

            // The same template fills the URL with a larger size and the path with a smaller one,
            // e.g. "x_{w}x{h}_r.png" gives "x_152x152.png" and "x_104x104.png". A null thumbnail
            // throws out of SetLauncherList.
            tile.image_url = launcherItem.Item_Thumbnail.Replace("{w}x{h}_r", "152x152");
            tile.image_path = launcherItem.Item_Thumbnail.Replace("{w}x{h}_r", "104x104");
            return tile;
        }

        HomeUITile RoutineTile(AmbientContentRoutine routine)
        {
            try
            {
                // Any exception returns null, and SetRoutineList adds that result as it is.
                HomeUITile tile = new HomeUITile();
                tile.extra_app_id = routine.RoutineID;
                tile.title = routine.Title;
                tile.subtitle = routine.Subtitle;
                if (StringStartWithHttp(routine.IconPath))
                {
                    tile.image_url = routine.IconPath;
                }
                else
                {
                    tile.image_path = routine.IconPath;
                }

                tile.tile_type = HomeUITileManager.TypeString(HomeUITileManager.HomeUITileType.Routine);
                // The parent order is packed above the routine's own order: parent 2 with order 7
                // gives 207. Routines therefore sort by parent first, as long as Order stays below
                // 100.
                tile.position = (routine.ParentOrder * 100 + routine.Order);
                tile.description = routine.Description;
                tile.preview_description = routine.PreviewDescrption;

                tile.type = "ROUTINE";
                tile.tile_id = routine.RoutineID;

                tile.routine_info = new HomeUITileRoutineInfo();
                tile.routine_info.start_time = routine.StartTime;
                tile.routine_info.end_time = routine.EndTime;
                tile.routine_info.icon_on_path = routine.IconOn;
                tile.routine_info.icon_off_path = routine.IconOff;
                tile.routine_info.interval = routine.Interval;
                tile.routine_info.related_contents = new List<HomeUITileRoutineInfo.RelatedContentInfo>();

                // Related contents are looked up one by one in the local content database. Ids
                // that are not found are logged and skipped, and each content's remote thumbnail
                // URL serves as its icon.
                foreach (var con in routine.ContentIDList)
                {
                    Content content;
                    DBControl.Instance.GetContentItem(out content, con);
                    if (content == null)
                    {
                        ArtLog.E("routine [" + routine.RoutineID + "] related content [" + con + "] don't exists in artapp.db");
                        continue;
                    }
                    HomeUITileRoutineInfo.RelatedContentInfo info = new HomeUITileRoutineInfo.RelatedContentInfo();
                    info.content_id = con;
                    info.content_icon_path = content.SmallThumbnailUrl;
                    tile.routine_info.related_contents.Add(info);
                }

                return tile;
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
                return null;
            }
        }

        HomeUITile ContentAppTile(Content content, int contentOrder, string categoryId)
        {
            // A direct pass-through, so content-app and art tiles are identical apart from the row
            // they land in.
            return CommonTile(content, contentOrder, categoryId);
        }

        HomeUITile RecentFavoriteContentTile(Content content, int contentOrder, string categoryId)
        {
            // The content id is folded into the category argument, e.g. content "c1" with
            // "favorite" gives the deep-link extra "c1_favorite".
            return CommonTile(content, contentOrder, $"{content.ContentID}_{categoryId}");
        }
        #endregion
    }
}
