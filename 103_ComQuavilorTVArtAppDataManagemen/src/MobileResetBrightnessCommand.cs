/*
 * Resets the screen brightness and reports the resulting value to the mobile client.
 * DataAPI.ResetBrightness runs first, and the brightness is then read back through ArtScreenAPI,
 * so the reply carries the value in effect after the reset. If either step fails, SYSTEM_FAIL is
 * sent and execution stops.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json.Linq;
    using System.Threading;

    /// <summary>
    /// MobileResetBrightnessCommand class
    /// </summary>
    internal class MobileResetBrightnessCommand : MobileArtCommandBase
    {
        public MobileResetBrightnessCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileResetBrightnessCommand Execute");

            // This method has no try/catch, so an exception from either API call reaches the
            // caller.
            if (!DataAPI.ResetBrightness())
            {
                ArtLog.E("ResetBrightness retun false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            int brightness;
            if (!ArtScreenAPI.GetPictureSetting(Tizen.TV.System.Screen.ScreenManagerAmbientPictureSetting.Brightness, out brightness))
            {
                ArtLog.E("SetBrightness retun false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            JObject messageJson = GetCommonResponse();
            // The value is sent as a string: for example, 10 becomes "10", not a JSON number.
            messageJson["brightness_value"] = brightness.ToString();

            string sendMessage = messageJson.ToString();
            ArtLog.I("MobileResetBrightnessCommand Execute - sendMessage : " + sendMessage);

            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileResetBrightnessCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
