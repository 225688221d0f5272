/*
 * Collects package ids as public string constants, so callers refer to an app by field name rather
 * than by literal. Being const, each value is copied into every calling assembly at build time, so
 * an edit here only reaches callers after they are rebuilt. The values are not unique:
 * RECORDING_MANAGER and SCHEDULE_MANAGER hold the same id, and a C# switch cannot list both as
 * case labels. WEB_BROWSER equals ClassID.INTERNET. Most values are dotted ids, but TV_PLUS is a
 * bare word.
 */
namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// App package id.
    /// </summary>
    public class PackageName
    {
        /// <summary>APP_STORE</summary>
        public const string APP_STORE = "com.quavilor.tv.store";

        /// <summary>ART</summary>
        public const string ART = "org.tizen.art-app";

        /// <summary>CHANNEL_LIST</summary>
        public const string CHANNEL_LIST = "org.tizen.channel-list";

        /// <summary>CONNECTION_GUIDE</summary>
        public const string CONNECTION_GUIDE = "org.tizen.connection-guide-app";

        /// <summary>EDIT_NAME</summary>
        public const string EDIT_NAME = "org.tizen.Add_Channels";

        /// <summary>EPG</summary>
        public const string EPG = "org.tizen.epg";

        /// <summary>EXTERNAL_SPEAKER_EQUALIZER</summary>
        public const string EXTERNAL_SPEAKER_EQUALIZER = "org.tizen.ug-load";

        /// <summary>FIRST_SCREEN</summary>
        public const string FIRST_SCREEN = "com.quavilor.tv.csfs";

        /// <summary>FIRST_SCREEN_RES</summary>
        public const string FIRST_SCREEN_RES = "com.quavilor.tv.csfs.res.tizen30";

        /// <summary>FIRST_SCREEN_RES_LITE</summary>
        public const string FIRST_SCREEN_RES_LITE = "com.quavilor.tv.csfs.res.tizen-lite";

        /// <summary>GALLERY</summary>
        public const string GALLERY = "com.quavilor.tv.gallery";

        /// <summary>HDMI_CEC</summary>
        public const string HDMI_CEC = "org.tizen.hdmicec";

        /// <summary>MBR</summary>
        public const string MBR = "org.tizen.mbr-app";

        /// <summary>MENU</summary>
        public const string MENU = "org.tizen.menu";

        /// <summary>MY_CONTENTS</summary>
        public const string MY_CONTENTS = "com.quavilor.tv.mycontents";

        /// <summary>AMBIENT_APP</summary>
        public const string AMBIENT_APP = "org.tizen.ambientapp";


        /// <summary>MY_CONTENTS_VIDEO_PLAYER</summary>
        public const string MY_CONTENTS_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";

        /// <summary>NETFLIX</summary>
        public const string NETFLIX = "org.tizen.netflix-app";

        /// <summary>NETWORK_SETTING</summary>
        public const string NETWORK_SETTING = "org.tizen.NetworkSetting-Tizen";

        /// <summary>NETWORK_SPEAKER</summary>
        public const string NETWORK_SPEAKER = "org.tizen.NetworkSpeaker";

        /// <summary>NETWORK_STATUS</summary>
        public const string NETWORK_STATUS = "org.tizen.quicksettings-helper";

        /// <summary>NOTIFICATION_CENTER</summary>
        public const string NOTIFICATION_CENTER = "com.quavilor.tv.notification-app";

        /// <summary>RECORDING_MANAGER</summary>
        public const string RECORDING_MANAGER = "org.tizen.schedule-manager";

        /// <summary>RVU</summary>
        public const string RVU = "org.tizen.RVUCApp";

        /// <summary>SCHEDULE_MANAGER</summary>
        public const string SCHEDULE_MANAGER = "org.tizen.schedule-manager";

        /// <summary>SEARCH_ALL</summary>
        public const string SEARCH_ALL = "com.quavilor.tv.searchall";

        /// <summary>SMARTHUB_CONNECTION_TEST</summary>
        public const string SMARTHUB_CONNECTION_TEST = "org.tizen.smarthub-connection-test";

        /// <summary>SPEAKER_LIST</summary>
        public const string SPEAKER_LIST = "org.tizen.btaudiolist";

        /// <summary>TV_PLUS</summary>
        public const string TV_PLUS = "TV_PLUS";

        /// <summary>TV_VIEWER</summary>
        public const string TV_VIEWER = "org.tizen.tv-viewer";

        /// <summary>VIDEO_PLAYER</summary>
        public const string VIDEO_PLAYER = "org.tizen.video-player-tv";

        /// <summary>VOICE</summary>
        public const string VOICE = "org.tizen.voice-app";

        /// <summary>WEB_BROWSER</summary>
        public const string WEB_BROWSER = "org.tizen.browser";

        /// <summary>WIZARD</summary>
        public const string WIZARD = "org.tizen.wizard";

        /// <summary>BIXBY</summary>
        public const string BIXBY = "com.quavilor.bixby-agent";

        /// <summary>HOME_SETTING</summary>
        public const string HOME_SETTING = "org.tizen.homesetting";

        /// <summary>HBBTV</summary>
        public const string HBBTV = "org.tizen.hbbtv";

        /// <summary>WALL SCREEN</summary>
        public const string WALL_SCREEN = "com.quavilor.tv.wall";
        /// <summary>
        /// Built by appending ".res.tizen30" to WALL_SCREEN, the same suffix FIRST_SCREEN_RES adds
        /// to FIRST_SCREEN. Nothing computes one from the other, so the two must be kept in step by
        /// hand if the main id changes.
        /// </summary>
        public const string WALL_SCREEN_RES = "com.quavilor.tv.wall.res.tizen30";
        /// <summary>
        /// The lite counterpart of the value above, WALL_SCREEN plus ".res.tizen-lite", mirroring
        /// FIRST_SCREEN_RES_LITE. Like every constant here it is a plain literal, so renaming
        /// WALL_SCREEN does not update it.
        /// </summary>
        public const string WALL_SCREEN_RES_LITE = "com.quavilor.tv.wall.res.tizen-lite";

        /// <summary>THE WALL</summary>
        public const string THE_WALL = "com.quavilor.tv.thewall";

        /// <summary>EDEN QUICK SETTING</summary>
        public const string EDEN_QUICK_SETTING = "com.quavilor.tv.eden-quick-setting";

        /// <summary>HOTEL MAIN</summary>
        public const string HOTEL_MAIN = "com.quavilor.ep.hotelfs";

        /// <summary>BIXBY VOICE CLIENT</summary>
        public const string BIXBY_VOCIE_CLIENT = "org.tizen.voice-client";

        /// <summary>BIXBY VOICE CLIENT EMULATOR</summary>
        public const string BIXBY_CLIENT_EMULATOR = "org.example.bixby_client_emulator";

        /// <summary>HOME</summary>
        public const string HOME = "com.quavilor.tv.coba.home";

        /// <summary>
        /// The last entry. Like the two wall resource ids above, it has no summary of its own, and
        /// its value follows the same dotted form as HOME and WALL_SCREEN.
        /// </summary>
        public const string MULTISCREEN = "com.quavilor.tv.multiscreen";
    }
}
