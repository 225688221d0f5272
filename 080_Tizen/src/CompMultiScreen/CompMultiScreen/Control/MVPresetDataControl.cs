/*
 * Keeps the multiview preset list, each preset's layout text and the preset thumbnail images,
 * combining server responses with copies cached on disk. The constructor reads the saved preset
 * JSON on a worker thread into cache. Initialize then creates the live state, listens for two
 * config keys and requests the preset list. When the list arrives in OnRequestComplete it is
 * parsed into data, and a worker task compares data with cache to refetch changed layouts and
 * images before saving data as the new cache. Readers use GetDataList, GetDataById and
 * GetLayoutDataByPresetId, which fall back to cache while no response has been parsed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;

using CompMultiScreen.CompMultiScreen.PresetData.HttpRequest;

namespace CompMultiScreen.CompMultiScreen.Control
{
    /// <summary>
    /// Implements the HTTP result and config listener interfaces so that requests and config
    /// registrations can pass this object and receive OnRequestComplete and OnChange calls.
    /// </summary>
    internal class MVPresetDataControl : Singleton<MVPresetDataControl>, IHttpRequestResultListener, IConfigStrListener, IConfigIntListener
    {
        public delegate void DelegateOnCompleteToLoadCacheData();
        public delegate void DelegateOnCompleteToGetData(bool success);
        public delegate void DelegateOnCompleteToDownloadImage(string srcUrl);

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw a NullReferenceException.
        /// </summary>
        public event DelegateOnCompleteToLoadCacheData OnCompleteToLoadCacheData = () => {};
        public event DelegateOnCompleteToGetData OnCompleteToGetData = (e) => {};
        public event DelegateOnCompleteToDownloadImage OnCompleteToDownloadImage = (e) => {};

        private const string PRESET_CACHE_FILE_NAME = "mvpresetcache";
        /// <summary>
        /// This name is a prefix: each preset's layout goes to its own file named prefix plus
        /// preset id, for example mvpresetlayoutcache_42 for id 42.
        /// </summary>
        private const string PRESET_LAYOUT_CACHE_FILE_NAME = "mvpresetlayoutcache_";
        // Directory path
        private static string CACHE_FILE_PATH = DB.PATH_SHARED_TRUSTED + "data/mvdata/";
        /// <summary>
        /// Appended to the shared trusted root in the constructor to form the folder that
        /// thumbnails are downloaded into.
        /// </summary>
        private const string IMAGE_FILE_PATH = "/data/image/fsdm/";

        /// <summary>
        /// Raw preset JSON last read back from httpRequest in UpdatePresetData; Terminate clears
        /// it.
        /// </summary>
        private string jsonData;

        private string presetCacheFilePath;
        private string presetLayoutCacheFilePath;
        private string imagePath;

        /// <summary>
        /// Created in Initialize and cleared in Terminate; every request method goes through it, so
        /// Initialize must come first.
        /// </summary>
        private MVHttpRequest httpRequest;
        private FSDownloadManager downloadManager;

        /// <summary>
        /// Live preset list parsed from the latest response. Initialize sets it to an empty
        /// PresetData whose rsp is null, which the readers treat as no response yet and answer from
        /// cache instead.
        /// </summary>
        private PresetData data;
        /// <summary>
        /// Preset list from the saved cache file, or from the last response once
        /// SavePresetCacheToFile runs. UpdatePresetLayoutData and UpdatePresetImage compare data
        /// against it to decide what to fetch again.
        /// </summary>
        private PresetData cache;
        /// <summary>
        /// Layout text keyed by preset id, filled from per-preset cache files and from layout
        /// responses; created in Initialize.
        /// </summary>
        private Dictionary<string, string> presetLayoutData;

        #region JsonData

        // Serialize Class
        public class PresetData
        {
            /// <summary>
            /// Field names match the JSON property names, since Json.NET maps public fields by name
            /// both for the server response and for the cache file.
            /// </summary>
            public Rsp rsp;

            public class Rsp
            {
                public string stat;
                public string cameraLayout;
                public List<Presets> presets;

                public class Presets
                {
                    /// <summary>
                    /// All fields stay strings; iconUpdated and layoutUpdated are only compared for
                    /// equality with the cached copy, never parsed.
                    /// </summary>
                    public string order;
                    public string id;
                    public string title;
                    public string subTitle;
                    public string iconUpdated;
                    /// <summary>
                    /// Holds a URL template whose {w}x{h} part SetSizeToThumbnailURL replaces after
                    /// parsing.
                    /// </summary>
                    public string thumbnail;
                    public string layoutUpdated;
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds the file paths, makes sure the cache directory exists and starts loading the
        /// saved preset cache on a worker thread, so cache may still be empty when the constructor
        /// returns.
        /// </summary>
        public MVPresetDataControl()
        {
            FSLogger.Error("[MVP] Construct MVPresetDataControl");
            downloadManager = new FSDownloadManager();
            cache = new PresetData();

            presetCacheFilePath = CACHE_FILE_PATH + PRESET_CACHE_FILE_NAME;
            presetLayoutCacheFilePath = CACHE_FILE_PATH + PRESET_LAYOUT_CACHE_FILE_NAME;
            imagePath = DB.PATH_SHARED_TRUSTED + IMAGE_FILE_PATH;
            FSLogger.Error("[MVP] presetCache path:[" + presetCacheFilePath + "] presetLayoutCache path:[" + presetLayoutCacheFilePath + "] imagePath:[" + imagePath + "]");

            //check directory and file
            CreateDirectoryForMVCacheData();
            // Returns at once; when the file loads, cache is replaced and
            // OnCompleteToLoadCacheData is raised from the worker.
            LoadFromPresetCacheFile();
        }

        /// <summary>
        /// Must run before any request, since it creates httpRequest, data and presetLayoutData.
        /// The request at the end is only sent if CheckPrecondition passes; otherwise the config
        /// callbacks registered just before trigger it once the key values change.
        /// </summary>
        internal void Initialize()
        {
            FSLogger.Error("[MVP] Initialize");
            httpRequest = new MVHttpRequest();
            data = new PresetData();
            presetLayoutData = new Dictionary<string, string>();
            // Registering before the request means a key change after a failed precondition still
            // leads to a request.
            RegisterCallback();

            RequestMVPresetDataCache();
        }

        /// <summary>
        /// Undoes Initialize. Afterwards GetDataList returns null because data is null, and calls
        /// that use httpRequest or presetLayoutData need Initialize again.
        /// </summary>
        internal void Terminate()
        {
            FSLogger.Error("[MVP] Terminate");
            UnregisterCallback();
            presetLayoutData?.Clear();
            presetLayoutData = null;
            jsonData = null;
            httpRequest = null;
            data = null;
        }

        /// <summary>
        /// This API provides the stored list data.
        /// </summary>
        /// <returns> List of PresetData.Rsp.Presets class</returns>
        internal List<PresetData.Rsp.Presets> GetDataList()
        {
            // Three outcomes: null before Initialize or after Terminate, the cached list while
            // data has no parsed rsp, and otherwise the live list. The list returned is the stored
            // instance itself, not a copy.
            if (data == null)
            {
                FSLogger.Error("[MVP] It is not initialized yet.");
                return null;
            }
            else if (data.rsp == null)
            {
                FSLogger.Error("[MVP] Data's Rsp is null");
                if (cache != null && cache.rsp != null)
                {
                    FSLogger.Error("[MVP] Use Cache data");
                    FSLogger.Error(String.Format("[MVP] GetDataList Cache Count:[{0}]", cache.rsp.presets.Count));
                    return cache.rsp.presets;
                }
                return null;
            }
            else
            {
                FSLogger.Error(String.Format("[MVP] GetDataList Count:[{0}]", data.rsp.presets.Count));
                return data.rsp.presets;
            }
        }

        /// <summary>
        /// This API provides the data matched with given parameter.
        /// </summary>
        /// <param name="id"> ThecId of the perset data to be provided.</param>
        /// <returns>class "PresetData.Rsp.Presets " on success. null on error or if data does not exists.</returns>
        internal PresetData.Rsp.Presets GetDataById(string id)
        {
            FSLogger.Error("[MVP] GetDataById id:[" + id + "]");
            // Same fallback as GetDataList, but it also falls back when data is null, so it can
            // answer from cache before Initialize. Find returns the first preset with an equal id,
            // or null when none matches.
            if (data == null || data.rsp == null)
            {
                FSLogger.Error("[MVP] Use Cache data");
                // Like GetDataList, this returns null when no cache has loaded yet.
                if (cache == null || cache.rsp == null)
                {
                    return null;
                }
                return cache.rsp.presets.Find(item => item.id == id);
            }
            return data.rsp.presets.Find(item => item.id == id);
        }

        internal string GetLayoutDataByPresetId(string id)
        {
            FSLogger.Error("[MVP] GetLayoutDataByPresetId id:[" + id + "]");
            // An unknown id gives string.Empty, not null; presetLayoutData must exist, so this
            // needs Initialize first.
            if (presetLayoutData.ContainsKey(id))
            {
                return presetLayoutData[id];
            }
            else
            {
                FSLogger.Error("[MVP] This key is invalid");
                return string.Empty;
            }
        }

        internal string GetThumbnailPath(string url)
        {
            FSLogger.Error("[MVP] GetThumbnailPath url:[" + url + "]");
            // The download manager resolves the local file from the URL; UpdatePresetImage makes
            // the same lookup with the size-rewritten thumbnail URL, which is the form GetDataList
            // hands out.
            return downloadManager.GetPath(url);
        }

        /// <summary>
        /// This API adds the callback that receive the event of download.
        /// Registered callbacks are called when downloading event is occurred.
        /// </summary>
        /// <param name="handler">  Callback to be registered.</param>
        internal void SubscribeDMHandler(IFSGlobalHandler handler)
        {
            FSLogger.Error("[MVP] SubscribeDMHandler");
            downloadManager.SubscribeHandler(handler);
        }

        /// <summary>
        /// This API removes the callback that receive the event of download.
        /// </summary>
        /// <param name="handler">  Callback to be removed.</param>
        internal void UnsubscribeDMHandler(IFSGlobalHandler handler)
        {
            FSLogger.Error("[MVP] UnsubscribeDMHandler");
            downloadManager.UnsubscribeHandler(handler);
        }

        /// <summary>
        /// Request to get the Preset Data.
        /// </summary>
        internal void RequestMVPresetDataCache()
        {
            FSLogger.Error("[MVP] RequestMVPresetDataCache");
            // Nothing is sent unless the config int is nonzero and the access token is non-empty.
            if (CheckPrecondition() == false)
            {
                FSLogger.Error("[MVP] It does not satisfy the preconditions.");
                return;
            }

            // The request runs on a worker task, so this returns immediately; the response comes
            // back through OnRequestComplete because this object is passed as the listener.
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                using (new CheckDeadlock("RequestMVPresetDataCache")) httpRequest.RequestMVPresetDataCache(this);
                return null;
            }));
        }

        internal string RequestMVPresetLayoutDataCache(string id)
        {
            FSLogger.Error("[MVP] RequestMVPresetLayoutDataCache");
            if (CheckPrecondition() == false)
            {
                FSLogger.Error("[MVP] It does not satisfy the preconditions.");
                return string.Empty;
            }

            // This local string shadows the data field.
            string data = string.Empty;
            // The worker assigns the local from the call's return value; the layout response
            // itself reaches OnRequestComplete, where SetPresetLayoutData stores it.
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                using (new CheckDeadlock("RequestMVPresetLayoutDataCache")) data = httpRequest.RequestMVPresetLayoutDataCache(id, this);
                return data;
            }));

            return data;
        }

        internal void RequestToDownloadImage(string url)
        {
            FSLogger.Error("RequestToDownloadImage url:[" + url + "]");
            // Queues the download on a worker; success is reported through
            // OnCompleteToDownloadImage with this URL.
            DownloadImageToURLAsync(url);
        }

        /// <summary>
        /// This API is called when RequestAPI is complete.
        /// </summary>
        /// <param name="userdata"> userdata that is passed when the RequestAPI function is called.</param>
        /// <param name="resultType">result of RequestAPI</param>
        /// <param name="result">JSON data</param>
        public void OnRequestComplete(object userdata, RequestResultType resultType, HttpRequestResult result)
        {
            // Only FINISHED and CONTINUE results are handled; other result types do nothing. The
            // presets API path is matched exactly, and any other API is treated as a layout
            // response. Exceptions, including an IOException rethrown by ParseJson, are caught and
            // logged here.
            using (new CheckTime("OnRequestComplete Total"))
            {
                FSLogger.Error("[MVP] OnRequestComplete resultType:[" + resultType + "] resultAPI:[" + result.RequestDataPackage.API + "]");
                try
                {
                    if ((resultType == RequestResultType.FINISHED) || (resultType == RequestResultType.CONTINUE))
                    {
                        FSLogger.Error(String.Format("[MVP] ResponseData:[{0}] Length:[{1}]", result.ResponseData, result.ResponseData.Length));
                        if (result.RequestDataPackage.API.Equals("/multiview/v1/presets"))
                        {
                            // Multiview Presets API
                            httpRequest.SetPresetData(result.ResponseData);
                            // The response is stored in httpRequest first and read back by
                            // UpdatePresetData, which parses it into data and rewrites the
                            // thumbnail sizes.
                            UpdatePresetData();
                            // Layout and image updates compare the new data with the old cache, so
                            // SavePresetCacheToFile, which replaces cache with data, has to run
                            // last; run earlier, every comparison would find no change and nothing
                            // would be refetched.
                            FSParallelThread.Task(new WorkerTask((object o) =>
                            {
                                UpdatePresetLayoutData(resultType);
                                UpdatePresetImage();
                                SavePresetCacheToFile(); // save cache data after updating and downloading
                                return null;
                            }));

                            // Raised right after the worker is queued, so listeners can read the
                            // new list before layouts and images are refreshed.
                            OnCompleteToGetData(true);
                        }
                        else
                        {
                            // Preset Layout API
                            SetPresetLayoutData(result.RequestDataPackage.API, result.ResponseData);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] OnRequestComplete error:[" + e.Message + "]");
                }
            }
        }

        /// <summary>
        /// Register configkey
        /// </summary>
        private void RegisterCallback()
        {
            FSLogger.Error("[MVP] RegisterCallback");
            // Registration failures are logged and swallowed, so Initialize goes on; the data is
            // then requested only by the explicit call at the end of Initialize.
            try
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.TP_VIDEO_IN_VIDEO_SELECTABLE, this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.COBA_R3_ACCESS_TOKEN_STR, this);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Fail to register Vconf Callback. : " + e.Message);
            }
        }

        /// <summary>
        /// Unregister configkey
        /// </summary>
        private void UnregisterCallback()
        {
            FSLogger.Error("[MVP] UnregisterCallback");
            try
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.TP_VIDEO_IN_VIDEO_SELECTABLE, this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.COBA_R3_ACCESS_TOKEN_STR, this);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Fail to unregister Vconf Callback. : " + e.Message);
            }
        }

        /// <summary>
        /// Call RequestMVPresetDataCache() when accessToken's value is changed.
        /// </summary>
        /// <param name="key">StrKey</param>
        /// <param name="changedValue">Changed value</param>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Error(String.Format("[MVP] OnChange key:[{0}]", key));
            // A new non-empty token triggers a fresh request; clearing the token does nothing, so
            // the lists already held stay as they are.
            switch (key)
            {
                case FSConfigAdapter.StrKey.COBA_R3_ACCESS_TOKEN_STR:
                    if(!string.IsNullOrEmpty(changedValue))
                        RequestMVPresetDataCache();
                    break;
            }
        }

        /// <summary>
        /// Call RequestMVPresetDataCache() when T&P's value is changed.
        /// </summary>
        /// <param name="key">IntKey</param>
        /// <param name="changedValue">Changed value</param>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Error(String.Format("[MVP] OnChange key:[{0}] changedValue:[{1}]", key, changedValue));
            switch (key)
            {
                case FSConfigAdapter.IntKey.TP_VIDEO_IN_VIDEO_SELECTABLE:
                    // Only the value 1 triggers a request, while CheckPrecondition blocks only on
                    // 0; a value such as 2 triggers nothing here but still passes the precondition
                    // on later requests.
                    if (changedValue == 1)
                        RequestMVPresetDataCache();
                    break;
            }
        }

        private void OnDownloadComplete(FSDLResult result, FSDownloadManager.FSUrl url)
        {
            FSLogger.Error(String.Format("[MVP] OnDownloadComplete result:[{0}] url:[{1} | {2} | {3} | {4}]", result, url.packageName, url.fullfilename, url.filename, url.srcUrl));
            // FINISH and NOT_MODIFIED are both reported to subscribers with the source URL; any
            // other result raises no event.
            if (result == FSDLResult.FINISH || result == FSDLResult.NOT_MODIFIED)
            {
                OnCompleteToDownloadImage(url.srcUrl);
            }
        }

        /// <summary>
        /// Requests to download image according to Preset data's thumbnail URL.
        /// Check if the image files exists. If not, download it.
        /// If exists, compare the data with the cached thumbnail URL.
        /// If it is different, should request download with FSDownloadManager. 
        /// </summary>
        private void UpdatePresetImage()
        {
            // Without a loaded cache there is nothing to compare, so every thumbnail is fetched.
            // Otherwise the checks run in order and the first that matches queues a download: id
            // not in cache, local file missing, URL changed, iconUpdated changed. Example: a
            // cached preset with the same URL and an existing file but iconUpdated changed from
            // "a" to "b" has its file deleted and downloaded again.
            FSLogger.Error("[MVP] UpdatePresetImage");

            // Some image does not exists.
            if (cache.rsp == null)
            {
                DownloadAllImagesAsync();
                return;
            }

            // Only presets in the new data are visited; presets found just in the cache are left
            // as they are on disk.
            foreach (var imageFromData in data.rsp.presets)
            {
                var presetFromCache = cache.rsp.presets.Find(item => item.id.Equals(imageFromData.id));
                // If data id is different from Cache data
                if (presetFromCache == null)
                {
                    FSLogger.Error("[MVP] cacheData is null. Can't find same id in cacheData. id:[" + imageFromData.id + "]");
                    DownloadImageToURLAsync(imageFromData.thumbnail);
                    continue; // It will not update cacheData, because it will updated when RequestAPI is complete.
                }

                string imagePath = downloadManager.GetPath(imageFromData.thumbnail);
                FSLogger.Error("imagePath:[" + imagePath + "] thumbnailUrl:[" + imageFromData.thumbnail + "]");

                // If File does not exits in the filepath
                if (String.IsNullOrEmpty(imagePath) || !CheckIfFileExists(imagePath))
                {
                    FSLogger.Error("File not exist. Need to download.");
                    DownloadImageToURLAsync(imageFromData.thumbnail);
                    continue; // It will not update cacheData, because it will updated when RequestAPI is complete.
                }

                // If the thumbnail image url is different.
                if (presetFromCache.thumbnail != imageFromData.thumbnail)
                {
                    FSLogger.Error("[MVP] ImageURL is changed. Need to download.");
                    FSLogger.Error("[MVP] [" + presetFromCache.thumbnail + "]->[" + imageFromData.thumbnail + "]");
                    DownloadImageToURLAsync(imageFromData.thumbnail);
                    continue; // It will not update cacheData, because it will updated when RequestAPI is complete.
                }

                // If the iconupdated date is different.
                if (presetFromCache.iconUpdated != imageFromData.iconUpdated)
                {
                    FSLogger.Error("[MVP] IconUpdated date is changed. Need to delete the image and download it again.");
                    FSLogger.Error("[MVP] [" + presetFromCache.iconUpdated + "]->[" + imageFromData.iconUpdated + "]");
                    DeleteImage(imagePath); // Delete image file
                    DownloadImageToURLAsync(imageFromData.thumbnail);
                    continue; // It will not update cacheData, because it will updated when RequestAPI is complete.
                }
            }
        }

        private void UpdatePresetData()
        {
            FSLogger.Error("[MVP] UpdatePresetData");
            // Reads back the JSON stored by SetPresetData. A null value stops here and leaves data
            // as it was; a parse failure is only logged and SetSizeToThumbnailURL still runs on
            // whatever data holds.
            jsonData = httpRequest.GetPresetData();
            if (jsonData == null)
            {
                // json data is empty. 
                FSLogger.Error("[MVP] JsonData is null");
                return;
            }

            if(!ParseJson(jsonData))
            {
                FSLogger.Error("[MVP] Fail to parse data");
                // Maybe data is wrong
            }

            // Rewriting before the worker compares with cache, and saving the rewritten URLs in
            // the cache file, keeps cached and new thumbnail URLs in the same form for comparison.
            SetSizeToThumbnailURL();
        }

        /// <summary>
        /// Requests to save cache data.
        /// </summary>
        /// <param name="path"> File path</param>
        /// <param name="data"> data to save in cache</param>
        private void SaveCacheToFile(string path, string data)
        {
            // Overwrites the whole file; write errors are logged and swallowed, so the file keeps
            // its earlier contents or stays absent while the in-memory copy still holds the data.
            FSLogger.Error("[MVP] SaveCacheToFile path:[" + path + "]");
            try
            {
                File.WriteAllText(path, data);
            }
            catch(Exception e)
            {
                FSLogger.Error("[MVP] Fail to save cache file. error = " + e.Message);
            }
        }

        /// <summary>
        /// Requests to save cache data with the PresetData.
        /// </summary>
        private void SavePresetCacheToFile()
        {
            FSLogger.Error("[MVP] SavePresetCacheToFile");
            try
            {
                // cache becomes the same object as data, not a copy, so later edits to data's
                // presets show in cache too until ParseJson assigns a new data.
                cache = data;
                string serializedCacheData = JsonConvert.SerializeObject(cache);
                // Serializes the presets with their rewritten thumbnail URLs;
                // LoadFromPresetCacheFile reads this file back on the next construction.
                File.WriteAllText(presetCacheFilePath, serializedCacheData);
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Fail to save preset cache file. error = " + e.Message);
            }
        }

        /// <summary>
        /// Requests to get preset layout data and save it with the id as a key.
        /// </summary>
        /// <param name="resultType"></param>
        private void UpdatePresetLayoutData(RequestResultType resultType)
        {
            // Decides per preset whether to request its layout, reuse the cached file or keep the
            // held text. A FINISHED result, or a missing cache, requests every layout. For
            // CONTINUE with a cache, equal layoutUpdated values reuse the per-preset file when it
            // exists, and differing values request again. Example: cache "x", response "x", file
            // present and id not yet in the dictionary: the file text is added and no request is
            // sent.
            FSLogger.Error(String.Format("[MVP] UpdatePresetLayoutData RequestResultType:[{0}] PresetCount:[{1}]", resultType, data.rsp.presets.Count));
            
            foreach (var preset in data.rsp.presets)
            {
                // Case when Cache doesn't have preset data
                if (cache.rsp == null || resultType == RequestResultType.FINISHED)
                {
                    FSLogger.Error("[MVP] cache.rsp is null");
                    // Directly download it from data.rsp api
                    if (presetLayoutData.ContainsKey(preset.id))
                    {
                        FSLogger.Error("[MVP] [" + preset.id + "] key is already added.");
                        // RequestMVPresetLayoutDataCache returns before its response, so the
                        // loaded layout is kept; the response replaces it when it arrives.
                        RequestMVPresetLayoutDataCache(preset.id);
                    }
                    else
                    {
                        // Dictionary.Add throws on a duplicate key, which is why every branch
                        // checks ContainsKey first.
                        presetLayoutData.Add(preset.id, RequestMVPresetLayoutDataCache(preset.id));
                    }
                    continue;
                }

                var presetFromCache = cache.rsp.presets.Find(item => item.id.Equals(preset.id));
                FSLogger.Error("[MVP] layoutUpdated cache:[" + presetFromCache?.layoutUpdated  + "] | preset:[" + preset.layoutUpdated + "]");
                // Case that cache's layoutupdated is same with the preset data
                if (presetFromCache != null && presetFromCache.layoutUpdated == preset.layoutUpdated)
                {
                    string cacheFilePath = presetLayoutCacheFilePath + preset.id;
                    FSLogger.Error("[MVP] layoutUpdated is same.");

                    // If cache file does not exist 
                    if (!CheckIfFileExists(cacheFilePath))
                    {
                        FSLogger.Error("[MVP] " + preset.id + " cache file does not exist");
                        // Request and save data
                        if (presetLayoutData.ContainsKey(preset.id))
                        {
                            FSLogger.Error("[MVP] [" + preset.id + "] key is already added.");
                            // The held layout text is written out to recreate the missing file,
                            // without a new request.
                            SaveCacheToFile(cacheFilePath, presetLayoutData[preset.id]);
                        }
                        else
                        {
                            presetLayoutData.Add(preset.id, RequestMVPresetLayoutDataCache(preset.id));
                        }
                    }
                    else
                    {
                        FSLogger.Error("[MVP] Don't need to request data.");
                        // Load data from cache file
                        if (!presetLayoutData.ContainsKey(preset.id))
                        {
                            // An id already in the dictionary keeps its held text; the file is
                            // read only to fill a gap.
                            presetLayoutData.Add(preset.id, LoadFromCacheFile(cacheFilePath));
                        }
                    }
                }
                else
                {
                    // layoutupdated is different
                    // Request and Save data directly
                    if (presetLayoutData.ContainsKey(preset.id))
                    {
                        FSLogger.Error("[MVP] [" + preset.id + "] key is already added.");
                        // The held entry is overwritten with the request's return value; the
                        // layout response reaching SetPresetLayoutData later writes the entry and
                        // its cache file again.
                        presetLayoutData[preset.id] = RequestMVPresetLayoutDataCache(preset.id);
                    }
                    else
                    {
                        presetLayoutData.Add(preset.id, RequestMVPresetLayoutDataCache(preset.id));
                    }
                }
            }
        }

        /// <summary>
        /// Both conditions must hold: the config int is nonzero (0 blocks, 1 or 2 pass) and the
        /// access token string is non-empty. The token value is only checked for emptiness here.
        /// </summary>
        private bool CheckPrecondition()
        {
            FSLogger.Error("[MVP] CheckPrecondition");
            int val;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TP_VIDEO_IN_VIDEO_SELECTABLE, out val);
            if (val == 0)
            {
                FSLogger.Error("t&p : 0");
                return false;
            }
            
            string atoken;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COBA_R3_ACCESS_TOKEN_STR, out atoken);
            if (string.IsNullOrEmpty(atoken))
            {
                FSLogger.Error("atoken is null");
                return false;
            }

            return true;
        }

        private void CreateDirectoryForMVCacheData()
        {
            FSLogger.Error("CreateDirectoryForMVCacheData");
            // Directory.CreateDirectory returns without error when the directory already exists,
            // so running this on every construction is fine; other failures are logged.
            try
            {
                // Create directory if it does not exits
                Directory.CreateDirectory(CACHE_FILE_PATH);
            }
            catch(Exception e)
            {
                FSLogger.Error(e.Message ?? "");
            }
        }

        private bool CheckIfFileExists(string path)
        {
            FSLogger.Error("[MVP] CheckIfFileExists path:[" + path + "]");
            return File.Exists(path);
        }

        /// <summary>
        /// Returns the whole file text, or string.Empty when the read fails, so a broken file
        /// becomes an empty layout in presetLayoutData.
        /// </summary>
        private string LoadFromCacheFile(string path)
        {
            FSLogger.Error("[MVP] LoadFromCacheFile path:[" + path + "]");
            string stringData =  string.Empty;
            try
            {
                // Open the text file using a stream reader.
                using (StreamReader sr = new StreamReader(path))
                {
                    // Read the stream as a string    
                    stringData = sr.ReadToEnd();
                    FSLogger.Error("[MVP] " + stringData);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Maybe " + path + " file can be broken. error = " + e.Message);
            }
            return stringData;
        }

        private void LoadFromPresetCacheFile()
        {
            // Runs on a worker task, so it may finish before or after Initialize. A missing file
            // or a read or parse exception leaves cache as it was, and a null deserialization
            // result sets cache to null; in these cases no event is raised. Only a successful load
            // also reads the per-preset layouts and raises OnCompleteToLoadCacheData.
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                FSLogger.Error("[MVP] LoadFromPresetCacheFile path:[" + presetCacheFilePath + "]");
                try
                {
                    // Check file Exists
                    if(!CheckIfFileExists(presetCacheFilePath))
                    {
                        FSLogger.Error("[MVP] Cache File does not exists.");
                        return null;
                    }

                    // Open the text file using a stream reader.
                    string stringData = string.Empty;
                    using (StreamReader sr = new StreamReader(presetCacheFilePath))
                    {
                        // Read the stream as a string    
                        stringData = sr.ReadToEnd();
                        FSLogger.Error("[MVP] " + stringData);
                    }

                    cache = JsonConvert.DeserializeObject<PresetData>(stringData);
                    // Check if json data and data are valid
                    if(cache == null)
                    {
                        FSLogger.Error("Cache is null");
                        return null;// cache is null
                    }

                    // Layout files are named by the ids in the loaded cache, so they can only be
                    // located after cache is set.
                    LoadFromPresetLayoutCacheFile();
                    OnCompleteToLoadCacheData();
                }
                catch (Exception e)
                {
                    FSLogger.Error("[MVP] Maybe mvpresetcache file can be broken. error = " + e.Message);
                }
                return null;
            }));
        }

        private void LoadFromPresetLayoutCacheFile()
        {
            FSLogger.Error("[MVP] LoadFromPresetLayoutCacheFile");
            try
            {
                // Reads each cached preset's layout file into presetLayoutData, overwriting held
                // entries and skipping presets without a file. Any exception ends the whole loop
                // and is logged, so presets after the failing one are not loaded.
                foreach(var item in cache.rsp.presets)
                {
                    FSLogger.Error("LoadFromPresetLayoutCacheFile item:[" + item.id + "]");
                    string cacheFilePath = presetLayoutCacheFilePath + item.id;
                    // Check file Exists
                    if (!CheckIfFileExists(cacheFilePath))
                    {
                        FSLogger.Error("[MVP] Cache File does not exists.");
                        continue;
                    }

                    // Open the text file using a stream reader.
                    string stringData = string.Empty;
                    using (StreamReader sr = new StreamReader(cacheFilePath))
                    {
                        // Read the stream as a string    
                        stringData = sr.ReadToEnd();
                        FSLogger.Error("[MVP] " + stringData);
                    }

                    if(presetLayoutData.ContainsKey(item.id))
                    {
                        FSLogger.Error("[MVP] [" + item.id + "] key is already added.");
                        presetLayoutData[item.id] = stringData;
                    }
                    else
                    {
                        presetLayoutData.Add(item.id, stringData);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[MVP] Maybe mvpresetlayoutcache file can be broken. error = " + e.Message);
            }
        }

        private void DownloadAllImagesAsync()
        {
            FSLogger.Error("[MVP] DownloadAllImagesAsync");
            // Queues one worker task per preset; each takes the file name from the last URL
            // segment and saves under the imagePath field. Example: ".../120x224/a.png" is saved
            // as imagePath + "a.png".
            if(data == null || data.rsp == null)
            {
                FSLogger.Error("Data or Data.rsp is null");
                return;
            }
            foreach (var image in data.rsp.presets)
            {
                FSParallelThread.Task(new WorkerTask((object o) =>
                {
                    FSListener listener = new FSListener(OnDownloadComplete);
                    FSDownloadManager.FSUrl url = new FSDownloadManager.FSUrl("MultiviewPreset", "", image.thumbnail);
                    string[] splittedURL = image.thumbnail.Split('/');
                    string imageName = splittedURL[splittedURL.Length - 1];
                    FSLogger.Error("[MVP] imageName :[" + imageName + "]");
                    downloadManager.RequestDownloadImage(url, listener, imagePath + imageName);
                    return null;
                }));
            }
        }

        private void DownloadImageToURLAsync(string imageURL)
        {
            FSLogger.Error("[MVP] DownloadImageToURLAsync");
            // Same steps as the per-preset task in DownloadAllImagesAsync, for one URL; every
            // completion, whatever the result, goes to OnDownloadComplete.
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                FSListener listener = new FSListener(OnDownloadComplete);
                FSDownloadManager.FSUrl url = new FSDownloadManager.FSUrl("MultiviewPreset", "", imageURL);
                string[] splittedURL = imageURL.Split('/');
                string imageName = splittedURL[splittedURL.Length - 1];
                FSLogger.Error("[MVP] imageName :[" + imageName + "]");
                downloadManager.RequestDownloadImage(url, listener, imagePath + imageName);
                return null;
            }));
        }

        private void DeleteImage(string path)
        {
            // File.Delete does nothing when the file is absent; any other failure is logged and
            // ignored so the download that follows is still queued.
            FSLogger.Error("[MVP] DeleteImage path:[" + path + "]");
            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
                FSLogger.Error("[MVP] Fail to delete image file.");
                // do nothing
            }
        }

        /// <summary>
        /// Requests to save the cache data with the given result and data.
        /// </summary>
        /// <param name="resultAPI"></param>
        /// <param name="resultData"></param>
        private void SetPresetLayoutData(string resultAPI, string resultData)
        {
            FSLogger.Error("[MVP] SetPresetLayoutData resultAPI:[" + resultAPI + "]");
            // The preset id is taken as the fifth segment of the API path. For
            // "/multiview/v1/presets/42", Split('/') gives "", "multiview", "v1", "presets", "42",
            // so index 4 is "42". The indexer adds or overwrites the entry, then the same text is
            // written to that id's cache file.
            string[] responseAPI = resultAPI.Split('/');
            presetLayoutData[responseAPI[4]] = resultData;
            string cacheFilePath = presetLayoutCacheFilePath + responseAPI[4];
            SaveCacheToFile(cacheFilePath, resultData);
        }

        /// <summary>
        /// Changes the data for image size in thumbnailurl.
        /// </summary>
        private void SetSizeToThumbnailURL()
        {
            FSLogger.Error("[MVP] SetSizeToThumbnailURL");
            // Fills the size placeholder with a fixed 120x224, so ".../{w}x{h}/p.png" becomes
            // ".../120x224/p.png"; URLs without the placeholder stay unchanged. The preset objects
            // are edited in place.
            foreach (var item in data.rsp.presets)
            {
                item.thumbnail =  item.thumbnail.Replace("{w}x{h}", "120x224");
            }
        }

        /// <summary>
        /// Parses JSON data to PresetData.
        /// </summary>
        /// <param name="jsonData">string data to be parsed</param>
        /// <returns>true on success, false otherwise.</returns>
        private bool ParseJson(string jsonData)
        {
            FSLogger.Error("[MVP] ParseJson");
            try
            {
                // Replaces data entirely on success; on failure data keeps its previous value.
                // Malformed JSON and most other exceptions return false, but an IOException is
                // rethrown and reaches the catch in OnRequestComplete.
                data = JsonConvert.DeserializeObject<PresetData>(jsonData);
                return true;
            }
            catch (JsonReaderException e)
            {
                // Malformed Reponse data
                FSLogger.Error("[MVP] JsonReaderException : " + e);
            }
            catch (Exception e)
            {
                if (e is IOException)
                {
                    throw e;
                }
                FSLogger.Exception(e);
            }
            return false;
        }
    }
}
