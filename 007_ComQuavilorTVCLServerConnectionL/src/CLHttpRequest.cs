/*
 * Builds a request URL once from an API path and query parameters, then sends it with retries and
 * returns the response body. The constructor calls GenerateURL, which first adds
 * platform-dependent vdvandorcode and targetgrouptag entries to the parameter dictionary and then
 * joins everything into a query string for CurlManager.GetUri. Callers may then add headers, a
 * body, the DELETE flag and a cancellation token before calling GetResponseStringAsync. Each
 * attempt builds a fresh HttpWebRequest and applies the caller's settings, the shared headers and,
 * optionally, access-token headers; up to three attempts are made, and typed server errors decide
 * whether to retry.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.Sso;
using Tizen;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;
using System.Net.NetworkInformation;
using System.IO;
using Com.Quavilor.TV.CLServerConnectionLCC.Internal;

namespace Com.Quavilor.TV.CLServerConnectionLCC
{
    public class CLHttpRequest
    {
        private string api;
        /// <summary>
        /// The caller's dictionary, kept by reference; GenerateURL adds vdvandorcode and
        /// targetgrouptag entries to it.
        /// </summary>
        private Dictionary<string, string> param = null;
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        private string body = null;
        private bool delete = false;
        private string url = null;
        private bool needAccessToken = false;
        /// <summary>
        /// Left at its default when SetCancellationToken is not called, and a default token is
        /// never canceled.
        /// </summary>
        private CancellationToken ct;
        private readonly string VCONF_TARGET_GROUP_TAG = "db/comss/targetgrouptag";

        public CLHttpRequest(string api, Dictionary<string, string> param, bool needAccessToken = false)
        {
            this.api = api;
            this.param = param;
            this.needAccessToken = needAccessToken;
            // The URL is fixed here, so parameters changed after construction do not reach the
            // request.
            this.url = GenerateURL();
        }

        public void SetCancellationToken(CancellationToken ct)
        {
            this.ct = ct;
        }

        public void AddHeader(string key, string value)
        {
            Log.Info(Define.LOG_TAG, "add header [" + key + ":" + value + "]");
            // Dictionary.Add throws ArgumentException when the same key is added twice.
            headers.Add(key, value);
        }

        public void SetBody(string body)
        {
            this.body = body;
        }

        public void SetDelete()
        {
            Log.Info(Define.LOG_TAG, "set delete : " + delete);
            this.delete = true;
        }

        public async Task<string> GetResponseStringAsync()
        {
            Log.Error(Define.LOG_TAG, "start!");
            // The loop has no exit condition; it ends by returning a result or by rethrowing. i
            // counts attempts: failures at i = 0 and i = 1 wait one second and retry, and a
            // failure at i = 2 is rethrown, so three attempts are made in all.
            for (int i = 0; ; ++i)
            {
                try
                {
                    using (var pf = new PerformanceTimer("GetResponseStringAsync " + api + " try : " + i))
                    {
                        ct.ThrowIfCancellationRequested();

                        // A new request is built on every attempt, because an HttpWebRequest that
                        // has written its body and fetched a response cannot be sent again.
                        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                        // Canceling the token aborts this attempt's request, which makes the
                        // pending response call fail.
                        ct.Register(new Action(() => req.Abort()));
                        foreach (var h in headers)
                        {
                            // Caller headers go in before ApplyCLSettings, so a common header of
                            // the same name replaces them.
                            req.Headers[h.Key] = h.Value;
                        }
                        // An empty body is treated like no body, leaving the method at the default
                        // GET unless SetDelete was called.
                        if (body != null && body != "")
                        {
                            req.SetBody(body);
                        }
                        if (delete)
                        {
                            req.SetDelete();
                        }

                        ct.ThrowIfCancellationRequested();
                        req.ApplyCLSettings();

                        // Token headers are added last, so they override any earlier headers of
                        // the same name.
                        if (needAccessToken)
                        {
                            ct.ThrowIfCancellationRequested();
                            req.ApplySAccessHeaders(ct);
                        }

                        Log.Info(Define.LOG_TAG, "url : " + url);
                        foreach (var key in req.Headers.AllKeys)
                        {
                            Log.Info(Define.LOG_TAG, "header " + key);
                        }

                        ct.ThrowIfCancellationRequested();
                        var result = await req.GetResponseStringAsync().ConfigureAwait(false);
                        Log.Info(Define.LOG_TAG, "result : " + result);
                        return result;
                    }
                }
                catch (OperationCanceledException oce)
                {
                    Log.Error(Define.LOG_TAG, "CANCELLED! : " + oce.Message.ToString());
                    // Cancellation is never retried.
                    throw;
                }
                catch (UnSupportedCountryException e)
                {
                    Log.Error(Define.LOG_TAG, "UnsupportedCountry : " + e.Message.ToString());
                    // An unsupported country will not change on retry, so it is rethrown at once.
                    throw;
                }
                catch (TokenInvalidException e)
                {
                    Log.Error(Define.LOG_TAG, e.Message.ToString());
                    // Drops the cached access token so that the next attempt's ApplySAccessHeaders
                    // obtains a new one.
                    SATManager.Inst.ResetSAccessToken();
                    if (i < 2)
                    {
                        // The delay ignores ct, so a cancellation during the wait is noticed at
                        // the next attempt's first check.
                        await Task.Delay(1000).ConfigureAwait(false);
                    }
                    else
                    {
                        Log.Error(Define.LOG_TAG, "retry count > 2");
                        throw;
                    }
                }
                catch (Exception e)
                {
                    // Every other failure is retried the same way, including ErrorCodeException, a
                    // plain WebException and the not-logged-in exception from ApplySAccessHeaders.
                    Log.Error(Define.LOG_TAG, e.ToString());
                    if (i < 2)
                    {
                        await Task.Delay(1000).ConfigureAwait(false);
                    }
                    else
                    {
                        Log.Error(Define.LOG_TAG, "retry count > 2");
                        throw;
                    }
                }
                // Logged after the delay and before the next attempt; i + 1 is the number of
                // attempts that have already failed.
                Log.Error(Define.LOG_TAG, "retry! " + (i + 1) + "/3");
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null or empty api, and the constructor passes it on
        /// to the caller. Example: param {a:1, b:2} builds "?a=1&amp;b=2&amp;", and dropping the
        /// last character leaves "?a=1&amp;b=2". Values are appended exactly as given.
        /// </summary>
        private string GenerateURL()
        {
            if (api == null || api == "")
            {
                throw new ArgumentNullException("api");
            }

            SetVdVandorCode();
            SetTargetGroupTag();

            string url = String.Empty;
            string option = "?";

            if (param != null)
            {
                foreach (KeyValuePair<string, string> item in param)
                {
                    option += item.Key + "=" + item.Value + "&";
                }
                // Removes the trailing ampersand. An empty dictionary leaves only "?", so the
                // result here is an empty string, whereas a null dictionary gives "?".
                url = option.Substring(0, option.Length - 1);
            }
            else
            {
                url = "?";
            }

            StringBuilder uri_buf;
            // The buffer filled by GetUri, which combines api with the query, becomes the final
            // URL.
            CurlManager.GetUri(api, url, out uri_buf);
            return uri_buf.ToString();
        }

        /// <summary>
        /// Adds the device manufacturer as vdvandorcode unless it equals the hard-coded vendor
        /// name. Platform versions below 6, including 0.0 when the version can't be read, use
        /// PLATFORM_VENDOR; later versions use the custom feature key. Any failure, such as a null
        /// param or a key that already exists, is only logged.
        /// </summary>
        private void SetVdVandorCode()
        {
            try
            {
                string vendor;
                if (GetTizenVersion() < 6)
                {
                    vendor = Config.system_info.GetString(Config.SystemInfoKeye.PLATFORM_VENDOR);
                }
                else
                {
                    vendor = Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
                }

                if (String.Equals(vendor, "Quavilor"))
                {
                    Log.Info(Define.LOG_TAG, "Don't need to add vdvandorcode");
                    return;
                }
                Log.Info(Define.LOG_TAG, "manufacturer : " + vendor);
                param.Add("vdvandorcode", vendor);
            }
            catch (Exception E)
            {
                Log.Error(Define.LOG_TAG, E.ToString());
            }
        }

        /// <summary>
        /// Reads a ';'-separated list of name:value entries and adds, as targetgrouptag, the value
        /// of the first entry containing "ciel". Example: "x:1;ciel:abc" yields "abc". A missing
        /// setting or a missing matching entry adds nothing, and an entry with no ':' throws inside
        /// and is only logged.
        /// </summary>
        private void SetTargetGroupTag()
        {
            try
            {
                string tag_all = Vconf.GetString(VCONF_TARGET_GROUP_TAG);
                if (String.IsNullOrEmpty(tag_all))
                {
                    Log.Error(Define.LOG_TAG, VCONF_TARGET_GROUP_TAG + " is null or empty");
                    return;
                }
                Log.Info(Define.LOG_TAG, VCONF_TARGET_GROUP_TAG + " : " + tag_all);

                string target_group = "ciel";
                string tag = String.Empty;

                string[] tag_arr = tag_all.Split(';');
                foreach (string it in tag_arr)
                {
                    if (it.Contains(target_group))
                    {
                        tag = it.Split(':')[1];
                        break;
                    }
                }
                if (String.IsNullOrEmpty(tag))
                {
                    Log.Error(Define.LOG_TAG, "Can't find " + target_group + " tag");
                    return;
                }
                Log.Info(Define.LOG_TAG, "targetgrouptag : " + tag);
                param.Add("targetgrouptag", tag);
            }
            catch (Exception exception)
            {
                Log.Error(Define.LOG_TAG, exception.ToString());
            }
        }

        /// <summary>
        /// Parses the platform version with the invariant culture, so '.' is the decimal point
        /// under any locale; any failure returns 0.0.
        /// </summary>
        private double GetTizenVersion()
        {
            double version = 0.0;
            try
            {
                version = Convert.ToDouble(Config.system_info.GetString(Config.SystemInfoKeye.PLATFORM_VERSION), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Log.Error(Define.LOG_TAG, "tizen version error : " + e.ToString());
            }
            return version;
        }


    }
}
