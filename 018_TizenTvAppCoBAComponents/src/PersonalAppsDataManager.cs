/*
 * Builds the tile list for a fixed set of four store apps and launches the chosen one.
 * UpdateAppList rebuilds the shared dataList and dataDictionary from the parallel per-app arrays.
 * It keeps only apps that AppDB reports as installed and appends one tile path per kept app to the
 * caller's list. The getters and StartAppService then read those two collections by instance id or
 * by position, so they reflect the most recent UpdateAppList call.
 */
using System;
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public static class PersonalAppsDataManager
    {
        private static readonly string KPI_GOOGLE_DUO = ResourcePConScreen.SCREEN_VITALS;
        private static readonly string KPI_MS_TEAMS = "MS Teams";
        /// <summary>
        /// Parallel arrays: entry i of every array below describes the same app, and UpdateAppList
        /// reads them by the same index up to APP_COUNT.
        /// </summary>
        private static readonly string[] arrAppId = { ResourcePConScreen.HEALTHTAP_APP_ID, ResourcePConScreen.SOLABORATE_APP_ID, ResourcePConScreen.GOODDOC_APP_ID, ResourcePConScreen.SCREEN_VITALS };
        private static readonly string[] arrIconNormal = { "304x304.png", "304x304.png", "304x304.png", "304x304.png" };
        private static readonly string[] arrIconFocused = { "304x304.png", "304x304.png", "304x304.png", "304x304.png" };
        private static readonly string[] arrAppKPI = { "", "", "", "" };
        private static readonly string[] arrInstanceID = { "HealthTap", "Solaborate", "GoogleDoc", "QuavilorHealth" };
        private static readonly string[] arrBG = { "", "", "", "" };
        private const int APP_COUNT = 4;
        /// <summary>
        /// All entries are false, so UpdateAppList takes the AppDB lookup path for each app; a true
        /// entry would build the tile from these arrays alone, with the title taken from
        /// arrInstanceID.
        /// </summary>
        private static readonly bool[] arrIsPreInstall = { false, false, false, false, };
        /// <summary>
        /// Holds the record built for each index during the last UpdateAppList; only the first
        /// APP_COUNT slots are written.
        /// </summary>
        private static PersonalAppsData[] arrData = new PersonalAppsData[APP_COUNT + 1];

        /// <summary>
        /// Instance ids in insertion order; dataDictionary maps the same ids to their records.
        /// </summary>
        private static List<string> dataList = new List<string>();
        private static Dictionary<string, PersonalAppsData> dataDictionary = new Dictionary<string, PersonalAppsData>();

        public static PersonalAppsData GetDictionaryData(string key)
        {
            // Checked first so a missing key logs and yields null instead of throwing
            // KeyNotFoundException.
            if (!dataDictionary.ContainsKey(key))
            {
                FSLogger.Error(key + " : do not have a item, return null");
                return null;
            }

            PersonalAppsData data = dataDictionary[key];

            return data;
        }

        public static int GetItemCount()
        {
            return dataList.Count;
        }

        public static string GetItemOfIndex(int index)
        {
            // Out-of-range indexes, negatives included, log and return an empty string rather than
            // throwing.
            if (index < 0 || dataList.Count <= index)
            {
                FSLogger.Error(string.Format("index  {0}  is wrong, return empty string ", index));
                return "";
            }

            return dataList[index];
        }

        public static bool StartAppService(string key)
        {
            // Uses the indexer directly, so a key not registered by UpdateAppList throws
            // KeyNotFoundException instead of returning false.
            PersonalAppsData data = dataDictionary[key];
            return AppControlUtil.LaunchApp(data.appID);
        }

        /// <summary>
        /// The caller's list is appended to and never cleared here. Example: if only the Solaborate
        /// app is installed, appList gains "d/pconscreen.layer.tile@Solaborate", GetItemCount
        /// returns 1 and GetItemOfIndex(0) returns "Solaborate".
        /// </summary>
        public static void UpdateAppList(ref List<string> appList)
        {
            dataDictionary.Clear();
            dataList.Clear();

            for (int i = 0; i < APP_COUNT; i++)
            {
                arrData[i] = null;

                try
                {
                    DownloadableApp downloadableApp = null;

                    arrData[i] = new PersonalAppsData();

                    if (arrIsPreInstall[i] == false)
                    {
                        FSLogger.Debug("AddApp : storeId = " + arrAppId[i] + "-------------------xqm001");
                        AppDB appDB = new AppDB();
                        downloadableApp = appDB.GetDownloadableApp(arrAppId[i]);
                        // An app missing from AppDB is skipped here; the continue jumps past the
                        // registration lines below, so it gets no tile.
                        if (downloadableApp == null || arrData[i] == null)
                        {
                            continue;
                        }
                    }

                    arrData[i].uidata.instancID = arrInstanceID[i];
                    arrData[i].uidata.imageNormal = "";
                    arrData[i].uidata.imageFocus = "";
                    // For installed apps the background is the app's icon directory joined with
                    // the file name, giving IconPath + "304x304.png".
                    arrData[i].uidata.imageBG = arrIsPreInstall[i] ? arrIconNormal[i] : downloadableApp.IconPath + arrIconNormal[i];
                    arrData[i].kpiServiceName = arrAppId[i];

                    arrData[i].uidata.title = arrIsPreInstall[i] ? arrInstanceID[i] : downloadableApp.Title;
                    // The launch id comes from the store record rather than from arrAppId, and
                    // StartAppService passes it to LaunchApp.
                    arrData[i].appID = arrIsPreInstall[i] ? arrAppId[i] : downloadableApp.AppId;
                    arrData[i].uidata.listType = arrIsPreInstall[i] ? POS_LIST_TYPE.POS_LIST_TYPE_APPS_PRE : POS_LIST_TYPE.POS_LIST_TYPE_APPS;
                }
                catch (Exception e)
                {
                    // A failure while reading the app record drops only this app; the loop goes on
                    // with the next index.
                    FSLogger.Error(e);
                    continue;
                }

                FSLogger.Error("[xqz] add tlog " + arrData[i].uidata.instancID);

                // Dictionary.Add throws on a repeated id; the clear at the top and the distinct
                // ids in arrInstanceID keep each id unique per call.
                dataDictionary.Add(arrData[i].uidata.instancID, arrData[i]);
                dataList.Add(arrData[i].uidata.instancID);
                appList.Add("d/pconscreen.layer.tile@" + arrData[i].uidata.instancID);

                // Called with the store id, once for each app that was registered.
                WebappListUtil.Instance.SetWebAppVonf(arrAppId[i]);
            }
        }
    }
}
