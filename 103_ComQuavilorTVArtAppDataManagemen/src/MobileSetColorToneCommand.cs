/*
 * Handles a mobile request that sets the color tone. Execute parses the JSON in Data, reads
 * "value" as an integer, applies it as the ColorTone picture setting and replies with that integer
 * as text. It follows the same parse, apply and reply sequence as the brightness command and logs
 * under the same KPI event, EV021. A parse failure or a false return from the setter sends one
 * error reply and stops.
 */
using Com.Quavilor.TV.ArtApp;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetColorToneCommand : MobileArtCommandBase
    {
        private int value;

        public MobileSetColorToneCommand(string data) : base(data)
        {
            value = 0;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetColorToneCommand Execute ");

            try
            {
                ArtLog.I("Message Received data " + Data);
                Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(Data);
                // The result of NumericUtil.TryParse is not checked here; whatever integer it
                // writes to value is what gets applied and echoed.
                NumericUtil.TryParse(jsonData["value"]?.ToString(), out value);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.AccessDevice = KPILogUtil.AccessDeviceTypes.Mobile;
            if (false == ArtScreenAPI.SetPictureSetting(Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.ColorTone, value))
            {
                ArtLog.E("SetBrightness retun false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }
            Newtonsoft.Json.Linq.JObject jsonObject = GetCommonResponse();
            // The reply carries the number as text: a request value of 3 is echoed as "3".
            jsonObject["value"] = value.ToString();
            string sendMessage = jsonObject.ToString();
            ArtLog.I("MobileSetColorToneCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileSetColorToneCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
