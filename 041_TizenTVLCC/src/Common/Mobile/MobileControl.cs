/*
 * Picks the mobile transport once, from the system-info wall-mode flag: MSF when it is supported,
 * IoT otherwise. Send and ReleaseInstance dispatch on that choice. Incoming JSON reaches the
 * static ParseRequestedMeassage. There, "get_app_version" gets a version reply,
 * "set_content_value" with a matching template_app_id updates config and gets an "ok" reply, and a
 * "get_content_value" event with a matching ID updates config too. Config arrays are delivered to
 * configChanged subscribers. Replies go back out through Send, so they use whichever transport was
 * chosen.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.LCC.Common;
using Tizen.TV.System.Config;


namespace Tizen.TV.LCC.Common.Mobile
{
    public class MobileControl
    {
        private enum EMobileControlType { IOT, MSF };
        /// <summary>
        /// Readonly, so the transport is fixed for the lifetime of the singleton.
        /// </summary>
        private readonly EMobileControlType type;

        /// <summary>
        /// Creating this singleton reads the chosen transport's Instance, which is what starts that
        /// transport.
        /// </summary>
        private static readonly MobileControl instance = new MobileControl();
        public static MobileControl Instance { get { return instance; } }

        public delegate void ConfigChanged(JArray config);
        public event ConfigChanged configChanged = null;

        private MobileControl()
        {
            Log.E("Mobile Control SetAppVersion [" + AppInformation.Instance.AppVersion + "] ");
            Log.E("appVersion : " + AppInformation.Instance.AppVersion);
            Log.E("Mobile Control SetAppId [ ");
            Log.E("AppID : " + AppInformation.Instance.AppID);

            // true selects MSF, false selects IoT.
            bool isSupportWallMode = system_info.GetBoolean(SystemInfoKeye.V_TV_INFO_SUPPORT_WALLMODE_BOOL);
            Log.E(" isSupportWallMode : " + isSupportWallMode.ToString());
            if (isSupportWallMode)
            {
                type = EMobileControlType.MSF;
                Log.E("MobileControlType is MSF");
            }
            else
            {
                type = EMobileControlType.IOT;
                Log.E("MobileControlType is IOT");
            }

            if (type == EMobileControlType.MSF)
            {
                // Reading Instance is what creates the MSF singleton; the local variable itself is
                // not used.
                MSFControl msf = MSFControl.Instance;
                Log.E("MSFControl instance is initialized.");
            }
            else//type == EMobileControlType.IOT
            {
                IoTNotificationControl ioT = IoTNotificationControl.Instance;
                Log.E("IoTNotificationControl instance is initialized.");
            }
        }

        public void Initialize()
        {
        }

        public void ReleaseInstance()
        {
            if (type == EMobileControlType.MSF)
            {
                Log.E(" MobileControlType is MSF. ");
                MSFControl.Instance.ReleaseInstance();
                Log.E(" MSF Mobile Control Release Instance  ");
            }
            else//type == EMobileControlType.IOT
            {
                Log.E(" MobileControlType is IoT. ");
                IoTNotificationControl.Instance?.ReleaseInstance();
                Log.E(" IoT Mobile Control Release Instance  ");
            }
        }

        public void SetConfigChangedEvent(ConfigChanged e)
        {
            Log.E("Mobile Control SetConfigChangedEvent");
            // Multicast add: adding the same handler twice makes it run twice per change; each
            // RemoveConfigChangedEvent call removes one copy.
            configChanged += e;
        }

        public void RemoveConfigChangedEvent(ConfigChanged e)
        {
            Log.E("Mobile Control RemoveConfigChangedEvent");
            configChanged -= e;
        }

        public void SetReceivedByChannelEvent(IoTNotificationControl.ReceivedByChannel e)
        {
            // Always subscribes on IoTNotificationControl, whatever the transport type; in MSF
            // mode, reading Instance here also creates the IoT singleton.
            if (e != null && IoTNotificationControl.Instance != null)
            {
                IoTNotificationControl.Instance.receivedByChannel += e;
            }
            else
            {
                Log.E("Can't set ReceivedByChannelEvent");
            }
        }

        public void RemoveReceivedByChannelEvent(IoTNotificationControl.ReceivedByChannel e)
        {
            if (e != null && IoTNotificationControl.Instance != null)
            {
                IoTNotificationControl.Instance.receivedByChannel -= e;
            }
            else
            {
                Log.E("Can't remove ReceivedByChannelEvent");
            }
        }



        public void Send(string data)
        {
            Log.E("Mobile Control Send Data : " + data);
            if (type == EMobileControlType.MSF)
            {
                Log.E("MSFControl Send data");
                MSFControl.Instance.Send(data);
            }
            else//type == EMobileControlType.IOT
            {
                // When the IoT channel is not connected, the data is only logged and is dropped,
                // not queued.
                if (IoTNotificationControl.Instance == null || IoTNotificationControl.Instance.ServerChannel == null)
                {
                    Log.E("ServerChannel is null. Can't send data.");
                }
                else
                {
                    Log.E("IoTNotificationControl Send data");
                    IoTNotificationControl.Instance.ServerChannel.Send(data);
                }
            }
        }

        // parsing data.
        public static void ParseRequestedMeassage(string eData)
        {
            Log.E("Mobile Control  AppMessageRequest ");
            Log.E("eData is " + eData);
            try
            {
                //Ture or False in JSON string after parsing is lower letter
                JObject jo = JObject.Parse(eData);
                // A missing "request" key yields null, not "", so the empty check below catches
                // only an explicit empty string; with null, both request branches are skipped and
                // the event check still runs.
                string req = jo["request"]?.ToString();
                Log.E("Mobile Control req : " + req);
                if (req == "")
                {
                    Log.E("Mobile Control  request null ");
                    return;
                }
                // The reply travels through Send, so it uses the MSF or IoT transport chosen at
                // construction.
                if (req == "get_app_version")
                {
                    Instance.responseGetAppVersion();
                }
                else if (req == "set_content_value")
                {
                    Log.E("request set_content_value ");

                    // compare template app id.
                    string templateID = jo["template_app_id"]?.ToString();

                    // With a different template_app_id, the message is ignored and no reply is
                    // sent.
                    if (templateID == AppInformation.Instance.AppID)
                    {
                        Instance.notifyConfigChanged(jo);
                        Log.E("MobileControl.Instance.notifyConfigChanged done");
                        // Sent only after notifyConfigChanged returns; if that throws, the outer
                        // catch skips this reply.
                        Instance.responseSetContentValue();
                        Log.E(" MobileControl.Instance.responseSetContentValue done");
                    }
                    Log.E("request set_content_value done ");
                }
                // Checked separately from "request", so a message carrying both keys runs both
                // branches.
                string _event = jo["event"]?.ToString();


                if (_event == "get_content_value")
                {
                    string templateID = jo["template_app_id"]?.ToString();
                    string templateVersion = jo["version"]?.ToString();
                    // Matching ID example: when AppID equals "X",
                    // {"event":"get_content_value","template_app_id":"X","config":[...]} hands its
                    // config array to subscribers, and no reply is sent.
                    if (templateID == AppInformation.Instance.AppID)
                    {
                        //Send message to UI App.
                        Instance.notifyConfigChanged(jo);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.E(ex.ToString());
            }
        }

        // Reponse application version.
        private void responseGetAppVersion()
        {
            // Reply shape: {"event":"get_app_version","stat":"ok","version":<AppVersion>}.
            JObject jo = new JObject
            {
                ["event"] = "get_app_version",
                ["stat"] = "ok",
                ["version"] = AppInformation.Instance.AppVersion
            };

            Log.E("get_app_version : " + jo.ToString());

            Send(jo.ToString());
        }

        private void responseSetContentValue()
        {
            JObject jo = new JObject
            {
                ["event"] = "set_content_value",
                ["stat"] = "ok"
            };

            Log.E("set_content_value : " + jo.ToString());
            Send(jo.ToString());
        }

        // notify set-content from mobile controller.
        private void notifyConfigChanged(JObject jo)
        {
            // A missing "config" key gives null to subscribers. A non-array value makes the cast
            // throw InvalidCastException, which ParseRequestedMeassage catches and logs.
            configChanged?.Invoke((JArray)jo["config"]);
        }
    }
}
