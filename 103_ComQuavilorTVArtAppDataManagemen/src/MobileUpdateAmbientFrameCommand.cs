/*
 * Changes the ambient frame's shadow image when the mobile client asks. It first decides from the
 * current valid full-screen content and its style-and-settings case whether shadow changes are
 * allowed. Only then does it parse "type" and "wallpaperid" and hand the id to ArtShadow. Each
 * rejection is thrown, so the single catch turns it into a "fail" reply, and a reply is sent on
 * both paths.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class MobileUpdateAmbientFrameCommand : MobileAmbientCommandBase
    {
        private const string Type = "type";
        private const string Shadow = "shadow";
        private const string WallpaperId = "wallpaperid";

        public MobileUpdateAmbientFrameCommand(string request) : base(request)
        {}       

        public override void Execute()
        {
            JObject jsonRespond = GetCommonResponse(true);
            try
            {
                DataFullScreen.Instance.GetValidFullScreenInfo(out var info, out _);

                // Content is null when no info is returned. The null-conditional keeps the log
                // line from throwing, and the null is still passed to GetStyleAndSettingsCase.
                var content = info?.Content;
                var caseValue = SettingControl.Instance.GetStyleAndSettingsCase(content);
                bool isSupported = SettingControl.Instance.IsSupportShadowCase(caseValue);
                ArtLog.E($"UpdateAmbientFrame. Content : [{content?.ContentID}({content?.ContentName})] , Style&SettingsCase : {caseValue} , is support shadow ? {isSupported}");

                if (!isSupported)
                {
                    throw new Exception("Not support change shadow for this content.");
                }

                var jsonObject = JObject.Parse(Request);
                var type = jsonObject[Type].ToString();
                var wallpaperID = jsonObject[WallpaperId].ToString();

                // The comparison is case-sensitive, so "Shadow" is rejected, unlike the wallpaper
                // command, which lowercases its type first.
                if (type != Shadow)
                {
                    throw new Exception("Invalid type : " + type);
                }

                ArtShadow.Instance.SetCurrentImage(wallpaperID);

                jsonRespond.Add("stat", "ok");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                jsonRespond.Add("stat", "fail");
            }

            var response = jsonRespond.ToString();

            ArtLog.E("UpdateAmbientFrame : " + response);
            IoTServerControl.Instance.Send(response);
        }

        public override string ToString()
        {
            return string.Format("MobileUpdateAmbientFrame, thread ID : {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
    }
}
