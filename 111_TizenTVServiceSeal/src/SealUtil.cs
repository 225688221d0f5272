/*
 * Sets and stops timers through the "UTIL" service and reads its version, delivering timer events
 * to a caller's delegate. SetTimer stores its callback under the key "setTimer" and then sends the
 * command. The "TimerCallback" handler, registered once by init, later looks up the event's
 * rsp.req value in that same table and invokes the matching delegate with the rsp object. Only one
 * timer delegate is held at a time, because each SetTimer call replaces the previous one.
 */
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// SealUtil
    /// </summary>
    public class SealUtil
    {
        static private bool bRegistered = false;
        /// <summary>
        /// Keyed by event type; a null delegate may be stored, but it is skipped at dispatch.
        /// </summary>
        static Dictionary<string, CallbackDelegate> UtilCBList = new Dictionary<string, CallbackDelegate>();
        public delegate void CallbackDelegate(JsonData InValue);

        static void init()
        {
            if (!bRegistered)
            {
                SealLogger.D("SealUtil - register callback!\n");
                WebsocketConnection.SetCallback("TimerCallback", UtilCallback);
                bRegistered = true;
            }
        }

        static private string UtilCallback(JsonData RetValue)
        {
            // An event reaches a delegate only when its req value equals a stored key, e.g.
            // "setTimer"; any other event is logged and ignored.
            string reqUrl = RetValue["rsp"]["req"].ToString();
            SealLogger.D("SealUtil - UtilCallback req = " + reqUrl);
            if (UtilCBList.ContainsKey(reqUrl))
            {
                JsonData inValue = RetValue["rsp"];
                if (UtilCBList[reqUrl] != null)
                {
                    UtilCBList[reqUrl].Invoke(inValue);
                }
            }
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

        /// <summary>
        /// SetTimer
        /// </summary>
        /// <param name="type">timer type</param>
        /// <param name="delay">delay</param>
        /// <param name="cb">callback</param>
        /// <returns>json data</returns>
        public static JsonData SetTimer(int type, int delay, CallbackDelegate cb)
        {
            init();
            // Stored before sending, so an event that follows the command already finds the
            // delegate.
            AddEventListener("setTimer", cb);

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UTIL");
            cmdObj.SetFunction("setTimer");
            cmdObj.AddParameters("type", type);
            cmdObj.AddParameters("delay", delay);
            
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealDmr setTimer result =" + jsonStr);
            // The synchronous reply is converted to JSON for the caller; the timer event itself
            // comes later through the delegate.
            return JsonHelper.ConvertJsonObject(jsonStr);
        }

        /// <summary>
        /// StopTimer
        /// </summary>
        /// <param name="timerID">timer id</param>
        /// <returns>json data</returns>
        public static string StopTimer(int timerID)
        {
            init();

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UTIL");
            cmdObj.SetFunction("stopTimer");
            // The timer id is sent under the key "type".
            cmdObj.AddParameters("type", timerID);
            
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealDmr stopTimer result =" + jsonStr);
            return jsonStr;
        }

        /// <summary>
        /// GetSEALVersion
        /// </summary>
        /// <returns>seal version</returns>
        public static string GetSEALVersion()
        {
            init();

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UTIL");
            cmdObj.SetFunction("getSEALVersion");
            
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealDmr getSEALVersion result =" + jsonStr);
            return jsonStr;
        }
    }
}
