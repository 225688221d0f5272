/*
 * Builds a Multi HDMI guide popup on top of CommonPopup. The constructor sets a title, a message,
 * one Close button and an image loaded from the Multi View app's resource path.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

using Tizen.Tv.App.MultiViewSetupApp.Text.TextResources;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp
{
    internal class MultiHDMIGuidePopupView : CommonPopup
    {
        public MultiHDMIGuidePopupView()
        {
            Initialize();
        }

        private void Initialize()
        {
            TitleText = Resources.TV_SID_MLED_CANOV_MULTI_HDMI;
            MessageText = Resources.TV_SID_MLED_CBDEC_EXTERNAL_INPUT_HDMI_MULTIVIEW_MSG;
            SetPopupButton(Resources.COM_SID_CLOSE);
            SetImage(ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID, "mled/popup_img.png"));
        }
    }
}
