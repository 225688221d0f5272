using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Provides the functions to control AdAgent.
    /// </summary>
    public class SealAdAgent
    {
        /// <summary>
        /// IDCallback delegate
        /// </summary>
        public delegate void CallbackDelegate(int responseEvent, JsonData InValue);

        //ADEXEC, execute paramurator
        public const int AD_EXEC_REQUEST = 0;               //ADDATA_EXEC_REQUEST Ad request
        public const int AD_EXEC_CLICK = 1;                 //ADDATA_EXEC_CLICK Ad click
        public const int AD_EXEC_REPORT_IMPRESSION = 2;     //ADDATA_EXEC_REPORT_IMPRESSION Ad report impression
        public const int AD_EXEC_REPORT_HOVER = 3;          //ADDATA_EXEC_REPORT_HOVER Ad report raw click(hover)
        public const int AD_EXEC_REPORT_CLOSE = 4;          //ADDATA_EXEC_REPORT_CLOSE Ad report close
        public const int AD_EXEC_IS_AVAILABLE = 5;          //Ad check is available

        // Callback for executing AD
        public const int ADAG_REQUEST_RESULT = 997;          //ADAG_REQUEST_RESULT (request result)
        public const int ADAG_REQUEST_SUCESS = 998;          //ADAG_REQUEST_SUCESS (request success)
        public const int ADAG_REQUEST_FAILED = 999;          //ADAG_REQUEST_FAILED (request failed)

        public const int ADAG_EVENT_IS_AVAILABLE = 1000;     //ADAG_EVENT_IS_AVAILABLE (AD is availiable)
        public const int ADAG_EVENT_IS_UNAVAILABLE = 1001;   //ADAG_EVENT_IS_UNAVAILABLE (AD is unavailiable)
        public const int ADAG_EVENT_REQUEST_SUCESS = 1002;   //ADAG_EVENT_REQUEST_SUCESS (Ad request success)
        public const int ADAG_EVENT_REQUEST_FAIL = 1003;     //ADAG_EVENT_REQUEST_FAIL (Ad request failed)
        public const int ADAG_EVENT_REPORT_SUCESS = 1004;    //ADAG_EVENT_REPORT_SUCESS (report success)
        public const int ADAG_EVENT_REPORT_FAIL = 1005;      //ADAG_EVENT_REPORT_FAIL (report fail)
        public const int ADAG_EVENT_LAUNCH_SUCESS = 1006;    //ADAG_EVENT_LAUNCH_SUCESS (Ad launch success)
        public const int ADAG_EVENT_LAUNCH_FAIL = 1007;      //ADAG_EVENT_LAUNCH_FAIL (Ad launch fail - should be explicit failure.)
        public const int ADAG_EVENT_THUMBNAIL_SUCESS = 1008; //ADAG_EVENT_THUMBNAIL_SUCESS (response from renderADThumbnail)
        public const int ADAG_EVENT_THUMBNAIL_FAIL = 1009;   //ADAG_EVENT_THUMBNAIL_FAIL (response from renderADThumbnail)

        //static
        private static bool sendFlag = false; //for 1 on 1 response

        private static bool bRegistered = false; //callback registration flag

        private static Dictionary<string, CallbackDelegate> ADCBList = new Dictionary<string, CallbackDelegate>();//Callback Dictionary

        /// <summary>
        /// Registers the shared callback once per process; later calls skip it because bRegistered
        /// stays true for the life of the class.
        /// </summary>
        private static void init()
        {
            if (!bRegistered)
            {
                SealLogger.E("SealAdAgent - register callback!\n");
                WebsocketConnection.SetCallback("ADAgentCallback", ADCallback);
                bRegistered = true;
            }
        }

        private static string ADCallback(JsonData RetValue)
        {
            // Every reply must carry a "req" key; that value selects which stored callback
            // receives the result.
            String sReq = RetValue["req"].ToString();

            SealLogger.E("SealAdagent - ADCallback req = " + sReq);

            // sendFlag is set only by an exec type 0 request, so only that kind of call gets a
            // success or error callback here.
            if (sendFlag == true)
            {
                SealLogger.D("sendFlag is true");
                // The flag is cleared before dispatch, so a second reply for the same request
                // falls through to the failure branch.
                sendFlag = false;

                if (ADCBList.ContainsKey(sReq))
                {
                    if (RetValue["rsp"].ToString() == "error")
                    {
                        SealLogger.D("error in");
                        ADCBList[sReq](ADAG_REQUEST_FAILED, null);
                    }
                    else
                    {
                        SealLogger.D("success in");
                        ADCBList[sReq](ADAG_REQUEST_SUCESS, RetValue["rsp"]);
                    }
                }
            }
            else//sendFlag = false
            {
                SealLogger.D("sendFlag is false.");
                sendFlag = false;
                // Unlike the branch above, this indexes the dictionary without checking the key,
                // so a "req" with no stored callback throws.
                ADCBList[sReq](ADAG_REQUEST_FAILED, null);
            }
            return "";
        }

        public static void AdExecute(string strADData, CallbackDelegate CbFunc)
        {
            init();
            // The ad data is parsed here only to read the exec type; the raw string is what gets
            // sent below.
            JsonData RawCmd = JsonMapper.ToObject(strADData);

            //***************            execute type check              ************************
            if (RawCmd != null &&
              RawCmd.ContainsKey("param_exec_type") &&
              RawCmd["param_exec_type"] != null &&
              RawCmd["param_exec_type"].ToString() == "0")// 0 : AD_EXEC_REQUEST
            {
                SealLogger.D("param_exec_type is 0");

                // Only a request (exec type "0") sets sendFlag; it stays set until a reply arrives.
                if (sendFlag == true)
                {//if the request except response such as impression, click and raw click...
                    SealLogger.D("sendFlag is true !!!");
                    sendFlag = true;
                }
                else
                {//response request
                    SealLogger.D("sendFlag is false !!! set flag true");
                    sendFlag = true;
                }
            }//if
            else
            {
                SealLogger.D("param_exec_type is not 0");
            }

            // Only one "adExecute" callback is kept; each call replaces the previous one, so
            // overlapping calls share the newest callback.
            if (ADCBList.ContainsKey("adExecute"))
            {
                ADCBList.Remove("adExecute");
            }

            ADCBList["adExecute"] = CbFunc;

            CommandObject obj = new CommandObject();
            obj.SetModule("ADAgent");
            obj.SetFunction("adExecute");
            // The caller's JSON becomes the whole params object, so it must be a valid JSON object
            // string.
            obj.SetParameters(strADData);
            WebsocketConnection.SendAsync(obj.GetCommand());
        }

        public static void AdFinalize()
        {
            SealLogger.D("AdAgent - AdFinalize()");
            CommandObject obj = new CommandObject();
            obj.SetModule("ADAgent");
            obj.SetFunction("adFinalize");
            WebsocketConnection.SendAsync(obj.GetCommand());
        }
    }
}
