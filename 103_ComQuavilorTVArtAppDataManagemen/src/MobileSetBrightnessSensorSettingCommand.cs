/*
 * Handles a mobile request that switches the brightness sensor option. Execute reads the "value"
 * string from the JSON in Data, turns it into a 1/0 flag and passes the flag to
 * ArtScreenAPI.SetBrightnessSensorSettingValue. It then replies through IoTServerControl with the
 * original string echoed back. A parse failure, or a false return from the setter, sends an error
 * reply and stops instead.
 */
using Com.Quavilor.TV.ArtApp;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetBrightnessSensorSettingCommand : MobileArtCommandBase
    {
        private string value;

        public MobileSetBrightnessSensorSettingCommand(string data) : base(data)
        {
            value = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetBrightnessSensorSettingCommand Execute");

            try
            {
                ArtLog.I("Message Received data " + Data);
                Newtonsoft.Json.Linq.JObject jsonData = Newtonsoft.Json.Linq.JObject.Parse(Data);
                // Stays null when the key is absent; that is not treated as an error and leads to
                // the 0 flag below.
                this.value = jsonData["value"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            // Only the exact lowercase string "on" gives 1; "off", "ON", null or any other text
            // all give 0.
            int optionValue = value == "on" ? 1 : 0;

            KPILog.Instance.EV024_SETTING_NIGHTMODE.AccessDevice = KPILogUtil.AccessDeviceTypes.Mobile;
            if (false == ArtScreenAPI.SetBrightnessSensorSettingValue(optionValue))
            {
                ArtLog.E("SetBrightness retun false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            Newtonsoft.Json.Linq.JObject jsonObject = GetCommonResponse();
            jsonObject["value"] = value;
            string sendMessage = jsonObject.ToString();
            ArtLog.I("MobileSetBrightnessSensorSettingCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileSetBrightnessSensorSettingCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
