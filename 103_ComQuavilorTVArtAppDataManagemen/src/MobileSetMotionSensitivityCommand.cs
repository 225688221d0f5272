/*
 * Handles a mobile request that sets motion-sensor sensitivity. Execute reads "value" from the
 * JSON in Data as text, requires it to be a non-empty number, passes the number to
 * SensorUtil.SetMotionSensitivityValue and replies with the original text. Failures map to
 * distinct error codes: REQUEST_PARSE_FAIL for bad JSON, INVALID_PARAMETER for a missing or
 * non-numeric value, and SYSTEM_FAIL when the sensor call returns false.
 */
using Com.Quavilor.TV.ArtApp;
using System;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetMotionSensitivityCommand : MobileArtCommandBase
    {
        /// <summary>
        /// Kept as raw text so the reply can echo exactly what the request sent.
        /// </summary>
        private string value;

        public MobileSetMotionSensitivityCommand(string data) : base(data)
        {
            value = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetMotionSensitivityCommand Execute");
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

            int optionValue;
            // The empty check runs first, so a missing key (null) or "" never reaches the parser.
            // For example, "abc" fails TryParse and gets INVALID_PARAMETER, while "2" passes with
            // optionValue 2.
            if (string.IsNullOrEmpty(value) || !NumericUtil.TryParse(value, out optionValue))
            {
                ArtLog.E("value error");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            KPILog.Instance.EV023_SETTING_MOTIONDETECT.AccessDevice = KPILogUtil.AccessDeviceTypes.Mobile;            
            if (false == SensorUtil.SetMotionSensitivityValue(optionValue))
            {
                ArtLog.E("SetMotionSensitivityValue return false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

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
