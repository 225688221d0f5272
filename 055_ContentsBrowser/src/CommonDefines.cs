/*
 * Holds the program's shared constant values: package and page names, tile, group and component
 * identifiers, configuration, feature, cache and debug keys, timer intervals and country codes.
 * The class has no methods. It only holds values, some of which are built from other fields or
 * from the shared directory. Fields marked const are fixed at compile time. Static readonly fields
 * are set once, in declaration order, when the class is first used. That order matters wherever a
 * field is built from another field.
 */
using System;
using System.Diagnostics;
using Tizen;
using Tizen.NUI.Components;

using Tizen.NUI;
using Tizen.NUI.TV;

using Tizen.Applications;
using Tizen.Applications.SharedPath;
// DirectoryInfo.Shared below is the shared path's, not Tizen.Applications' (an app's own folders).
using DirectoryInfo = Tizen.Applications.SharedPath.DirectoryInfo;

using CBTextResources;

namespace ContentsBrowser
{
    /// <summary>
    /// Every member is const or static, so an instance of the class carries no data of its own.
    /// </summary>
    public class CommonDefines
    {
        /// <summary>
        /// Any assembly compiled against a const keeps its own copy of the value, so after changing
        /// one, code in other assemblies keeps the old value until it is rebuilt. This applies to
        /// every const in this class.
        /// </summary>
        public const string APP_VERSION = "3.23.05121";

        /// <summary>
        /// Package ids are plain string literals. No other field here is built from them.
        /// </summary>
        public const string PKG_NAME_UGBRIDGE    = "com.quavilor.tv.UGBridge";
        public const string PKG_NAME_CB          = "com.quavilor.tv.ContentsBrowser";
        public const string PKG_NAME_CB_DETAIL   = "com.quavilor.tv.ContentsBrowserDetail";
        public const string PKG_NAME_CWTEST_APP  = "com.quavilor.tv.CWTestApp";
        public const string PKG_NAME_TV_VIEWER   = "org.tizen.tv-viewer";
        public const string PKG_NAME_SEARCHALL   = "com.quavilor.tv.searchall";
        public const string PKG_NAME_CSFS        = "com.quavilor.tv.csfs";
        public const string PKG_NAME_SAFCOMMONPLUGIN = "com.quavilor.tv.SAFCommonPlugin";

        /// <summary>
        /// This is static readonly rather than const, so unlike the PAGE_NAME_ and GROUP_TYPE_
        /// constants it cannot be used as a switch case label or attribute argument.
        /// </summary>
        public static readonly string CB_CW_POPUP_CMD = "launch_continue_watching_popup";
        public static readonly string ACTION_TYPE_EXTRA_APP_LAUNCH = "EXTRA_APP_LAUNCH";

        public const string PAGE_NAME_CB          = "CBHome";
        public const string PAGE_NAME_CBDETAIL    = "CBDetail";
        public const string PAGE_NAME_BRIDGE      = "Bridge";
        /// <summary>
        /// These are folded at compile time from PAGE_NAME_CBDETAIL. "CBDetail" + ":" + "DenseGrid"
        /// gives "CBDetail:DenseGrid", and the category page gives "CBDetail:SecondLevel". Both
        /// keep the detail page name in front of the colon, so renaming PAGE_NAME_CBDETAIL renames
        /// them too.
        /// </summary>
        public const string PAGE_NAME_CBDETAIL_DENSE = PAGE_NAME_CBDETAIL + ":" + "DenseGrid";
        public const string PAGE_NAME_CBDETAIL_CATEGORY = PAGE_NAME_CBDETAIL + ":" + "SecondLevel";

        /// <summary>
        /// This is an absolute path ending in a slash, so a file name can be appended directly. The
        /// package id is written out here instead of being read from PKG_NAME_CB, so changing one
        /// does not change the other.
        /// </summary>
        public const string PKG_SHARED_PATH = "/opt/usr/apps/com.quavilor.tv.ContentsBrowser/shared/res/";

