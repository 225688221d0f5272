/*
 * Shared string constants for the components: application ids, vconf-style memory keys, and the
 * key names LaunchBy, LaunchData and MobilePreview.
 */
namespace Tizen.Tv.App.CoBA.Components
{
    internal class Config
    {
        public const string SCREEN_MIRRORING_APPID = "org.tizen.ScreenMirroring-app-tv";
        public const string SCREEN_MIRRORING_DEMON_APPID = "org.tizen.ScreenMirroring-daemon";
        public const string SCREENMIRRORING_CONNECTED_DEVICE_NAME = "memory/menu/network/screenmirroring/connected_dev_name";
        public const string ENTRY_POINT = "memory/multiview/entry_point";
        public const string GRAPHIC_ZOOM = "memory/menu/system/accessibility/graphiczoom";
        public const string YOUTUBE_APPID = "com.quavilor.tv.cobalt-yt";
        public const string MULTISCREEN_APPID = "com.quavilor.tv.multiscreen";
        public const string LAUNCH_BY = "LaunchBy";
        public const string LAUNCH_DATA = "LaunchData";
        public const string MOBILE_PREVIEW = "MobilePreview";
    }
}
