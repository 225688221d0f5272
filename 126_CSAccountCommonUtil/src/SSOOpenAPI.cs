/*
 * Sends GET, PUT and POST requests to the account server through one shared HttpClient, either
 * with a callback (Get, Put, Post) or as an awaited string (GetSync, PutSync, PostSync). Both
 * styles go through ExecuteRetry, which waits while the network is down or no access token is set
 * and retries failed sends after a TIMESLEEP pause. ExecuteRetry then calls the inner
 * ExecuteRequest, which builds the address with CreateURL and the message with CreateHttpRequest.
 * Responses become the body text or a Common_Data network error or cancel marker.
 * CancelHttpRequest stops a pending request through cancelSourceList, which it shares with
 * ExecuteRetry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using System.Text;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using Tizen.TV.Network.Curl;

namespace CSAccount.Common_Util 
{
    public class SSOOpenAPI
    {
        public static readonly string APPSERVER_URL_OPERATING = "https://api-v2.accounts.example";
        public static readonly string APPSERVER_URL_DEVELOPMENT = "https://api.accounts.example";

        /// <summary>
        /// Number of attempts when the caller asks for retries; ExecuteRetry allows only 2 attempts
        /// otherwise.
        /// </summary>
        private static readonly int RETRY = 6;
        /// <summary>
        /// Pause after each failed or skipped attempt, so six attempts can wait close to a minute
        /// in total before giving up.
        /// </summary>
        private static readonly int TIMESLEEP = 10000; // miliseconds
        private static readonly int TIMEOUT = 30; // Seconds

        /// <summary>
        /// One client is shared by all requests; it decompresses gzip and deflate bodies itself,
        /// matching the accept-encoding header sent with every request.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient(new HttpClientHandler()
        {
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
        })
        {
            Timeout = TimeSpan.FromSeconds(TIMEOUT)
        };

        // Key is token, value is cancellation token
        private static ConcurrentDictionary<string, CancellationTokenSource> cancelSourceList = new ConcurrentDictionary<string, CancellationTokenSource>();

        // For local test
        public static string LocalServer = string.Empty;

        /// <summary>
        /// Receives the caller's cbName, the response body or a marker string, and the HTTP status,
        /// which is -1 when no body was read.
        /// </summary>
        public delegate void ServerCallBack(string cbName, string result, int returnCode = 0);

        static SSOOpenAPI()
        {
            // Stops the client from sending an Expect: 100-continue header, so PUT and POST bodies
            // go out with the headers instead of waiting for an interim reply.
            httpClient.DefaultRequestHeaders.ExpectContinue = false;
        }

        /// <summary>
        /// Builds the headers sent with every request; CreateHttpRequest adds these first, and
        /// caller headers may replace them.
        /// </summary>
        private static Dictionary<string, string> GetRequestCommonHeader()
        {
            var dic = new Dictionary<string, string>(){
                {"Accept", "application/json"},
                {"Cache-Control", "no-cache"},
                {"accept-encoding", "deflate,gzip"},
                {"X-Vd-Caller", Common_Data.CSACCOUNTAPPNAME},
            };

            // When the platform reports both values, the first becomes a header name and the
            // second, with "+ontv/1.0" appended, its value; otherwise a fixed SmartTVClient header
            // is used.
            Tizen.TV.Network.Curl.CurlManager.GetSmartTVClient(out StringBuilder sysformversion , out StringBuilder devsoftversion);
            if (sysformversion != null && sysformversion.Length >0 && devsoftversion != null && devsoftversion.Length > 0)
            {
                devsoftversion.Append('+').Append("ontv/1.0");
                dic.Add(sysformversion.ToString(), devsoftversion.ToString());
            }
            else
            {
                dic.Add("SmartTVClient", "OTN-FW/+T-INFOLINK/T-INFOLINK2021-1004");
            }
            
            // Both token headers carry the current Atoken; a PreToken entry in the caller's
            // headers makes CreateHttpRequest add the PreAtoken instead.
            dic.Add("SToken", DeviceInfo.Atoken);
            dic.Add("AToken", DeviceInfo.Atoken);
  
            // The device ID is sent only when TermsAgreeStatus is exactly 1.
            if (DeviceInfo.TermsAgreeStatus == 1)
            {
                dic.Add("DUID", DeviceInfo.DUID);
            }
            dic.Add("LocalTime", DateTime.Now.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:sszzz"));
            return dic; 
        }

        /// <summary>
        /// Maps a relative path to a full URL. For "/user/info" the path becomes "/sso/user/info"
        /// and, without a platform address, the result is the operating server plus that path plus
        /// "?vdlangcode=" and the language. A path starting with "/apps" is kept as is. An empty
        /// path yields the bare operating server address.
        /// </summary>
        private static string CreateURL(string url)
        {
            string retUrl = APPSERVER_URL_OPERATING;
            if (!string.IsNullOrEmpty(url))
            {
                string prefix = "/sso";

                if (url.StartsWith("/apps"))
                {
                    prefix = "/apps";
                } else {
                    url = "/sso" + url;
                }

                Tizen.TV.Network.Curl.CurlManager.GetUri(url, "", out StringBuilder uri);
                SSOLogger.Info("uri :[" + uri?.ToString() + "]");
                
                if (uri != null && uri.Length > 0)
                {
                    // Replace removes every "/sso" or "/apps" in the platform address, not only
                    // the first one.
                    retUrl = uri.ToString().Replace(prefix, "");
                    SSOLogger.Info("retUrl from CurlManager : " + retUrl);
                } else
                {
                    retUrl = retUrl + url + "?vdlangcode=" + DeviceInfo.Lang;
                    SSOLogger.Info("retUrl : " + retUrl);  
                }
            }

            SSOLogger.Info("LocalTestServer : " + LocalServer);

            // A non-empty LocalServer overrides both results and gets the prefixed path with no
            // language query.
            return (string.IsNullOrEmpty(LocalServer) ? retUrl : LocalServer + url);
        }

        /// <summary>
        /// Common headers are added first, then each caller header replaces any common header with
        /// the same name.
        /// </summary>
        private static HttpRequestMessage CreateHttpRequest(HttpMethod method, Dictionary<string, string> header, string url)
        {
            SSOLogger.Info("CreateHttpRequest url: [" + url + "] method :[" + method + "]");

            HttpRequestMessage request = new HttpRequestMessage(method, url);
            foreach (var item in GetRequestCommonHeader())
            {
                if (!string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty(item.Value))
                {
                    // Values longer than 10 characters under names that contain "Token" are left
                    // out of the log; all other headers are logged in full.
                    if (item.Key.Contains("Token") && item.Value.Length > 10)
                    {
                        SSOLogger.Info(item.Key + " : key & value are valid");
                    }
                    else
                    {
                        SSOLogger.Info(item.Key + " : " + item.Value);
                    }
                }
                request.Headers.Add(item.Key, item.Value);
            }

            if (header != null)
            {
                // The PreToken entry is removed from the caller's own dictionary. TryAdd keeps an
                // AToken or SToken the caller already supplied, so the PreAtoken only fills names
                // that are missing.
                if (header.ContainsKey("PreToken"))
                {
                    SSOLogger.Info("API Request with preAtoken, so add new preAtoken manually");
                    header.Remove("PreToken");

                    SSOLogger.Info(string.Format("getPreAtoken is empty : {0}", string.IsNullOrEmpty(DeviceInfo.PreAtoken)));
                    header.TryAdd("AToken", DeviceInfo.PreAtoken);
                    header.TryAdd("SToken", DeviceInfo.PreAtoken);
                }

                foreach (var item in header)
                {
                    if (item.Key != null && item.Value != null)
                    {
                        if (item.Key.Contains("Token") && item.Value.Length > 10)
                        {
                            SSOLogger.Info("[new] " + item.Key + " : key & value are valid");
                        }
                        else
                        {
                            SSOLogger.Info("[new] " + item.Key + " : " + item.Value);
                        }

                        // The header is removed first because Headers.Add appends a value to an
                        // existing name rather than replacing it.
                        if (request.Headers.Contains(item.Key))
                        {
                            SSOLogger.Info(item.Key + " is set, update");
                            request.Headers.Remove(item.Key);
                        }
                    }

                    request.Headers.Add(item.Key, item.Value);
                }

            }

            return request;
        }

        public static void Put(Dictionary<string, string> header, string url, string body, ServerCallBack callback, string cbName, bool needRetry = true)
        {
            ExecuteRequest(HttpMethod.Put, header, url, body, callback, cbName, needRetry);
            return;
        }

        public static void Post(Dictionary<string, string> header, string url, string body, ServerCallBack callback, string cbName = "", bool needRetry = true)
        {
            ExecuteRequest(HttpMethod.Post, header, url, body, callback, cbName, needRetry);
            return;
        }


        public static void Get(Dictionary<string, string> header, string url, ServerCallBack callback, string cbName = "", bool needRetry = true)
        {
            ExecuteRequest(HttpMethod.Get, header, url, null, callback, cbName, needRetry);
            return;
        }

        public static async Task<string> PutSync(Dictionary<string, string> header, string url, string body, bool needRetry = true, string cancelToken = "")
        {
            return await ExecuteRequestSync(HttpMethod.Put, header, url, body, needRetry, cancelToken);
        }

        public static async Task<string> PostSync(Dictionary<string, string> header, string url, string body, bool needRetry = true, string cancelToken = "")
        {
            return await ExecuteRequestSync(HttpMethod.Post, header, url, body, needRetry, cancelToken);
        }

        public static async Task<string> GetSync(Dictionary<string, string> header, string url, bool needRetry = true, string cancelToken = "")
        {
            return await ExecuteRequestSync(HttpMethod.Get, header, url, null, needRetry, cancelToken);
        }

        /// <summary>
        /// TryRemove takes the entry out, so a second cancel with the same key does nothing, and an
        /// unknown key is ignored.
        /// </summary>
        public static void CancelHttpRequest(string cancelToken)
        {
            SSOLogger.Start();

            CancellationTokenSource token;
            try
            {
                if (cancelSourceList.TryRemove(cancelToken, out token) && token != null)
                {
                    SSOLogger.Info("cancel http request : " + cancelToken);
                    token.Cancel();
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the response body even for a non-OK status; no response or an empty body gives
        /// the network error marker.
        /// </summary>
        private static async Task<string> ExecuteRequestSync(HttpMethod method, Dictionary<string, string> header, string url, string body, bool needRetry = true, string cancelToken = "")
        {
            SSOLogger.Start();

            String retString = Common_Data.HTTPREQUEST_NETWORKERROR;
            HttpResponseMessage response = await ExecuteRetry(method, header, url, body, needRetry, cancelToken);

            if (response != null)
            {
                string data = await response.Content.ReadAsStringAsync();
                HttpStatusCode returncode = response.StatusCode;

                // Ambiguous (300) with the cancel reason is the response that ExecuteRetry creates
                // locally when a request is cancelled.
                if (returncode == HttpStatusCode.Ambiguous && response.ReasonPhrase == Common_Data.HTTPREQUEST_CANCEL)
                {
                    SSOLogger.Info(string.Format("Http cancel {0} {1}", returncode, response.ReasonPhrase));
                    return Common_Data.HTTPREQUEST_CANCEL;
                }

                SSOLogger.Info(string.Format("return : [{0} : {1}]", (int)returncode, returncode));

                // A successful body is logged Base64-encoded, while an error body is logged as
                // plain text.
                if (returncode != HttpStatusCode.OK)
                {
                    SSOLogger.Info("data : [" + data + "]");
                } else {
                    SSOLogger.Info("data : [" + SSOStringEncryptor.Base64Encode(data) + "]");
                }

                if (!string.IsNullOrEmpty(data))
                {
                    retString = data;
                }
            }

            return retString;
        }
        /// <summary>
        /// Runs without being awaited; the caller learns the result only through the callback,
        /// which runs after all attempts finish.
        /// </summary>
        private static async void ExecuteRequest(HttpMethod method, Dictionary<string, string> header, string url, string body, ServerCallBack callback, string cbName, bool needRetry = true)
        {
            SSOLogger.Start();

            HttpResponseMessage response = await ExecuteRetry(method, header, url, body, needRetry, "");

            string retString = Common_Data.HTTPREQUEST_NETWORKERROR;
            int retCode = -1;

            if (response != null)
            {
                string data = await response.Content.ReadAsStringAsync();

                HttpStatusCode returncode = response.StatusCode;
                // The cancel marker survives only if the body read below is empty; otherwise the
                // body and status replace it.
                if (returncode == HttpStatusCode.Ambiguous && response.ReasonPhrase == Common_Data.HTTPREQUEST_CANCEL)
                {
                    SSOLogger.Info(string.Format("Http cancel {0} {1}", returncode, response.ReasonPhrase));
                    retString = Common_Data.HTTPREQUEST_CANCEL;
                }

                SSOLogger.Info(string.Format("return : [{0} : {1}]", (int)returncode, returncode));

                if (returncode != HttpStatusCode.OK)
                {
                    SSOLogger.Info("data : [" + data + "]");
                }
                else
                {
                    SSOLogger.Info("data : [" + SSOStringEncryptor.Base64Encode(data) + "]");
                }

                // The status code is reported only together with a non-empty body, so an empty
                // reply keeps retCode at -1.
                if (!string.IsNullOrEmpty(data))
                {
                    retString = data;
                    retCode = (int)returncode;
                }
            }

            callback(cbName, retString, retCode);

            return;
        }

        /// <summary>
        /// Attempts the request up to retryTime times and returns the first response of any status,
        /// a local cancel response, or null when every attempt failed.
        /// </summary>
        private static async Task<HttpResponseMessage> ExecuteRetry(HttpMethod method, Dictionary<string, string> header, string url, string body, bool needRetry, string cancelToken)
        {
            SSOLogger.Start();

            int retryTime = 2;
            if (needRetry)
            {
                retryTime = RETRY;
            }

            HttpResponseMessage response = null;

            CancellationTokenSource curCanceltokenSrc = new CancellationTokenSource();
            // Sends use the linked token, so cancelling curCanceltokenSrc also aborts a send
            // already in flight.
            CancellationTokenSource curCanceltokenSrcWrapper = CancellationTokenSource.CreateLinkedTokenSource(curCanceltokenSrc.Token);
            // The source is stored under the caller's key so CancelHttpRequest can find it. A later
            // request with the same key, including the default empty key, replaces the earlier
            // entry.
            cancelSourceList[cancelToken] = curCanceltokenSrc;

            CancellationToken curToken = curCanceltokenSrc.Token;
            // On cancel, retryTime is set to 0 so the loop ends at its next check, and the cancel
            // response is stored as the result. An exception caught below can still replace it
            // with the same marker.
            curToken.Register(() =>
            {
                SSOLogger.Info(cancelToken + " is cancelled");
                retryTime = 0;
                response = new HttpResponseMessage(HttpStatusCode.Ambiguous) { ReasonPhrase = Common_Data.HTTPREQUEST_CANCEL };
            });

            for (int retryCnt = 0; retryCnt < retryTime; retryCnt++)
            {
                try
                {
                    // A disconnected network uses up an attempt. The delay throws if a cancel
                    // arrives, and the catch below then ends the loop with the cancel response.
                    if (NetworkSetting.Instance.IsNetWorkDisconnect())
                    {
                        SSOLogger.Err(string.Format("Network is disconnected, Retry time : {0}", retryCnt + 1));
                        await Task.Delay(TIMESLEEP, curCanceltokenSrc.Token);
                        continue;
                    }

                    // An empty Atoken also uses up an attempt after the pause, unless a PreAtoken
                    // is in use and not empty.
                    if (string.IsNullOrEmpty(DeviceInfo.Atoken) == true)
                    {
                        if (DeviceInfo.UsingPreAtoken && !string.IsNullOrEmpty(DeviceInfo.PreAtoken))
                        {
                            SSOLogger.Info("Atoken is empty, but current use PreAtoken, then continue call");
                        }
                        else
                        {
                            SSOLogger.Err(string.Format("Atoken is empty, Retry time : {0}", retryCnt + 1));
                            await Task.Delay(TIMESLEEP, curCanceltokenSrc.Token);
                            continue;
                        }
                    }

                    // Any returned response ends the loop, including error statuses; only
                    // exceptions lead to another attempt.
                    response = await ExecuteRequest(method, header, url, body, curCanceltokenSrcWrapper.Token);
                    break;
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message ?? "");
                    SSOLogger.Err(e.StackTrace ?? "");

                    // HttpClient also throws TaskCanceledException when the 30 second Timeout
                    // expires, so only a cancel of this request's source is reported as a cancel.
                    // Timeouts and other exceptions fall through to the delay and the next attempt.
                    if (e is TaskCanceledException && curCanceltokenSrc.IsCancellationRequested)
                    {
                        SSOLogger.Info("Http request is cancelled, donot retry");
                        response = new HttpResponseMessage(HttpStatusCode.Ambiguous) { ReasonPhrase = Common_Data.HTTPREQUEST_CANCEL };
                        break;
                    }
                }

                // The pause runs after each failed send. When it throws because of a cancel, the
                // catch only logs it, and retryTime is already 0.
                try
                {
                    await Task.Delay(TIMESLEEP, curCanceltokenSrc.Token);
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message ?? "");
                }
            }

            return response;
        }

        /// <summary>
        /// Performs one send. The request is disposed when the method returns, and exceptions are
        /// logged and rethrown so ExecuteRetry can decide whether to try again.
        /// </summary>
        private static async Task<HttpResponseMessage> ExecuteRequest(HttpMethod method, Dictionary<string, string> header, string url, string body, CancellationToken cancelToken)
        {
            SSOLogger.Start();

            HttpResponseMessage response = null;

            try
            {
                string serverUrl = CreateURL(url);
                using HttpRequestMessage request = CreateHttpRequest(method, header, serverUrl);

                SSOLogger.Info(string.Format("HTTP Start: {0} ===> {1}", url, cancelToken));

                if (!string.IsNullOrEmpty(body))
                {
                    // A body is attached only to POST and PUT, as UTF-8 StringContent; GET and
                    // empty bodies send no content.
                    if (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put)
                    {
                        SSOLogger.Info(string.Format("HTTP: Method {0} : ", request.Method) + SSOStringEncryptor.Base64Encode(body));
                        request.Content = new StringContent(body, Encoding.UTF8);
                    }
                }

                // ResponseContentRead buffers the whole body before returning, so callers can
                // still read it after the request is disposed.
                response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancelToken);
            }
            catch (Exception e)
            {
                SSOLogger.Err(string.Format("HTTP Exception: {0}", e));
                throw (e);
            }

            return response;
        }
    }
}