        //tile Type
        public static readonly string TILE_TYPE_LIVETV = "LiveTVRecommendedChPreview";
        public static readonly string TILE_TYPE_HOME_VIDEO_PREVIEW = "HomeVideoPreview";
        public static readonly string TILE_TYPE_BOOKMARK = "BookmarkContent";
        public static readonly string TILE_TYPE_IMAGE_PREVIEW = "ImagePreview";
        public static readonly string TILE_TYPE_IMAGE_TITLE_PREVIEW = "ImageTitlePreview";
        /// <summary>
        /// This field copies TILE_TYPE_IMAGE_PREVIEW during static initialization. Static readonly
        /// fields initialize in textual order, so TILE_TYPE_IMAGE_PREVIEW must stay declared above
        /// this line. Moved below it, this field would read null.
        /// </summary>
        public static readonly string TILE_TYPE_DEFAULT = TILE_TYPE_IMAGE_PREVIEW;
        public static readonly string TILE_TYPE_SEARCH_SHORTCUT = "VPCBSearchShortcut";
        public static readonly string TILE_TYPE_CONTINUE_WATCHING = "VPCBContinueWatching";
        public static readonly string TILE_TYPE_TRAILER_PREVIEW   = "VPContentVideoView";
        public static readonly string TILE_TYPE_LIVE_CONTENT      = "VPCBLiveContentView";
        public static readonly string TILE_TYPE_OPTIONS = "VPCBOptions";

        // tile metadata contentDisplayMode
        public static readonly string TILE_TYPE_DISPLAY_MODE_HIGHLIGHTED = "HighlightedOnly";
        /// <summary>
        /// Display mode values are separate from the tile type strings above, and no field here
        /// links the two sets.
        /// </summary>
        public static readonly string TILE_TYPE_DISPLAY_MODE_UNFOCUSED = "UnfocusedOnly";

        //group type
        public const string GROUP_TYPE_ONNOW = "Linear";
        /// <summary>
        /// Group type values are const, so they can serve as switch case labels.
        /// GROUP_TYPE_COMBINATION's value repeats its own field name, unlike the other group types.
        /// </summary>
        public const string GROUP_TYPE_LIVECONTENT = "LiveContent";
        public const string GROUP_TYPE_BOOKMARK = "Group";
        public const string GROUP_TYPE_DEDICATED = "Dedicated";
        public const string GROUP_TYPE_CONTENT = "Content";
        public const string GROUP_TYPE_SEARCH = "Shortcut";
        public const string GROUP_TYPE_CW = "ContinueWatching";
        public const string GROUP_TYPE_AD = "Sponsored";
        public const string GROUP_TYPE_COMBINATION = "GROUP_TYPE_COMBINATION";

        // AA country Lineup
        public static readonly string LINEUP_ID_AA_COUNTRY = "79";

        // Last Focus DataSet for stored Focus. Should be same Prefix as UCDhCategoryLayout
        public static readonly string LAST_FOCUS_PREFIX = "d/dhcategory.layer.tile@";

        // Appid
        public static readonly int VALUE_TVPLUS_DISABLED = 0;
        /// <summary>
        /// App ids are kept as strings, not numbers, so leading digits and length are preserved as
        /// written. Each _OLD/_NEW pair holds two distinct ids under one app name.
        /// </summary>
        public static readonly string APP_ID_CWTEST_APP  = "123456789";
        public static readonly string APP_ID_YOUTUBE_APP = "111299001912";
        public static readonly string APP_ID_TVPLUS_KR = "3201608010239";
        public static readonly string APP_ID_TVPLUS_US = "3201505002701";
        public static readonly string APP_ID_NETFLIX_OLD = "11101200001";
        public static readonly string APP_ID_NETFLIX_NEW = "3201907018807";
        public static readonly string APP_ID_AMAZON_OLD = "3201512006785";
        public static readonly string APP_ID_AMAZON_NEW = "3201910019365";
        public static readonly string APP_ID_TVPLUS_DEEPLINKER = "3202006020992";

        // Policy Type
        public static readonly string PROVIDER_TYPE_YOUTUBE = "YOUTUBE";

        /******************************************  vconfiguration start *********************************/
        public static readonly string VCONF_EDEN_SHOW_STATUS = "memory/volt/firstscreen_state";
        public static readonly string VCONF_TVPLUS_STATUS = "db/mw/number_of_virtualservices";
        public static readonly string VCONF_DB_MW_MSO_CONFIG = "db/mw/mso_config";
        public static readonly string VCONF_DB_MENU_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string VCONF_DB_MENU_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";

