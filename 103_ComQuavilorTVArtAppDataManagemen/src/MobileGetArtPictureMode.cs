/*
 * Answers a picture-mode request. Execute adds the ambient screen picture type to the common
 * response as its integer enum value under "art_picture_mode", then sends it through
 * IoTServerControl.
 */
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetArtPictureMode : MobileArtCommandBase
    {
        public MobileGetArtPictureMode(string data)
            : base(data)
        {
        }

        override public void Execute()
        {
            ArtLog.I("MobileGetArtPictureMode Execute");

            var jsonRespond = GetCommonResponse();

            var pictureType = GetAmbientScreenPictureType();
            // JObject.Add, unlike the indexer, throws if the common response already has this key.
            // The enum is sent as its number, not its name.
            jsonRespond.Add(pictureType.Key, (int)pictureType.Value);

            string sendMessage = jsonRespond.ToString();
            ArtLog.I($"MobileGetArtPictureMode Execute - sendMessage : {sendMessage}");
            IoTServerControl.Instance.Send(sendMessage);
        }

        private KeyValuePair<string, ScreenManagerAmbientScreenPictureType> GetAmbientScreenPictureType()
        {
            ScreenManagerAmbientScreenPictureType pictureType = ScreenManagerAmbientScreenPictureType.Normal;
            // A negative return from the screen manager counts as failure, and Normal is reported
            // instead, so the response always carries a picture mode.
            if (ScreenAPI.ScreenManagerGetAmbientScreenPictureType(ref pictureType) < 0)
            {
                ArtLog.E("Get picture mode Error. Need to send default value !!");
                return new KeyValuePair<string, ScreenManagerAmbientScreenPictureType>("art_picture_mode",
                                                                                    ScreenManagerAmbientScreenPictureType.Normal);
            }
            else
            {
                return new KeyValuePair<string, ScreenManagerAmbientScreenPictureType>("art_picture_mode", pictureType);
            }
        }

        override public string ToString()
        {
            return "MobileGetArtPictureMode thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
