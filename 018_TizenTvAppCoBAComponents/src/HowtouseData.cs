/*
 * Supplies the fixed "how to use" service tiles for Windows PC, Mac and DeX, and launches the
 * matching app when a tile is chosen. Parallel static arrays hold each tile's instance ID, icons,
 * title string ID, KPI name and PC type at the same index. UpdateServiceList turns those entries
 * into HowtoUse records, caches them in arrData across calls, and rebuilds the ordered key list
 * and dictionary on every call. StartService reads that dictionary, so UpdateServiceList has to
 * run first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    public class HowtoUse
    {
        public UIdata uidata = new UIdata();

        public REMOTEPC_TYPE pctype;
        public string appID;
        public string KPIName;
    }

    public static class HowtoUseManager
    {
        private static List<string> dataList = new List<string>();
        private static Dictionary<string, HowtoUse> dataDictionary = new Dictionary<string, HowtoUse>();
        /// <summary>
        /// Number of entries each parallel array holds. A new tile must be added at the same index
        /// in all of them.
        /// </summary>
        private const int APP_COUNT = 3;
        private static readonly string KPI_REMOTEPC_WIN = "Windows";
        private static readonly string KPI_REMOTEPC_MAC = "MAC";
        private static readonly string KPI_QUAVILOR_DEX = "Quavilor DeX";

        private static readonly string[] arrIconNormal = { "pcontv_tile_logo_windows_n.png", "pcontv_tile_logo_mac_n.png", "pcontv_tile_logo_DeX_n.png" };
        private static readonly string[] arrIconFocused = { "pcontv_tile_logo_windows_f.png", "pcontv_tile_logo_mac_f.png", "pcontv_tile_logo_DeX_f.png" };
        private static readonly string[] arrSID = { "COM_SID_REMOTE_CBJAN_WINDOWS_PC", "COM_SID_REMOTE_CBJAN_MACK", "APPNAME_GUIDE_BODY_QUAVILOR_DEX" };
        private static readonly string[] arrAppKPI = { KPI_REMOTEPC_WIN, KPI_REMOTEPC_MAC, KPI_QUAVILOR_DEX };
        private static readonly string[] arrBG = { "windows", "mac", "dex" };
        private static readonly string[] arrInstanceID = { "windows", "mac", "dex" };
        /// <summary>
        /// DeX has no PC type; StartService tells it apart by its instance ID instead.
        /// </summary>
        private static readonly REMOTEPC_TYPE[] arrPCType = { REMOTEPC_TYPE.WINDOWS, REMOTEPC_TYPE.MAC, REMOTEPC_TYPE.NONE };

        /// <summary>
        /// Records are created on first use and kept, so later calls reuse the same objects instead
        /// of rebuilding them.
        /// </summary>
        private static HowtoUse[] arrData = new HowtoUse[APP_COUNT + 1];

        /// <summary>
        /// Keyed by instance ID; Dictionary.Add throws if the key is already present, and the key
        /// is not added to dataList.
        /// </summary>
        public static void AddDictionary(HowtoUse data)
        {
            dataDictionary.Add(data.uidata.instancID, data);
        }

        public static HowtoUse GetDictionaryData(string key)
        {
            HowtoUse data;
            dataDictionary.TryGetValue(key, out data);
            return data;
        }

        public static int GetItemCount()
        {
            return dataList.Count;
        }

        public static string GetItemOfIndex(int index)
        {
            return dataList[index];
        }

        public static void ClearDictionary()
        {
            dataList.Clear();
            dataDictionary.Clear();
        }

        /// <summary>
        /// key must be present, or the dictionary indexer throws. The KPI event is logged before
        /// launching, so it is recorded even when the launch returns false.
        /// </summary>
        public static bool StartService(string key)
        {
            HowtoUse dataInfo = dataDictionary[key];
            PconTvKPIManager.Instance.CollectKPILogEV002(dataInfo.KPIName);
            if (dataInfo.uidata.instancID.Equals("dex")) 
            {
                return AppControlUtil.LaunchApp("com.quavilor.tv.sybezo");
            }
            else
                return AppControlUtil.LaunchRemotePCApp(dataInfo.pctype);
        }

        public static void UpdateServiceList(ref List<string> serviceList)
        {
            dataList.Clear();
            dataDictionary.Clear();
            for (int j = 0; j < APP_COUNT; ++j)
            {
                // The DeX tile is left out on devices without the DeX feature; any cached arrData
                // entry for it is not cleared.
                if (arrInstanceID[j].Equals("dex") && !SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.QUAVILOR_DEX_SUPPORT))
                {
                    continue;
                }
                if (arrData[j] == null)
                {
                    try
                    {
                        arrData[j] = new HowtoUse();
                        if (arrData[j] == null)
                            continue;
                        arrData[j].uidata.instancID = arrInstanceID[j];
                        arrData[j].uidata.imageNormal = arrIconNormal[j];
                        arrData[j].uidata.imageFocus = arrIconFocused[j];
                        arrData[j].pctype = arrPCType[j];
                        arrData[j].KPIName = arrAppKPI[j];
                        arrData[j].uidata.title = arrSID[j];
                        arrData[j].uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_SERVICE;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                        continue;
                    }
                }
                // Guards against two array entries sharing an instance ID; the later one is
                // skipped rather than overwriting the first.
                if (dataDictionary.ContainsKey(arrData[j].uidata.instancID))
                {
                    FSLogger.Error("dataDictionary key : " + arrData[j].uidata.instancID + " is duplicated. skip add item");
                    continue;
                }
                dataDictionary.Add(arrData[j].uidata.instancID, arrData[j]);
                dataList.Add(arrData[j].uidata.instancID);

                // Tile IDs use the same layer-tile form as device tiles, for example
                // "d/pconscreen.layer.tile@mac". serviceList is appended to, not cleared.
                serviceList.Add("d/pconscreen.layer.tile@" + arrData[j].uidata.instancID);
            }
        }
    }
}