        // For Option Items.
        public static readonly string VCONF_DB_COMSS_ATOKEN = "db/comss/atoken";
        /// <summary>
        /// These keys share the "db/comss/" prefix with VCONF_DB_COMSS_ATOKEN,
        /// VCONF_DB_COMSS_HOST_URL excepted. That one sits under "rtc/db/comss/".
        /// </summary>
        public static readonly string VCONF_DB_COMSS_MODELID = "db/comss/modelid";
        public static readonly string VCONF_DB_COMSS_INFOLINK_VERSION = "db/comss/infolinkversion";
        public static readonly string VCONF_DB_AD_PSID = "db/adagent/psid";
        public static readonly string VCONF_DB_COMSS_DUID = "db/comss/duid";
        public static readonly string VCONF_DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public static readonly string VCONF_DB_MENU_WIDGET_LANGUAGE = "db/menu_widget/language";
        public static readonly string VCONF_DB_CSFS_APPID = "db/first_screen/type";

        /// <summary>
        /// Host URL and welrolor server URL read the same key, so both names always return the same
        /// setting.
        /// </summary>
        public static readonly string VCONF_DB_COMSS_HOST_URL      = "rtc/db/comss/gpmurl/welrolor";
        public static readonly string VCONF_DB_COMSS_WELROLOR_SERVER_URL = "rtc/db/comss/gpmurl/welrolor";
        public static readonly string VCONF_DB_SETTING_TTS = "db/setting/accessibility/tts";
        public static readonly string VCONF_DB_MVPD_IS_IPCONTROL = "db/mvpd_list/is_ipcontrol";
        public static readonly string VCONF_DB_NETWORK_SETTING_TIME = "memory/menu/network/set_time";

        /// <summary>
        /// Separators differ between these keys: some path segments use hyphens and others
        /// underscores. Each key must therefore be copied exactly rather than derived from a
        /// pattern.
        /// </summary>
        public static readonly string DB_MENU_BROADCASTING_CHANNEL_LOCK                 = "db/menu/broadcasting/channel_lock";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB      = "db/menu/broadcasting/program-rating-lock-dvb";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK          = "db/menu/broadcasting/program-rating-lock";
        /// <summary>
        /// The TV rating keys share one path and differ only in the last segment. The two movie
        /// keys sit one level higher, directly under "program_rating_lock/".
        /// </summary>
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y     = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7    = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_G     = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG    = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_14    = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA    = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE    = "db/menu/broadcasting/program_rating_lock/movie_rating";
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR = "db/menu/broadcasting/program_rating_lock/movie_rating_nr";
        /// <summary>
        /// The adult lock key sits under the system menu, not the broadcasting menu, even though
        /// its field name carries the DB_MENU_BROADCASTING_ prefix.
        /// </summary>
        public static readonly string DB_MENU_BROADCASTING_PROGRAM_ADULT_LOCK_KR        = "db/menu/system/adult_content_lock";
        public static readonly string VCONF_DB_DISCLAIMER = "db/homedatacontrol/disclaimeragrees";
        public static readonly string VCONF_DB_THEME_THEME_TYPE       = "db/theme/theme-type";

        public static readonly string VCONF_DB_VOLT_REST_ATOKEN_STATE   = "db/volt/rest/atoken_state";
        public static readonly string VCONF_MEMORY_APPLICATIONS_SET_SERVICE_CALLER = "memory/applications/setservice_caller";

        /// <summary>
        /// Feature keys use a different prefix and path layout from the configuration keys.
        /// PANEL_RESOLUTION_WIDTH, PANEL_RESOLUTION_HEIGHT, PRODUCT_TV_YEAR and
        /// SYSTEM_ACCOUNT_SIGNIN_MANDATORY share that layout despite their differing field names.
        /// </summary>
        public static readonly string SYSTEM_INFO_THE_WALL_VERSION = "com.quavilor/featureconf/the_wall_version";
        public static readonly string SYSTEM_INFO_FEATURE_SUPPORT = "com.quavilor/featureconf/product.smart_monitor_feature_support";

