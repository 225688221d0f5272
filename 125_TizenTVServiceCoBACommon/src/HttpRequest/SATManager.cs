/*
 * Gets and caches access tokens per client id, and stores the cache as JSON in a file named after
 * the current Sso guid. GetSAccessToken makes sure a per-client event exists, calls Update, then
 * blocks until that event is set, the token is cancelled or TIMEOUT passes. Update starts at most
 * one background update per client. That update reloads the cache when the guid changed and keeps
 * an access token that has not expired. Otherwise it tries the refresh token while that is still
 * valid, and failing that asks SsoUtil for an auth code and posts it for a new token. Results are
 * written back through SaveSAccessToken, and the event is set again however the update ends, so
 * waiters wake.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Service.Sso;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    internal class SATManager : Singleton<SATManager>
    {
        /// <summary>
        /// 1000 * 30 gives a bound of 30 000 ms on how long GetSAccessToken waits for an update.
        /// </summary>
        private const int TIMEOUT = 1000 * 30;
        private const string FILE_NAME = ".TokenCache.";
        /// <summary>
        /// Built from the directory chosen in the constructor, then FILE_NAME, then guid, so each
        /// guid gets its own cache file; changing guid switches the file that Load, Save and Remove
        /// use.
        /// </summary>
        private string TokenPath
        {
            get
            {
                return tokenPathPre + FILE_NAME + guid;
            }
        }

        /// <summary>
        /// Thrown by GetSAccessToken when the wait times out, or when the wait ends with no cached
        /// entry for the client.
        /// </summary>
        internal class SATException : Exception
        {
            public SATException() { }
            public SATException(string message)
            : base(message) { }
            public SATException(string message, Exception inner)
                : base(message, inner) { }
        }

        /// <summary>
        /// One cached entry, serialized by JsonConvert as part of the whole dictionary. ExpiredTime
        /// and RefreshTokenExpiredTime are absolute values: CurrentUTCLong at receipt plus the
        /// server's expires_in.
        /// </summary>
        internal class TokenInfo
        {
            public String SAccessToken;
            public string SClientID;
            public string SApiUrl;
            public Int64 ExpiredTime;
            public string RefreshToken;
            public Int64 RefreshTokenExpiredTime;
            public string AuthServerUrl;
        };

        /// <summary>
        /// One event per client id: set means no update is running, reset means a background update
        /// is in flight. Entries are added under lock(working) and are not removed here.
        /// </summary>
        private Dictionary<string, ManualResetEvent> working = new Dictionary<string, ManualResetEvent>();
        /// <summary>
        /// Keyed by client id and written whole to TokenPath. LoadSAccessToken can replace this
        /// dictionary object with a newly deserialized one.
        /// </summary>
        private Dictionary<string, TokenInfo> tokenInfo = new Dictionary<string, TokenInfo>();
        /// <summary>
        /// The guid the in-memory cache belongs to. Each background update compares it with
        /// Sso.GetGuid, and a mismatch clears the cache and reloads it from the new guid's file.
        /// </summary>
        private string guid = "";
        /// <summary>
        /// Set by Reset and consumed by the next background update, which clears memory and deletes
        /// the file before anything else.
        /// </summary>
        private bool resetFlag = false;
        private string tokenPathPre = null;

        /// <summary>
        /// Chooses the directory part of TokenPath: the application's data directory when an
        /// Application is current, else a fixed shared path. The fixed path is also used if reading
        /// the application info throws.
        /// </summary>
        private SATManager()
        {
            try
            {
                if (Tizen.Applications.Application.Current != null)
                {
                    tokenPathPre = Tizen.Applications.Application.Current.DirectoryInfo.Data;
                }
                else
                {
                    tokenPathPre = "/home/owner/share/tmp/";
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                tokenPathPre = "/home/owner/share/tmp/";
            }
        }

        /// <summary>
        /// Starts no update by itself; the cache is wiped only when a later GetSAccessToken call
        /// launches a background update.
        /// </summary>
        public void Reset()
        {
            resetFlag = true;
        }

        /// <summary>
        /// Returns null, not an exception, when Sso reports no login. Otherwise it throws
        /// OperationCanceledException on cancellation, and SATException on timeout or when the
        /// update ended without an entry for clientID. Concurrent callers for the same client share
        /// one running update and read the same cached result.
        /// </summary>
        public TokenInfo GetSAccessToken(string clientID, CancellationToken ct)
        {
            if (!SsoUtil.IsLogin())
            {
                FSLogger.Info("IsLogin is false");
                return null;
            }

            ct.ThrowIfCancellationRequested();

            lock (working)
            {
                // The first call for a client creates the event already set, so Update treats that
                // client as idle.
                if (!working.ContainsKey(clientID))
                {
                    working.Add(clientID, new ManualResetEvent(true));
                }
            }

            Update(clientID, ct);
            // The event is still set when Update skips because the token is valid, so this wait
            // returns at once. Cancelling wakes a waiting caller at once, and it then throws on
            // the cancellation check below.
            if (WaitHandle.WaitAny(new WaitHandle[] { working[clientID], ct.WaitHandle }, TIMEOUT) != WaitHandle.WaitTimeout)
            {
                ct.ThrowIfCancellationRequested();
                TokenInfo result;
                // If the auth-code path fails, the entry was already removed before the request,
                // so the caller ends up here and throws.
                if (!(tokenInfo != null &&
                    tokenInfo.ContainsKey(clientID) &&
                    tokenInfo.TryGetValue(clientID, out result)))
                {
                    throw new SATException("failed to get sat");
                }
                FSLogger.Error("got sat");
                return result;
            }
            else
            {
                throw new SATException("sat time out");
            }
        }

        /// <summary>
        /// Returns at once; the work runs on a pool thread, and completion is signalled only
        /// through working[clientID].
        /// </summary>
        private void Update(string clientID, CancellationToken ct)
        {
            FSLogger.Info("Update");
            // A zero timeout only tests the event; the test and the Reset below are done under
            // one lock, so they act as one atomic operation.
            lock (working)
            {
                if (!working[clientID].WaitOne(0))
                {
                    FSLogger.Info("already working. skip");
                    return;
                }
                ct.ThrowIfCancellationRequested();
                FSLogger.Info("start update sat");
                working[clientID].Reset();
            }
            Task.Run(async () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    // Runs before the guid check. After Reset with an unchanged guid, no reload
                    // happens, so the cache stays empty and this update goes straight to the
                    // auth-code path.
                    if(resetFlag)
                    {
                        RemoveSAccessToken();
                        resetFlag = false;
                    }
                    string currentGuid = Tizen.TV.Service.Sso.Sso.GetGuid();
                    // RemoveSAccessToken runs while guid still holds the old value, so it deletes
                    // the old guid's file; LoadSAccessToken then reads the file for the new guid.
                    if(!string.Equals(guid, currentGuid))
                    {
                        RemoveSAccessToken();
                        guid = currentGuid;
                        LoadSAccessToken();
                    }
                    // Stays empty unless the refresh token is still valid; an empty value makes
                    // UpdateSAccessTokenAsync skip the refresh attempt.
                    string refreshToken = "";
                    if (tokenInfo.ContainsKey(clientID))
                    {
                        var currentUTC = FSLogger.CurrentUTCLong();
                        FSLogger.Info("CurrentUTC: %d1, tokenInfo[%s1].ExpiredTime: %d2, tokenInfo[%s2].RefreshTokenExpiredTime: %d3", currentUTC, clientID, tokenInfo[clientID].ExpiredTime, clientID, tokenInfo[clientID].RefreshTokenExpiredTime);
                        // Example with currentUTC 5000: ExpiredTime 6000 keeps the token.
                        // ExpiredTime 4000 with RefreshTokenExpiredTime 9000 goes to a refresh. If
                        // both times are below 5000, the entry is dropped and the file saved
                        // before an auth code is requested.
                        if (tokenInfo[clientID].ExpiredTime > currentUTC)
                        {
                            FSLogger.Info("no need to update for %s1.",clientID);
                            // Leaving here still runs the finally block, which sets the event.
                            return;
                        }
                        else if(tokenInfo[clientID].RefreshTokenExpiredTime > currentUTC)
                        {
                            FSLogger.Error("Token is expired. need to update for %s1 by RefreshToken",clientID);
                            refreshToken = tokenInfo[clientID].RefreshToken;
                        }
                        else
                        {
                            FSLogger.Error("Token is expired. need to update for %s1 by AuthCode",clientID);
                            lock (tokenInfo)
                            {
                                tokenInfo.Remove(clientID);
                            }
                            SaveSAccessToken();
                        }
                    }
                    ct.ThrowIfCancellationRequested();
                    await UpdateSAccessTokenAsync(clientID, refreshToken, ct);
                }
                catch (WebException webException)
                {
                    FSLogger.Error(webException);
                    webException?.Response?.Close();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                finally
                {
                    // Needed on every path: without it waiters block until TIMEOUT, and later
                    // calls for this client would keep skipping as already working.
                    working[clientID].Set();
                    FSLogger.Error("end update sat");
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Tries the refresh token only when an entry, a non-empty refresh token and an
        /// AuthServerUrl all exist. Any failure other than cancellation, including a non-ok reply
        /// or malformed JSON, falls through to the auth-code path; cancellation propagates out.
        /// </summary>
        private async Task UpdateSAccessTokenAsync(string clientID, string savedRefreshToken, CancellationToken ct)
        {
            if (tokenInfo.ContainsKey(clientID) &&
            !string.IsNullOrEmpty(savedRefreshToken) &&
            !string.IsNullOrEmpty(tokenInfo[clientID].AuthServerUrl))
            {
                bool refreshed = false;
                try
                {
                    refreshed = await UpdateSAcessTokenByRefreshToken(clientID, savedRefreshToken, ct);
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    FSLogger.Error(e);
                    (e as WebException)?.Response?.Close();
                }
                if (refreshed)
                {
                    FSLogger.Info("success update sat by refresh token");
                    return;
                }
            }
            // Removal must come first because UpdateSAcessTokenByAuthCode stores the new entry
            // with Add, which throws on an existing key.
            lock (tokenInfo)
            {
                tokenInfo.Remove(clientID);
            }
            SaveSAccessToken();
            await UpdateSAcessTokenByAuthCode(clientID, ct);
        }

        /// <summary>
        /// Updates the existing entry in place and keeps its SClientID, SApiUrl and AuthServerUrl;
        /// returns false on a stat other than ok. A reply lacking rsp or result makes the indexing
        /// throw, which the caller treats as a failed refresh.
        /// </summary>
        private async Task<bool> UpdateSAcessTokenByRefreshToken(string clientID, string savedRefreshToken, CancellationToken ct)
        {
            var result = await GetSAccessTokenAsyncByRefreshToken(savedRefreshToken, tokenInfo[clientID].AuthServerUrl, clientID, ct);

            var tokenJson = JObject.Parse(result);
            var stat = tokenJson["rsp"]["stat"].ToString();
            if (string.Equals(stat, "ok"))
            {
                var currentUTC = FSLogger.CurrentUTCLong();

                var accessToken = tokenJson["rsp"]["result"]["access_token"].ToString();
                var expiresIn = tokenJson["rsp"]["result"]["access_token_expires_in"].ToString();
                var refreshToken = tokenJson["rsp"]["result"]["refresh_token"].ToString();
                var refreshTokenExpiresIn = tokenJson["rsp"]["result"]["refresh_token_expires_in"].ToString();

                lock (tokenInfo)
                {
                    tokenInfo[clientID].SAccessToken = accessToken;
                    // Example: currentUTC 1000 and access_token_expires_in "3600" give ExpiredTime
                    // 4600. NumberStyles.Any with the invariant culture parses the string the same
                    // way under every locale.
                    tokenInfo[clientID].ExpiredTime = currentUTC + long.Parse(expiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                    tokenInfo[clientID].RefreshToken = refreshToken;
                    tokenInfo[clientID].RefreshTokenExpiredTime = currentUTC + long.Parse(refreshTokenExpiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                SaveSAccessToken();
                return true;
            }
            FSLogger.Error("Failed to get SAccessToken by refresh token");
            if (FSSystemProperty.IsDevelopMode)
            {
                FSLogger.Error(result);
            }
            return false;
        }

        /// <summary>
        /// The auth-code JSON supplies code, code_verifier, ssp_domain and ssp_api_domain.
        /// ssp_domain is stored as AuthServerUrl, which later refreshes need, and ssp_api_domain as
        /// SApiUrl. On a stat other than ok nothing is cached, so GetSAccessToken reports failure.
        /// </summary>
        private async Task UpdateSAcessTokenByAuthCode(string clientID, CancellationToken ct)
        {
            var json = await SsoUtil.GetAuthCodeAsync(clientID, ct).ConfigureAwait(false);

            var jo = JObject.Parse(json);
            var code = jo["code"].ToString();
            var apiDomain = jo["ssp_api_domain"].ToString();
            var sspDomain = jo["ssp_domain"].ToString();
            var code_verifyer = jo["code_verifier"].ToString();
            ct.ThrowIfCancellationRequested();
            var result = await GetSAccessTokenAsync(code, code_verifyer, sspDomain, clientID, ct);

            var tokenJson = JObject.Parse(result);
            var stat = tokenJson["rsp"]["stat"].ToString();
            if (string.Equals(stat, "ok"))
            {
                var currentUTC = FSLogger.CurrentUTCLong();

                var accessToken = tokenJson["rsp"]["result"]["access_token"].ToString();
                var expiresIn = tokenJson["rsp"]["result"]["access_token_expires_in"].ToString();
                var refreshToken = tokenJson["rsp"]["result"]["refresh_token"].ToString();
                var refreshTokenExpiresIn = tokenJson["rsp"]["result"]["refresh_token_expires_in"].ToString();

                TokenInfo token = new TokenInfo();
                token.SAccessToken = accessToken;
                token.SClientID = clientID;
                token.SApiUrl = apiDomain;
                token.ExpiredTime = currentUTC + long.Parse(expiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                token.RefreshToken = refreshToken;
                token.RefreshTokenExpiredTime = currentUTC + long.Parse(refreshTokenExpiresIn, NumberStyles.Any, CultureInfo.InvariantCulture);
                token.AuthServerUrl = sspDomain;

                lock (tokenInfo)
                {
                    tokenInfo.Add(clientID, token);
                }
                SaveSAccessToken();
            }
            else
            {
                FSLogger.Error("Failed to get SAccessToken");
                if (FSSystemProperty.IsDevelopMode)
                {
                    FSLogger.Error(result);
                }
            }
        }

        /// <summary>
        /// The form body is built by string concatenation in the field order shown, and
        /// cancellation is checked only before the request is built.
        /// </summary>
        private async Task<string> GetSAccessTokenAsync(string authCode, string codeVerifyer, string authServerUrl, string clientID, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            RequestDataPackage inputData = new RequestDataPackage();
            inputData.API = "/auth/openapi/v1/oauth2/accesstoken";
            inputData.Body = "code=" + authCode + "&client_id=" + clientID + "&code_verifier=" + codeVerifyer + "&auth_server_url=" + authServerUrl;
            SetHeader(ref inputData);
            HttpRequest httpRequest = new HttpRequest();
            return await httpRequest.RequestData(inputData, RequestMethodType.POST, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Same request shape as GetSAccessTokenAsync, but it sends the refresh token instead of an
        /// auth code and verifier.
        /// </summary>
        private async Task<string> GetSAccessTokenAsyncByRefreshToken(string refreshToken, string authServerUrl, string clientID, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            RequestDataPackage inputData = new RequestDataPackage();
            inputData.API = "/auth/openapi/v1/oauth2/refreshtoken";
            inputData.Body = "refresh_token=" + refreshToken + "&client_id=" + clientID + "&auth_server_url=" + authServerUrl;
            SetHeader(ref inputData);
            HttpRequest httpRequest = new HttpRequest();
            return await httpRequest.RequestData(inputData, RequestMethodType.POST, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Header values come from the application id, its package version, the system build date
        /// and the model config. The first two can be null when no Application is current.
        /// SortedDictionary makes the logged order alphabetical by key.
        /// </summary>
        private void SetHeader(ref RequestDataPackage inputData)
        {
            string modelName;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ModelId, out modelName);
            inputData.Header = new SortedDictionary<string, string>()
            {
                { "Package-Name",Tizen.Applications.Application.Current?.ApplicationInfo.ApplicationId },
                { "Package-Version", PackageManager.GetPackage(Tizen.Applications.Application.Current?.ApplicationInfo.ApplicationId)?.Version },
                { "Client-OS-Version", Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.SYSTEM_SW_BUILD_DATE) },
                { "Client-Model", modelName },
                { "Content-Type",    "application/x-www-form-urlencoded" }
            };

            foreach (KeyValuePair<string, string> pair in inputData.Header)
            {
                FSLogger.Debug("%s1 : %s2", pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Clears memory before deleting the file; a failure is only logged, and tokenInfo may
        /// already be empty by then.
        /// </summary>
        private void RemoveSAccessToken()
        {
            FSLogger.Debug("RemoveSAccessToken");
            try
            {
                tokenInfo.Clear();
                File.Delete(TokenPath);
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to remove token info : %s1", e.Message);
            }
        }

        /// <summary>
        /// A missing file leaves tokenInfo as it was, a JSON parse failure deletes the bad file,
        /// and other errors clear memory. Content that deserializes to null changes nothing.
        /// </summary>
        private void LoadSAccessToken()
        {
            try
            {
                FSLogger.Debug("LoadSAccessToken");
                Dictionary<string, TokenInfo> token = new Dictionary<string, TokenInfo>();
                using (FileStream fs = File.Open(TokenPath, FileMode.Open))
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        token = JsonConvert.DeserializeObject<Dictionary<string, TokenInfo>>(sr.ReadToEnd());
                        if(token != null)
                        {
                            lock (tokenInfo)
                            {
                                tokenInfo = token;
                            }
                        }
                    }
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Error("FileNotFoundException: %s1", e.Message);
            }
            catch (JsonException e)
            {
                FSLogger.Error("JsonException: %s1", e.Message);
                File.Delete(TokenPath);
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to load token info : %s1", e.Message);
                tokenInfo.Clear();
            }
        }

        /// <summary>
        /// Rewrites the whole file from tokenInfo, since FileMode.Create truncates it. If writing
        /// fails the file is deleted, so a later load finds no file rather than a partly written
        /// one.
        /// </summary>
        private void SaveSAccessToken()
        {
            try
            {
                FSLogger.Debug("SaveSAccessToken");
                var json = JsonConvert.SerializeObject(tokenInfo);
                using (FileStream fs = File.Open(TokenPath, FileMode.Create))
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(json);
                    }
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to save sac : %s1", e.Message);
                File.Delete(TokenPath);
            }
        }
    }
}
