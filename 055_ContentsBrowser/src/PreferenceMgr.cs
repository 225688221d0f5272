/*
 * Keeps one shared list of preferred content-provider entries and keeps it in step with local
 * storage under CACHE_PREFER_CPLIST. A server reply becomes fresh unchecked entries.
 * CheckHistoryAndSort then copies the checked flags from the previously cached list and moves
 * checked entries to the front, and the result is written back to the cache with a polling
 * deadline seven days ahead. PreferCacheValid tells callers whether that cache is still usable,
 * and ParsePreferCPListUsingCache loads it into an empty list. SavePreferSetting replaces the list
 * with the caller's settings, then sorts, stores and posts only when the serialized result differs
 * from the cache.
 */
using ContentsBrowser.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    public class PreferenceMgr
    {
        /// <summary>
        /// Created eagerly, so every caller that goes through Instance shares the same
        /// preferDataList.
        /// </summary>
        private static PreferenceMgr instance = new PreferenceMgr();

        /// <summary>
        /// Typed as object, but the shown methods add only CPListItemModel entries; SortPreferList
        /// casts every element to CPListItemModel, so any other type in the list makes it throw.
        /// </summary>
        private List<object> preferDataList = new List<object>();
        /// <summary>
        /// Returns the live list; SortPreferList assigns a new list to the field, so a reference
        /// taken before a sort does not see the new order.
        /// </summary>
        public List<object> PreferDataList
        {
            get
            {
                return preferDataList;
            }
        }

        public static PreferenceMgr Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// 解析cbhome服务器拿取的prefer的cp数据
        /// </summary>
        public void ParsePreferData(SafeJsonElement data, bool beCheck = false)
        {
            FSLogger.InfoC("[CBHome] parseDataLock.Lock wait");
            try
            {
                // The list is cleared and cached only when the reply is "ok" and has list_of_apps;
                // otherwise the previous list and cache are kept.
                bool bParsed = false;
                if ((string)data["rsp"]["stat"] == "ok")
                {
                    if (data["rsp"]["payload"] != null && data["rsp"]["payload"]["list_of_apps"] != null)
                    {
                        SafeJsonElement appList = data["rsp"]["payload"]["list_of_apps"];
                        if (appList != null)
                        {
                            preferDataList?.Clear();
                            bParsed = true;
                            FSLogger.InfoC("[CBHome] %s1", appList?.ToString());
                            // Every entry starts with bChecked forced to false; the user's earlier
                            // choices are restored afterwards from the cache by
                            // CheckHistoryAndSort.
                            for (int i = 0; i < appList.Count; i++)
                            {
                                CPListItemModel cpItemData = new CPListItemModel(appList[i]);
                                if (cpItemData != null)
                                {
                                    cpItemData.bChecked = false;
                                    preferDataList?.Add(cpItemData);
                                    FSLogger.InfoC("[CBHome] prefercp init:%s1, set enable false", cpItemData.app_id);
                                }
                            }
                        }
                    }
                }
                if (bParsed)
                {
                    // Must run before the SetItem below, because it reads the old cache to restore
                    // checked flags; reversing the order would read back the all-false list just
                    // written.
                    CheckHistoryAndSort();
                    string strPreferCPList = JsonMapper.ToJson(preferDataList);
                    FSLogger.InfoC("[CBHome] write to cache :%s1", strPreferCPList);
                    CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_PREFER_CPLIST, strPreferCPList, false);
                }

                // Runs even when nothing was parsed, for example when stat is not "ok", so a
                // failed reply still pushes the next fetch a week ahead; the value is seconds
                // since the Unix epoch, e.g. now 1,700,000,000 gives 1,700,604,800.
                DateTime nextPolling = DateTime.UtcNow.AddDays(7);
                int seconds = (int)(nextPolling.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                FSLogger.InfoC("[CBHome] nextPollingTime = %s1,convert to seconds = %d1", nextPolling.ToString(), seconds);
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_PREFER_NEXT_POLLING, seconds.ToString(), true);
            }
            catch (Exception e)
            {
                // An exception thrown before the SetItem above means no new polling deadline is
                // stored.
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// True only when the cached list is neither empty nor "[]", a deadline is stored, and that
        /// deadline is not earlier than the current time; a deadline equal to now still counts as
        /// valid.
        /// </summary>
        public bool PreferCacheValid()
        {
            string strCPListCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_PREFER_CPLIST);
            FSLogger.ErrorC("[CBHome] strCPListCache is nullorempty %s1", strCPListCache);
            if (string.IsNullOrEmpty(strCPListCache) || strCPListCache == "[]")
            {
                FSLogger.ErrorC("[CBHome] strCPListCache is nullorempty");
                return false;
            }

            string strPreferNextPoll = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_PREFER_NEXT_POLLING);
            FSLogger.InfoC("[CBHome] strPreferNextPoll = %s1", strPreferNextPoll);
            if (string.IsNullOrEmpty(strPreferNextPoll))
            {
                return false;
            }

            int currentTime = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            // int.Parse throws on a non-numeric value, and nothing here catches it, so the
            // exception reaches the caller.
            int nextPollingTime = int.Parse(strPreferNextPoll, CultureInfo.InvariantCulture);
            FSLogger.InfoC("[CBHome] currentTime = %d1 nextPollingTime = %d2", currentTime, nextPollingTime);

            // Example: a stored deadline of 1,000 with a current time of 1,001 returns false, so
            // the caller should fetch again.
            if (nextPollingTime < currentTime)
            {
                FSLogger.ErrorC("[CBHome] exceed next polling time, re-fetch prefer");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Replaces the list with a single default-constructed, unchecked entry; the cache is not
        /// touched.
        /// </summary>
        public void FakePreferCPList()
        {
            FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
            preferDataList?.Clear();
            CPListItemModel cpItemData = new CPListItemModel();
            if (cpItemData != null)
            {
                cpItemData.bChecked = false;
                preferDataList?.Add(cpItemData);
            }
        }

        /// <summary>
        ///  从缓存中读取选中的cp列表
        /// </summary>
        public void ParsePreferCPListUsingCache()
        {
            FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
            try
            {
                // Loads from the cache only into an empty list, so a list already filled by a
                // server reply or by SavePreferSetting is never overwritten here.
                if (preferDataList.Count > 0)
                {
                    FSLogger.InfoC("[CBHome] preferDataList not null");
                    return;
                }
                else
                {
                    preferDataList.Clear();
                }
                string strCPListCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_PREFER_CPLIST);
                FSLogger.InfoC("[CBHome] strCPListCache = %s1", strCPListCache);
                if (!string.IsNullOrEmpty(strCPListCache))
                {
                    List<CPListItemModel> modelList = new List<CPListItemModel>();
                    // Entries keep their cached bChecked values and their cached order; no sort is
                    // done here.
                    modelList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(strCPListCache);
                    if (modelList != null)
                    {
                        foreach (var item in modelList)
                        {
                            CPListItemModel cpItemData = item;
                            if (cpItemData != null)
                            {
                                preferDataList.Add(cpItemData);
                                FSLogger.InfoC("[CBHome] cp_name = %s1,app_id = %s2,bChecked = %s3", cpItemData?.cp_name, cpItemData?.app_id, cpItemData.bChecked ? "TRUE" : "FALSE");
                            }
                        }
                    }
                    FSLogger.InfoC("[CBHome] preferDataList count = %d1", preferDataList.Count);
                }
                else
                {
                    FSLogger.InfoC("[CBHome] strCPListCache is null");
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] error is: %s1", e.Message);
            }
        }

        /// <summary>
        /// 从本地读取缓存
        /// 如果存在选中的cp的历史记录,则选中状态跟随历史记录
        /// 有选中cp的话,则重新对应用进行排序
        /// </summary>
        public void CheckHistoryAndSort()
        {
            try
            {
                string strCPListCache = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_PREFER_CPLIST);
                FSLogger.InfoC("[CBHome] preferListCacheStr = %s1", strCPListCache);
                if (string.IsNullOrEmpty(strCPListCache))
                {
                    return;
                }
                List<CPListItemModel> modelList = new List<CPListItemModel>();
                modelList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(strCPListCache);
                bool beNeedSort = false;
                // Entries are matched by app_id, and the first cached match wins; entries with no
                // cached match keep their current flag. Example: cache [A checked, B unchecked]
                // and list [B, C, A] give A true and B false, C stays false, and the sort then
                // yields [A, B, C].
                if (modelList != null && modelList.Count > 0 && preferDataList != null && preferDataList.Count > 0)
                {
                    foreach (var item in preferDataList)
                    {
                        CPListItemModel cpItemNewdata = item as CPListItemModel;
                        if (cpItemNewdata != null)
                        {
                            CPListItemModel cprecord = modelList.FirstOrDefault(d => d.app_id == cpItemNewdata.app_id);
                            if (cprecord != null)
                            {
                                cpItemNewdata.bChecked = cprecord.bChecked;
                                FSLogger.DebugC("[CBHome]%s1 cache enable is:%s2", cpItemNewdata.app_id, cpItemNewdata.bChecked? "TRUE" : "FALSE");
                                if (!beNeedSort)
                                {
                                    if (cpItemNewdata.bChecked)
                                    {
                                        beNeedSort = true;
                                    }
                                }
                            }
                        }
                    }
                }
                if (beNeedSort)
                {
                    SortPreferList();
                }
            }
            catch (Exception e)
            {
                // Logs the stack trace rather than the message; any failure leaves the flags set
                // so far and skips the sort.
                FSLogger.ErrorC("[CBHome] error = %s1", e.StackTrace);
            }
        }

        /// <summary>
        /// OrderBy is a stable sort, so checked entries move ahead while each group keeps its
        /// relative order; the field then points to a new list.
        /// </summary>
        public void SortPreferList()
        {
            FSLogger.ErrorC("[CBHome] order");
            //根据历史数据,把已经打开的放到最前
            preferDataList = preferDataList.OrderBy(x => ((CPListItemModel)x).bChecked ? 0 : 1).ToList();
        }

        /// <summary>
        /// Expects a JSON array whose elements carry appId and checked, and logs one event per
        /// element; empty input logs nothing.
        /// </summary>
        public void SendPreferKPI(string data)
        {
            try
            {
                if (String.IsNullOrEmpty(data))
                {
                    return;
                }
                SafeJsonElement kpiJson = SafeJsonElement.Parse(data);
                FSLogger.InfoC("[CBHome] kpiJson count = %d1", kpiJson.Count);
                Dictionary<string, object> kpiData = new Dictionary<string, object>();
                kpiData["pp"] = "";
                kpiData["cp"] = "CBHome";
                kpiData["previous_group_tag"] = "";
                kpiData["entity_pos"] = "";
                kpiData["btn_pos"] = "";
                // The same dictionary is reused on every pass, so btn_title and btn_action are
                // overwritten each time and the fixed fields are set only once.
                for (int i = 0; i < kpiJson.Count; i++)
                {
                    kpiData["btn_title"] = kpiJson[i]["appId"].ToString();
                    kpiData["btn_action"] = "preference:" + kpiJson[i]["checked"].ToString();
                    // Only the exact string "true" selects the viewing event, which also carries
                    // the app title as entity_id; any other value sends a plain BUTTON_CLICK.
                    if (DeviceInfo.Instance.ViewingAgree == "true")
                    {
                        kpiData["entity_id"] = Utility.GetAppTitle(kpiJson[i]["appId"].ToString());
                        kpiData["track_info"] = "";
                        CBKPILogger.AddEventLog("VW_BUTTON_CLICK", kpiData);
                    }
                    else
                    {
                        CBKPILogger.AddEventLog("BUTTON_CLICK", kpiData);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// Clears the list before parsing, so a deserialization exception, which is not caught here
        /// or in SavePreferSetting, leaves the list empty; null items are skipped and bChecked is
        /// kept as supplied.
        /// </summary>
        private void MakePreferCPDataList(string dataList)
        {
            preferDataList.Clear();
            FSLogger.InfoC("[CBHome] MakePreferCPDataList : %s1", dataList);
            List<CPListItemModel> tmpModelList = new List<CPListItemModel>();
            tmpModelList = ContentsBrowser.Common.JsonMapper.ToObject<List<CPListItemModel>>(dataList);
            if (tmpModelList != null)
            {
                foreach (var item in tmpModelList)
                {
                    CPListItemModel cpItemData = item;
                    if (cpItemData != null)
                    {
                        preferDataList.Add(cpItemData);
                        FSLogger.InfoC("[CBHome] cp_name = %s1,app_id = %s2,bChecked = %s3", cpItemData?.cp_name, cpItemData?.app_id, cpItemData.bChecked ? "TRUE" : "FALSE");
                    }
                }
            }
        }

        public void SavePreferSetting(string dataList)
        {
            MakePreferCPDataList(dataList);
            string prefer_cp = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_PREFER_CPLIST);
            string currentPreferData = JsonMapper.ToJson(preferDataList);

            // The comparison uses the unsorted input, while the cache holds sorted data. Identical
            // content in a different order therefore counts as a change and is re-sorted, stored
            // and posted.
            if (prefer_cp != currentPreferData)
            {
                FSLogger.InfoC("[CBHome] prefer setting not same, need sort and post!!!");
                Instance.SortPreferList();
                string listPostData = JsonMapper.ToJson(preferDataList);
                CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_PREFER_CPLIST, listPostData, true);
                // The cache is updated before the server request is made.
                ServerRequestMgr.Instance.SendPreferDataSRM();
            }
            else
            {
                FSLogger.InfoC("[CBHome] prefer setting same, no need post");
            }
        }
    }
}
