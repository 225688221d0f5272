/*
 * Sends REST requests through the IPC channel that SendMsg picks for the TV product year, and
 * matches their asynchronous replies back to caller callbacks. A single shared JsonData template,
 * JOSendMsg, collects headers, body, query parameters and smart-header settings from the Set and
 * Clear methods. Send stamps that template with the URL, method, retry values and a fresh request
 * id before sending it. Each request id is kept in RestReqList with a snapshot of the sent JSON,
 * so RestCallback can resend it on status "28" before handing the reply to the callback registered
 * for its requrl. Set calls therefore affect every later Send until they are cleared.
 */
using System;
using System.Collections.Generic;
using LitJson;

using Log = Tizen.Log;

namespace Tizen.TV.Service.Seal
{
    public class SealRest
    {
        /// <summary>
        /// RestConfig is a struct, so storing it in RestReqList copies it: later changes to
        /// restConfigSetting do not reach requests already sent, and an entry can only be updated
        /// by writing a whole new value back.
        /// </summary>
        private struct RestConfig
        {
            public int retryCount, retryInterval, triedCount;
            public RetryType type;
            public string url, method, message;

            /// <summary>
            /// A new config starts with triedCount 0 and empty url, method and message; Send fills
            /// these in before storing it.
            /// </summary>
            public RestConfig(int inRetryCount, int inRetryInterval, RetryType inType = RetryType.DEFAULT)
            {
                retryCount = inRetryCount;
                retryInterval = inRetryInterval;
                triedCount = 0;
                type = inType;
                url = "";
                method = "";
                message = "";
            }
        }

        /// <summary>
        /// Shared request template: Send and the Set and Clear methods all write into this one
        /// object, so state left by one request carries into the next.
        /// </summary>
        static JsonData JOSendMsg = new JsonData();
        static string className = "Rest";

        /// <summary>
        /// Runs only from init; headerList is marked as an array so SetHeader appends headers as
        /// array elements.
        /// </summary>
        private static void initSendMsg()
        {
            // default setting 
            JOSendMsg["module"] = "REST";
            JOSendMsg["func"] = "";

            JOSendMsg["params"] = new JsonData();

            // Send overwrites retry, interval and timeout with restConfigSetting values (3 and 10
            // by default), so these numbers last only until the first Send.
            JOSendMsg["params"]["retry"] = 3;
            JOSendMsg["params"]["interval"] = 10000;
            JOSendMsg["params"]["timeout"] = 10000;
            JOSendMsg["params"]["body"] = "";
            JOSendMsg["params"]["param"] = "";         //free text.link~&a=b
            JOSendMsg["params"]["headerList"] = new JsonData();

            JOSendMsg["params"]["headerList"].SetJsonType(JsonType.Array);   //array
            JOSendMsg["params"]["smartHdParam"] = new JsonData();
            JOSendMsg["params"]["smartHdParam"]["isUse"] = true;       //bool
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = false;     //bool
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = new JsonData();
            JOSendMsg["params"]["reqId"] = "";
            JOSendMsg["params"]["requrl"] = "";
            JOSendMsg["params"]["Method"] = "";
            JOSendMsg["params"]["strReqUrlKey"] = "";
        }
        public static void init()
        {
            SealLogger.D("SealRest - init");

            // The bRegistered guard makes the init call inside every Send cheap, and keeps
            // initSendMsg from wiping headers or body set between sends.
            if (bRegistered == false)
            {
                SealLogger.D("SealRest - init");

                initSendMsg();

                SealLogger.D("SealRest - register callback!\n");
                WebsocketConnection.SetCallback("RestResponse", RestCallback);

                bRegistered = true;
            }
        }

        /// <summary>
        /// Unescapes until the string stops changing, undoing nested percent-encoding: "%2541"
        /// becomes "%41", then "A", and the loop ends when a pass returns its input unchanged.
        /// </summary>
        private static string DecodeUrlString(string url)
        {
            string newUrl;
            while ((newUrl = Uri.UnescapeDataString(url)) != url)
                url = newUrl;
            return newUrl;
        }

