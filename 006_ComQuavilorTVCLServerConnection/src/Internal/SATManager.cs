/*
 * Gets an access token and keeps it in memory and as a JSON file whose path depends on the current
 * Sso GUID. GetSAccessToken calls Update and then waits on the `working` event, so callers share
 * one refresh at a time. The refresh runs on a pool thread. It first applies any pending reset,
 * then tries the stored file. Only when nothing loads does it get an auth code through SsoUtil,
 * trade it over HTTP for the token, and save the result. A failed refresh leaves `tokenInfo` null,
 * so the waiting caller throws.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.Sso;
using Tizen.TV.Network.Curl;
using System.IO;
using Tizen.Applications;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace Com.Quavilor.TV.CLServerConnection.Internal
{
    internal sealed class SATManager
    {
        /// <summary>
        /// Created eagerly; every caller shares this one instance, its token, its event and its
        /// reset flag.
        /// </summary>
        private static readonly SATManager instance = new SATManager();
        private string tokenPathPre = null;

        private string tokenPath
        {
            get
            {
                // Rebuilt on each read from the current Sso.GetGuid(), so for a GUID g the file is
                // prefix + g + "/data.json". A different GUID reads and writes a different file.
                return this.tokenPathPre + Sso.GetGuid() + "/data.json";
            }
        }

        public static SATManager Inst
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Null means there is no token. The background refresh writes it, and GetSAccessToken
        /// reads it after `working` is signaled.
        /// </summary>
        private Dictionary<string, string> tokenInfo = null;

        /// <summary>
        /// Volatile because it is set on the caller's thread but read and cleared on the pool
        /// thread that runs the refresh.
        /// </summary>
        private volatile bool resetFlag = false;
        /// <summary>
        /// Signaled means no refresh is running. It starts signaled, Update resets it, and the
        /// refresh's finally sets it again, so waiters wake even on failure. It is also the lock
        /// object.
        /// </summary>
        private ManualResetEvent working = new ManualResetEvent(true);

        private SATManager()
        {
            Tizen.Log.Error("CLServerConnection", "constructor");
            try
            {
                // With no running application, or when reading it throws, a fixed shared tmp
                // directory replaces the app data directory.
                if (Tizen.Applications.Application.Current != null)
                {
                    this.tokenPathPre = Tizen.Applications.Application.Current.DirectoryInfo.Data + "/clsc_data/";
                }
                else
                {
                    this.tokenPathPre = "/home/owner/share/tmp/";
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Error("CLServerConnection", "TEST EVN : " + e.ToString());
                this.tokenPathPre = "/home/owner/share/tmp/";
            }
        }

        /// <summary>
        /// Only marks the token. The stored token is dropped at the start of the next refresh that
        /// actually starts, not by this call.
        /// </summary>
        public void ResetSAccessToken()
        {
            this.resetFlag = true;
        }

        /// <summary>
        /// Blocks the caller for up to 30 seconds. Cancelling ends the wait early, and the check
        /// after it then throws.
        /// </summary>
        public Dictionary<string, string> GetSAccessToken(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            // Passing None means the caller's cancellation never stops the shared refresh and only
            // ends this caller's wait. If a refresh is already running, Update returns and this
            // call waits for that one.
            Update(CancellationToken.None);
            if (WaitHandle.WaitAny(new WaitHandle[] { working, ct.WaitHandle }, 30 * 1000) != WaitHandle.WaitTimeout)
            {
                ct.ThrowIfCancellationRequested();
                // Null after the event signals means the refresh failed; its exception was already
                // logged.
                if (this.tokenInfo == null)
                {
                    throw new Exception("failed to get sat");
                }
                Tizen.Log.Error("CLServerConnection", "got sat");
                return this.tokenInfo;
            }
            else
            {
                throw new TimeoutException("sat time out");
            }
        }

        private void Update(CancellationToken ct)
        {
            Tizen.Log.Error("CLServerConnection", "Update!");
            // The test and the Reset are done under one lock, so two callers at once start one
            // refresh.
            lock (this.working)
            {
                // A zero timeout tests without blocking, and false means a refresh is running.
                if (this.working.WaitOne(0) == false)
                {
                    Tizen.Log.Info("CLServerConnection", "already working. skip");
                    return;
                }
                ct.ThrowIfCancellationRequested();
                Tizen.Log.Error("CLServerConnection", "start update sat");
                this.working.Reset();
            }

            Task.Run(async () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    if (this.resetFlag)
                    {
                        this.RemoveSAccessToken();
                        this.resetFlag = false;
                    }
                    // Every refresh rereads the file. A token kept in memory after a failed save
                    // is therefore cleared here when loading fails, and a new one is fetched.
                    this.LoadSAccessToken();
                    if (this.tokenInfo != null)
                    {
                        Tizen.Log.Info("CLServerConnection", "no need to update!");
                        return;
                    }
                    ct.ThrowIfCancellationRequested();
                    // A missing field makes the indexer return null and ToString throw. That lands
                    // in the catch and leaves tokenInfo null.
                    string json = await SsoUtil.GetAuthCodeAsync("YOUR_CLIENT_ID", ct).ConfigureAwait(false);
                    JObject jo = JObject.Parse(json);
                    string code = jo["code"].ToString();
                    string apiDomain = jo["ssp_api_domain"].ToString();
                    string sspDomain = jo["ssp_domain"].ToString();
                    string code_verifyer = jo["code_verifier"].ToString();
                    ct.ThrowIfCancellationRequested();
                    string result = await this.GetSAccessTokenAsync(code, code_verifyer, sspDomain, ct);
                    Tizen.Log.Info("CLServerConnection", "SAccessToken result received, length : " + (result == null ? 0 : result.Length));
                    JObject tokenJson = JObject.Parse(result);
                    // The token sits at rsp.result.access_token in the exchange response.
                    string token = tokenJson["rsp"]["result"]["access_token"].ToString();
                    this.tokenInfo = new Dictionary<string, string>()
                    {
                        {"SAccessToken", token },
                        {"SClientID", "YOUR_CLIENT_ID" },
                        {"SApiUrl", apiDomain }
                    };
                    // Runs after tokenInfo is assigned, so a failed write still leaves the token
                    // usable until the next refresh.
                    this.SaveSAccessToken();
                    return;
                }
                catch (Exception e)
                {
                    // Errors are swallowed here; waiting callers learn of them only through a null
                    // tokenInfo.
                    Tizen.Log.Error("CLServerConnection", e.ToString());
                    return;
                }
                finally
                {
                    this.working.Set();
                    Tizen.Log.Error("CLServerConnection", "end update sat");
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Trades the auth code for a token by sending the code, client id, verifier and auth
        /// server URL as a form-encoded body to the base URL plus the token path. It returns the
        /// raw response text, and cancelling aborts the request.
        /// </summary>
        private async Task<string> GetSAccessTokenAsync(string code, string code_verifyer, string sspDomain, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            using (new PerformanceTimer("GetSAccessTokenAsync")) {

                var api = "/auth/openapi/v1/oauth2/accesstoken";
                var queryString = "code=" + code + "&client_id=YOUR_CLIENT_ID&code_verifier=" + code_verifyer + "&auth_server_url=" + sspDomain;

                StringBuilder url;
                CurlManager.GetUri(api, "", out url);
                string urlx = url.ToString();
                // Anything after '?' is dropped, because the parameters travel in the body.
                urlx = urlx.Split('?')[0];
                HttpWebRequest reqx = (HttpWebRequest)HttpWebRequest.Create(urlx);
                ct.Register(() => {
                    reqx.Abort();
                });
                reqx.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
                reqx.ApplyCommonHeaders();
                reqx.Headers["Package-Name"] = Application.Current.ApplicationInfo.ApplicationId;
                reqx.Headers["Package-Version"] = Tizen.Applications.PackageManager.GetPackage(Application.Current.ApplicationInfo.ApplicationId).Version;
                reqx.Headers["Client-OS-Version"] = Config.system_info.GetString((Config.SystemInfoKeye)128);
                reqx.Headers["Client-Model"] = Vconf.GetString("db/comss/modelid");
                reqx.SetBody(queryString);

                reqx.ContentType = "application/x-www-form-urlencoded";
                Tizen.Log.Info("CLServerConnection", " url : " + urlx);
                // Logs only the header names, not their values.
                foreach(var iitem in reqx.Headers.AllKeys) 
                {
                    Tizen.Log.Info("CLServerConnection", "header " + iitem);
                }
                return await reqx.GetResponseStringAsync().ConfigureAwait(false);
            }
        }

        private void RemoveSAccessToken()
        {
            this.tokenInfo = null;
            try
            {
                File.Delete(this.tokenPath);
            }
            catch (Exception e)
            {
                Tizen.Log.Error("CLServerConnection", "failed to remove token info : " + e.Message.ToString());
            }
        }

        private void LoadSAccessToken()
        {
            try
            {
                // A missing or unreadable file, or bad JSON, goes to the catch, which clears
                // memory and deletes the file.
                string json = File.ReadAllText(this.tokenPath);
                this.tokenInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
            }
            catch (Exception e)
            {
                Tizen.Log.Error("CLServerConnection", "failed to load token info : " + e.Message.ToString());
                RemoveSAccessToken();
            }
        }

        private void SaveSAccessToken()
        {
            try
            {
                // A null token is thrown into this method's own catch, so the stored file is
                // deleted.
                if (this.tokenInfo == null)
                {
                    throw new Exception("token is empty");
                }

                string json = JsonConvert.SerializeObject(this.tokenInfo);
                Tizen.Log.Info("CLServerConnection", "saving token info");
                Directory.CreateDirectory(Path.GetDirectoryName(this.tokenPath));
                File.WriteAllText(this.tokenPath, json);
            }
            catch (Exception e)
            {
                Tizen.Log.Error("CLServerConnection", "failed to save sac : " + e.Message.ToString());
                // On a failed write only the file is removed; the in-memory token is kept.
                var info = this.tokenInfo;
                RemoveSAccessToken();
                this.tokenInfo = info;
            }
        }
    }
}
