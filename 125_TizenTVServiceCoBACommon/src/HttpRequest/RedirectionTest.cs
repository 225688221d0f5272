/*
 * Replaces an outgoing HTTP request with one aimed at ServerURL when a JSON test configuration on
 * the device lists a matching case. CheckRedirectedTestCase reads the configuration's "testcase"
 * array and walks each property whose name contains "TC". A case must have a url equal to the
 * requested API, and its optional input headers and query parameters must match the request, as
 * checked by CheckInputs and CompareInput. The first case that passes builds the new request and
 * copies the query string and headers, then SetBody picks GET or POST from an optional response
 * file. Failures are logged and reported as no redirection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Net;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    static class RedirectionTest
    {
        /// <summary>
        /// When this file is absent the feature is off, and CheckRedirectedTestCase returns false
        /// before any parsing.
        /// </summary>
        internal static readonly string ConfigrationFilePath = "/etc/test_redirection.conf" ;
        /// <summary>
        /// Base prefixed to each case's redirected path, so "api/x" and "/api/x" both become
        /// ServerURL + "/api/x".
        /// </summary>
        internal static readonly string ServerURL = "https://staging-server.example";

        private static readonly string URL = "url";
        private static readonly string REDIRECTED = "redirected";
        private static readonly string INPUT = "input";
        private static readonly string HEADERS = "headers";
        private static readonly string PARAMS = "params";
        private static readonly string RESPONSE = "response";

        /// <summary>
        /// Returns true with redirectedRequest set only when a case matched, and false otherwise.
        /// Cases are tried in file order and the first match wins, so later cases with the same url
        /// are never reached. Parse errors, including a missing "testcase" key, land in the generic
        /// catch and give false.
        /// </summary>
        internal static bool CheckRedirectedTestCase(string requestAPI, HttpWebRequest request, out HttpWebRequest redirectedRequest)
        {
            // The out parameter must be assigned before any return or exception path.
            redirectedRequest = null;
            try
            {
                JArray jsonArray = null;

                FileInfo fi = new FileInfo(ConfigrationFilePath);
                if (fi.Exists == false)
                {
                    FSLogger.DebugC("No config file");
                    return false;
                }

                using (FileStream fileStream = new FileStream(ConfigrationFilePath, FileMode.Open, FileAccess.Read))
                {
                    
                    using (StreamReader sw = new StreamReader(fileStream))
                    {
                        JObject json = JObject.Parse(sw.ReadToEnd());
                        jsonArray = JArray.Parse(json["testcase"].ToString());
                    }
                }

                if (jsonArray == null)
                    return false;

                // Each array element is an object whose properties are the cases, so one element
                // may hold several cases.
                foreach (JObject testCase in jsonArray.Children<JObject>())
                {
                    foreach (JProperty property in testCase.Properties())
                    {
                        string name = property.Name;

                        // Only names containing "TC" (case-sensitive) count as cases; "TC_login"
                        // is used, while "note" is skipped.
                        name = name.Contains("TC") ? name : "";
                        if (String.IsNullOrEmpty(name))
                            continue;

                        JToken contents = property.Value;
                        if (contents[URL] == null)
                        {
                            FSLogger.InfoC("URL is null");
                            continue;
                        }

                        // Exact string comparison with requestAPI, without any normalisation of
                        // case or slashes.
                        if (contents[URL].ToString() != requestAPI)
                        {
                            FSLogger.InfoC("%s1 is not matched request api (%s2)", contents[URL].ToString(), requestAPI);
                            continue;
                        }

                        if (contents[REDIRECTED] == null)
                        {
                            FSLogger.InfoC("REDIRECTED is null");
                            continue;
                        }

                        if (CheckInputs(contents[INPUT], request) == false)
                        {
                            FSLogger.InfoC("INPUT is not matched");
                            continue;
                        }

                        string redirectedPath = contents[REDIRECTED].ToString();
                        UriBuilder url2 = null;
                        // The slash check keeps exactly one separator between ServerURL and the
                        // configured path.
                        if( redirectedPath.StartsWith("/") )
                            url2 = new UriBuilder( ServerURL + redirectedPath );
                        else
                            url2 = new UriBuilder(ServerURL + "/" + redirectedPath);
                        // Carries the original query over so its parameters still reach the
                        // redirected server.
                        url2.Query = request.RequestUri.Query;

                        redirectedRequest = (HttpWebRequest)WebRequest.Create(url2.Uri.ToString());
                            redirectedRequest.Headers = request.Headers;
                            // Resets Host to the new server's host, because the headers taken from
                            // the original request name the old host.
                            redirectedRequest.Headers["Host"] =  redirectedRequest.Host;

                        // A missing response key yields null, which SetBody treats as a bodyless
                        // GET.
                        SetBody(contents[RESPONSE]?.ToString(), ref redirectedRequest);
                        FSLogger.ErrorC("[%s1] test %s2 -> %s3", name, requestAPI, redirectedPath);
                        return true;
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                FSLogger.ErrorC( e.Message );
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// A missing input section imposes no constraints, so the case matches. Returns false when
        /// headers or params mismatch, or on any exception, such as input not being a JSON object.
        /// </summary>
        static bool CheckInputs(JToken inputJson, HttpWebRequest request)
        {
            try
            {
                if (inputJson == null)
                {
                    FSLogger.InfoC("input is null");
                    return true;
                }

                FSLogger.DebugC(inputJson.ToString());

                JObject root = JObject.Parse(inputJson.ToString());
                if (CompareInput(root[HEADERS], request.Headers) == false)
                {
                    FSLogger.InfoC("HEADERS mismatched");
                    return false;
                }

                // The query is parsed into name/value pairs, so "?a=1&b=2" is compared as a=1 and
                // b=2.
                if (CompareInput(root[PARAMS], HttpUtility.ParseQueryString(request.RequestUri.Query)) == false)
                {
                    FSLogger.InfoC("PARAMS mismatched");
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every key in the test object must exist in requestData with the same string value, while
        /// extra request entries are ignored. Example: test {"a":"1"} matches request a=1&amp;b=2
        /// but fails for a=2 or when a is absent, since Get then returns null. A repeated key such
        /// as a=1&amp;a=2 is read by Get as "1,2".
        /// </summary>
        static bool CompareInput(JToken testRawData, global::System.Collections.Specialized.NameValueCollection requestData)
        {
            if (testRawData == null)
                return true;

            // Both sides are dumped only in develop mode, to show why a case did or did not match.
            if( FSSystemProperty.IsDevelopMode )
            {
                FSLogger.InfoC("------------- TestCase Input --------------");
                FSLogger.InfoC(testRawData.ToString());
                FSLogger.InfoC("-------------------------------------------");

                FSLogger.InfoC("-------------- Request Input ---------------");
                foreach( var k in requestData)
                {
                    FSLogger.InfoC("%s1: %s2", k.ToString(), requestData[k.ToString()]);
                }
                FSLogger.InfoC("-------------------------------------------");
            }

            JObject testInputs = JObject.Parse(testRawData.ToString());
            {
                foreach (KeyValuePair<string, JToken> i in testInputs)
                {
                    string value = requestData.Get(i.Key);
                    if (value != i.Value.ToString())
                    {
                        if (FSSystemProperty.IsDevelopMode)
                        {
                            FSLogger.InfoC("%s1 is not matched (%s2 vs %s3)", i.Key, value, i.Value.ToString());
                        }

                        return false;
                    }

                    if (FSSystemProperty.IsDevelopMode)
                    {
                        FSLogger.InfoC("Found %s1:%s2", i.Key, i.Value.ToString());
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A null or empty path, or an empty file, produces a bodyless GET with Content-Length 0.
        /// Otherwise the file text becomes a UTF-8 POST body.
        /// </summary>
        static void SetBody(string responsePath, ref HttpWebRequest redirectedRequest)
        {
            FSLogger.InfoC("response file path : %s1", responsePath);

            if (String.IsNullOrEmpty(responsePath))
            {
                redirectedRequest.Method = "GET";
                redirectedRequest.Headers["Content-Length"] = "0";
            }
            else
            {
                try
                {
                    string responseJson = "";

                    using (FileStream fileStream = new FileStream(responsePath, FileMode.Open, FileAccess.Read))
                    {

                        using (StreamReader sw = new StreamReader(fileStream))
                        {
                            responseJson = sw.ReadToEnd();
                        }
                    }

                    if (!String.IsNullOrEmpty(responseJson))
                    {
                        FSLogger.DebugC("set post body");
                        redirectedRequest.Method = "POST";

                        byte[] postBytes = Encoding.UTF8.GetBytes(responseJson);
                        // ContentLength must be set before GetRequestStream and counts bytes, not
                        // characters; "é" adds 2.
                        redirectedRequest.ContentLength = postBytes.Length;

                        using (Stream stream = redirectedRequest.GetRequestStream())
                        {
                            stream.Write(postBytes, 0, postBytes.Length);
                        }
                    }
                    else
                    {
                        redirectedRequest.Method = "GET";
                        redirectedRequest.Headers["Content-Length"] = "0";
                    }
                }
                catch (Exception e)
                {
                    // Read or write failures are only logged, and the caller still receives the
                    // redirected request with whatever method was already set.
                    FSLogger.Error(e);
                }
            }
        }
    }
}