        private static string RestCallback(JsonData RetValue)
        {
            // Replies are matched to pending requests by rsp.id, which is the reqId that Send or
            // SendRetry put in the message.
            string reqId = RetValue["rsp"]["id"].ToString();
            string status = RetValue["rsp"]["status"].ToString();
            SealLogger.D("SealRest - RestCallback reqId = " + reqId + "// " + status + "/" + RestReqList.Count);

            if (RestReqList != null && RestReqList.ContainsKey(reqId) == true)
            {
                SealLogger.D("status:" + status + ",M:" + RestReqList[reqId].method.ToString() + ",RI:"
                        + RestReqList[reqId].retryInterval.ToString() + ",RC:" + RestReqList[reqId].retryCount.ToString()
                        + ",TC" + RestReqList[reqId].triedCount.ToString() + ",T:" + RestReqList[reqId].type.ToString()
                        + ",url:" + RestReqList[reqId].url.ToString());
            }

            // Only status "28" for a request that is still tracked is retried; a request removed
            // by cancel or already finished falls through to the callback.
            if (status == "28" && RestReqList != null && RestReqList.ContainsKey(reqId) == true)
            {
                SealLogger.D("status : 28!!!(" + RestReqList[reqId].triedCount + ")");
                // triedCount starts at 1 in Send and grows by one per retry, so tries 1 and 2 are
                // resent and the reply to try 3 goes on to the callback.
                if (RestReqList[reqId].triedCount < 3)
                {
                    // The dictionary indexer returns a copy of the struct, so its fields cannot be
                    // set in place; a new value is built with triedCount + 1 and written back
                    // before SendRetry reads it.
                    RestConfig restRetryConfig = new RestConfig(RestReqList[reqId].retryCount, RestReqList[reqId].retryInterval, RestReqList[reqId].type);
                    restRetryConfig.triedCount = RestReqList[reqId].triedCount + 1;
                    restRetryConfig.url = RestReqList[reqId].url;
                    restRetryConfig.method = RestReqList[reqId].method;
                    restRetryConfig.type = RestReqList[reqId].type;
                    restRetryConfig.message = RestReqList[reqId].message;
                    RestReqList[reqId] = restRetryConfig;

                    SendRetry(reqId, restRetryConfig.url, restRetryConfig.method, restRetryConfig.triedCount, restRetryConfig.type);
                    SealLogger.D("RETRY!!! " + RestReqList[reqId].triedCount + "/" + RestReqList[reqId].retryCount);

                    // Returning here keeps both the tracking entry and the URL callback, so the
                    // retry's reply comes back through this same path.
                    return "";
                }
            }

            // Every reply that is not retried ends tracking of its id, and Remove on an absent id
            // does nothing. The URL callback stays registered, so a later reply with the same
            // requrl calls it again.
            RestReqList.Remove(reqId);

            string reqURL = RetValue["rsp"]["requrl"].ToString();
            SealLogger.D("SealRest - RestCallback reqURL = " + reqURL);
            // Callbacks are found by the URL echoed in rsp.requrl, not by id; if both a JsonData
            // and a string callback exist for the same URL, only the JsonData one runs.
            if (RestCBList.ContainsKey(reqURL) == true)
            {
                SealLogger.D("SealRest - will invoke the CB that app set");
                JsonData jValue = RetValue["rsp"];
                RestCBList[reqURL](jValue);
            }
            else if (RestStringCBList.ContainsKey(reqURL) == true)
            {
                SealLogger.D("SealRest - will invoke the CB that app set");
                string myData = RetValue["rsp"].ToString();
                // String callbacks receive the whole rsp serialized to JSON and then fully
                // percent-decoded.
                string decodedData = DecodeUrlString(myData);
                RestStringCBList[reqURL](decodedData);
            }

            return "";
        }

        /// <summary>
        /// Takes effect for later Send calls, whose messages and RestReqList entries copy these
        /// values; SendRetry also reads them again at resend time, so a change here alters retries
        /// of requests already sent.
        /// </summary>
        public static void SetTimeout(int interval, int retry)
        {
            restConfigSetting.retryCount = retry;
            restConfigSetting.retryInterval = interval;
        }

        /// <summary>
        /// These settings stay in the template until ClearParam resets them to isUse true, isPSID
        /// false and an empty clientVersion.
        /// </summary>
        public static void SetSmartTVHeader(bool isUse, bool isPSID, string clientVersion)
        {
            JOSendMsg["params"]["smartHdParam"]["isUse"] = isUse;
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = isPSID;
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = clientVersion;
        }

