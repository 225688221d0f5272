/*
 * Extension methods that prepare HttpWebRequests for this library's server calls and read their
 * replies. Callers first set the method and body with SetBody, SetFile or SetDelete.
 * ApplyCLSettings then adds the timeout, decompression and common headers, whose content headers
 * depend on that method, and ApplySAccessHeaders can add access-token headers.
 * GetResponseStringAsync sends the request and turns error replies into
 * UnSupportedCountryException, TokenInvalidException or ErrorCodeException by the server's error
 * code, which CLHttpRequest uses to choose how to retry.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Network.Curl;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.Sso;

namespace Com.Quavilor.TV.CLServerConnection.Internal
{
    static class HttpRequestExtension
    {
        public static async Task<String> GetResponseStringAsync(this HttpWebRequest req)
        {
            string result;
            try
            {
                using (WebResponse wrx = await req.GetResponseAsync().ConfigureAwait(false))
                {
                    using (Stream x = wrx.GetResponseStream())
                    {
                        using (StreamReader srx = new StreamReader(x))
                        {
                            result = srx.ReadToEnd().ToString();
                        }
                    }
                }
            }
            catch (WebException exc)
            {
                Log.Error(Define.LOG_TAG, "status : " + exc.Status.ToString());
                // A failure with no response, such as a timeout, connection error or abort, skips
                // the parsing and is rethrown as the original WebException.
                if ( exc.Response != null )
                {
                    Log.Error(Define.LOG_TAG, "code : " + ((HttpWebResponse)exc.Response).StatusCode.ToString());
                    WebResponse resp = exc.Response;
                    Stream x = resp.GetResponseStream();
                    StreamReader srx = new StreamReader(x);
                    string res = srx.ReadToEnd().ToString();
                    Log.Error(Define.LOG_TAG, "ERROR : " + res);

                    // 1784011 : true token invalid(expired..)
                    // 1784015 : secret token invalid
                    // 1785001 : has no valid HTTP Authorization header - token is invalid

                    try {
                    JObject jo = JObject.Parse(res);

                    // The code is read from rsp.err.code. For example
                    // {"rsp":{"err":{"code":"1784011"}}} gives TokenInvalidException. A missing
                    // path leaves the code null, which falls to the default case and gives
                    // ErrorCodeException.
                    string code = jo?["rsp"]?["err"]?["code"]?.ToString();

                    switch (code)
                    {
                        case "1674006":
                        case "1674513":
                            throw new UnSupportedCountryException(res);
                        // 1674011 : w-token invalid
                        case "1674011":
                        case "1675001":
                        case "1785001":
                        case "1784011":
                        case "1784014":
                        case "1784015":
                            throw new TokenInvalidException(res);
                        default:
                            throw new ErrorCodeException(res);
                    }
                    } catch (Exception e) when (e is UnSupportedCountryException || e is TokenInvalidException || e is ErrorCodeException) {
                        throw;
                    } catch (Exception e) {
                        Log.Info(Define.LOG_TAG, "failed to parse" + e.ToString());
                    }
                    res = null;
                }

                throw;
            }

            Log.Info(Define.LOG_TAG, "result length : " + result.Length);
            return result;
        }

        public static void ApplyCLSettings(this HttpWebRequest req)
        {
            // The decompression methods match the Accept-Encoding header sent below, so compressed
            // replies are read back as plain text.
            req.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            // Callers that need longer, such as the image upload, set Timeout again after this
            // call.
            req.Timeout = Define.COMMON_TIMEOUT;
            req.ApplyCommonHeaders();
        }

        static public void ApplyCommonHeaders(this HttpWebRequest req)
        {
            req.Headers["Host"] = req.Host;
            req.Headers["Accept"] = "application/json";
            req.Headers["Cache-Control"] = "no-cache";
            req.Headers["Accept-Encoding"] = "gzip,deflate";
            // POST and PUT get their content type and length from SetBody or SetFile, so those
            // must run before this. Other methods get JSON with a zero length.
            if (req.Method != "POST" && req.Method != "PUT")
            {
                req.Headers["Content-Type"] = "application/json";
                req.Headers["Content-Length"] = "0";
            }
            req.Headers["LocalTime"] = TimeUtil.GetLocalTime();

            StringBuilder key, value;

            // Each CurlManager call fills one header name and value, which are copied in as a
            // single header.
            CurlManager.GetATokenValue(out key, out value);
            req.Headers[key.ToString()] =  value.ToString();

            CurlManager.GetDUIDValue(out key, out value);
            req.Headers[key.ToString()] = value.ToString();

            CurlManager.GetSmartTVClient(out key, out value);
            req.Headers[key.ToString()] = value.ToString();

            CurlManager.GetUserTokenValue(out key, out value);
            req.Headers[key.ToString()] = value.ToString();

            req.Headers["X-Vd-Caller"] = Application.Current.ApplicationInfo.ApplicationId;
        }

        static public void ApplySAccessHeaders(this HttpWebRequest req, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            // Without a login a plain Exception is thrown, which CLHttpRequest retries like any
            // other failure.
            if ( !SsoUtil.IsSSOLoggedIn() )
            {
                throw new Exception("not logged in");
            }
    
            using (new PerformanceTimer("ApplySAccessHeadersAsync"))
            {
                // Each pair from the token manager becomes a header and replaces any header of the
                // same name.
                foreach (var x in SATManager.Inst.GetSAccessToken(ct))
                {
                    req.Headers[x.Key] = x.Value;
                }

            }
        }

        static public void SetBody(this HttpWebRequest req, String body)
        {
            Tizen.Log.Info(Define.LOG_TAG, "body length : " + body.Length);

            var sendData = Encoding.UTF8.GetBytes(body);
            req.Method = "POST";
            req.ContentType = "application/json";
            // ContentLength counts UTF-8 bytes, not characters. For example "é" is one character
            // but two bytes.
            req.ContentLength = sendData.Length;

            // The body is written here, so the method and content headers must be final before
            // this call.
            using (Stream stream = req.GetRequestStream())
            {
                stream.Write(sendData, 0, sendData.Length);
            }
        }

        static public void SetFile(this HttpWebRequest req, String filePath)
        {
            Tizen.Log.Error(Define.LOG_TAG, "set file ");
            req.Method = "PUT";
            // The content type is JPEG whatever the file holds, and the length comes from the file
            // size.
            req.ContentType = "image/jpeg";
            using (Stream fs = File.OpenRead(filePath))
            {
                req.ContentLength = fs.Length;
                Tizen.Log.Error(Define.LOG_TAG, "length : " + req.ContentLength);
                using ( Stream req_stream = req.GetRequestStream() )
                    fs.CopyTo(req_stream);
            }
        }

        static public void SetDelete(this HttpWebRequest req)
        {
            Tizen.Log.Error(Define.LOG_TAG, "set delete ");
            req.Method = "DELETE";
        }

    }
}
