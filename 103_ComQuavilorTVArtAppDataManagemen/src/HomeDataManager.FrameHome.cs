/*
 * Builds the frame product's home-screen preview data and passes it to UpdateHomeData. The public
 * Request methods only check that the product is a frame and hand a HomeDataRequestCommand to
 * AddToCommandLists. SyncFrameHomeData assembles previewObj, a shared HomeUIData holding rows of
 * sections of tiles plus mediator, free-trial and dynamic-thumbnail blocks. Rows are rebuilt from
 * the sync result when it carries config info, otherwise from the database. The fields
 * homeconfigVersion and dynamicThumbnailVersion record what was last built, and the result is sent
 * on only when its string form differs from previewStrCacheStr.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal partial class HomeDataManager
    {
        /// <summary>
        /// called by database module , request to update the frame home
        /// </summary>
        /// <param name="result">sync result</param>
        /// <since_tizen>6</since_tizen>
        /// <remarks>created</remarks>
        public void RequestSyncFrameHomeData(FrameContentDataSyncResult result = null)
        {
            ArtLog.E("+");
            // Non-frame products return here without creating a command; the two methods below
            // repeat the same guard.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.E("current product isn't frame , shouldn't call this function");
                return;
            }
            // The optional sync result travels with the command; null is allowed.
            HomeDataRequestCommand command = new HomeDataRequestCommand(HomeDataRequestType.SyncFrameHomeData, result);
            AddToCommandLists(command);
        }

        public void RequestUpdateFrameRecentContent()
        {
            ArtLog.E("+");
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.E("current product isn't frame , shouldn't call this function");
                return;
            }
            HomeDataRequestCommand command = new HomeDataRequestCommand(HomeDataRequestType.UpdateFrameRecentConent);
            AddToCommandLists(command);
        }

        public void RequestSyncMembershipStatus()
        {
            ArtLog.E("+");
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
            {
                ArtLog.E("current product isn't frame , shouldn't call this function");
                return;
            }
            HomeDataRequestCommand command = new HomeDataRequestCommand(HomeDataRequestType.SyncMembershipStatus);
            AddToCommandLists(command);
        }

        /// <summary>
        /// it will updating the home row data from database
        /// </summary>
        /// <param name="rows">HomeUIRow data</param>
        /// <returns></returns>
        /// <since_tizen>5</since_tizen>
        bool UpdateHomescreenFromDB(out List<HomeUIRow> rows, ref int tileCount)
        {
            // On this chipset, a pause is added between rows.
            bool reduceDelay = Config.Chipset == "KANTSU2E";//for preload issue
            // Set before any check, so the out parameter is an empty list on every false return.
            rows = new List<HomeUIRow>();

            List<string> rowInfo;
            // A false from GetRowList makes the method return false with rows left empty.
            if (DataHomeFrame.Instance.GetRowList(out rowInfo))
            {
                ArtLog.E($"total {rowInfo.Count} row");
                // A successful query with zero rows also returns false, so the caller keeps its
                // previous rows.
                if (rowInfo.Count == 0)
                {
                    ArtLog.E("row count is 0, don't update content db");
                    return false;
                }

                // Positions are 1-based, in the order the rows come from the database.
                int rowIndex = 1;
                foreach (var item in rowInfo)
                {
                    ArtLog.I($"sleep +");
                    if (reduceDelay)
                    {
                        Thread.Sleep(100);
                    }
                    ArtLog.I($"sleep -");
                    ArtLog.E($" row [{item}]");

                    List<Category> sectionList;
                    DataHomeFrame.Instance.GetSectionList(out sectionList, item);

                    HomeUIRow row = new HomeUIRow();
                    // Row IDs are the database value with a prefix: row value 3 becomes ROW_3.
                    row.row_id = "ROW_" + item;
                    row.position = rowIndex;
                    row.sections = new List<HomeUISection>();

                    foreach (Category section in sectionList)
                    {
                        ArtLog.E($"     section [{section.CategoryID}] [{section.CategoryName}]");
                        List<BrowserItem> items;
                        DataHomeFrame.Instance.GetHomeItemList(out items, section);

                        // A section with no items is dropped entirely and does not set the row
                        // property.
                        if (items.Count == 0)
                        {
                            continue;
                        }

                        HomeUISection uisection = new HomeUISection();
                        uisection.id = section.CategoryID;
                        // The title falls back to the category ID when the name is null or empty.
                        uisection.title = string.IsNullOrEmpty(section.CategoryName) ? section.CategoryID : section.CategoryName;
                        uisection.english_title = section.EnglishName;
                        NumericUtil.TryParse(section.Order, out int p);
                        uisection.position = p;
                        //my album db has per user feature
                        if (section.CategoryType == "SEC_AMBIENT_MY_ALBUM")
                        {
                            uisection.section_id = section.Tag == null ? section.CategoryID : string.Join("_", section.Tag);
                        }
                        else
                        {
                            uisection.section_id = section.CategoryID;
                        }

                        // The row property comes from the last section that has items, so each
                        // section overwrites it.
                        row.property = GetSectionProperty(section.CategoryType);
                        uisection.section_category_type = section.CategoryType;
                        uisection.section_dynamic_type = section.DynamicType;
                        int itemIndex = 0;
                        uisection.tiles = new List<HomeUITile>();

                        foreach (BrowserItem item2 in items)
                        {
                            // tileCount is shared by ref across all rows and sections, so the cap
                            // applies to the whole home. Once the count reaches
                            // MAX_ART_TILES_COUNTS, every later section gets no tiles but is still
                            // added, empty.
                            if (tileCount == MAX_ART_TILES_COUNTS)
                            {
                                ArtLog.E($"Frame Server Side reply more than {MAX_ART_TILES_COUNTS} tiles, skip {MAX_ART_TILES_COUNTS}+ items at Home Side!");
                                break;
                            }
                            ArtLog.E($"         item [{item2.MainText}] [{item2.DeepLinkInfo.ToString()}] [{item2.ThumbUrl}] [{item2.ThumbPath}]");
                            // Items with neither a thumbnail URL nor a path are skipped and not
                            // counted, so positions stay consecutive: items A, B without an image,
                            // and C get positions 0 and 1.
                            if (!string.IsNullOrEmpty(item2.ThumbUrl) || !string.IsNullOrEmpty(item2.ThumbPath))
                            {
                                uisection.tiles.Add(BuildItemTile(item2, itemIndex, section.CategoryID, section.DynamicType));
                                itemIndex++;
                                tileCount++;
                            }
                        }
                        row.sections.Add(uisection);
                    }
                    // rowIndex advances and the row is added even when every one of its sections
                    // was dropped.
                    rowIndex++;

                    rows.Add(row);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when a rebuild is needed: no result, a config change flag, no known
        /// version, or a server or DB version that differs from the current one.
        /// </summary>
        bool CheckHomeVersion(FrameContentDataSyncResult result, string dbHomeConfigVersion)
        {
            // The checks run in order and the first match decides; a null result is tested first,
            // so the later reads of result never see null.
            if (result == null)
            {
                ArtLog.I("[HomeVersion][Need update] result is null");
                return true;
            }
            // Either change flag forces a rebuild even when every version string matches.
            if (result.ChangedHomeConfig || result.ChangedHomeOnlyAmbient)
            {
                ArtLog.I($"[HomeVersion][Need update] ChangedHomeConfig({result.ChangedHomeConfig}),ChangedHomeOnlyAmbient({result.ChangedHomeOnlyAmbient})");
                return true;
            }
            // An empty homeconfigVersion forces a rebuild whatever the other versions are.
            if (string.IsNullOrEmpty(homeconfigVersion))
            {
                ArtLog.I("[HomeVersion][Need update] current home version is null!");
                return true;
            }
            // An empty server version skips this comparison, leaving only the DB check: current 5,
            // server 5 and DB 4 still return true.
            if (!string.IsNullOrEmpty(result.HomesConfigVersion))
            {
                if (homeconfigVersion != result.HomesConfigVersion)
                {
                    ArtLog.I($"[HomeVersion][Need update] current({homeconfigVersion}) is not same to server result({result.HomesConfigVersion})");
                    return true;
                }
            }
            if (homeconfigVersion != dbHomeConfigVersion)
            {
                ArtLog.I($"[HomeVersion][Need update] current({homeconfigVersion}) is not same to db verion({dbHomeConfigVersion})");
                return true;
            }
            // Reaching here means the current version, the DB version and, when present, the
            // server version all agree, for example all at 12.
            ArtLog.E($"[HomeVersion][No update] current({homeconfigVersion}),db({dbHomeConfigVersion}),server_result({result.HomesConfigVersion})");
            return false;
        }

        /// <summary>
        /// it will updating the home row data from database, since it can get checking parama, will use faster way
        /// </summary>
        /// <returns></returns>
        /// <since_tizen>5</since_tizen>
        bool SyncFrameHomeData(FrameContentDataSyncResult result = null)
        {
            try
            {
                int tileCount = 0;
                // True when no preview object exists yet on this instance.
                bool not_have_data = previewObj == null ? true : false;

                // A null result means a local request. It forces every block to refresh, and it
                // also guards the later result.Changed... reads against null.
                bool dataNeedForceUpdate = (not_have_data || result == null);

                // A null result discards the old object, so a local request rebuilds every block
                // from scratch; with a result, the existing object is updated in place.
                if (previewObj == null || result == null)
                {
                    previewObj = new HomeUIData();
                }

                ////preview json object
                previewObj.app_pkg_name = Config.Define.ApplicationID.ArtApp;
                // Reset on every sync, so a CategoryUpdate type left by UpdateFrameSection does
                // not carry over.
                previewObj.data_update_type = (int)HomeDataUpdateType.News;

                ArtLog.E($"({not_have_data}) result:{result}");

                // The database's HomeVersion is read once, so the version check and the database
                // branch use the same string.
                DBControl.Instance.GetBasicInfoValue(out string dbHomeConfigVersion, "HomeVersion");
                // With an existing object and a null result, rows are still rebuilt, because
                // CheckHomeVersion returns true for null.
                if (not_have_data || CheckHomeVersion(result, dbHomeConfigVersion))
                {
                    List<HomeUIRow> rows = null;
                    bool allSuccess = false;
                    // A result without HomescreenConfigInfo takes the database branch as well.
                    if (result != null && result.HomescreenConfigInfo != null)
                    {
                        // allSuccess stays false when the build fails, so homeconfigVersion is
                        // then left as it was.
                        if (UpdateHomescreenFromSyncResult(out rows, out allSuccess, ref tileCount, result.HomescreenConfigInfo) && (rows != null))
                        {
                            // Rows are replaced only on success; on failure the previous rows
                            // stay, or there are none on a fresh object.
                            previewObj.rows = rows;
                            ArtLog.E($" [homeconfigVersion][result] if allSuccess({allSuccess}) is true, update ({homeconfigVersion})=>({result.HomesConfigVersion})");
                            // The server version is adopted only when every section built, so a
                            // partial build is retried on the next sync.
                            if (allSuccess)
                            {
                                homeconfigVersion = result.HomesConfigVersion;
                            }
                        }
                    }
                    else
                    {
                        if (UpdateHomescreenFromDB(out rows, ref tileCount) && (rows != null))
                        {
                            previewObj.rows = rows;
                            ArtLog.E($" [homeconfigVersion][db] update ({homeconfigVersion})=>({dbHomeConfigVersion})");
                            // The database branch adopts the database version as soon as rows were
                            // built, with no all-success condition.
                            homeconfigVersion = dbHomeConfigVersion;
                        }
                    }
                }

                //update mediator info
                if (dataNeedForceUpdate || result.ChangedMediatorInfo || previewObj.MediatorInfo == null)
                {
                    // Each block refreshes when forced, when the result flags a change, or while
                    // the block is still empty; a failed fetch keeps the previous value.
                    if (DataManager.Instance.GetMediatorInfo(out var info))
                    {
                        ArtLog.E($"{info}");
                        previewObj.MediatorInfo = info;
                    }
                }

                // The trial status has no change flag in the result, so with a result it refreshes
                // only while it is empty.
                if (dataNeedForceUpdate || (previewObj.AutoFreeTrialStatus == null))
                {
                    if (DataAutoFreeTrial.Instance.GetAutoFreeTrialStatus(out var status))
                    {
                        ArtLog.E($"{status}");
                        previewObj.AutoFreeTrialStatus = status;
                    }
                }

                if (dataNeedForceUpdate || result.ChangedAutoFreetrialMessage || previewObj.AutoFreeTrialMessage == null)
                {
                    if (DBControl.Instance.GetAutoFreeTrialMessage(out var msg, MessageType.DuringTrial1))
                    {
                        ArtLog.E($"{msg}");
                        previewObj.AutoFreeTrialMessage = msg;
                    }
                }

                DBControl.Instance.GetBasicInfoValue(out string dynamicThumbnailVersionFromDB, "DynamicThumbnailVersion");
                // The dynamic thumbnail also refreshes when the database version differs from the
                // one last built, for example built 7 and DB 8.
                if (dataNeedForceUpdate || result.ChangedDynamicThumbnail || previewObj.DynamicThumbnail == null ||
                    string.IsNullOrEmpty(dynamicThumbnailVersion) || dynamicThumbnailVersionFromDB != dynamicThumbnailVersion)
                {
                    if (DataManager.Instance.GetDynamicThumbnailInfo(out var thumbnaiInfo))
                    {
                        ArtLog.E($"{thumbnaiInfo}");
                        ArtLog.E($" [DynamicThumbVersion] update ({dynamicThumbnailVersion})=>({dynamicThumbnailVersionFromDB})");
                        previewObj.DynamicThumbnail = thumbnaiInfo;
                        // The remembered version moves only when the fetch succeeded, so a failed
                        // fetch is tried again on the next sync.
                        dynamicThumbnailVersion = dynamicThumbnailVersionFromDB;
                    }
                }

                ArtLog.E($">>>>>>>>>>>  Totally  [{tileCount}] tiles were generated for Art HOME!");
                // The whole object's string form is compared, so a change in any block, not only
                // the rows, leads to UpdateHomeData.
                string curStr = previewObj.ToString();
                if (previewStrCacheStr != curStr)
                {
                    UpdateHomeData("HomeDataUpdated", curStr);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception is logged by its stack trace and reported as false; blocks already
                // assigned to previewObj stay as they are.
                ArtLog.E(e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Builds rows from the server sync result. Each row keeps its position even when it has no
        /// sections. allSuccess is false if any row or section failed. It returns false only for an
        /// empty row list.
        /// </summary>
        bool UpdateHomescreenFromSyncResult(out List<HomeUIRow> rows, out bool allSuccess, ref int tileCount, List<HomeRow> homeInfo)
        {
            allSuccess = true;//default
            // The same chipset check as the database path, but with a 300 ms pause before each
            // row.
            bool reduceDelay = Config.Chipset == "KANTSU2E";//for preload issue
            rows = new List<HomeUIRow>();
            ArtLog.E($"total {homeInfo.Count} row");
            if (homeInfo.Count == 0)
            {
                ArtLog.E("row count is 0, don't update content db");
                // An empty server row list returns false, and previewObj keeps its rows and
                // version.
                return false;
            }
            //remove deleted category ids
            DBControl.Instance.GetDeletedCategoryIDList(out List<string> deletedCategoryIDs);
            // Fetched once and passed to every row, so all sections use the same deleted IDs and
            // disclaimer state.
            bool isFramePrivacyDisclaimerAgreed = VconfKeyUtil.IsFramePrivacyDisclaimerAgreed();

            int rowIndex = 1;
            foreach (var rowItem in homeInfo)
            {
                ArtLog.I($"sleep +");
                if (reduceDelay)
                {
                    Thread.Sleep(300);
                }
                ArtLog.I($"sleep -");
                ArtLog.E($" row [{rowItem.RowID}]");

                HomeUIRow row = new HomeUIRow();

                // &= keeps allSuccess false from the first failing row onward, while later rows
                // are still built.
                allSuccess &= UpdateSectionFromSyncResult(ref row, ref tileCount, rowItem, rowItem.RowID, rowIndex, deletedCategoryIDs, isFramePrivacyDisclaimerAgreed);

                rowIndex++;

                rows.Add(row);
            }
            return true;
        }

        /// <summary>
        /// Fills the row passed by ref. It returns false when the row has no sections, or when any
        /// section's item query fails or yields nothing. Deleted sections and a missing local album
        /// are skipped without marking failure.
        /// </summary>
        bool UpdateSectionFromSyncResult(ref HomeUIRow row, ref int tileCount, HomeRow rowItem, string rowID, int rowIndex, List<string> deletedCategoryIDs, bool isFramePrivacyDisclaimerAgreed)
        {
            row.row_id = "ROW_" + rowID;
            row.position = rowIndex;
            // ID, position and an empty section list are set before the validity check, so even a
            // failed row is complete enough to add.
            row.sections = new  List<HomeUISection>();

            if (rowItem.SectionList == null || rowItem.SectionList.Count <= 0)
            {
                ArtLog.E($"  row [{rowID}]  skip! rowItem.SectionList invalid!");
                return false;
            }

            bool result = true;

            foreach (HomeSection item in rowItem.SectionList)
            {
                if (deletedCategoryIDs.Contains(item.SectionID))
                {
                    ArtLog.E($"     section [{item.SectionID}] [{item.SectionName}] skip! deletedCategoryIDs contains!");
                    continue;
                }

                ArtLog.E($"     section [{item.SectionID}] [{item.SectionName}]");

                HomeUISection section = new HomeUISection();

                // For the my album section, the local category is used in place of the server
                // entry. Its ID is written back into item, so the item query below uses it. The
                // section is skipped when no such category exists.
                if (item.SectionType == "SEC_AMBIENT_MY_ALBUM")
                {
                    if (!DataCategory.Instance.GetCategoryByType(out var category, "SEC_AMBIENT_MY_ALBUM"))
                        continue;

                    item.SectionID = category.CategoryID;
                    section.id = category.CategoryID;
                    section.title = string.IsNullOrEmpty(category.CategoryName) ? category.CategoryID : category.CategoryName;
                    section.english_title = category.EnglishName;
                    NumericUtil.TryParse(category.Order, out int temp);
                    section.position = temp;
                    section.section_id = category.Tag == null ? item.SectionID : string.Join("_", category.Tag);
                }
                else
                {
                    section.id = item.SectionID;
                    section.title = string.IsNullOrEmpty(item.SectionName) ? item.SectionID : item.SectionName;
                    section.english_title = item.SectionEnglishName;
                    NumericUtil.TryParse(item.SectionOrder, out int temp);
                    section.position = temp;
                    section.section_id = item.SectionID;
                }

                List<BrowserItem> itemList;
                // A failed or empty query drops the section and marks the row as failed, which
                // keeps the server version from being adopted.
                if (!DataHomeFrame.Instance.GetHomeItemListFromHomeSection(out itemList, item, deletedCategoryIDs, isFramePrivacyDisclaimerAgreed) || itemList.Count == 0)
                {
                    result = false;
                    continue;
                }

                // As in the database path, the last section with items sets the row property.
                row.property = GetSectionProperty(item.SectionType);
                section.section_category_type = item.SectionType;
                section.section_dynamic_type = item.DynamicType;
                int itemIndex = 0;
                section.tiles = new List<HomeUITile>();
                foreach (BrowserItem item2 in itemList)
                {
                    // The same whole-home cap as in the database path, counted through the shared
                    // tileCount.
                    if (tileCount == MAX_ART_TILES_COUNTS)
                    {
                        ArtLog.E($"Frame Server Side reply more than {MAX_ART_TILES_COUNTS} tiles, skip {MAX_ART_TILES_COUNTS}+ items at Home Side!");
                        break;
                    }
                    ArtLog.E($"         item [{item2.MainText}] [{item2.DeepLinkInfo.ToString()}] [{item2.ThumbUrl}] [{item2.ThumbPath}]");
                    if (!string.IsNullOrEmpty(item2.ThumbUrl) || !string.IsNullOrEmpty(item2.ThumbPath))
                    {
                        // For the album branch, item.SectionID here is the local category ID
                        // written back above.
                        section.tiles.Add(BuildItemTile(item2, itemIndex, item.SectionID, item.DynamicType));
                        itemIndex++;
                        tileCount++;
                    }
                }
                row.sections.Add(section);
            }
            return result;
        }

        /**
         * Description : Update Home Screen, Which update Section for spec category
         * Description2 : this function will be only called by server side
         */
        void UpdateFrameRecentConent()
        {
            try
            {
                if (previewObj != null)
                {
                    // Prefers the SEC_LAST_CONTENT category and falls back to SEC_RECENT_ALL when
                    // the first lookup gives an empty ID.
                    string sectionCategoryType = "SEC_LAST_CONTENT";
                    DataCategory.Instance.GetCategoryIDByType(sectionCategoryType, out string sectionUpdateItemCategory);
                    if (string.IsNullOrEmpty(sectionUpdateItemCategory))
                    {
                        sectionCategoryType = "SEC_RECENT_ALL";
                        DataCategory.Instance.GetCategoryIDByType(sectionCategoryType, out sectionUpdateItemCategory);
                    }
                    ArtLog.E($"{sectionCategoryType} / {sectionUpdateItemCategory}");
                    // If the ID is still empty after both lookups, UpdateFrameSection logs and
                    // returns without a change.
                    UpdateFrameSection(sectionUpdateItemCategory);
                }
                else
                {
                    ArtLog.E($"call UpdateFrameRecentConent when previewObj is null , just call SyncFrameContentDB");
                    // With no preview object there is nothing to patch, so a full build runs with
                    // a null result, which forces every block.
                    SyncFrameHomeData();
                }

            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
        }

        /// <summary>
        /// Publishes even when the status is unchanged; it does not compare against the cache.
        /// </summary>
        void SyncMembershipStatus()
        {
            try
            {
                // With a preview object, only the trial status is replaced and the whole object is
                // sent again.
                if (previewObj != null)
                {
                    DataAutoFreeTrial.Instance.GetAutoFreeTrialStatus(out var freeTrialInfo);
                    previewObj.AutoFreeTrialStatus = freeTrialInfo;

                    UpdateHomeData("MemStatusUpdate", previewObj.ToString());
                }
                else
                {
                    ArtLog.E($"call SyncMembershipStatus when previewObj is null , just call SyncFrameContentDB");
                    // Without one, a full build runs instead, which loads the trial status as
                    // well.
                    SyncFrameHomeData();
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
        }

        /// <summary>
        /// Description : Update Home Screen, Which update Section for spec category
        /// Caution : only for frame
        /// Description2 : this function will be only called by server side
        /// </summary>
        /// <param name="sectionCategoryID"></param>
        void UpdateFrameSection(string sectionCategoryID)
        {
            ArtLog.E("+");
            if (string.IsNullOrEmpty(sectionCategoryID))
            {
                ArtLog.E($"sectionCategory can't be null or empty");
                return;
            }

            try
            {
                if (previewObj != null)
                {
                    //Request DB for checking item in category
                    DBControl.Instance.GetCategoryItem(out Category temp, sectionCategoryID);
                    if (temp == null)
                    {
                        ArtLog.E($"the category[{sectionCategoryID}] is not exists !");
                        return;
                    }

                    // Looks through every row and section for a section whose id matches. The
                    // first one whose item query succeeds is rebuilt and the method returns; a
                    // failed query moves on to the next match.
                    foreach (var x in previewObj.rows)
                    {
                        foreach (var y in x.sections)
                        {
                            if (y.id == sectionCategoryID)
                            {
                                if (DataHomeFrame.Instance.GetHomeItemList(out var contentList, temp))
                                {
                                    int order = 0;
                                    // Tiles are rebuilt from scratch without the home-wide tile
                                    // cap, and positions count only the items that have an image.
                                    y.tiles = new List<HomeUITile>();
                                    foreach (var item2 in contentList)
                                    {
                                        ArtLog.E($"item [{item2.MainText}] [{item2.DeepLinkInfo.ToString()}] [{item2.ThumbUrl}] [{item2.ThumbPath}]");
                                        if (!string.IsNullOrEmpty(item2.ThumbUrl) || !string.IsNullOrEmpty(item2.ThumbPath))
                                        {
                                            y.tiles.Add(BuildItemTile(item2, order, temp.CategoryID, temp.DynamicType));
                                            order++;
                                        }
                                    }
                                    // The type stays CategoryUpdate on previewObj until the next
                                    // full sync sets it back to News.
                                    previewObj.data_update_type = (int)HomeDataUpdateType.CategoryUpdate;
                                    string curStr = previewObj.ToString();
                                    if (previewStrCacheStr != curStr)
                                    {
                                        UpdateHomeData("HomeDataUpdated", curStr);
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no preview object, nothing is rebuilt and nothing is sent.
                    ArtLog.E($"call update section when previewObj is null");
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.StackTrace);
            }
        }

        /// <summary>
        /// Maps a category-type item to a FrameCategory tile. The thumbnail goes to image_url when
        /// StringStartWithHttp accepts it, otherwise ThumbPath goes to image_path, never both.
        /// </summary>
        HomeUITile BuildCategoryTile(BrowserItem item, int position, string parentCategoryID, string parentDynamicType)
        {
            HomeUITile tile = new HomeUITile();
            tile.extra_app_id = item.ItemID;
            tile.title = item.MainText;
            if (StringStartWithHttp(item.ThumbUrl))
            {
                tile.image_url = item.ThumbUrl;
            }
            else
            {
                tile.image_path = item.ThumbPath;
            }

            tile.subtitle = item.SubText;
            tile.tile_type = HomeUITileManager.TypeString(HomeUITileManager.HomeUITileType.FrameCategory);
            tile.position = position;
            tile.tile_id = item.ItemID;

            tile.frame_tile_info = new HomeUITileFrameInfo();
            // The tag falls back to the item ID when empty, and entity_title falls back to
            // MainText when no English name is set.
            tile.frame_tile_info.tag = string.IsNullOrEmpty(item.Tag) ? item.ItemID : item.Tag;
            tile.frame_tile_info.tile_category_type = item.TypeString;
            tile.frame_tile_info.tile_category_dynamic_type = parentDynamicType;
            // group_tag is the ID of the section the tile was built for.
            tile.frame_tile_info.group_tag = parentCategoryID;
            tile.frame_tile_info.entity_title = string.IsNullOrEmpty(item.EnglishName) ? item.MainText : item.EnglishName;
            //deep link info will also be delivered to 3rd party ap if
            //this tile is been selected
            tile.deep_link_info = new HomeUITileDeeplinkInfo();
            // All five deep link fields are copied straight from the item's DeepLinkInfo, which is
            // dereferenced here and so must not be null.
            tile.deep_link_info.deep_link_type = item.DeepLinkInfo.ContentType;
            tile.deep_link_info.deep_link_command = item.DeepLinkInfo.Command;
            tile.deep_link_info.deep_link_id = item.DeepLinkInfo.ID;
            tile.deep_link_info.deep_link_mode = item.DeepLinkInfo.Mode;
            tile.deep_link_info.deep_link_extra = item.DeepLinkInfo.Extra;
            return tile;
        }

        /// <summary>
        /// Maps a content item to a FrameContent tile. A thumbnail that StringStartWithHttp rejects
        /// goes into both image_url and image_path, unlike in category tiles.
        /// </summary>
        HomeUITile BuildContentTile(BrowserItem item, int position, string parentCategoryID, string parentDynamicType)
        {
            HomeUITile tile = new HomeUITile();
            tile.extra_app_id = item.ItemID;
            if (StringStartWithHttp(item.ThumbUrl))
            {
                tile.image_url = item.ThumbUrl;
            }
            else
            {
                tile.image_url = item.ThumbPath;
                tile.image_path = item.ThumbPath;
            }
            tile.title = item.MainText;
            tile.subtitle = item.SubText;
            tile.tile_type = HomeUITileManager.TypeString(HomeUITileManager.HomeUITileType.FrameContent);
            tile.type = item.TypeString;
            tile.position = position;
            // Template app tiles get a trailing '#' on the tile ID, so they stay distinct from
            // other items with the same ID.
            tile.tile_id = item.ItemID + (item.DeepLinkInfo.ContentType == DeepLinkDefine.ContentTypeTemplateApp ? "#" : "");

            //deep link info will also be delivered to 3rd party ap if
            //this tile is been selected
            tile.deep_link_info = new HomeUITileDeeplinkInfo();
            tile.deep_link_info.deep_link_type = item.DeepLinkInfo.ContentType;
            tile.deep_link_info.deep_link_command = item.DeepLinkInfo.Command;
            tile.deep_link_info.deep_link_id = item.DeepLinkInfo.ID;
            tile.deep_link_info.deep_link_mode = item.DeepLinkInfo.Mode;
            tile.deep_link_info.deep_link_extra = item.DeepLinkInfo.Extra;

            tile.frame_tile_info = new HomeUITileFrameInfo();
            // Content tiles carry only entity_id and group_tag in frame_tile_info; the tag and
            // category fields stay unset.
            tile.frame_tile_info.entity_id = item.ItemID;

            tile.frame_tile_info.group_tag = parentCategoryID;

            return tile;
        }


        /// <summary>
        /// Both builders take the same arguments; the choice rests on item.Type alone.
        /// </summary>
        HomeUITile BuildItemTile(BrowserItem item, int position, string parentCategoryID, string parentDynamicType)
        {
            // This relies on enum order: every type declared after SimpleCategory is treated as a
            // category tile.
            if (item.Type > BrowserItemType.SimpleCategory)
            {
                return BuildCategoryTile(item, position, parentCategoryID, parentDynamicType);
            }
            else
                return BuildContentTile(item, position, parentCategoryID, parentDynamicType);
        }
    }


}
