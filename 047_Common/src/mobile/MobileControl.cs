using Newtonsoft.Json.Linq;

namespace Common.mobile
{
    // class manages transaction with mobile device.
    // requests come either through IoT or through msf, and responses are the same for both.
    /// <summary>
    /// Mobile controller.
    /// </summary>
    public class MobileControl
    {
        /// <summary>
        /// Defines configChanged event handler.
        /// </summary>
        /// <param name="config">Configuration as JSON array.</param>
        public delegate void ConfigChanged(JArray config);

        private static readonly MobileControl instance = new MobileControl();

        /// <summary>
        /// Fixed once in the constructor; Send and ReleaseInstance use it to pick the same
        /// transport.
        /// </summary>
        private readonly EMobileControlType type = EMobileControlType.IOT;

        private MobileControl()
        {
            Log.E("Mobile Control SetAppVersion [" + AppInformation.Instance.AppVersion + "] ");
            Log.E("appVersion : " + AppInformation.Instance.AppVersion);
            Log.E("Mobile Control SetAppId [ ");
            Log.E("AppID : " + AppInformation.Instance.AppID);
            // check support iot or msf
            bool isSupportWallMode = Tizen.TV.System.Config.system_info.GetBoolean(Tizen.TV.System.Config.SystemInfoKeye.is_support_wall_mode);
            Log.E(" isSupportWallMode : " + isSupportWallMode);
            if (isSupportWallMode == true)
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
                // Reading Instance starts that singleton; the local variable itself is not used.
                MSFControl pMSFc = MSFControl.Instance;
                Log.E("MSFControl instance is initialized.");
                return;
            }
            else
            {
                IoTNotificationControl pIoTc = IoTNotificationControl.Instance;
                Log.E("IoTNotificationControl instance is initialized.");
                return;
            }
        }

        /// <summary>
        /// Mobile Control instance.
        /// </summary>
        public static MobileControl Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// configChanged event.
        /// </summary>
        public event ConfigChanged configChanged;

        /// <summary>
        /// MobileControl initializer.
        /// Empty function. Do not remove the call.
        /// Mobile Control is initialized in constructor, so no initialization is done here.
        /// </summary>
        public void Initialize()
        {
            // Current Mobile Control instance is initialized within the contructor, Thus no addiional initialization is needed.
        }

        /// <summary>
        /// MobileControl destructor.
        /// MobileControl instance is released in this method.
        /// </summary>
        public void ReleaseInstance()
        {
            if (type == EMobileControlType.MSF)
            {
                Log.E(" MobileControlType is MSF. ");
                MSFControl.Instance.ReleaseInstance();
                Log.E(" MSF Mobile Control Release Instance  ");
            }
            else
            {
                Log.E(" MobileControlType is IoT. ");
                IoTNotificationControl.Instance?.ReleaseInstance();
                Log.E(" IoT Mobile Control Release Instance  ");
            }
        }

        /// <summary>
        /// Callback function is registered to configChanged event handler at here.
        /// </summary>
        /// <param name="e">ConfigChanged event handler.</param>
        public void SetConfigChangedEvent(ConfigChanged e)
        {
            Log.E("Mobile Control SetConfigChangedEvent");

            configChanged += e;
        }

        /// <summary>
        /// Callback function is  unregistered from configChanged event handler at here.
        /// </summary>
        /// <param name="e">ConfigChanged event handler.</param>
        public void RemoveConfigChangedEvent(ConfigChanged e)
        {
            Log.E("Mobile Control SetConfigChangedEvent");

            configChanged -= e;
        }

        /// <summary>
        /// Callback function is registered to receivedByChannel event handler at here.
        /// </summary>
        /// <param name="e">ReceivedByChannel event handler.</param>
        public void SetReceivedByChannelEvent(IoTNotificationControl.ReceivedByChannel e)
        {
            // A null handler is ignored rather than added.
            if (e != null)
            {
                if (IoTNotificationControl.Instance != null)
                {
                    IoTNotificationControl.Instance.receivedByChannel += e;
                }
            }
        }

        /// <summary>
        ///Callback function is unregistered from receivedByChannel event handler at here.
        /// </summary>
        /// <param name="e">ReceivedByChannel event handler.</param>
        public void RemoveReceivedByChannelEvent(IoTNotificationControl.ReceivedByChannel e)
        {
            if (e != null)
            {
                if (IoTNotificationControl.Instance != null)
                {
                    IoTNotificationControl.Instance.receivedByChannel -= e;
                }
            }
        }

        /// <summary>
        /// Send data to mobile device using current connect type.
        /// </summary>
        /// <param name="data">Data to send.</param>
        public void Send(string data)
        {
            Log.E("Mobile Control Send Data : " + data);

            if (type == EMobileControlType.MSF)
            {
                Log.E("MSFControl Send data");
                MSFControl.Instance.Send(data);
            }
            else
            {
                // On the IoT path, data is dropped with only a log line while the channel is not
                // ready.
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

        /// <summary>
        ///  request comes from 2 ways. IoT or Msf.
        /// </summary>
        /// <param name="eData">Request.</param>
        public static void ParseRequestedMeassage(string eData)
        {
            Log.E("Mobile Control  AppMessageRequest ");
            Log.E("eData is " + eData);

            try
            {
                JObject jo = JObject.Parse(eData);

                // A missing "request" key yields null, not an empty string, so the next check does
                // not catch that case.
                string request = jo["request"]?.ToString();

                Log.E("Mobile Control req : " + request);

                if (request == "")
                {
                    Log.E("Mobile Control  request null ");
                    return;
                }

                if (request == "get_app_version")
                {
                    Instance.responseGetAppVersion();
                }
                else if (request == "set_content_value")
                {
                    Log.E("request set_content_value ");
                    string templateAppId = jo["template_app_id"]?.ToString();

                    // A change is applied and confirmed only if template_app_id matches this app's
                    // ID; otherwise no reply is sent.
                    if (templateAppId == AppInformation.Instance.AppID)
                    {
                        Instance.notifyConfigChanged(jo);
                        Log.E("MobileControl.Instance.notifyConfigChanged done");
                        Instance.responseSetContentValue();
                        Log.E(" MobileControl.Instance.responseSetContentValue done");
                    }
                    Log.E("request set_content_value done ");
                }

                // Checked separately from "request", so one message may both carry a request and
                // trigger this event.
                string ev = jo["event"]?.ToString();
                if (ev == "get_content_value")
                {
                    string templateAppId = jo["template_app_id"]?.ToString();

                    // The app ID must match here too, but no confirmation is sent back for this
                    // event.
                    if (templateAppId == AppInformation.Instance.AppID)
                    {
                        Instance.notifyConfigChanged(jo);
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.E(e.ToString());
            }
        }

        private void responseGetAppVersion()
        {
            JObject jo = new JObject();
            jo.Add("event", "get_app_version");
            jo.Add("stat", "ok");
            jo.Add("version", AppInformation.Instance.AppVersion);
            Log.E("get_app_version : " + jo);
            Send(jo.ToString());
        }

        private void responseSetContentValue()
        {
            JObject jo = new JObject();
            jo.Add("event", "set_content_value");
            jo.Add("stat", "ok");
            Log.E("set_content_value : " + jo);
            Send(jo.ToString());
        }

        private void notifyConfigChanged(JObject jo)
        {
            // Throws if no listener is registered or "config" is not a JSON array; the caller's
            // catch logs it.
            configChanged((JArray)jo["config"]);
        }

        private enum EMobileControlType
        {
            IOT = 0,
            MSF = 1
        }
    }
}
