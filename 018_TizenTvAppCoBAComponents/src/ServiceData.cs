/*
 * Describes four fixed service tiles (my-contents, Windows and Mac remote PC, and DeX) and
 * launches them. UpdateServiceList builds a ServiceData record per tile from parallel arrays and
 * caches it in arrData, so later calls reuse it. It registers each record in the shared
 * dataDictionary and dataList and appends tile paths to the caller's list, subject to the
 * mycontents filter. StartService looks a record up by instance id, logs a KPI event and picks a
 * launch route from that id.
 */
using System;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// One tile's record: UI fields, the remote PC type used by StartService's default branch, and
    /// the KPI name logged on launch.
    /// </summary>
    public class ServiceData
    {
        public UIdata uidata = new UIdata();
        public REMOTEPC_TYPE pctype;
        public string appID;
        public string KPIName;

        public ServiceData()
        {

        }
    }

    public static class ServiceDataManager
    {
        private static readonly string KPI_REMOTEPC_WIN = "Windows";
        private static readonly string KPI_REMOTEPC_MAC = "MAC";
        private static readonly string KPI_QUAVILOR_DEX = "Quavilor DeX";
        private static readonly string KPI_MYCONTENTS = "MyContents";
        private static readonly string[] arrIconNormal = { "ic_discoverhowtouse_mycontents_n.svg","pcontv_tile_logo_windows_n.png", "pcontv_tile_logo_mac_n.png", "pcontv_tile_logo_DeX_n.png" };
        private static readonly string[] arrIconFocused = { "ic_discoverhowtouse_mycontents_f.svg", "pcontv_tile_logo_windows_f.png", "pcontv_tile_logo_mac_f.png", "pcontv_tile_logo_DeX_f.png" };
        private static readonly string[] arrSID = { "COM_SID_TLOG_CCJUL_MY_CONTENTS", "COM_SID_REMOTE_CBJAN_WINDOWS_PC", "COM_SID_REMOTE_CBJAN_MACK", "APPNAME_GUIDE_BODY_QUAVILOR_DEX", "COM_SID_REMOTE_CBJAN_WINDOWS_PC" };
        /// <summary>
        /// Entry i of each array here belongs to tile i; arrPCType is NONE for the two tiles that
        /// StartService launches by a fixed app id.
        /// </summary>
        private static readonly string[] arrAppKPI = { KPI_MYCONTENTS, KPI_REMOTEPC_WIN, KPI_REMOTEPC_MAC, KPI_QUAVILOR_DEX};
        private static readonly string[] arrBG = { "mycontents", "windows", "mac", "dex" };
        private static readonly string[] arrInstanceID = { "mycontents", "windows", "mac", "dex" };
        private static readonly REMOTEPC_TYPE[] arrPCType = { REMOTEPC_TYPE.NONE, REMOTEPC_TYPE.WINDOWS, REMOTEPC_TYPE.MAC, REMOTEPC_TYPE.NONE };
        private const int APP_COUNT = 4;
        /// <summary>
        /// Built lazily and kept across UpdateServiceList calls, so each record is created once and
        /// then reused.
        /// </summary>
        private static ServiceData[] arrData = new ServiceData[APP_COUNT];

        private static List<string> dataList = new List<string>();
        private static Dictionary<string, ServiceData> dataDictionary = new Dictionary<string, ServiceData>();

        /// <summary>
        /// Adds only to the dictionary, not to dataList, so the entry is reachable by key but not
        /// counted by GetItemCount; Dictionary.Add throws ArgumentException if the id is already
        /// present.
        /// </summary>
        public static void AddDictionary(ServiceData data)
        {
            dataDictionary.Add(data.uidata.instancID, data);
        }

        public static ServiceData GetDictionaryData(string key)
        {
            ServiceData data;
            // TryGetValue leaves data null for an unknown key, so the caller gets null without an
            // exception.
            dataDictionary.TryGetValue(key, out data);
            return data;
        }

        public static int GetItemCount()
        {
            return dataList.Count;
        }

        public static string GetItemOfIndex(int index)
        {
            // No range check: an index outside 0 to GetItemCount()-1 throws
            // ArgumentOutOfRangeException.
            return dataList[index];
        }

        public static bool StartService(string key)
        {
            ServiceData data = dataDictionary[key];

            // The KPI event is logged before the launch is tried, so it is recorded even when the
            // launch fails.
            PconTvKPIManager.Instance.CollectKPILogEV002(data.KPIName);

            if (data.uidata.instancID.Equals("dex"))
            {
                return AppControlUtil.LaunchApp("com.quavilor.tv.sybezo");
            }
            else if (data.uidata.instancID.Equals("mycontents"))
            {
                return AppControlUtil.LaunchApp("com.quavilor.tv.tlog-guide");
            }
            else
            {
                // The windows and mac tiles reach this branch and pass their arrPCType value,
                // WINDOWS or MAC.
                return AppControlUtil.LaunchRemotePCApp(data.pctype);
            }
        }

        /// <summary>
        /// mycontents selects which tiles reach serviceList: 0 leaves out the my-contents tile, 1
        /// keeps only it, and any other value keeps all. Every tile that passes the DeX check is
        /// still registered in dataList and dataDictionary.
        /// </summary>
        public static void UpdateServiceList(ref List<string> serviceList,int mycontents)
        {
            dataList.Clear();
            dataDictionary.Clear();

            for (int i = 0; i < APP_COUNT; i++)
            {
                // DeX is dropped before registration when the device lacks the feature, so it is
                // neither in the lookup collections nor in serviceList.
                if (arrInstanceID[i].Equals("dex") && SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.QUAVILOR_DEX) == false)
                {
                    continue;
                }

                if (arrData[i] == null)
                {
                    try
                    {
                        arrData[i] = new ServiceData();

                        if (arrData[i] == null)
                        {
                            continue;
                        }

                        arrData[i].uidata.instancID = arrInstanceID[i];
                        arrData[i].uidata.imageNormal = arrIconNormal[i];
                        arrData[i].uidata.imageFocus = arrIconFocused[i];
                        arrData[i].pctype = arrPCType[i];
                        arrData[i].KPIName = arrAppKPI[i];
                       arrData[i].uidata.title = arrSID[i];
                        arrData[i].uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_SERVICE;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                        continue;
                    }
                }

                // Guards Dictionary.Add, which would throw on a repeated id.
                if (dataDictionary.ContainsKey(arrData[i].uidata.instancID))
                {
                    FSLogger.Error("dataDictionary key : " + arrData[i].uidata.instancID + " is duplicated. skip add item");
                    continue;
                }
                else
                {
                    dataDictionary.Add(arrData[i].uidata.instancID, arrData[i]);
                    dataList.Add(arrData[i].uidata.instancID);
                }

                // Example: with mycontents 1 on a device with DeX, i = 1 to 3 are skipped here and
                // serviceList gains only "d/pconscreen.layer.tile@mycontents", while GetItemCount
                // still returns 4.
                if (mycontents == 0 && i == 0)
                    continue;
                if (mycontents == 1 && i > 0)
                    continue;
                
                serviceList.Add("d/pconscreen.layer.tile@" + arrData[i].uidata.instancID);
            }
        }
    }
}