        public static readonly string VCONF_DB_UNIVERSALGUIDE_CONFIG = "db/universalguide/config";

        public static readonly string VCONF_WELROLOR_TARGET_GROUP_TAG = "rtc/db/comss/targetgrouptag/welrolor";
        public static readonly string VCONF_DB_EDEN_LAUNCHER_LIST = "db/eden/launcher/list";
        public static readonly string VCONF_DB_SSO_LOGIN_STATUS = "db/sso/login_status";

        public static readonly string PANEL_RESOLUTION_WIDTH = "com.quavilor/featureconf/graphics.max_resolution_width";
        public static readonly string PANEL_RESOLUTION_HEIGHT = "com.quavilor/featureconf/graphics.max_resolution_height";
        public static readonly string VCONF_DB_BOOT_NEED_SETUP_WIZARD = "db/boot/need_setup_wizard";
        /******************************************** vconfiguration end *********************************/

        public static readonly string VCONF_DB_WIZARD_MODE = "memory/wizard/wizard_mode";
        public static readonly string PRODUCT_TV_YEAR = "com.quavilor/featureconf/product.tv_year";

        public static readonly string ACCOUNT_DEFAULT_DISCLAIMERAGREE = "db/sso/account_defaultdisclaimeragree";
        public static readonly string VCONF_DB_ENFORCE_LOGIN = "db/comss/enforcelogin"; // eToken is not stored when UG is launched
        public static readonly string SYSTEM_ACCOUNT_SIGNIN_MANDATORY = "com.quavilor/featureconf/account.signin_mandatory";

        //preference manager category
        public static readonly string PM_CATEGORY             = "WelrolorCategory";
        /// <summary>
        /// PM_CATEGORY is read during static initialization by the COMPONENT_ID_ fields built
        /// further down. Keep it and these neighbours declared above those fields.
        /// </summary>
        public static readonly string PM_SECTION             = "WelrolorSection";
        public static readonly string PM_TILE             = "WelrolorTile";

        //CacheDataHashMap key
        public static readonly string CACHE_CATEGORY_ID_LIST = "CacheCategoryIDList";
        /// <summary>
        /// Every cache key value here is distinct, so no two fields address the same entry. Values
        /// do not always mirror field names: CACHE_HOME_UPDATETOKEN is "CacheUpdateToken" and
        /// CACHE_LAST_SAVED_TIME has no "Cache" prefix. Use the field rather than rebuilding a key
        /// from its name.
        /// </summary>
        public static readonly string CACHE_DISCLAIMER = "CacheDisclaimer";
        public static readonly string CACHE_CHANNEL_LIST = "CacheChannelList";
        public static readonly string CACHE_SOURCE_LIST = "CacheSourceList";
        public static readonly string CACHE_NEXT_POLLING = "CacheNextPolling";
        public static readonly string CACHE_HOME_DATA = "CacheHomeData";
        public static readonly string CACHE_HOME_UPDATETOKEN = "CacheUpdateToken";
        public static readonly string CACHE_CONTINUE_WATCHING_CPLIST = "CacheCWCPList";
        public static readonly string CACHE_PREFER_NEXT_POLLING = "CachePreferNextPolling";
        public static readonly string CACHE_PREFER_CPLIST = "CachePreferCPList";
        public static readonly string CACHE_MSO_CONFIG = "CacheMsoConfig";
        public static readonly string CACHE_CHANNEL_HASH = "CacheChanelHash";
        public static readonly string CACHE_FREESIA_VERSION = "CacheFreesiaVersion";
        public static readonly string CACHE_CATEGORY_BASE_LIST = "CacheCategoryBaseList";
        public static readonly string CACHE_LAST_SAVED_TIME = "LastSavedTime";
        public static readonly string CACHE_DEDICATED_LIST = "CacheDedicatedList";
        public static readonly string CACHE_TVPLUS_ROW_LIST = "CacheTVPlusRowList";

