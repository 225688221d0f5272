/*
 * Builds and serves the list of communication app tiles. UpdateAppList fills a shared static
 * dictionary and an ordered key list from fixed per-slot arrays. It looks up downloadable entries
 * in AppDB and uses fixed values for preinstalled ones. The other members read that state by tile
 * instance ID or by list index, so UpdateAppList must run before GetDictionaryData, GetItemOfIndex
 * or StartService can find anything. StartService opens a browser with KPI logging for entries of
 * list type NONE and launches the stored app ID otherwise; GetItemCountLatest repeats the lookups
 * only to count usable slots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.PConScreen;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// One tile's launch data; uidata.listType decides whether StartService opens url in a browser
    /// or launches appID.
    /// </summary>
    public class CommunicationData
    {
        public string appID;
        public bool isBookmark;
        public UIdata uidata = new UIdata();
        public string kpiServiceName = "";
        public string url = "";
    }

    /// <summary>
    /// Display fields of one tile. instancID is also the key in the manager's dictionary and list,
    /// so it must be unique within one refresh.
    /// </summary>
    public class UIdata
    {
        public POS_LIST_TYPE listType;
        public string instancID = "";
        public string imageFocus = "";
        public string imageNormal = "";
        public string imageBG = "";
        public string imageFocus_Portrait = "";
        public string textDeviceType = "";
        public string title = "";
        public string firstCharAtDomain = "";
        public bool item_separator = false;
        public string tileStyle = "";
    }

    public static class CommunicationDataManager
    {
        private static readonly string KPI_GOOGLE_DUO = ResourcePConScreen.VIDEO_APP_ID;
        private static readonly string KPI_MS_TEAMS = "MS Teams";

        private const int APP_COUNT = 3;
        private static CommunicationData dataOffice365 = null;

        /// <summary>
        /// Parallel arrays indexed by slot: entry i of each array describes the same app, and both
        /// loops visit only indices 0 to APP_COUNT-1.
        /// </summary>
        private static readonly string[] arrAppId = { ResourcePConScreen.GOOGLEMEET_APP_ID, ResourcePConScreen.VIDEOCALL_APP_ID, "Microsoft 365", "3202209028369" };
        private static readonly string[] arrIconNormal = { "304x304.png", "304x304.png", "pcontv_tile_logo_ms365_n.png", "304x304.png" };
        private static readonly string[] arrIconFocused = { "304x304.png", "304x304.png", "pcontv_tile_logo_ms365_f.png",  "304x304.png" };
        private static readonly string[] arrAppKPI = { KPI_GOOGLE_DUO, "VideoCall", "Microsoft 365", "Microsoft 365" };
        private static readonly string[] arrInstanceID = { "GoogleMeet", "VideoCall", "Microsoft_365", "QuavilorBlockChain" };
        private static readonly string[] arrBG = { "", "", "ic_app_ms365", "" };
        /// <summary>
        /// Preinstalled slots skip the AppDB lookup and take their title, app ID, background and
        /// URL from fixed values; slot 2 is the only one marked true.
        /// </summary>
        private static readonly bool[] arrIsPreInstall = { false, false, true, false };
        /// <summary>
        /// Scratch slots rewritten by both UpdateAppList and GetItemCountLatest. The dictionary
        /// keeps the objects it was given, so a later reassignment of a slot here does not change
        /// entries already stored.
        /// </summary>
        private static CommunicationData[] arrData = new CommunicationData[5];
        /// <summary>
        /// Instance IDs in insertion order, giving index access; kept in step with dataDictionary
        /// by UpdateAppList.
        /// </summary>
        private static List<string> dataList = new List<string>();
        private static Dictionary<string, CommunicationData> dataDictionary = new Dictionary<string, CommunicationData>();

        /// <summary>
        /// Logs and returns null for an absent key instead of letting the indexer throw.
        /// </summary>
        public static CommunicationData GetDictionaryData(string key)
        {
            if (!dataDictionary.ContainsKey(key))
            {
                FSLogger.Error($"{key} : do not have a item, return null");
                return null;
            }

            return dataDictionary[key];
        }

        public static int GetItemCount()
        {
            return dataList.Count;
        }

        /// <summary>
        /// Any index outside 0..Count-1 yields an empty string; with two items, both -1 and 2
        /// return "".
        /// </summary>
        public static string GetItemOfIndex(int index)
        {
            if (index < 0 || !(dataList.Count > index))
            {
                FSLogger.Error($"index  {index}  is wrong, return empty string ");
                return "";
            }

            return dataList[index];
        }

        public static bool StartService(string key)
        {
            // Unlike GetDictionaryData, this indexer throws KeyNotFoundException for an unknown
            // key.
            CommunicationData data = dataDictionary[key];

            // NONE entries log a KPI event keyed by URL when no service name is set, or by service
            // name otherwise, then log a second event and open the URL; any other type launches
            // appID. The launcher's result is returned as is.
            if (data.uidata.listType == POS_LIST_TYPE.POS_LIST_TYPE_NONE)
            {
                if (string.IsNullOrEmpty(data.kpiServiceName))
                {
                    FSLogger.Debug("StartWebService : kpiServiceName is null = " + data.kpiServiceName + " -yh2");
                    PconTvKPIManager.Instance.CollectKPILogEV920(data.url);
                }
                else
                {
                    FSLogger.Debug("StartWebService : CollectKPILogEV002 : data.kpiServiceName = " + data.kpiServiceName + " -yh2");
                    PconTvKPIManager.Instance.CollectKPILogEV002(data.kpiServiceName);
                }
                PconTvKPIManager.Instance.CollectKPILogLfdEV001(data.kpiServiceName);
                return AppControlUtil.LaunchBrowserWithUrl(data.url, data.kpiServiceName, data.isBookmark);
            }
            else
            {
                return AppControlUtil.LaunchApp(data.appID);
            }
        }

        /// <summary>
        /// Both collections are cleared first, so they hold only this pass's entries, while appList
        /// is appended to and gets one layer string per added entry.
        /// </summary>
        public static void UpdateAppList(ref List<string> appList)
        {
            dataDictionary.Clear();
            dataList.Clear();

            for (int i = 0; i < APP_COUNT; ++i)
            {
                arrData[i] = null;
                try
                {
                    DownloadableApp downloadableApp = null;

                    // A new object per slot on each pass keeps fields from an earlier refresh from
                    // carrying over.
                    arrData[i] = new CommunicationData();
                    if (!arrIsPreInstall[i])
                    {
                        FSLogger.Debug("AddApp : storeId = " + arrAppId[i] + "-------------------yhm001");
                        AppDB downloadableAppDB = new AppDB();
                        // A null result means AppDB has no such app, and the slot is skipped
                        // without adding anything.
                        downloadableApp = downloadableAppDB.GetDownloadableApp(arrAppId[i]);

                        if (downloadableApp == null || arrData[i] == null)
                        {
                            continue;
                        }
                    }

                    // Preinstalled slots are dropped when the GoogleMeet device feature is
                    // reported unsupported; downloadable slots are not affected by this check.
                    if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.GoogleMeet) && arrIsPreInstall[i])
                    {
                        continue;
                    }

                    arrData[i].uidata.instancID = arrInstanceID[i];
                    arrData[i].uidata.imageNormal = "";
                    arrData[i].uidata.imageFocus = "";
                    // Downloadable apps get IconPath with the focused icon file name appended,
                    // e.g. "/x/" and "304x304.png" give "/x/304x304.png"; imageNormal and
                    // imageFocus stay empty.
                    arrData[i].uidata.imageBG = arrIsPreInstall[i] ? arrBG[i] : downloadableApp.IconPath + arrIconFocused[i];
                    arrData[i].kpiServiceName = arrAppId[i];
                    arrData[i].uidata.title = arrIsPreInstall[i] ? arrInstanceID[i] : downloadableApp.Title;
                    arrData[i].appID = arrIsPreInstall[i] ? arrAppId[i] : downloadableApp.AppId;
                    // This choice picks StartService's branch: NONE sends preinstalled entries to
                    // the browser with url, and APP launches appID.
                    arrData[i].uidata.listType = arrIsPreInstall[i] ? POS_LIST_TYPE.POS_LIST_TYPE_NONE : POS_LIST_TYPE.POS_LIST_TYPE_APP;
                    arrData[i].url = arrIsPreInstall[i] ? "https://login.microsoftonline.com" : "";
                    arrData[i].isBookmark = false;
                }
                catch (Exception e)
                {
                    // An exception while building a slot is logged and skips only that slot; the
                    // loop goes on with the next one.
                    FSLogger.Error(e);
                    continue;
                }

                FSLogger.Error("[yyj] add tlog " + arrData[i].uidata.instancID);
                // Add runs outside the try block, so a repeated instance ID would throw out of the
                // method; the IDs in arrInstanceID are distinct.
                dataDictionary.Add(arrData[i].uidata.instancID, arrData[i]);
                dataList.Add(arrData[i].uidata.instancID);
                appList.Add("d/pconscreen.layer.tile@" + arrData[i].uidata.instancID);

                // Every added entry except the one whose store ID is "Microsoft 365" is also
                // registered with WebappListUtil.
                if (arrAppId[i] != "Microsoft 365")
                {
                    WebappListUtil.Instance.SetWebAppVonf(arrAppId[i]);
                }
            }
        }

        /// <summary>
        /// Result of the last GetItemCountLatest call; reset to zero at the start of each call.
        /// </summary>
        private static int appCntLatest = 0;

        /// <summary>
        /// Counts usable slots without touching dataDictionary or dataList. Downloadable slots must
        /// also have their focused icon file on disk, a check UpdateAppList does not make. The
        /// GoogleMeet feature check is not applied here, so preinstalled slots always count.
        /// </summary>
        public static int GetItemCountLatest()
        {
            appCntLatest = 0;

            for (int i = 0; i < APP_COUNT; i++)
            {
                arrData[i] = null;

                try
                {
                    DownloadableApp downloadableApp = null;

                    arrData[i] = new CommunicationData();
                    if (!arrIsPreInstall[i])
                    {
                        FSLogger.Debug($"storeId = {arrAppId[i]}");
                        AppDB downloadableAppDB = new AppDB();
                        downloadableApp = downloadableAppDB.GetDownloadableApp(arrAppId[i]);

                        if (downloadableApp == null || arrData[i] == null)
                        {
                            FSLogger.Debug("downloadableApp or arrData is null");
                            continue;
                        }

                        // downloadableApp is non-null here, and a null IconPath concatenates as
                        // empty, leaving just the file name.
                        string iconPath = $"{downloadableApp?.IconPath + arrIconFocused[i]}";
                        FSLogger.Debug($"iconPath = {iconPath}");

                        if (!File.Exists(iconPath))
                        {
                            FSLogger.Error($"iconPath {iconPath} does not exist.");
                            continue;
                        }
                    }

                    // Reached only when a slot passes every check; each skipped slot leaves
                    // through continue and is not counted.
                    appCntLatest++;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    continue;
                }
            }

            FSLogger.Debug($"appCntLatest = {appCntLatest}");
            return appCntLatest;
        }
    }
}
