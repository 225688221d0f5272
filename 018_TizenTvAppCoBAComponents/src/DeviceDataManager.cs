/*
 * Keeps one static list of device tiles as two collections: an ordered key list that fixes display
 * order, and a dictionary from the same keys to DeviceData records. UpdateDeviceList rebuilds both
 * from sources, apps, easy connections, remote PCs and DeX devices, passing them by ref to each
 * provider. It then raises a skip flag, so later rebuild calls do nothing until
 * SetSkipDataUpdate(false) or ClearEasyConnectionData lowers it. The incremental methods add,
 * update or remove single entries and must change both collections together so index-based reads
 * stay valid. GetDeviceItemList chains the steps: rebuild, log a KPI once, then turn keys into
 * tile IDs.
 */
using System;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public static class DeviceDataManager
    {
        /// <summary>
        /// Index order is display order. Every key here has to exist in dataDictionary, because
        /// GetItemDataOfIndex looks it up without a check.
        /// </summary>
        private static List<string> dataList = new List<string>();
        private static Dictionary<string, DeviceData> dataDictionary = new Dictionary<string, DeviceData>();
        /// <summary>
        /// Set at the end of each full rebuild. While it is true, UpdateDeviceList returns at once
        /// and keeps the current data.
        /// </summary>
        private static bool isSkipDataUpdate = false;
        public static bool isOnlySourceDataUpdate = false;
        /// <summary>
        /// Set from the return of SourceListUtil.GetSourceList in workMode. RemoveItem lowers it,
        /// and UpdateAppData passes it on to WebappListUtil.
        /// </summary>
        public static int pcSourceCnt = 0;
        public static int dexDeviceCnt = 0;

        public static int GetItemCount()
        {
            return dataList.Count;
        }

        public static string GetItemOfIndex(int index)
        {
            return dataList[index];
        }

        public static DeviceData GetItemDataOfIndex(int index)
        {
            return dataDictionary[dataList[index]];
        }

        /// <summary>
        /// Unlike the index getters, this returns null for an unknown key instead of throwing.
        /// </summary>
        public static DeviceData GetDictionaryData(string key)
        {
            DeviceData data;
            dataDictionary.TryGetValue(key, out data);
            return data;
        }

        public static void SetSkipDataUpdate(bool isSkip)
        {
            FSLogger.Debug($"set isSkipDataUpdate : {isSkip}");
            isSkipDataUpdate = isSkip;
        }

        /// <summary>
        /// Scans every record for the given dexID. A matching record always gets the new address.
        /// If its title is empty or differs from name, the title is replaced, its p2pMac is
        /// returned and the method ends with true. A match whose title already equals name only has
        /// its address refreshed, and the scan goes on. So false means no title changed, not that
        /// no record matched.
        /// </summary>
        public static bool UpdateDexData(string dexID, string address, string name, out string p2pMac)
        {
            p2pMac ="";
            foreach (KeyValuePair<string, DeviceData> data in dataDictionary)
            {
                DeviceData deviceData = data.Value;
                if (deviceData.dexID.Equals(dexID))
                {
                    if (!deviceData.address.Equals(address))
                    {
                        FSLogger.Debug("Update address from [" + deviceData.address + "] to [" + address + "]");
                        deviceData.address = address;
                    }

                    if (string.IsNullOrEmpty(deviceData.uidata.title) || !deviceData.uidata.title.Equals(name))
                    {
                        FSLogger.Debug("Update Name from [" + deviceData.uidata.title + "] to [" + name + "]");
                        deviceData.uidata.title = name;
                        p2pMac = deviceData.p2pMac;
                        return true;
                    }
                }
            }
            return false;
        }

        public static void CleanDexAddress(string dexID)
        {
            // DeX records are keyed by "dex" plus their ID, the same instance ID
            // DeviceData.CreateDeviceData builds; for example, dexID "7" gives key "dex7".
            string key = "dex" + dexID;
            if (dataDictionary.ContainsKey(key))
            {
                if (dataDictionary[key].dexID.Equals(dexID))
                {
                    dataDictionary[key].address = "";
                }
            }
        }

        public static void UpdateEasyConnectionPCData(string profileName, int id)
        {
            EasyConnectionController.UpdateEasyConnectionPCData(ref dataDictionary, ref dataList, profileName, id);
        }

        public static bool UpdateAppData(string key)
        {
            return WebappListUtil.Instance.UpdateAppData(ref dataDictionary, ref dataList, key, pcSourceCnt);
        }

        public static bool UpdateSourceData(string sourceInstanceId)
        {
            FSLogger.Debug("UpdateSourceData key " + sourceInstanceId);
            string sourceId;
            // A null or empty split result means the instance ID carries no usable source ID, so
            // nothing is added.
            SourceListUtil.Instance.SplitSourceID(out sourceId, sourceInstanceId);
            if (string.IsNullOrEmpty(sourceId))
            {
                FSLogger.Error("length of the IDs is less than 1, return false");
                return false;
            }

            FSLogger.Debug("[dev1]GetSourceList : ID : " + sourceId);

            if (dataDictionary.ContainsKey(sourceId))
            {
                FSLogger.Error(sourceId + " Source contain at dataDictionary, return false");
                return false;
            }
            else
            {
                DeviceData data;
                SourceListUtil.Instance.CreateSourceData(out data, sourceInstanceId, sourceId);
                // The new record is keyed by its own instance ID and inserted at index 0, so it
                // comes before every existing entry in display order.
                dataDictionary.Add(data.uidata.instancID, data);
                dataList.Insert(0, data.uidata.instancID);
                return true;
            }
        }

        public static void ClearEasyConnectionData()
        {
            EasyConnectionController.ClearEasyConnectionData(ref dataDictionary, ref dataList);
            SetSkipDataUpdate(false);
        }

        /// <summary>
        /// removeTileFunction runs first, while the record is still in both collections, so the
        /// callback can still read it. The return value says only whether the key was in dataList.
        /// pcSourceCnt drops by one only in that case, only for source records, and never below
        /// zero.
        /// </summary>
        public static bool RemoveItem(string key, Action<string, DeviceData> removeTileFunction = null)
        {
            FSLogger.Debug("key : " + key);
            if (!dataDictionary.ContainsKey(key))
            {
                FSLogger.Error("Do not contain key : " + key);
                return false;
            }
            DeviceData data = dataDictionary[key];
            removeTileFunction?.Invoke(key, data);
            FSLogger.Debug($"dataList before count : {dataList.Count}");
            bool ret = dataList.Remove(key);
            if (ret)
            {
                if (data.deviceType == DEVICE_TYPE.DEVICE_TYPE_SOURCE && pcSourceCnt > 0)
                {
                    pcSourceCnt--;
                    FSLogger.Info("[dev1]removed pcSrctCnt : " + pcSourceCnt);
                }
            }

            if (dataDictionary.ContainsKey(key))
            {
                dataDictionary.Remove(key);
            }
            FSLogger.Debug($"dataList afert count : {dataList.Count}");
            return ret;
        }

        public static void UpdateDeviceList()
        {
            FSLogger.Info("UpdateDeviceList!!");
            if (isSkipDataUpdate)
            {
                FSLogger.Error("UpdateDeviceList isSkipDataUpdate is true");
                return;
            }
            // A full rebuild starts from empty collections. Every entry below comes from the
            // providers, called in this order: sources, apps, easy connections, remote PCs, then
            // DeX devices.
            dataDictionary.Clear();
            dataList.Clear();
            if (ResourcePConScreen.workMode)
            {
                pcSourceCnt = SourceListUtil.Instance.GetSourceList(ref dataDictionary, ref dataList);
                // Only sources are listed in one case: login enforcement is supported and
                // enforced, the user is not logged in, and the default disclaimer is not agreed.
                // The DeX count is reset and the skip flag is set before returning, so the rebuild
                // is not repeated.
                if (!ResourcePConScreen.isAccountLogin && SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.LOGIN_ENFORCEMENT_SUPPORT)
                    && SystemConfigUtil.Instance.IsEnforceLogin() && !SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
                {
                    dexDeviceCnt = 0;
                    SetSkipDataUpdate(true);
                    return;
                }
                WebappListUtil.Instance.GetAppList(ref dataDictionary, ref dataList);
            }
            // Easy connection, remote PC and DeX entries are loaded only once the default
            // disclaimer is agreed. This check runs both in and outside workMode.
            if (SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
            {
                EasyConnectionController.GetEasyConnectionList(ref dataDictionary, ref dataList);
                RemotePCController.GetRemotePCList(ref dataDictionary, ref dataList);
                dexDeviceCnt = DexController.Instance.GetRdmList(ref dataDictionary, ref dataList);
            }
            // Reached even when nothing was loaded, so an empty result also blocks the next
            // rebuild until the flag is lowered.
            SetSkipDataUpdate(true);
        }

        public static void GetDeviceInstanceList(ref List<string> deviceList)
        {
            FSLogger.Info("GetItems device items : " + string.Join(",",dataList));
            // The stored count covers device entries only; the edit tile appended below is not
            // included.
            ResourcePConScreen.CountDevice = dataList.Count;

            int nCount = dataList.Count;
            if (nCount != 0)
            {
                for (int i = 0; i < nCount; i++)
                {
                    // Sources and apps already carry full class IDs, such as "d/webapp@abc" from
                    // DeviceData. Every other type is wrapped as a layer tile around its key, so
                    // key "rp5" gives "d/pconscreen.layer.tile@rp5".
                    switch (GetItemDataOfIndex(i).deviceType)
                    {
                        case DEVICE_TYPE.DEVICE_TYPE_SOURCE:
                        case DEVICE_TYPE.DEVICE_TYPE_APP:
                            deviceList.Add(GetItemDataOfIndex(i).classId);
                            break;
                        default:
                            deviceList.Add("d/pconscreen.layer.tile@" + GetItemOfIndex(i));
                            break;
                    }

                    // deviceList[0] is the first device only when the caller passed an empty list,
                    // since items are appended after any existing ones.
                    if (i == 0)
                    {
                        AppControlUtil.FirstDevice = deviceList[i];
                    }
                }

                // Outside workMode the edit tile is appended last, whether or not any device
                // exists; the two branches differ only in the device loop.
                if (!ResourcePConScreen.workMode)
                {
                    deviceList.Add("d/pconscreen.tv.edit");
                }
            }
            else
            {
                if (!ResourcePConScreen.workMode)
                {
                    deviceList.Add("d/pconscreen.tv.edit");
                }
            }
        }

        public static void GetDeviceItemList(ref List<string> ItemList)
        {
            // The rebuild may be skipped by the skip flag, in which case the existing collections
            // are used as they are.
            UpdateDeviceList();
            // The EV001 KPI is collected outside workMode only while isFirstCollectKPI is false,
            // and setting it afterwards blocks further collection.
            if (!ResourcePConScreen.workMode && !PconTvKPIManager.isFirstCollectKPI)
            {
                PconTvKPIManager.Instance.CollectKPILogEV001(BookmarkController.GetBookmarkCount(), RemotePCController.GetRemotePCCount(), dexDeviceCnt,
                    EasyConnectionController.GetEasyConnectionCount());
                PconTvKPIManager.isFirstCollectKPI = true;
            }
            GetDeviceInstanceList(ref ItemList);
            FSLogger.Error($"GetItems device ResourcePConScreen.CountDevice : {ResourcePConScreen.CountDevice}!!");
        }

        public static bool CheckFirstVoiceGuideItemIsDevice()
        {
            FSLogger.Debug("GetItems ResourcePConScreen.FirstVoiceGuideItem : " + ResourcePConScreen.FirstVoiceGuideItem);
            if (ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume && !string.IsNullOrEmpty(ResourcePConScreen.FirstVoiceGuideItem))
            {
                // An item such as "d/pconscreen.layer.tile@rp5" is split on '@', and its second
                // part, "rp5", must be a current device key. An item without '@' counts only if it
                // is one of the two edit tile IDs.
                string[] arrSplit = ResourcePConScreen.FirstVoiceGuideItem.Split('@');
                if(arrSplit.Length > 1)
                {
                    FSLogger.Debug("instancID : " + arrSplit[1]);
                    if (GetDictionaryData(arrSplit[1]) != null)
                    {
                        return true;
                    }
                }
                else if (ResourcePConScreen.FirstVoiceGuideItem.Equals("d/pconscreen.edit") ||
                        ResourcePConScreen.FirstVoiceGuideItem.Equals("d/pconscreen.tv.edit"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