        #region Send REST to network
        /// <summary>
        /// Each call appends one "key: value" string, e.g. ("Accept", "text/plain") gives "Accept:
        /// text/plain". Headers pile up across sends until ClearHeader is called, and ClearParam
        /// does not call it.
        /// </summary>
        public static void SetHeader(string key, string value)
        {
            string strHeader = key + ": " + value;

            if (JOSendMsg["params"]["headerList"].Count > 0)
            {
                JOSendMsg["params"]["headerList"].Add(strHeader);
            }
            else
            {
                JOSendMsg["params"]["headerList"].Add(strHeader);
            }
        }

        public static void ClearHeader()
        {
            if (JOSendMsg["params"]["headerList"].Count > 0)
            {
                JOSendMsg["params"]["headerList"].Clear();
            }
        }

        public static void SetBody(string value)
        {
            JOSendMsg["params"]["body"] = value;
        }

        public static void ClearBody()
        {
            JOSendMsg["params"]["body"] = "";
        }

        /// <summary>
        /// Accumulated query string, kept apart from the template so SetParam can append to it; it
        /// is copied whole into params.param after every change.
        /// </summary>
        private static string strUrlParam = "";

        /// <summary>
        /// Keys go in as given and values are escaped: SetParam("a", "b c") followed by
        /// SetParam("d", "e") gives "a=b%20c&amp;d=e".
        /// </summary>
        public static void SetParam(string key, string value)
        {
            if (strUrlParam.Length > 0)
            {
                strUrlParam += "&";
            }

            strUrlParam += key;
            strUrlParam += "=";
            strUrlParam += Uri.EscapeDataString(value);
            JOSendMsg["params"]["param"] = strUrlParam;
        }

        public static void SetReqUrlKey(string strKey)
        {
            JOSendMsg["params"]["strReqUrlKey"] = strKey;
        }

        /// <summary>
        /// Resets the per-request fields and smart-header settings but leaves headerList, retry,
        /// interval and timeout alone; module and func are set again by the next Send.
        /// </summary>
        public static void ClearParam()
        {
            strUrlParam = "";
            JOSendMsg["module"] = "";
            JOSendMsg["func"] = "";
            JOSendMsg["params"]["param"] = "";
            JOSendMsg["params"]["body"] = "";
            JOSendMsg["params"]["requrl"] = "";
            JOSendMsg["params"]["Method"] = "";
            JOSendMsg["params"]["reqId"] = "";

            JOSendMsg["params"]["smartHdParam"]["isUse"] = true;       //bool
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = false;     //bool
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = "";
            JOSendMsg["params"]["strReqUrlKey"] = "";
        }

        private static bool bRegistered = false;
        private static Dictionary<string, CallbackDelegate> RestCBList = new Dictionary<string, CallbackDelegate>();
        private static Dictionary<string, CallbackDelegateString> RestStringCBList = new Dictionary<string, CallbackDelegateString>();

        public delegate void CallbackDelegate(JsonData InValue);
        public delegate void CallbackDelegateString(string InValue);

        public enum RetryType
        {
            DEFAULT = 0,
            SMART = 1,
        }

        /// <summary>
        /// Pending requests by reqId, each holding the tries so far and the JSON snapshot used for
        /// resending; an entry leaves on a final reply or on cancel.
        /// </summary>
        static private Dictionary<string, RestConfig> RestReqList = new Dictionary<string, RestConfig>();
        /// <summary>
        /// Template for per-request configs: SetTimeout sets its retry values, and Send fills in
        /// its other fields before copying it into RestReqList.
        /// </summary>
        static private RestConfig restConfigSetting = new RestConfig(3, 10, RetryType.DEFAULT);

