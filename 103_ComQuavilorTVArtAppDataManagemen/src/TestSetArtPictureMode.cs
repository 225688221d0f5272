/*
 * Sets the ambient screen picture mode from a JSON request and answers through the IoT server.
 * Execute parses the mode number from Data, and a parse failure sends a parse-fail error and
 * stops. If the screen reports the picture setting mode, the value is only remembered in
 * ArtScreenAPI.LastSavedPictureType; otherwise it is applied at once, and a failed apply sends a
 * system-fail error. On success the common response carries the mode number back as text.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using System;
    using System.Threading;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.System.Screen;

    /// <summary>
    /// TEST A class of <see cref="CommandBase"/> for processing art picture mode
    /// </summary>
    public class TestSetArtPictureMode : MobileArtCommandBase
    {        
        private int pictureModeValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="TestSetArtPictureMode" /> class.
        /// </summary>
        public TestSetArtPictureMode(string data) : base(data)
        {
            this.pictureModeValue = 0;            
        }

        /// <summary>
        /// Execute the service
        /// </summary>
        public override void Execute()
        {
            ArtLog.I("TestSetArtPictureMode Execute");

            try
            {
                ArtLog.I("Message Received data " + Data);

                JObject dataJson = JObject.Parse(Data);
                // JObject.Parse throws on malformed Data, which lands in the catch below with the
                // parse-fail error.
                NumericUtil.TryParse(dataJson[MobileDefine.RequestDataKey.PictureMode]?.ToString(), out this.pictureModeValue);
            }
            catch (Exception e) 
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            bool isNeedTemporarySaveMode = false;
            // The flag decides whether the mode is deferred or applied now.
            ScreenAPI.ScreenManagerGetAmbientScreenPictureSettingMode(ref isNeedTemporarySaveMode);

            if (isNeedTemporarySaveMode)
            {
                ScreenManagerAmbientScreenPictureType currentArtMode = ScreenManagerAmbientScreenPictureType.Invalid;
                ScreenAPI.ScreenManagerGetAmbientScreenPictureType(ref currentArtMode);

                // Reset first, so a request matching the current type leaves Invalid as the stored
                // value. For example, current 2 with request 2 stores Invalid, while request 3
                // stores 3.
                ArtScreenAPI.LastSavedPictureType = ScreenManagerAmbientScreenPictureType.Invalid;
                // The int is cast straight to the enum, so the number must be the enum's
                // underlying value.
                if (currentArtMode != (ScreenManagerAmbientScreenPictureType)pictureModeValue)
                {
                    ArtScreenAPI.LastSavedPictureType = (ScreenManagerAmbientScreenPictureType)pictureModeValue;
                }
            }
            else
            {
                if(!ArtScreenAPI.UpdateAmbientScreenPictureType((ScreenManagerAmbientScreenPictureType)pictureModeValue))
                {
                    ArtLog.E("Set Art PictureMode retun false");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                    return;
                }
            }


            JObject response = GetCommonResponse();
            // The parsed number is echoed back in both the deferred and the applied case.
            response[MobileDefine.ResponseDataKey.Value] = pictureModeValue.ToString();
            String sendMessage = response.ToString();

            ArtLog.I($"MobileSetArtPictureMode Execute - sendMessage : {sendMessage}");

            IoTServerControl.Instance.Send(sendMessage);
        }

        /// <summary>
        /// Displays the name of the service along with the current thread. (Overriding from <see cref="Object.ToString"/>)
        /// </summary>
        /// <returns>A <see cref="string"/> that represents the current <see cref="TestSetArtPictureMode" />.</returns>
        public override String ToString()
        {
            return "MobileSetArtPictureMode, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
