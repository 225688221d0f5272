/*
 * Builds the web tile list and opens the chosen tile in the browser. The list holds an optional
 * Microsoft 365 tile, one tile per stored bookmark and an add-bookmark tile. UpdateWebList clears
 * the shared dataList and dataDictionary and adds the Microsoft 365 tile when not in work mode. It
 * then calls AddBookmarkList and turns every registered id into a tile path in the caller's list.
 * StartWebService looks a record up by id, logs a KPI event and launches the browser with its URL.
 */
using System.Collections.Generic;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// A web tile record; kpiServiceName stays empty for bookmark tiles, and that decides the KPI
    /// event in StartWebService.
    /// </summary>
    public class WebData
    {
        public UIdata uidata = new UIdata();
        public string url = "";
        public string kpiServiceName = "";
        public bool isBookmark = false;

        public WebData()
        {

        }
    }

    public static class WebDataManager
    {
        /// <summary>
        /// Created on first use and kept for later calls, so their image and title choices reflect
        /// workMode as it was at creation.
        /// </summary>
        private static WebData dataAddBookmark = null;
        private static WebData dataOffice365 = null;
        private static WebData dataVMWare = null;
        private static List<string> dataList = new List<string>();
        private static Dictionary<string, WebData> dataDictionary = new Dictionary<string, WebData>();

        public static WebData GetDictionaryData(string key)
        {
            if (!dataDictionary.ContainsKey(key))
            {
                FSLogger.Error(key + " : do not have a item, return null");
                return null;
            }

            WebData data = dataDictionary[key];

            return data;
        }

        public static bool StartWebService(string key)
        {
            // An unregistered key throws KeyNotFoundException.
            WebData data = dataDictionary[key];

            // Bookmarks have no service name, so they are logged by URL through EV920; the fixed
            // tiles log their name through EV002.
            if (string.IsNullOrEmpty(data.kpiServiceName))
            {
                FSLogger.Debug("StartWebService : kpiServiceName is null = " + data.kpiServiceName + " -xq2");
                PconTvKPIManager.Instance.CollectKPILogEV920(data.url);
            }
            else
            {
                FSLogger.Debug("StartWebService : CollectKPILogEV002 : data.kpiServiceName = " + data.kpiServiceName + " -xq2");
                PconTvKPIManager.Instance.CollectKPILogEV002(data.kpiServiceName);
            }

            return AppControlUtil.LaunchBrowserWithUrl(data.url, data.kpiServiceName, data.isBookmark);
        }

        public static string GetDomainFirstChar(string url)
        {
            try
            {
                global::System.Uri uri = new global::System.Uri(url.ToString());
                string host = uri.Host;

                string[] split = host.ToString().Split('.');
                string ret = "";
                // A host with fewer than two labels leaves ret empty.
                if (split.Length >= 2)
                {
                    if (split[0] == "www" || split[0] == "m")
                    {
                        ret = split[1];
                    }
                    else
                    {
                        ret = split[0];
                    }

                }
                // This reads split[1], so a one-label host such as localhost throws here and the
                // method returns "S" from the catch.
                FSLogger.Info(string.Format("[xqz]split length:{0}, 0:{1}, 1:{2}, ret:{3}",
                split.Length, split[0], split[1], ret));
                return ret;
            }
            catch
            {
                // A URL the Uri constructor rejects, or a null url, also ends here with "S".
                return "S";
            }

        }

        /// <summary>
        /// Expects the collections to hold no bookmark ids yet, as UpdateWebList ensures by
        /// clearing them; Dictionary.Add throws on a repeated id. When the device lacks
        /// OPTIONAL_RDM it returns without adding any tile, the add tile included.
        /// </summary>
        public static void AddBookmarkList()
        {
            if (SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.OPTIONAL_RDM) == false)
            {
                FSLogger.Error("LFD & Hotel_TV, do not support bookmark");
                return;
            }

            FSLogger.Debug("AddBookmarkList !!");

            int index = 0;

            foreach (BookmarkData bookmarkData in BookmarkController.BookmarkList)
            {
                // Cycles colours 1 to 5: the sixth bookmark (index 5) gets colour 1 again, e.g.
                // pcontv_tile_favbg_01.svg outside work mode.
                int colorIndex = (index % 5) + 1;

                FSLogger.Debug(string.Format("AddBookmarkList {0}!! {1}", colorIndex, bookmarkData.title));

                WebData serviceData = new WebData();

                // Ids follow list position (bookmark0, bookmark1 and so on), so they shift when
                // the bookmark list changes.
                serviceData.uidata.instancID = "bookmark" + index.ToString();
                serviceData.uidata.imageFocus = (ResourcePConScreen.workMode ? "ic_bg_bookmark_0" : "pcontv_tile_favbg_0") + colorIndex.ToString() + ".svg";
                serviceData.uidata.imageNormal = (ResourcePConScreen.workMode ? "ic_bg_bookmark_0" : "pcontv_tile_favbg_0") + colorIndex.ToString() + ".svg";
                serviceData.uidata.imageBG = (ResourcePConScreen.workMode? "bg_bookmark" : "");
                serviceData.uidata.title = bookmarkData.title;
                // Takes the first character of the upper-cased label, e.g. example gives E.
                serviceData.uidata.firstCharAtDomain = GetDomainFirstChar(bookmarkData.url).ToUpperInvariant().ToCharArray()[0].ToString();
                serviceData.url = bookmarkData.url;
                serviceData.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_WEB;
                serviceData.isBookmark = true;
                serviceData.uidata.imageFocus_Portrait = "monitor_pcontv_tile_favbg_0" + colorIndex.ToString() + "_vertical.svg";

                dataDictionary.Add(serviceData.uidata.instancID, serviceData);
                dataList.Add(serviceData.uidata.instancID);

                index++;
            }

            if (dataAddBookmark == null)
            {
                dataAddBookmark = new WebData();
                dataAddBookmark.uidata.instancID = "addbookmark";
                dataAddBookmark.uidata.imageFocus = ResourcePConScreen.workMode ? "ic_addyourbookmark_f.svg" : "pcontv_tile_icon_add_f.png";
                dataAddBookmark.uidata.imageNormal = ResourcePConScreen.workMode ? "ic_addyourbookmark_n.svg" : "pcontv_tile_icon_add.png";
                dataAddBookmark.uidata.imageBG = ResourcePConScreen.workMode ? "bg_addyourbookmark" : "pcontv_servicetile_bg_addservice.png";
                dataAddBookmark.uidata.title = ResourcePConScreen.workMode ? "TV_SID_SMNT_CCNOV_ADD_YOUR_BOOKMARK" : "COM_SID_REMOTE_CBJAN_ADD_WEB_SERVICE";
                dataAddBookmark.url = "//bookmarks";
                dataAddBookmark.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_WEB;
                dataAddBookmark.isBookmark = false;
                dataAddBookmark.kpiServiceName = "Add";
            }

            // The add tile always comes after the bookmarks.
            dataDictionary.Add(dataAddBookmark.uidata.instancID, dataAddBookmark);
            dataList.Add(dataAddBookmark.uidata.instancID);
        }
            /// <summary>
            /// Resulting order outside work mode is Microsoft_365, bookmark0 to bookmarkN-1, then
            /// addbookmark; in work mode the Microsoft 365 tile is left out. The caller's list is
            /// appended to, not cleared.
            /// </summary>
            public static void UpdateWebList(ref List<string> webList)
        {
            dataDictionary.Clear();
            dataList.Clear();
            if (!ResourcePConScreen.workMode)
            {
                if (dataOffice365 == null)
                {
                    dataOffice365 = new WebData();
                    dataOffice365.uidata.instancID = "Microsoft_365";
                    dataOffice365.uidata.imageFocus = "pcontv_tile_logo_ms365_f.png";
                    dataOffice365.uidata.imageNormal = "pcontv_tile_logo_ms365_n.png";
                    dataOffice365.uidata.imageBG = ResourcePConScreen.workMode ? "monitor_pcontv_servicetile_bg_office365" : "pcontv_servicetile_bg_office365.png";
                    dataOffice365.uidata.title = "TV_SID_REMOTE_CASEP_MICROSOFT_365";
                    dataOffice365.url = "https://login.microsoftonline.com";
                    dataOffice365.uidata.listType = POS_LIST_TYPE.POS_LIST_TYPE_WEB;
                    dataOffice365.isBookmark = false;
                    dataOffice365.kpiServiceName = "Microsoft 365";
                }

                dataDictionary.Add(dataOffice365.uidata.instancID, dataOffice365);
                dataList.Add(dataOffice365.uidata.instancID);
            }

            AddBookmarkList();

            // Every id, the add tile included, becomes a tile path in the order it was registered.
            foreach (string id in dataList)
            {
                webList.Add("d/pconscreen.layer.tile@" + id);
            }
        }
    }
}
