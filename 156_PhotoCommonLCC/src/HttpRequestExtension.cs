/*
 * Extension methods for HttpWebRequest used for the JSON service calls. ApplyCommonHeaders adds
 * fixed, device and account headers, SetBody writes a UTF-8 POST body, and GetResponseStringAsync
 * sends the request and returns the body text. GetResponseStringAsync uses ETagManager as a
 * conditional-request cache. It sends a stored tag as If-None-Match, saves each response that
 * carries an ETag, and on 304 Not Modified returns the stored body. Error bodies containing
 * certain phrases are turned into TokenInvalidException.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Network.Curl;
using Tizen.TV.System;

namespace PhotoCommonLCC
{
    /// <summary>
    /// Raised by GetResponseStringAsync when an error response body mentions an invalid code, an
    /// invalid token, an unregistered client ID or an internal server error.
    /// </summary>
    internal class TokenInvalidException : Exception
    {
        public TokenInvalidException()
        {

        }
    }

    /// <summary>
    /// Raised by SATManager.GetSAccessToken when the SSO login status is not 1.
    /// </summary>
    internal class NotLoggedInException : Exception
    {
        public NotLoggedInException()
        {

        }
    }

    internal static class HttpRequestExtension
    {
        public static async Task<string> GetResponseStringAsync(this HttpWebRequest req)
        {
            string response;

            try
            {
                // The lookup key is the full URI string including the query, while the cache file
                // is chosen by path alone.
                string etag = ETagManager.Instance.GetETag(req.RequestUri.ToString());
                if (!string.IsNullOrEmpty(etag))
                {
                    // With a tag present, an unchanged resource comes back as 304, which this code
                    // handles in the WebException branch below.
                    req.Headers["If-None-Match"] = etag;
                }

                var res = await req.GetResponseAsync().ConfigureAwait(false);

                try
                {
                    var header = res.Headers;
                    foreach (var item in header.AllKeys)
                    {
                        LOG.I("rh : " + item + " / " + header[item].ToString());
                    }

                    using (var stream = res.GetResponseStream())
                    using (var sr = new StreamReader(stream))
                    {
                        // The body is read before the tag is saved, so the cached content is
                        // exactly the string this method returns.
                        response = sr.ReadToEnd().ToString();

                        // WebHeaderCollection lookups ignore case, so "ETAG" matches the server's
                        // "ETag".
                        var etagn = header["ETAG"];
                        if (!string.IsNullOrEmpty(etagn))
                        {
                            LOG.E(" has e tag " + etagn);
                            ETagManager.Instance.SaveContent(req.RequestUri.ToString(), etagn, response);
                        }
                    }
                }
                finally
                {
                    if (res != null)
                    {
                        res.Dispose();
                    }
                }
            }
            catch (WebException e)
            {
                LOG.E("status : " + e.Status.ToString());
                if (e.Response != null)
                {
                    LOG.E("code : " + ((HttpWebResponse)e.Response).StatusCode.ToString());
                    // A 304 reply is answered from the cache using the tag that was sent.
                    // LoadContent throws and deletes the record if the stored tag, URL or hash no
                    // longer match.
                    if (((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.NotModified)
                    {
                        return ETagManager.Instance.LoadContent(req.RequestUri.ToString(), req.Headers["If-None-Match"].ToString());
                    }
                    else
                    {
                        var err = new StreamReader(e.Response.GetResponseStream()).ReadToEnd().ToString();
                        LOG.E("ERROR : " + err);

                        // Matching is a plain substring test on the raw error body, so any of
                        // these phrases anywhere in it counts.
                        if (err.Contains("Invalid Code")
                            || err.Contains("Invalid Token")
                            || err.Contains("Internal Server Error")
                            || err.Contains("Unregistered ClientID"))
                        {
                            throw new TokenInvalidException();
                        }
                    }
                }
                // Errors not handled above are rethrown unchanged with their original stack.
                throw;
            }

            LOG.I("result length : " + response.Length);
            return response;
        }

        public static void ApplyCommonHeaders(this HttpWebRequest req)
        {
            req.Headers["Host"] = req.Host;
            req.Headers["Accept"] = "application/json";
            req.Headers["Cache-Control"] = "no-cache";
            req.Headers["Accept-Encoding"] = "gzip,deflate";

            // Methods without a body get a JSON content type and a zero length; POST and PUT get
            // their body headers from SetBody.
            if (req.Method != "POST" && req.Method != "PUT")
            {
                req.Headers["Content-Type"] = "application/json";
                req.Headers["Content-Length"] = "0";
            }
            req.Headers["LocalTime"] = GetLocalTime();

            System.Text.StringBuilder name, value;
            // Each CurlManager call returns a header name and value through the same two
            // StringBuilder variables. Each pair is written to the headers before the next call
            // replaces them.
            CurlManager.GetATokenValue(out name, out value);
            req.Headers[name.ToString()] = value.ToString();

            CurlManager.GetDUIDValue(out name, out value);
            req.Headers[name.ToString()] = value.ToString();

            CurlManager.GetSmartTVClient(out name, out value);
            req.Headers[name.ToString()] = value.ToString();

            CurlManager.GetUserTokenValue(out name, out value);
            req.Headers[name.ToString()] = value.ToString();

            var packageInfo = Application.Current.ApplicationInfo;
            req.Headers["X-Vd-Caller"] = packageInfo.ApplicationId;
        }

        public static void SetBody(this HttpWebRequest req, string body)
        {
            LOG.I("body length : " + (body?.Length ?? 0));
            byte[] bodyBytes = System.Text.Encoding.UTF8.GetBytes(body);

            // The method is forced to POST whatever it was before.
            req.Method = "POST";
            req.ContentType = "application/json";
            // ContentLength is the UTF-8 byte count, not the character count; for example, "é"
            // counts as 2 bytes.
            req.ContentLength = bodyBytes.Length;
            // Disposing the stream completes the body, so nothing more can be written afterwards.
            using (var stream = req.GetRequestStream())
            {
                stream.Write(bodyBytes, 0, bodyBytes.Length);
            }
        }

        private static string GetLocalTime()
        {
            // Sends local time rather than UTC; the K part appends the local offset, such as
            // "+02:00".
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K");
        }
    }
}
