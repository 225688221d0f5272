/*
 * Holds the values shared across the multiscreen component: package and app IDs, metadata names,
 * key paths, layer and preview class IDs, and several app ID lists. Most members are fixed
 * strings, and only BASE_PATH is computed, by looking up the package's root path through the Tizen
 * package manager and caching it. Members declared const are copied into each caller at compile
 * time, while static readonly members are read at run time, so changing a const requires its
 * callers to be rebuilt. Static readonly fields are initialized in declaration order when the
 * class is first used, and several fields here depend on that order.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public static class Globals
    {
        /// <summary>
        /// BASE_PATH looks up the package by this ID, and if no package is returned for it,
        /// BASE_PATH is empty.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.multiscreen";
        /// <summary>
        /// Evaluated once during static initialization through the BASE_PATH getter, so it keeps
        /// the result from that moment. If the package was not found then, this stays just
        /// "/shared/res/" for the life of the process.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceMultiScreen.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceMultiScreen.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceMultiScreen.resources.dll";

        public const string MULTIVIEW = "multiview";
        public const string MULTIVIEW_PRESET = "MultiviewPreset";
        /// <summary>
        /// Template with {w} and {h} placeholders. PRESET_IMAGE_SIZE has the same shape filled in,
        /// with w as 120 and h as 224.
        /// </summary>
        public const string WIDTH_X_HEIGHT = "{w}x{h}";
        public const string PRESET_IMAGE_SIZE = "120x224";
        public const string PRESET_LAYER_ID = "Preset";
        public const string SAVED_LAYER_ID = "Saved";
        public const string RECENT_LAYER_ID = "Recent";
        public const string APPS_LAYER_ID = "APPS";
        public const string MV_LAUNCHER_LAYER_ID = "MVLauncher";
        public const string MULTISCREEN_SUPPORT_FEATURE_ID = "noapp+tvplus+msLayer";
        public const string MULTISCREEN_APPID = "com.quavilor.tv.multiscreen";
        public const string MULTIVIEW_SETUP_APPID = "com.quavilor.tv.multiviewsetupapp";
        /// <summary>
        /// These four keys share one prefix and differ only in the final segment. Two of them are
        /// const and two are static readonly.
        /// </summary>
        public const string FMS_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/multiview.support";
        public static readonly string FMS_MULTIVIEW_NUM_OF_VIEWS = "com.quavilor/featureconf/multiview.num_of_views";
        public static readonly string FMS_MULTIVIEW_APPS_SUPPORT = "com.quavilor/featureconf/multiview.apps_support";
        public const string FMS_MULTIVIEW_APPS_SUPPOT_POSITION = "com.quavilor/featureconf/multiview.apps_support_position";
        public const string SETTING_MENU_APP_ID = "org.tizen.menu";
        public const string YOUTUBE_APPID = "com.quavilor.tv.cobalt-yt";
        public const string YOUTUBE_STORE_ID = "111299001912";
        public const string YOUTUBE_TV_APPID = "com.quavilor.tv.cobalt-yttv";
        public const string YOUTUBE_TV_STORE_ID = "3201707014489";
        public const string DIGITALBUTLER_APPID = "com.quavilor.tv.digitalbutler-app";
        public const string ANDROID_DUMMY_LAUNCHER_APPID = "com.quavilor.tv.dummylauncher";
        public static readonly String ALERT_SYSPOPUP_APPID = "org.tizen.alert-syspopup";

        /// <summary>
        /// Metadata names. META_MULTIVIEW_SUPPORT_TRUE holds the value "true" rather than a key
        /// name.
        /// </summary>
        public static readonly string META_MULTIVIEW_SUPPORT = "multiview_support";
        public static readonly string META_MULTIVIEW_SUPPORT_NEW = "multiview_support_new";
        public static readonly string META_MULTIVIEW_SUPPORT_TRUE = "true";
        public static readonly string META_MULTIVIEW_MIN_RESOURCE = "multiview_min_resource";
        public static readonly string META_MULTIVIEW_GRAPHIC_ONLY = "graphic";
        public static readonly string META_MULTIVIEW_GRAPHIC_ONLY_LAYER = "graphic_layer";
        public static readonly string META_MULTIVIEW_PREVIEW_ICON_PATH = "multiview_preview_icon_path";

        /// <summary>
        /// Key paths in the memory/ namespace, plus one db/ key. MULTISCREEN_STATE_POSTCONDITION
        /// and MULTISCREEN_MODE_OFF are plain values, not paths.
        /// </summary>
        public const string VCONF_MULTISCREEN_INFO = "memory/multiscreen/info";
        public const string VCONF_MULTISCREEN_STATE = "memory/multiscreen/state";
        public const string VCONF_ANDROID_SERVICE_PROVIDER_STATUS = "db/cncontentbrowser/mango_register";
        public const string MULTISCREEN_STATE_POSTCONDITION = "PostCondition";
        public const string MULTISCREEN_MODE_OFF = "off";
        /// <summary>
        /// Its two literals equal SCREEN_MIRRORING_APPID and SCREEN_AIRPLAY_APPID, declared further
        /// down. readonly fixes only the list reference, so any caller can still add or remove
        /// entries, and the same holds for every list in this class.
        /// </summary>
        public static readonly List<string> MobileAppList = new List<string>() { "org.tizen.ScreenMirroring-app-tv", "com.quavilor.tv.airplay-app-2" };

        public const string MULTIVIEW_API_GET_PRESET_DATA_V1 = "/multiview/v1/presets";
        public const string MULTIVIEW_API_GET_PRESET_LAYOUT_DATA = "/layouts";

        public const int TIMEOUT_TIME = 5000; // 5s

        public const string TEXT_STYLE = "Style";
        public const string LAUNCH_STYLE_MMO = "MMO";
        public const string LAUNCH_BY = "LaunchBy";
        public const string LAUNCH_DATA = "LaunchData";
        public const string LAUNCHER = "Launcher";
        public const string SAVED_PREVIEW = "SavedPreview";
        public const string CONTENTS_PREVIEW = "ContentsPreview";
        public const string APPS_PREVIEW = "AppsPreview";

        public const string TVVIEWER_APP_ID = "org.tizen.tv-viewer";
        public static readonly string TVVIEWER_SUB1_APP_ID = "org.tizen.tv-viewer-sub1";
        public static readonly string TVVIEWER_SUB2_APP_ID = "org.tizen.tv-viewer-sub2";
        public static readonly string TVVIEWER_SUB3_APP_ID = "org.tizen.tv-viewer-sub3";
        public static readonly string TVVIEWER_SUB4_APP_ID = "org.tizen.tv-viewer-sub4";
        public const string EPG_APP_ID = "org.tizen.epg";
        public const string SCHEDULE_MANAGER_APP_ID = "org.tizen.schedule-manager";
        public const string ANDROID_LAUNCHER_APPID = "com.quavilor.tv.android-launcher";
        public const string SCREEN_MIRRORING_APPID = "org.tizen.ScreenMirroring-app-tv";
        public const string SCREEN_AIRPLAY_APPID = "com.quavilor.tv.airplay-app-2";
        public const string DLNA_VIDEO_APPID = "org.tizen.video-player-tv";
        public const string USBCAM_APPID = "com.quavilor.tv.UsbCameraApp";
        /// <summary>
        /// Holds eight IDs: the main viewer, its four sub viewers, SCREEN_MIRRORING_APPID,
        /// SCREEN_AIRPLAY_APPID and USBCAM_APPID. It can read the four static readonly sub-viewer
        /// fields only because they are declared above it; placed higher, those entries would be
        /// null.
        /// </summary>
        public static readonly List<string> NoNetworkCompositionAppIDList = new List<string>() { TVVIEWER_APP_ID, TVVIEWER_SUB1_APP_ID, TVVIEWER_SUB2_APP_ID, TVVIEWER_SUB3_APP_ID, TVVIEWER_SUB4_APP_ID,
            SCREEN_MIRRORING_APPID, SCREEN_AIRPLAY_APPID, USBCAM_APPID };
        /// <summary>
        /// Holds the same four sub-viewer IDs, in order 1 to 4, and has the same declaration-order
        /// dependency.
        /// </summary>
        public static readonly List<string> TVViewerSubAppList = new List<string>() { TVVIEWER_SUB1_APP_ID, TVVIEWER_SUB2_APP_ID, TVVIEWER_SUB3_APP_ID, TVVIEWER_SUB4_APP_ID };

        /// <summary>
        /// More memory/ key paths, like those further down for the top app list, fullscreen app ID,
        /// current source and entry point.
        /// </summary>
        public const string GRAPHIC_ZOOM = "memory/menu/system/accessibility/graphiczoom";
        public const string MLED_MULTIVIEW_STATUS = "memory/mledmultiview/status";

        public const string TV_TV = "TV";
        public const string TV_TVPLUS = "TVPLUS";
        public const string TV_HDMI = "HDMI";
        public const string TV_DISPLAYPORT = "DISPLAY_PORT";
        public const string USB_CAMERA = "USBCAM";
        public const string PREVIEW_CONTENT_TYPE_MOBILE = "Mobile";
        public const string PREVIEW_CONTENT_TYPE_PC = "PC";
        public const string AMBIENT_APP_NAME = "Ambient";
        public static readonly string LIVETV_CONTENTS_CLASSID_PREFIX = "s/livetv.ch_layer.";

        /// <summary>
        /// Absolute file paths, unlike the package-relative paths built from BASE_PATH.
        /// </summary>
        public static readonly string FORCE_FOURSCREEN = "/home/owner/share/ms4screen";
        public static readonly string FORCE_TWOSCREEN = "/home/owner/share/ms2screen";

        public const string MULTISCREEN_TOP_APP_LIST = "memory/multiscreen/topapplist";
        public const string CURRENT_FULLSCREEN_APP_ID = "memory/appfw/current_fullscreen_appid";
        public const string CURRENT_SOURCE = "memory/eden/source/current_source";
        public const string ENTRY_POINT = "memory/multiview/entry_point";
        public const string FORCE_BOOST_KEY = "__K_EX_FORCE_BOOST";
        public const string FORCE_BOOST_VALUE = "enable";

        /// <summary>
        /// Six entries, one CLASS_ID from each listed layer class. The values come from those
        /// classes, so changing a CLASS_ID there changes this list as well.
        /// </summary>
        public static readonly List<string> SkipComponentIDsForLayerHide = new List<string>() { CompMultiScreenRecentLayer.CLASS_ID,
        CompMultiScreenSavedLayer.CLASS_ID, CompMultiScreenPresetLayer.CLASS_ID, CompMultiScreenMMOLayer.CLASS_ID,
        CompMultiScreenLauncherLayer.CLASS_ID,CompMultiScreenSetupPreviewLayer.CLASS_ID };

        /// <summary>
        /// Its two literals equal ANDROID_LAUNCHER_APPID and DLNA_VIDEO_APPID, written out rather
        /// than referenced, so renaming either constant does not update this list.
        /// </summary>
        public static readonly List<string> MultiviewSupportedHardcodingAppList = new List<string>() { "com.quavilor.tv.android-launcher", "org.tizen.video-player-tv" };

        public const string EXTRADATA_LAUNCH_WITH_LOADING_BAR = "__K_SPLASH_SCREEN";
        public const string EXTRADATA_LAUNCH_WITH_LOADING_BAR_VALUE = "LA_UI_DEFAULT";

        /// <summary>
        /// Of these class IDs, the preset, recent and saved previews carry a d/ prefix and the rest
        /// carry s/.
        /// </summary>
        public const string CLASSID_PRESET_PREVIEW = "d/multiscreen.preset.layer";
        public const string CLASSID_RECENT_PREVIEW = "d/multiscreen.recent.layer";
        public const string CLASSID_SAVED_PREVIEW = "d/multiscreen.saved.layer";
        public const string CLASSID_APPS_PREVIEW = "s/multiscreen.apps.layer";
        public const string CLASSID_SOURCE_PREVIEW = "s/source.layer";
        public const string CLASSID_CONTENTS_PREVIEW = "s/multiscreen.contents.layer";
        /// <summary>
        /// Both begin with LIVETV_CONTENTS_CLASSID_PREFIX, that is s/livetv.ch_layer. followed by
        /// pdb_tvplus or pdb_livetv, so a prefix test matches either one.
        /// </summary>
        public const string CLASSID_TVPLUS_PREVIEW = "s/livetv.ch_layer.pdb_tvplus";
        public const string CLASSID_LIVETV_PREVIEW = "s/livetv.ch_layer.pdb_livetv";
        public const string CLASSID_APPS_TILE_PREVIEW = "s/multiscreen.apps.layer.tile";
        public const string CLASSID_MOBILE_TILE_PREVIEW = "s/mvmobile.tile";
        public const string CLASSID_USBCAM_TILE_PREVIEW = "s/usbcam.tile";
        public const string CLASSID_MMO_PREVIEW = "s/multiscreen.mmo.layer";
        public const string CLASSID_LAUNCHER_PREVIEW = "s/multiscreen.launcher.layer";

        public static readonly string LIVETV_EXTRADATA = "action:multiview.num:5";

        public const string HOME_SIDEBAR_APPID = "com.quavilor.tv.home.sidebar";

        /// <summary>
        /// Declared after SHARED_LIB_PATH, so this null initializer runs after that field has
        /// already called BASE_PATH. Any root path cached at that point is cleared, and the next
        /// BASE_PATH call queries the package manager again.
        /// </summary>
        private static string basePath = null;
        /// <summary>
        /// Caches the package root on the first successful lookup and logs it once. When GetPackage
        /// returns null, it returns string.Empty without caching, so each later call looks the
        /// package up again, and paths joined to it come out relative, such as /shared/res/.
        /// </summary>
        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    Package pkg = PackageManager.GetPackage(PACKAGE_ID);
                    if (pkg != null)
                    {
                        basePath = pkg.RootPath;
                        FSLogger.Info("[MVP] [" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                return basePath;
            }
        }
    }
}
