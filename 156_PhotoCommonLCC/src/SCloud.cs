/*
 * Fetches photo metadata from a cloud photo service over HTTP and turns it into PhotoInfo lists
 * sorted newest first. Story and album lookups each resolve a list of photo IDs and then hand it
 * to GetPhotoListIndiAsync, which POSTs the IDs in one batch and filters the returned entries.
 * Album lookup keeps one cached JSON file (album name, highest server timestamp, IDs) under the
 * per-user SCloudPath, so a later call for the same album asks only for changes since that
 * timestamp. Every request gets headers built from the SSO GUID and an access token read from
 * disk, and the domain depends on the TV's country code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.Sso;

namespace PhotoCommonLCC
{
    using static DATA_TYPE;
    using static DEFINE.SCLOUD;

    public class SCloud
    {
        /// <summary>
        /// Throws when the SSO login status is not 1; that check sits outside the try, so it
        /// reaches the caller. Any failure inside the try, including having no current Application,
        /// falls back to the relative path "tmp/SCLOUD_PHOTO/".
        /// </summary>
        public string SCloudPath
        {
            get
            {
                if (Sso.GetLoginStatus() != 1)
                {
                    throw new Exception("not logged in");
                }
                try
                {
                    if (Application.Current is not null)
                    {
                        return (Application.Current.DirectoryInfo.Data) + "/user/" + Sso.GetGuid() + "/scloud/";
                    }
                    else
                    {
                        throw new Exception("not app");
                    }
                }
                catch(Exception e)
                {
                    LOG.I("maybe test scenario : " + e.ToString());
                    return "tmp/SCLOUD_PHOTO/";
                }
            }
        }

        /// <summary>
        /// Used as the page size for a full album listing and as the cap on IDs in one batch
        /// request.
        /// </summary>
        readonly int listParamCount = 500;
        /// <summary>
        /// Sent as the download= query value in GetPhotoListIndiAsync; the constructor changes it
        /// to "original" for IMAGE_SIZE.ORIGINAL.
        /// </summary>
        readonly string listParamImageSize = "thumbnail";

        /// <summary>
        /// Relative to SCloudPath; holds the single album cache that LoadAlbumInfo and
        /// SaveAlbumInfo use.
        /// </summary>
        string albumInfoPath = "/album/info.json";
        public SCloud(IMAGE_SIZE imageSize= IMAGE_SIZE.THUMNAIL)
        {
            if(imageSize== IMAGE_SIZE.ORIGINAL)
            {
                listParamImageSize = "original";
            }
        }
        /// <summary>
        /// GETs the collection, then resolves its photos through GetPhotoListIndiAsync with mode
        /// SCLOUD_STORY and no album filter.
        /// </summary>
        public async Task<List<PhotoInfo>> GetPhotoListStoryAsync(string storyID,CancellationToken ct)
        {
            using(new PerformanceTimer("GetPhotoListStoryAsync "+ storyID))
            {
            ct.ThrowIfCancellationRequested();
            List<PhotoInfo> listPhoto = new();

            string url = GetSCloudDomain() + API_PHOTOS + "/collections/"+storyID;
            LOG.E("url : " + url);
            string ret;
            using (HttpClient httpClient = new())
            {
                httpClient.Timeout = TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_COMMON_HTTP_REQUEST);
                foreach (var h in GetDefaultHeader(ct))
                {
                    LOG.I("h k : " + h.Key);
                    httpClient.DefaultRequestHeaders.Add(h.Key, h.Value);
                }
                using (HttpResponseMessage response = await httpClient.GetAsync(url, ct).ConfigureAwait(false))
                {
                    ret = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    LOG.I("result : " + ret);
                }
            }
            JObject result = JObject.Parse(ret);
            // A JSON boolean false prints as "False", so any other value, including true, returns
            // an empty list.
            if (result["deleted"].ToString() != "False")
            {
                LOG.E("deleted story " + result["deleted"].ToString());
                return listPhoto;
            }
            List<string> ids = new();
            // Each entry of "items" is taken as a photo ID.
            foreach (var item in result["items"])
            {
                ids.Add(item.ToString());
            }
            if (ids.Count == 0)
            {
                LOG.E("count ==0");
                return listPhoto;
            }

            ct.ThrowIfCancellationRequested();
            listPhoto = await GetPhotoListIndiAsync(ct, ids, EPHOTO_MODE.SCLOUD_STORY);
            return listPhoto;
            }
        }

        /// <summary>
        /// Sends every ID in one POST, then builds a PhotoInfo for each usable entry in the
        /// response. When albumName is given, entries outside that album are dropped.
        /// </summary>
        public async Task<List<PhotoInfo>> GetPhotoListIndiAsync(CancellationToken ct, List<string> ids, EPHOTO_MODE targetPhotoMode= EPHOTO_MODE.SCLOUD_INDI, string albumName= null)
        {
            using (new PerformanceTimer("GetPhotoListIndi "+ ids.Count +" / "+albumName))
            {
            ct.ThrowIfCancellationRequested();
            List<PhotoInfo> listPhoto = new();

            string url = GetSCloudDomain() + API_PHOTOS + "/get?download="+ listParamImageSize + "&includeExtended=true";
            LOG.E("url : " + url);
            string ret;
            using (HttpClient httpClient = new())
            {
                httpClient.Timeout = TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_COMMON_HTTP_REQUEST);
                foreach (var h in GetDefaultHeader(ct))
                {
                    LOG.I("h k : " + h.Key);
                    httpClient.DefaultRequestHeaders.Add(h.Key, h.Value);
                }
                JArray list = new();
                int count = 0;
                foreach (var id in ids)
                {
                    // The check runs before adding, so count reaches 501 before the break: up to
                    // 501 IDs are sent and the rest are ignored.
                    if (count > listParamCount)
                    {
                        LOG.E("CUT");
                        break;
                    }
                    list.Add(new JObject(new JProperty("photoId", id)));
                    count++;
                }
                // The body has the form {"list":[{"photoId":"a"},{"photoId":"b"}]}.
                JObject ps = new JObject(new JProperty("list", list));
                LOG.I("body : " + ps);
                StringContent sc = new StringContent(ps.ToString(), Encoding.UTF8, "application/json");

                using (HttpResponseMessage response = await httpClient.PostAsync(url, sc, ct).ConfigureAwait(false))
                {
                    ret = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    LOG.I("result : " + ret);
                }
            }
                // Each entry is handled inside its own try, so a bad entry (missing field,
                // unparsable time) is logged and skipped without losing the others.
                foreach (var info in JObject.Parse(ret)["list"])
                {
                    ct.ThrowIfCancellationRequested();
                    try
                    {
                        // An rcode field marks a per-photo error from the server.
                        if(info["rcode"]!=null)
                        {
                            LOG.E(info["rcode"] + " : "+ info["rmsg"] + " "+ info["photoId"]);
                            continue;
                        }
                        if(info["state"].ToString() != "normal")
                        {
                            LOG.E("not normal : "+ info["state"] + " " + info["photoId"]);
                            continue;
                        }
                        // The trailing "/" matters: for album "Trip", the path "Trip2/x.jpg" is
                        // rejected while "Trip/x.jpg" is kept.
                        if(albumName!=null && !info["path"].ToString().StartsWith(albumName+"/"))
                        {
                            LOG.E("not in album : " + info["path"]+ info["photoId"]);
                            continue;
                        }

                        // SCloudPath throws when logged out; the throw happens inside the try, so
                        // each entry is logged and skipped and the result is empty.
                        string path = SCloudPath + "/download/" + info["photoId"].ToString();

                        // Duplicate IDs in the response keep only the first entry. The check is a
                        // linear scan of the list built so far.
                        if (listPhoto.Exists(xxx => xxx.ID == info["photoId"].ToString()))
                        {
                            LOG.I("already in list : " + info["photoId"].ToString());
                            continue;
                        }
                        PhotoInfo _photo = new()
                        {
                            ID = info["photoId"].ToString(),
                            Timestamp = long.Parse(info["mediaCreatedTime"].ToString()),
                            Type = targetPhotoMode,
                            Path = path,
                            Url = info["downloadUrl"].ToString()
                        };
                        listPhoto.Add(_photo);
                    }
                    catch (Exception e)
                    {
                        LOG.E(e.Message.ToString());
                    }
                }
                // Sorts descending by Timestamp; for example 100, 300, 200 becomes 300, 200, 100.
                listPhoto.Sort((a, b) => a.Timestamp < b.Timestamp ? 1 : (a.Timestamp > b.Timestamp ? -1 : 0));
                return listPhoto;
            }
        }

        /// <summary>
        /// Resolves the album's IDs, possibly through the cache, then passes albumName on so
        /// GetPhotoListIndiAsync checks membership again against the current paths.
        /// </summary>
        public async Task<List<PhotoInfo>> GetPhotoListAlbumAsync(string albumName,CancellationToken ct)
        {
            LOG.I(albumName);
            using(new PerformanceTimer("GetPhotoListAlbum " + albumName))
            {
                ct.ThrowIfCancellationRequested();
                List<PhotoInfo> ret = new();
                var resp = await GetAlbumIDListAsync(albumName, ct);
                if (resp==null || resp.Count==0 )
                {
                    LOG.E("no list");
                    return ret;
                }

                ct.ThrowIfCancellationRequested();
                ret = await GetPhotoListIndiAsync(ct, resp,EPHOTO_MODE.SCLOUD_ALBUM, albumName);

                return ret;
            }
        }

        /// <summary>
        /// Syncs the ID list for one album. A usable cache for the same name leads to a changes
        /// query after its timestamp. Otherwise a full listing runs. Pages are followed until no
        /// nextPageToken is returned, and the result is saved when a timestamp was found.
        /// </summary>
        private async Task<List<string>> GetAlbumIDListAsync(string albumName, CancellationToken ct)
        {
            LOG.I(albumName);
            using(new PerformanceTimer("GetAlbumIDList "+ albumName))
            {
                // Timestamp -1 means nothing was loaded or seen; SaveAlbumInfo refuses to store
                // it.
                var aInfo = new AlbumInfo() { Timestamp = -1, listPhotoID = new(), Name = albumName };
                bool loadSuccess = false;

                try
                {
                    // LoadAlbumInfo throws (and deletes the file) when the cache is missing or
                    // invalid. A cache for a different album is deleted here, because only one
                    // album is cached at a time.
                    var _info = LoadAlbumInfo();
                    if (_info.Name != albumName)
                    {
                        LOG.E("different : " + aInfo.Name);
                        File.Delete(SCloudPath + albumInfoPath);
                    }
                    else
                    {
                        aInfo = _info;
                        loadSuccess = true;
                    }
                }
                catch (Exception e)
                {
                    LOG.W(e.Message.ToString());
                }

                LOG.I("succ : " + loadSuccess.ToString());

                string url = "";
                var _url = GetSCloudDomain();
                // Incremental sync asks for 100 items per page modified after the cached
                // timestamp. The full listing asks for listParamCount (500) per page.
                if (loadSuccess)
                {
                    url = _url + API_PHOTOS + "/changes" + "?count="+ 100+ "&modifiedAfter=" + aInfo.Timestamp + "&excludeDeleted=true&mediaType=image";
                }
                else
                {
                    url = _url + API_PHOTOS + "?count=" + listParamCount + "&excludeDeleted=true&mediaType=image";
                }
                int page = 0;
                var pagetoken = "";
                // Each page builds a fresh HttpClient and headers, which rereads the token file.
                while (true)
                {
                    string _url2 = url;
                    ct.ThrowIfCancellationRequested();

                    if (pagetoken != "")
                    {
                        _url2 += "&pageToken=" + pagetoken;
                    }
                    LOG.I("page : " + page + " urlx : " + _url2);
                    string ret;
                    using (HttpClient httpClient = new())
                    {
                        httpClient.Timeout = TimeSpan.FromMilliseconds(DEFINE_INT.TIMEOUT_COMMON_HTTP_REQUEST);
                        foreach (var h in GetDefaultHeader(ct))
                        {
                            LOG.I("h k : " + h.Key);
                            httpClient.DefaultRequestHeaders.Add(h.Key, h.Value);
                        }
                        using (HttpResponseMessage response = await httpClient.GetAsync(_url2, ct).ConfigureAwait(false))
                        {
                            ret = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        }
                    }
                    LOG.I("ret  " + ret);
                    // An empty body or a missing "list" throws out of the method, so the cache is
                    // not saved for that call.
                    if (string.IsNullOrEmpty(ret))
                    {
                        throw new Exception("invalid return value");
                    }
                    JObject result = JObject.Parse(ret);
                    if (result is null || result["list"] is null)
                    {
                        throw new Exception("invalid json");
                    }
                    foreach (var info in result["list"])
                    {
                        ct.ThrowIfCancellationRequested();
                        if (info["state"].ToString() != "normal")
                        {
                            continue;
                        }
                        // The highest serverTimestamp among all normal items, inside the album or
                        // not, becomes the next modifiedAfter. Example: cached 1000, items at 1200
                        // and 1500 give 1500.
                        long t = long.Parse(info["serverTimestamp"].ToString());
                        if (t > aInfo.Timestamp)
                        {
                            aInfo.Timestamp = t;
                        }
                        if (info["path"].ToString().StartsWith(albumName + "/"))
                        {
                            string id = info["photoId"].ToString();
                            LOG.I("Found " + info["path"].ToString() + " " + id);
                            // On incremental sync new IDs go to the front, ahead of the cached
                            // ones. A full listing appends them in server order.
                            if (!aInfo.listPhotoID.Contains(id))
                            {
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
                    if (result["nextPageToken"] == null)
                    {
                        break;
                    }
                    pagetoken = result["nextPageToken"].ToString();
                    page++;
                }
                LOG.I("no more page");

                // The timestamp stays -1 only when nothing was loaded and no normal item came
                // back; skipping the save makes the next call do a full listing again.
                if (aInfo.Timestamp == -1)
                {
                    LOG.E("failed. " + aInfo.Timestamp);
                }
                else
                {
                    SaveAlbumInfo(aInfo);
                }

                // May be empty; GetPhotoListAlbumAsync treats that as no photos.
                return aInfo.listPhotoID;
            }
        }
        /// <summary>
        /// Reads SAccessToken from &lt;data dir&gt;/clsc_data/&lt;guid&gt;/data.json, or from a
        /// fixed shared path when there is no current Application. It throws if the file is missing
        /// and reads the file on every call.
        /// </summary>
        string GetAccessToken()
        {
            LOG.I("GetSSoToken");
            string path;
            if (Application.Current is not null)
            {
                path = Application.Current.DirectoryInfo.Data + "/clsc_data/";
            }
            else
            {
                path = "/home/owner/share/tmp/";
            }
            var FileName = Sso.GetGuid() + "/data.json";
            if (!File.Exists(path + FileName))
            {
                throw new Exception("not exist token info " + path + FileName);
            }
            string t = JObject.Parse(File.ReadAllText(path + FileName))["SAccessToken"].ToString();
            LOG.W("token loaded");
            return t;
        }
        /// <summary>
        /// Called once per HttpClient, so the token is read from disk for every request.
        /// </summary>
        Dictionary<string, string> GetDefaultHeader(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return new Dictionary<string, string>()
            {
                { "X-SC-UID", Sso.GetGuid() },
                { "X-SC-ACCESS-TOKEN",  GetAccessToken() },
                { "X-SC-DID", DEFINE.SCLOUD.DEVICE_ID },
                { "X-SC-APP-ID", DEFINE.SCLOUD.APP_ID }
            };
        }
        string GetSCloudDomain()
        {
            // A country code of "CN" selects the China domain; anything else uses the default one.
            if (Tizen.TV.System.Vconf.GetString(VconfKeys.COUNTRY_CODE) == "CN")
            {
                return DEFINE.SCLOUD.DOMAIN_URL_CHINA;
            }
            return DEFINE.SCLOUD.DOMAIN_URL;
        }

        /// <summary>
        /// On any failure, including a stored Timestamp of -1, it deletes the cache file and
        /// rethrows, so the caller falls back to a full listing.
        /// </summary>
        private AlbumInfo LoadAlbumInfo()
        {
            try
            {
                var d = JsonConvert.DeserializeObject<AlbumInfo>(File.ReadAllText(SCloudPath + albumInfoPath));
                if (d.Timestamp == -1)
                {
                    throw new Exception("ts is -1");
                }

                return d;
            }
            catch (Exception e)
            {
                LOG.W("failed to load album info : " + e.Message.ToString());
                File.Delete(SCloudPath + albumInfoPath);
                throw;
            }
        }

        /// <summary>
        /// Errors are logged, not thrown: a failed write deletes the file, which leaves no cache
        /// instead of a partial one.
        /// </summary>
        private void SaveAlbumInfo(AlbumInfo info)
        {
            try
            {
                if (info.Timestamp == -1)
                {
                    throw new Exception("timestamp is -1");
                }
                var j = JsonConvert.SerializeObject(info);
                Directory.CreateDirectory(Path.GetDirectoryName(SCloudPath + albumInfoPath));
                File.WriteAllText(SCloudPath + albumInfoPath, j);
            }
            catch (Exception e)
            {
                LOG.E("failed to save album info : " + e.ToString());
                File.Delete(SCloudPath + albumInfoPath);
            }
        }
        /// <summary>
        /// A mutable struct: assigning it copies the fields, but the copies share the same
        /// listPhotoID list object.
        /// </summary>
        private struct AlbumInfo
        {
            public long Timestamp;
            public List<string> listPhotoID;
            public string Name;
        }
    }
}
