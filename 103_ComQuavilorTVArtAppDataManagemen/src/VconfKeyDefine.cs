namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Key paths for the vconf settings store read and written through VconfKeyUtil. Keys under
    /// "db/" and "memory/" are distinct paths, so a key must be copied exactly, including its
    /// prefix, or reads fail.
    /// </summary>
    public class VconfKeyDefine
    {
        /// <summary>
        /// Get Content Country Code
        /// </summary>
        public const string ContryCode = "db/comss/countrycode";

        /// <summary>
        /// Get Content ModelID
        /// </summary>
        public const string ModelID = "db/comss/modelid";

        /// <summary>
        /// Get Content DUID
        /// </summary>
        public const string HWDUID = "db/comss/hwduid";

        /// <summary>
        /// Get Language Code
        /// </summary>
        public const string MenuLanguage = "db/menu_widget/language";

        /// <summary>
        /// the authentication token for COSS
        /// </summary>
        public const string Atoken = "db/comss/atoken";

        /// <summary>
        /// DefaultDisclaimerAgree  is the agreement for coss terms
        /// </summary>
        public const string DefaultDisclaimerAgree = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";

        /// <summary>
        /// DisclaimerAges  is the agreement for frame terms
        /// </summary>
        public const string DisclaimerAgrees = "db/homedatacontrol/disclaimeragrees";

        /// <summary>
        /// AppsDomain is a sned string is for android apps
        /// </summary>
        public const string AppsDomain = "rtc/db/comss/gpmurl/frame";

        /// <summary>
        /// ShopMode
        /// </summary>
        public const string ShopMode = "db/menu/support/use_mode";

        /// <summary>
        /// Enabled color temperature by ColorSensor
        /// </summary>
        public const string ColorSensor = "db/art-app/color_sensor";

        /// <summary>
        /// Off Timer config
        /// </summary>
        public const string OffTimer = "db/art-app/settings/offtimer";

        /// <summary>
        /// SoundMirroring Check
        /// </summary>
        public const string SoundMirroringStatus = "memory/org.tizen.btapp/musictvconnected";

        /// <summary>
        /// Widzard Mode
        /// </summary>
        public const string WizardMode = ("memory/wizard/wizard_mode");

        /// <summary>
        /// TTS state
        /// </summary>
        public const string Tts = "db/setting/accessibility/tts";

        /// <summary>
        /// Update Method Usb Sync Demo State
        /// </summary>
        public const string UsbSyncDemoState = "db/menu/usbsyncdemo/state";

        /// <summary>
        /// Factory Mode
        /// </summary>
        public const string FactoryMode = "memory/factoryapp/factory_mode";

        /// <summary>
        /// get rotation state
        /// </summary>
        public const string RotationState = "db/sysman/rotation_state";

        /// <summary>
        /// get default assistant appid
        /// </summary>
        public const string DefaultAssistantAppId = "db/multi-assistant/default_assistant_appid";

        /// <summary>
        /// Music play Status
        /// </summary>
        public const string MusicPlayStatus = "memory/ambientscreen/musicplay_status";

        /// <summary>
        /// Headless Music
        /// </summary>
        public const string HeadlessMusic = "memory/voiceassistant-music/status";

        /// <summary>
        /// Background information
        /// </summary>
        public const string BgInfoShadow = "db/ambientscreen/bginfo/shadow";

        /// <summary>
        /// Background information
        /// </summary>
        public const string BgInfoWallpaper = "db/ambientscreen/bginfo/wallpaper";

        /// <summary>
        /// Recent route mode backlight information
        /// </summary>
        public const string LatestBLInfo = "db/ambientscreen/latest_bl_info";

        /// <summary>
        /// Key under the memory/ prefix; keep the path exactly as written, including case.
        /// </summary>
        public const string BgState = "memory/ambientscreen/bgState";

        /// <summary>
        /// Routine activation
        /// </summary>
        public const string RoutineActivation = "db/ambientscreen/routine_activation";

        /// <summary>
        /// Recent contents of Ambientscreen
        /// </summary>
        public const string AmbientLatestContent = "db/ambientscreen/latestapp";

        /// <summary>
        /// Current ScreenSaver setting configuration
        /// </summary>
        public const string AmbientSettingConfig = "db/ambientscreen/settingconfig";

        /// <summary>
        /// Current ScreenSaver routine mode
        /// </summary>
        public const string AmbientRoutineMode = "db/ambientscreen/routinemode";

        /// <summary>
        /// Recent ScreenSaver contents
        /// </summary>
        public const string AmbientBoostContent = "db/boot/dyboost/ambient_last_app";

        /// <summary>
        /// Reset 'Change Photo in Art mode'
        /// </summary>
        public const string AmbientPhotoResetEnability = "memory/ambientscreen/photo_reset_enable";

        /// <summary>
        /// Key list of mobile key
        /// </summary>
        public const string MobileKeyList = "db/org.tizen.bleapp/added_mobile_keylist";

        /// <summary>
        /// Set time
        /// </summary>
        public const string TimeSet = "db/menu/system/time/clock/time_set";

        /// <summary>
        /// Status key for the IoT thing, read as-is from the memory/ prefix.
        /// </summary>
        public const string IoTThingStatus = "memory/iot/thing/thing_status";

        /// <summary>
        /// Key holding the app id currently shown in full screen.
        /// </summary>
        public const string FullscreenAppID = "memory/appfw/current_fullscreen_appid";

        public const string EdenCurrentPage = "memory/eden/current_page";

        /// <summary>
        /// Key holding the last content type used by the lifestyle mode.
        /// </summary>
        public const string LastContentType = "db/lifestyle/lastcontenttype";

        public const string AmbientBurnInPreventionStatus = "memory/ambientscreen/burnin_prevention_status";

        /// <summary>
        /// Key holding the app id launched at boot.
        /// </summary>
        public const string BootingAppID = "memory/appfw/booting_appid";

        /// <summary>
        /// List key for third party lifestyle content; VconfKeyUtil offers no list reader, so this
        /// is read as a string.
        /// </summary>
        public const string LifestyleThirdPartyList = "db/lifestyle/thirdparty/list";

        public const string LifestyleLauncherList = "db/lifestylehome/launcher/list";

        //This key is that lifestyle-home send lifestyle-display at the time if it ends editing. pho get/notify soon if he changed ities contents
        public const string Notify_Lifestyle_Home = "memory/lifestyle/notify_artapp_updated";

        /// <summary>
        /// Infolink site version
        /// </summary>
        public const string InfoLinkVersion = "db/comss/infolinkversion";

        /// <summary>
        /// Written by SetTlogContentCycle as the string form of a TlogContentCycleInfo.
        /// </summary>
        public const string TlogContentCycle = "db/lifestyle/tlog_content_cycle";

        /// <summary>
        /// Flag key for a Smart Hub reset, stored under the art-app db prefix.
        /// </summary>
        public const string SmartHubResetFlag = "db/art-app/smarthub_reset_flag";

        public const string AppResetFlag = "db/art-app/app_reset_flag";

        /// <summary>
        /// Counter key kept by the factory prefix, read as an int.
        /// </summary>
        public const string FactoryResetCount = "db/factory/factory_reset_count";

        public const string ServiceResetCount = "db/factory/service_reset_count";

        /// <summary>
        /// Slideshow interval used for testing, stored under the art-app db prefix.
        /// </summary>
        public const string SlideShowTestInterval = "db/art-app/slideshow_test_interval";

        /// <summary>
        /// Check Color Inversion
        /// </summary>
        public const string ColorInversion = "db/menu/system/accessibility/nagative_colors";

        /// <summary>
        /// Memory key that reports whether the virtual remote is on screen.
        /// </summary>
        public const string VirtualRemoteShow = "memory/function-osd/virtual_remote_show";

        public const string NumberPadShow = "memory/function-osd/number_pad_show";

        //Check Eden First Screen Done
        public const string ShareFirstScreenDone = "memory/eden/share_firstscreen_done";

        /// <summary>
        /// Key for the current network type.
        /// </summary>
        public const string NetworkType = "db/menu/network/network_type";
    }
}
