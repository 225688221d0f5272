/*
 * Fetches and caches this service's user photo settings as a JSON string, and answers queries
 * about the selected photo source from that cache. UpdateUserSettingAsync is the one path that
 * fills the cache. It asks the template-config endpoint which config belongs to serviceID, then
 * fetches that config's user setting and stores its settings[serviceID][configID] subtree in json.
 * The getters parse json anew on every call, so they return DEFAULT or throw until an update has
 * succeeded; Reset or a logged-out update empties it again. Signed requests share one scheme: an
 * MD5 of the Unix-seconds timestamp followed by serviceSecret, with the same timestamp sent as a
 * TimeStamp header.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SSO = Tizen.TV.Service.Sso;

namespace PhotoCommonLCC
{
    public class Config
    {
        /// <summary>
        /// Matched against each template's templateapp_id and sent as the serviceid parameter; the
        /// secret below is used only as the tail of the MD5 signature input.
        /// </summary>
        private string serviceID = null;
        private string serviceSecret = null;
        /// <summary>
        /// Cached settings subtree; the empty string means nothing is loaded, and every getter
        /// checks for that before parsing.
        /// </summary>
        private string json = "";
        /// <summary>
        /// Raised only when already-loaded settings are replaced by different ones, with null event
        /// args; the first load from empty is silent.
        /// </summary>
        public EventHandler ConfigChanged;

        public Config(string id, string secret)
        {
            LOG.I("ID : " + id);

            serviceID = id;
            serviceSecret = secret;
        }

        public string GetJsonString() {
            return json;
        }

        /// <summary>
        /// Clears the cache without raising ConfigChanged, so the next successful update counts as
        /// a first load and is silent too.
        /// </summary>
        public void Reset() {
            LOG.W("RESET");
            json = "";
        }

        /// <summary>
        /// Refreshes json with two requests. Throws when not logged in (after clearing json), when
        /// either response's rsp.stat isn't "ok", or when there is no template list. If no template
        /// matches serviceID, it returns normally and json is left unchanged.
        /// </summary>
        public async Task UpdateUserSettingAsync(CancellationToken ct)
        {
            using(var s = new PerformanceTimer("UpdateUserSettingAsnc"))
            {
                ct.ThrowIfCancellationRequested();
                // A login status other than 1 is treated as logged out.
                if (SSO.Sso.GetLoginStatus() != 1) {
                    // not yet logged in
                    json = "";
                    throw new Exception("not logged in ");
                }

                string cfgJson = await GetTemplateConfigJsonAsync(ct).ConfigureAwait(false);
                ct.ThrowIfCancellationRequested();

                JObject cfgJo = JObject.Parse(cfgJson);
                string stat = cfgJo["rsp"]["stat"].ToString();
                if (stat != "ok") throw new Exception("config stat " + stat);
                if (cfgJo["rsp"]["template"] == null) throw new Exception("no template config yet");

                // Only the first template whose templateapp_id equals serviceID is used; the loop
                // breaks right after handling it.
                foreach(var template in cfgJo["rsp"]["template"])
                {
                    ct.ThrowIfCancellationRequested();
                    if (template["templateapp_id"].ToString() == serviceID)
                    {
                        // mine
                        string configID = template["templateconfig_id"].ToString();
                        LOG.E("found mine " + configID);

                        JObject usJo = JObject.Parse(await GetUserSettingJsonAsync(configID, ct));
                        string usstat = usJo["rsp"]["stat"].ToString();
                        if (usstat != "ok") throw new Exception("usersetting stat " + usstat);
                        
                        // Stores the nested object's JSON text; for example, with serviceID "A"
                        // and configID "7" it is the value at rsp.settings.A.7.
                        string newJson = usJo["rsp"]["settings"][serviceID][configID].ToString();
                        if (newJson != json)
                        {
                            LOG.W("CHANGED!");
                            // Firing only when the old value was non-empty means listeners hear
                            // about real changes, not about the initial load.
                            if (json != null && json != "")
                            {
                                LOG.W("not changed from empty");
                                json = newJson;
                                ConfigChanged?.Invoke(this, null);
                            }
                            else
                            {
                                json = newJson;
                            }
                        }
                        
                        LOG.E("final : " + json);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// get mode by mobile settings.
        /// used when cisl server response failed.
        /// </summary>
        /// <returns></returns>
        public DATA_TYPE.EPHOTO_MODE GetPhotoMode()
        {
            // Never throws: being logged out, having nothing cached, a missing key (its null
            // ToString is caught below) or bad JSON all yield DEFAULT.
            if (SSO.Sso.GetLoginStatus() != 1)
            {
                LOG.E("not logged in ");
                return DATA_TYPE.EPHOTO_MODE.DEFAULT;
            }

            if (json == null || json == "")
            {
                LOG.E("no json yet");
                return DATA_TYPE.EPHOTO_MODE.DEFAULT;
            }

            try
            {
                JObject jo = JObject.Parse(json);
                string imgcp = jo["imgcp"].ToString();
                // Example: imgcp "scloud" with selectedtype "album" gives SCLOUD_ALBUM; imgcp
                // "local" gives MOBILE whatever selectedtype is; any other imgcp gives DEFAULT.
                switch (imgcp)
                {
                    case "scloud":
                        string type = jo["selectedtype"].ToString();
                        switch (type)
                        {
                            case "photo": return DATA_TYPE.EPHOTO_MODE.SCLOUD_INDI;
                            case "album": return DATA_TYPE.EPHOTO_MODE.SCLOUD_ALBUM;
                            case "story": return DATA_TYPE.EPHOTO_MODE.SCLOUD_STORY;
                            default:
                                LOG.E("unknown type : " + jo["selectedtype"].ToString());
                                return DATA_TYPE.EPHOTO_MODE.DEFAULT;
                        }
                    case "local": return DATA_TYPE.EPHOTO_MODE.MOBILE;
                    default: return DATA_TYPE.EPHOTO_MODE.DEFAULT;
                }
            }
            catch (Exception e)
            {
                LOG.E("failed to analyze json : " + e.ToString());
                return DATA_TYPE.EPHOTO_MODE.DEFAULT;
            }
        }

        /// <summary>
        /// Valid only for imgcp "local" with selectedtype "photo". Returns the imgid of the first
        /// imgsrc entry only and, unlike GetPhotoMode, does not check the login status.
        /// </summary>
        public string GetMobileLocalPhotoID()
        {
            if (json == null || json == "")
            {
                throw new Exception("no json yet");
            }
            JObject jo = JObject.Parse(json);
            if (jo["imgcp"].ToString() != "local" || jo["selectedtype"].ToString() != "photo")
            {
                throw new Exception("cp : " + jo["imgcp"].ToString() + " type : " + jo["selectedtype"].ToString());
            }
            return jo["imgsrc"][0]["imgid"].ToString();
        }

        /// <summary>
        /// Requests a download URL for one user file, signed as in GetUserSettingJsonAsync, and
        /// blocks the calling thread until the response arrives. Only the first downloadurllist
        /// entry is read. If that entry has delete_by "system", PhotoExpiredException is thrown
        /// instead of a URL being returned.
        /// </summary>
        public string GetUserImageDownloadUrl(string fileID, CancellationToken ct)
        {
            LOG.I(fileID);

            ct.ThrowIfCancellationRequested();

            // Captured once because the same value must go into both the signature and the
            // TimeStamp header.
            long timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            string sig = Com.Quavilor.TV.CLServerConnectionLCC.CryptoUtil.GetMd5Hash(timestamp + serviceSecret);
            Dictionary<string, string> param = new Dictionary<string, string>{
                { "userid", SSO.Sso.GetGuid() },
                { "serviceid", serviceID },
                { "sig", sig },
                { "fileid", fileID },
            };

            Com.Quavilor.TV.CLServerConnectionLCC.CLHttpRequest req = new Com.Quavilor.TV.CLServerConnectionLCC.CLHttpRequest(
                "/ciel/account/v1/user/userimagedownloadurl",
                param,
                true); // use jsonp
            req.SetCancellationToken(ct);
            req.AddHeader("TimeStamp", timestamp.ToString());

            JObject jobj = JObject.Parse(req.GetResponseStringAsync().Result);
            string stat = jobj["rsp"]["stat"].ToString();
            if (stat != "ok") throw new Exception("stat is not ok : " + stat);

            if (jobj["rsp"]["downloadurllist"][0]["delete_by"] != null &&
                jobj["rsp"]["downloadurllist"][0]["delete_by"].ToString() == "system")
            {
                throw new PhotoExpiredException();
            }

            string url = jobj["rsp"]["downloadurllist"][0]["url"].ToString();

            LOG.W("url : " + url);
            return url;
        }

        /// <summary>
        /// Like the other scloud getters, checks imgcp and selectedtype against its own mode and
        /// throws with both values in the message on a mismatch.
        /// </summary>
        public string GetScloudStory()
        {
            if (json == null || json == "")
            {
                throw new Exception("no json yet");
            }
            JObject jo = JObject.Parse(json);
            if (jo["imgcp"].ToString() != "scloud" || jo["selectedtype"].ToString() != "story")
            {
                throw new Exception("cp : " + jo["imgcp"].ToString() + " type : " + jo["selectedtype"].ToString());
            }
            return jo["selectedstory"].ToString();
        }

        public string GetScloudAlbum()
        {
            if (json == null || json == "")
            {
                throw new Exception("no json yet");
            }
            JObject jo = JObject.Parse(json);
            if (jo["imgcp"].ToString() != "scloud" || jo["selectedtype"].ToString() != "album")
            {
                throw new Exception("cp : " + jo["imgcp"].ToString() + " type : " + jo["selectedtype"].ToString());
            }
            return jo["selectedalbum"].ToString();
        }

        /// <summary>
        /// Returns the imgid of every imgsrc entry, in array order; throws if imgsrc is absent.
        /// </summary>
        public List<string> GetScloudIndiPhotoIDList()
        {
            List<string> ids = new List<string>();
            if (json == null || json == "")
            {
                throw new Exception("no json yet");
            }
            JObject jo = JObject.Parse(json);
            if (jo["imgcp"].ToString() != "scloud" || jo["selectedtype"].ToString() != "photo")
            {
                throw new Exception("cp : " + jo["imgcp"].ToString() + " type : " + jo["selectedtype"].ToString());
            }
            if (jo["imgsrc"] == null) throw new Exception("no photo");
            foreach (var imgid in jo["imgsrc"])
            {
                ids.Add(imgid["imgid"].ToString());
            }
            return ids;
        }

        /// <summary>
        /// Lists template configs for the signed-in user and this device; unlike the user-setting
        /// and download-URL requests, this one carries no sig or TimeStamp.
        /// </summary>
        private async Task<string> GetTemplateConfigJsonAsync(CancellationToken ct)
        {
            using(var s = new PerformanceTimer("UpdateUserSettingAsnc"))
            {
                ct.ThrowIfCancellationRequested();
                Com.Quavilor.TV.CLServerConnectionLCC.CLHttpRequest req = new Com.Quavilor.TV.CLServerConnectionLCC.CLHttpRequest(
                "/ciel/ambient/v1/config/templateconfig",
                new Dictionary<string, string>
                {
                    {"userid", SSO.Sso.GetGuid() },
                    {"deviceid", GetDeviceID() }
                },
                true); // use jsonp
                req.SetCancellationToken(ct);
                return await req.GetResponseStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Fetches the settings stored under configID for this user and service, using the
        /// timestamp-plus-secret MD5 signature.
        /// </summary>
        private async Task<string> GetUserSettingJsonAsync(string configID, CancellationToken ct)
        {
            LOG.I("configID = " + configID);

            ct.ThrowIfCancellationRequested();
            long timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            string sig = Com.Quavilor.TV.CLServerConnectionLCC.CryptoUtil.GetMd5Hash(timestamp + serviceSecret);
            ct.ThrowIfCancellationRequested();
            Com.Quavilor.TV.CLServerConnectionLCC.CLHttpRequest req = new Com.Quavilor.TV.CLServerConnectionLCC.CLHttpRequest(
                "/ciel/account/v1/user/usersetting",
                new Dictionary<string, string>
                {
                    {"userid", SSO.Sso.GetGuid() },
                    {"serviceid", serviceID },
                    {"key", configID },
                    {"sig", sig }
                },
                true); // use jsonp
            req.SetCancellationToken(ct);
            req.AddHeader("TimeStamp", timestamp.ToString());
            return await req.GetResponseStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Expects the IoT sign-up vconf value to be a JSON object and returns its "di" field.
        /// </summary>
        private string GetDeviceID()
        {
            string cisInfo = Tizen.TV.System.Vconf.GetString(DEFINE_INT.VCONF_KEY.IOT_SIGNUP_INFO);
            JObject jo = JObject.Parse(cisInfo);
            return jo["di"].ToString();
        }
    }
}
