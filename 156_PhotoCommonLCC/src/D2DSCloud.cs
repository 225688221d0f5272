/*
 * Builds lists of PhotoInfo records from a cloud photo service for a story (a collection), a set
 * of photo IDs, or an album identified by a path prefix. Story and album lookups first produce a
 * list of photo IDs and then pass it to GetPhotoListIndiAsync, which posts the IDs, filters the
 * reply and sorts the result newest first. Each HTTP attempt rebuilds headers from the SSO guid
 * and a token obtained through SATManager. If the reply carries "Bad access token.", the code
 * resets SATManager and tries again, up to DEFINE.COMMON.RETRY_MAX attempts. Album ID lists are
 * cached in one JSON file under SCloudPath together with the newest server timestamp seen, so a
 * later call for the same album asks only for changes after that timestamp.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using Tizen.TV.Service.Sso;
using PhotoCommonLCC;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Tizen.Applications;
using System.Linq;
using static PhotoCommonLCC.DATA_TYPE;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.System;

namespace PhotoCommonLCC
{
    public class D2DSCloud
    {
        /// <summary>
        /// Local root for this account's cloud data, built as the trusted shared directory plus the
        /// SSO guid plus "scloud/", ending in a slash.
        /// </summary>
        public string SCloudPath
        {
            get
            {
                // This check sits outside the try, so a caller that is not logged in gets the
                // exception instead of the fallback path.
                if (Sso.GetLoginStatus() != 1)
                {
                    throw new Exception("not logged in");
                }

                try
                {
                    if (Application.Current != null)
                    {
                        return Application.Current.DirectoryInfo.SharedTrusted + Sso.GetGuid() + "/scloud/";
                    }
                    throw new Exception("not app");
                }
                catch (Exception e)
                {

                    // Any failure inside the try falls back here, including a missing
                    // Application.Current or a failing Sso.GetGuid.
                    LOG.I("maybe test scenario : " + e.ToString());
                    // A relative path, so it resolves against the process's current directory.
                    return "tmp/SCLOUD_PHOTO/";
                }
            }
        }


        //sc param
        private readonly int listParamCount = 500;
        /// <summary>
        /// Sent as the download= query value in GetPhotoListIndiAsync; the constructor switches it
        /// to "original".
        /// </summary>
        private string listParamImageSize = "thumbnail";

        //local tracking
        private string albumInfoPath = "/album/info.json";

        /// <summary>
        /// Only IMAGE_SIZE.ORIGINAL changes the requested size; every other value keeps
        /// "thumbnail".
        /// </summary>
        public D2DSCloud(IMAGE_SIZE imageSize = IMAGE_SIZE.THUMNAIL)
        {
            if (imageSize == IMAGE_SIZE.ORIGINAL)
            {
                listParamImageSize = "original";
            }
        }

        /// <summary>
        /// GETs the collection's metadata and returns an empty list when it is marked deleted or
        /// has no items; otherwise it fetches details for its item IDs, tagged SCLOUD_STORY.
        /// </summary>
        public async Task<List<PhotoInfo>> GetPhotoListStoryAsync(string storyID, CancellationToken ct)
        {
            using (new PerformanceTimer("GetPhotoListStoryAsync " + storyID))
            {

                ct.ThrowIfCancellationRequested();

                List<PhotoInfo> listPhoto = new List<PhotoInfo>();

                string url = GetSCloudDomain() + DEFINE.SCLOUD.API_PHOTOS + "/collections/" + storyID;
                LOG.E("url : " + url);


                // Counts rejected replies; the loop exits on the first accepted reply or after
                // RETRY_MAX rejections, and in both cases resultContent holds the last reply,
                // which is parsed below.
                int tryCount = 0;
                string resultContent;
                while (true)
                {
                    // A fresh client per attempt means the headers are rebuilt after a reset, so
                    // the token is requested from SATManager again.
                    using (var httpClient = new HttpClient())
                    {
                        httpClient.Timeout = TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_COMMON_HTTP_REQUEST);
                        foreach (KeyValuePair<string, string> h in GetDefaultHeader(ct))
                        {
                            LOG.I("h k : " + h.Key);
                            httpClient.DefaultRequestHeaders.Add(h.Key, h.Value);
                        }
                        using (var response = await httpClient.GetAsync(url, ct).ConfigureAwait(false))
                        {
                            resultContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            LOG.I("result : " + resultContent);
                        }

                    }
                    if (CheckResult(resultContent))
                    {
                        LOG.E("Get resultContent Success");
                        break;
                    }
                    else
                    {
                        tryCount++;

                        if (tryCount >= DEFINE.COMMON.RETRY_MAX)
                        {
                            LOG.E("retry count exceeded ");
                            break;
                        }
                        LOG.E("need to reset");
                        // After the reset, the next pass calls GetDefaultHeader and GetAccessToken
                        // again.
                        SATManager.Inst.Reset();
                        //need to reset
                        continue;
                    }
                }

                JObject storyInfo;
                storyInfo = JObject.Parse(resultContent);
                // Json.NET prints a boolean token as "True" or "False", so any value other than
                // false counts as deleted.
                if (storyInfo["deleted"].ToString() != "False")
                {
                    LOG.E("deleted story " + storyInfo["deleted"].ToString());
                    return listPhoto;
                }

                List<string> itemIDArr = new List<string>();
                // Each item token is taken as a photo ID string.
                foreach (JToken s in storyInfo["items"])
                {
                    itemIDArr.Add(s.ToString());
                }

                if (itemIDArr.Count == 0)
                {
                    LOG.E("count ==0");
                    return listPhoto;
                }

                ct.ThrowIfCancellationRequested();

                listPhoto = await GetPhotoListIndiAsync(ct, itemIDArr, EPHOTO_MODE.SCLOUD_STORY);
                return listPhoto;
            }
        }

        /// <summary>
        /// Posts the ID list in one request and keeps entries that are error-free, in the "normal"
        /// state, inside albumName (when one is given) and not yet listed. It returns them sorted
        /// by mediaCreatedTime, newest first. Story and album lookups both end here.
        /// </summary>
        public async Task<List<PhotoInfo>> GetPhotoListIndiAsync(CancellationToken ct, List<string> ids, EPHOTO_MODE targetPhotoMode = EPHOTO_MODE.SCLOUD_INDI, string albumName = null)
        {
            using (new PerformanceTimer("GetPhotoListIndi " + ids.Count + " / " + albumName))
            {
                ct.ThrowIfCancellationRequested();
                List<PhotoInfo> listPhoto = new List<PhotoInfo>();

                // includeExtended=true is part of the query; download= selects the size the
                // returned downloadUrl points to.
                string url = GetSCloudDomain() + $"{DEFINE.SCLOUD.API_PHOTOS}/get?download={listParamImageSize}&includeExtended=true";
                LOG.E("url : " + url);

                int tryCount = 0;
                string resultContent;
                while (true)
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        httpClient.Timeout = TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_COMMON_HTTP_REQUEST);
                        foreach (KeyValuePair<string, string> h in GetDefaultHeader(ct))
                        {
                            LOG.I("h k : " + h.Key);
                            httpClient.DefaultRequestHeaders.Add(h.Key, h.Value);
                        }

                        //make body
                        JArray photoArr = new JArray();
                        // The check runs before adding, so IDs at i = 0 through listParamCount are
                        // sent. With 600 IDs and a count of 500, 501 IDs go into the body and the
                        // rest are dropped.
                        int i = 0;
                        foreach (string id in ids)
                        {
                            if (i > listParamCount)
                            {
                                //cut~~
                                LOG.E("CUT");
                                break;
                            }
                            photoArr.Add(new JObject(new JProperty("photoId", id)));
                            i++;
                        }

                        JObject body = new JObject(
                            new JProperty("list", photoArr)
                            );
                        LOG.I("body : " + body);

                        HttpContent contentPOST = new StringContent(body.ToString(), Encoding.UTF8, "application/json");

                        using (var response = await httpClient.PostAsync(url, contentPOST, ct).ConfigureAwait(false))
                        {
                            resultContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            LOG.I("result : " + resultContent);
                        }
                    }
                    if (CheckResult(resultContent))
                    {
                        LOG.E("Get resultContent Success");
                        break;
                    }
                    else
                    {
                        tryCount++;

                        if (tryCount >= DEFINE.COMMON.RETRY_MAX)
                        {
                            LOG.E("retry count exceeded ");
                            break;
                        }
                        LOG.E("need to reset");
                        SATManager.Inst.Reset();
                        //need to reset
                        continue;
                    }
                }
                // Entries are handled one by one. A failing entry, such as one missing a field or
                // with a non-numeric mediaCreatedTime, is logged by the catch below and skipped,
                // and the remaining entries are still processed.
                foreach (JToken info in JObject.Parse(resultContent)["list"])
                {
                    ct.ThrowIfCancellationRequested();
                    try
                    {
                        // An entry with rcode is a per-photo error report and carries no photo
                        // data.
                        if (info["rcode"] != null)
                        {
                            LOG.E(info["rcode"] + " : " + info["rmsg"] + " " + info["photoId"]);
                            continue;
                        }

                        if (info["state"].ToString() != "normal")
                        {
                            LOG.E("not normal : " + info["state"] + " " + info["photoId"]);
                            continue;
                        }

                        // The album filter is applied again here because the cached ID list can
                        // hold photos that have since been moved out of the album.
                        if (albumName != null)
                        {
                            //album
                            if (!(info["path"].ToString().StartsWith(albumName + "/")))
                            {
                                LOG.E("not in album : " + info["path"] + info["photoId"]);
                                continue;
                            }
                        }
                        // Path is the local place keyed by photo ID, while Url is the remote
                        // address from the reply.
                        string storagePath = SCloudPath + "/download/" + info["photoId"];

                        //check duplication
                        if (listPhoto.Exists((xxx) => xxx.ID == info["photoId"].ToString()))
                        {
                            LOG.I("already in list : " + info["photoId"].ToString());
                            continue;
                        }

                        listPhoto.Add(new PhotoInfo()
                        {
                            ID = info["photoId"].ToString(),
                            Timestamp = long.Parse(info["mediaCreatedTime"].ToString()),
                            Type = targetPhotoMode,
                            Path = storagePath,
                            Url = info["downloadUrl"].ToString()
                        }
                        );
                    }
                    catch (Exception e)
                    {
                        LOG.E(e.Message.ToString());
                    }
                }

                // Descending by Timestamp: 5, 9, 7 become 9, 7, 5. List.Sort is not stable, so
                // photos with equal timestamps may come out in any order.
                listPhoto.Sort((a, b) => { if (a.Timestamp < b.Timestamp) return 1; if (a.Timestamp == b.Timestamp) return 0; return -1; });


                return listPhoto;
            }
        }

        /// <summary>
        /// Gets the album's photo IDs (cached or fetched) and then loads their details with
        /// albumName as a path filter. A null or empty ID list gives an empty result.
        /// </summary>
        public async Task<List<PhotoInfo>> GetPhotoListAlbumAsync(string albumName, CancellationToken ct)
        {
            LOG.I(albumName);
            using (new PerformanceTimer("GetPhotoListAlbum " + albumName))
            {
                ct.ThrowIfCancellationRequested();
                List<PhotoInfo> ret = new List<PhotoInfo>();

                List<string> ids = await GetAlbumIDListAsync(albumName, ct);
                if (ids == null || ids.Count == 0)
                {
                    LOG.E("no list");
                    return ret;
                }

                ct.ThrowIfCancellationRequested();
                ret = await GetPhotoListIndiAsync(ct, ids, EPHOTO_MODE.SCLOUD_ALBUM, albumName);

                return ret;
            }
        }

        /// <summary>
        /// Returns the IDs of normal photos whose path starts with albumName + "/". If the cache
        /// file matches this album, it asks the changes endpoint for entries modified after the
        /// cached timestamp and puts new IDs in front. Otherwise it lists every image and appends
        /// IDs in reply order. Pages are followed through nextPageToken, and the cache is rewritten
        /// when a timestamp was found.
        /// </summary>
        private async Task<List<string>> GetAlbumIDListAsync(string albumName, CancellationToken ct)
        {
            LOG.I(albumName);

            using (new PerformanceTimer("GetAlbumIDList " + albumName))
            {
                // Timestamp -1 marks that no server timestamp has been seen; LoadAlbumInfo rejects
                // it and SaveAlbumInfo refuses to write it.
                AlbumInfo aInfo = new AlbumInfo() { Timestamp = -1, listPhotoID = new List<string>(), Name = albumName };

                bool loadSuccess = false;

                try
                {
                    // LoadAlbumInfo throws and deletes the file when the file is missing or
                    // unreadable or its timestamp is -1; the catch below leaves loadSuccess false,
                    // so a full listing follows.
                    AlbumInfo loaded = LoadAlbumInfo();
                    if (loaded.Name != albumName)
                    {
                        LOG.E("different : " + aInfo.Name);
                        // There is one cache file path, so it holds one album at a time; asking
                        // for another album discards it.
                        File.Delete(SCloudPath + albumInfoPath);
                    }
                    else
                    {
                        aInfo = loaded;
                        loadSuccess = true;
                    }
                }
                catch (Exception e)
                {
                    LOG.W(e.Message.ToString());
                }

                LOG.I("succ : " + loadSuccess);

                string url = "";
                string domain = GetSCloudDomain();
                if (loadSuccess)
                {
                    // The incremental query uses a fixed page size of 100, while the full listing
                    // below uses listParamCount.
                    url = domain + $"{DEFINE.SCLOUD.API_PHOTOS}/changes?count={100}&modifiedAfter={aInfo.Timestamp}&excludeDeleted=true&mediaType=image";
                }
                else
                {
                    url = domain + $"{DEFINE.SCLOUD.API_PHOTOS}?count={listParamCount}&excludeDeleted=true&mediaType=image";
                }


                // page is used only in the log line.
                int page = 0;
                string pageToken = "";

                while (true)
                {
                    // urlx is rebuilt from the base URL each time, so only the current pageToken
                    // is appended.
                    string urlx = url;

                    ct.ThrowIfCancellationRequested();

                    if (pageToken != "")
                    {
                        urlx += "&pageToken=" + pageToken;
                    }

                    LOG.I("page : " + page + " urlx : " + urlx);

                    //SEND REQUEST
                    int tryCount = 0;
                    string resultContent;
                    while (true)
                    {
                        using (var httpClient = new HttpClient())
                        {
                            httpClient.Timeout = TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_COMMON_HTTP_REQUEST);
                            foreach (KeyValuePair<string, string> h in GetDefaultHeader(ct))
                            {
                                LOG.I("h k : " + h.Key);
                                httpClient.DefaultRequestHeaders.Add(h.Key, h.Value);
                            }

                            using (var response = await httpClient.GetAsync(urlx, ct).ConfigureAwait(false))
                            {
                                resultContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            }
                        }
                        if (CheckResult(resultContent))
                        {
                            LOG.E("Get resultContent Success");
                            break;
                        }
                        else
                        {
                            tryCount++;

                            if (tryCount >= DEFINE.COMMON.RETRY_MAX)
                            {
                                LOG.E("retry count exceeded ");
                                break;
                            }
                            LOG.E("need to reset");
                            SATManager.Inst.Reset();
                            //need to reset
                            continue;
                        }
                    }

                    LOG.I("ret  " + resultContent);
                    // resultContent has already passed CheckResult, which parses it, so this check
                    // and the JSON check below guard the shape of the reply.
                    if (string.IsNullOrEmpty(resultContent))
                    {
                        throw new Exception("invalid return value");
                    }
                    JObject listRet = JObject.Parse(resultContent);
                    if (listRet == null || listRet["list"] == null)
                    {
                        throw new Exception("invalid json");
                    }

                    foreach (JToken photoinfo in listRet["list"])
                    {
                        ct.ThrowIfCancellationRequested();

                        // Non-normal entries neither add IDs nor advance the timestamp.
                        if (photoinfo["state"].ToString() != "normal")
                        {
                            continue;
                        }

                        // The maximum is taken over every normal entry, not only this album's. For
                        // example, with a cached 1000 and entries at 1200 (another album) and 1100
                        // (this album), Timestamp becomes 1200 and the 1100 photo's ID is added.
                        long so = long.Parse(photoinfo["serverTimestamp"].ToString());
                        if (so > aInfo.Timestamp)
                        {
                            aInfo.Timestamp = so;
                        }

                        if (photoinfo["path"].ToString().StartsWith(albumName + "/"))
                        {
                            string id = photoinfo["photoId"].ToString();
                            LOG.I("Found " + photoinfo["path"].ToString() + " " + id);

                            // IDs already cached stay in the list; GetPhotoListIndiAsync later
                            // drops any whose state or path no longer fits.
                            if (!(aInfo.listPhotoID.Contains(id)))
                            {
                                // Changes come after the cached items, so they are put at the
                                // front of the cached list; a full listing keeps the server's
                                // order.
                                if (loadSuccess)
                                {
                                    aInfo.listPhotoID.Insert(0, id);
                                }
                                else
                                {
                                    aInfo.listPhotoID.Add(id);
                                }
                            }

                        }
                    }

                    // A reply without nextPageToken is the last page.
                    if (listRet["nextPageToken"] == null)
                    {
                        break;
                    }
                    pageToken = listRet["nextPageToken"].ToString();
                    page++;
                }

                LOG.I("no more page");

                // Still -1 only when no normal entry was seen and nothing was loaded; a loaded
                // cache starts above -1, so it is rewritten.
                if (aInfo.Timestamp == -1)
                {
                    LOG.E("failed. " + aInfo.Timestamp);
                }
                else
                {
                    SaveAlbumInfo(aInfo);
                }
                return aInfo.listPhotoID;
            }
        }

        /// <summary>
        /// Reads the SAccessToken entry from what SATManager returns; it is called for each header
        /// build, so there is one call per HTTP attempt.
        /// </summary>
        private string GetAccessToken(CancellationToken ct)
        {
            LOG.I("GetSSoToken");
            var ret = SATManager.Inst.GetSAccessToken(ct);
            return ret["SAccessToken"].ToString();
        }

        /// <summary>
        /// Only an rmsg of exactly "Bad access token." counts as a failure; other error replies
        /// pass. Parsing throws for a body that is not a JSON object, and that exception leaves the
        /// calling method.
        /// </summary>
        private bool CheckResult(string json)
        {
            JObject result = JObject.Parse(json);
            if (result["rmsg"] != null && result["rmsg"].ToString() == "Bad access token.")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the four X-SC headers from the SSO guid, a freshly requested access token and
        /// fixed device and app IDs; cancellation is checked before the token is fetched.
        /// </summary>
        private Dictionary<string, string> GetDefaultHeader(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return new Dictionary<string, string>()
            {
                { "X-SC-UID",Sso.GetGuid() },
                { "X-SC-ACCESS-TOKEN",GetAccessToken(ct) },
                { "X-SC-DID",DEFINE.SCLOUD.DEVICE_ID },
                { "X-SC-APP-ID",DEFINE.SCLOUD.APP_ID },
            };
        }

        /// <summary>
        /// A country code of exactly "CN" selects the China domain; any other value, including an
        /// empty one, selects the default domain.
        /// </summary>
        private string GetSCloudDomain()
        {
            if (Vconf.GetString(VconfKeys.COUNTRY_CODE) == "CN")
            {
                return DEFINE.SCLOUD.DOMAIN_URL_CHINA;
            }
            else
            {
                return DEFINE.SCLOUD.DOMAIN_URL;
            }
        }
        /// <summary>
        /// Persisted form of the album cache: the newest server timestamp seen, the album's photo
        /// IDs and the album name. Its public fields are what JsonConvert writes and reads.
        /// </summary>
        private struct AlbumInfo
        {
            public long Timestamp;
            public List<string> listPhotoID;
            public string Name;
        }

        /// <summary>
        /// Any failure, including a stored timestamp of -1, deletes the cache file and rethrows, so
        /// the next call starts from a full listing.
        /// </summary>
        private AlbumInfo LoadAlbumInfo()
        {
            try
            {
                AlbumInfo ret = JsonConvert.DeserializeObject<AlbumInfo>(File.ReadAllText(SCloudPath + albumInfoPath));
                if (ret.Timestamp == -1)
                {
                    throw new Exception("ts is -1");
                }
                return ret;
            }
            catch (Exception e)
            {
                LOG.W("failed to load album info : " + e.Message.ToString());
                File.Delete(SCloudPath + albumInfoPath);
                throw;
            }
        }

        /// <summary>
        /// Writes the cache as JSON, creating the directory first. On any failure it deletes the
        /// file instead of leaving a partial write, and it does not rethrow.
        /// </summary>
        private void SaveAlbumInfo(AlbumInfo info)
        {
            try
            {
                if (info.Timestamp == -1)
                {
                    throw new Exception("timestamp is -1");
                }
                string jsonStr = JsonConvert.SerializeObject(info);
                Directory.CreateDirectory(Path.GetDirectoryName(SCloudPath + albumInfoPath));
                File.WriteAllText(SCloudPath + albumInfoPath, jsonStr);
            }
            catch (Exception e)
            {
                LOG.E("failed to save album info : " + e.ToString());
                File.Delete(SCloudPath + albumInfoPath);
            }
        }
    }
}
