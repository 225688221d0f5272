using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Static facade for the "LaunchHelper" module; only one launch callback is held at a time.
    /// </summary>
    public class SealLaunchHelper
    {
        /// <summary>
        /// Delegate for a callback
        /// </summary>
        /// <param name="InValue"> Callback data value</param>
        public delegate void CallbackDelegate(JsonData InValue);

        static bool bRegistered = false;
        private static Dictionary<string, CallbackDelegate> LaunchHelperCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Init SealLuanchHelper
        /// </summary>
        private static void init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SealLaunchHelper - register callback!\n");

                // Unlike the DMR module, the flag is set without asking the service, so
                // registration happens once per process and is never retried.
                bRegistered = true;
                WebsocketConnection.SetCallback("LaunchHelperCallback", LaunchHelperCallback);
                  
            }
        }

        /// <summary>
        /// Receive event from CS
        /// </summary>
        /// <param name="RetValue">Receive event value from CS</param>
        /// <returns></returns>
        private static string LaunchHelperCallback(JsonData RetValue)
        {
            // Any exception, including one thrown by the app callback, is logged and swallowed so
            // the handler still returns.
            try
            {
                SealLogger.E("SealLaunchHelper - Callback RetValue = " + RetValue.ToString());
                // Every reply goes to the "launchApp" callback whatever launch type was used; a
                // null callback is skipped.
                if (LaunchHelperCBList.ContainsKey("launchApp") && LaunchHelperCBList["launchApp"] != null)
                {
                    JsonData tmp = RetValue["rsp"];
                    LaunchHelperCBList["launchApp"](tmp);
                }
            }
            catch (Exception ex)
            {
                SealLogger.E("LaunchHelperCallback Exception" + ex.Message);
            }
            return "";
        }


        /// <summary>
        /// Add Event callback function 
        /// </summary>
        /// <param name="eventType">Event type</param>
        /// <param name="cb">Event listener</param>
        private static void AddEventListener(String eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealLaunchHelper - AddEventListener eventType = " + eventType);
            if (LaunchHelperCBList.ContainsKey(eventType))
            {
                LaunchHelperCBList.Remove(eventType);
            }
            LaunchHelperCBList[eventType] = cb;
        }

        /// <summary>
        /// launch the specific app
        /// </summary>
        /// <param name="launchType">Launch APP type such as launchApp or AmazonLaunch</param>
        /// <param name="appId">launch the specific app</param>
        /// <param name="callerId">the callerId</param>
        /// <param name="contentId"> the contentId</param>
        /// <param name="amazonType">amazon param such as search,detail...</param>
        /// <param name="payload"> the launch payload that use to launch the app</param>
        /// <param name="bundle">the launch bundle string</param>
        /// <param name="cb">launch callback function to show the launch state</param>
        public static void LaunchApp(string launchType, string appId, string callerId, string contentId, string amazonType, string payload, JsonData bundle, CallbackDelegate cb)
        {
            init();
            // Registering under a fixed key means a new launch replaces the callback of any launch
            // still pending.
            AddEventListener("launchApp", cb);
            SealLogger.E("SealLaunchHelper LaunchApp Id =" + appId);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("LaunchHelper");
            // The launch type becomes the function name, so it must match a function the service
            // knows, such as launchApp.
            cmd.SetFunction(launchType);
            cmd.AddParameters("appId", appId);
            cmd.AddParameters("callerId", callerId);
            cmd.AddParameters("contentId", contentId);
            cmd.AddParameters("amazonType", amazonType);
            cmd.AddParameters("payload", payload);
            cmd.AddParameters("bundle", bundle);
            // Fire-and-forget; the outcome arrives only through the callback.
            WebsocketConnection.SendAsync(cmd.GetCommand());

        }
    }
}
