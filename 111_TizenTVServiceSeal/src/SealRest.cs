using System;
using Tizen;
using LitJson;
using System.Collections.Generic;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// All state in this class is static and shared, so one message template serves every request.
    /// Headers, body and params set before a Send stay in place for later Sends until they are
    /// cleared. Concurrent callers can overwrite each other's settings.
    /// </summary>
    public class SealRest
    {
        /// <summary>
        /// This is the request template. Every Send serializes the whole object, so any field left
        /// over from an earlier call is sent again.
        /// </summary>
        private static JsonData JOSendMsg = new JsonData();
        private static string strUrlParam = "";
        private static bool bRegistered = false;
        // List of delegate references for our App CB
        public delegate void CallbackDelegate(JsonData InValue);
        /// <summary>
        /// Callbacks are keyed by request URL, not by request id. A second Send to the same URL
        /// replaces the earlier callback, and both responses then go to the newer one.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> RestCBList = new Dictionary<string, CallbackDelegate>();

        // List of delegate references for string return
        public delegate void CallbackDelegateString(string InValue);
        private static Dictionary<string, CallbackDelegateString> RestStringCBList = new Dictionary<string, CallbackDelegateString>();

        /// <summary>
        /// This builds the full message shape once. Later setters only assign into "params", so
        /// they depend on these nested objects already existing.
        /// </summary>
        private static void initSendMsg()
        {
            JOSendMsg["module"] = "";
            JOSendMsg["func"] = "";

            JOSendMsg["params"] = new JsonData();

            JOSendMsg["params"]["retry"] = 0;
            JOSendMsg["params"]["interval"] = 0;
            JOSendMsg["params"]["body"] = "";
            JOSendMsg["params"]["param"] = "";
            JOSendMsg["params"]["headerList"] = new JsonData();
            // SetJsonType marks headerList as an array, so it serializes as [] even while empty.
            // Without this, Add and Clear on an empty list would not behave as an array.
            JOSendMsg["params"]["headerList"].SetJsonType(JsonType.Array);

            JOSendMsg["params"]["smartHdParam"] = new JsonData();
            JOSendMsg["params"]["smartHdParam"]["isUse"] = true;
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = false;
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = new JsonData();
            JOSendMsg["params"]["reqId"] = "";
            JOSendMsg["params"]["requrl"] = "";
            JOSendMsg["params"]["Method"] = "";
            JOSendMsg["params"]["strReqUrlKey"] = "";
        }

        #region public method
        /// <summary>
        /// This runs once per process, guarded by bRegistered. Calling it again does not reset the
        /// template or register a second websocket callback.
        /// </summary>
        public static void init()
        {
            if (false == bRegistered)
            {
                initSendMsg();

                SealLogger.D("SealRest - register callback!\n");
                // register callback
                WebsocketConnection.SetCallback("RestResponse", RestCallback);
                bRegistered = true;
            }
        }

        /// DecodeUrlString ///////////////////////////////////////////////////////////////////////
        /// - function  : Decodes a URL string                                                ///
        /// - Parameter : string (URL)                                                        ///
        ///1///string (Decoded URL content)////////////////////////////////////////////////////1///
        private static string DecodeUrlString(string url)
        {
            string newUrl;
            while ((newUrl = Uri.UnescapeDataString(url)) != url)
                url = newUrl;
            return newUrl;
        }
        /// RestCallback ///////////////////////////////////////////////////////////////////////
        /// - function  : Calls the back function for the module                              ///
        /// - Parameter : JsonData (string buffer containing the request URL and response)    ///
        ///1///none///////////////////////////////////////////////////////////////////////////1///
        private static string RestCallback(JsonData RetValue)
        {
            //Read the URL
            string strReqURL = RetValue["rsp"]["requrl"].ToString();

            SealLogger.E("SealRest - RestCallback reqURL = " + strReqURL);

            if (RestCBList.ContainsKey(strReqURL))
            {
                SealLogger.D("SealRest - will invoke the CB that app set");

                //It is JSON format
                JsonData JODat = RetValue["rsp"];

                //Call the invoke functions
                RestCBList[strReqURL].Invoke(JODat);
            }
            else if (RestStringCBList.ContainsKey(strReqURL))
            {
                SealLogger.D("SealRest - will invoke the CB that app set");

                //It is Sring format
                String strDat = RetValue["rsp"].ToString();

                //Handle the url encoding
                string strGot = DecodeUrlString(strDat);

                //Call the invoke functions
                RestStringCBList[strReqURL].Invoke(strGot);
            }
            // The empty return value is what the websocket callback signature requires. The
            // response payload is not passed back through it.
            return "";
        }

        /// <summary>
        /// API for setting the timeout and retry time
        /// </summary>
        /// <param name="interval">set the timeout</param>
        /// <param name="retry">set the retry time</param>
        public static void SetTimeout(int interval, int retry)
        {
            JOSendMsg["params"]["retry"] = retry;
            JOSendMsg["params"]["interval"] = interval / 1000;
        }

        /// <summary>
        /// API for setting the smartHub J-V2 header info
        /// </summary>
        /// <param name="isUse">True if the header is enabled</param>
        /// <param name="isPSID">True if PSID is being used in place of duid</param>
        /// <param name="clientVersion">Sets the client version to use</param>
        public static void SetSmartTVHeader(bool isUse, bool isPSID, string clientVersion)
        {
            JOSendMsg["params"]["smartHdParam"]["isUse"] = isUse;
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = isPSID;
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = clientVersion;
        }

        /// <summary>
        /// API for setting the header info
        /// </summary>
        /// <param name="key">Specify the key field name for the header</param>
        /// <param name="value">Specify the content corresponding to the header key</param>
        public static void SetHeader(string key, string value)
        {
            // Each header is stored as a single "key: value" string. Duplicate keys are not
            // merged.
            string strMessage = key + ": " + value;

            if (JOSendMsg["params"]["headerList"].Count > 0)
            {
                JOSendMsg["params"]["headerList"].Add(strMessage);
            }
            else
            {
                JOSendMsg["params"]["headerList"].Add(strMessage);
            }
        }

        /// <summary>
        /// API for initializing the headerList info
        /// </summary>
        public static void ClearHeader()
        {
            if (JOSendMsg["params"]["headerList"].Count > 0)
            {
                JOSendMsg["params"]["headerList"].Clear();
            }
        }

        /// <summary>
        /// API for setting the body info which is only used by POST and DELETE commands
        /// </summary>
        /// <param name="value">Specify the content corresponding to the body</param>
        public static void SetBody(string value)
        {
            JOSendMsg["params"]["body"] = value;
        }

        /// <summary>
        /// API for initializing the body info
        /// </summary>
        public static void ClearBody()
        {
            JOSendMsg["params"]["body"] = "";
        }

        /// <summary>
        /// API for setting the param which can be longer than normal browsers or webproxy would normally allow
        /// </summary>
        /// <param name="key">Specify the key field name for the param</param>
        /// <param name="value">Specify the content corresponding to the param key</param>
        public static void SetParam(string key, string value)
        {
            // Parameters accumulate across calls, joined with "&", until ClearParam runs. Only the
            // value is percent-escaped, so a key containing "&" or "=" is sent as it is. For
            // example, SetParam("a","x y") then SetParam("b","1") gives "a=x%20y&b=1".
            if (strUrlParam.Length > 0)
            {
                strUrlParam += "&";
            }

            strUrlParam += key;
            strUrlParam += "=";
            strUrlParam += Uri.EscapeDataString(value);

            JOSendMsg["params"]["param"] = strUrlParam;
        }

        /// <summary>
        /// API for setting the Request URL Key
        /// </summary>
        /// <param name="strKey">specify the URL key if Wake On Lan is to be used</param>
        public static void SetReqUrlKey(string strKey)
        {
            JOSendMsg["params"]["strReqUrlKey"] = strKey;
        }

        /// <summary>
        /// API for initializing the param info
        /// </summary>
        public static void ClearParam()
        {
            //block info
            strUrlParam = "";

            //initial sendmsg
            JOSendMsg["module"] = "";
            JOSendMsg["func"] = "";

            JOSendMsg["params"]["param"] = "";
            JOSendMsg["params"]["body"] = "";
            JOSendMsg["params"]["requrl"] = "";
            JOSendMsg["params"]["Method"] = "";
            JOSendMsg["params"]["reqId"] = "";
            JOSendMsg["params"]["smartHdParam"]["isUse"] = true;
            JOSendMsg["params"]["smartHdParam"]["isPSID"] = false;
            // This resets clientVersion to an empty string, not the empty JsonData object that
            // initSendMsg sets.
            JOSendMsg["params"]["smartHdParam"]["clientVersion"] = "";
            JOSendMsg["params"]["strReqUrlKey"] = "";
        }

        /// <summary>
        /// API for REST HTTP Request
        /// </summary>
        /// <param name="reqURL">The address of URL</param>
        /// <param name="method">HTTP methods, such as GET, POST and DELETE</param>
        /// <param name="CbFunc">The callback. When the REST response is back, this callback will be invoked.</param>
        /// <returns>Request id of response</returns>
        public static string Send(string reqURL, string method, CallbackDelegate CbFunc)
        {
            // init must run before the callback is stored, because responses are routed only after
            // RestCallback has been registered.
            init();

            if (RestCBList.ContainsKey(reqURL))
            {
                RestCBList.Remove(reqURL);
            }
            RestCBList[reqURL] = CbFunc;

            JOSendMsg["module"] = "REST";
            JOSendMsg["func"] = "send";

            JOSendMsg["params"]["requrl"] = reqURL;
            JOSendMsg["params"]["Method"] = method;

            //Calculate
            DateTime nowDate = DateTime.Now;
            nowDate = nowDate.ToUniversalTime();
            // The request id is the Unix time in milliseconds followed by three random digits.
            // Next(100, 999) gives a value from 100 to 998. For example, 1700000000000 followed by
            // 512 gives "1700000000000512". Two requests in the same millisecond can still get the
            // same id.
            Int64 time = (nowDate.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerMillisecond;
            // A new Random is created for each call. On .NET Framework it is seeded from the
            // clock, so calls made close together can draw the same number.
            Random r = new Random();
            int random = r.Next(100, 999);
            string strSeq = time.ToString() + random.ToString();
            JOSendMsg["params"]["reqId"] = strSeq;

            SealLogger.D("Send reqID = " + strSeq);

            string strMessage = JOSendMsg.ToString();
            // Only the message length is logged on every Send.
            SealLogger.D("strMessage length = " + strMessage.Length);

            // Sending is fire-and-forget. The id is returned before any response arrives and can
            // be passed to cancel.
            WebsocketConnection.SendAsync(strMessage);

            return strSeq;
        }

        /// <summary>
        /// API for REST HTTP Request
        /// </summary>
        /// <param name="reqURL">The address of URL</param>
        /// <param name="method">HTTP methods, such as GET, POST and DELETE</param>
        /// <param name="CbFunc">The callback. When the REST response is back, this callback will be invoked. The response will convert to string type automatically by system.</param>
        /// <returns>Request id of response</returns>
        public static string Send(string reqURL, string method, CallbackDelegateString CbFunc)
        {
            init();

            if (RestStringCBList.ContainsKey(reqURL))
            {
                RestStringCBList.Remove(reqURL);
            }
            RestStringCBList[reqURL] = CbFunc;

            JOSendMsg["module"] = "REST";
            JOSendMsg["func"] = "send";

            JOSendMsg["params"]["requrl"] = reqURL;
            JOSendMsg["params"]["Method"] = method;

            //Calculate a timestamp
            DateTime nowDate = DateTime.Now;
            nowDate = nowDate.ToUniversalTime();
            Int64 time = (nowDate.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / TimeSpan.TicksPerMillisecond;
            Random r = new Random();
            int random = r.Next(100, 999);
            string strTimestamp = time.ToString() + random.ToString();
            JOSendMsg["params"]["reqId"] = strTimestamp;

            SealLogger.D("timestamp = " + strTimestamp);

            string strMessage = JOSendMsg.ToString();
            SealLogger.D("strMessage length = " + strMessage.Length);

            WebsocketConnection.SendAsync(strMessage);

            return strTimestamp;
        }

        /// <summary>
        /// API for Cancel a HTTP Request
        /// </summary>
        /// <param name="reqId">the request id will be provided by the appropriate 'Rest_Send' command</param>
        public static void cancel(string reqId)
        {
            CommandObject command = new CommandObject();
            command.SetModule("REST");
            command.SetFunction("cancel");
            // The key here is lowercase "reqid", while Send stores the id under "reqId". The
            // callback registered for the URL stays in its list.
            command.AddParameters("reqid", reqId);

            //Send Data
            WebsocketConnection.SendAsync(command.GetCommand());

            SealLogger.D("SEAL_CS_TEST - cancel request : ");
        }

        /// <summary>
        /// API for getting the json string
        /// </summary>
        /// <returns>return the json string which should be sent to server</returns>
        public static string GetMsg()
        {
            string strMessage = JOSendMsg.ToString();
            return strMessage;
        }
        #endregion
    }
}
