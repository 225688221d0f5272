/*
 * Builds the MVLaunchAppInfo entry for one screen position from a DefaultMVAppInfo choice. Get
 * picks the app id for each enum value. The TV, TVPLUS and HDMI choices go through
 * CreateSourceItem, so the viewer app is also given a source to switch to. The other apps get an
 * empty source_info.
 */
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    internal static class DefaultMVLaunchAppInfo
    {
        internal static MVLaunchAppInfo Get(MVScreenPosition screenPosition, DefaultMVAppInfo defaultMVApp)
        {
            FSLogger.Error($"Get MVLaunchAppInfo : {screenPosition} , appType : {defaultMVApp}");
            // Enum values without a case here fall out of the switch and get the TV default below.
            switch (defaultMVApp)
            {
                case DefaultMVAppInfo.TV:
                case DefaultMVAppInfo.TVPLUS:
                    return CreateSourceItem(screenPosition, MVLaunchConfig.TV_VIEWER_APPID, defaultMVApp.ToString());

                case DefaultMVAppInfo.HDMI1:
                case DefaultMVAppInfo.HDMI2:
                case DefaultMVAppInfo.HDMI3:
                case DefaultMVAppInfo.HDMI4:
                    // With HDMI separation the HDMI inputs open in the sub1 viewer instead of the
                    // main one; for example, HDMI2 gives app_id sub1 and change_source "HDMI2".
                    return CreateSourceItem(screenPosition, (SOSConfig.IsTvHdmiSeparationSupport ? MVLaunchConfig.TV_VIEWER_SUB1_APPID : MVLaunchConfig.TV_VIEWER_APPID), defaultMVApp.ToString());

                case DefaultMVAppInfo.YOUTUBE:
                    return new MVLaunchAppInfo(screenPosition, MVLaunchConfig.YOUTUBE_APPID);

                case DefaultMVAppInfo.SCREEN_MIRRORING:
                    return new MVLaunchAppInfo(screenPosition, MVLaunchConfig.SCREEN_MIRRORING_APPID);

                case DefaultMVAppInfo.USBCAMAPP:
                    return new MVLaunchAppInfo(screenPosition, MVLaunchConfig.USB_CAM_APPID);
            }
            return CreateSourceItem(screenPosition, MVLaunchConfig.TV_VIEWER_APPID, DefaultMVAppInfo.TV.ToString());
        }

        private static MVLaunchAppInfo CreateSourceItem(MVScreenPosition MVScreenPosition, string appId, string sourceId)
        {
            MVLaunchAppInfo info = new MVLaunchAppInfo(MVScreenPosition, appId);
            // source_info.app_id repeats the entry's app id, and change_source takes the enum
            // name, such as "TVPLUS".
            info.source_info.app_id = info.app_id;
            info.source_info.change_source = sourceId;
            return info;
        }
    }
}
