/*
 * Fetches a list of launcher apps from a server, resolves an icon for each, and keeps the result
 * both in memory and as a JSON file. RequestMakeYourSmartHub builds the query and starts
 * DoHttpAsync, which fetches the data and uses CheckToRequestAgain to stop early on client-error
 * codes. It then passes the response to ParseJson. ParseJson reloads the saved file through
 * LoadCache, so that ParseAppData can reuse icons already downloaded (via GetIconPathFromCache)
 * before fetching new ones. SaveCache then writes the new list and replaces the in-memory list.
 * One static lock guards the in-memory list and the file write, and the listener learns the
 * outcome only when a response body was received.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Network.Curl;
using FSResult = Tizen.TV.Service.CoBA.Common.FSFileDownloader.FSResult;
using Icons = Tizen.TV.Service.CoBA.Common.FSWebApp.Icons;

namespace Tizen.TV.Service.CoBA.Core
{
    public class MakeYourSmarthub
    {
        /// <summary>
        /// Directory and file shared by SaveCache and LoadCache; the file holds the Data list
        /// serialized as an indented JSON array.
        /// </summary>
        internal static readonly string FROM_SMARTHUB_TO_FS_PATH = "/home/owner/share/voltapps/firstscreen_data/";
        internal static readonly string FROM_SMARTHUB_TO_FS_File = FROM_SMARTHUB_TO_FS_PATH + "FromSmarthubToFS.txt";
        /// <summary>
        /// Static, so every instance shares this one lock even though each instance has its own
        /// cache list.
        /// </summary>
        private static object autolock = new object();
        internal string url = "/apps/media/v1/launcher";
        /// <summary>
        /// Stays null until LoadCache finds a readable file or SaveCache runs;
        /// GetMakeYourSmartHubCache reports that state as null.
        /// </summary>
        private List<Data> makeYourSmartHubDataCache = null;
        /// <summary>
        /// One callback object shared by every icon download started from ParseAppData.
        /// </summary>
        private IconResult iconResult = new IconResult();

        public MakeYourSmarthub()
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        /// <summary>
        /// Returns a new list holding the same Data objects, so callers can add or remove entries
        /// without touching the cache, but edits to an entry are shared.
        /// </summary>
        public List<Data> GetMakeYourSmartHubCache()
        {
            lock (autolock)
            {
                if (makeYourSmartHubDataCache != null)
                {
                    return new List<Data>(makeYourSmartHubDataCache);
                }
            }
            return null;
        }

        /// <summary>
        /// Outside the Eden profile this does nothing and the listener is never called. Otherwise
        /// it returns as soon as DoHttpAsync reaches its first await, before any result exists.
        /// </summary>
        public virtual void RequestMakeYourSmartHub(ISmartHubListener listener)
        {
            if (!FSSystemProperty.IsEdenProfile)
            {
                FSLogger.DebugC("It is not Eden profile, ignore it");
                return;
            }
            try
            {
                FSLogger.DebugC("");
                var reqDataPackage = new RequestDataPackage();
                reqDataPackage.API = url;

                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MODEL_ID, out string modelid);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COUNTRY_CODE, out string countrycode);

                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder platform, out StringBuilder firmcode);
                var timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
                // When the resolution key can't be read, the request falls back to 1080.
                var succeed = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RESOLUTION, out int resolution);
                if (!succeed)
                    resolution = 1080;

                var resoltuion = resolution.ToString();
                // SortedDictionary keeps the query parameters ordered by key name rather than by
                // insertion order.
                reqDataPackage.Parameter = new SortedDictionary<string, string>
                {
                    ["modelid"] = modelid,
                    ["countrycode"] = countrycode,
                    ["firmcode"] = firmcode.ToString(),
                    ["timestamp"] = timestamp,
                    ["resolution"] = resoltuion
                };

                DoHttpAsync(reqDataPackage, listener);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception occur: %s1", e.Message);
            }
        }

        /// <summary>
        /// Being async void, its failures can't reach the caller, so each stage catches its own
        /// exceptions. The listener is called only once JSON has been received and parsed, with
        /// true or false from ParseJson.
        /// </summary>
        private async void DoHttpAsync(RequestDataPackage inputData, ISmartHubListener listener)
        {
            var ret = false;
            var jsonData = "";
            FSLogger.DebugC("DoHttpAsync");

            try
            {
                HttpRequest httpRequest = new HttpRequest();
                // The request path is the configured API plus a fixed suffix; if this call throws,
                // jsonData stays empty and the empty check below ends the method silently.
                jsonData = await httpRequest.RequestData(inputData, RequestMethodType.GET, (inputData.API + "/firstscreen/cachekey"));

                // A false result means a client error was reported, so processing stops here and
                // the listener is not called.
                if (!CheckToRequestAgain(jsonData))
                    return;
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

            FSLogger.DebugC("JSON DATA // : %s1", jsonData);

            // Covers both a failed request and an empty body; in either case the listener gets no
            // callback.
            if (string.IsNullOrEmpty(jsonData))
            {
                FSLogger.ErrorC("json data is null");
                return;
            }

            try
            {
                // An IOException rethrown by ParseJson lands in the catch below, so the listener
                // is not told.
                ret = ParseJson(jsonData);
                listener?.OnComplete(ret);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns true unless the response carries an error code whose detail part is a client
        /// error. An empty body, JSON that fails to parse, or a code too short to split all count
        /// as true.
        /// </summary>
        private bool CheckToRequestAgain(string jsonData)
        {
            if (string.IsNullOrEmpty(jsonData))
            {
                return true;
            }
            try
            {
                var responseObj = JObject.Parse(jsonData);
                if (responseObj["rsp"] != null && responseObj["rsp"]["err"] != null && responseObj["rsp"]["err"]["code"] != null)
                {
                    string errorCode = responseObj["rsp"]["err"]["code"].ToString();

                    // The code is split after its first three characters. For "4004001", status is
                    // 400 and detailCode is 4001, which falls in 4001–4999, so the method returns
                    // false.
                    int status = int.Parse(errorCode.Substring(0, 3), NumberStyles.Any, CultureInfo.InvariantCulture);
                    int detailCode = int.Parse(errorCode.Substring(3), NumberStyles.Any, CultureInfo.InvariantCulture);
                    if (detailCode >= 4001 && detailCode <= 4999)
                    {
                        FSLogger.DebugC("Don't request again because of client error. error code[%d1]", detailCode);
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(jsonData);
                FSLogger.ErrorC(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Returns true only after the "rsp.launcher" array has been parsed and passed to
        /// SaveCache. Empty input, a different shape, or bad JSON give false and leave the saved
        /// file untouched.
        /// </summary>
        internal virtual bool ParseJson(string rawData)
        {
            bool result;
            try
            {
                FSLogger.DebugC("json:%s1", rawData);
                if (string.IsNullOrEmpty(rawData))
                {
                    result = false;
                    return result;
                }

                var responseObj = JObject.Parse(rawData);
                if (responseObj["rsp"] == null || responseObj["rsp"]["launcher"] == null)
                {
                    FSLogger.DebugC("The JSON is different.");
                    result = false;
                    return result;
                }

                // Reloading first lets GetIconPathFromCache see icons saved by an earlier run,
                // even in a new instance.
                LoadCache();

                // Save Cache At here
                var newCache = new List<Data>();
                var jsonArray = JArray.Parse(responseObj["rsp"]["launcher"].ToString());
                // If any card throws (for example, one with apps but no contentId), the whole
                // parse is abandoned through the catch below and nothing is saved.
                foreach (JObject featuredCard in jsonArray)
                {
                    ParseAppData(newCache, featuredCard.ToString());
                }
                SaveCache(newCache);
                result = true;
                return result;
            }
            catch (JsonReaderException e)
            {
                FSLogger.DebugC("JsonReaderException : %s1", e.Message);
            }
            catch (Exception e)
            {
                // Disk errors are passed up to the caller; every other failure is logged and turns
                // into false.
                if (e is IOException)
                {
                    throw e;
                }
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// A card without "apps" contributes nothing. Each app in a card gets the card's contentId
        /// and fixed launcher markers. Its icons are taken from the earlier cache when valid, and
        /// are otherwise requested fresh.
        /// </summary>
        private void ParseAppData(List<Data> list, string json)
        {
            FSLogger.DebugC("json:%s1", json);
            var jsonObject = JObject.Parse(json);
            if (jsonObject["apps"] == null)
            {
                FSLogger.DebugC("null");
            }
            else
            {
                var jsonArray = JArray.Parse(jsonObject["apps"].ToString());
                string contentId = jsonObject["contentId"].ToString();
                foreach (JObject jsonApp in jsonArray)
                {
                    var makeYourSmarthubApp = new Data();

                    if (jsonApp["icon"] == null)
                    {
                        FSLogger.Exception(new ArgumentNullException("No icon info"));
                    }
                    makeYourSmarthubApp.icon = jsonApp["icon"].ToString();

                    makeYourSmarthubApp.appId = jsonApp["appId"]?.ToString();
                    makeYourSmarthubApp.contentId = contentId;
                    makeYourSmarthubApp.icon_r = jsonApp["icon_r"]?.ToString();
                    makeYourSmarthubApp.launcherApp = "true";
                    makeYourSmarthubApp.launcherAppType = "LAUNCHER";
                    makeYourSmarthubApp.order = jsonApp["order"]?.ToString();
                    makeYourSmarthubApp.title = jsonApp["title"]?.ToString();
                    makeYourSmarthubApp.titleLang = jsonApp["titleLang"]?.ToString();
                    var found = GetIconPathFromCache(makeYourSmarthubApp);
                    if (!found)
                    {
                        // Three slots are handed to RequestIcon by ref; only the normal and
                        // focused icons are copied into the record.
                        var iconArray = new Icons(
                            new Icons.Icon(iconResult),
                            new Icons.Icon(iconResult),
                            new Icons.Icon(iconResult));

                        FSWebApp.RequestIcon(makeYourSmarthubApp.appId, makeYourSmarthubApp.icon, ref iconArray);
                        makeYourSmarthubApp.normalIcon = iconArray.normal.icon;
                        makeYourSmarthubApp.focusedIcon = iconArray.focused.icon;
                    }
                    list.Add(makeYourSmarthubApp);
                }
            }
        }

        /// <summary>
        /// The directory is created first. A failure there is only logged, and the write is still
        /// tried. FileMode.Create truncates any earlier file. The in-memory list is replaced even
        /// when the write fails, so memory and disk can differ.
        /// </summary>
        internal virtual void SaveCache(List<Data> newCache)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(FROM_SMARTHUB_TO_FS_PATH);
                if (!di.Exists)
                {
                    di.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            lock (autolock)
            {
                try
                {
                    var fi = new FileInfo(FROM_SMARTHUB_TO_FS_File);
                    using (var fs = fi.Open(FileMode.Create))
                    using (var writer = new StreamWriter(fs))
                    {
                        var jsonData = JsonConvert.SerializeObject(newCache, Formatting.Indented);
                        writer.Write(jsonData);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(e.Message);
                }
                makeYourSmartHubDataCache = newCache;
            }
        }

        /// <summary>
        /// A missing file, or JSON that deserializes to null, leaves the current in-memory list
        /// unchanged. Read and parse errors are logged, not thrown.
        /// </summary>
        internal virtual void LoadCache()
        {
            var isFileExist = File.Exists(FROM_SMARTHUB_TO_FS_File);
            if (isFileExist)
            {
                using (StreamReader reader = new StreamReader(FROM_SMARTHUB_TO_FS_File))
                {
                    try
                    {
                        var jsonData = reader.ReadToEnd();
                        List<Data> cachedData = JsonConvert.DeserializeObject<List<Data>>(jsonData);

                        if (cachedData != null)
                        {
                            lock (autolock)
                            {
                                makeYourSmartHubDataCache = cachedData;
                            }
                        }
                    }
                    catch (JsonSerializationException e)
                    {
                        FSLogger.DebugC("JsonSerializationException: %s1", e.Message);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Only the first cached entry with the same appId (plain string equality, so two null ids
        /// also match) is checked. If either of its icons fails validation, the search stops and
        /// false forces a new download.
        /// </summary>
        private bool GetIconPathFromCache(Data appInfo)
        {
            lock (autolock)
            {
                if (makeYourSmartHubDataCache != null)
                {
                    foreach (Data cachedApp in makeYourSmartHubDataCache)
                    {
                        if (appInfo.appId == cachedApp.appId)
                        {
                            FSLogger.DebugC("%s1 is exist in makeYourSmartHubDataCache", appInfo.appId);
                            if (ImageChecker.CheckImageValidation(cachedApp.normalIcon)
                                && ImageChecker.CheckImageValidation(cachedApp.focusedIcon))
                            {
                                FSLogger.InfoC("Icon files of %s1 are exist.", appInfo.appId);
                                appInfo.normalIcon = cachedApp.normalIcon;
                                appInfo.focusedIcon = cachedApp.focusedIcon;
                                return true;
                            }
                            FSLogger.ErrorC("%s1 is not valid", appInfo.appId);
                            break;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Public fields so that Newtonsoft.Json writes and reads every value in the cache file.
        /// </summary>
        public class Data
        {
            public string appId;
            public string contentId;

            public string focusedIcon;
            public string icon_r;
            public string icon;
            public string launcherApp;
            public string launcherAppType;
            public string normalIcon;
            public string order;
            public string title;
            public string titleLang;
            public string url;
        }

        public interface ISmartHubListener
        {
            void OnComplete(bool success);
        }

        private class IconResult : FSResult
        {
            /// <summary>
            /// Logs the download source, target file and outcome, then leaves the rest of the
            /// handling to the base class.
            /// </summary>
            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
            {
                FSLogger.DebugC("OnFSResult %s1, %s2, %s3", url.srcUrl, url.fullfilename, FSLogger.GetEnumName(result));
                base.OnFSResult(result, url);
            }
        }
    }
}
