/*
 * Gathers the constants the My Contents TV service shares across its code: IDs of apps it launches
 * or talks to, view and layout names, event names passed between components, player error codes,
 * settings keys, store paths, request parameter keys, and the enums for item, device, popup and
 * playback state. Every field is const or static readonly, so no value changes at run time, and
 * the class holds no state or behaviour of its own. Callers compare against these strings and
 * numbers, so editing a value here changes what every sender and receiver must agree on. The
 * SystemSettingsKey type used for the settings keys comes from the imported platform system
 * information namespace.
 */
using System;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.MyContents
{
    public static partial class MCCommonDefine
    {
        /// <summary>
        /// Const values are copied into each place that uses them when that code is compiled, so a
        /// change to this or any other const here reaches only the assemblies that are rebuilt. The
        /// static readonly fields further down are read at run time instead. The version is plain
        /// text, so it compares only as a string.
        /// </summary>
        public const string AppVersion = "1.23.0614";
        /// <summary>
        /// Request-type tags, one for the browser and one for the music player; they are plain
        /// values with no link to any enum below, so a receiver has to match the whole string.
        /// </summary>
        public const string RequestType_Browser = "requestDataForBrowser";
        public const string RequestType_Musicplayer = "requestDataForMusicplayer";

        //AppId
        public const string APP_ID_MYCONTENTS               = "com.quavilor.tv.mycontents";

        /// <summary>
        /// IDs of other applications, kept as exact strings. Most are dotted package-style IDs, but
        /// the DMR service entry is a bare token, so code must not assume a dot-separated form.
        /// </summary>
        public const string APP_ID_PHOTO_PLAYER             = "org.tizen.mycontent-photo-player-tv";
        public const string APP_ID_VIDEO_PLAYER             = "org.tizen.mycontent-video-player-tv";
        public const string APP_ID_PVR_PLAYER               = "org.tizen.pvrplayer";
        public const string APP_ID_ADB_VIEWER               = "com.quavilor.tv.adbviewer";
        public const string APP_ID_MUSIC_TV                 = "com.quavilor.tv.tunestationcs-dev2";
        public const string APP_ID_VOICEAPP                 = "org.tizen.voice-app";
        public const string APP_ID_VOICECLIENT              = "org.tizen.voice-client";
        public const string APP_ID_BROWSER                  = "org.tizen.browser";
        public const string APP_ID_USB_LAUNCHER_TV          = "org.tizen.usb-launcher-tv";
        public const string APP_ID_AVCONTROL_APP            = "org.tizen.avcontrol-app";
        public const string APP_ID_REMOTEPC                 = "org.tizen.remotepc";
        public const string APP_ID_SEARCHALL                = "org.tizen.search-all";
        public const string APP_ID_DMR_SERVICE_APP          = "dmr_service_app";
        public const string APP_ID_LITE_WEB_APP_SERVICE     = "org.tizen.litewebappservice";

        //application name
        public const string NAME_AVCONTROL_APP              = "org.tizen.AVControl";



        /// <summary>
        /// The directory segment of ART_APP_PATH further down repeats this art app ID, so the two
        /// have to be changed together or they will disagree.
        /// </summary>
        public const string APP_ID_ART                      = "org.tizen.art-app";
        public const string APP_ID_SEARCH                   = "com.quavilor.tv.searchall";
        public const string APP_ID_WPS                      = "cn.wps.moffice_i18n_TV";
        /// <summary>
        /// View identifiers. Each must differ from the others, because any lookup by this text
        /// could not tell two equal entries apart.
        /// </summary>
        public const string VIEW_BROWSER = "BrowserView";
        public const string VIEW_ALL = "MCAllContentView";
        public const string VIEW_PHOTO = "MCPhotoContentView";
        public const string VIEW_MUSIC = "MCMusicContentView";
        public const string VIEW_VIDEO = "MCVideoContentView";
        public const string VIEW_RECORD = "MCRecordContentView";
        public const string VIEW_WPS = "MCWpsContentView";
        public const string VIEW_FILTER = "MCFilterByView";
        public const string VIEW_OPTION_VIEW = "MCOptionView";
        public const string VIEW_SORT = "MCSortView"; //SortingBy
        public const string VIEW_EDIT = "MCEditModeView";
        public const string VIEW_POPUP_MESSAGEBOX = "MessageBoxPopup";
        public const string VIEW_POPUP_DELETE_PROGRESS = "MCDeleteProgressBarView";
        public const string VIEW_POPUP_SEND_PROGRESS = "MCSendProgressBarView";
        public const string VIEW_POPUP_SEND_PROGRESS_ArtMode = "MCSendProgressBarArtModeView";
        public const string VIEW_POPUP_SEND_TO_USB = "MCSendToUsbPopupView";
        public const string VIEW_POPUP_SELECT_CONTENTTYPE = "MCSelectContentTypePopupView";
        public const string VIEW_POPUP_INFO = "MCInfoPopupView";
        public const string VIEW_LONGPRESS = "MCLongPressView";
        public const string VIEW_POPUP_MUSICPLAYER_ERROR = "MPErrorPopupView";
        public const string VIEW_MUSICPLAYER = "MPMusicPlayerView";
        public const string VIEW_MUSICPLAYER_DMR = "MPDmrView";
        public const string VIEW_ARK_WHEEL = "MPArkWheelView";
        public const string VIEW_INSTALL_APK = "MCInstallApkView";
        /// <summary>
        /// Toast style identifiers that differ only in their final digit.
        /// </summary>
        public const string POPUP_TYEP_01 = "P_PopupToast_01";
        public const string POPUP_TYEP_02 = "P_PopupToast_02";
        public const string POPUP_TYEP_03 = "P_PopupToast_03";

        /// <summary>
        /// Device-type strings. The DeviceType enum below uses different member names, for example
        /// DEVICE_TYPE_MOBILE_SMARTVIEW against "SMARTVIEW", so Enum.ToString or Enum.Parse cannot
        /// turn one into the other, and any conversion needs an explicit mapping.
        /// </summary>
        public const string DEVICE_TYPE_USB_STRING = "USB";
        public const string DEVICE_TYPE_USB_PVR_STRING = "USB_PVR";
        public const string DEVICE_TYPE_DLNA_STRING = "DLNA";
        public const string DEVICE_TYPE_PTP_STRING = "PTP";
        public const string DEVICE_TYPE_SMARTVIEW_STRING = "SMARTVIEW";
        public const string DEVICE_TYPE_PC_SMARTVIEW_STRING = "PC_SMARTVIEW";

        public const string  NAME_ADB_FOLDER = "Auto Data Backup"; //ADB FolderName
        /// <summary>
        /// Filter names for the content views. FILTER_TYPE_VIDEO, PHOTO and MUSIC hold the same
        /// text as ITEM_TYPE_VIDEO, PHOTO and MUSIC below, so a bare string cannot show which set
        /// it came from. There are five filter strings against six ContentViewType values, and
        /// DOCUMENT has no filter string here.
        /// </summary>
        public const string FILTER_TYPE_ALL = "All";
        public const string FILTER_TYPE_VIDEO = "Video";
        public const string FILTER_TYPE_PHOTO = "Photo";
        public const string FILTER_TYPE_MUSIC = "Music";
        public const string FILTER_TYPE_RECORDED = "Recorded";

        /// <summary>
        /// Item-type labels. The 360 photo and 360 video types are separate strings, not flags on
        /// the plain types, so a check for "Photo" does not match "360photo".
        /// </summary>
        public const string ITEM_TYPE_PHOTO = "Photo";
        public const string ITEM_TYPE_360PHOTO = "360photo";
        public const string ITEM_TYPE_VIDEO = "Video";
        public const string ITEM_TYPE_360VIDEO = "360video";
        public const string ITEM_TYPE_MUSIC = "Music";
        public const string ITEM_TYPE_UHD = "UHD";
        /// <summary>
        /// This is the only item-type label that contains a space, so it must be matched with the
        /// space in place.
        /// </summary>
        public const string ITEM_TYPE_RECORDERTV = "Recorder TV";
        /// <summary>
        /// UpFolder and Folder are separate labels for the parent entry and ordinary folders, the
        /// same split ContentItemType makes with eItemUpFolder and eItemFolder.
        /// </summary>
        public const string ITEM_TYPE_UPFOLDER = "UpFolder";
        public const string ITEM_TYPE_FOLDER = "Folder";

        /// <summary>
        /// Source-type strings exist only for USB, DLNA and PTP. The USB PVR and smart-view device
        /// kinds have no source string here.
        /// </summary>
        public const string SOURCE_TYPE_USB = "SOURCE_MSC";
        public const string SOURCE_TYPE_DLNA = "SOURCE_DLNA";
        public const string SOURCE_TYPE_PTP = "SOURCE_PTP";

        /// <summary>
        /// Content-type strings share the CONTENT- prefix and use IMAGE where the item labels use
        /// Photo, so these values cannot stand in for the item-type labels.
        /// </summary>
        public const string CONTENT_TYPE_FOLDER = "CONTENT-FOLDER";
        public const string CONTENT_TYPE_IMAGE = "CONTENT-IMAGE";
        public const string CONTENT_TYPE_MUSIC = "CONTENT-MUSIC";
        public const string CONTENT_TYPE_VIDEO = "CONTENT-VIDEO";
        public const string CONTENT_TYPE_PVR = "CONTENT-PVR";
        public const string CONTENT_TYPE_DOC = "CONTENT-DOC";

        public const string TV_MODE_ATV = "ATV";

        //My Content Brower
        public const string PARAM_BROWSER = "browser";
        /// <summary>
        /// Keys for the browser launch parameters. VALUE_MYCONTENTBROWSER is the only value string
        /// in this group and, unlike the keys, it contains spaces.
        /// </summary>
        public const string PARAM_APPNAME = "app_name";
        public const string PARAM_SOURCETYPE = "source_type";
        public const string PARAM_DEVICENAME = "device_name";
        public const string PARAM_ACTIVE = "active";
        public const string VALUE_MYCONTENTBROWSER = "My Content Browser";

        //view name
        public const string NAME_POPUPROOT = "popupRoot";
        /// <summary>
        /// Names given to layouts and views. Ordinary string comparison is case-sensitive, so
        /// "rootLayout" and "RootLayout" would not match; NAME_INFOANDBUTTONLAYOUT starts with a
        /// capital letter while most of its neighbours do not.
        /// </summary>
        public const string NAME_ROOTLAYOUT = "rootLayout";
        public const string NAME_CONTENTBGLAYOUT = "contentBgLayout";
        public const string NAME_GRIDPARENTLAYOUT = "gridParentLayout";
        public const string NAME_FOLDERPATHLAYOUT = "folderPathLayout";
        public const string NAME_FOOTLAYOUT = "footLayout";
        public const string NAME_INFOANDBUTTONLAYOUT = "InfoAndButtonLayout";
        public const string NAME_HEADERVIEW  = "headerView";
        public const string NAME_COMPONENTAREA  = "componentArea";
        public const string NAME_LOADINGPOS = "loadingPos";
        public const string NAME_OPTIONLIST = "OptionList";
        public const string NAME_SORTLIST = "SortList";
        public const string NAME_RECORDINGICON = "recordingIcon";

        //Musicplayer dmr
        public const string NAME_DMRTEXTBG = "dmrTextBg";
        /// <summary>
        /// Layout and button names for the DMR music player screen. The button names preButton
        /// through pictureButton carry no dmr prefix in their text, unlike the layout names around
        /// them.
        /// </summary>
        public const string NAME_DMRTHUMBAREALAYOUT = "dmrThumbAreaLayout";
        public const string NAME_DMRTHUMBBG = "dmrThumbBg";
        public const string NAME_DMRMUSICPLAYERTITLETEXT = "dmrMusicplayerTitleText";
        public const string NAME_DMRMUSICPLAYERARTISTTEXT = "dmrMusicplayerArtistText";
        public const string NAME_BOTTOMLAYOUT = "bottomLayout";
        public const string NAME_DMRBGLAYOUT = "DmrBgLayout";
        public const string NAME_DMRPLAYVIEWBG = "dmrPlayViewBg";
        public const string NAME_BOTTOMAREA = "bottomArea";
        public const string NAME_DMRPROGRESSAREA = "dmrProgressArea";
        public const string NAME_LEFTBUTTONAREA = "leftButtonArea";
        public const string NAME_RIGHTBUTTONAREA = "rightButtonArea";
        public const string NAME_PREBTN = "preButton";
        public const string NAME_PAUSEBTN = "pauseButton";
        public const string NAME_NEXTBTN = "nextButton";
        public const string NAME_REPEATBTN = "repeatButton";
        public const string NAME_SHUFFLEBTN = "shuffleButton";
        public const string NAME_PICTBTN = "pictureButton";

        //Musicplayer
        public const string NAME_MUSICLISTVIEW = "musicPlayerListView";
        /// <summary>
        /// Names for music player layouts, but the group also holds progress-bar, dim, info popup,
        /// long-press and send-to-USB layout names, so it covers more than the player.
        /// </summary>
        public const string NAME_SLIDE = "musicplayerSlide";
        public const string NAME_LISTITEM = "ListItem";
        public const string NAME_UNSUPPORTMUSIC = "unSupportedImage";
        public const string NAME_LEFTBG = "musicplayerLeftBg";
        public const string NAME_RIGHTBG = "musicplayerRightBg";
        public const string NAME_PROGRESSBARANDBTNBG = "progressBarAndBtnBg";
        public const string NAME_THUMBNAILAREALAYOUT = "thumbnailAreaLayout";
        public const string NAME_THUMBNAILLAYOUT = "thumbnailLayout";
        public const string NAME_DELETEPROGRESSBARLAYOUT = "deleteProgressBarLayout";
        public const string NAME_FIRSTPROGRESSBAR = "firstProgressBar";
        public const string NAME_SECONDPROGRESSBAR = "secondProgressBar";
        public const string NAME_DIMROOT = "dimRoot";
        public const string NAME_INFOPOPUPLAYOUT = "InfoPopupLayout";
        public const string NAME_ITEMLAYOUT = "itemLayout";
        public const string NAME_LONGPRESSOPTIONLIST = "LongPressOptionList";
        public const string NAME_LISTBGBOX = "listBgBox";
        public const string NAME_CONTENTTYPELISTVIEW = "ContentTypeListView";
        public const string NAME_SENDPROGRESSBARLAYOUT = "SendProgressBarLayout";
        public const string NAME_DEVICELISTVIEW = "deviceListView";
        public const string NAME_SENDTOUSBPOPUPLAYOUT = "sendToUsbPopupLayout";
        public const string NAME_SENDTOUSBDEVIDELAYOUT = "sendToUsbDeviderLayout";
        public const string NAME_SENDDESCRIPTIONTEXT = "SendDescriptionText";
        public const string NAME_TITLEVIEW = "titleView";

        // wheel
        public const string NAME_WHEEL_DEVICE = "detent_key_device";

        // ark wheel
        public const string NAME_ARK_WHEEL_BG = "ark_wheel_bg";

        // apk install
        public const string NAME_INSTALL_BG = "InstallBgLayout";

        //color
        public const string COLOR_BLACK_THEMEOVERLAY = "CC_Basic290";
        /// <summary>
        /// Theme colour keys are names, not colour values, so nothing parses or computes with them.
        /// The two keys differ only in their trailing number.
        /// </summary>
        public const string COLOR_WHITE_THEMEOVERLAY = "CC_Basic1100";

        //each mime not supported line

        public const string ART_NOT_SUPPORT_FORMAT                  = "NOT_SUPPORTED_ART_FORMAT";
        /// <summary>
        /// Art-mode rejection reasons are kept as three separate strings, so a too-small image is
        /// reported apart from an unsupported resolution or an unsupported format.
        /// </summary>
        public const string ART_NOT_SUPPORT_RESOLUTION              = "NOT_SUPPORTED_ART_RESOLUTION";
        public const string ART_NOT_SUPPORT_SMALL_RESOLUTION        = "NOT_SUPPORTED_ART_SMALL_RESOLUTION";

        /// <summary>
        /// Settings keys made by casting integers to SystemSettingsKey. An enum cast compiles for
        /// any int, so these values need not match a named member of that enum, and the compiler
        /// cannot catch a wrong number here.
        /// </summary>
        public const SystemSettingsKey SYSTEM_FIRST_SCREEN_TYPE         = (SystemSettingsKey)10052;
        public const SystemSettingsKey SYSTEM_REFRESH_MENU              = (SystemSettingsKey)10093;
        public const SystemSettingsKey SYSTEM_HIGHCONTRAST              = (SystemSettingsKey)10059;
        public const SystemSettingsKey SYSTEM_LANGUAGE                  = (SystemSettingsKey)13;
        public const SystemSettingsKey SYSTEM_CURRENT_SOURCE            = (SystemSettingsKey)10071;
        public const SystemSettingsKey SYSTEM_CONTENT_PLAYING_INFO      = (SystemSettingsKey)10187;
        public const SystemSettingsKey SYSTEM_MYCONTENTS_PRELOADING     = (SystemSettingsKey)10190;
        public const SystemSettingsKey SYSTEM_MYCONTENTS_STATUS         = (SystemSettingsKey)10191;
        public const SystemSettingsKey SYSTEM_LAST_SERVICE              = (SystemSettingsKey)10147;

        /// <summary>
        /// Event name strings. Receivers match on the value, not on the constant's name, so
        /// "OnDeviceChange" is the text both sides must share. EVENT_DEVICE_CHANGE further down
        /// holds "DeviceChange", a different string.
        /// </summary>
        public const string EVENT_RESUME_FROM_PLAYER = "ResumeFromPlayer";
        public const string EVENT_NOTIFY_DEVICE_CHANGE = "OnDeviceChange";
        public const string EVENT_POWER_CHANGE = "OnPowerChange";
        public const string EVENT_PROCESS_TERMINATED = "OnProcessTerminated";
        public const string EVENT_SET_EDEN_SOURCE = "SetEdenSource";

        //Other event
        public const string EVENT_TYPE_UPDATE_PROGRESS_BAR_INFO = "UpdateProgressBarInfo";
        /// <summary>
        /// Internal UI event names. Some values read differently from their constant names; for
        /// example, EVENT_SAVE_ITEM_INDEX holds "SaveIndexForRequestThumbnail", so a search of the
        /// code by value finds a different phrase than a search by name.
        /// </summary>
        public const string EVENT_DELETE_UPDATE = "DeleteUpdate";
        public const string EVENT_ENTER_MULTI_SELECTTION = "EnterMultiSelection";
        public const string EVENT_EXIT_MULTI_SELECTTION = "ExitMultiSelection";
        public const string EVENT_SELECT_ALL = "SelectAll";
        public const string EVENT_PLAY_SELECTED = "PlaySelected";
        public const string EVENT_SET_FOCUS = "SetFocus";
        public const string EVENT_FILTER_CHANGE = "FilterChange";
        public const string EVENT_SORT_CHANGE = "SortChange";


        public const string EVENT_CLEAR_INFOR = "ClearInfor";
        public const string EVENT_FOOTVIEW_RETURN = "FootviewReturn";
        public const string EVENT_HIDE_POPUP = "HidePopup";
        public const string EVENT_SHOW_POPUP = "ShowPopup";
        public const string EVENT_SET_FOOTVIEW_MODEL = "SetFootviewModel";
        public const string EVENT_EDIT_UPDATE_GUIDE_MSG = "EditUpdateGuideMsg";
        public const string EVENT_EDIT_UPDATE_ARTMODE_GUIDE_MSG = "EditUpdateArtModePhotoGuideMsg";
        public const string EVENT_EDIT_TO_DESELECT_STATUS = "EditUpdateToDeselectAllStatus";
        public const string EVENT_GET_ITEM = "GetItem";
        public const string EVENT_GRID_LIST_VIEW_ITEM_PRESS = "GridListViewItemPress";
        public const string EVENT_CLEAR_GUILD_INFOR = "ClearGuideInfor";
        public const string EVENT_GRID_LIST_VIEW_PLAYKEY = "GridListViewPlaykey";
        public const string EVENT_GRID_LIST_VIEW_RETURN_KEY = "GridListViewReturnKey";
        public const string EVENT_REQUEST_FOLDER_THUMBNAIL = "RequstFolderThumbnail";
        public const string EVENT_REQUEST_THUMBNAIL = "RequstThumbnail";
        public const string EVENT_EDIT_SET_BUTTON_DISABLE = "EditSetButtonDisable";
        public const string EVENT_EDIT_SET_BUTTON_EANBLE = "EditSetButtonEnable";
        public const string EVENT_REFRESH = "Refresh";
        public const string EVENT_SEND_TO_USB = "SendToUSB";
        public const string EVENT_HIDE_MAIN = "HideMain";
        public const string EVENT_SHOW_MAIN = "ShowMain";
        public const string EVENT_EXIT_EDIT = "ExitEdit";
        public const string EVENT_EXIT_MUSICPLAYER = "ExitMusicplayer";
        public const string EVENT_DMR_PLAYER_HIDE = "DmrPlayerHide";
        public const string EVENT_DMR_PLAY_NEW_SONG = "DmrPlayNewSong";
        public const string EVENT_TYPE_ADD_FOLDER_PATH = "EventTypeAddFolderPath";
        public const string EVENT_DMR_SETFOCUS = "DmrSetfocus";
        public const string EVENT_DMR_PLAYER_FILEDONE = "DmrPlayerFiledone";
        public const string EVENT_MUSICPLAYER_RESUME = "MusicplayerResume";
        public const string EVENT_BIXBY_CHANGE_USB = "BixbyChangeUsb";
        public const string EVENT_BIXBY_UPDATE_PLAYMODE = "BixbyUpdatePlaymode";
        public const string EVENT_WRITE_MYCONTENTS_MUSICPLAYER_STATUS = "WriteMusicPlayerstatus";
        public const string EVENT_EXIT_MYCONTENTS_PROCESS = "ExitMycontentsProcess";
        /// <summary>
        /// Music player callback events, written in lower camel case and mostly ending in CB. This
        /// differs from the Pascal-case events above, and "resourceconflict" is all lowercase.
        /// </summary>
        public const string EVENT_MUSICPLAYER_PREPARECB = "prepareCB";
        public const string EVENT_MUSICPLAYER_STREAMCOMPLETECB = "streamcompleteCB";
        public const string EVENT_MUSICPLAYER_SEEKCOMPLETECB = "seekcompleteCB";
        public const string EVENT_MUSICPLAYER_ERRORCB = "errorCB";
        public const string EVENT_MUSICPLAYER_RESOURCECONFLICT = "resourceconflict";
        public const string EVENT_KEY_FROM_LIST = "keyLeftFromMusiclist";
        public const string EVENT_SAVE_ITEM_INDEX = "SaveIndexForRequestThumbnail";
        public const string EVENT_UPDATE_EACH_THUMB = "UpdateEachThumbnailInFirstLaunch";
        public const string EVENT_PLAY_VOICE_AFTER_LONG_PRESS = "PlayViceAfterSomeTime";
        public const string EVENT_CONTENT_PANEL_REPEAT = "contentPanelRepeatCB";
        public const string EVENT_CONTENT_PANEL_SHUFFLE = "contentPanelShuffleCB";
        public const string EVENT_CONTENT_PANEL_ACTION = "contentPanelAction";
                      public const string EVENT_AVCONTROL_CMD = "avcontrolCommand";

        /// <summary>
        /// These two are lowercase command values, not event names, even though they sit inside the
        /// event list.
        /// </summary>
        public const string AVCONTROL_CMD_PICTURE_OFF = "picture_off";
        public const string AVCONTROL_CMD_STOP = "stop";
        /// <summary>
        /// DMR pause, resume and seek events. These are different strings from the
        /// DMR_CLIENT_ACTION values below ("DmrPause" against "Pause"), so the two sets are not
        /// interchangeable.
        /// </summary>
        public const string EVENT_DMR_PAUSE = "DmrPause";
        public const string EVENT_DMR_RESUME = "DmrResume";
        public const string EVENT_DMR_SEEK = "DmrSeek";
        public const string EVENT_MUSICPLAYER_THUMBNAIL_DONE = "MusicPlayerThumbnailDone";
        public const string EVENT_MUSICPLAYER_DATA_READY = "MusicPlayerDataReady";
        public const string EVENT_SHOW_TOAST = "ShowToast";
        public const string EVENT_MUSICPLAYER_GET_ITEM = "MusicPlayerGetItem";
        public const string EVENT_UPDATE_PLAYING_ITEM = "UpdatePlayingItem";
        public const string EVENT_UPDATE_THUMBNAIL = "UpdateThumbnail";
        public const string EVENT_MUSICPLAYER_REQUEST_THUMBNAIL = "MusicPlayerRequestThumbnail";
        /// <summary>
        /// Some event constants carry the EVENT_TYPE_ prefix, and their values repeat "EventType"
        /// (play next music, add and delete folder path, high contrast). The other events leave
        /// that word out of both name and value.
        /// </summary>
        public const string EVENT_TYPE_PLAY_NEXT_MUSIC = "EventTypePlayNextMusic";
        public const string EVENT_URL_CHANGE = "UrlChange";
        public const string EVENT_UPDATE_CURTIME = "UpdateCurtime";
        public const string EVENT_DURATION_DONE = "DurationDone";
        public const string EVENT_UPDATE_LIST_ICON = "UpdateListIcon";
        public const string EVENT_UPDATE_EQUALIZER = "UpdateEqualizer";
        public const string EVENT_THUMBNAIL_DONE = "ThumbnailDone";
        public const string EVENT_ENTER_PTP_FOLDER = "EnterPtpFolder";
        public const string EVENT_CONTENT_DATA_READY = "ContentDataReady";
        public const string EVENT_SEND_EVENT = "SendEvent";
        public const string EVENT_DEVICE_CHANGE = "DeviceChange";
        public const string EVENT_SET_LAST_FOCUS = "SetLastFocus";
        public const string EVENT_DELETE_SELECTED = "DeleteSelected";
        public const string EVENT_LONG_PRESS_DELETE = "LongPressDelete";
        public const string EVENT_ROOT_NO_CONTENT = "RootNoContent";
        public const string EVENT_FILTER_NO_CONTENT = "FilterNoContent";
        public const string EVENT_EDIT_UPDATE_SELECTED_NUM = "EditUpdateSelectedNum";
        public const string EVENT_EDIT_DATA_READY = "EditDataReady";
        /// <summary>
        /// Enter and exit UHD events form a pair, like the multi-selection, main view and popup
        /// show and hide pairs above.
        /// </summary>
        public const string EVENT_ENTER_UHD = "EnterUhd";
        public const string EVENT_EXIT_UHD = "ExitUhd";
        public const string EVENT_TYPE_DEL_FOLDER_PATH = "EventTypeDelFolderPath";
        public const string EVENT_HIDE_PARTIAL_LOADING = "HidePartialLoading";
        public const string EVENT_SHOW_PARTIAL_LOADING = "ShowPartialLoading";
        public const string EVENT_ADD_NEW_RECORDING = "AddNewRecording";
        public const string EVENT_ROTATION_CHANGED = "RotationChanged";
        public const string EVENT_TYPE_HIGHCONTRAST_CHANGE = "EventTypeHighcontrastChange";

        /// <summary>
        /// Music player UI events: one raises the left background to the top, the other stops UI
        /// operations.
        /// </summary>
        public const string EVENT_MUSICPLAYER_LEFTBG_RAISE_TOP = "leftBgRaiseToTop";
        public const string EVENT_MUSICPLAYER_STOP_UI = "stopMusicUiOperation";
        //constant
        public const int TIME_LIMIT_PLAY_PREVIOUS_SONG = 3000;
        /// <summary>
        /// Player error codes come in two styles, upper snake case and Pascal case.
        /// MP_PLAYER_ERROR_NOT_SUPPORT holds "UNSUPPORTED_FORMAT" while
        /// MP_PLAYER_ERROR_NOT_SUPPORTED holds "NotSupportedFile", so these near-identical names
        /// carry different values and must be chosen by value.
        /// </summary>
        public const string MP_PLAYER_ERROR_NOT_SUPPORT = "UNSUPPORTED_FORMAT";
        public const string MP_PLAYER_ERROR_NETWORK_DISCONNECTED = "NETWORK_DISCONNECTED";
        public const string MP_PLAYER_ERROR_NOT_STABLE = "NOT_STABLE";
        public const string MP_PLAYER_ERROR_PLAY_FAILED = "PLAY_FAILED";
        public const string MP_PLAYER_ERROR_NOT_FOUND_ERR = "NOT_FOUND_ERR";
        public const string MP_PLAYER_ERROR_UNSUPPORTED_CONTAINER = "UNSUPPORTED_CONTAINER";
        public const string MP_PLAYER_ERROR_UNKNOWN_ERROR = "UNKNOWN_ERROR";
        public const string MP_PLAYER_ERROR_SEEK_FAILED = "SeekFailed";
        public const string MP_PLAYER_ERROR_INVALID_STATE = "InvalidState";
        public const string MP_PLAYER_ERROR_NOT_SUPPORTED = "NotSupportedFile";
        public const string MP_PLAYER_ERROR_INVALID_URI = "InvalidUri";
        public const string MP_PLAYER_ERROR_CONNECTION_FAILED = "ConnectionFailed";
        public const string MP_PLAYER_ERROR_DMR_NOT_PERMITTED = "DrmNotPermitted";
        public const string MP_PLAYER_ERROR_SERVICE_DISCONNECTED = "ServiceDisconnected";
        public const string MP_PLAYER_ERROR_AUDIO_NOT_SUPPORTED = "AudioCodecNotSupported";
        public const string MP_PLAYER_ERROR_VIDEO_NOT_SUPPORTED = "VideoCodecNotSupported";
        public const string MP_PLAYER_ERROR_SUBTITLE_NOT_SUPPORTED = "SubtitleNotSupported";
        public const string MP_PLAYER_ERROR_BUFFER_SPACE = "BufferSpace";
        public const string MP_PLAYER_ERROR_INTERNAL_ERROR = "InternalError";
        public const string MP_PLAYER_ERROR_NO_SPACE_ON_DEVICE = "NoSpaceOnDevice";
        public const string MP_PLAYER_ERROR_NO_SUCH_FILE = "NoSuchFile";

        //maintain content
        public const string ITEM_TYPE = "itemType";
        public const string ITEM_INDEX = "itemIndex";

        //DB path
        public static readonly string DB_PLAYER_SHAREINFO = "db/player/shareinfo";
        /// <summary>
        /// Store paths are static readonly, so they are read at run time instead of being copied
        /// into callers. The "db/" and "memory/" prefixes split them into the two groups the
        /// headings name.
        /// </summary>
        public static readonly string DB_USER_PROFILE = "db/autodatabackup/userprofile";
        public static readonly string DB_MYCONTENT_RESET = "db/mycontents/reset";
        public static readonly string DB_PROGRAM_RATING_LOCK_DVB = "db/menu/broadcasting/program-rating-lock-dvb";
        //memory db path
        public static readonly string DB_VIDEOPLAY_NEED_PRELOADING = "memory/video-player/player_need_preloading";
        public static readonly string DB_PHOTOPLAY_NEED_PRELOADING = "memory/photo-player/player_need_preloading";
        public static readonly string DB_MEMORY_FOLDER_CHANGED = "memory/myconents/folder_changed";
        public static readonly string DB_MEMORY_REMOVED_DLNA_DEVICE = "memory/usb-launcher-service/removed_dlna_device";
        public static readonly string DB_MEMORY_REMOVED_DLNA_DEVICE_ICON_PATH = "memory/usb-launcher-service/removed_dlna_device_icon_path";
        public static readonly string DB_MEMORY_LAST_INFO = "memory/mycontents/last_info";
        public static readonly string DB_MEMORY_AUTO_POWEROFF_DISABLE = "memory/screensaver/autopoweroffdisable";
        public static readonly string DB_MEMORY_PANEL_HIDE = "memory/volt/panel_hide";
        public static readonly string DB_MEMORY_ADB_STATUS="memory/autodatabackup/adb_status";

        /// <summary>
        /// Path of the accessibility text-to-speech setting.
        /// </summary>
        public static readonly string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";

        //CN/US PVR Rating db path
        public static readonly string DB_PVR_RATING_Y = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        /// <summary>
        /// Rating lock paths: six TV rating levels under tv_rating, then the Canadian English,
        /// Canadian French and movie ratings, and the overall lock key. DB_PROGRAM_RATING_LOCK_DVB
        /// above sits beside DB_PVR_RATING_LOCK but ends with a "-dvb" suffix, so the two are
        /// separate keys.
        /// </summary>
        public static readonly string DB_PVR_RATING_Y7 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public static readonly string DB_PVR_RATING_G = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public static readonly string DB_PVR_RATING_PG = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public static readonly string DB_PVR_RATING_14 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public static readonly string DB_PVR_RATING_MA = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";
        public static readonly string DB_PVR_CANADIAN_ENGLISh_RATING = "db/menu/broadcasting/program_rating_lock/canadian_english_rating";
        public static readonly string DB_PVR_CANADIAN_FRENCH_RATING = "db/menu/broadcasting/program_rating_lock/canadian_french_rating";
        public static readonly string DB_PVR_MOVIE_RATING = "db/menu/broadcasting/program_rating_lock/movie_rating";
        public static readonly string DB_PVR_RATING_LOCK = "db/menu/broadcasting/program-rating-lock";

        //disclaimeragree db row value path
        public static readonly string DB_DISCLAIMER_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";

        //WPS doc format db 
        public static readonly string DB_SUPPORT_DOC_TYPE = "db/cnmedia/wps_format";

        //device type db
        public static readonly string DB_AUTHENTICATION = "db/cncontentbrowser/mango_register";
        /// <summary>
        /// This is an absolute file-system location, unlike the relative store keys around it, and
        /// its directory segment repeats APP_ID_ART.
        /// </summary>
        public static readonly string ART_APP_PATH = "/home/owner/apps_rw/org.tizen.art-app/shared/trusted/data/my_photo";
        // install apk db
        public static readonly string DB_APK_INSTALL = "db/cnmedia/app_support";

        //android on tizen support
        public static readonly string FMS_KEY_AOT_SUPORT = "com.quavilor/featureconf/android_on_tizen.support";

        //dmr client action
        public static readonly string DMR_CLIENT_ACTION_PLAY = "Play";
        /// <summary>
        /// Six DMR client action strings, all in Pascal case.
        /// </summary>
        public static readonly string DMR_CLIENT_ACTION_PAUSE = "Pause";
        public static readonly string DMR_CLIENT_ACTION_STOP = "Stop";
        public static readonly string DMR_CLIENT_ACTION_NEXT = "Next";
        public static readonly string DMR_CLIENT_ACTION_SEEK = "Seek";
        public static readonly string DMR_CLIENT_ACTION_PREVIOUS = "Previous";

        //dmr stop reason
        public static readonly string DMR_STOP_REASON_END_OF_PLAY = "END_OF_PLAYING";
        /// <summary>
        /// These stop reasons are listed in the same order as DmrPlayerStoppedReason, from
        /// END_OF_PLAYING at 0 to UNKNOWN at 4. Any code that converts between them by position
        /// depends on both lists keeping that order.
        /// </summary>
        public static readonly string DMR_STOP_REASON_USER_INTERRUPT = "USER_INTERRUPT";
        public static readonly string DMR_STOP_REASON_ERROR = "ERROR";
        public static readonly string DMR_STOP_REASON_EXTERNAL_REQUEST = "EXTERNAL_REQUEST";
        public static readonly string DMR_STOP_REASON_UNKNOWN = "UNKNOWN";
        #region Enum

        #region Enum


        /// <summary>
        /// Default takes 3, not 0, so default(ADBFolderType), which is what an unset field holds,
        /// is None and not Default.
        /// </summary>
        public enum ADBFolderType
        {
            None = 0, // no need for backup
            NoPassword = 1, // without password
            Password = 2, // with password
            Default = 3,
        }

        /// <summary>
        /// ReasonMax at 100 leaves 4 through 99 without names, and default(IncompleteReasonEnum) is
        /// None.
        /// </summary>
        public enum IncompleteReasonEnum
        {
            None = 0,
            InsufficientMemory = 1,
            WeakNoSignal = 2,
            LackOfAvailableScrambleResource = 3,
            ReasonMax = 100
        }

        /// <summary>
        /// SCREEN, LPM_DEFAULT and FRAME_TV each hold one bit (1, 2, 4), so they can be combined
        /// with OR. ALL is 0x7FFFFFFF, every bit except the sign bit, so ALL AND any named flag
        /// gives that flag back. There is no Flags attribute, so ToString on a combined value such
        /// as 3 prints "3".
        /// </summary>
        public enum AmbientType
        {
            AMBIENT_TYPE_UNDEFINED = 0x00000000,
            AMBIENT_TYPE_SCREEN = 0x00000001,
            AMBIENT_TYPE_LPM_DEFAULT = 0x00000002,
            AMBIENT_TYPE_FRAME_TV = 0x00000004,
            AMBIENT_TYPE_ALL = 0x7FFFFFFF
        };

        /// <summary>
        /// Only four values, with gaps between them (14, then 18, 19, 20). Casting an incoming int
        /// such as 15 gives a value with no name, and a switch over the members falls through to
        /// default.
        /// </summary>
        public enum CSFEventType
        {
            CSF_EVENT_SHARE_FAIL = 14,                           /**< Share fail */
            CSF_EVENT_SHARE_ONE_FILE_FINISHED = 18,              /**< Share one file finished */
            CSF_EVENT_SHARE_ALL_FILE_FINISHED = 19,              /**< All files are finished */
            CSF_EVENT_SHARE_FILE_UPDATE = 20,                    /**< Update for a file by server(QBP) */
        }

        /// <summary>
        /// NONE is 0, the source IDs run without gaps from 100 to 118, and MAX is 119, one past the
        /// last. A check of id &gt;= 100 and id &lt; CSF_EX_MAX_ID therefore covers every named
        /// external source.
        /// </summary>
        public enum CSFSourceType
        {
            CSF_EX_NONE_ID = 0,     /**< None */
            CSF_EX_PVRUSB_ID = 100,   /**< PVR_TFS(Cloud storage) */
            CSF_EX_HDD_ID = 101,      /**< PVR_USB */
            CSF_EX_USB_ID = 102,      /**< USB_MSC */
            CSF_EX_PTP_ID = 103,      /**< USB_PTP */
            CSF_EX_DLNA_ID = 104,     /**< DLNA */
            CSF_EX_SCONNECT_ID = 105, /**< Smart connect, remote pc */
            CSF_EX_ODD_ID = 106,      /**< (Deprecated from tizen 3.0)VDIN ODD */
            CSF_EX_ODD_CDDA_ID = 107, /**< (Deprecated from tizen 3.0)VDIN ODD CDDA */
            CSF_EX_ODD_VCD_ID = 108,  /**< (Deprecated from tizen 3.0)VDIN ODD VCD */
            CSF_EX_ODD_DVD_VIDEO_ID = 109,  /**< (Deprecated from tizen 3.0)VDIN ODD DVD_VIDEO */
            CSF_EX_ODD_BDROM_ID = 110,      /**< (Deprecated from tizen 3.0)VDIN ODD BDROM */
            CSF_EX_ODD_BDRE_ID = 111,       /**< (Deprecated from tizen 3.0)VDIN ODD BDRE */
            CSF_EX_ODD_DATA_ID = 112,       /**< (Deprecated from tizen 3.0)VDIN ODD DATA */
            CSF_EX_IPOD_ID = 113,     /**< Apple Ipod */
            CSF_EX_PICASA_ID = 114,   /**< Picasa */
            CSF_EX_FACEBOOK_ID = 115,   /**< Facebook */
            CSF_EX_FAMILYSTORY_ID = 116,  /**< Family Story */
            CSF_EX_CLOUDSTORAGE_ID = 117, /**< Generic cloud SNS (CURL) */
            CSF_EX_NDRIVE_ID = 118,  /**< N drive */
            CSF_EX_MAX_ID = 119,
        }

        ///<summary>
        /// Channel Type
        ///</summary>
        public enum ChannelType
        {
            /// <summary>
            /// Values are ATV 1, DTV 2, CATV 3, CDTV 4, then a jump to SDTV 7, MEDIA 8, VIRTUAL 9
            /// and MAX 10. The values 0, 5 and 6 have no name, and default(ChannelType) is 0, not
            /// UNKNOWN (-1).
            /// </summary>
            CHANNEL_TYPE_UNKNOWN = -1,
            CHANNEL_TYPE_ATV = 1,
            CHANNEL_TYPE_DTV,
            CHANNEL_TYPE_CATV,
            CHANNEL_TYPE_CDTV,
            CHANNEL_TYPE_SDTV = 7,
            CHANNEL_TYPE_MEDIA,
            CHANNEL_TYPE_VIRTUAL,
            CHANNEL_TYPE_MAX
        }
        ///<summary>
        /// Content item type
        ///</summary>
        public enum ContentItemType
        {
            /// <summary>
            /// After eItemNone at -1, implicit numbering continues from 0 as the comments show,
            /// then eItemFolder 10, eItemGroup 11, eItemUpFolder 12, eItemPlaylist 13, eItemEmpty
            /// 14 and eItemTypeMax 15. Inserting a member shifts every later value.
            /// default(ContentItemType) is eItemVideo, not eItemNone.
            /// </summary>
            eItemNone = -1,
            eItemVideo, //0
            eItemPhoto, //1
            eItemMusic, //2
            eItemPvr, //3
            eItemUHDVideo, //4
            eItemSCSA, //5
            eItem360Video, //6 
            eItem360Photo, //7 
            eItemApk, //8
            eItemWps, //9
            /// <summary>
            /// eItemDst below is given this same value, 10, so Enum.ToString on 10 may return
            /// either name, and a switch cannot list both as separate cases.
            /// </summary>
            eItemFolder,
            eItemGroup,//same url thumbnail file
            eItemUpFolder,
            eItemPlaylist,
            eItemEmpty,
            eItemTypeMax,
            // The last kind of listed item (video to folder; the upper folder is handled apart);
            // other code names it so.
            eItemDst = eItemFolder,
        } ;

        public enum ContentPanelAction
        {
            /// <summary>
            /// Play is 0, so default(ContentPanelAction) is Play, not Unplay. The values run from
            /// Unplay at -1 to Toggle at 7.
            /// </summary>
            Unplay = -1,
            Play = 0,
            Pause = 1,
            Stop = 2,
            Next = 3,
            Previous = 4,
            FastForward = 5,
            Rewind = 6,
            Toggle = 7,
        };

        public enum ContentPanelRepeatType
        {
            /// <summary>
            /// Off is 0 and is the default; Unplay is -1 and OneMedia is 2.
            /// </summary>
            Unplay = -1,
            Off = 0,
            On = 1,
            OneMedia = 2,
        };

        public enum ContentPlayState
        {
            /// <summary>
            /// Paused through MovingToPrevious follow on from Playing, taking the values 2 to 7,
            /// and None at 0 is the default.
            /// </summary>
            None = 0,
            Playing = 1,
            Paused,
            Stopped,
            FastForwarding,
            Rewinding,
            MovingToNext,
            MovingToPrevious
        };
        public enum ContentViewType
        {
            /// <summary>
            /// Explicit values from 0 to 5. The VIEW_ constants above list photo before video and
            /// use WPS where this enum says DOCUMENT, so their order does not follow these numbers.
            /// </summary>
            ALL = 0,
            VIDEO = 1,
            PHOTO = 2,
            MUSIC = 3,
            RECORD = 4,
            DOCUMENT = 5
        }
        ///<summary>
        /// del type, in edit view
        ///</summary>
        public enum DelType
        {
                /// <summary>
                /// DelFromLongPress is 0, so an unset DelType field reads as a delete from long
                /// press, and DelFromOption is 1.
                /// </summary>
                DelFromLongPress = 0,
                DelFromOption
        }
        //device type
        public enum DeviceType{
            /// <summary>
            /// DEVICE_TYPE_NONE at 0 is the default. The numbered comments give the implicit
            /// values, with PTP last at 6 even though its string sits in the middle of the
            /// DEVICE_TYPE_ strings above.
            /// </summary>
            DEVICE_TYPE_NONE = 0,
            DEVICE_TYPE_USB, // 1
            DEVICE_TYPE_USB_PVR, //2
            DEVICE_TYPE_DLNA, // 3
            DEVICE_TYPE_MOBILE_SMARTVIEW, // 4
            DEVICE_TYPE_PC_SMARTVIEW, // 5
            DEVICE_TYPE_PTP, // 6
        }
        public enum DimType
        {
            /// <summary>
            /// eDimTypeNone is -1 and eDimTypeMax is 4, one past eDimLongPressPopup at 3.
            /// default(DimType) is eDimLoading at 0, not eDimTypeNone.
            /// </summary>
            eDimTypeNone = -1,
            eDimLoading =0,
            eDimFootpress = 1,
            eDimPopup = 2,
            eDimLongPressPopup = 3,
            eDimTypeMax,
        }

        public enum DmrPlayerStoppedReason
        {
            /// <summary>
            /// END_OF_PLAYING is 0 and is the default, with UNKNOWN at 4.
            /// </summary>
            STOPPED_REASON_END_OF_PLAYING = 0,
            STOPPED_REASON_USER_INTERRUPT,
            STOPPED_REASON_ERROR,
            STOPPED_REASON_EXTERNAL_REQUEST,
            STOPPED_REASON_UNKNOWN
        }
        ///<summary>
        /// EditModeView button name
        ///</summary>
        public static class EditModeBtnName
        {
            /// <summary>
            /// The button names share the "EditModeView_" prefix. Because the class is nested,
            /// callers reach them as MCCommonDefine.EditModeBtnName.
            /// </summary>
            public const string cancelBtnName = "EditModeView_Cancel";
            public const string selectAllBtnName = "EditModeView_SelectAll";
            public const string operationBtnName = "EditModeView_Operation";
        }
        public enum EditType
        {
            /// <summary>
            /// EDIT_TYPE_NONE is -1, then PLAYSELECTED 0, COPY 1, DELETE 2 and COPY_TO_TV 3, so
            /// default(EditType) is PLAYSELECTED, not NONE.
            /// </summary>
            EDIT_TYPE_NONE = -1,
            EDIT_TYPE_PLAYSELECTED,
            EDIT_TYPE_COPY,
            EDIT_TYPE_DELETE,
            EDIT_TYPE_COPY_TO_TV
        }
        public enum FolderType {
            /// <summary>
            /// Default is -2, so RequestThumbnailFail is -1, FolderExistThumbnail 0, FolderInFolder
            /// 1 and FolderNoContent 2. default(FolderType) is therefore FolderExistThumbnail, not
            /// Default.
            /// </summary>
            Default = -2,
            RequestThumbnailFail, //Thumbnail Fail
            FolderExistThumbnail, //thumbnail Succ
            FolderInFolder, //UI
            FolderNoContent
        }
        public enum LaunchType
        {
            /// <summary>
            /// Values run from 0 to 6 as the comments show, and LAUNCH_TYPE_NONE at 0 is the
            /// default.
            /// </summary>
            LAUNCH_TYPE_NONE = 0,
            LAUNCH_TYPE_MYCONTENT, //1
            LAUNCH_TYPE_MUSICPLAYER, //2
            LAUNCH_TYPE_DMR, //3
            LAUNCH_TYPE_AVCONTROL, //4
            LAUNCH_TYPE_ART, //5
            LAUNCH_TYPE_SEARCH, //6
        }

        public enum MsgBoxType
        {
            /// <summary>
            /// Implicit numbering runs from 0 here up to 18 for the last eMsgBoxType member, with
            /// eMsgBoxTypeNetworkException at 17.
            /// </summary>
            eMsgBoxTypeNone = 0,
            eMsgBoxTypeExitMycontent,
            eMsgBoxTypeSortbyWithChannel,
            eMsgBoxTypeFilterbyNotRecord,
            eMsgBoxTypeDelSelectedItems,
            eMsgBoxTypePlayUhdItem,
            eMsgBoxTypeNoContent,
            eMsgBoxTypeUSBCountLess,
            eMsgBoxTypeMycontentVersion,
            eMsgBoxTypeRemotePC,
            eMsgBoxTypeFilterbyRecord,
            eMsgBoxTypeFilterbyNotPhoto,
            eMsgBoxTypeCannotCopyToArt,
            eMsgBoxTypeStorageIsNotEnough,
            eMsgBoxTypeInstallApkItem,
            eMsgBoxTypeOobeSettingNotificatin,
            eMsgBoxTypeWpsInstallNotification,
            eMsgBoxTypeNetworkException,
            eMsgBoxTypeAppExistInDangbei,
            // Names other code uses: the device is offline (no network); the quick key that clears
            // the thumbnail cache (no box of its own).
            DEVICE_OFFLINE = eMsgBoxTypeNetworkException,
            /// <summary>
            /// DEVICE_OFFLINE takes 17, so implicit numbering continues from there and this member
            /// becomes 18, the same value as the eMsgBoxType member just before DEVICE_OFFLINE. A
            /// switch cannot list both as separate cases, and ToString on 18 may return either
            /// name.
            /// </summary>
            DLG_TYPE_QUICK_CLEAR_CACHE,
        }
        public enum PauseType
        {
            /// <summary>
            /// None at 0 is the default, and Player, Dmr and Others take 1 to 3.
            /// </summary>
            None = 0,
            Player = 1,
            Dmr = 2,
            Others = 3,
        }
        public enum PhotoPlayerPreload
        {
            /// <summary>
            /// Two states at 0 and 1, so a stored integer casts straight across; any other number
            /// casts to a value with no name.
            /// </summary>
            NotNeedPreloading = 0,
            NeedPreloading = 1,
        }

        public enum PopupType
        {
            /// <summary>
            /// NONE is -1, MessageBox 0, and so on through InstallApkPopup at 11 and MAX at 12.
            /// PopupTypeMin and PopupTypeMax take the values -1 and 12, so adding a popup kind
            /// before MAX moves the upper bound with it. default(PopupType) is MessageBox, not
            /// NONE.
            /// </summary>
            NONE = -1,
            MessageBox = 0,
            ToastPopup,
            SelectContentTypePopup,
            SendProgressPopup,
            SendProgressArtModePopup,
            DeleteProgressPopup,
            SendToUSBDevicePopup,
            InfoPopup,
            DmrInforPopup,
            LongPressOptionPopup,
            MusicplayerErrorPopup,
            InstallApkPopup,
            MAX,
            // The bounds PopupController checks under these names.
            PopupTypeMin = NONE,
            PopupTypeMax = MAX,
        }
        ///<summary>
        /// Seal send receive parameter
        ///</summary>
        public static class SealParam
        {
            /// <summary>
            /// Parameter keys for requests and replies. Most start with "param_", but return_ecode,
            /// return_data and get_item_count_for_each_type do not, so code must not assume that
            /// prefix.
            /// </summary>
            public const string AGENT = "param_agent";
            public const string RETURN_ECODE = "return_ecode";
            public const string RETURN_DATA = "return_data";
            public const string MEDIA_EXTENSION_IMAGE = "param_media_extension_image";
            public const string MEDIA_EXTENSION_MUSIC = "param_media_extension_music";
            public const string MEDIA_EXTENSION_VIDEO = "param_media_extension_video";
            public const string MEDIA_EXTENSION_UHD = "param_media_extension_uhd";
            public const string MEDIA_EXTENSION_SCSA = "param_media_extension_scsa";
            public const string MEDIA_EXTENSION_PVR = "param_media_extension_pvr";
            public const string MEDIA_EXTENSION = "param_media_extension";
            public const string SOURCE_NAME = "param_source_name";
            public const string MODEL_NAME = "param_model_name";
            public const string SCAN_PATH = "param_scan_path";
            public const string CONTENT_TYPE = "param_content_type";
            public const string SORT_CATEGORY = "param_sort_category";
            public const string PREPARE_DATA = "param_prepare_data";
            public const string IS_UHD = "param_is_uhd";
            public const string IS_PARTIAL = "param_is_partial";
            public const string FOLDER_ID = "param_folder_id";
            public const string BUS_VALUE = "param_bus_value";
            public const string DEVICE_VALUE = "param_device_value";
            public const string ENTER_TYPE = "param_enter_type";
            public const string GET_ITEM_COUNT_FOR_EACH_TYPE = "get_item_count_for_each_type";
            public const string COUNT = "param_count";
            public const string INDEX = "param_index";
            public const string ITEM_LIST = "param_item_list";
            public const string SELECTED_ITEM_TYPE_ARR = "param_selected_item_type_arr";
            public const string NAVIGATION = "param_navigation";
            public const string SHARE_TYPE = "param_share_type";
            public const string SOURCE_DEVICE_TYPE = "param_source_device_type";
            public const string USER_DATA_ADDR = "param_user_data_addr";
            public const string DEST_DEVICE_TYPE = "param_dest_device_path";
            public const string SHARE_HANDLE = "param_share_handle";
            public const string STOP_TYPE = "param_stop_type";
            public const string URI = "param_uri";
            public const string PAGE_STYLE = "param_page_style";
            public const string PAGE_ORDER = "param_page_order";
            public const string GROUP_INDEX = "param_group_index";
            public const string ROW = "param_row";
            public const string COLUMN = "param_column";
            public const string NEED_PADDING = "param_need_padding";
            public const string SELECTED = "param_selected";
            public const string IS_DIRECTLY = "param_is_directly";
        }

        ///<summary>
        /// Text font
        ///</summary>
        public static class TextFont
        {
            /// <summary>
            /// Font strings. Some carry a pixel size after a space, while UI_400 and UI_500 give
            /// only the weight.
            /// </summary>
            public const string UI_400 = "QuavilorOneUI_400";
            public const string UI_400_24PX = "QuavilorOneUI_400 24px";
            public const string UI_400_30PX = "QuavilorOneUI_400 30px";
            public const string UI_600_30PX = "QuavilorOneUI_600 30px";
            public const string UI_400_46PX = "QuavilorOneUI_400 46px";
            public const string UI_400_50PX = "QuavilorOneUI_400 50px";
            public const string UI_500 = "QuavilorOneUI_500";
        }
        ///<summary>
        /// video play of UHD or HD or SD
        ///</summary>
        public enum VideoHDValue
        {
                /// <summary>
                /// HD is 0, SD 1 and UHD 2, so the numbers do not follow resolution order; compare
                /// members by identity, not with less-than or greater-than. default(VideoHDValue)
                /// is HD, not NONE.
                /// </summary>
                NONE = -1,
                HD = 0,
                SD = 1,
                UHD = 2,
        }
        public enum VideoPlayerPreload
        {
            /// <summary>
            /// Same 0 and 1 layout as PhotoPlayerPreload, but it is a separate type, so a value of
            /// one type must be cast to be used as the other.
            /// </summary>
            NotNeedPreloading = 0,
            NeedPreloading = 1,
        }
        #endregion
        #endregion
    }
}
