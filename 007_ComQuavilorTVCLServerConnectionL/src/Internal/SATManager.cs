/*
 * Obtains and caches a set of access-token values through one shared instance. GetSAccessToken
 * starts Update and then waits up to 30 s for the `working` event or for cancellation. Update lets
 * only one background run proceed at a time. That run first tries the JSON file cached for the
 * current GUID; when none is usable, it gets an auth code through SsoUtil, exchanges it over HTTP
 * for a token, and keeps the result in tokenInfo and in the file. ResetSAccessToken only sets a
 * flag, and the next run deletes the cached file before loading.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.Applications;
using System.Net;
using Tizen.TV.Network.Curl;
using Config = Tizen.TV.System.Config;
namespace Com.Quavilor.TV.CLServerConnectionLCC.Internal
{
    sealed class SATManager {

        static SATManager instance = new SATManager();
        /// <summary>
        /// Null means no token is known; the background run writes it, and callers read it once
        /// `working` is signalled.
        /// </summary>
        Dictionary<string, string> tokenInfo;
        string tokenPathPre;
        /// <summary>
        /// Volatile because any thread can set it, while the background run reads and clears it.
        /// </summary>
        volatile bool resetFlag;

        /// <summary>
        /// The GUID is part of the path, so each GUID has its own folder; the path is tokenPathPre
        /// + guid + "/data.json".
        /// </summary>
        string tokenPath {
            get => tokenPathPre + Sso.GetGuid() + "/data.json";
        }

        public static SATManager Inst {
            get => instance;
        }

        /// <summary>
        /// Starts signalled, meaning no run is in progress; Update resets it when a run begins and
        /// the run's finally block sets it again.
        /// </summary>
        ManualResetEvent working = new ManualResetEvent(true);
        SATManager() {
            Tizen.Log.Error("CLServerConnection", "constructor");
            try {
                // Without a current application, or if reading its data directory throws, a fixed
                // directory is used as the prefix.
                if (Tizen.Applications.Application.Current == null) {
                    /* for test */
                    tokenPathPre = "/home/owner/share/tmp/";
                } else {
                    tokenPathPre = Tizen.Applications.Application.Current.DirectoryInfo.Data + "/clsc_data/";
                }
            } catch (Exception e) {
                Tizen.Log.Error("CLServerConnection", "TEST EVN : " + e.ToString());
                tokenPathPre = "/home/owner/share/tmp/";
            }
        }

        public void ResetSAccessToken() {
            resetFlag = true;
        }

        public Dictionary<string, string> GetSAccessToken(CancellationToken ct) {
            ct.ThrowIfCancellationRequested();
            // The run gets CancellationToken.None, so cancelling this call stops only the wait and
            // never the shared run. If a run is already in progress, Update returns at once and
            // this call waits on that run.
            Update(CancellationToken.None);
            // 30s time out
            if (WaitHandle.WaitAny(new WaitHandle[] { working, ct.WaitHandle }, 30000) != WaitHandle.WaitTimeout) {
                ct.ThrowIfCancellationRequested();
                // Errors inside the run are only logged, so a null token here is the only sign
                // that both loading and fetching failed.
                if (tokenInfo == null) {
                    throw new System.Exception("failed to get sat");
                }
                Tizen.Log.Error("CLServerConnection", "got sat");
                return tokenInfo;
            } else {
                throw new System.TimeoutException("sat time out");
            }
        }

        void Update(CancellationToken ct) {
            Tizen.Log.Error("CLServerConnection", "Update!");
            // WaitOne(0) tests the event without blocking; if it is unsignalled another update is
            // running and callers share its result. The test and the Reset are done under one lock.
            lock (working) {
                if (working.WaitOne(0) == false) {
                    Tizen.Log.Info("CLServerConnection", "already working. skip");
                    return;
                }
                ct.ThrowIfCancellationRequested();
                Tizen.Log.Error("CLServerConnection", "start update sat");
                working.Reset();
            }
            // The task is not awaited; every exception is caught inside it, and finally always
            // sets `working` so that waiters are released even on failure.
            Task.Run(async () => {
                try {
                    ct.ThrowIfCancellationRequested();
                    // Clearing before loading keeps a reset request from reusing the cached file.
                    if (resetFlag) {
                        RemoveSAccessToken();
                        resetFlag = false;
                    }
                    // On any read or parse failure, LoadSAccessToken sets tokenInfo to null, so a
                    // fetch follows; a valid file skips every network call.
                    LoadSAccessToken();
                    if (tokenInfo != null) {
                        Tizen.Log.Info("CLServerConnection", "no need to update!");
                        return;
                    }
                    ct.ThrowIfCancellationRequested();
                    var authJson = await SsoUtil.GetAuthCodeAsync("YOUR_CLIENT_ID", ct).ConfigureAwait(false);
                    // Reading a missing field gives null, and ToString then throws; the catch
                    // below logs it and the run ends without a token.
                    var authJobj = JObject.Parse(authJson);
                    var authCode = authJobj["code"].ToString();
                    var apiDomain = authJobj["ssp_api_domain"].ToString();
                    var sspDomain = authJobj["ssp_domain"].ToString();
                    var codeVerifier = authJobj["code_verifier"].ToString();
                    ct.ThrowIfCancellationRequested();
                    var result = await GetSAccessTokenAsync(authCode, codeVerifier, sspDomain, ct);
                    Tizen.Log.Info("CLServerConnection", "SAccessToken result received");
                    // The token is read from rsp.result.access_token in the response JSON.
                    var token = JObject.Parse(result)["rsp"]["result"]["access_token"].ToString();
                    tokenInfo = new Dictionary<string, string>() { ["SAccessToken"] = token, ["SClientID"] = "YOUR_CLIENT_ID", ["SApiUrl"] = apiDomain };
                    SaveSAccessToken();
                } catch (Exception e) {
                    Tizen.Log.Error("CLServerConnection", e.ToString());
                } finally {
                    working.Set();
                    Tizen.Log.Error("CLServerConnection", "end update sat");
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts the auth code and code verifier as a form body and returns the raw response text.
        /// </summary>
        async Task<string> GetSAccessTokenAsync(string code, string code_verifyer, string sspDomain, CancellationToken ct) {
            ct.ThrowIfCancellationRequested();
            // The elapsed time is logged when the request completes or throws.
            using (new PerformanceTimer("GetSAccessTokenAsync")) {
                var path = "/auth/openapi/v1/oauth2/accesstoken";
                var body = "code=" + code + "&client_id=YOUR_CLIENT_ID&code_verifier=" + code_verifyer + "&auth_server_url=" + sspDomain;
                StringBuilder sb;
                CurlManager.GetUri(path, "", out sb);
                var url = sb.ToString();
                url = url.Split('?')[0];
                var req = (HttpWebRequest)WebRequest.Create(url);
                // Cancellation aborts the request in flight, which makes the awaited response
                // fail.
                ct.Register(() => req.Abort());
                req.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                req.ApplyCommonHeaders();
                req.Headers["Package-Name"] = Application.Current.ApplicationInfo.ApplicationId;
                req.Headers["Package-Version"] = PackageManager.GetPackage(Application.Current.ApplicationInfo.ApplicationId).Version;
                req.Headers["Client-OS-Version"] = Config.system_info.GetString(Config.SystemInfoKeye.SYSINFO_IMAGE_VERSION);
                req.Headers["Client-Model"] = Vconf.GetString("db/comss/modelid");
                req.SetBody(body);
                req.ContentType = "application/x-www-form-urlencoded";
                Tizen.Log.Info("CLServerConnection", " url : " + url);
                foreach (var h in req.Headers.AllKeys) {
                    Tizen.Log.Info("CLServerConnection", "header " + h);
                }
                return await req.GetResponseStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Clears the in-memory token and deletes the file; a failed delete is only logged.
        /// </summary>
        void RemoveSAccessToken() {
            tokenInfo = null;
            try {
                System.IO.File.Delete(tokenPath);
            } catch (Exception e) {
                Tizen.Log.Error("CLServerConnection", "failed to remove token info : " + e.Message.ToString());
            }
        }

        void LoadSAccessToken() {
            try {
                var file = System.IO.File.ReadAllText(tokenPath);
                tokenInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(file);
            } catch (Exception e) {
                Tizen.Log.Error("CLServerConnection", "failed to load token info : " + e.Message.ToString());
                RemoveSAccessToken();
            }
        }

        void SaveSAccessToken() {
            try {
                if (tokenInfo == null) {
                    throw new Exception("token is empty");
                }
                var j = JsonConvert.SerializeObject(tokenInfo);
                Tizen.Log.Info("CLServerConnection", "save token info");
                // The GUID folder may not exist yet, so the directory is created before writing.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(tokenPath));
                System.IO.File.WriteAllText(tokenPath, j);
            } catch (Exception e) {
                Tizen.Log.Error("CLServerConnection", "failed to save sac : " + e.Message.ToString());
                // The file is deleted, but the token stays in memory so the current waiters still
                // receive it; the next run finds no file and fetches again.
                var info = tokenInfo;
                RemoveSAccessToken();
                tokenInfo = info;
            }
        }
    }
}
