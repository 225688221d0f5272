/*
 * Builds the home screen's ordered list of category rows from a server response, keeps the row
 * ids, tags and positions in local storage, and schedules the next full refetch. ParseHomeHeader
 * turns the polling header into the timer interval. ParseHomeData then takes parseDataLock, may
 * drop the response and queue a config refetch, and otherwise resets state through Initialize. It
 * dispatches each group through ParseDataEachType, appends the options row, writes the id list,
 * and clears data for rows that disappeared. Static fields carry row tags and positions between
 * parses and into the cache. The removal methods post their work to the main thread and prune the
 * cached id list in place.
 */
using ContentsBrowser.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace ContentsBrowser
{
    /// @brief ContentsBrowser.
    public class ViewModel
    {
        /// <summary>
        /// Maps a dedicated app id to its group tag. ParseDedicatedAppRow fills it with TryAdd, so
        /// for a duplicated app id the first tag wins. Initialize empties it, and
        /// WriteDedicatedListToCache serializes it.
        /// </summary>
        public static Dictionary<string,string> DedicatedRowGroupTag = new Dictionary<string, string>();
        /// <summary>
        /// Maps an app id, or "OnNow", to a 1-based "(position/total)" string. For example, the
        /// group at index 2 of 8 groups is stored as "(3/8)".
        /// </summary>
        public static Dictionary<string,string> DedicatedRowPosition = new Dictionary<string, string>();
        /// <summary>
        /// Initialize never clears this tag, so it keeps the last Sponsored row's tag when a later
        /// response has no Sponsored group.
        /// </summary>
        public static string SponsoredRowGroupTag = "";
        /// <summary>
        /// Stored as "position/total" without parentheses. For example, index 0 of 5 groups gives
        /// "1/5".
        /// </summary>
        public static string SponsoredRowPosition = "";
        public static string LayoutID = "";
        /// <summary>
        /// Holds the number of groups in the response as a string, including groups that are later
        /// skipped. It is set before the parse loop, so every position string uses the current
        /// total.
        /// </summary>
        public static string categoryCount = "";

        public static int TileBaseCount = 0;

        /// <summary>
        /// Holds the app ids of accepted dedicated rows in parse order. It is persisted as a
        /// '|'-joined string, and RemoveDedicatedRow deletes entries from it.
        /// </summary>
        public static List<string> DedicatedList = new List<string>();
        /// <summary>
        /// Written to the cache as JSON only when non-empty. It is cleared by Initialize and by
        /// RemoveTVPlusRow.
        /// </summary>
        public static List<string> tvplusRowList = new List<string>();

        /// <summary>
        /// Rows in display order. Each category is given categoryList.Count before it is added, so
        /// that value is its own index and adding order decides the index. After a successful parse
        /// the options row is always last.
        /// </summary>
        public List<CategoryBase> categoryList;

        private static ViewModel instance = new ViewModel();

        public string homeStartTime = "";

        /// <summary>
        /// Serializes Initialize with the body of ParseHomeData. C# locks are reentrant on the
        /// owning thread, so ParseHomeData can call Initialize while it already holds this lock.
        /// </summary>
        private static object parseDataLock = new object();
        /// <summary>
        /// Guards only the queuing of a refetch in UpdateAllDataTimerTick, not the fetch itself.
        /// </summary>
        private static object updateAllDataTimerLock = new object();

        /// <summary>
        /// Counts config refetches from CheckCHMapHash and CheckConfigRequired. It is incremented
        /// when the queued worker task runs. While it is 0, a hash mismatch or config_required
        /// drops the response; once it is non-zero, parsing continues. Nothing in this class resets
        /// it.
        /// </summary>
        private uint configCalledCount = 0;
        public static ViewModel Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Rebuilt by each GetRemovePMDataList call with the ids of rows that vanished since the
        /// previous response.
        /// </summary>
        private List<string> removeIDList = new List<string>();

        ///
        /// homeTimer
        ///
        private uint updateAllDataInterval = CommonDefines.TIMER_UPDATE_ALL_DATA;

        ///
        /// Next Polling Interval
        ///
        private uint next_polling_interval = 3600;

        /// <summary>
        /// Records the group type of index 0, but only when that group has both a type and an id.
        /// </summary>
        private string firstRow = "";

        /// cachedCategoryIDList is for caching data
        ///
        ///structure of cachedCategoryIDList Eample:
        ///
        ///{
        ///   "items": ["OnNow", "group_tag_11", "group_tag_12", "group_tag_13"}
        ///}
        ///

        private SafeJsonElement cachedCategoryIDList = new SafeJsonElement();

        /// <summary>
        /// Only creates the empty row list and logs the device tier. No rows exist until
        /// ParseHomeData succeeds.
        /// </summary>
        public ViewModel()
        {
            categoryList = new List<CategoryBase>();
            if (Utility.Instance.IsLiteMode())
            {
                FSLogger.InfoC("[CBHome] low end device");
            }
            else
            {
                FSLogger.InfoC("[CBHome] high end device");
            }
        }

        /// <summary>
        /// Resets the per-parse state under parseDataLock. It does not reset the Sponsored fields,
        /// cachedCategoryIDList or categoryCount.
        /// </summary>
        private void Initialize()
        {
            FSLogger.InfoC("[CBHome] parseDataLock.Lock wait");
            lock (parseDataLock)
            {
                FSLogger.InfoC("[CBHome] Initialize start thread = %d1", Thread.CurrentThread.ManagedThreadId);

                // Stopping the full-refetch timer first keeps a tick from starting a fetch while
                // the rows are half cleared. ParseHomeData restarts this timer at the end of a
                // successful parse.
                TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.UPDATE_ALL_DATA);
                FSLogger.InfoC("[CBHome] TileBase count = %d1",TileBaseCount);
                categoryList.Clear();
                DedicatedRowGroupTag?.Clear();
                DedicatedRowPosition?.Clear();
                DedicatedList?.Clear();
                tvplusRowList?.Clear();
                // The on-air, home-data and change-lock timers are stopped too. Nothing in this
                // class starts them again.
                TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.UPDATE_ON_AIR);
                TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.UPDATE_HOME_DATA);
                TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.CHANGE_LOCK);
                Utility.Instance.InitCurrentTime();
                FSLogger.InfoC("[CBHome] TileBase count = %d1, nitialize End ThreadID = %d2",TileBaseCount, Thread.CurrentThread.ManagedThreadId);
            }
            FSLogger.InfoC("[CBHome] parseDataLock.unLock");
        }

        /// <summary>
        /// Scans the groups array linearly for any element whose group_type is "LiveContent". An
        /// empty array returns false.
        /// </summary>
        private bool ExistLiveContentRow(SafeJsonElement data)
        {
            for ( int i = 0; i < data.Count; i++ )
            {
                if( (string)data[i]["group_type"] == "LiveContent" )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Entry point for a home response. A parse only happens when rsp.stat is "ok" and a
        /// payload exists. A return from the config checks leaves the whole method, skipping the
        /// cache save. Any exception from the steps below goes to the outer catch, which ends the
        /// parse with only a log.
        /// </summary>
        public void ParseHomeData(SafeJsonElement data, bool bCheckFetchData = false)
        {
            try
            {
                Utility.Instance.PerformanceCheck("ViewModel_ParseHomeData_START");
                // Reset before locking so that, when the response has no ContinueWatching group,
                // the tag stays empty rather than keeping the last response's tag.
                ContinueWatchingMgr.Instance.CWGroupTag = "";
                FSLogger.InfoC("[CBHome] parseDataLock.Lock wait");
                lock (parseDataLock)
                {
                    FSLogger.InfoC("[CBHome] parseDataLock.Lock get, ParseHomeData Start ThreadID = %d1" ,Thread.CurrentThread.ManagedThreadId);
                    FSLogger.InfoC("[CBHome] HomeStartTime : %s1", homeStartTime);
                    // Casting a missing stat to string yields null, which fails the "ok"
                    // comparison, so the whole parse is skipped.
                    if ((string)data["rsp"]["stat"] == "ok" && data["rsp"]["payload"] != null)
                    {
                        FSLogger.InfoC("[CBHome]");
                        if (data["rsp"]["payload"]["config_detail"] != null)
                        {
                            try
                            {
                                // Short-circuit order matters. When the hash check queues a
                                // refetch, the config_required check is not run, and returning
                                // drops this response in favour of the refetched one. An exception
                                // from either check is logged, and parsing then continues with
                                // this response.
                                if (CheckCHMapHash(data) || CheckConfigRequired(data))
                                {
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                FSLogger.ErrorC("[CBHome] parse config data error : %s1", ex.Message);
                            }
                        }

                        SafeJsonElement groups = data["rsp"]["payload"]["groups"];

                        // A null groups array makes the lifted comparison false, so it lands in
                        // the error branch like an empty array. Either way the current rows are
                        // kept, because Initialize has not run yet.
                        if (groups?.Count > 0)
                        {
                            categoryCount = groups.Count.ToString();

                            FSLogger.InfoC("[CBHome] All groups count = %d1", groups.Count);

                            // Called only after the groups are known to be non-empty, so a bad
                            // response never wipes the rows on screen.
                            Initialize();
                            Utility.Instance.LayoutID = data["rsp"]["payload"]["page_id"]?.ToString();

                            FSLogger.InfoC("[CBHome] layoutID = %s1", Utility.Instance.LayoutID);

                            // Must be read before WriteIdListInCache overwrites the key. It
                            // supplies both the no_update cache lookup and the diff done by
                            // GetRemovePMDataList.
                            string previousSavedData = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST);
                            FSLogger.InfoC("[CBHome] previousSavedData = %s1", previousSavedData);
                            cachedCategoryIDList = JsonMapper.ToObject(previousSavedData);
                            FSLogger.InfoC("[CBHome] cachedCategoryIDList = %s1", cachedCategoryIDList?.ToString());
                            ContinueWatchingMgr.Instance.ParseCWCPList(data);
                            // Groups are parsed in server order. The index decides OnNow
                            // eligibility and the position strings, and skipped groups leave no
                            // row.
                            for (int i = 0 ; i < groups.Count ; i++)
                            {
                                ParseDataEachType(groups, i);
                            }

                            // Appended after every server group, so the options row is always the
                            // last category.
                            ParseOptionTypeRow();

                            FSLogger.InfoC("[CBHome] category count = %d1", categoryList.Count);

                            PrinoRiaLayer.instance.isReadyToPaseData = true;

                            // The id list is written from a snapshot of the rows at this point.
                            List<CategoryBase> categoryListCopy = new List<CategoryBase>(categoryList);

                            // Must precede GetRemovePMDataList, which reads the freshly written id
                            // list back from storage as the current list.
                            WriteIdListInCache(categoryListCopy);

                            PrinoRiaLayer.UpdateLayer();

                            // Compares the id list saved by the previous parse with the one just
                            // written, and drops data for rows that are gone.
                            GetRemovePMDataList(previousSavedData);

                            // The update token is stored in its string form. When the payload has
                            // no token, the cached one stays.
                            if (data["rsp"]["payload"]["updatetoken"] != null)
                            {
                                FSLogger.InfoC("[CBHome] old Updatetoken = %s1", CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_HOME_UPDATETOKEN));
                                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_HOME_UPDATETOKEN, "" + data["rsp"]["payload"]["updatetoken"]);
                                FSLogger.InfoC("[CBHome] new Updatetoken = %s1", CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_HOME_UPDATETOKEN));
                            }

                            // The timer restarts only after a successful parse. It uses the
                            // interval last set by ParseHomeHeader, or TIMER_UPDATE_ALL_DATA when
                            // no header has been parsed.
                            RestartUpdateAllDataTimer(updateAllDataInterval);
                            // Preference data is requested only when its cache is invalid and the
                            // device country code is US or IN.
                            if (!PreferenceMgr.Instance.PreferCacheValid())
                            {
                                FSLogger.InfoC("[CBHome] fetch prefer data");
                                string sCountryCode = DeviceInfo.Instance.CountryCode;
                                if( sCountryCode == "US" || sCountryCode == "IN" )
                                {
                                    ServerRequestMgr.Instance.FetchPreferDataSRM();
                                }
                            }

                            SetNeedToFetchError();

                        }
                        else
                        {
                            FSLogger.InfoC("[CBHome] data error!!!");
                        }
                        FSLogger.InfoC("[CBHome] ParseHomeData End ThreadID = %d1", Thread.CurrentThread.ManagedThreadId);

                    }
                }
                FSLogger.InfoC("[CBHome] parseDataLock.unLock");
                Utility.Instance.PerformanceCheck("ViewModel_ParseHomeData_END");
                // Runs after the lock is released. It also runs when stat is not "ok" or the
                // groups are empty, but not when a config check returned early.
                SaveCacheDataAfterParsing();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] exception message = %s1",  e.Message);
            }
        }

        /// <summary>
        /// Sets needToFetchChError from the device state. A non-MBR device with no channels gets 1
        /// when a lineup id exists and the flag is still 0, so an existing 2 is never lowered, and
        /// 2 when no lineup id exists. An MBR device always gets 2. A non-MBR device with channels
        /// leaves the flag as it is.
        /// </summary>
        private void SetNeedToFetchError()
        {
            if (DeviceInfo.Instance.IsMbrDeviceType == false && DeviceInfo.Instance.ChannelListCount <= 0)
            {
                if (!string.IsNullOrEmpty(DeviceInfo.Instance.LineupID))
                {
                    if (PrinoRiaLayer.instance.needToFetchChError == 0)
                    {
                        PrinoRiaLayer.instance.needToFetchChError = 1;
                    }
                }
                else
                {
                    PrinoRiaLayer.instance.needToFetchChError = 2;
                }
            }
            else if (DeviceInfo.Instance.IsMbrDeviceType == true)
            {
                PrinoRiaLayer.instance.needToFetchChError = 2;
            }
        }

        /// <summary>
        /// When no_update is "true" in any letter case and the id was in the previous cached list,
        /// adds a placeholder CategoryBase of type NONE and returns true so the caller skips real
        /// parsing. The placeholder keeps the row's index, and its id goes into the new cached
        /// list, so its existing data is not removed. A no_update group missing from the cache is
        /// parsed normally.
        /// </summary>
        private bool IsNoUpdateTrueAndNotNeedUpdateRow(string noUpdate, string groupId)
        {
            bool result = false;
            // noUpdate is null when a group has no no_update field, which counts as not set.
            if ("True".Equals(noUpdate, StringComparison.OrdinalIgnoreCase) && FindInCache(groupId))
            {
                FSLogger.ErrorC("[CBHome] noUpdate is true and groupid = %s1 find in cache", groupId);
                CategoryBase category = new CategoryBase(groupId, CategoryBase.GROUP_TYPE.NONE, "");
                categoryList.Add(category);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Dispatches one group to its row parser by group_type. A group without a type or an id
        /// adds no row, but it still counts in categoryCount, so later positions keep the server's
        /// numbering.
        /// </summary>
        private void ParseDataEachType(SafeJsonElement groupsData, int index)
        {
            if (string.IsNullOrEmpty((string)groupsData[index]["group_type"]) || string.IsNullOrEmpty((string)groupsData[index]["group_id"]))
            {
                FSLogger.ErrorC("[CBHome] group_type or group_id is null");
                return;
            }

            // Each valid group pauses the calling thread for 100 ms while parseDataLock is held.
            // Ten groups add about a second to the parse.
            Thread.Sleep(100);
            string groupType = (string)groupsData[index]["group_type"];
            FSLogger.ErrorC("[CBHome] index is %d1, group type is = %s1, group_id = %s2, noupdate = %s3, count =%s4, group_title = %s5",
                                                            index,
                                                            groupType,
                                                            groupsData[index]["group_id"]?.ToString(),
                                                            groupsData[index]["no_update"]?.ToString(),
                                                            groupsData[index]["total_item_count"]?.ToString(),
                                                            groupsData[index]["group_title"]?.ToString());
            string noUpdate = groupsData[index]["no_update"]?.ToString();
            string groupId = groupsData[index]["group_id"]?.ToString();
            string groupTag = groupsData[index]["group_tag"]?.ToString();
            if (index == 0)
            {
                firstRow = groupType;
            }
            switch (groupType)
            {
                case "Sponsored":
                    FSLogger.InfoC("AD Row !!!!!!!!!!!!!! index is =  %s1", index.ToString());
                    // The cache lookup for a Sponsored row uses the fixed
                    // CommonDefines.GROUP_ID_AD rather than the group's own group_id.
                    if (IsNoUpdateTrueAndNotNeedUpdateRow(noUpdate, CommonDefines.GROUP_ID_AD))
                    {
                        break;
                    }
                    ParseADGroupTypeRow(groupTag, index);
                    break;

                case "ContinueWatching":
                    // ContinueWatching rows ignore no_update and are always parsed and added.
                    ParseCWGroupTypeRow(groupTag, groupsData[index]);
                    break;

                case "LiveContent":
                    Utility.Instance.PerformanceCheck("ViewModel_ParseDataEachType_LiveContentParsing_START");
                     string groupIdParsed = groupId;
                     // A live group with no attributes reads the first one as null and is parsed
                     // without the onnow attribute.
                     string onNowGroupAttribute = (string)groupsData[index]["group_attributes"][0];
                     FSLogger.InfoC("[CBHome] OnNow data in groupAttribute = %s1", onNowGroupAttribute);
                     // Only a live group at index 0 whose first attribute is "onnow" becomes the
                     // OnNow row. For example, the same group at index 2 keeps its server
                     // group_id.
                     if (onNowGroupAttribute == "onnow" && index == 0)
                     {
                         groupIdParsed = CommonDefines.GROUP_ID_ONNOW;
                     }
                     if (IsNoUpdateTrueAndNotNeedUpdateRow(noUpdate, groupIdParsed))
                     {
                         break;
                     }
                     ParseLiveContentTypeRow(groupIdParsed, groupTag, index, groupsData);
                     Utility.Instance.PerformanceCheck("ViewModel_ParseDataEachType_LiveContentParsing_END");
                    break;

                case "Dedicated":
                    FSLogger.InfoC("[CBHome] Parse dedicated Data");
                    // Dedicated groups without an app_id add no row. Dedicated groups never
                    // consult no_update.
                    if (groupsData[index]["app_id"] == null || string.IsNullOrEmpty((string)groupsData[index]["app_id"]))
                    {
                        FSLogger.InfoC("[CBHome] groupsData[index][app_id] is null");
                        break;
                    }
                    string appId = (string)groupsData[index]["app_id"];
                    // App ids equal to either TVPLUS constant become a TVPlusCategory, and any
                    // other app id becomes a dedicated app row. Exceptions in the dedicated app
                    // path are caught here, so the loop moves on to the next group.
                    if (appId == CommonDefines.APP_ID_TVPLUS_US || appId == CommonDefines.APP_ID_TVPLUS_KR)
                    {
                        ParseDedicatedTVPLUSRow(groupId, groupTag, groupsData[index]);
                    }
                    else
                    {
                        try
                        {
                            ParseDedicatedAppRow(groupId, groupsData, index, groupTag, appId);
                        }
                        catch(Exception e)
                        {
                            FSLogger.ErrorC("[CBHome] DedicatedRowGroupTag Insert failed : %s1", e.Message);
                        }
                    }
                    break;

                case "Group":
                    FSLogger.InfoC("[CBHome] Parse Bookmark Data");
                    if (IsNoUpdateTrueAndNotNeedUpdateRow(noUpdate, groupId))
                    {
                        break;
                    }
                    ParseBookMarkTypeRow(groupId, groupTag, groupsData[index]);
                    break;

                case "Content":
                    FSLogger.InfoC("[CBHome] Parse Program Data");
                    if (IsNoUpdateTrueAndNotNeedUpdateRow(noUpdate, groupId))
                    {
                        break;
                    }
                    ParseContentTypeRow(groupId, groupTag, groupsData[index]);
                    break;

                case "Shortcut":
                    FSLogger.InfoC("[CBHome] Parse Search Data");
                    if (IsNoUpdateTrueAndNotNeedUpdateRow(noUpdate, groupId))
                    {
                        break;
                    }
                    ParseSearchTypeRow(groupId, groupTag, groupsData[index]);
                    break;

                // Unknown group types add no row.
                default:
                    FSLogger.ErrorC("[CBHome] unhandled group type!!!");
                    break;
            }
        }

        /// <summary>
        /// Records the Sponsored row's tag and position both in static fields and in local storage.
        /// The ADCategory is added without calling ParseData.
        /// </summary>
        private void ParseADGroupTypeRow(string groupTag, int index)
        {
            SponsoredRowGroupTag = groupTag;
            SponsoredRowPosition = (index + 1) + "/" + categoryCount;
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_AD_GROUP_TAG, SponsoredRowGroupTag);
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_AD_ROW_POS, SponsoredRowPosition);
            ADCategory category = new ADCategory(groupTag);
            categoryList.Add(category);
        }

        /// <summary>
        /// The ParseData result is ignored, so the ContinueWatching row is always added, and its
        /// tag is published for ContinueWatchingMgr.
        /// </summary>
        private void ParseCWGroupTypeRow(string groupTag, SafeJsonElement groupData)
        {
            ContinueWatchingMgr.Instance.CWGroupTag = groupTag;
            CWCategory category = new CWCategory(groupTag);
            category.ParseData(categoryList.Count, groupData);
            categoryList.Add(category);
        }

        /// <summary>
        /// ParseData receives categoryList.Count before the Add, which is the index the row is
        /// about to take.
        /// </summary>
        private void ParseLiveContentTypeRow(string groupID, string groupTag, int index, SafeJsonElement groupsData)
        {
            if (groupID == CommonDefines.GROUP_ID_ONNOW)
            {
                DeviceInfo.onNowGroupTag = groupTag;
                // TryAdd keeps the first OnNow position when the key already exists, and
                // Initialize clears the map before each parse.
                DedicatedRowPosition?.TryAdd("OnNow","(" + (index + 1) + "/" + categoryCount + ")");
            }

            LiveContentCategory category = new LiveContentCategory(groupID, groupTag);
            category.ParseData(categoryList.Count, groupsData[index]);
            categoryList.Add(category);
        }

        /// <summary>
        /// Adds the row only when isTVPlusEnabled is set and ParseData returns true. Otherwise the
        /// group leaves no row, not even a placeholder.
        /// </summary>
        private void ParseDedicatedTVPLUSRow(string groupID, string groupTag, SafeJsonElement groupsData)
        {
            FSLogger.InfoC("[CBHome] %s1", DeviceInfo.Instance.isTVPlusEnabled? "TRUE":"FALSE");
            if (DeviceInfo.Instance.isTVPlusEnabled)
            {
                FSLogger.InfoC("[CBHome] Parse Dedicated TV Plus Data");
                TVPlusCategory category = new TVPlusCategory(groupID, groupTag);
                if (category.ParseData(categoryList.Count, groupsData))
                {
                    categoryList.Add(category);
                }
            }
        }

        /// <summary>
        /// A non-empty EdenLauncherList acts as an allow list of app ids, and an empty one admits
        /// every app. The row and DedicatedList entry need ParseData to return true. The tag and
        /// position maps are filled for every admitted app id, even when ParseData fails.
        /// </summary>
        private void ParseDedicatedAppRow(string groupID, SafeJsonElement groupsData, int index, string groupTag, string appId)
        {
            FSLogger.InfoC("[CBHome] Parse web app Data WebappID = %s1", appId);
            List<string> edenList = DeviceInfo.Instance.EdenLauncherList;
            if (edenList.Count > 0 && !edenList.Contains(appId))
            {
                FSLogger.InfoC("[CBHome] EdenLauncherList no this row");
                return;
            }

            DedicatedCategory category = new DedicatedCategory(appId, groupTag);
            // Dedicated rows are parsed with null group data.
            if (category.ParseData(categoryList.Count, null))
            {
                categoryList.Add(category);
                DedicatedList.Add(appId);
                FSLogger.InfoC("[CBHome] DedicatedList add appId: %s1", appId);
            }

            if (DedicatedRowGroupTag != null)
            {
                FSLogger.InfoC("[CBHome] DedicatedRowGroupTag = %s1 | %s2",appId,groupTag);
                DedicatedRowGroupTag?.TryAdd(appId, groupTag);
            }

            if (DedicatedRowPosition != null)
            {
                FSLogger.InfoC("[CBHome] DedicatedRowPosition = %s1 | %s2",appId,categoryCount);
                DedicatedRowPosition?.TryAdd(appId, "(" + (index + 1) + "/" + categoryCount + ")");
            }
        }

        /// <summary>
        /// A bookmark row is added even when it has no items. ParseData is then not called.
        /// </summary>
        private void ParseBookMarkTypeRow(string groupID, string groupTag, SafeJsonElement groupsData)
        {
            BookmarkCategory category = new BookmarkCategory(groupID, groupTag);
            if (groupsData["items"] != null && groupsData["items"].Count > 0)
            {
                category.ParseData(categoryList.Count, groupsData);
            }
            categoryList.Add(category);
        }

        /// <summary>
        /// A group with items becomes a live row when its first item is TVPLUS, and that row is
        /// added only when isTVPlusEnabled is set. Otherwise it becomes a program row carrying
        /// group_desc and group_bg_image. A group without items always gets an unparsed program
        /// row.
        /// </summary>
        private void ParseContentTypeRow(string groupId, string groupTag, SafeJsonElement groupsData)
        {
            if (groupsData["items"] != null && groupsData["items"].Count > 0)
            {
                if (IsTVPlusContent(groupsData))
                {
                    FSLogger.InfoC("[CBHome] isTVPlusEnabled : %s1",DeviceInfo.Instance.isTVPlusEnabled?"TRUE":"FALSE");
                    if (DeviceInfo.Instance.isTVPlusEnabled)
                    {
                        LiveContentCategory category = new LiveContentCategory(groupId, groupTag);
                        category.ParseData(categoryList.Count, groupsData);
                        categoryList.Add(category);
                    }
                }
                else
                {
                    ProgramCategory category = new ProgramCategory(groupId, groupTag, groupsData["group_desc"]?.ToString(), groupsData["group_bg_image"]?.ToString());
                    category.ParseData(categoryList.Count, groupsData);
                    categoryList.Add(category);
                }
            }
            else
            {
                ProgramCategory category = new ProgramCategory(groupId, groupTag, groupsData["group_desc"]?.ToString(), groupsData["group_bg_image"]?.ToString());
                categoryList.Add(category);
                return;
            }
        }

        /// <summary>
        /// Like bookmarks, the search row is added even without items. Only a non-empty items array
        /// is parsed.
        /// </summary>
        private void ParseSearchTypeRow(string groupId,  string groupTag, SafeJsonElement groupsData)
        {
            SearchCategory category = new SearchCategory(groupId, groupTag);
            if (groupsData["items"] != null && groupsData["items"].Count > 0)
            {
                category.ParseData(categoryList.Count, groupsData);
            }
            categoryList.Add(category);
        }

        /// <summary>
        /// The options row is built locally with fixed id and tag constants and parsed with null
        /// data.
        /// </summary>
        private void ParseOptionTypeRow()
        {
            FSLogger.InfoC("[CBHome] Add Options row");
            OptionsCategory category = new OptionsCategory(CommonDefines.GROUP_ID_OPTIONS, CommonDefines.GROUP_TAG_OPTIONS);
            category.ParseData(categoryList.Count, null);
            categoryList.Add(category);
        }

        /// <summary>
        /// Stores now plus next_polling_interval seconds, formatted with the invariant culture.
        /// With the default 3600, the stored time is one hour ahead. The value is in seconds, not
        /// the millisecond timer interval.
        /// </summary>
        private void SetNextPollingTimeToCache()
        {
            DateTime now = DateTime.Now.AddSeconds(next_polling_interval);
            FSLogger.InfoC("[CBHome] Cache next polling time = %s1", now.ToString());
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_NEXT_POLLING, now.ToString(CultureInfo.InvariantCulture));
            Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_NEXT_POLLING_TIME, now.ToString(CultureInfo.InvariantCulture));
            FSLogger.InfoC("[CBHome] Cache next polling time done");
        }

        ///
        /// SaveCacheDataAfterParsing
        /// Save debug info
        private void SaveCacheDataAfterParsing()
        {
            // Saves the post-parse cache and flushes local storage once at the end.
            Utility.Instance.PerformanceCheck("ViewModel_SaveCacheDataAfterParsing_START");
            FSLogger.InfoC("[CBHome] timeSaveCacheDataAfterParsing");
            SetNextPollingTimeToCache();
            if (Utility.Instance.FirmwareType == Utility.FARMWARE_TYPE.DEBUG)
            {
                FSLogger.InfoC("[CBHome] Farmware Type is DEBUG.");
                // SetDebugInfo runs only after SetNextPollingTimeToCache, because it copies the
                // new next-polling time into the last-saved time.
                SetDebugInfo();
            }

            // Dedicated data and the row list are written only when non-empty. A response with no
            // such rows leaves the previously stored values in storage.
            if (DedicatedList != null && DedicatedList.Count > 0)
            {
                WriteDedicatedListToCache();
            }

            if (tvplusRowList != null && tvplusRowList.Count > 0)
            {
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_TVPLUS_ROW_LIST, JsonMapper.ToJson(tvplusRowList));
            }

            // Flushes every SetItem made above and during the parse.
            CBLocalStorage.Instance.WriteCache("SaveCacheDataAfterParsing");
            FSLogger.InfoC("[CBHome] timeSaveCacheDataAfterParsing END");

            Utility.Instance.PerformanceCheck("ViewModel_SaveCacheDataAfterParsing_END");
        }

        /// <summary>
        /// Exact, case-sensitive string match against the items of the previous cached id list. A
        /// missing, null or empty list returns false.
        /// </summary>
        private bool FindInCache(string GroupId)
        {
            FSLogger.InfoC("[CBHome] FindInCache, groupId = %s1", GroupId);

            if (cachedCategoryIDList != null && cachedCategoryIDList.ContainsKey("items")&& cachedCategoryIDList["items"] !=null
                && cachedCategoryIDList["items"].Count > 0)
            {
                for (int i = 0; i < cachedCategoryIDList["items"]?.Count; i++)
                {
                    string cachedGroupId = cachedCategoryIDList["items"][i]?.ToString();
                    if (GroupId == cachedGroupId)
                    {
                        FSLogger.InfoC("[CBHome] Find row in cache category list");
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Joins app ids with '|'; for example, ["a","b"] is stored as "a|b". Both maps are
        /// serialized through SafeJsonElement.Parse. An exception is logged and skips the writes
        /// that follow it.
        /// </summary>
        private void WriteDedicatedListToCache()
        {
            try
            {
            string dedicatedListString = string.Join("|", DedicatedList);
            FSLogger.InfoC("[CBHome] %s1", dedicatedListString);
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_DEDICATED_LIST, dedicatedListString);

            SafeJsonElement dedicatedRowGroupTagBuff = SafeJsonElement.Parse(DedicatedRowGroupTag);
            FSLogger.InfoC("[CBHome] %s1", dedicatedRowGroupTagBuff.ToString());
            SafeJsonElement dedicatedRowPositionBuff = SafeJsonElement.Parse(DedicatedRowPosition);
            FSLogger.InfoC("[CBHome] %s1", dedicatedRowPositionBuff.ToString());
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_DEDICATED_GROUP_TAG_DIC, dedicatedRowGroupTagBuff.ToString());
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_DEDICATED_ROW_POS_DIC, dedicatedRowPositionBuff.ToString());
            }
            catch(Exception e)
            {
                FSLogger.InfoC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// Gathers device and account fields into a JSON object under DEBUG_DEVICE_INFO and writes
        /// the debug info. It then copies the cached next-polling time into CACHE_LAST_SAVED_TIME.
        /// </summary>
        public void SetDebugInfo()
        {
            Dictionary<string, object> debugInfoToCache = new Dictionary<string, object>();
            debugInfoToCache["duid"] = DeviceInfo.Instance.Duid;
            debugInfoToCache["atoken"] = DeviceInfo.Instance.AToken;
            debugInfoToCache["psid"] = DeviceInfo.Instance.PSID;
            debugInfoToCache["headendid"] = DeviceInfo.Instance.HeadendID;
            debugInfoToCache["lineupid"] = DeviceInfo.Instance.LineupID;
            debugInfoToCache["devicetype"] = DeviceInfo.Instance.DeviceType;
            debugInfoToCache["sourceid"] = DeviceInfo.Instance.SourceId;
            debugInfoToCache["modelid"] = DeviceInfo.Instance.ModelID;
            debugInfoToCache["programratinglock"] = DeviceInfo.Instance.ProgramRatingLock.ToString();
            debugInfoToCache["programratinglockdvb"] = DeviceInfo.Instance.ProgramRatingLockDVB.ToString();
            debugInfoToCache["channellock"] = DeviceInfo.Instance.ChannelLock.ToString();

            Utility.Instance.SetDebugInfo(CommonDefines.DEBUG_DEVICE_INFO, debugInfoToCache.ToJsonString());
            Utility.Instance.WriteDebugInfo();
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_LAST_SAVED_TIME, CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_NEXT_POLLING));
        }

        /// <summary>
        /// Finds ids that were in the previous cached list but not in the current one. Ids
        /// containing GROUP_ID_DEDICATED are only recorded. Every other id has its data removed
        /// under PM_CATEGORY + "_" + id and is recorded with that prefix. For example, previous
        /// [A,B] and current [A] removes and records PM_CATEGORY_B. An empty previous string leaves
        /// removeIDList empty.
        /// </summary>
        private void GetRemovePMDataList(string previousCachedData)
        {
            FSLogger.InfoC("[CBHome] Check Remove useless Data in PM");
            removeIDList.Clear();

            if (string.IsNullOrEmpty(previousCachedData))
            {
                FSLogger.InfoC("[CBHome] previousSavedData data is null or empty.");
                return;
            }

            SafeJsonElement previousCategoryIDList = JsonMapper.ToObject(previousCachedData);
            SafeJsonElement currentCategoryIDList = JsonMapper.ToObject(CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST));

            // When either list lacks an items array, nothing is removed, since a diff against a
            // missing list would treat every row as gone.
            if (previousCategoryIDList == null || !previousCategoryIDList.ContainsKey("items") || previousCategoryIDList["items"] == null
                || currentCategoryIDList == null || !currentCategoryIDList.ContainsKey("items") || currentCategoryIDList["items"] == null)
            {
                FSLogger.InfoC("[CBHome] previousCategoryIDList or currentCategoryIDList value is wrong !! return.");
                return;
            }

            FSLogger.InfoC("[CBHome] try to remove data in PM");

            FSLogger.InfoC("[CBHome] current count = %d1",currentCategoryIDList["items"].Count);
            FSLogger.InfoC("[CBHome] previous count = %d1",previousCategoryIDList["items"].Count);
            for (int i = 0; i < previousCategoryIDList["items"].Count; i++)
            {
                bool shouldBeRemoved = true;
                // Nested scan, so the cost grows with the product of the two list sizes.
                for (int j = 0; j < currentCategoryIDList["items"].Count; j++)
                {
                    FSLogger.InfoC("Cur = " + currentCategoryIDList["items"][j]);
                    if (previousCategoryIDList["items"][i]?.ToString() == currentCategoryIDList["items"][j]?.ToString())
                    {
                        shouldBeRemoved = false;
                        break;
                    }
                }
                if (shouldBeRemoved)
                {
                    string rowToRemove = "";
                    if(previousCategoryIDList["items"][i] != null && previousCategoryIDList["items"][i].ToString().Contains(CommonDefines.GROUP_ID_DEDICATED))
                    {
                        rowToRemove = previousCategoryIDList["items"][i]?.ToString();
                        FSLogger.InfoC("[CBHome] dedicated row [%s1]. do not try remove PM.", rowToRemove);
                    }
                    else
                    {
                        // Prefixed the same way as RemoveIDListData and IsGroupDataExist build
                        // their keys.
                        rowToRemove = CommonDefines.PM_CATEGORY + "_" + previousCategoryIDList["items"][i]?.ToString();
                        PMWrapper.Instance.Remove(rowToRemove, false);
                        FSLogger.InfoC("[CBHome] not found [%s1] remove data in PM", rowToRemove);
                    }
                    removeIDList.Add(rowToRemove);
                }
            }
        }

        /// <summary>
        /// Writes {"items":[GroupID,...]} in row order to local storage. Placeholders and the
        /// options row are included, so a no_update row stays in the list for the next FindInCache
        /// and is not treated as removed. A null list writes an empty items array, and an exception
        /// is only logged.
        /// </summary>
        private void WriteIdListInCache(List<CategoryBase> receivedCategoryList){
            try{
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary["items"] = new List<string>();

                FSLogger.InfoC("[CBHome] categotyList Count = %d1",receivedCategoryList?.Count??-1);
                if(receivedCategoryList!=null){
                    for(int i = 0; i < receivedCategoryList.Count; i++){
                        ((dynamic)dictionary["items"]).Add(receivedCategoryList[i].GroupID);
                        FSLogger.InfoC("[CBHome] Add list id: %s1, group type: %s2", receivedCategoryList[i].GroupID, FSLogger.GetEnumName(receivedCategoryList[i].GroupType));
                    }
                }

                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CATEGORY_ID_LIST, dictionary.ToJsonString());
                FSLogger.InfoC("[CBHome] set Category list to local storage success: %s1", dictionary.ToJsonString());
            }
            catch(Exception e){
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// MBR devices skip this check. When the received chmaphash differs from the cached one and
        /// configCalledCount is 0, and no debugging file is in use, a config refetch is queued on
        /// the worker thread. It then returns true so the response is dropped. In the other
        /// mismatch cases it clears IsUsedDebuggingFile and lets parsing go on. A missing hash
        /// returns false.
        /// </summary>
        private bool CheckCHMapHash(SafeJsonElement data)
        {
            if (DeviceInfo.Instance.IsMbrDeviceType == true)
            {
                return false;
            }
            string receivedChMapHash = (string)data["rsp"]["payload"]["config_detail"]["chmaphash"];
            if (receivedChMapHash != null)
            {
                FSLogger.InfoC("[CBHome] receivedChMapHash = %s1", receivedChMapHash);
                string cacheChMapHash = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CHANNEL_HASH);
                FSLogger.InfoC("[CBHome] cacheChMapHash = %s1", cacheChMapHash);

                if (!receivedChMapHash.Equals(cacheChMapHash))
                {
                    FSLogger.InfoC("[CBHome] Not same !!!! try send config API again");
                    if (configCalledCount == 0 && CommonFunctions.Instance.IsUsedDebuggingFile == false)
                    {
                        // The count rises only when the worker runs the task, not at queuing time.
                        CBThreadMgr.Instance.SendTaskToWorkerThread(o => {
                            configCalledCount++;
                            ServerRequestMgr.Instance.FetchDataSRM(true);
                            return null;
                        }, null);
                        return true;
                    }
                    CommonFunctions.Instance.IsUsedDebuggingFile = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Triggered by config_required "true" in any letter case, and only while configCalledCount
        /// is 0. It clears the cached channel list, queues a config refetch, and returns true so
        /// ParseHomeData drops this response.
        /// </summary>
        private bool CheckConfigRequired(SafeJsonElement data)
        {
            string configRequired = (string)data["rsp"]["payload"]["config_detail"]["config_required"];
            FSLogger.InfoC("[CBHome] config_required = %s1", configRequired);

            if (configRequired != null && configRequired.Equals("True",StringComparison.OrdinalIgnoreCase)
                && configCalledCount == 0)
            {
                FSLogger.InfoC("[CBHome] config_required is true, need to recall config and home API Directly !!!");
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CHANNEL_LIST, "");
                CBThreadMgr.Instance.SendTaskToWorkerThread(o => {
                    configCalledCount++;
                    ServerRequestMgr.Instance.FetchDataSRM(true);
                    return null;
                }, null);
                FSLogger.InfoC("[CBHome] parseDataLock.unLock, ParseHomeData End ThreadID = %d1", Thread.CurrentThread.ManagedThreadId);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the polling interval to 3600 seconds and raises it to the header value when
        /// larger. It checks the capitalized key first, then the lowercase one. The result is
        /// capped at 7200 and converted to milliseconds. For example, header "5000" gives 5,000,000
        /// ms, "9000" gives 7,200,000 ms, and "600" or a missing key gives 3,600,000 ms.
        /// </summary>
        public void ParseHomeHeader(SafeJsonElement data)
        {
            try
            {
                next_polling_interval = 3600;
                uint interval = 0;

                if (data != null && data.ContainsKey("Next-Polling-Interval"))
                {
                    // Convert.ToInt32 returns 0 for a null string, which keeps 3600. A negative
                    // value wraps to a large uint when cast and ends at the 7200 cap. A
                    // non-numeric value throws, and then updateAllDataInterval keeps its previous
                    // value.
                    interval = (uint)Convert.ToInt32(data["Next-Polling-Interval"]?.ToString());
                    next_polling_interval = (next_polling_interval < interval) ? interval : next_polling_interval;
                    FSLogger.InfoC("[CBHome] next_polling_interval = %d1", next_polling_interval);
                }
                else if (data != null && data.ContainsKey("next-polling-interval"))
                {
                    interval = (uint)Convert.ToInt32(data["next-polling-interval"]?.ToString());
                    next_polling_interval = (next_polling_interval < interval) ? interval : next_polling_interval;
                    FSLogger.InfoC("[CBHome] next_polling_interval = %d1", next_polling_interval);
                }
                else
                {
                    FSLogger.InfoC("[CBHome] Error !!! : NPL Key is not exist !!! set default value 3600.");
                }

                if (next_polling_interval > 7200)
                {
                    next_polling_interval = 7200;
                }
                // The largest result, 7200 * 1000, fits easily in a uint.
                updateAllDataInterval = next_polling_interval * 1000;

                FSLogger.InfoC("[CBHome] updateAllDataInterval = %d1", updateAllDataInterval);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] exception message = %s1", e.Message);
            }
        }

        /// <summary>
        /// A given interval replaces the stored one before the timer starts. Calling with no
        /// argument reuses the last stored interval.
        /// </summary>
        public void RestartUpdateAllDataTimer(uint? interval = null)
        {
            if (interval != null)
            {
                updateAllDataInterval = (uint)interval;
            }
            TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.UPDATE_ALL_DATA, updateAllDataInterval, UpdateAllDataTimerTick);
        }

        /// <summary>
        /// The lock covers only queuing the task. The fetch itself runs later on the worker thread.
        /// </summary>
        private void UpdateAllDataTimerTick(object source, EventArgs e)
        {
            lock (updateAllDataTimerLock)
            {
                FSLogger.InfoC("[CBHome] refetch all data");
                CBThreadMgr.Instance.SendTaskToWorkerThread(o => {
                    ServerRequestMgr.Instance.FetchDataSRM();
                    return null;
                }, null);
            }
        }

        /// <summary>
        /// Reloads the channel list and fetches on the calling thread only when at least one
        /// channel exists. It always returns false.
        /// </summary>
        private bool UpdateHomeDataTimerTick(object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome] refetch all data for On Now");

            DeviceInfo.Instance.ReGetChannelList();
            if (DeviceInfo.Instance.ChannelListCount == 0)
            {
                FSLogger.InfoC("[CBHome] Channel List is null !!! ");
            }
            else if (DeviceInfo.Instance.ChannelListCount > 0)
            {
                FSLogger.InfoC("[CBHome] Channel List exist try FetchData !!!");
                ServerRequestMgr.Instance.FetchDataSRM();
            }
            return false;
        }

        /// <summary>
        /// True when the row's section, keyed PM_CATEGORY + "_" + groupID, has at least one child.
        /// Childs is called twice, once for the null check and once for the length.
        /// </summary>
        private bool IsGroupDataExist(string groupID)
        {
            string pmCatSecGroupId = CommonDefines.PM_CATEGORY + "_" + groupID;
            if (PMWrapper.Instance.Childs(pmCatSecGroupId) != null && PMWrapper.Instance.Childs(pmCatSecGroupId).Length != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the first item's first provider is checked. A group whose type is "TVPLUS" there
        /// counts as a TVPLUS row, whatever its other items are.
        /// </summary>
        private bool IsTVPlusContent(SafeJsonElement data)
        {
            if(data!=null && data["group_id"] != null){
                // if group has items
                if (data["items"] != null && data["items"].Count > 0 )
                {
                    if((string)data["items"][0]["content_detail"]["providers"][0]["type"] == "TVPLUS")
                    {
                        FSLogger.InfoC("[CBHome] TVPLUS Row !!!");
                        return true;
                    }
                    FSLogger.InfoC("[CBHome] Not TVPLUS Row !!!");
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Posts the removal at high priority to the main thread. It reads the cached TVPLUS row
        /// ids and prunes them from the cached id list. It then empties the in-memory and stored
        /// row lists, and any exception is logged. UpdateLayer is called right after posting.
        /// </summary>
        public void RemoveTVPlusRow(SafeJsonElement jdata = null, bool check = false)
        {
            FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
            CBThreadMgr.Instance.SendTaskToMainThread<FSEventManager.Object>(o => {
                try
                {
                    string tvplusRowInfo = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_TVPLUS_ROW_LIST);
                    List<string> cachedTvplusRowList = new List<string>();
                    if (!string.IsNullOrEmpty(tvplusRowInfo))
                    {
                        cachedTvplusRowList = JsonMapper.ToObject<List<string>>(tvplusRowInfo);
                        RemoveTargetRowInCache(cachedTvplusRowList);
                    }
                    tvplusRowList.Clear();
                    CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_TVPLUS_ROW_LIST, "",true);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("[CBHome] %s1", e.Message);
                }
                return;
            },null,FSEventManager.Priority.HIGH);
            PrinoRiaLayer.UpdateLayer();
            FSLogger.InfoC("[CBHome] Main Thread End");
        }

        /// <summary>
        /// Reads the cached id list, removes each listed id once, and writes the list back. For
        /// example, items [A,B,C] with delete list [B,X] becomes [A,C]. Ids not present are
        /// ignored.
        /// </summary>
        private void RemoveTargetRowInCache(List<string> deleteRowList)
        {
            FSLogger.InfoC("[CBHome] RemoveTargetRowInCache");
            string previousSavedData = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST);
            SafeJsonElement categoryIDList = JsonMapper.ToObject(previousSavedData);
            FSLogger.InfoC("[CBHome] RemoveTargetRowInCache list = %s1",previousSavedData);
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["items"] = new List<string>();
            List<string> updateList = new List<string>();
            // The items array written by WriteIdListInCache reads as its JSON text, which is
            // parsed back into a list of ids.
            updateList = JsonMapper.ToObject<List<string>>((string)categoryIDList["items"]);

            // An empty or null delete list rewrites the cached list unchanged.
            if(deleteRowList!=null && deleteRowList.Count >0)
            {
                foreach (string row in deleteRowList)
                {
                    if(updateList != null && updateList.Contains(row))
                    {
                        updateList.Remove(row);
                    }
                }
            }
            dictionary["items"] = updateList;

            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CATEGORY_ID_LIST, dictionary.ToJsonString(),true);
        }

        /// <summary>
        /// Expects data to be an array of app ids. On the main thread, each id adds
        /// GROUP_ID_DEDICATED + id to the delete list and removes that id's first occurrence from
        /// DedicatedList. The shortened list is re-saved each time, and the cached id list is then
        /// pruned. Null data does nothing, and "d/webapp.row@" + id only appears in the log.
        /// </summary>
        public void RemoveDedicatedRow(SafeJsonElement data = null, bool check = false)
        {
            FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
            try{
                FSLogger.InfoC("[CBHome] [%s1]",(string)data);
                if(DedicatedList.Count<0)
                {
                    FSLogger.InfoC("[CBHome] no need remove any");
                }
                if (data != null)
                {
                    CBThreadMgr.Instance.SendTaskToMainThread<FSEventManager.Object>(o => {
                        FSLogger.InfoC("[CBHome] Main Thread Start");
                        List<string> deleteRowList = new List<string>();
                        for (int i = 0; i < data.Count; i++)
                        {
                            string rowToDelete = "d/webapp.row@" + data[i].ToString();
                            string groupIDToDelete = CommonDefines.GROUP_ID_DEDICATED + data[i].ToString();
                            deleteRowList.Add(groupIDToDelete);

                            if (DedicatedList != null && DedicatedList.Count > 0)
                            {
                                for (int j = 0; j < DedicatedList?.Count; j++)
                                {
                                    if (DedicatedList[j] == data[i].ToString())
                                    {
                                        DedicatedList.RemoveAt(j);
                                        break;
                                    }
                                }
                                // Re-saved inside the loop, so storage matches DedicatedList after
                                // each app id even when no entry matched.
                                string dedicatedListString = string.Join("|", DedicatedList);
                                FSLogger.InfoC("[CBHome] setcache %s1",dedicatedListString);
                                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_DEDICATED_LIST, dedicatedListString,true);
                                FSLogger.InfoC("[CBHome] remove %s1 done. new DedicatedList count is %d1",rowToDelete,DedicatedList.Count);
                            }
                        }
                        RemoveTargetRowInCache(deleteRowList);
                        return;
                    },null,FSEventManager.Priority.HIGH);
                    FSLogger.InfoC("[CBHome] Main Thread End");
                    PrinoRiaLayer.UpdateLayer();
                }
            }
            catch(Exception e){
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// On the main thread, finds the first ONGOING row. When it is a LiveContentCategory whose
        /// removal reports a change, it notifies that row's PM_ID. The loop stops at the first
        /// ONGOING row either way.
        /// </summary>
        public void RemoveTVPlusResultInLIVEOTTRow(SafeJsonElement data,bool check = false)
        {
            FSLogger.ErrorC("[CBHome] [%s1]","3.23.05121");
            CBThreadMgr.Instance.SendTaskToMainThread<FSEventManager.Object>(o => {
                FSLogger.ErrorC("[CBHome] Main Thread Start");
                try
                {
                    for (int i = 0; i < categoryList.Count; i++)
                    {
                        FSLogger.InfoC("[CBHome] GROUP_TYPE = ",FSLogger.GetEnumName(categoryList[i].GroupType));
                        if (categoryList[i].GroupType == CategoryBase.GROUP_TYPE.ONGOING)
                        {
                            var result = (categoryList[i] as LiveContentCategory);
                            if(result != null && result.RemoveTVPlusResultInLIVEOTTRow())
                            {
                                FSLogger.InfoC("[CBHome] Call PM Notify");
                                PMWrapper.Instance.Notify(result.PM_ID);
                            }
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("[CBHome] %s1", e.Message);
                }
                return;
            },null,FSEventManager.Priority.HIGH);
            FSLogger.InfoC("[CBHome]Main Thread End");
        }

        /// <summary>
        /// Clears the in-memory rows and stops the timers through Initialize. It then removes data
        /// for every cached row and stores an empty id list. Nothing here restarts the full-refetch
        /// timer.
        /// </summary>
        public void ClearAllData(SafeJsonElement data = null,bool check = false)
        {
            FSLogger.ErrorC("[CBHome]");
            Initialize();
            RemoveIDListData();
            PrinoRiaLayer.UpdateLayer();
        }

        /// <summary>
        /// Removes the data of every id in the cached list under PM_CATEGORY + "_" + id. It always
        /// writes {"items":[]} afterwards, even when nothing was cached. The local categoryList
        /// shadows the field and refers only to the parsed JSON.
        /// </summary>
        private void RemoveIDListData()
        {
            string previousSavedData = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST);
            FSLogger.InfoC("[CBHome] category ID list data = %s1",previousSavedData);
            if (!string.IsNullOrEmpty(previousSavedData))
            {
                SafeJsonElement categoryList = JsonMapper.ToObject(previousSavedData);
                if(categoryList!=null && categoryList["items"]!=null && categoryList["items"].Count>0)
                {
                    SafeJsonElement items = categoryList["items"];
                    int itemCount = categoryList["items"].Count;
                    FSLogger.InfoC("[CBHome] itemCount = %d1",itemCount);
                    for(int i = 0; i< itemCount;i++)
                    {
                        PMWrapper.Instance.Remove(CommonDefines.PM_CATEGORY + "_" + (string)items[i], false);
                    }
                }
            }
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["items"] = new List<string>();
            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CATEGORY_ID_LIST, dictionary.ToJsonString(),true);
        }

        /// <summary>
        /// Copies the tile ids into a list and sets them as children of pmSectionId[idx], which
        /// must be a valid index. An empty tile array leaves the section's children untouched.
        /// </summary>
        private void RefreshChilds(string[] pmSectionId, int idx, string[] pmTileId)
        {
            FSLogger.InfoC("[CBHome] refresh childs, pmSectionId = %s1", pmSectionId[idx]);
            List<string> pmChildList = new List<string>();

            foreach (string data in pmTileId)
            {
                pmChildList.Add(data);
            }
            if(pmChildList.Count>0)
            {
                PMWrapper.Instance.SetChilds(pmSectionId[idx], pmChildList, true);
            }
            FSLogger.InfoC("[CBHome] end");
        }
    }
}
