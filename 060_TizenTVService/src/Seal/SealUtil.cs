/*
 * Sends UTIL module requests and routes asynchronous timer events back to callers. On the first
 * call, init registers UtilCallback with WebsocketConnection under the name TimerCallback, guarded
 * by bRegistered. UtilCallback reads the req field of each event and calls the delegate stored
 * under that name in UtilCBList. SetTimer stores its delegate under setTimer before sending, so
 * one listener slot serves all timers.
 */
using Tizen.TV.Service.Seal;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealUtil
    {

        //Event
        public delegate void CallbackDelegate(JsonData InValue);

        private static bool bRegistered = false;
        /// <summary>
        /// Maps an event name to its single delegate; adding the same name again replaces the
        /// earlier delegate.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> UtilCBList = new Dictionary<string, CallbackDelegate>();

        private static void init()
        {
            if (false == bRegistered)
            {
                SealLogger.D("SealUtil - register callback!\n");
                WebsocketConnection.SetCallback("TimerCallback", UtilCallback);
                bRegistered = true;
            }
        }

        private static string UtilCallback(JsonData RetValue)
        {
            // The dispatch key comes from rsp.req, and the listener receives the whole rsp object
            // rather than the outer message.
            string strReq = RetValue["rsp"]["req"].ToString();
            SealLogger.D("SealUtil - UtilCallback req = " + strReq);
            if (UtilCBList.ContainsKey(strReq))
            {
                JsonData jdRes = RetValue["rsp"];

                if (null != UtilCBList[strReq])
                    UtilCBList[strReq](jdRes);
            }
            // The empty string goes back to WebsocketConnection for every event, whether or not a
            // listener matched.
            return "";
        }

        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealUtil - AddEventListener eventType = " + eventType);
            if (UtilCBList.ContainsKey(eventType))
            {
                UtilCBList.Remove(eventType);
            }
            UtilCBList[eventType] = cb;
        }

        public static JsonData SetTimer(int type, int delay, CallbackDelegate cb)
        {
            init();
            // The listener is registered before SendSync, so the delegate is in place when an
            // event arrives. After SetTimer(a) and then SetTimer(b), a setTimer event reaches only
            // b.
            AddEventListener("setTimer", cb);
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UTIL");
            commandObject.SetFunction("setTimer");
            commandObject.AddParameters("type", type);
            commandObject.AddParameters("delay", delay);
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SealDmr setTimer result =" + strRet);

            return JsonHelper.ConvertJsonObject(strRet);
        }

        public static string StopTimer(int timerID)
        {
            init();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UTIL");
            commandObject.SetFunction("stopTimer");
            // timerID goes out under the key type, and the setTimer listener stays registered
            // after this call.
            commandObject.AddParameters("type", timerID);
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SealDmr stopTimer result =" + strRet);

            return strRet;
        }

        public static string GetSEALVersion()
        {
            init();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UTIL");
            commandObject.SetFunction("getSEALVersion");
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SealDmr getSEALVersion result =" + strRet);

            return strRet;
        }



    }

}