        public static readonly string CACHE_PROVIDER_ID_LIST = "CacheProviderIdList";
        public static readonly string CACHE_SERVICE_ID_LIST = "CacheServiceIdList";
        public static readonly string CACHE_TVPLUS_CHANNEL_DIC = "CacheTVPlusChannelDic";
        public static readonly string CACHE_AD_GROUP_TAG = "CacheADGroupTag";
        public static readonly string CACHE_AD_ROW_POS = "CacheADRowPos";
        public static readonly string CACHE_DEDICATED_GROUP_TAG_DIC = "CacheDedicatedGroupTagDic";
        public static readonly string CACHE_DEDICATED_ROW_POS_DIC = "CacheDedicatedRowPosDic";

        //GroupID
        public static readonly string GROUP_ID_CW = "GROUP_ID_CW";
        /// <summary>
        /// Only GROUP_ID_ONNOW, GROUP_ID_LIVETV_SETUP, GROUP_ID_CW and GROUP_ID_OPTIONS are
        /// concatenated into component ids below. GROUP_ID_AD and GROUP_ID_DEDICATED are not used
        /// there, and the dedicated and sponsored component ids are fixed literals.
        /// </summary>
        public static readonly string GROUP_ID_AD = "GROUP_ID_AD";
        public static readonly string GROUP_ID_ONNOW = "GROUP_ID_ONNOW";
        public static readonly string GROUP_ID_LIVETV_SETUP = "GROUP_ID_LIVETV_SETUP";
        public static readonly string GROUP_ID_DEDICATED = "GROUP_ID_DEDICATED";
        public static readonly string GROUP_ID_OPTIONS = "GROUP_ID_OPTIONS";

        //Component.Tag
        public static readonly string GROUP_TAG_OPTIONS = "Options";

        // ERE ComponentSet/Component ID
        public static readonly string COMPONENT_ID_TOP_BANNER = "d/topbanner";
        /// <summary>
        /// The top banner, launcher and bottom ids are plain literals and are not built from any
        /// other field.
        /// </summary>
        public static readonly string COMPONENT_ID_LAUNCHER = "d/launcher";
        public static readonly string COMPONENT_ID_BOTTOM = "s/welrolor.bottom";

        /// <summary>
        /// This fixed literal is a different string from COMPONENT_ID_ONNOW, which is built from
        /// PM_CATEGORY and GROUP_ID_ONNOW.
        /// </summary>
        public static readonly string COMPONENT_ID_DEFAULT_ONNOW = "s/livetv.row@OnNow";

        /// <summary>
        /// Component id built as "d/dhcategory@" + PM_CATEGORY + "_" + group id, e.g.
        /// "d/dhcategory@WelrolorCategory_GROUP_ID_ONNOW"; changing PM_CATEGORY or a GROUP_ID_ value
        /// changes every id built this way.
        /// </summary>
        public static readonly string COMPONENT_ID_ONNOW = "d/dhcategory@" + PM_CATEGORY + "_" + GROUP_ID_ONNOW;
        /// <summary>
        /// This field reads PM_CATEGORY and GROUP_ID_LIVETV_SETUP during static initialization,
        /// giving "d/dhcategory@WelrolorCategory_GROUP_ID_LIVETV_SETUP". Fields initialize top to
        /// bottom, and C# treats a null operand in string concatenation as empty. If the source
        /// fields were moved below these lines, they would still be null here, and the id would
        /// silently become "d/dhcategory@_".
        /// </summary>
        public static readonly string COMPONENT_ID_LIVETV_SETUP = "d/dhcategory@" + PM_CATEGORY + "_" + GROUP_ID_LIVETV_SETUP;
        public static readonly string COMPONENT_ID_CW = "d/dhcategory@" + PM_CATEGORY + "_" + GROUP_ID_CW;
        /// <summary>
        /// Unlike its neighbours, this id does not follow the "d/dhcategory@" pattern, so it does
        /// not change if PM_CATEGORY or GROUP_ID_DEDICATED changes.
        /// </summary>
        public static readonly string COMPONENT_ID_DEDICATED = "d/webapp.row";
        public static readonly string COMPONENT_ID_OPTIONS = "d/dhcategory@" + PM_CATEGORY + "_" + GROUP_ID_OPTIONS;
        public static readonly string COMPONENT_ID_SPONSORED = "d/sponsoredrow";

        public static readonly string MBR_DEVICE_TYPE = "X";

