/*
 * Forwards search REST requests to a separate service and delivers each reply to a caller's
 * callback. Callers may first stage headers, query parameters, a body and user data through the
 * setters, then call Send, which registers the callback under the request URL, stamps a
 * millisecond request id and sends the command asynchronously. The staged values stay in static
 * fields until ClearPreReq. SearchHelperCallback, registered once with WebsocketConnection,
 * matches each response to its callback by URL and logs the round-trip time. GetReqSetup asks
 * synchronously for a request setup, and both send paths pick a transport by the TV product year.
 */
using System;
using System.Collections.Concurrent;
using LitJson;
using Tizen.TV.Service.SealIPC;


namespace Tizen.TV.Service.Seal
{
    public class SealSearchHelper
    {
        /// <summary>
        /// Numbering starts at 6 and runs consecutively, so REST_DATA_V5_PROGRAMS is 6,
        /// REST_DATA_V5_KEYWORDS is 7 and REST_DATA_V5_UMDEPGS is 28; GetReqSetup sends this number
        /// as reqType.
        /// </summary>
        public enum reqType_e
        {
            REST_DATA_V5_PROGRAMS = 6,
            REST_DATA_V5_KEYWORDS,
            REST_DATA_V5_SENTENCES,
            REST_DATA_V5_DOMAINS,
            REST_DATA_V5_CHANNELS,
            REST_DATA_V5_EPGS,
            REST_DATA_V5_UMDCHANNELS,
            REST_DATA_V5_UMDSHOWS,
            REST_DATA_V5_UMDMOVIES,
            REST_DATA_V5_UMDSPORTS,
            REST_DATA_V5_APPS,
            REST_DATA_V5_VCS,
            REST_DATA_V5_VCTVODS,
            REST_DATA_V5_POOQS,
            REST_DATA_V5_CNTVS,
            REST_DATA_V5_IMGOS,
            REST_DATA_V5_PPTVS,
            REST_DATA_V5_INTERTVS,
            REST_DATA_V5_YOUKUS,
            REST_DATA_V5_VEVOS,
            REST_DATA_V5_YOUTUBES,
            REST_DATA_V5_WEBS,
            REST_DATA_V5_UMDEPGS,
        }

        /// <summary>
        /// Has the same names without the V5 part and the same values 6 to 28, so a member of
        /// either enum sends the same reqType number.
        /// </summary>
        public enum reqType_onemain_e
        {
            REST_DATA_PROGRAMS = 6,
            REST_DATA_KEYWORDS,
            REST_DATA_SENTENCES,
            REST_DATA_DOMAINS,
            REST_DATA_CHANNELS,
            REST_DATA_EPGS,
            REST_DATA_UMDCHANNELS,
            REST_DATA_UMDSHOWS,
            REST_DATA_UMDMOVIES,
            REST_DATA_UMDSPORTS,
            REST_DATA_APPS,
            REST_DATA_VCS,
            REST_DATA_VCTVODS,
            REST_DATA_POOQS,
            REST_DATA_CNTVS,
            REST_DATA_IMGOS,
            REST_DATA_PPTVS,
            REST_DATA_INTERTVS,
            REST_DATA_YOUKUS,
            REST_DATA_VEVOS,
            REST_DATA_YOUTUBES,
            REST_DATA_WEBS,
            REST_DATA_UMDEPGS,
        }

        /// <summary>
        /// Receives the response object under "rsp" as a JSON string, with any "uri" already
        /// unescaped.
        /// </summary>
        public delegate void CallbackDelegate(string response);

        /// <summary>
        /// Guards Init so the response callback is registered with WebsocketConnection only once.
        /// </summary>
        private static bool bRegistered = false;
        /// <summary>
        /// Once StopSearchall sets this, every later response is dropped before any callback runs;
        /// no method in this class sets it back to false.
        /// </summary>
        private static bool bStopSearchAll = false;
        /// <summary>
        /// Sent as reqVersion by GetReqSetup; it defaults to "v6" unless Init(string) replaces it.
        /// </summary>
        private static string version = "v6";
        /// <summary>
        /// An empty string means no body, so Send omits strBody from the command.
        /// </summary>
        private static string strBody = "";
        private static string className = "SearchHelper";
        /// <summary>
        /// Keyed by request URL, so only one callback can wait per URL; a second Send to the same
        /// URL replaces the first callback. Entries are not removed after a response.
        /// </summary>
        private static ConcurrentDictionary<string, CallbackDelegate> SearchHelperCBList = new ConcurrentDictionary<string, CallbackDelegate>();
        /// <summary>
        /// Holds the request id, in milliseconds, of the latest Send per URL; used once to log the
        /// round-trip time, then removed.
        /// </summary>
        private static ConcurrentDictionary<string, Int64> SearchHelperReqDateList = new ConcurrentDictionary<string, Int64>();

