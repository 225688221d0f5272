/*
 * Holds the fixed strings and sizes shared by the hotel components: cache folder and file names,
 * the ids of the apps these components launch or look for, screen sizes for ultra-wide panels,
 * launch extra keys, and one feature key. Nothing here changes at run time. The cache paths are
 * joined with plain string concatenation, so the folder constant must keep its trailing slash.
 * SettingUtil and Util use the quick-setting cache path to read and write the setting list, and
 * the launch extra keys and app ids are put into the extra data of app launches, as the mobile
 * connection tile does.
 */
using Tizen.TV.Service.CoBA.Core.Data;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Common
{
    /**
     * FMS__BEGIN
     * @ingroup CoBA_Hotel
     * @brief Constants
     * FMS__END
     * */
    internal class Constants
    {
        /// <summary>
        /// Shared data folder for the cache files; it ends with a slash because file names are
        /// appended to it directly.
        /// </summary>
        internal const string HOTEL_SETTING_SHARED_DATA_PATH = "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/data/";

        /// <summary>
        /// Hidden file name (leading dot) of the quick-setting list cache, stored as one component
        /// id per line.
        /// </summary>
        internal const string HOTEL_SETTING_LAYER_CACHE = ".hotelSettingLayerCache";

        internal const string LIST_OF_REMOVED_APPS_CACHE = ".listofremovedbyuser";

        /// <summary>
        /// Full path of the quick-setting cache; SettingUtil creates it from the default list when
        /// it is missing and overwrites it when a new list is saved.
        /// </summary>
        internal const string HOTEL_CURRENT_QUICK_SETTING_DATA_PATH = (HOTEL_SETTING_SHARED_DATA_PATH + HOTEL_SETTING_LAYER_CACHE);
        /// <summary>
        /// Declared static readonly, not const, so other assemblies read its value at run time
        /// rather than having it copied in when they are built.
        /// </summary>
        internal static readonly string CLONE_DIRECTORY = "/opt/usr/apps/org.tizen.ephotel-cloning/data/Clone/CSFS/";

        /// <summary>
        /// Hidden file name for an app layer cache.
        /// </summary>
        internal static readonly string APP_LAYER_CACHE = ".appLayerCache";

        /// <summary>
        /// Id of the hotel popup app; the mobile connection tile launches it, and when it is the
        /// recorded caller app the tile decides focus itself.
        /// </summary>
        internal const string HOTEL_POPUP_APP = "com.quavilor.ep.hotel-popup";
        internal const string HOTEL_POPUP_APP_EFL = "org.tizen.ep-hotel-popup-ui";
        internal const string HOTEL_QUICKSETTING_EDITOR = "com.quavilor.ep.hotel-quicksetting-editor";
        internal const string HOTEL_CHLIST_APP = "org.tizen.ep-hotel-channellist";
        internal const string HOTEL_ALARM_PACKAGE = "org.tizen.ep-hotel-alarm";
        internal const string CONNECTION_GUIDE_PACKAGE = "org.tizen.connection-guide-app";
        internal const string HOTEL_URL_LAUNCHER = "org.tizen.ep-url-hotel-launcher";
        internal const string HOTEL_CLONING_PACKAGE = "org.tizen.ephotel-cloning";
        internal const string HOTEL_PNP_PACKAGE = "org.tizen.wizard";

        internal const string EP_PLATEAU_AGENT = "com.quavilor.ep-plateau-agent";
        internal const string EP_PLATEAU_AGENT_SERVICE = "com.quavilor.ep-plateau-agent-service";

        internal const string HOME_SIDEBAR_PACKAGE = "com.quavilor.tv.home.sidebar";
        internal const string HOME_MEDIA_PACKAGE = "com.quavilor.tv.home.media";

        internal const string PILLAR_BOX = "com.quavilor.tv.pillarbox";

        /// <summary>
        /// Pixel size of a 32:9 panel; 5120 / 1440 gives the 32:9 ratio.
        /// </summary>
        internal const int SCREEN_WIDTH_32_9 = 5120;
        internal const int SCREEN_HEIGHT_32_9 = 1440;

        /// <summary>
        /// Pixel size of a 21:9 panel; 3440 / 1440 is about 2.39, the usual ultra-wide
        /// approximation of 21:9.
        /// </summary>
        internal const int SCREEN_WIDTH_21_9 = 3440;
        internal const int SCREEN_HEIGHT_21_9 = 1440;

        /// <summary>
        /// Keys and values used in the extra data of app launches, such as the popup type and the
        /// calling app.
        /// </summary>
        internal static readonly string APP_EXT_RELOCATE_BELOW = "__K_RELOCATE_BELOW";
        internal static readonly string APP_EXT_CALLER_APP = "caller_app";
        internal static readonly string APP_EXT_DEEPLINK = "deeplink";
        internal static readonly string APP_EXT_POPUPTYPE = "popuptype";
        internal static readonly string APP_EXT_URI = "uri";

        internal static readonly string BG_TYPE = "BGType";
        internal static readonly string NO_RAISE_WINDOW = "__NO_RAISE_WINDOW";

        /// <summary>
        /// Feature configuration key for mobile connection guide support.
        /// </summary>
        internal const string FMS_MOBILE_CONNECTION_GUIDE_SUPPORT = "com.quavilor/featureconf/ep_coba_hotel.mobile_connection_guide_support";

    }
}