        /// <summary>
        /// Rebuilds the request from the stored snapshot rather than from JOSendMsg, so headers,
        /// body and params set after the original Send do not leak into the retry. The retryCount
        /// argument is the try number: with SMART the timeout grows with it (interval 10000 on try
        /// 3 gives 30000), while DEFAULT keeps 10000.
        /// </summary>
        private static void SendRetry(string reqID, string reqURL, string method, int retryCount, RetryType type)
        {
            JsonData retryMsg = JsonMapper.ToObject(RestReqList[reqID].message);
            retryMsg["module"] = "REST";
            retryMsg["func"] = "send";
            retryMsg["params"]["requrl"] = reqURL;
            retryMsg["params"]["Method"] = method;
            retryMsg["params"]["retry"] = restConfigSetting.retryCount;
            retryMsg["params"]["interval"] = restConfigSetting.retryInterval;

            string sendMessage;
            int timeOut = restConfigSetting.retryInterval;
            if (type == RetryType.SMART)
            {
                timeOut *= retryCount;
            }

            retryMsg["params"]["timeout"] = timeOut;

            retryMsg["params"]["reqId"] = reqID;

            SealLogger.D("Send reqID = " + reqID);
            sendMessage = retryMsg.ToJson();
            SendMsg(sendMessage);
        }

        /// <summary>
        /// Defaults to RetryType.DEFAULT, whose retry timeout does not grow with the try number.
        /// </summary>
        public static string Send(string reqURL, string method, CallbackDelegate CbFunc)
        {
            return Send(reqURL, method, CbFunc, RetryType.DEFAULT);
        }

        public static string Send(string reqURL, string method, CallbackDelegate CbFunc, RetryType inType)
        {
            SealLogger.D("Send IN!");

            init();
            SealLogger.D("Send init finish!");

            // One callback is kept per URL, so a second Send to the same URL replaces the first
            // callback, and replies to both requests go to the newer one.
            if (RestCBList.ContainsKey(reqURL) == true)
            {
                RestCBList.Remove(reqURL);
            }

            RestCBList[reqURL] = CbFunc;

            JOSendMsg["module"] = "REST";
            JOSendMsg["func"] = "send";
            JOSendMsg["params"]["requrl"] = reqURL;
            JOSendMsg["params"]["Method"] = method;
            JOSendMsg["params"]["retry"] = restConfigSetting.retryCount;
            JOSendMsg["params"]["interval"] = restConfigSetting.retryInterval;
            JOSendMsg["params"]["timeout"] = restConfigSetting.retryInterval;

            string sendMessage;

            SealLogger.D("Send init JOSendMsg");

            // The id is the current Unix time in milliseconds followed by a random number from 100
            // to 998, since Random.Next excludes its upper bound; 5000 and 123, for example, give
            // "5000123".
            DateTime foo = DateTime.Now;
            foo = foo.ToUniversalTime();
            long unixTime = ((DateTimeOffset)foo).ToUnixTimeMilliseconds();
            string t_value = unixTime.ToString();

            //timestamp + random number(three digitals)
            Random rand = new Random();
            int number = rand.Next(100, 999);
            string timeStamp = t_value + number.ToString();

            JOSendMsg["params"]["reqId"] = timeStamp;

            SealLogger.D("Send reqID = " + timeStamp);


            restConfigSetting.triedCount = 1;
            restConfigSetting.url = reqURL;
            restConfigSetting.method = method;
            restConfigSetting.type = inType;
            // The snapshot is taken after reqId is set, so a resend built from it keeps the
            // original id, headers, body and params.
            restConfigSetting.message = JOSendMsg.ToJson();

            // Dictionary.Add throws if the id is already present, which happens when two sends in
            // the same millisecond draw the same number.
            RestReqList.Add(timeStamp, restConfigSetting);

            SealLogger.D("RestReqList Count = " + RestReqList.Count);

            if (RestReqList != null && RestReqList.ContainsKey(timeStamp) == true)
            {
                SealLogger.D("new send, M:" + RestReqList[timeStamp].method.ToString() + ",RI:"
                        + RestReqList[timeStamp].retryInterval.ToString() + ",RC:" + RestReqList[timeStamp].retryCount.ToString()
                        + ",TC" + RestReqList[timeStamp].triedCount.ToString() + ",T:" + RestReqList[timeStamp].type.ToString()
                        + ",url:" + RestReqList[timeStamp].url.ToString());
            }


            sendMessage = JOSendMsg.ToString();
            SendMsg(sendMessage);

            // The returned id is the value that cancel expects.
            return timeStamp;
        }

        public static string Send(string reqURL, string method, CallbackDelegateString CbFunc)
        {
            return Send(reqURL, method, CbFunc, RetryType.DEFAULT);
        }

