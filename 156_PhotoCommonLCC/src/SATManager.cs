/*
 * Obtains a service access token for the signed-in SSO account and keeps it in a vconf key. It is
 * stored as a JSON dictionary of token, client ID, API domain and account guid. GetSAccessToken
 * checks login and calls Update, which may start a background refresh. It then waits on the
 * working event or on cancellation, up to the common timeout, and returns the stored dictionary.
 * Update skips starting a refresh while the event shows one running. The refresh reuses the stored
 * token if its guid matches the current account. Otherwise it clears the token, requests an SSO
 * auth code and exchanges it through an HTTP POST.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;

namespace PhotoCommonLCC
{
    internal sealed class SATManager
    {
        /// <summary>
        /// Signaled means no refresh is running. It starts signaled so the first Update proceeds,
        /// is reset while a refresh runs, and is set again in that refresh's finally.
        /// </summary>
        private ManualResetEvent working = new ManualResetEvent(true);

        private SATManager()
        {
            LOG.E("constructor");
        }

        public void Reset()
        {
            LOG.E("reset sat!");

            // An empty value counts as no token for both GetSAccessToken and Update, so the next
            // request fetches a fresh one.
            Vconf.SetString(DEFINE.COMMON.VCONF_KEY_SAT, "");
        }

        public Dictionary<string, string> GetSAccessToken(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            if (!SSOUtil.IsSSOLoggedIn())
            {
                throw new NotLoggedInException();
            }

            Update(ct);

            // Cancellation releases the wait below so the caller is not held until the timeout.
            // After the wait the stored value is read; an empty value means the update failed or
            // found nothing to reuse.
            if (WaitHandle.WaitAny(new WaitHandle[] { working, ct.WaitHandle }, DEFINE.COMMON.TIMEOUT) != WaitHandle.WaitTimeout)
            {
                ct.ThrowIfCancellationRequested();

                var sat = Vconf.GetString(DEFINE.COMMON.VCONF_KEY_SAT);
                if (string.IsNullOrEmpty(sat))
                {
                    // Reached when the refresh failed or was cancelled, because every failure path
                    // leaves the value empty.
                    throw new Exception("failed to get sat");
                }

                LOG.E("got sat");
                // The dictionary carries the keys SAccessToken, SClientID, SApiUrl and guid, as
                // written by Update.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(sat);
            }

            // After a timeout the refresh may still be running. The event stays reset, so a later
            // call skips Update and waits for that same refresh.
            throw new TimeoutException("sat time out");
        }

        private void Update(CancellationToken ct)
        {
            LOG.E("Update!");
            // WaitOne(0) tests the event without blocking.
            if (!working.WaitOne(0))
            {
                LOG.I("already working. skip");
                return;
            }

            // Checking before Reset keeps a cancelled call from leaving the event reset with no
            // task to set it again.
            ct.ThrowIfCancellationRequested();

            LOG.E("start update sat");

            // Reset happens before the task starts, so the wait in GetSAccessToken blocks until
            // the task's finally runs.
            working.Reset();

            Task.Run(async () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();

                    var currSAT = Vconf.GetString(DEFINE.COMMON.VCONF_KEY_SAT);
                    if (!string.IsNullOrEmpty(currSAT))
                    {
                        // A record without a "guid" key throws KeyNotFoundException. That
                        // exception is logged below, and the record is left as it is.
                        var currGuid = JsonConvert.DeserializeObject<Dictionary<string, string>>(currSAT)["guid"];
                        if (currGuid == Sso.GetGuid())
                        {
                            LOG.I("no need to update!");
                            return;
                        }
                        else
                        {
                            LOG.E("diff guid reset!");
                            // Clearing before the fetch means that a failed fetch leaves no token
                            // from another account to be returned.
                            Vconf.SetString(DEFINE.COMMON.VCONF_KEY_SAT, "");
                        }
                    }

                    ct.ThrowIfCancellationRequested();

                    var authCode = await SSOUtil.GetAuthCodeAsync(DEFINE.COMMON.AMBIENT_CLIENT_ID, ct).ConfigureAwait(false);
                    // The auth code response is JSON holding code, ssp_api_domain, ssp_domain and
                    // code_verifier.
                    var j = JObject.Parse(authCode);

                    var code = j["code"].ToString();
                    var apiDomain = j["ssp_api_domain"].ToString();
                    var sspDomain = j["ssp_domain"].ToString();
                    var codeVerifier = j["code_verifier"].ToString();

                    ct.ThrowIfCancellationRequested();
                    var saccessToken = await GetSAccessTokenAsync(code, codeVerifier, sspDomain, ct);
                    LOG.I("SAccessToken result received");

                    // The token is read from rsp.result.access_token in the token endpoint's
                    // reply.
                    var sat = JObject.Parse(saccessToken)["rsp"]["result"]["access_token"].ToString();

                    var SATInfo = JsonConvert.SerializeObject(new Dictionary<string, string>
                    {
                        ["SAccessToken"] = sat,
                        ["SClientID"] = DEFINE.COMMON.AMBIENT_CLIENT_ID,
                        ["SApiUrl"] = apiDomain,
                        ["guid"] = Sso.GetGuid()
                    });

                    // The record is written only after every step has succeeded.
                    Vconf.SetString(DEFINE.COMMON.VCONF_KEY_SAT, SATInfo);
                }
                catch (Exception e)
                {
                    // Failures, including cancellation, are only logged; GetSAccessToken learns of
                    // them by finding an empty value.
                    LOG.E(e.ToString());
                }
                finally
                {
                    // Runs on every exit path, including the early return when the guid matches,
                    // so waiters are always released.
                    working.Set();
                    LOG.E("end update sat");
                }
            }).ConfigureAwait(false);
        }


        /// <summary>
        /// Posts the auth code and verifier as a form body to the token endpoint that CurlManager
        /// builds, and returns the reply text.
        /// </summary>
        private async Task<string> GetSAccessTokenAsync(string code, string code_verifyer, string sspDomain, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            using (new PerformanceTimer("GetSAccessTokenAsync"))
            {
                string urlpath = "/auth/openapi/v1/oauth2/accesstoken";
                string body = "code=" + code + "&client_id=" + DEFINE.COMMON.AMBIENT_CLIENT_ID + "&code_verifier=" + code_verifyer + "&auth_server_url=" + sspDomain;
                System.Text.StringBuilder url_full;

                CurlManager.GetUri(urlpath, "", out url_full);

                string url = url_full.ToString();
                url = url.Split('?')[0];

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                // Cancellation aborts the request, so the pending response wait ends with a
                // WebException.
                ct.Register(() => req.Abort());

                req.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                // The common headers are applied while the method is still the default GET, so
                // they include a JSON Content-Type and a zero Content-Length. SetBody then
                // switches the method and the content properties.
                req.ApplyCommonHeaders();

                req.Headers["Package-Name"] = Application.Current.ApplicationInfo.ApplicationId;
                req.Headers["Package-Version"] = Tizen.Applications.PackageManager.GetPackage(Application.Current.ApplicationInfo.ApplicationId)?.Version;
                req.Headers["Client-OS-Version"] = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.CORE_RT_BUILD_VERSION);
                req.Headers["Client-Model"] = Vconf.GetString("db/comss/modelid");

                req.SetBody(body);
                // The body is form-encoded, so the JSON content type set by SetBody is replaced.
                req.ContentType = "application/x-www-form-urlencoded";

                LOG.I(" url : " + url);

                foreach (string key in req.Headers.AllKeys)
                {
                    LOG.I("header " + key);
                }
                // This goes through the same ETag handling as other requests.
                return await req.GetResponseStringAsync().ConfigureAwait(false);
            }
        }

        public static SATManager Inst { get; } = new SATManager();
    }
}
