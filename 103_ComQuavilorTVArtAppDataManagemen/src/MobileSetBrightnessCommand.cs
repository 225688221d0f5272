/*
 * Handles a mobile request that sets the screen brightness. Execute parses the JSON request text
 * held in Data, reads its "value" field as an integer, applies it through
 * ArtScreenAPI.SetPictureSetting and answers through IoTServerControl. Each failure path sends an
 * error carrying the request ID and raw data, then stops, so exactly one reply (error or success)
 * goes out per call.
 */
using Com.Quavilor.TV.ArtApp;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetBrightnessCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Brightness level filled in by Execute from the request; it starts at 0.
        /// </summary>
        private int value;

        public MobileSetBrightnessCommand(string data) : base(data)
        {
            value = 0;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetBrightnessCommand Execute");

            try
            {
                ArtLog.I("Message Received data " + Data);
                // Malformed JSON throws here and lands in the catch. A missing "value" key does
                // not throw, because the ?. hands null to the parser instead.
                Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(Data);
                NumericUtil.TryParse(jsonData["value"]?.ToString(),out value);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.AccessDevice = KPILogUtil.AccessDeviceTypes.Mobile;
            if (false == ArtScreenAPI.SetPictureSetting(Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.Brightness, value))
            {
                ArtLog.E("SetBrightness retun false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            Newtonsoft.Json.Linq.JObject jsonObject = GetCommonResponse();
            jsonObject["value"] = value.ToString();

            string sendMessage = jsonObject.ToString();
            ArtLog.I("MobileSetBrightnessCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileSetBrightnessCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