        /// <summary>
        /// These two limits are neither const nor readonly. Any assignment at runtime changes the
        /// value for every later reader across the program.
        /// </summary>
        public static int MAX_ITEM_COUNT = 50;
        public static int MAX_CATEGORY_COUNT = 40;
        public static readonly int WAITING_TIME_RATE = 1200;

        public static readonly string DEFAULT_BACGROUND_PNG = "http://img-resize.example/resize?url=https://default-images.example/default-images/default-fallback-background.png&w=352&h=198";

        /// <summary>
        /// This value appears inside DEFAULT_BACGROUND_PNG. A substring test with it therefore
        /// matches that default background as well as any other address containing the same folder.
        /// </summary>
        public static readonly string DEFAULT_IMAGE_FLAG = "default-images.example/default-images/";

        /// <summary>
        /// The rating value here is a non-ASCII literal, so the source file must be saved in an
        /// encoding that preserves it. CONTENTS_RATING_KOR_ALL, by contrast, is plain ASCII.
        /// </summary>
        public static readonly string CONTENTS_RATING_KOR_LIMITED = "제한";
        public static readonly string CONTENTS_RATING_KOR_ALL = "ALL";

        //Theme_type
        public static readonly string DARK_THEME = "DARK_THEME";
        /// <summary>
        /// Each Lite value is its base theme value plus "_Lite". For example, "DARK_THEME" +
        /// "_Lite" gives "DARK_THEME_Lite", so a StartsWith test on a base value also matches its
        /// Lite variant.
        /// </summary>
        public static readonly string DARK_THEME_LITE = "DARK_THEME_Lite";
        public static readonly string OPEN_THEME = "OPEN_THEME";
        public static readonly string OPEN_THEME_LITE = "OPEN_THEME_Lite";

        //eden status
        public static readonly string EDEN_STATUS_FULL = "full";
        public static readonly string EDEN_STATUS_NONE = "none";
        public static readonly string EDEN_STATUS_PARTIAL = "partial";

        /// <summary>
        /// Status appears in two forms: the three strings above and this 1/0 integer pair. They are
        /// separate sets of values, and no mapping between them is defined here.
        /// </summary>
        public static readonly int EDEN_STATUS_ON = 1;
        public static readonly int EDEN_STATUS_OFF = 0;

        //Debug info
        public static readonly string DEBUG_CACHEDATA_BASE_PATH = (DirectoryInfo.Shared + "/share/");
        /// <summary>
        /// These debug keys are plain labels. DEBUG_CURRENT_UTC_TIME and DEBUG_CURRENT_LOCAL_TIME
        /// have no "Debug" prefix in their values, unlike the rest.
        /// </summary>
        public static readonly string DEBUG_DEVICE_INFO = "DebugDeviceInfo";
        public static readonly string DEBUG_MSO_CONFIG = "DebugMsoConfig";
        public static readonly string DEBUG_CONFIG_URL = "DebugConfigUrl";
        public static readonly string DEBUG_CONFIG_TIMESTAMP = "DebugConfigTimeStamp";
        public static readonly string DEBUG_CONFIG_RESPONSE = "DebugConfigResponse";
        public static readonly string DEBUG_HOME_URL = "DebugHomeUrl";
        public static readonly string DEBUG_HOME_TIMESTAMP = "DebugHomeTimeStamp";
        public static readonly string DEBUG_HOME_RESPONSE = "DebugHomeResponse";
        public static readonly string DEBUG_CHANNEL_LIST = "DebugChannelList";
        public static readonly string DEBUG_FIRST_ROW = "DebugFirstRow";
        public static readonly string DEBUG_CURRENT_UTC_TIME = "CurrentUTCTime";
        public static readonly string DEBUG_CURRENT_LOCAL_TIME = "CurrentLocalTime";
        public static readonly string DEBUG_NEXT_POLLING_TIME = "DebugNextPollingTime";

