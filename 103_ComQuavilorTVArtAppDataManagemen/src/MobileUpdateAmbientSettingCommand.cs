/*
 * Applies any subset of ambient picture settings sent by the mobile client, then answers "ok".
 * Each known key present in the request is applied independently, in a fixed order, to its
 * matching picture setting, and "auto_brightness" toggles automatic brightness. Unlike the other
 * setting commands, a request that fails to parse is only logged, and the reply still reports
 * success.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class MobileUpdateAmbientSettingCommand : MobileAmbientCommandBase
    {
        private const string Brightness = "brightness";        
        private const string ColorTone = "colortone";
        private const string Saturation = "saturation";
        private const string ColorR = "color_r";
        private const string ColorG = "color_g";
        private const string ColorB = "color_b";
        private const string AutoBrightness = "auto_brightness";
        private const string Y = "Y";

        public MobileUpdateAmbientSettingCommand(string request) : base(request)
        {}       

        public override void Execute()
        {
            JObject jsonRequest = null;

            // A parse failure leaves jsonRequest null, which skips every setting below but still
            // reaches the "ok" reply.
            try
            {
                jsonRequest = JObject.Parse(Request);
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }

            if (jsonRequest != null)
            {
                // Absent keys return null and are skipped, so {"brightness":10} changes only
                // brightness. A present key whose value is not an integer makes ToObject throw
                // outside any try block. In that case, settings applied before it stay applied and
                // no reply is sent.
                if (jsonRequest[Brightness] != null)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.Brightness, jsonRequest[Brightness].ToObject<int>());
                }
                if (jsonRequest[ColorTone] != null)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.ColorTone, jsonRequest[ColorTone].ToObject<int>());
                }
                if (jsonRequest[Saturation] != null)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.Saturation, jsonRequest[Saturation].ToObject<int>());
                }
                if (jsonRequest[ColorR] != null)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.Color_R, jsonRequest[ColorR].ToObject<int>());
                }
                if (jsonRequest[ColorG] != null)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.Color_G, jsonRequest[ColorG].ToObject<int>());
                }
                if (jsonRequest[ColorB] != null)
                {
                    SettingControl.Instance.SetPictureSetting(SettingPictureModes.Color_B, jsonRequest[ColorB].ToObject<int>());
                }
                if (jsonRequest[AutoBrightness] != null)
                {
                    // Only the exact string "Y" enables automatic brightness; "y", "N" or any
                    // other value disables it.
                    ArtScreenAPI.SetAutoBrightness(jsonRequest[AutoBrightness].ToString() == Y, true);
                }
            }

            JObject jsonRespond = GetCommonResponse(true);
            jsonRespond.Add("stat", "ok");

            var response = jsonRespond.ToString();

            ArtLog.E("UpdateAmbientSetting : " + response);
            IoTServerControl.Instance.Send(response);
        }

        public override string ToString()
        {
            return string.Format("MobileUpdateAmbientSetting, thread ID : {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
    }
}
