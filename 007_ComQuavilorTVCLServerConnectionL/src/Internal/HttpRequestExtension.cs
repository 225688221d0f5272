/*
 * Extension methods that configure and send HttpWebRequest objects for CLHttpRequest and
 * CLBlueLineImageUpload. SetBody, SetFile or SetDelete fix the method and body first.
 * ApplyCLSettings then adds compression, the timeout and common headers, ApplySAccessHeaders
 * optionally adds token headers, and GetResponseStringAsync sends the request. Server error bodies
 * are turned into the typed exceptions that drive the retry choices in CLHttpRequest.
 */
using Tizen;
using Tizen.TV.Network.Curl;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using System.Text;
using Tizen.TV.Service.Sso;
using System.Security.Cryptography;

namespace Com.Quavilor.TV.CLServerConnectionLCC.Internal
{
    static class HttpRequestExtension
    {
        /// <summary>
        /// Returns the whole response body as text. A WebException that carries a response has its
        /// body read and its rsp.err.code value mapped to a typed exception; one without a
        /// response, such as a timeout, is rethrown unchanged.
        /// </summary>
        public static async Task<string> GetResponseStringAsync(this HttpWebRequest req)
        {
            try
            {
                using (var res = await req.GetResponseAsync().ConfigureAwait(false))
                using (var stream = res.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    var result = reader.ReadToEnd().ToString();
                    Log.Info(Define.LOG_TAG, "result length : " + result.Length);
                    return result;
                }
            }
            catch (WebException webEx)
            {
                Log.Error(Define.LOG_TAG, "status : " + webEx.Status.ToString());
                if (webEx.Response != null)
                {
                    Log.Error(Define.LOG_TAG, "code : " + ((HttpWebResponse)webEx.Response).StatusCode.ToString());
                    var error = new StreamReader(webEx.Response.GetResponseStream()).ReadToEnd().ToString();
                    Log.Error(Define.LOG_TAG, "ERROR : " + error);
                    try
                    {
                        // The null-conditional steps turn a missing path into a null code, which
                        // falls to the default case; only text that is not JSON throws here.
                        var code = JObject.Parse(error)?["rsp"]?["err"]?["code"]?.ToString();
                        switch (code)
                        {
                            case "1674006":
                            case "1674513":
                                throw new UnSupportedCountryException(error);

                            case "1784011":
                            case "1784015":
                            case "1784014":
                            case "1785001":
                            case "1674011":
                            case "1675001":
                                throw new TokenInvalidException(error);

                            default:
                                throw new ErrorCodeException(error);
                        }
                    }
                    catch (UnSupportedCountryException)
                    {
                        throw;
                    }
                    catch (TokenInvalidException)
                    {
                        throw;
                    }
                    catch (ErrorCodeException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        Log.Info(Define.LOG_TAG, "failed to parse" + e.ToString());
                    }
                }
                throw;
            }
        }

        public static void ApplyCLSettings(this HttpWebRequest req)
        {
            // Decompression matches the gzip and deflate advertised in Accept-Encoding below.
            req.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            req.Timeout = Define.COMMON_TIMEOUT;
            req.ApplyCommonHeaders();
        }

        public static void ApplyCommonHeaders(this HttpWebRequest req)
        {
            req.Headers["Host"] = req.Host;
            req.Headers["Accept"] = "application/json";
            req.Headers["Cache-Control"] = "no-cache";
            req.Headers["Accept-Encoding"] = "gzip,deflate";
            // Only requests whose method is neither POST nor PUT get a JSON Content-Type and a
            // zero length, so SetBody or SetFile must set the method before this runs.
            if (req.Method != "POST" && req.Method != "PUT")
            {
                req.Headers["Content-Type"] = "application/json";
                req.Headers["Content-Length"] = "0";
            }
            req.Headers["LocalTime"] = TimeUtil.GetLocalTime();

            StringBuilder key, value;
            // Each CurlManager call supplies both the header name and its value.
            CurlManager.GetATokenValue(out key, out value);
            req.Headers[key.ToString()] = value.ToString();
            CurlManager.GetDUIDValue(out key, out value);
            req.Headers[key.ToString()] = value.ToString();
            CurlManager.GetSmartTVClient(out key, out value);
            req.Headers[key.ToString()] = value.ToString();
            CurlManager.GetUserTokenValue(out key, out value);
            req.Headers[key.ToString()] = value.ToString();
            // Identifies the calling application by its id.
            req.Headers["X-Vd-Caller"] = Application.Current.ApplicationInfo.ApplicationId;
        }

        /// <summary>
        /// Throws a plain Exception when no SSO account is logged in, which CLHttpRequest treats as
        /// a retryable failure. Otherwise it copies every name and value from SATManager's token
        /// dictionary into the headers.
        /// </summary>
        public static void ApplySAccessHeaders(this HttpWebRequest req, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            if (!SsoUtil.IsSSOLoggedIn())
                throw new Exception("not logged in");
            using (var pf = new PerformanceTimer("ApplySAccessHeadersAsync"))
            {
                var sat = SATManager.Inst.GetSAccessToken(ct);
                foreach (var it in sat)
                {
                    req.Headers[it.Key] = it.Value;
                }
            }
        }

        /// <summary>
        /// Forces POST with a JSON type. ContentLength is the UTF-8 byte count, so "é" logs a
        /// length of 1 but sends 2 bytes. The body is written at once, so this must run before the
        /// response is requested.
        /// </summary>
        public static void SetBody(this HttpWebRequest req, string body)
        {
            Log.Info(Define.LOG_TAG, "body length : " + body.Length);
            var bodyBytes = Encoding.UTF8.GetBytes(body);
            req.Method = "POST";
            req.ContentType = "application/json";
            req.ContentLength = bodyBytes.Length;
            using (var stream = req.GetRequestStream())
            {
                stream.Write(bodyBytes, 0, bodyBytes.Length);
            }
        }

        public static void SetFile(this HttpWebRequest req, string filePath)
        {
            Log.Error(Define.LOG_TAG, "set file ");

            // Uses PUT with image/jpeg; ContentLength is the file's size, and the file is streamed
            // into the request.
            req.Method = "PUT";
            req.ContentType = "image/jpeg";

            using (var fileStream = File.OpenRead(filePath))
            {
                req.ContentLength = fileStream.Length;
                Log.Error(Define.LOG_TAG, "length : " + req.ContentLength);
                using (var stream = req.GetRequestStream())
                    fileStream.CopyTo(stream);
            }
        }

        public static void SetDelete(this HttpWebRequest req)
        {
            Log.Error(Define.LOG_TAG, "set delete ");
            // Only the method changes, so ApplyCommonHeaders later treats the request like GET and
            // adds a JSON Content-Type and a zero Content-Length.
            req.Method = "DELETE";
        }
    }
}
