/*
 * Builds one call to the server API and sends it with retries. The constructor turns the api path
 * and parameters into the final URL straight away and adds vendor and target-group entries to the
 * caller's dictionary. Headers, body, the delete flag and the cancellation token are only stored,
 * and are read later when GetResponseStringAsync runs. Each attempt builds a fresh HttpWebRequest
 * and applies the body or DELETE, the common headers and, if asked, access-token headers, then
 * reads the reply as a string. A token error resets the cached token and retries at once, any
 * other error retries after one second, and cancellation ends the loop.
 */
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Com.Quavilor.TV.CLServerConnection.Internal;
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.TV.Service.Sso;
using Tizen.TV.Network.Curl;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using System.Threading;
using Tizen.Applications;

namespace Com.Quavilor.TV.CLServerConnection
{
    public class CLHttpRequest
    {
        string api;
        Dictionary<string, string> param;
        /// <summary>
        /// Filled by AddHeader with Add, so adding the same key twice throws ArgumentException.
        /// </summary>
        Dictionary<string, string> headers = new Dictionary<string, string>();
        string body;
        readonly string VCONF_TARGET_GROUP_TAG = "db/comss/targetgrouptag";
        string url;

        bool needAccessToken;
        /// <summary>
        /// A default CancellationToken never cancels, so unless SetCancellationToken is called
        /// every cancellation check below does nothing.
        /// </summary>
        CancellationToken ct;
        bool delete = false;
        /// <summary>
        /// The URL is fixed here, so later changes to the parameter dictionary are not sent. An
        /// empty or null api throws ArgumentNullException from GenerateURL.
        /// </summary>
        public CLHttpRequest(string api, Dictionary<string, string> param, bool needAccessToken = false)
        {
            this.api = api;
            this.param = param;
            this.needAccessToken = needAccessToken;
            url = this.GenerateURL();
        }

        public void SetCancellationToken(CancellationToken ct)
        {
            this.ct = ct;
        }

        public void AddHeader(string key, string value)
        {
            Log.Info(Define.LOG_TAG, "add header [" + key + "]");
            this.headers.Add(key, value);
        }

        public void SetBody(string body)
        {
            this.body = body;
        }

        public void SetDelete()
        {
            Log.Info(Define.LOG_TAG, "set delete : " + this.delete);
            this.delete = true;
        }

        public async Task<string> GetResponseStringAsync()
        {
            Log.Error(Define.LOG_TAG, ("start!"));
            // Attempts run with retryCount 0, 1 and 2. A failure at 0 or 1 loops again, because
            // the finally block raises the count first, and a failure at 2 rethrows, giving three
            // tries at most.
            int retryCount = 0;
            while (true)
            {
                try
                {
                    using (new PerformanceTimer("GetResponseStringAsync " + this.api + " try : " + retryCount))
                    {
                        ct.ThrowIfCancellationRequested();
                        // A new request is built on every attempt because an HttpWebRequest cannot
                        // be sent a second time.
                        HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(this.url);

                        // Cancelling aborts the pending request, so the awaited response below
                        // fails instead of waiting for the timeout.
                        ct.Register(() =>
                       {
                           req.Abort();
                       });

                        // Caller headers go in first, so same-named headers set later by
                        // ApplyCLSettings or the access-token step replace them.
                        foreach (var head in this.headers)
                        {
                            req.Headers[head.Key] = head.Value;
                        }

                        // The body is written before ApplyCLSettings because SetBody sets POST,
                        // which stops the common headers from forcing Content-Length to 0.
                        if (this.body != null && this.body != "")
                        {
                            req.SetBody(this.body);
                        }

                        // If both a body and delete are set, the method ends as DELETE because
                        // this runs after SetBody.
                        if ( this.delete == true)
                        {
                            req.SetDelete();
                        }

                        ct.ThrowIfCancellationRequested();

                        req.ApplyCLSettings();

                        if ( this.needAccessToken )
                        {
                            ct.ThrowIfCancellationRequested();
                            req.ApplySAccessHeaders(ct);
                        }

                        Log.Info(Define.LOG_TAG, "url : " + this.url);
                        foreach (var x in req.Headers.AllKeys)
                        {
                            Log.Info(Define.LOG_TAG, "header " + x);
                        }
                        ct.ThrowIfCancellationRequested();
                        string result = await req.GetResponseStringAsync().ConfigureAwait(false);
                        Log.Info(Define.LOG_TAG, "result : " + result);

                        return result;
                    }                    
                }
                catch (OperationCanceledException ex)
                {
                    Log.Error(Define.LOG_TAG, "CANCELLED! : " + ex.Message.ToString());
                    throw;
                }
                catch (TokenInvalidException tokenException)
                {
                    Log.Error(Define.LOG_TAG, tokenException.Message.ToString());
                    SATManager.Inst.ResetSAccessToken();
                    if ( retryCount >= 2 )
                    {
                        Log.Error(Define.LOG_TAG, "retry count > 2");
                        throw;
                    }
                }
                catch ( Exception e )
                {
                    Log.Error(Define.LOG_TAG, e.ToString());
                    if ( retryCount >= 2 )
                    {
                        Log.Error(Define.LOG_TAG, "retry count > 2");
                        throw;
                    }
                    await Task.Delay(1000).ConfigureAwait(false);
                }
                finally
                {
                    // This also runs when an attempt returns, but the count is no longer used
                    // then.
                    ++retryCount;
                }

                Log.Error(Define.LOG_TAG, "retry! " + retryCount + "/"+Define.RETRY_COUNT);
            }
        }

