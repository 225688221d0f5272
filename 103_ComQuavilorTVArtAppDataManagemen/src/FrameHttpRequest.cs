/*
 * Builds and sends one HTTP call through the CoBA HttpRequest client and returns the response
 * text. Callers set API, and optionally Method, Header, Parameter, Body and ClientID, before
 * calling GetResponseAsync. That method merges those settings into a RequestDataPackage on top of
 * fixed default headers, writes a summary of the request to the info log, and awaits the client's
 * RequestData with the given cache key. Any failure after the API check is caught and the call
 * returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common.HttpRequest;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed class FrameHttpRequest
    {
        /// <summary>
        /// Holds the text of the request summary written to the info log; it is shared by the
        /// instance and appended to on every GetResponseAsync call.
        /// </summary>
        private StringBuilder requestInfo = new StringBuilder();

        public string API { get; set; }
        public Dictionary<string, string> Header { get; set; }
        public Dictionary<string, string> Parameter { get; set; }
        public string Body { get; set; }
        public string ClientID { get; set; }

        public string Method { get; set; } = "GET";

        public FrameHttpRequest() { }
        public FrameHttpRequest(string api)
        {
            API = api;
        }

        /// <summary>
        /// A null API throws ArgumentException before anything is sent. Otherwise the method
        /// returns the text from RequestData, or an empty string if any exception is thrown while
        /// building or sending the request.
        /// </summary>
        public async Task<string> GetResponseAsync(string cacheKey)
        {
            if (API == null)
            {
                throw new ArgumentException(nameof(API));
            }

            string ret = string.Empty;

            try
            {
                requestInfo.Append("[API][" + Method + "]" + API + "\n");

                HttpRequest request = new HttpRequest();

                if (!string.IsNullOrEmpty(ClientID))
                {
                    request.ClientIDForSAccessToken = ClientID;
                    requestInfo.Append("   [ClientID]" + ClientID + "\n");
                }

                RequestDataPackage requestDataPackage = new RequestDataPackage();

                // Starts from three default headers taken from the SSO state. SortedDictionary.Add
                // throws on an existing key, so a caller Header that contains GUID,
                // Accept-Encoding or uid lands in the generic catch, and the call returns empty.
                requestDataPackage.Header = new SortedDictionary<string, string>
                                            {
                                                {"GUID", SSOControl.Instance.GetSSOGuid()},
                                                {"Accept-Encoding", "gzip"},
                                                {"uid", SSOControl.Instance.GetSSOLoginUid()}
                                            };
                requestDataPackage.TimeOut = 15000;
                if (Header != null)
                {
                    requestInfo.Append("   [Header]");
                    foreach (var header in Header)
                    {
                        requestDataPackage.Header.Add(header.Key, header.Value);
                        requestInfo.Append("&" + header.Key + "=" + header.Value);
                    }
                    requestInfo.Append("\n");
                }

                if (Parameter != null)
                {
                    requestInfo.Append("   [Parameter]");
                    // Parameters are copied into a new sorted dictionary, so they are held in key
                    // order whatever order the caller added them in.
                    requestDataPackage.Parameter = new SortedDictionary<string, string>();
                    foreach (var param in Parameter)
                    {
                        requestDataPackage.Parameter.Add(param.Key, param.Value);
                        requestInfo.Append("&" + param.Key + "=" + param.Value);
                    }
                    requestInfo.Append("\n");
                }

                if (Body != null)
                {
                    requestDataPackage.Body = Body;
                    requestInfo.Append("   [Body]" + Body + "\n");
                }

                RequestMethodType method = RequestMethodType.GET;
                switch (Method)
                {
                    case "POST":
                        method = RequestMethodType.POST;
                        break;
                    case "PUT":
                        method = RequestMethodType.PUT;
                        break;
                    case "GET":
                        method = RequestMethodType.GET;
                        break;
                    case "DELETE":
                        method = RequestMethodType.DELETE;
                        break;
                    // The comparison is case-sensitive, so an unsupported name such as "PATCH" or
                    // a lowercase "post" is logged and keeps the GET value set above.
                    default:
                        ArtLog.E.Invoke("Not support method : " + Method);
                        break;
                }

                requestDataPackage.API = API;
                ArtLog.I.Invoke(requestInfo.ToString() ?? "");

                ret = await request.RequestData(requestDataPackage, method, cacheKey);
            }
            catch (WebException e)
            {
                // Closes the error response, if there is one, so its connection is released; the
                // result stays empty and nothing is logged in this case.
                e.Response?.Close();
            }
            catch (Exception e)
            {
                ArtLog.E.Invoke(e.ToString());
            }

            return ret;
        }
    }
}
