/*
 * Sets launcher icons for web app components and runs only on the Eden profile. When app sync is
 * done, icon paths come from locally held app info and go straight to UpdateIcon. Otherwise the
 * store ids are sent in one GET to the restore API. The JSON reply maps app ids to icons,
 * requested ids missing from the reply have their components removed, and each icon is requested
 * through FSWebApp. For each app, one RestoreIconResult counts download callbacks and, on the
 * third, passes the focused and normal icon from IconDic to UpdateIcon.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
using System.Net;
using Tizen.Network.Connection;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.Common;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// RestoreIconResult holds this interface and calls UpdateIcon once the three icon downloads of
    /// its store id have all reported.
    /// </summary>
    internal interface IUpdateIcon
    {
        void UpdateIcon(string storeId, string focused, string normal);
    }

    internal class DownloadRestoredIcon : IUpdateIcon
    {
        /// <summary>
        /// These collections are never cleared. Each instance therefore handles one request, and
        /// adding the same key twice to validIds or Icons throws; the shared IconDic entry of a
        /// store id is replaced by a later request.
        /// </summary>
        Dictionary<string, bool> validIds = new Dictionary<string, bool>();
        /// <summary>
        /// Static so the nested RestoreIconResult callbacks can look up the Icons object of their
        /// store id without a reference to the owning instance.
        /// </summary>
        internal static Dictionary<string, FSWebApp.Icons> IconDic = new Dictionary<string, FSWebApp.Icons>();
        Dictionary<string, string> Icons = new Dictionary<string, string>();

        //public
        public void UpdateIcon(string storeId, string focused, string normal)
        {
            // Preview and app list updates are done inside the callback handed to FSEventManager
            // at MID_PRI_1, not directly in this method.
            FSEventManager.Send<FSEventManager.Object>((obj) =>
            {
                // do preview manager update
                var preview = new PreviewManager();
                preview.Set(storeId, "focused_icon", focused, false);
                preview.Set(storeId, "unfocused_icon", normal, false);
                preview.Set(storeId, "stored_id", storeId, false);
                preview.Set(storeId, "type", "WebAppLauncher", true);

                //update applist
                AppListManager appListManager = new AppListManager(null);
                List<Component> list = new List<Component>();

                // The component id is built from the "d/webapp" class and the store id, the same
                // kind of item the request paths filter for.
                string id = Component.ComponentID("d/webapp", storeId);
                appListManager.GetComponents(id, ref list);
                FSLogger.DebugC("Update %s1", id);
                foreach(var comp in list)
                {
                    FSLogger.DebugC(comp.ID);
                    // A component is made visible only when a focused icon is given; with a null
                    // or empty focused path Visible is left as it was, but UpdateAll still runs.
                    if (!string.IsNullOrEmpty(focused))
                        comp.Visible = true;

                    comp.UpdateAll();
                }
            }, null, FSEventManager.Priority.MID_PRI_1);
        }

        public void RequestDownloadRestoredIcon(List<string> applist)
        {
            if (!FSSystemProperty.IsEdenProfile)
            {
                FSLogger.DebugC("It is not Eden profile, ignore it");
                return;
            }

            // Once app sync is done, icons are read from local app info; before that they are
            // fetched from the server.
            if (AppSyncManager.CheckAppsSyncState())
                SetWASIcon(applist);
            else
                RequestIconPath(applist);
        }

        private void SetWASIcon(List<string> applist)
        {
            foreach (var item in applist)
            {
                string classID;
                string storeId;
                Component.SeperateComponentID(item, out classID, out storeId);
                FSLogger.DebugC("item: %s1, classID: %s2, storeId: %s3", item, classID, storeId);

                // The id is split before this check, but only items whose text contains "d/webapp"
                // anywhere go on.
                if (!item.Contains("d/webapp"))
                {
                    continue;
                }

                // Exceptions are caught per item, so one failing app does not stop the rest of the
                // list.
                try
                {
                    DownloadableApp downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
                    // An app without local info is skipped and the loop goes on, despite the log
                    // text.
                    if (downloadableApp == null)
                    {
                        FSLogger.DebugC("downloadableApp is null! return");
                        continue;
                    }

                    string focusedIcon = FSWebApp.GetWasIcon(downloadableApp, FSWebApp.WasIconType.LauncherFocused);
                    string unfocusedIcon = FSWebApp.GetWasIcon(downloadableApp, FSWebApp.WasIconType.LauncherUnfocused);

                    FSLogger.DebugC("%s1, %s2", focusedIcon, unfocusedIcon);

                    UpdateIcon(storeId, focusedIcon, unfocusedIcon);
              
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("MESSAGE:%s1", e.Message);
                }
            }
        }

        private void RequestIconPath(List<string> applist)
        {
            try
            {
                FSLogger.DebugC("");

                var data = new RequestDataPackage();
                data.API = "/store/firstscreen/v1/restore";

                //2. parameter
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MODEL_NAME, out string model);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.NATION_CODE, out string country);
                
                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder firmVersion, out StringBuilder firmcode);

                // Milliseconds since the Unix epoch, sent as a decimal string.
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();

                int width;
                int height;
                // If the height cannot be read, 1080 is sent as the resolution.
                bool isSuccess = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RESOLUTION_HEIGHT, out height);
                if (!isSuccess)
                {
                    height = 1080;
                }

                string heightStr = height.ToString();
                string ids = "";

                foreach (var item in applist)
                {
                    string classID;
                    string storeId;
                    Component.SeperateComponentID(item, out classID, out storeId);
                    FSLogger.DebugC("item: %s1, classID: %s2, storeId: %s3", item, classID, storeId);

                    if (!item.Contains("d/webapp"))
                    {
                        continue;
                    }
                    // Add valid id
                    validIds.Add(storeId, false);

                    // Store ids are joined with commas, so ids "a1" and "b2" give "a1,b2"; with no
                    // web app items the appids parameter is the empty string.
                    if (ids == "")
                    {
                        ids += storeId;
                    }
                    else
                    {
                        ids += "," + storeId;
                    }
                }

                data.Parameter = new SortedDictionary<string, string>();
                data.Parameter["modelid"] = model;
                data.Parameter["countrycode"] = country;
                data.Parameter["firmcode"] = firmcode.ToString();
                data.Parameter["timestamp"] = timestamp;
                data.Parameter["resolution"] = heightStr;
                data.Parameter["appids"] = ids;

                // DoHttpAsync is async void, so this returns before the reply arrives, and
                // failures after its first await are not seen by the catch here.
                DoHttpAsync(data);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception occur: %s1", e.Message);
            }
        }

        private async void DoHttpAsync(RequestDataPackage inputData)
        {
            bool ret = false;
            string jsonData = "";
            FSLogger.DebugC("DoHttpAsync");

            try
            {
                var httpRequest = new HttpRequest();
                // On any of the caught exceptions jsonData stays empty, and the check below ends
                // the method without parsing.
                jsonData = await httpRequest.RequestData(inputData, RequestMethodType.GET, null);
            }
            catch (WebException webException)
            {
                FSLogger.ErrorC("Status: %s1", FSLogger.GetEnumName(webException.Status));
                FSLogger.ErrorC("Message: %s1", webException.Message);
                webException?.Response?.Close();
            }
            catch (UriFormatException e)
            {
                FSLogger.Error(e);
            }
            catch (TaskCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (OperationCanceledException e)
            {
                FSLogger.Error(e);
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            if (string.IsNullOrEmpty(jsonData)) return;

            FSLogger.DebugC("JSON DATA // : %s1", jsonData);
          
            try
            {
                // ParseJson handles most errors itself but passes IOException up to be logged
                // here.
                ret = ParseJson(jsonData);
            }
            catch (IOException e)
            {
                if (e != null)
                    FSLogger.Error(e);
            }
        }

        bool ParseJson(string json)
        {
            try
            {
                FSLogger.DebugC("json:%s1", json);
                if (string.IsNullOrEmpty(json))
                {
                    return false;
                }

                JObject jsonParsed = JObject.Parse(json);
                // The expected shape is {"rsp":{"apps":[...]}}; otherwise rsp.err.code is logged
                // when present and nothing is removed or downloaded.
                if (jsonParsed["rsp"] == null ||
                    jsonParsed["rsp"]["apps"] == null)
                {
                    FSLogger.DebugC("The JSON is different.");
                    if (jsonParsed["rsp"] != null &&
                        jsonParsed["rsp"]["err"] != null &&
                        jsonParsed["rsp"]["err"]["code"] != null)
                    {
                        string errorCode = jsonParsed["rsp"]["err"]["code"].ToString();
                        FSLogger.ErrorC("Failed to request. errorcode[%s1]", errorCode);
                    }
                    return false;
                }

                // Each element is cast to JObject, so a non-object entry throws, is logged by the
                // general catch, and skips removal and download for the whole reply.
                JArray jsonApps = JArray.Parse(jsonParsed["rsp"]["apps"].ToString());
                foreach (JObject item in jsonApps)
                {
                    ProcessApps(item.ToString());
                }

                // Order matters: ProcessApps must first mark ids in validIds and fill Icons, which
                // RemoveInvalidComponent and DownloadIcon then read.
                RemoveInvalidComponent();

                // icon download
                DownloadIcon();

                return true;
            }
            catch (JsonReaderException e)
            {
                FSLogger.DebugC("JsonReaderException : %s1", e.Message);
            }
            catch (Exception e)
            {
                if (e is IOException)
                {
                    // IOException goes up to DoHttpAsync; every other exception is only logged and
                    // false is returned.
                    throw e;
                }
                FSLogger.Exception(e);
            }
            return false;
        }

        void ProcessApps(string json)
        {
            FSLogger.DebugC("json:%s1", json);
            JObject jsonParsed = JObject.Parse(json);

            // Entries without an icon or appId are logged and skipped; they stay false in
            // validIds, so their components are later removed.
            if (jsonParsed["icon"] == null)
            {
                FSLogger.Exception(new ArgumentNullException("No icon info"));
                return;
            }
            else if (jsonParsed["appId"] == null)
            {
                FSLogger.Exception(new ArgumentNullException("No id info"));
                return;
            }
            else
            {
                string appid = jsonParsed["appId"].ToString();
                string icon = jsonParsed["icon"].ToString();

                FSLogger.DebugC("appid : %s1, icon: %s2", appid, icon);

                // Only ids that were requested are marked; an appId the request did not list is
                // still added to Icons and downloaded.
                if (validIds.ContainsKey(appid))
                {
                    validIds[appid] = true;
                }

                // A repeated appId in the reply makes Add throw, which ParseJson catches, skipping
                // removal and download for all apps.
                Icons.Add(appid, icon);
            }
        }

        void DownloadIcon()
        {
            foreach (KeyValuePair<string, string> item in Icons)
            {
                FSLogger.DebugC("%s1, %s2", item.Key, item.Value);
                // One RestoreIconResult is shared by all three Icon objects, so its counter
                // reaches 3 only after each of them has reported.
                RestoreIconResult callback = new RestoreIconResult(item.Key, this);
                var icons = new FSWebApp.Icons(
                    new FSWebApp.Icons.Icon(callback),
                    new FSWebApp.Icons.Icon(callback),
                    new FSWebApp.Icons.Icon(callback));

                FSWebApp.RequestIcon(item.Key, item.Value, ref icons);
                IconDic[item.Key] = icons;
            }
        }

        void RemoveInvalidComponent()
        {
            // Ids still false were requested but got no usable entry in the reply, so their
            // d/webapp component is removed.
            foreach (KeyValuePair<string, bool> item in validIds)
            {
                if(item.Value == false)
                {
                    FSLogger.DebugC("%s1, %s2", item.Key, item.Value==true?"T":"F");
                    // The foreach variable is fresh on each pass in C#, so each queued callback
                    // removes the id of its own pass.
                    FSEventManager.Send<FSEventManager.Object>((obj) =>
                    {
                    AppListManager appListManager = new AppListManager(null);
                    string id = Component.ComponentID("d/webapp", item.Key);
                    appListManager.RemoveComponent(id);
                    }, null, FSEventManager.Priority.MID_PRI_1);
                }
            }
        }

        //private sub class
        class RestoreIconResult : FSFileDownloader.FSResult
        {
            /// <summary>
            /// Counts callbacks whatever their result, so failed downloads also count toward the
            /// third.
            /// </summary>
            int flag = 0;
            string storeId = "";
            IUpdateIcon updater = null;


            public RestoreIconResult(string storeId, IUpdateIcon updater)
            {
                this.storeId = storeId;
                this.updater = updater;
            }

            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
            {
                flag++;

                FSLogger.DebugC("OnFSResult %s1, %s2, %s3, %d1", url.srcUrl, url.fullfilename, FSLogger.GetEnumName(result), flag);

                // Only the third callback triggers the update, using the focused and normal icons;
                // the third Icon object's path is not passed on.
                if (flag == 3)
                {
                    updater.UpdateIcon(storeId, DownloadRestoredIcon.IconDic[storeId].focused.icon, DownloadRestoredIcon.IconDic[storeId].normal.icon);
                }

                base.OnFSResult(result, url);
            }
        };
    }
}