        /// <summary>
        /// Example: param {a=1, b=2} gives query "?a=1&amp;b=2&amp;", which is trimmed to
        /// "?a=1&amp;b=2". An empty dictionary gives "?", trimmed to an empty string, while a null
        /// dictionary gives "?". Values are joined as they are given.
        /// </summary>
        string GenerateURL()
        {
            if ( this.api == null || this.api == "" )
            {
                throw new ArgumentNullException("api");
            }

            // These run first so that their added entries appear in the query built below. With a
            // null dictionary their Add throws, and the exception is caught and logged there.
            this.SetVdVandorCode();
            this.SetTargetGroupTag();            
            string p = string.Empty;
            string query = "?";
            StringBuilder url;

            // count must above 1.
            if (this.param != null)
            {
                foreach (var kv in this.param)
                {
                    query += kv.Key + "=" + kv.Value + "&";
                }

                // remove last char(&)
                p = query.Substring(0, query.Length - 1);
            }
            else
            {
                p = "?";
            }

            // CurlManager.GetUri receives the api path and the query and fills the builder whose
            // text becomes the request URL.
            CurlManager.GetUri(this.api, p, out url);

            return url.ToString();
        }

        /// <summary>
        /// Adds the device manufacturer as "vdvandorcode" unless it equals "Quavilor" exactly (the
        /// comparison is case-sensitive). Any failure, such as a duplicate key or a null
        /// dictionary, is only logged, and the URL is built without it.
        /// </summary>
        void SetVdVandorCode()
        {
            try
            {
                string manufacturer = system_info.GetString(SystemInfoKeye.Manufacturer);

                if (String.Equals(manufacturer, "Quavilor"))
                {
                    Log.Info(Define.LOG_TAG, "Don't need to add vdvandorcode");
                    return;
                }

                Log.Info(Define.LOG_TAG, "manufacturer : " + manufacturer);
                this.param.Add("vdvandorcode", manufacturer);
            }
            catch (Exception e)
            {
                Log.Error(Define.LOG_TAG, e.ToString());
            }
        }

        void SetTargetGroupTag()
        {
            try {
                // tag is monitortag or productversion
                string conditionTag = Vconf.GetString(VCONF_TARGET_GROUP_TAG);

                if (String.IsNullOrEmpty(conditionTag))
                {
                    Log.Error(Define.LOG_TAG, VCONF_TARGET_GROUP_TAG + " is null or empty");
                    return;
                }

                Log.Info(Define.LOG_TAG, VCONF_TARGET_GROUP_TAG + " : " + conditionTag);

                String tag = "ciel";
                String targetGroupTag = string.Empty;

                // Entries are separated by ';' and the first one containing "ciel" anywhere wins.
                // For example "a:1;ciel:xyz" yields "xyz" from the part after the first ':'.
                foreach (string condition in conditionTag.Split(new char[] { ';' }))
                {
                    if (condition.Contains(tag))
                    {
                        String[] t = condition.Split(new char[] { ':' });
                        // An entry with no ':' makes t[1] throw IndexOutOfRangeException. That
                        // exception is caught below and logged, and no tag is added.
                        targetGroupTag = t[1];
                        break;
                    }
                }
                
                if ( String.IsNullOrEmpty(targetGroupTag) )
                {
                    Log.Error(Define.LOG_TAG, "Can't find " + tag + " tag");
                    return;
                }

                Log.Info(Define.LOG_TAG, "targetgrouptag : " + targetGroupTag);
                this.param.Add("targetgrouptag", targetGroupTag);
                return;
            }
            catch ( Exception e )
            {
                Log.Error(Define.LOG_TAG, e.ToString());
            }

        }
    }
}