        /// <summary>
        /// Same flow as the JsonData overload, but the reply reaches CbFunc as decoded text through
        /// RestStringCBList.
        /// </summary>
        public static string Send(string reqURL, string method, CallbackDelegateString CbFunc, RetryType inType)
        {
            init();

            if (RestStringCBList.ContainsKey(reqURL) == true)
            {
                RestStringCBList.Remove(reqURL);
            }

            RestStringCBList[reqURL] = CbFunc;


            JOSendMsg["module"] = "REST";
            JOSendMsg["func"] = "send";
            JOSendMsg["params"]["requrl"] = reqURL;
            JOSendMsg["params"]["Method"] = method;
            JOSendMsg["params"]["retry"] = restConfigSetting.retryCount;
            JOSendMsg["params"]["interval"] = restConfigSetting.retryInterval;
            JOSendMsg["params"]["timeout"] = restConfigSetting.retryInterval;

            string sendMessage;

            DateTime foo = DateTime.Now;
            foo = foo.ToUniversalTime();
            long unixTime = ((DateTimeOffset)foo).ToUnixTimeMilliseconds();
            string t_value = unixTime.ToString();

            //timestamp + random number(three digitals)
            Random rand = new Random();
            int number = rand.Next(100, 999);
            string timeStamp = t_value + number.ToString();

            JOSendMsg["params"]["reqId"] = timeStamp;

            SealLogger.D("timestamp = " + timeStamp);


            restConfigSetting.triedCount = 1;
            restConfigSetting.url = reqURL;
            restConfigSetting.method = method;
            restConfigSetting.type = inType;
            restConfigSetting.message = JOSendMsg.ToJson();
            RestReqList.Add(timeStamp, restConfigSetting);

            sendMessage = JOSendMsg.ToString();
            SendMsg(sendMessage);

            return timeStamp;
        }

        /// <summary>
        /// Picks the transport by TV product year: year 22 uses the TIDL proxy when it is
        /// connected, year 23 uses PISAClient when it reports initialized, and year 22 or earlier
        /// falls back to the websocket when Seal is initialized. Anything else, such as year 23
        /// with PISAClient not ready or any later year, is logged and dropped without a callback.
        /// </summary>
        private static void SendMsg(string SendMessage)
        {
            SealLogger.D("---------------------- SendMsg length: " + SendMessage.Length);

            if ( WebsocketConnection.GetTVProductYear() == 22 && Tizen.TV.Service.SealIPC.SealTidlProxy.IsConnected() )
            {
                SealLogger.D("-------------------------- SealTidlProxy connected ---------------------");
                Tizen.TV.Service.SealIPC.SealTidlProxy.SendAsync(className, SendMessage, null);
            }
            else if( WebsocketConnection.GetTVProductYear() == 23 && Tizen.TV.Service.SealIPC.PISAClient.CheckSealInitStatus() == true )
            {
                Tizen.TV.Service.SealIPC.PISAClient.SendAsync(className, SendMessage, null);
            }
            else if (WebsocketConnection.GetTVProductYear() <= 22 && WebsocketConnection.CheckSealInitStatus() == true)
            {
                WebsocketConnection.SendAsync(SendMessage, null);
            }
            else
            {
                SealLogger.D("--------------------------- SendMsg Error ---------------------");
            }
        }

        /// <summary>
        /// Removing the id first means a later status "28" reply is not retried; the cancel command
        /// is still sent even if the id was not tracked.
        /// </summary>
        public static void cancel(string reqId)
        {
            if (RestReqList != null && RestReqList.ContainsKey(reqId) == true)
            {
                RestReqList.Remove(reqId);
            }

            CommandObject cmd = new CommandObject();

            cmd.SetModule(className);
            cmd.SetFunction("cancel");
            cmd.AddParameters("reqid", reqId);

            SendMsg(cmd.GetCommand());

            SealLogger.D("SEAL_CS_TEST - cancel request : ");
        }

        /// <summary>
        /// Returns the template as it now stands, including whatever the last Send or Set call left
        /// in it.
        /// </summary>
        public static string GetMsg()
        {
            return JOSendMsg.ToString();
        }
        #endregion
    }
}
