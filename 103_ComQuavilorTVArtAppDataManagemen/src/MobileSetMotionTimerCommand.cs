/*
 * Handles a mobile request that sets how long the display stays on, choosing one of two mechanisms
 * by hardware. With a motion sensor, "value" is looked up in motionSettingValueDictionary and
 * applied through ArtScreenAPI.SetMotionSensorSettingValue. Without one, it is looked up in
 * offTimerValueDictionary, stored under a vconf key, and the off timer is stopped or started to
 * match. Either branch rejects a value missing from its table with INVALID_PARAMETER, and a
 * successful run replies with the raw value echoed back.
 */
using Com.Quavilor.TV.ArtApp;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetMotionTimerCommand : MobileArtCommandBase
    {
        private string value;
        /// <summary>
        /// Keys are the request strings and values are the mode numbers passed to the sensor
        /// setting. For example, "30" maps to 3, and both "always" and "off" map to 0. Lookup is
        /// exact and case-sensitive.
        /// </summary>
        private static Dictionary<string, int> motionSettingValueDictionary = new Dictionary<string, int>{
            //value           mode
            {"5", 1},
            {"15", 2},
            {"30", 3},
            {"60", 4},
            {"120", 5},
            {"240", 6},            
            {"always", 0},
            {"off", 0}            
        };

        /// <summary>
        /// Used only when no motion sensor exists, and it accepts a different set of keys: "5" or
        /// "always" are valid in the motion table but rejected here, while "180" is valid only
        /// here.
        /// </summary>
        private static Dictionary<string, int> offTimerValueDictionary = new Dictionary<string, int>
        {
            //value           mode
            {"240", 4},
            {"180", 3},
            {"120", 2},
            {"60", 1},
            {"off", 0}
        };


        public MobileSetMotionTimerCommand(string data) : base(data)
        {
            this.value = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetMotionCommand Execute");
            try
            {
                ArtLog.I("Message Received data " + Data);
                Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(Data);
                this.value = jsonData["value"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            if(true == SensorUtil.IsMotionSensorSupported())
            {
                ArtLog.E("Motion sensor supported. Use SleepAfter. value : " + value);
                int motionSettingValue = 0;
                // The null check is needed because Dictionary.TryGetValue throws on a null key,
                // which happens when the request has no "value" field.
                if( value == null || false == motionSettingValueDictionary.TryGetValue(value, out motionSettingValue) )
                {
                    ArtLog.E("SetBrightness retun false");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }
                ArtScreenAPI.SetMotionSensorSettingValue(motionSettingValue);
            }
            else
            {
                ArtLog.E("Motion sensor is not supported. Use OffTimer. value : " + value);
                int offTimerSettingValue = 0;
                if (value == null || false == offTimerValueDictionary.TryGetValue(value, out offTimerSettingValue))
                {
                    ArtLog.E("SetBrightness retun false");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                    return;
                }
                // The mode is stored before the timer is touched. With mode 0 the timer is
                // stopped; otherwise it is started only while the app UI is full-screen, so in any
                // other state only the stored setting changes.
                VconfKeyUtil.SetVconfInt("db/art-app/settings/offtimer", offTimerSettingValue);
                if(offTimerSettingValue == 0)
                {
                    OffTimerControl.Instance.StopTimer();
                }
                else if (ArtScreenAPI.GetUIStatus() == AppUIStatus.FullScreen)
                {
                    OffTimerControl.Instance.StartTimer(false);
                }                
            }

            KPILog.Instance.EV022_SETTING_SLEEPAFTER.AccessDevice = KPILogUtil.AccessDeviceTypes.Mobile;

            Newtonsoft.Json.Linq.JObject jsonObject = GetCommonResponse();
            jsonObject["value"] = value;

            string sendMessage = jsonObject.ToString();
            ArtLog.I("MobileSetMotionCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileSetMotionCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
