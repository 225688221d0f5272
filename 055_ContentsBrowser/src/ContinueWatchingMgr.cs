/*
 * Keeps one shared list of content-provider entries for the continue-watching row. The list can
 * come from the server config response, from a JSON copy in local storage, or from one built-in
 * entry. Server parsing copies each entry's enabled flag from the stored copy by app id. The
 * stored copy is then rewritten only when the ordered app id sequence differs. AddMonitorInstall
 * watches installs for every entry, and an uninstall callback clears that entry's flag and queues
 * a row refresh. Refreshes run only when the cached category id list holds the continue-watching
 * group id; the static flags isFirstAddMonitor and isCWListChanged decide when monitoring is
 * registered again.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;
using System.Linq;
using ContentsBrowser.Common;


namespace ContentsBrowser
{
    public class ContinueWatchingMgr
    {
        /// <summary>
        /// Created eagerly when the class is first used, so every caller of Instance shares the
        /// same lists and group tag.
        /// </summary>
        static ContinueWatchingMgr instance = new ContinueWatchingMgr();
        public static ContinueWatchingMgr Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Holds CPListItemModel objects typed as Object. The property hands out this same list, so
        /// ParseUnsupportCWData's changes through Instance land here.
        /// </summary>
        List<Object> cpDataList = new List<Object>();
        public List<Object> CPDataList
        {
            get
            {
                return cpDataList;
            }
        }
        static public bool continueWatchingTestFlag = false;

        /// <summary>
        /// Filled only by ParseCWCPList, in server order. TrySaveCacheCPList compares it with the
        /// stored ids, so a different order counts as a change.
        /// </summary>
        List<string> cpAppIDList = new List<string>();
        /// <summary>
        /// Rebuilt from local storage on every TrySaveCacheCPList call. It only exists for the
        /// sequence comparison.
        /// </summary>
        List<string> cpAppIDListFromCache = new List<string>();

        string cwGroupTag = "";
        public string CWGroupTag
        {
            get { return cwGroupTag; }
            set { cwGroupTag = value; }
        }
        /// <summary>
        /// Starts true so the first AddMonitorInstall registers. It is set true whenever the stored
        /// list is written, and false after registration or when the stored list matches.
        /// </summary>
        static public Boolean isCWListChanged = true;
        /// <summary>
        /// Stays true until one AddMonitorInstall loop finishes. GetCPList loads the stored list
        /// only while it is still true.
        /// </summary>
        static public Boolean isFirstAddMonitor = true;

        /// <summary>
        /// Rebuilds both lists from the server response. Every entry starts enabled, and the stored
        /// flags are restored before the stored copy is compared and possibly rewritten. If the
        /// payload path yields null, both lists stay empty and storage is untouched.
        /// </summary>
        public void ParseCWCPList(SafeJsonElement data)
        {
            FSLogger.InfoC("[CBHome] Start to Parse ContinueWatching Apps");
            cpDataList?.Clear();
            cpAppIDList?.Clear();

            if (data["rsp"]["payload"]["config_detail"]["continue_watching_apps"] != null)
            {
                SafeJsonElement applist = data["rsp"]["payload"]["config_detail"]["continue_watching_apps"];
                if(applist != null)
                {
                    FSLogger.InfoC("[CBHome] %s1", applist?.ToString());

                    for(int i = 0; i < applist.Count; i ++)
                    {
                        // Each array element becomes one model, so the list keeps the server's
                        // order.
                        CPListItemModel model = new CPListItemModel(applist[i]);
                        if(model != null)
                        {
                            model.bChecked = true;
                            cpDataList?.Add(model);
                            cpAppIDList?.Add(model.app_id);
                            FSLogger.InfoC("[CBHome] cp list enable status, init:%s1, set enable true", model.app_id);
                        }
                    }
                }
                // Must run before TrySaveCacheCPList. It reads the old stored copy, so the user's
                // disabled choices survive before that copy can be overwritten with all-true
                // flags.
                CheckCWHistorySetting();
                TrySaveCacheCPList();
            }
        }

        /// <summary>
        /// Loads the stored list only before the first monitor registration and only when the list
        /// is still empty. For example, with three entries already parsed from the server, it
        /// returns at once. Errors are logged and not rethrown.
        /// </summary>
        public void GetCPList()
        {
            try
            {
                if(!isFirstAddMonitor)
                {
                    FSLogger.InfoC("[CBHome] isFirstAddMonitor is false !! Do not Save CPList Data. just return.");
                    return;
                }
                if(cpDataList?.Count > 0)
                {
                    FSLogger.InfoC("[CBHome] cpDataList is not empty. just return."
                        + "cpDataList Count is = %d1", cpDataList.Count);
                    return;
                }

                string CPListCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST);
                if(!string.IsNullOrEmpty(CPListCache))
                {
                    List<CPListItemModel> tCPUnsupportedList = new List<CPListItemModel>();

                    // A null result from deserialization adds nothing and leaves the list empty.
                    tCPUnsupportedList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(CPListCache);
                    if( tCPUnsupportedList != null )
                    {
                        FSLogger.InfoC("[CBHome]");
                        foreach (CPListItemModel itemdata in tCPUnsupportedList)
                        {
                            if (itemdata is CPListItemModel tItemdata)
                            {
                                cpDataList?.Add(tItemdata);
                                FSLogger.InfoC("[CBHome] ADD data = %s1", tItemdata.app_id);
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }
        /// <summary>
        /// Writes cpDataList to storage when nothing is stored. Otherwise it compares stored and
        /// server app ids in order. Only ids are compared, so a change in bChecked alone never
        /// triggers a write here.
        /// </summary>
        public void TrySaveCacheCPList()
        {
            try
            {
                cpAppIDListFromCache.Clear();
                string CPListCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST);
                if(string.IsNullOrEmpty(CPListCache))
                {
                    FSLogger.InfoC("[CBHome] Cache Data is empty !!! save CPList in cache");
                    string store_data = ContentsBrowser.Common.JsonMapper.ToJson(cpDataList);
                    FSLogger.InfoC("[CBHome] write to cache :%s1", store_data);
                    CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST, store_data);
                    // A first write marks the list as changed, so the next AddMonitorInstall
                    // registers again.
                    isCWListChanged = true;
                    return;
                }

                List<CPListItemModel> tCPUnsupportedList = new List<CPListItemModel>();
                tCPUnsupportedList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(CPListCache);
                if( tCPUnsupportedList != null )
                {
                    FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
                    foreach (CPListItemModel itemdata in tCPUnsupportedList)
                    {
                        if (itemdata is CPListItemModel cpItemdata)
                        {
                            FSLogger.InfoC("[CBHome] cpItemdata?.app_id = %s1", cpItemdata?.app_id);
                            cpAppIDListFromCache.Add(cpItemdata?.app_id);
                        }
                    }
                }
                FSLogger.InfoC("[CBHome] cpAppIDList Count = %d1, cpAppIDListFromCache Count = %d2", cpAppIDList.Count, cpAppIDListFromCache.Count);
                // Example: stored [A,B] and server [A,B] match, so nothing is written. Server
                // [B,A] or [A,B,C] differs, so the list is rewritten and flagged as changed.
                if(cpAppIDListFromCache.SequenceEqual(cpAppIDList))
                {
                    FSLogger.InfoC("[CBHome] cache CPList and Server CPList are same. do not save it");
                    isCWListChanged = false;
                    return;
                }
                else
                {
                    string store_data = ContentsBrowser.Common.JsonMapper.ToJson(cpDataList);
                    FSLogger.InfoC("[CBHome]server list and cache list diff !!! save CPLIST :%s1", store_data);
                    CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST, store_data);
                    isCWListChanged = true;
                }
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
                // On failure the list counts as unchanged, so AddMonitorInstall skips registration
                // after its first run.
                isCWListChanged = false;
            }
        }

        /// <summary>
        /// Registers install monitoring for every entry. It does nothing when the list is empty, or
        /// when monitoring was registered before and the list has not changed since. The flags are
        /// reset only after the loop ends, so an exception partway through leaves them set and the
        /// next call tries again.
        /// </summary>
        public void AddMonitorInstall()
        {
            try
            {
                if(cpDataList == null || cpDataList?.Count == 0)
                {
                    FSLogger.InfoC("[CBHome] cpDataList is 0. just return");
                    return;
                }

            	FSLogger.InfoC("[CBHome] isFirstAddMonitor = %s1 isCWListChanged = %s2",
                    isFirstAddMonitor == true?"TRUE":"FALSE",
                    isCWListChanged == true?"TRUE":"FALSE");

                // Example: first=false and changed=true registers again; first=false and
                // changed=false returns; first=true always registers.
                if(isFirstAddMonitor == false && isCWListChanged == false)
                {
                    FSLogger.InfoC("[CBHome] CW List is not changed. just return.");
                    return;
                }
                AppManager appManager = new AppManager();

                foreach (CPListItemModel itemdata in cpDataList)
                {
                    FSLogger.InfoC("[CBHome] monitor app install appid = %s1", itemdata?.app_id);
                    InstallControl ic = new InstallControl(itemdata?.app_id);
                    if (ic != null &&  appManager != null)
                    {
                        // Cancelling first stops a second registration from piling up for the same
                        // app id when this runs again.
                        appManager.CancelMonitorInstall(ic);
                        appManager.MonitorInstall(ic, InstallMonitorNotify);
                    }

                }
                isFirstAddMonitor = false;
                isCWListChanged = false;
            }
            catch(Exception ex)
            {
                FSLogger.ErrorC("[CBHome] appManager error message : %s1", ex.Message);
            }
        }

        /// <summary>
        /// Fills the list from storage only when it is empty. Entries keep their stored bChecked
        /// values, and nothing is added when storage is empty or the JSON parses to null.
        /// </summary>
        public void ParseCWCPListUsingCache()
        {
            try
            {
                if(cpDataList.Count > 0)
                {
                    return;
                }
                cpDataList.Clear();
                string strCPListCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST);
                FSLogger.InfoC("[CBHome] strCPListCache = %s1", strCPListCache);
                if( String.IsNullOrEmpty(strCPListCache) )
                {
                    return ;
                }

                List<CPListItemModel> tCPSupportedList = new List<CPListItemModel>();
                tCPSupportedList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(strCPListCache);
                if( tCPSupportedList != null )
                {
                    FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
                    foreach (CPListItemModel itemdata in tCPSupportedList)
                    {
                        if (itemdata is CPListItemModel tItemdata)
                        {
                            FSLogger.InfoC("[CBHome] cp_name = %s1, app_id = %s2, bChecked = %s3",
                             tItemdata?.cp_name, tItemdata?.app_id, tItemdata.bChecked == true?"TRUE":"FALSE");
                            cpDataList.Add(tItemdata);
                        }
                    }
                }
                FSLogger.InfoC("[CBHome] cpDataList count = %d1", cpDataList.Count);
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("[CBHome] error is: %s1", e.Message);
            }
        }

        /// <summary>
        /// Replaces the shared list with one fixed entry that is enabled by default. It restores
        /// that entry's stored flag, writes the list to storage, then builds the continue-watching
        /// category at position 2 and the options category at position 3. Finally it records their
        /// group ids and refreshes the layer.
        /// </summary>
        public void ParseUnsupportCWData(SafeJsonElement data = null)
        {
            FSLogger.InfoC("[CBHome]");
            try
            {
                ContinueWatchingMgr.Instance.CPDataList?.Clear();

                List<CategoryBase> categoryList = new List<CategoryBase>();

                // The fixed entry's values are literal and are stored exactly as given.
                CPListItemModel cpDataItem = new CPListItemModel();
                cpDataItem.cp_name = "Quavilor TV Plus";
                cpDataItem.app_id = "3202006020992";
                cpDataItem.cp_image_width = 304;
                cpDataItem.cp_image_height = 304;
                cpDataItem.cp_image_url = "https://img-resize.example/resize?url=https://images.example/manual/ott/hosts/files/3202006020992/search/eden_app_search_button.png&w=304&h=304";
                cpDataItem.bChecked = true;
                ContinueWatchingMgr.Instance.CPDataList?.Add(cpDataItem);

                // The entry was just added, so this holds whenever the list exists.
                if(ContinueWatchingMgr.Instance.CPDataList != null && ContinueWatchingMgr.Instance.CPDataList.Count > 0)
                {
                    CheckCWHistorySetting();
                    string store_data = ContentsBrowser.Common.JsonMapper.ToJson(cpDataList);
                    FSLogger.InfoC("[CBHome] write to cache :%s1", store_data);
                    CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST, store_data);

                    // The tag is stored on the singleton so later UpdateContinueWatchingData calls
                    // build CWCategory with the same tag.
                    ContinueWatchingMgr.Instance.CWGroupTag = "CW_GROUP_TAG";
                    CWCategory cwcategory = new CWCategory(ContinueWatchingMgr.Instance.CWGroupTag);
                    cwcategory.ParseData(2, null);
                    categoryList.Add(cwcategory);
                }

                OptionsCategory optionCategory = new OptionsCategory(CommonDefines.GROUP_ID_OPTIONS, CommonDefines.GROUP_TAG_OPTIONS);
                optionCategory.ParseData(3, null);
                categoryList.Add(optionCategory);

                // The ids go in list order, continue-watching first and then options.
                // IsContinueWatchingRowExist later reads this stored list.
                WriteIdListInCache(categoryList);
                PrinoRiaLayer.UpdateLayer();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] error message is: %s1", e.Message);
            }
        }

        /// <summary>
        /// Stores the group ids as a JSON object whose "items" array follows the category order. An
        /// empty category list stores an empty array, and errors are logged only.
        /// </summary>
        private void WriteIdListInCache(List<CategoryBase> receivedCategoryList)
        {
            try
            {
                Dictionary<string, dynamic> idlist = new Dictionary<string, dynamic> { };
                idlist["items"] = new List<string>();

                FSLogger.InfoC("[CBHome] categotyList Count = %d1", (long)receivedCategoryList?.Count);
                if (receivedCategoryList != null && receivedCategoryList.Count > 0)
                {
                    for (int i = 0; i < receivedCategoryList.Count; i++)
                    {
                        idlist["items"].Add(receivedCategoryList[i]?.GroupID);
                    }
                }

                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CATEGORY_ID_LIST, idlist.ToJsonString(), false);

            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// For each list entry, the first stored entry with the same app id supplies bChecked.
        /// Entries missing from storage keep their current flag. Example: server [A,B,C] with
        /// stored A=false and C=true gives A false, B true (its default) and C true. Nothing
        /// changes when storage is empty.
        /// </summary>
        private void CheckCWHistorySetting()
        {
            try
            {
                string strCPListCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST);
                FSLogger.InfoC("[CBHome] strCPListCache = %s1", strCPListCache);
                if(string.IsNullOrEmpty(strCPListCache))
                {
                    return;
                }
                List<CPListItemModel> tCPUnsupportedList = new List<CPListItemModel>();
                tCPUnsupportedList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(strCPListCache);
                if(tCPUnsupportedList != null)
                {
                    foreach(Object serverdata in cpDataList)
                    {
                        if(serverdata is CPListItemModel item )
                        {
                            foreach(CPListItemModel cachedata in tCPUnsupportedList)
                            {
                                if(cachedata is CPListItemModel cacheitem)
                                {
                                    if(item.app_id == cacheitem.app_id)
                                    {
                                        item.bChecked = cacheitem.bChecked;
                                        FSLogger.InfoC("[CBHome] cp list enable status, use cache:%s1, set enable %s2", item.app_id, item.bChecked == true?"TRUE":"FALSE");
                                        // Stops at the first match, so duplicate stored ids never
                                        // override the flag a second time.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                FSLogger.ErrorC("[CBHome] error = %s1", ex.Message);
            }

        }

        /// <summary>
        /// Changes only the in-memory flag of the first entry with a matching app id; storage is
        /// not written. An unknown id changes nothing.
        /// </summary>
        public void UpdateCPEnableStatus(string appid, Boolean enabled)
        {
            FSLogger.InfoC("[CBHome] update %s1 to be %s2", appid, enabled == true?"TRUE":"FALSE");

            if(cpDataList != null)
            {
                foreach(Object itemData in cpDataList)
                {
                    if(itemData is CPListItemModel item)
                    {
                        if(item.app_id == appid)
                        {
                            item.bChecked = enabled;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position of the first continue-watching category in the view model. It
        /// returns -1 when there is none, and also when the view model or its list is null, since
        /// comparing against a null count is false and the loop never runs.
        /// </summary>
        public int GetContinueWatchingIndex()
        {
            try
            {
                for(int i = 0; i < ViewModel.Instance?.categoryList?.Count; i ++)
                {
                    if(ViewModel.Instance.categoryList[i].GroupType == CategoryBase.GROUP_TYPE.CONTINUEWATCHING)
                    {
                        return i;
                    }
                }
                return -1;
            }
            catch ( Exception ex )
            {
                FSLogger.ErrorC("[CBHome] error = %s1", ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Timer handler that queues a row refresh with FetchDataMgr, stamped with the current UTC
        /// time.
        /// </summary>
        public void DelayUpdateContinueWatchingTimerTick(Object source, EventArgs e)
        {
            FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATECW, null, DateTime.UtcNow,
                UpdateContinueWatchingData , false,  "DelayUpdateContinueWatchingTimerTick");
        }

        /// <summary>
        /// Reads the id list written by WriteIdListInCache and returns true as soon as one item's
        /// text equals GROUP_ID_CW. Missing storage, bad JSON or a missing "items" key throw inside
        /// the try and give false.
        /// </summary>
        public Boolean IsContinueWatchingRowExist()
        {
            try
            {
                SafeJsonElement idlist = null;
                string aStringRowList = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST);
                FSLogger.InfoC("[CBHome] categoryIDList = %s1", aStringRowList);

                idlist = ContentsBrowser.Common.JsonMapper.ToObject(aStringRowList);
                for (int i = 0; i < idlist["items"].Count; i++)
                {
                    if (idlist["items"][i] != null)
                    {
                        if (idlist["items"][i].ToString().Equals(CommonDefines.GROUP_ID_CW))
                        {
                            FSLogger.InfoC("[CBHome] Equal!!!");
                            return true;
                        }
                    }
                }
                return false;
            }
            catch ( Exception ex )
            {
                FSLogger.ErrorC("[CBHome] %s1", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Skips the refresh when the stored id list has no continue-watching row. Otherwise it
        /// rebuilds the category on a worker thread and hands the result to the main thread for a
        /// possible removal.
        /// </summary>
        public void UpdateContinueWatchingData(SafeJsonElement data = null, Boolean check = false)
        {
            if(!IsContinueWatchingRowExist())
            {
                FSLogger.InfoC("[CBHome] continueWatching Row not exist in cache. not update.");
                return;
            }
            CBThreadMgr.Instance.SendTaskToWorkerThread( (o) =>
            {
                // The index is taken on the worker thread. A value of -1 means the view holds no
                // continue-watching row, and it blocks the removal below.
                int continueWatchingIndex = GetContinueWatchingIndex();

                CWCategory cwCategory = new CWCategory(cwGroupTag);
                bool ret = cwCategory.ParseData(continueWatchingIndex, null);

                FSLogger.InfoC("[CBHome] new cwCategory.count = %d1", cwCategory.ItemCount);

                CBThreadMgr.Instance.SendTaskToMainThread<FSEventManager.Object>( (o2) =>
                {
                    // Removal needs all four conditions. Example: index 2, zero items, ParseData
                    // false and a non-empty PM_ID removes and notifies; with one item remaining,
                    // nothing happens.
                    if (continueWatchingIndex != -1 && cwCategory.ItemCount == 0 && ret == false && !string.IsNullOrEmpty(cwCategory.PM_ID))
                    {
                        PMWrapper.Instance.Remove(cwCategory.PM_ID, true);
                        PMWrapper.Instance.Notify(cwCategory.PM_ID);
                    }
                }

                , null
                , FSEventManager.Priority.NORMAL);

                return null;
            }
            , null
            , false);
        }

        /// <summary>
        /// An install success only re-enables the entry. An uninstall also queues a row refresh so
        /// the row can drop that provider. All other event types are ignored.
        /// </summary>
        private void InstallMonitorNotify(string appID, AppManager.CallBackEventType eventType, int progress, AppManager.ErrorCodeEnum errorCode, IntPtr userData)
        {
            switch (eventType)
            {
                case AppManager.CallBackEventType.EventInstallSuccess:
                    FSLogger.InfoC("[CBHome] WAS_EVENT_INSTALL_SUCCESS appID = %s1", appID);
                    UpdateCPEnableStatus(appID, true);
                    return;
                case AppManager.CallBackEventType.EventUninstallSuccess:
                    FSLogger.InfoC("[CBHome] WAS_EVENT_UNINSTALL_SUCCESS appID = %s1", appID);
                    UpdateCPEnableStatus(appID, false);
                    FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATECW, null, DateTime.UtcNow,
                        ContinueWatchingMgr.Instance.UpdateContinueWatchingData, false,  "InstallMonitorNotify");

                    break;
            }
        }

        /// <summary>
        /// Replaces the list contents with entries parsed from the given JSON. A null parse leaves
        /// the list empty.
        /// </summary>
        private void MakeCWAppListData(string strCPCache)
        {
            cpDataList.Clear();
            List<CPListItemModel> tCPUnsupportedList = new List<CPListItemModel>();
            tCPUnsupportedList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(strCPCache);
            if( tCPUnsupportedList != null )
            {
                foreach (CPListItemModel itemdata in tCPUnsupportedList)
                {
                    if (itemdata is CPListItemModel tItemdata)
                    {
                        FSLogger.InfoC("[CBHome] cp_name = %s1, app_id = %s2, bChecked = %s3",
                            tItemdata?.cp_name, tItemdata?.app_id, tItemdata.bChecked == true?"TRUE":"FALSE");
                        cpDataList.Add(tItemdata);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from the given JSON and compares its new serialized text with the
        /// stored text. It writes and queues a refresh only when they differ. The in-memory list is
        /// replaced either way.
        /// </summary>
        public void SaveCWSettingandUpdate(string dataList)
        {
            string aCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST);
            MakeCWAppListData(dataList);
            string store_data = ContentsBrowser.Common.JsonMapper.ToJson(cpDataList);
            // This is a plain string comparison, so the same entries serialized with different
            // formatting still count as a change.
            if(aCache != store_data)
            {
                FSLogger.InfoC("[CBHome] write to cache :%s1", store_data);
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_CONTINUE_WATCHING_CPLIST, store_data);

                FSLogger.InfoC("[CBHome] cp popup setting changed, update cw row!");
                FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATECW, null, DateTime.UtcNow,
                    ContinueWatchingMgr.Instance.UpdateContinueWatchingData, false,  "SaveCWSettingandUpdate");
            }
        }

        /// <summary>
        /// Expects a JSON array whose elements carry cpName, appId and checked, and logs one event
        /// per element. Empty input returns, and parse errors are logged only.
        /// </summary>
        public void SendCheckCPItemsKPI(string data)
        {
            try
            {
                if( String.IsNullOrEmpty(data))
                {
                    return ;
                }
                SafeJsonElement kpiJson = SafeJsonElement.Parse(data);
                FSLogger.InfoC("[CBHome] kpiJson count = %d1", kpiJson.Count);
                // One dictionary is reused for every element. Fixed keys are set once, and the
                // button fields are overwritten on each pass.
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters["pp"] = "";
                parameters["cp"] = "CBHome";
                parameters["previous_group_tag"] = "";
                parameters["entity_pos"] = "";
                parameters["btn_pos"] = "";

                for(int index = 0; index < kpiJson.Count; index ++)
                {
                    parameters["btn_title"] = (kpiJson[index]["cpName"]).ToString();
                    // The action text is "continue_watching:" followed by the element's checked
                    // value as text.
                    parameters["btn_action"] = "continue_watching:" + (kpiJson[index]["checked"]).ToString();

                    // Only when ViewingAgree is exactly "true" does the event take the viewing
                    // name and carry the app id and track info. Otherwise a plain button event is
                    // logged.
                    if(DeviceInfo.Instance.ViewingAgree == "true")
                    {
                        parameters["entity_id"] = (kpiJson[index]["appId"]).ToString();
                        parameters["track_info"] = "";
                        CBKPILogger.AddEventLog("VW_BUTTON_CLICK", parameters);
                    }
                    else
                    {
                        CBKPILogger.AddEventLog("BUTTON_CLICK", parameters);
                    }
                }
            }
            catch(Exception ex)
            {
                FSLogger.ErrorC("[CBHome] %s1", ex.Message);
            }
        }
    }
}