        /// <summary>
        /// This path, DEBUG_CACHEDATA_BASE_PATH and PERFORRMANCE_CHECK_FILE_PATH read
        /// DirectoryInfo.Shared during static initialization, so all three sit under the same
        /// "/share/" folder. If that property throws, the first use of any CommonDefines member
        /// fails with a TypeInitializationException. The two USB paths below are fixed and differ
        /// only in the drive segment.
        /// </summary>
        public static readonly string HOME_LAYOUT_DEBUGGING_FILE_PATH = (DirectoryInfo.Shared + "/share/home_layout_debugging");
        public static readonly string HOME_LAYOUT_DEBUGGING_FILE_PATH_USB = "/opt/media/USBDriveA1/home_layout_debugging";
        public static readonly string HOME_LAYOUT_DEBUGGING_FILE_PATH_USB2 = "/opt/media/USBDriveA2/home_layout_debugging";

        // performance check file location
        public static readonly string PERFORRMANCE_CHECK_FILE_PATH =  DirectoryInfo.Shared + "/share/Force_Fetch_Server";

        public static readonly string KPI_SERVICE_NAME_22 = "22_smarthub";

        /// <summary>
        /// The prefix includes its trailing colon, so text after the prefix starts right after ":"
        /// with no extra separator needed.
        /// </summary>
        public static readonly string PREFIX_STR_FOR_DEDICATED_ROW = "CPAPP:";

        /// <summary>
        /// Timer intervals are uint, so none can be negative. Read as milliseconds,
        /// TIMER_UPDATE_ALL_DATA's 3600000 is one hour, TIMER_REFETCH_ON_NOW's 60000 is one minute,
        /// and TIMER_LOAD_PRINORIA's 100 is a tenth of a second.
        /// </summary>
        public static readonly uint TIMER_LOCK_CHANGE = 3000;
        public static readonly uint TIMER_SEND_KPILOG = 1000;
        public static readonly uint TIMER_REFETCH_ON_NOW = 60000;
        public static readonly uint TIMER_UPDATE_ALL_DATA = 3600000;
        public static readonly uint TIMER_UPDATE_ON_AIR = 60000;
        public static readonly uint TIMER_LOAD_PRINORIA = 100;
        public static readonly uint TIMER_IP_CONTROL_CHANGE_FETCH_DATA = 5000;
        public static readonly uint TIMER_MSO_CONFIG_CHANGE_FETCH_DATA = 20000;
        public static readonly uint TIMER_MSO_CONFIG_EMPTY_FETCH_DATA = 5000;
        public static readonly uint TIMER_CHANNEL_CHANGE_FETCH_DATA = 20000;
        public static readonly uint TIMER_NETWORK_CHANGE_FETCH_DATA = 10000;
        public static readonly uint TIMER_LANGUAGE_CHANGE_FETCH_DATA = 5000;
        public static readonly uint TIMER_LOCK_REFRECH = 5000;
        public static readonly uint TIMER_NETWORK_SETTING_TIME = 30000;
        public static readonly uint TIMER_UPDATE_CONTINUE_WATCHING = 10000;
        public static readonly uint TIMER_SSO_LOGIN_STATUS = 5000;
        public static readonly uint TIMER_SEAL_INIT_INTERVAL = 10000;

        // Forward Action Info for Forward App
        public static readonly string ACTION_INFO_AUTO_TUNE = "autotune";
        /// <summary>
        /// Action info values are short lowercase words. "autotune" and "tune" are distinct values,
        /// and neither is a prefix field built from the other.
        /// </summary>
        public static readonly string ACTION_INFO_TUNE = "tune";
        public static readonly string ACTION_INFO_DEEPLINK = "deeplink";
        public static readonly string ACTION_INFO_PAGE = "page";

        /// <summary>
        /// These are uppercase ISO 3166-1 alpha-2 country codes. The United Kingdom is "GB", not
        /// "UK".
        /// </summary>
        public static readonly string COUNTRY_CODE_US = "US";
        public static readonly string COUNTRY_CODE_KR = "KR";
        public static readonly string COUNTRY_CODE_IN = "IN";
        public static readonly string COUNTRY_CODE_DE = "DE";
        public static readonly string COUNTRY_CODE_GB = "GB";
        public static readonly string COUNTRY_CODE_FR = "FR";
        public static readonly string COUNTRY_CODE_IT = "IT";
        public static readonly string COUNTRY_CODE_ES = "ES";
    }
}
