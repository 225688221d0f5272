/*
 * Holds fixed identifiers for the hotel code: service type strings, package, application and store
 * IDs, feature-configuration keys, and file-system directories and file names. Some of the paths
 * are built by joining a base directory with a sub-directory or a file name.
 */
namespace Tizen.Tv.App.FirstScreen.Hotel.Common
{
    public class Constants
    {
        /// <summary>
        /// Compile-time constants, visible only inside this assembly.
        /// </summary>
        internal const string SERVICE_TYPE_NATIVE = "enterprise.home.native";
        internal const string SERVICE_TYPE_SOLUTION = "enterprise.home.solution";
        internal const string HOTEL_CLONING_PACKAGE = "org.tizen.ephotel-cloning";
        internal const string HOTEL_PNP_PACKAGE = "org.tizen.wizard";
        internal const string HOTEL_CHANNEL_PACKAGE = "org.tizen.ep-hotel-channel";
        internal const string HOTEL_ALARM_PACKAGE = "org.tizen.ep-hotel-alarm";
        internal const string UNIVERSAL_GUIDE = "com.quavilor.tv.UniversalBrowse";
        internal const string SMART_THINGS = "com.quavilor.tv.iot-dashboard";
        internal const string HOTEL_HOME_APP_PACKAGENAME = "i0xI7jUvCY";
        /// <summary>
        /// The application ID is the package name above followed by a dot and a suffix; the content
        /// provider entries below follow the same pattern.
        /// </summary>
        internal const string HOTEL_HOME_APP_APPID = "i0xI7jUvCY.HotelHome";
        internal const string HOTEL_HOME_APP_STOREDID = "3201712015336";
        internal const string HOTEL_HOME_DLL = "ViewPluginHotelHome.dll";
        internal const string HOTEL_CONTENT_PROVIDER_APP_PACKAGENAME = "9xSbkdoT4B";
        internal const string HOTEL_CONTENT_PROVIDER_APP_APPID = "9xSbkdoT4B.LYNKCloud";
        internal const string HOTEL_CONTENT_PROVIDER_APP_STOREDID = "3201907018737";
        internal const string EP_PLATEAU_AGENT = "com.quavilor.ep-plateau-agent";
        internal const string EP_PLATEAU_AGENT_SERVICE = "com.quavilor.ep-plateau-agent-service";

        /// <summary>
        /// Feature-configuration keys written as slash-separated paths.
        /// </summary>
        internal const string FMS_SYSTEM_INFO_PORTLAND_SUPPORT = "com.quavilor/featureconf/display_rotator_supported";
        internal const string FMS_MOBILE_CONNECTION_GUIDE_SUPPORT = "com.quavilor/featureconf/ep_coba_hotel.mobile_connection_guide_support";

        /// <summary>
        /// From here on the values are static readonly rather than const. Directory values end with
        /// a slash, so a name can be appended with plain concatenation.
        /// </summary>
        internal static readonly string CLONE_DIRECTORY = "/opt/usr/apps/org.tizen.ephotel-cloning/data/Clone/CSFS/";
        internal static readonly string HOTEL_SETTING_LAYER_CACHE = ".hotelSettingLayerCache";
        internal static readonly string APP_LAYER_CACHE = ".appLayerCache";
        internal static readonly string HOTEL_SETTING_SHARED_DATA_PATH = "/home/owner/apps_rw/com.quavilor.tv.csfs/shared/data/";
        /// <summary>
        /// Static initializers run in textual order, so the shared data path must stay declared
        /// above this line. If it were moved below, it would still be null here, and the result
        /// would be just ".hotelSettingLayerCache".
        /// </summary>
        internal static readonly string HOTEL_CURRENT_QUICK_SETTING_DATA_PATH = HOTEL_SETTING_SHARED_DATA_PATH + HOTEL_SETTING_LAYER_CACHE;
        internal static readonly string SHARED_DIRECTORY = "/opt/usr/home/owner/share/com.quavilor.ep.hotelfs/data/";
        /// <summary>
        /// Resolves to the shared directory plus "hotel/", and the image directory adds "image/"
        /// after that. Both depend on the order of the declarations, as noted above.
        /// </summary>
        internal static readonly string HOME_APP_DATA_DIRECTORY = SHARED_DIRECTORY + "hotel/";
        internal static readonly string HOME_APP_IMAGE_DATA_DIRECTORY = HOME_APP_DATA_DIRECTORY + "image/";
        /// <summary>
        /// Bare file names and a name prefix, with no directory part.
        /// </summary>
        internal static readonly string HOME_APP_DATA_FILE = "previewData.txt";
        internal static readonly string HOME_APP_LAUNCHER_IMAGE = "launcher.png";
        internal static readonly string HOME_APP_LAUNCHER_IMAGE_PREFIX = "launcher";
        internal static readonly string HOME_APP_CLONING_FLAG_FILE = ".needUpdatePreviewDB";
        internal static readonly string APPPREVIEW_BANNER_BG = "apppreview_banner_bg.png";
        internal static readonly string SERVICE_TYPE = "http://developer.quavilor.com/tizen/metadata/service.type";
    }

}
