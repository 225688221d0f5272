/*
 * Builds the video-call tile list from store app records and launches the chosen app.
 * UpdateAppList first requires the default disclaimer to be agreed; otherwise it only appends a
 * setup entry to the caller's list. When agreed, it rebuilds the shared dataList and
 * dataDictionary from the parallel arrays and keeps apps that AppDB reports as installed. If none
 * is kept, it appends a not-installed setup entry. The getters and StartAppService read those
 * collections.
 */
using System;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// One video app tile: UI fields, the KPI name and the store app id used for launching.
    /// </summary>
    public class VideoAppData
    {
        public UIdata uidata = new UIdata();
        public string kpiServiceName = "";

        public string appID;

        public VideoAppData()
        {

        }
    }

    public static class VideoAppDataManager
    {
        private static readonly string KPI_GOOGLE_DUO = ResourcePConScreen.VIDEO_APP_ID;
        private static readonly string KPI_MS_TEAMS = "MS Teams";
        /// <summary>
        /// Index i of these arrays describes one app, but the loop only runs to APP_COUNT (1), so
        /// only the first entry of each is read; arrBG has just that one entry.
        /// </summary>
        private static readonly string[] arrAppId = { ResourcePConScreen.VIDEO_APP_ID, "mDOjyNy9cX.Teams" };
        private static readonly string[] arrIconNormal = { "304x304.png", "icon.png" };
        private static readonly string[] arrIconFocused = { "304x304.png", "icon.png" };
        private static readonly string[] arrAppKPI = { KPI_GOOGLE_DUO, KPI_MS_TEAMS };
        private static readonly string[] arrInstanceID = { "Google Duo", "MS Teams" };
        private static readonly string[] arrBG = { "Itembg_duo.svg" };
        private const int APP_COUNT = 1;

        /// <summary>
        /// Only index 0 is written, since the loop stops at APP_COUNT.
        /// </summary>
        private static VideoAppData[] arrData = new VideoAppData[APP_COUNT + 2];

        private static List<string> dataList = new List<string>();
        private static Dictionary<string, VideoAppData> dataDictionary = new Dictionary<string, VideoAppData>();

        public static VideoAppData GetDictionaryData(string key)
        {
            // A missing key logs and yields null rather than throwing.
            if (!dataDictionary.ContainsKey(key))
            {
                FSLogger.Error(key + " : do not have a item, return null");
                return null;
            }

            VideoAppData data = dataDictionary[key];

            return data;
        }

        public static int GetItemCount()
        {
            return dataList.Count;
        }

        public static string GetItemOfIndex(int index)
        {
            // Negative or too-large indexes log and give an empty string.
            if (index < 0 || dataList.Count <= index)
            {
                FSLogger.Error(string.Format("index  {0}  is wrong, return empty string ", index));
                return "";
            }

            return dataList[index];
        }

        public static bool StartAppService(string key)
        {
            // An id not registered by the last agreed UpdateAppList throws KeyNotFoundException
            // here.
            VideoAppData data = dataDictionary[key];
            return AppControlUtil.LaunchApp(data.appID);
        }

        public static void UpdateAppList(ref List<string> videoList)
        {
            // Returns before the collections are cleared, so records from an earlier agreed run
            // stay readable through the getters while the caller only gets the setup entry.
            if (!SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
            {
                FSLogger.Info("[xqz] not agreed");
                videoList.Add("d/pcsoncreen.video.setup");
                return;
            }

            dataDictionary.Clear();
            dataList.Clear();

            for (int i = 0; i < APP_COUNT; i++)
            {
                arrData[i] = null;

                try
                {
                    FSLogger.Debug("AddApp : storeId = " + arrAppId[i] + "-------------------xqm001");
                    AppDB appDB = new AppDB();
                    DownloadableApp downloadableApp = null;

                    downloadableApp = appDB.GetDownloadableApp(arrAppId[i]);

                    arrData[i] = new VideoAppData();

                    // Not installed: the continue skips registration, so the app gets no tile.
                    if (downloadableApp == null || arrData[i] == null)
                    {
                        continue;
                    }

                    arrData[i].uidata.instancID = arrInstanceID[i];
                    // Icons are the app's icon directory plus a file name, e.g. IconPath +
                    // "304x304.png" for the first app.
                    arrData[i].uidata.imageNormal = downloadableApp.IconPath + arrIconNormal[i];
                    arrData[i].uidata.imageFocus = downloadableApp.IconPath + arrIconFocused[i];
                    arrData[i].uidata.imageBG = arrBG[i];
                    arrData[i].kpiServiceName = arrAppKPI[i];

                    arrData[i].uidata.title = downloadableApp.Title;
                    // The launch id comes from the store record and is what StartAppService passes
                    // to LaunchApp.
                    arrData[i].appID = downloadableApp.AppId;
                    arrData[i].uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_SERVICE;
                }
                catch (Exception e)
                {
                    // A failure drops this app only; the empty-list check below still runs.
                    FSLogger.Error(e);
                    continue;
                }

                dataDictionary.Add(arrData[i].uidata.instancID, arrData[i]);
                dataList.Add(arrData[i].uidata.instancID);
                videoList.Add("d/pconscreen.layer.tile@" + arrData[i].uidata.instancID);
            }

            // Example: agreed but the app not installed leaves dataList empty, so videoList gets
            // just "d/pcsoncreen.video.setup@notInstalled".
            if (dataList.Count == 0)
            {
                videoList.Add("d/pcsoncreen.video.setup@notInstalled");
            }
        }
    }
}