        /// <summary>
        /// Staged by the setters and attached by Send when they are not null; they persist across
        /// calls until ClearPreReq or a new set.
        /// </summary>
        private static JsonData headerList;
        private static JsonData paramList;
        private static JsonData userData;

        /// <summary>
        /// Send and Cancel both call this, so the response handler is registered before the first
        /// request even if the caller never calls Init.
        /// </summary>
        public static void Init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("[SealSearchHelper] - register callback!");
                WebsocketConnection.SetCallback("SearchHelperResponse", new WebsocketConnection.ReceiveDelegate(SearchHelperCallback));
                bRegistered = true;
            }
        }

        /// <summary>
        /// Changes the version for all later GetReqSetup calls, then registers the callback if that
        /// has not happened yet.
        /// </summary>
        public static void Init(string version)
        {
            SealSearchHelper.version = version;
            Init();
        }

        public static void StopSearchall()
        {
            bStopSearchAll = true;
        }

        /// <summary>
        /// Handles a "SearchHelperResponse" message: unless stopped, it finds the request URL in
        /// the reply, hands the "rsp" object to the callback stored for that URL and logs how long
        /// the request took. It always returns an empty string.
        /// </summary>
        private static string SearchHelperCallback(JsonData RetValue)
        {
            if (RetValue["rsp"] == null)
            {
                SealLogger.D("[SealSearchHelper] response error");
                return "";
            }
            string strUrl = "";

            SealLogger.D("[SealSearchHelper] bStopSearchAll = " + bStopSearchAll.ToString());
            if (bStopSearchAll)
            {
                SealLogger.D("[SealSearchHelper] searchall already stop!!!");
                return "";
            }
            else
            {
                // Accepts either spelling of the URL key, checking "reqUrl" first; if neither is
                // present, strUrl stays empty and a callback is only found if one was registered
                // for an empty URL.
                if (RetValue["rsp"]["reqUrl"] != null)
                {
                    strUrl = RetValue["rsp"]["reqUrl"].ToString();
                }
                else if (RetValue["rsp"]["requrl"] != null)
                {
                    strUrl = RetValue["rsp"]["requrl"].ToString();
                }

                SealLogger.D("[SealSearchHelper] - RestCallback reqUrl = " + strUrl);
                SealLogger.D("[SealSearchHelper] - RestCallback RetValue = " + RetValue.ToString());

                if (SearchHelperCBList.ContainsKey(strUrl))
                {
                    SealLogger.D("[SealSearchHelper] -SearchHelperCallback 000 ");
                    // The URI is percent-decoded in place before serialising, so the callback
                    // sees, for example, "a b" where the reply carried "a%20b".
                    if (RetValue["rsp"]["uri"]!=null)
                    {
                        RetValue["rsp"]["uri"] = Uri.UnescapeDataString(RetValue["rsp"]["uri"].ToString());
                    }
                    var retstr = RetValue["rsp"].ToString();
                    SearchHelperCBList[strUrl](retstr);
                    SealLogger.D("[SealSearchHelper] -SearchHelperCallback 111 ");
                }

                // This runs even when no callback was found for the URL, so the timing entry is
                // still cleared.
                if (SearchHelperReqDateList.ContainsKey(strUrl))
                {
                    SealLogger.D("[SealSearchHelper] - Calc request<-->response time");
                    Int64 reqIntDate = SearchHelperReqDateList[strUrl];
                    Int64 currentTime;
                    Int64 elaspseTime;
                    DateTime localDate = DateTime.Now;
                    localDate = localDate.ToUniversalTime();
                    // Ticks are 100 ns, so dividing by 10000 gives milliseconds on the same scale
                    // as the request id from Send; a request id of 1000000 and a current time of
                    // 1000250 log 250 ms.
                    currentTime = (localDate.Ticks - 621355968000000000)/10000;
                    elaspseTime = currentTime - reqIntDate;
                    SealLogger.D("requestId "+ reqIntDate + " response, time elaspe(ms) : "+ elaspseTime);
                    SearchHelperReqDateList.TryRemove(strUrl, out elaspseTime);
                }

                return "";
            }      
        }

        /// <summary>
        /// Sends a synchronous GetReqSetup command with the numeric type, the current version and a
        /// package name. It returns the parsed reply, or null when the reply is null, empty or
        /// "error".
        /// </summary>
        public static JsonData GetReqSetup(reqType_onemain_e reqType, string pkgname)
        {
            SealLogger.D("[searchHelper] - reqType: " + reqType);
            SealLogger.D("[searchHelper] - reqVersion : " + version);
            SealLogger.D("[searchHelper] - pkgname : " + pkgname);
            JsonData cmdJson = new JsonData();
            cmdJson["module"] = "SearchHelper";
            cmdJson["func"] = "GetReqSetup";
            JsonData paramJson = new JsonData();
            // The enum becomes its number, so REST_DATA_CHANNELS is sent as 10.
            paramJson["reqType"] = Convert.ToUInt32(reqType);
            paramJson["reqVersion"] = version;
            paramJson["reqPkgName"] = pkgname;

            cmdJson["params"] = paramJson;
            var retbuf = SendSyncData(cmdJson);

            SealLogger.D("[searchHelper] - GetReqSetup ret: " + retbuf);            
            // SendSyncData returns "" when the newer transport is not ready, so this check also
            // turns that case into null.
            if (retbuf != null && retbuf != "" && retbuf != "error")
            {
                return JsonHelper.ConvertJsonObject(retbuf);
            }
            else
            {
                SealLogger.E("[searchHelper] - error");
                return null;
            }
        }

        /// <summary>
        /// Works like the package-name overload but leaves reqPkgName out of the params.
        /// </summary>
        public static JsonData GetReqSetup(reqType_onemain_e reqType)
        {
            SealLogger.D("[searchHelper] - reqType: " + reqType);
            SealLogger.D("[searchHelper] - reqVersion : " + version);
            JsonData cmdJson = new JsonData();
            cmdJson["module"] = "SearchHelper";
            cmdJson["func"] = "GetReqSetup";
            JsonData paramJson = new JsonData();
            paramJson["reqType"] = Convert.ToUInt32(reqType);
            paramJson["reqVersion"] = version;

            cmdJson["params"] = paramJson;
            var retbuf = SendSyncData(cmdJson);

            SealLogger.D("[searchHelper] - GetReqSetup ret: " + retbuf);
            if (retbuf != null && retbuf != "" && retbuf != "error")
            {
                return JsonHelper.ConvertJsonObject(retbuf);
            }
            else
            {
                SealLogger.E("[searchHelper] - error");
                return null;
            }
        }

        /// <summary>
        /// Takes the V5 enum; because its values match the other enum, the command it sends is the
        /// same as for the matching member there.
        /// </summary>
        public static JsonData GetReqSetup(reqType_e reqType)
        {
            SealLogger.D("[searchHelper] - reqType: " + reqType);
            SealLogger.D("[searchHelper] - reqVersion : " + version);
            JsonData cmdJson = new JsonData();
            cmdJson["module"] = "SearchHelper";
            cmdJson["func"] = "GetReqSetup";
            JsonData paramJson = new JsonData();
            paramJson["reqType"] = Convert.ToUInt32(reqType);
            paramJson["reqVersion"] = version;

            cmdJson["params"] = paramJson;
            var retbuf = SendSyncData(cmdJson);

            SealLogger.D("[searchHelper] - GetReqSetup ret: " + retbuf);
            if (retbuf != null && retbuf != "" && retbuf != "error")
            {
                return JsonHelper.ConvertJsonObject(retbuf);
            }
            else
            {
                SealLogger.E("[searchHelper] - error");
                return null;
            }
        }

        /// <summary>
        /// Resets every staged request part, so the next Send carries only the URL, method and
        /// request id unless new values are set.
        /// </summary>
        public static void ClearPreReq()
        {
            strBody = "";
            headerList = null;
            paramList = null;
            userData = null;
        }

        public static void SetHeader(JsonData headerList)
        {
            SealSearchHelper.headerList = headerList;
        }

        public static void SetParam(JsonData paramList)
        {
            SealSearchHelper.paramList = paramList;
        }

        public static void SetBody(string strBody)
        {
            SealSearchHelper.strBody = strBody;
        }

        public static void SetUserData(JsonData userData)
        {
            SealSearchHelper.userData = userData;
        }

        /// <summary>
        /// Registers CbFunc under strUrl, builds a Send command from the staged parts and sends it
        /// without waiting. It returns the request id as a string, which Cancel accepts.
        /// </summary>
        public static string Send(string strUrl, string method, CallbackDelegate CbFunc)
        {
            SealLogger.D("[searchHelper] - Send");

            Init();
            CallbackDelegate RestCb;
            // Removes any earlier callback for this URL first, because TryAdd does not overwrite
            // an existing key.
            if (SearchHelperCBList.ContainsKey(strUrl))
            {
                SearchHelperCBList.TryRemove(strUrl, out RestCb);
            }
            SearchHelperCBList.TryAdd(strUrl, CbFunc);
            JsonData cmdJson = new JsonData();
            cmdJson["module"] = "SearchHelper";
            cmdJson["func"] = "Send";
            JsonData paramJson = new JsonData();
            Int64 requestId;
            DateTime localDate = DateTime.Now;
            localDate = localDate.ToUniversalTime();
            // The id is the current UTC time in milliseconds, so two Sends within the same
            // millisecond get the same id.
            requestId = (localDate.Ticks - 621355968000000000)/10000;
            paramJson["reqId"] = requestId.ToString();
            paramJson["method"] = method;
            paramJson["strUrl"] = strUrl;
            if (headerList != null)
            {
                paramJson["headerList"] = headerList;
            }

            if (paramList != null)
            {
                paramJson["paramList"] = paramList;
            }

            if (userData != null)
            {
                paramJson["userData"] = userData;
            }

            // An empty body is treated as no body and is left out of the command.
            if (strBody != "")
            {
                paramJson["strBody"] = strBody;
            }

            cmdJson["params"] = paramJson;

            SendAsyncData(cmdJson);
            SealLogger.D("[searchHelper] - request id: " + requestId.ToString());
            // Recorded so SearchHelperCallback can compute the elapsed time when the response for
            // this URL arrives.
            SearchHelperReqDateList[strUrl] = requestId;
            return requestId.ToString();
        }

        /// <summary>
        /// Asks the service to cancel the request with this id without waiting. The callback and
        /// timing entries for its URL stay registered, so a late response is still delivered.
        /// </summary>
        public static void Cancel(string reqId)
        {
            SealLogger.D("[searchHelper] - cancel id: " + reqId);

            Init();
            JsonData cmdJson = new JsonData();
            cmdJson["module"] = "SearchHelper";
            cmdJson["func"] = "Cancel";
            JsonData paramJson = new JsonData();
            // The key here is lowercase "reqid", while Send uses "reqId".
            paramJson["reqid"] = reqId;
            cmdJson["params"] = paramJson;

            SendAsyncData(cmdJson);
        }

        /// <summary>
        /// Chooses the transport by product year: year 23 or later uses PISAClient only when it
        /// reports ready; otherwise the message is logged as an error and not sent. Year 22 uses
        /// SealTidlProxy when connected, and every other case falls back to WebsocketConnection.
        /// </summary>
        private static void SendAsyncData(JsonData sendMsg)
        {
            int TVProductYear = WebsocketConnection.GetTVProductYear();
            if (TVProductYear >= 23)
            {
                if (PISAClient.CheckSealInitStatus())
                {
                    PISAClient.SendAsync(className, sendMsg.ToString(), null);
                }
                else
                {
                    SealLogger.E("Not connect Dseal PISA service yet");
                }
            }
            else if (TVProductYear == 22 && SealTidlProxy.IsConnected())
            {
                // A year-22 TV without a proxy connection goes on to the WebsocketConnection path
                // below.
                SealTidlProxy.SendAsync(className, sendMsg.ToString(), null);
            }
            else
            {
                WebsocketConnection.SendAsync(sendMsg.ToString(), null);
            }
        }

        /// <summary>
        /// Uses the same transport choice as SendAsyncData but waits for the reply string and
        /// returns it.
        /// </summary>
        private static string SendSyncData(JsonData sendMsg)
        {
            int TVProductYear = WebsocketConnection.GetTVProductYear();
            if (TVProductYear >= 23)
            {
                if (PISAClient.CheckSealInitStatus())
                {
                    return PISAClient.SendSync(className, sendMsg.ToString());
                }
                else
                {
                    SealLogger.E("Not connect Dseal PISA service yet");
                    // The empty string lets GetReqSetup treat an unready transport as a failure
                    // and return null.
                    return "";
                }
            }
            else if (TVProductYear == 22 && SealTidlProxy.IsConnected())
            {
                return SealTidlProxy.SendSync(className, sendMsg.ToString());
            }
            else
            {
                return WebsocketConnection.SendSync(sendMsg.ToString());
            }
        }
    }
}
