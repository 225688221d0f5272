/*
 * Applies one picture adjustment requested by the mobile client and reports the outcome. The
 * request names a "function" and an integer "value": "brightness" maps to the Brightness setting
 * and "tone" to ColorTone. A parse error, missing key, non-integer value or unknown function lands
 * in the catch, which sets "stat" to "fail" instead of "ok". The reply is sent either way.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class MobileSetBLAdjustmentCommand : MobileAmbientCommandBase
    {
        private const string Function = "function";
        private const string Brightness = "brightness";
        private const string Tone = "tone";

        public MobileSetBLAdjustmentCommand(string request) : base(request)
        {}       

        public override void Execute()
        {
            JObject jsonRespond = GetCommonResponse(true);
            try
            {
                // A missing "function" or "value" key gives a null token, so ToString or ToObject
                // throws, and the catch below turns that into a fail reply.
                JObject jsonObject = JObject.Parse(Request);
                string function = jsonObject[Function].ToString();
                int value = jsonObject["value"].ToObject<int>();

                if (function == Brightness)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.Brightness, value);
                }
                else if (function == Tone)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.ColorTone, value);
                }
                else
                {
                    throw new ArgumentException("Invalid function : " + function);
                }

                jsonRespond.Add("stat", "ok");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                jsonRespond.Add("stat", "fail");
            }

            var response = jsonRespond.ToString();

            ArtLog.E("SetBLAdjustment : " + response);
            IoTServerControl.Instance.Send(response);
        }

        public override string ToString()
        {
            return string.Format("MobileSetBLAdjustment, thread ID : {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
    }
}
