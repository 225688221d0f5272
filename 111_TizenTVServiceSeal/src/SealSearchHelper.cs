/*
 * Relays search requests to a websocket service and routes their asynchronous replies back to
 * callers. Send stores the caller's delegate under the request URL, sends a "SearchHelper"/"Send"
 * message built from the pre-request state set through SetHeader, SetParam, SetBody and
 * SetUserData, and returns an id for Cancel. The "SearchHelperResponse" handler that Init
 * registers matches each reply's reqUrl to a stored delegate and passes it the rsp object as a
 * string. GetReqSetup is a separate synchronous query, and all state is static and shared by every
 * caller.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// SearchHelperCB
    /// </summary>
    public class SealSearchHelper
    {
        /// <summary>
        /// Makes sure the websocket handler is registered only once, however often Init, Send or
        /// Cancel run.
        /// </summary>
        static private bool bRegistered = false;
        /// <summary>
        /// Once StopSearchall sets it, every later reply is dropped; no method here sets it back to
        /// false.
        /// </summary>
        static private bool bStopSearchAll = false;
        static private string version = "v6";
        /// <summary>
        /// Empty means no body, since Send adds strBody only when it differs from "".
        /// </summary>
        static string strBody = "";

        /// <summary>
        /// CallbackDelegate
        /// </summary>
        /// <param name="response">search result string in JSON</param>
        /// <seealso cref="Send"/>
        public delegate void CallbackDelegate(string response);
        /// <summary>
        /// Holds one delegate per URL; entries stay after a reply, so later replies for the same
        /// URL reach that delegate until another Send replaces it.
        /// </summary>
        static Dictionary<string, CallbackDelegate> SearchHelperCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Setup request type
        /// </summary>
        public enum reqType_e
        {
            REST_DATA_V5_PROGRAMS = 6,
            REST_DATA_V5_KEYWORDS = 7,
            REST_DATA_V5_SENTENCES = 8,
            REST_DATA_V5_DOMAINS = 9,
            REST_DATA_V5_CHANNELS = 10,
            REST_DATA_V5_EPGS = 11,
            REST_DATA_V5_UMDCHANNELS = 12,
            REST_DATA_V5_UMDSHOWS = 13,
            REST_DATA_V5_UMDMOVIES = 14,
            REST_DATA_V5_UMDSPORTS = 15,
            REST_DATA_V5_APPS = 16,
            REST_DATA_V5_VCS = 17,
            REST_DATA_V5_VCTVODS = 18,
            REST_DATA_V5_POOQS = 19,
            REST_DATA_V5_CNTVS = 20,
            REST_DATA_V5_IMGOS = 21,
            REST_DATA_V5_PPTVS = 22,
            REST_DATA_V5_INTERTVS = 23,
            REST_DATA_V5_YOUKUS = 24,
            REST_DATA_V5_VEVOS = 25,
            REST_DATA_V5_YOUTUBES = 26,
            REST_DATA_V5_WEBS = 27,
            REST_DATA_V5_UMDEPGS = 28,
        }

        public static void Init()
        {
            if (!bRegistered)
            {
                SealLogger.D("[SealSearchHelper] - register callback!");
                WebsocketConnection.SetCallback("SearchHelperResponse", SearchHelperCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// The version is stored before Init runs, so it applies to later GetReqSetup calls even
        /// when the handler was already registered.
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
        
        static string SearchHelperCallback(JsonData RetValue)
        {
            //return immediately if flag up
            SealLogger.D("[SealSearchHelper] bStopSearchAll = " + bStopSearchAll.ToString());
            if (bStopSearchAll)
            {
                SealLogger.D("[SealSearchHelper] searchall already stop!!!");
                return "";
            }

            string reqUrl = RetValue["rsp"]["reqUrl"].ToString();
            SealLogger.D("[SealSearchHelper] - RestCallback reqUrl = " + reqUrl);
            SealLogger.D("[SealSearchHelper] - RestCallback RetValue = " + RetValue.ToString());
            if (SearchHelperCBList.ContainsKey(reqUrl))
            {
                SealLogger.D("[SealSearchHelper] -SearchHelperCallback 000 ");
                if (RetValue["rsp"]["uri"] != null)
                {
                    // The uri is percent-decoded in place before rsp is serialized, so a caller
                    // sees "a b" rather than "a%20b".
                    RetValue["rsp"]["uri"] = Uri.UnescapeDataString(RetValue["rsp"]["uri"].ToString());
                }
                string inValue = RetValue["rsp"].ToString();
                SearchHelperCBList[reqUrl].Invoke(inValue);
                SealLogger.D("[SealSearchHelper] -SearchHelperCallback 111 ");
            }
            // Callers get results only through their delegates; the handler itself always returns
            // an empty string.
            return "";
        }

        /// <summary>
        /// request done
        /// </summary>
        /// <param name="reqType">request type</param>
        /// <returns>result</returns>
        public static JsonData GetReqSetup(reqType_e reqType)
        {
            SealLogger.D("[searchHelper] - reqType: " + reqType);
            SealLogger.D("[searchHelper] - reqVersion : " + version);
            JsonData searchHelperReq = new JsonData();
            searchHelperReq["module"] = "SearchHelper";
            searchHelperReq["func"] = "GetReqSetup";

            JsonData param = new JsonData();
            // The enum goes out as its number, e.g. REST_DATA_V5_CHANNELS becomes 10.
            param["reqType"] = Convert.ToUInt32(reqType);
            param["reqVersion"] = version;
            searchHelperReq["params"] = param;

            string retStr = WebsocketConnection.SendSync(searchHelperReq.ToString());
            SealLogger.D("[searchHelper] - GetReqSetup ret: " + retStr);
            // A null, empty or "error" reply yields null, which callers must check for before use.
            if( (retStr != null) && (retStr != "") && (retStr != "error") ) {
                return JsonHelper.ConvertJsonObject(retStr);
            }

            SealLogger.E("[searchHelper] - error");
            return null;
        }

        /// <summary>
        /// Send reads these fields but never clears them, so without this call the previous
        /// headers, params, body and user data go out again with the next request.
        /// </summary>
        public static void ClearPreReq()
        {
            strBody = "";
            headerList = null;
            paramList = null;
            userData = null;
        }

        static JsonData headerList;
        public static void SetHeader(JsonData headerList)
        {
            SealSearchHelper.headerList = headerList;
        }

        static JsonData paramList;
        public static void SetParam(JsonData paramList)
        {
            SealSearchHelper.paramList = paramList;
        }

        public static void SetBody(string strBody)
        {
            SealSearchHelper.strBody = strBody;
        }

        static JsonData userData;
        public static void SetUserData(JsonData userData)
        {
            SealSearchHelper.userData = userData;
        }

        public static string Send(string strUrl, string method, CallbackDelegate CbFunc)
        {
            SealLogger.D("[searchHelper] - Send");
            Init();
            if (SearchHelperCBList.ContainsKey(strUrl))
            {
                SearchHelperCBList.Remove(strUrl);
            }
            // Stored before sending so the reply has an entry to match; a second Send with the
            // same URL replaces the first delegate.
            SearchHelperCBList[strUrl] = CbFunc;

            JsonData searchHelperReq = new JsonData();
            searchHelperReq["module"] = "SearchHelper";
            searchHelperReq["func"] = "Send";

            //reqId,method,strUrl, 
            //               (headerList), (paramList), (strBody),
            //               (userData)
            JsonData param = new JsonData();

            // Ticks count 100 ns, so dividing by 10000 gives milliseconds from the subtracted
            // offset; two Sends in the same millisecond get the same id.
            long reqId = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
            param["reqId"] = reqId.ToString();
            param["method"] = method;
            param["strUrl"] = strUrl;
            // Each optional part is added only when set, and strBody only when not empty, so unset
            // parts are absent from the message.
            if (headerList != null)
                param["headerList"] = headerList;
            if (paramList != null)
                param["paramList"] = paramList;
            if (userData != null)
                param["userData"] = userData;
            if (strBody != "")
                param["strBody"] = strBody;
            searchHelperReq["params"] = param;

            // No callback is passed here; the reply arrives later through SearchHelperCallback.
            WebsocketConnection.SendAsync(searchHelperReq.ToString(), null);

            SealLogger.E("[searchHelper] - request id: " + reqId.ToString());
            return reqId.ToString();
        }

        public static void Cancel(string reqId)
        {
            SealLogger.E("[searchHelper] - cancel id: " + reqId);
            Init();

            JsonData searchHelperReq = new JsonData();
            searchHelperReq["module"] = "SearchHelper";
            searchHelperReq["func"] = "Cancel";

            JsonData param = new JsonData();
            // This id is the string returned by Send, sent under the lowercase key "reqid".
            param["reqid"] = reqId;
            searchHelperReq["params"] = param;

            WebsocketConnection.SendAsync(searchHelperReq.ToString(), null);
        }
    }
}
