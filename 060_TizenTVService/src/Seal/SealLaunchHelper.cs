/*
 * Starts app launches through the LaunchHelper module without waiting for a reply. LaunchApp runs
 * init, which registers LaunchHelperCallback with the websocket connection once. It then stores
 * the caller's delegate under launchApp and sends the command with SendAsync. When a reply
 * arrives, LaunchHelperCallback hands its rsp part to whatever delegate is stored at that moment.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Seal;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealLaunchHelper
    {
        static bool bRegistered = false;

        //Callback to application
        public delegate void CallbackDelegate(JsonData InValue);//make a template function

        private static void init()
        {
            if (!bRegistered)
            {
                SealLogger.D("SealLaunchHelper - register callback!\n");
                WebsocketConnection.SetCallback("LaunchHelperCallback", LaunchHelperCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Holds at most one handler, under launchApp. Each LaunchApp call replaces it, so a reply
        /// to an earlier launch reaches the most recent delegate.
        /// </summary>
        static Dictionary<string, CallbackDelegate> LaunchHelperCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Callback function,  every exculsive commad will call different callback registered by
        private static string LaunchHelperCallback(JsonData RetValue)
        {
            try
            {
                SealLogger.D("SealLaunchHelper - Callback RetValue = " + RetValue.ToString());

                // The reply's req value is not checked: every reply goes to the launchApp handler,
                // and a null delegate is skipped.
                if (LaunchHelperCBList.ContainsKey("launchApp") && LaunchHelperCBList["launchApp"] != null)
                {
                    JsonData JRetValue = RetValue["rsp"];
                    LaunchHelperCBList["launchApp"](JRetValue);
                }
            }
            catch (Exception er)
            {
                SealLogger.E("LaunchHelperCallback Exception" + er.Message);
            }
            return "";
        }

        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealLaunchHelper - AddEventListener eventType = " + eventType);

            if (LaunchHelperCBList.ContainsKey(eventType))
                LaunchHelperCBList.Remove(eventType);

            LaunchHelperCBList[eventType] = cb;
        }

        //Api from SealLaunchHelper thin .js
        public static void LaunchApp(string launchType, string appId, string callerId, string contentId, string amazonType, string payload, JsonData bundle, CallbackDelegate cb)
        {
            init();

            AddEventListener("launchApp", cb);
            SealLogger.D("SealLaunchHelper LaunchApp Id =" + appId);
            CommandObject sendCmd = new CommandObject();
            sendCmd.SetModule("LaunchHelper");
            // launchType becomes the function name, so the caller chooses which LaunchHelper
            // operation runs.
            sendCmd.SetFunction(launchType);
            sendCmd.AddParameters("appId", appId);
            sendCmd.AddParameters("callerId", callerId);
            sendCmd.AddParameters("contentId", contentId);
            sendCmd.AddParameters("amazonType", amazonType);
            sendCmd.AddParameters("payload", payload);
            sendCmd.AddParameters("bundle", bundle);
            // No reply handler is passed here, so results arrive only through
            // LaunchHelperCallback.
            WebsocketConnection.SendAsync(sendCmd.GetCommand(), null);
        }
    }
}
