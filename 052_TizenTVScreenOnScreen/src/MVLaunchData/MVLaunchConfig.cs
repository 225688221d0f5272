/*
 * Holds the fixed strings used by the launch code: app ids, extra-data keys and values, vconf
 * keys, source names, and a table from store id to app id. The fields are static and are read by
 * the other classes here. DefaultMVLaunchAppInfo and MVSourceList take viewer ids from it, and
 * MVSourceList reads the TVPLUS channel count key.
 */
using System.Collections.Generic;
namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    internal class MVLaunchConfig
    {
        /// <summary>
        /// A template with {w} and {h} placeholders; ICON_SIZE_72 is a filled-in size in the same
        /// width x height form.
        /// </summary>
        internal static string ICON_RESOLUTION = "{w}x{h}";
        internal static string ICON_SIZE_72 = "72x72";

        internal static string MULTIVIEW_APPID = "com.quavilor.tv.multiscreen";
        internal static string MULTIHDMI_APPID = "com.quavilor.tv.mledmultiview";
        internal static string TV_VIEWER_APPID = "org.tizen.tv-viewer";
        /// <summary>
        /// The sub viewers have app ids of their own. Sub1 is used for HDMI inputs when HDMI
        /// separation is on, and for the TVPLUS source entry.
        /// </summary>
        internal static string TV_VIEWER_SUB1_APPID = "org.tizen.tv-viewer-sub1";
        internal static string TV_VIEWER_SUB2_APPID = "org.tizen.tv-viewer-sub2";
        internal static string TV_VIEWER_SUB3_APPID = "org.tizen.tv-viewer-sub3";
        internal static string TV_VIEWER_SUB4_APPID = "org.tizen.tv-viewer-sub4";
        internal static string TV_VIEWER_SUB5_APPID = "org.tizen.tv-viewer-sub5";
        internal static string TV_VIEWER_SUB6_APPID = "org.tizen.tv-viewer-sub6";
        internal static string SCREEN_MIRRORING_APPID = "org.tizen.ScreenMirroring-app-tv";
        internal static string YOUTUBE_APPID = "com.quavilor.tv.cobalt-yt";
        internal static string CALM_APPID = "VVjEhQDCdW.Calm";
        internal static string USB_CAM_APPID = "XPkceUl3N4.UsbCamApp";
        internal static string AIRPLAY_APPID = "com.quavilor.tv.airplay-app-2";
        internal static string ANDROID_LAUNCHER_APPID = "com.quavilor.tv.android-launcher";
        internal static string MULTIVIEW_SETUP_APPID = "com.quavilor.tv.multiviewsetupapp";
        internal static string GALAXY_CAMERA_APPID = "com.quavilor.android.smartmirroring.controller.SelfieFullViewActivity";
        /// <summary>
        /// This is a store id, not an app id; STOREID_TABLE maps it to YOUTUBE_APPID.
        /// </summary>
        internal static string YOUTUBE_STOREID = "111299001912";

        internal static string LAUNCH_BY_MMO = "MMO";
        internal static string LAUNCH_BY_PRESET = "PRESET";

        /// <summary>
        /// Extra-data keys, each followed by the values named for it.
        /// </summary>
        internal static string EXTRADATA_LAUNCH_BY_KEY = "LaunchBy";
        internal static string EXTRADATA_LAUNCH_BY_VALUE_MVSETUPAPP = "MVSetupApp";
        internal static string EXTRADATA_LAUNCH_BY_VALUE_SAVED_PREVIEW = "SavedPreview";

        internal static string EXTRADATA_LAUNCH_DATA_KEY = "LaunchData";
        
        internal static string EXTRADATA_MLED_LAYOUTID_KEY = "LAYOUTID";
        internal static string EXTRADATA_MLED_LAYOUTID_CUSTOM = "CUSTOM";
        internal static string EXTRADATA_MLED_LAYOUTID_SAVED_VALUE = "MY";
        internal static string EXTRADATA_MLED_LAYOUT_CUSTOM_DATA_KEY = "LAYOUT_CUSTOM_DATA";

        internal static string EXTRADATA_RELOCATE_BELOW_KEY = "__K_RELOCATE_BELOW";

        internal static string EXTRADATA_MULTIVIEW_MODE_KEY = "multiview_mode";
        internal static string EXTRADATA_CALLER_ID_KEY = "called_app";
        internal static string EXTRADATA_RATIO_KEY = "ratio";
        internal static string EXTRADATA_SOURCE_SERVICE_ID_KEY = "service_id";

        internal static string EXTRADATA_FORCE_BOOST_KEY = "__K_EX_FORCE_BOOST";
        internal static string EXTRADATA_FORCE_BOOST_VALUE = "enable";

        internal static string EXTRADATA_LAUNCH_WITH_LOADING_BAR = "__K_SPLASH_SCREEN";
        internal static string EXTRADATA_LAUNCH_WITH_LOADING_BAR_VALUE = "LA_UI_DEFAULT";

        
        /// <summary>
        /// VCONF_TVPLUS_CHANNEL_COUNT is read by MVSourceList.IsSupportTVPlus, which treats a count
        /// above zero as TVPLUS support.
        /// </summary>
        internal static string VCONF_ENTRY_POINT = "memory/multiview/entry_point";
        internal static string VCONF_GRAPHIC_ZOOM = "memory/menu/system/accessibility/graphiczoom";
        internal static string VCONF_AUTO_ROTATION = "db/sysman/auto_rotation";
        internal static string VCONF_CURRENT_FULLSCREEN_APP_ID = "memory/appfw/current_fullscreen_appid";
        internal static string VCONF_TVPLUS_CHANNEL_COUNT = "db/mw/number_of_virtualservices";

        /// <summary>
        /// TV and TVPLUS match the DefaultMVAppInfo names that CreateSourceItem writes into
        /// change_source.
        /// </summary>
        internal static string SOURCE_TV = "TV";
        internal static string SOURCE_TVPLUS = "TVPLUS";
        internal static string SOURCE_RF = "RF";

        /// <summary>
        /// Static initializers run in text order, so both YouTube constants are set before this
        /// table is built. Moving the table above them would pass a null key to Add, which throws.
        /// </summary>
        internal static Dictionary<string, string> STOREID_TABLE = new Dictionary<string, string>()
        {
            {YOUTUBE_STOREID, YOUTUBE_APPID}
        };

    }
}
