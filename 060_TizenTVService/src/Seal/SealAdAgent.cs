/*
 * Sends ad-agent commands over the websocket connection and routes the replies back to a caller's
 * delegate. On first use, AdExecute registers ADCallback through init. It then stores the caller's
 * delegate under "adExecute" and sends the command without waiting. ADCallback finds the delegate
 * by the reply's "req" value, and the static sendFlag tells it whether a request is outstanding.
 * All state is static, so only the latest delegate is kept.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    // Ad
    public class SealAdAgent
    {
        /// <summary>
        /// Exec type codes. AdExecute compares the ad data's "param_exec_type" as text against "0",
        /// the AD_EXEC_REQUEST value.
        /// </summary>
        public const int AD_EXEC_REQUEST 				= 0;
        public const int AD_EXEC_CLICK 					= 1;
        public const int AD_EXEC_REPORT_IMPRESSION      = 2;
        public const int AD_EXEC_REPORT_HOVER           = 3;
        public const int AD_EXEC_REPORT_CLOSE           = 4;
        public const int AD_EXEC_IS_AVAILABLE	        = 5;

        /// <summary>
        /// Codes passed to the caller's delegate. ADCallback uses only ADAG_REQUEST_SUCESS and
        /// ADAG_REQUEST_FAILED.
        /// </summary>
        public const int ADAG_REQUEST_RESULT			= 997;
        public const int ADAG_REQUEST_SUCESS            = 998;
        public const int ADAG_REQUEST_FAILED			= 999;
        public const int ADAG_EVENT_IS_AVAILABLE 		= 1000;
        public const int ADAG_EVENT_IS_UNAVAILABLE      = 1001;
        public const int ADAG_EVENT_REQUEST_SUCESS      = 1002;
        public const int ADAG_EVENT_REQUEST_FAIL        = 1003;
        public const int ADAG_EVENT_REPORT_SUCESS       = 1004;
        public const int ADAG_EVENT_REPORT_FAIL         = 1005;
        public const int ADAG_EVENT_LAUNCH_SUCESS       = 1006;
        public const int ADAG_EVENT_LAUNCH_FAIL         = 1007;
        public const int ADAG_EVENT_THUMBNAIL_SUCESS    = 1008;
        public const int ADAG_EVENT_THUMBNAIL_FAIL      = 1009;

        private static bool sendFlag = false;

        /// <summary>
        /// Makes sure the websocket callback is registered only on the first AdExecute call, not
        /// once per request.
        /// </summary>
        private static bool bRegistered = false;
        private static void init()
        {
            if(bRegistered == false){
                SealLogger.D("SealAdAgent - register callback!\n");
                WebsocketConnection.SetCallback("ADAgentCallback", new WebsocketConnection.ReceiveDelegate(ADCallback));
                bRegistered = true;
            }
        }

        public delegate void CallbackDelegate(int responseEvent, JsonData InValue);
        /// <summary>
        /// AdExecute only ever writes the "adExecute" key.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> ADCBList= new Dictionary<string,CallbackDelegate>();

        private static String ADCallback(JsonData RetValue)
        {
            String strTemp = RetValue["req"].ToString();
            SealLogger.D("SealAdagent - ADCallback req = " + strTemp);

            // A reply that arrives while a request is outstanding clears the flag. If "rsp" is the
            // string "error", it reports ADAG_REQUEST_FAILED; otherwise it passes the "rsp" data
            // with ADAG_REQUEST_SUCESS.
            if(sendFlag == true){
                SealLogger.D("sendFlag is true");
                sendFlag = false;
                if(ADCBList.ContainsKey(strTemp)){
                    if(RetValue["rsp"].ToString() == "error"){
                        SealLogger.D("error in");
                        ADCBList[strTemp].Invoke(ADAG_REQUEST_FAILED, null);
                    }
                    else{
                        SealLogger.D("success in");
                        ADCBList[strTemp].Invoke(ADAG_REQUEST_SUCESS, RetValue["rsp"]);
                    }
                }
            }
            else{
                // A reply with no outstanding request, such as one to a non-request exec type, is
                // reported as failed.
                SealLogger.D("sendFlag is false.");
                sendFlag = false;
                ADCBList[strTemp].Invoke(ADAG_REQUEST_FAILED, null);
            }

            return "";
        }


        // Ad
        public static void AdExecute(String strADData, CallbackDelegate CbFunc)
        {
            init();
            // strADData must be JSON text. Malformed text throws here, before the delegate is
            // stored or anything is sent.
            JsonData adJson = JsonMapper.ToObject(strADData);
            // Only a request (exec type "0") sets sendFlag; it stays set until a reply arrives.
            if((object)adJson != null && adJson.ContainsKey("param_exec_type") && (object)adJson["param_exec_type"] != null && adJson["param_exec_type"].ToString() == "0") {
                SealLogger.D("param_exec_type is 0");
                if(sendFlag == true){
                    SealLogger.D("sendFlag is true !!!");
                    sendFlag = true;
                }
                else{
                    SealLogger.D("sendFlag is false !!! set flag true");
                    sendFlag = true;
                }
            }
            else {
                SealLogger.D("param_exec_type is not 0");
            }
            if(ADCBList.ContainsKey("adExecute")){
                ADCBList.Remove("adExecute");
            }
            // Replaces the delegate from any earlier call, so a reply to an older request goes to
            // the newest caller.
            ADCBList["adExecute"] = CbFunc;

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ADAgent");
            cmdObj.SetFunction("adExecute");
            // The caller's ad data becomes the params object as it stands.
            cmdObj.SetParameters(strADData);
            WebsocketConnection.SendAsync(cmdObj.GetCommand(), null);
        }


        public static void AdFinalize()
        {
            SealLogger.D("AdAgent - AdFinalize()");
            // Finalize sends an empty params object and neither stores nor clears a delegate.
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ADAgent");
            cmdObj.SetFunction("adFinalize");
            WebsocketConnection.SendAsync(cmdObj.GetCommand(), null);
        }
    }
}
