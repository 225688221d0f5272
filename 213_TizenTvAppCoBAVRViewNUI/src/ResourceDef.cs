using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's constants: the pad layouts (a layout is named as the launch type that
    /// asks for it, and a pad's layout file is res/layout/NAME.xml), the button names of the
    /// layouts, the exit reasons and timings, the setting pad's groups and icons, and the test
    /// switches (all off).
    /// </summary>
    internal static class ResourceDef
    {
        // The setting pad.
        public const string LayoutSetting = "SETTING";

        // Number pads.
        public const string LayoutNumDefault = "NUM_DEFAULT";
        public const string LayoutNumWeb = "NUM_WEB";
        public const string LayoutNumSpin = "NUM_SPIN";
        public const string LayoutNumPin = "NUM_PIN";
        public const string LayoutNumIp = "NUM_IP";
        public const string LayoutNumZip = "NUM_ZIP";
        public const string LayoutNumCHEdit = "NUM_CH_EDIT";
        public const string LayoutNumDefaultTtx = "NUM_DEFAULT_TTX";
        public const string LayoutMbrNumDefault = "MBR_NUM_DEFAULT";
        public const string LayoutTVZapping = "TV_ZAPPING";
        public const string LayoutTVTtx = "TV_TTX";
        public const string LayoutTVEgp = "TV_EPG";

        // Option pads (a set-top box's layouts are named by its model; the model's variants
        // contain its name, as the MBR default's variants contain MBR_OPT_DEFAULT).
        public const string LayoutOPTDefault = "OPT_DEFAULT";
        public const string LayoutEPGOPTDefault = "EPG_OPT_DEFAULT";
        public const string LayoutEPGOptRecord = "EPG_OPT_RECORD";
        public const string LayoutEPGOptStop = "EPG_OPT_STOP";
        public const string LayoutEPGOPTAntenna = "EPG_OPT_ANTENNA";
        public const string LayoutMBROPTDefault = "MBR_OPT_DEFAULT";
        public const string LayoutMRBOPTDefaultUS = "MBR_OPT_DEFAULT_US";
        public const string LayoutMBROPTDefaultKR = "MBR_OPT_DEFAULT_KR";
        public const string LayoutMRBOPTDefaultEU = "MBR_OPT_DEFAULT_EU";
        public const string LayoutMRBOPTUHDBDDEFAULT = "MBR_OPT_UHD_BD_DEFAULT";
        public const string LayoutMBROPTXbox = "MBR_OPT_XBOX";
        public const string LayoutMBROptBDDefault = "MBR_OPT_BD_DEFAULT";
        public const string LayoutMBROptHTSDefault = "MBR_OPT_HTS_DEFAULT";
        public const string LayoutMbrOptOthers = "MBR_OPT_OTHERS";
        public const string LayoutS1377 = "S1377";
        public const string LayoutS3377EPG = "S3377_EPG";
        public const string LayoutS0775 = "S0775";
        public const string LayoutC0858 = "C0858";
        public const string LayoutC2378 = "C2378";
        public const string LayoutC5248 = "C5248";
        public const string LayoutC5248Content = "C5248_CONTENT";
        public const string LayoutC5248UIColor = "C5248_UI_COLOR";
        public const string LayoutC5248UINoColor = "C5248_UI_NOCOLOR";
        public const string LayoutC3478 = "C3478";
        public const string LayoutC3478Content = "C3478_CONTENT";
        public const string LayoutC3478UI = "C3478_UI";
        public const string LayoutOllehTV_C5248 = "OLLEHTV_C5248";
        public const string LayoutOllehTV_C3478 = "OLLEHTV_C3478";
        public const string LayoutDirecTVContent = "DIRECTV_CONTENT";
        public const string LayoutDirecTVUI = "DIRECTV_UI";
        public const string LayoutDish = "DISH";
        public const string LayoutATT = "ATT";
        public const string LayoutVerizon = "VERIZON";
        public const string LayoutTvNOPVRWatching = "TV_NOPVR_WATCHING";
        public const string LayoutTvPVRWatching = "TV_PVR_WATCHING";
        public const string LayoutTvPVRRecording = "TV_PVR_RECORDING";
        public const string LayoutTvPVRTimeshifting = "TV_PVR_TIMESHIFTING";
        public const string LayoutTvPlusWatching = "TV_PLUS_WATCHING";
        public const string LayoutTvKey = "TV_KEY";
        public const string LayoutBDQuavilor = "BD_QUAVILOR";
        public const string LayoutBDOthers = "BD_OTHERS";
        public const string LayoutHTSQuavilor = "HTS_QUAVILOR";
        public const string LayoutHTSOthers = "HTS_OTHERS";
        public const string LayoutHDMICec = "HDMI_CEC";

        // Colour, secure and playback pads, one for each remote colour.
        public const string LayoutBlackColorCircle = "BLACK_COLOR_CIRCLE";
        public const string LayoutWhiteColorCircle = "WHITE_COLOR_CIRCLE";
        public const string LayoutMetalColorCircle = "METAL_COLOR_CIRCLE";
        public const string LayoutBlackSecureCircle = "BLACK_SECURE_CIRCLE";
        public const string LayoutWhiteSecureCircle = "WHITE_SECURE_CIRCLE";
        public const string LayoutMetalSecureCircle = "METAL_SECURE_CIRCLE";
        public const string LayoutBlackCirclePlayBack = "BLACK_CIRCLE_PLAYBACK";
        public const string LayoutWhiteCirclePlayBack = "WHITE_CIRCLE_PLAYBACK";
        public const string LayoutMetalCirclePlayBack = "METAL_CIRCLE_PLAYBACK";

        // Buttons of the layouts (the colour words in the names are what the colour check looks for).
        public const string Divider = "divider";
        public const string BtnDone = "DONE_BTN";
        public const string BtnToggleColor = "TOGGLE_COLOR_BTN";
        public const string BtnCColorRed = "C_COLOR_RED_BTN";
        public const string BtnCColorGreen = "C_COLOR_GREEN_BTN";
        public const string BtnCColorYellow = "C_COLOR_YELLOW_BTN";
        public const string BtnCColorBlue = "C_COLOR_BLUE_BTN";
        public const string BtnVolume = "VOLUME_BTN";
        public const string BtnSecure = "SECURE_BTN";
        public const string BtnRecordings = "RECORDINGS_BTN";
        public const string BtnStbRecordings = "STB_RECORDINGS_BTN";
        public const string BtnDTVPlay = "DTV_PLAY_BTN";
        public const string BtnChList = "CH_LIST_BTN";
        public const string BtnCIMenue = "CI_MENU_BTN";
        public const string BtnSignalInfo = "SIGNAL_INFO_BTN";
        public const string BtnTVKeyHome = "TVKEY_HOME_BTN";
        public const string BtnRecord = "RECORD_BTN";
        public const string BtnTimeShift = "TIMESHIFT_BTN";
        public const string BtnStop = "STOP_BTN";
        public const string BtnSchedultManger = "SCHEDULE_MANAGER_BTN";
        public const string BtnPlayBack = "PLAYBACK_BTN";
        public const string BtnInfo = "INFO_BTN";
        public const string BtnLast = "LAST_BTN";
        public const string BtnPrevCh = "PREV_CH_BTN";
        public const string BtnRecall = "RECALL_BTN";

        // Button types whose icon changes with the focus.
        public const string BtnTypeImgChg = "img_chg";
        public const string BtnTypeImgTitle = "img_title";
        public const string BtnTypeImgCHTitle = "img_ch_title";

        /// <summary>The key that switches from the setting pad to the number pad.</summary>
        public const string DownKey = "Down";

        /// <summary>The launch's tts value that skips the next reading.</summary>
        public const string SKIP_TTS = "skip";

        public const string EXIT_REASON_ETC = "etc";
        public const string EXIT_REASON_SETTING_BTN_CLICK = "setting_btn_click";

        /// <summary>The pad-show values of memory/function-osd/number_pad_show and virtual_remote_show.</summary>
        public enum VConfState
        {
            INIT = 0,
            SHOW = 1,
            HIDE = 2,
        }

        // The stored focus of each pad kind (KeyMemory's files).
        public const string FILE_NUMBER = "number";
        public const string FILE_OPTION = "option";
        public const string FILE_SETTING = "setting";

        // Seconds before a pad closes by itself: after a reading or a resume, after an input on a
        // device pad, after the layout's own reading.
        public const int ExitSeconds = 10;
        public const int InputSeconds = 3;
        public const int TTSExitSeconds = 20;

        /// <summary>Milliseconds before the setting list is built: after the pad's 500 ms entry animation.</summary>
        public const uint DisplayTimer = 600;

        /// <summary>The launches that show the colour pad's hint.</summary>
        public const int MaxLaunchNum = 3;

        // The setting pad: its first group holds the editable items, the next the list editor.
        public const int EditableGroup = 0;
        public const int ListEditGroup = 1;
        public const string ListEditEntityId = "s/setting.layer.edit";
        public static readonly string SETTINGICON_FOCUS = Globals.SHARED_LIB_PATH + "images/setting_icon_focused.png";
        public static readonly string SETTINGICON_UNFOCUS = Globals.SHARED_LIB_PATH + "images/setting_icon.png";
        public static string SETTINGICON_SUBTITLE => VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_SETTINGS", VirtualRemoteTextResources.Resources.Culture);

        // Test switches.
        public const bool TestLayout = false;
        public const bool TestMbr = false;
        public const MbrActivityMode TestMbrActive = MbrActivityMode.Generic;
        public const bool TestUnusedKeys = false;
        public const bool TestUnusedToggleColorKey = false;
        public const bool TestDefaultColorKey = false;
        public const bool TestVolumeKey = false;
    }
}
