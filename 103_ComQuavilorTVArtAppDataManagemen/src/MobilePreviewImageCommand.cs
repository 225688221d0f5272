/*
 * Shows a received image as a preview by launching the Art application with the image path and
 * matte IDs. Execute reads matte_id and portrait_matte_id, requires the one for the panel's
 * current orientation and defaults the other. It calls RemoveCoss for the request before building
 * the launch request. The common response is never sent directly; it travels to the launched
 * application in the mobileResponse extra.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using System;
    using System.Threading;
    using Newtonsoft.Json.Linq;
    using Tizen.Applications;

    /// <summary>
    /// MobilePreviewImageCommand class.
    /// </summary>
    internal class MobilePreviewImageCommand : MobileArtCommandBase
    {
        private readonly string path;

        internal MobilePreviewImageCommand(string data, string path) : base(data)
        {
            this.path = path;
        }

        public override void Execute()
        {
            ArtLog.E("MobilePreviewImageCommand Execute - path : " + path + " ");
            string matteID = string.Empty;
            string portraitMatteID = string.Empty;

            try
            {
                var request = JObject.Parse(Data);
                matteID = request["matte_id"]?.ToString();
                portraitMatteID = request["portrait_matte_id"]?.ToString();
                // In portrait mode the portrait matte is required and a missing landscape matte
                // gets the default; landscape mode mirrors this. Example: on a portrait panel with
                // matte_id empty and portrait_matte_id given, matteID becomes the default.
                ArtLog.E(string.Format("matteID({0}),portraitMatteID({1}) / {2}", matteID, portraitMatteID, PanelInfo.CurrentRotation));

                // 세로 모드
                if (PanelInfo.IsPortraitMode())
                {
                    if (string.IsNullOrEmpty(portraitMatteID))
                    {
                        ArtLog.E("portraitMatteID IsNullOrEmpty");
                        IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                        return;
                    }

                    if (string.IsNullOrEmpty(matteID))
                    {
                        matteID = MatteControl.defaultMatteType;
                    }
                }
                // 가로 모드
                else
                {
                    if (string.IsNullOrEmpty(matteID))
                    {
                        ArtLog.E("matteID IsNullOrEmpty");
                        IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                        return;
                    }

                    if (string.IsNullOrEmpty(portraitMatteID))
                    {
                        portraitMatteID = MatteControl.defaultMatteType;
                    }
                }

                // RemoveCoss runs only when validation passes. The early returns above skip both
                // it and the launch.
                IoTServerControl.Instance.RemoveCoss(RequestID);
            }
            catch (Exception ex)
            {
                // A parse failure is only logged. Execution then continues to the launch, with
                // matteID and portraitMatteID still empty.
                ArtLog.E(ex.ToString());
            }

            string sendMessage = GetCommonResponse().ToString();
            AppControl appControl = new AppControl()
            {
                ApplicationId = Config.Define.ApplicationID.ArtApp
            };
            appControl.ExtraData.Add("mode", "image");
            appControl.ExtraData.Add("imagepath", path);
            appControl.ExtraData.Add("matteid", matteID);
            appControl.ExtraData.Add("portraitMatteid", portraitMatteID);
            appControl.ExtraData.Add("mobileResponse", sendMessage);
            // A launch failure is only logged, and no error reply goes to the mobile side.
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }

        public override string ToString()
        {
            return "MobilePreviewImageCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
