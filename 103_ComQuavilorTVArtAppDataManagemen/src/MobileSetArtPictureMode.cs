/*
 * Applies an art picture mode number sent by a mobile device and echoes it back. When the screen
 * reports the ambient picture setting mode as supported, the value is only recorded in
 * ArtScreenAPI.LastSavedPictureType. Otherwise it is applied through
 * UpdateAmbientScreenPictureType, and a failure there sends SYSTEM_FAIL.
 */
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetArtPictureMode : MobileArtCommandBase
    {
        private int pictureTypeValue;
        public MobileSetArtPictureMode(string data):base(data)
        {
            pictureTypeValue = 0;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetArtPictureMode Execute");

            try
            {
                ArtLog.I("Message Received data " + Data);
                var json = Newtonsoft.Json.Linq.JObject.Parse(Data);
                var stringValue = json["art_picture_mode"]?.ToString();
                // The number is read from art_picture_mode, and the constructor's 0 is its
                // starting value.
                NumericUtil.TryParse(stringValue, out pictureTypeValue);
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            bool isSupport = false;
            Tizen.TV.System.Screen.ScreenAPI.ScreenManagerGetAmbientScreenPictureSettingMode(ref isSupport);
            if(isSupport)
            {
                var picureType = ScreenManagerAmbientScreenPictureType.NoneNatural;
                Tizen.TV.System.Screen.ScreenAPI.ScreenManagerGetAmbientScreenPictureType(ref picureType);
                // LastSavedPictureType is reset to NoneNatural and replaced only when the request
                // differs from the current type: with current 2, request 2 keeps NoneNatural,
                // while request 3 stores 3.
                ArtScreenAPI.LastSavedPictureType = ScreenManagerAmbientScreenPictureType.NoneNatural;
                if ((int)picureType != pictureTypeValue)
                {
                    ArtScreenAPI.LastSavedPictureType = (ScreenManagerAmbientScreenPictureType)pictureTypeValue;
                }
            }
            else if(!ArtScreenAPI.UpdateAmbientScreenPictureType((ScreenManagerAmbientScreenPictureType)pictureTypeValue))
            {
                ArtLog.E("Set Art PictureMode retun false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            var oJson = GetCommonResponse();
            // The reply echoes the requested number, also on the supported path, where the value
            // may only have been recorded.
            oJson["value"] = pictureTypeValue.ToString();
            var sendMessage = oJson.ToString();
            ArtLog.I("MobileSetArtPictureMode Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileSetArtPictureMode, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
