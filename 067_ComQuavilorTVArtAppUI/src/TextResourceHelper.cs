/*
 * Resolves user interface strings for the app. Each TextTypes value maps to a resource key (a
 * SID), and that key is looked up in the ArtAppTextResources resource manager for the culture of
 * the current menu language. GetText starts from the default key table. It swaps in a different
 * key when the locale set is Chinese or the device is MLED. For a few types it treats the
 * translated string as a format whose arguments are further SIDs, translated the same way. All
 * lookups go through the private Text method, which falls back to the key itself when the resource
 * manager has no entry for it. GetTranslatedText offers the same lookup for any key with errors
 * swallowed, and the other helpers expose the product device name and the mobile app name.
 */
using ArtAppTextResources;
using Com.Quavilor.TV.ArtApp.DataManagement;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Holds no state apart from the static tables below, which are built once when the class is
    /// first used and are only read by the methods shown here.
    /// </summary>
    internal static class TextResourceHelper
    {   
        /// <summary>
        /// Default table from text type to resource key. The keys are resource names, not display
        /// text, and are passed unchanged to ResourceManager.GetString, so their spelling must
        /// match the resource file exactly. GetText reads this table with the indexer, so a type
        /// with no entry here throws KeyNotFoundException before any override table is checked,
        /// even if an override table lists that type.
        /// </summary>
        private static readonly Dictionary<TextTypes, string> textList = new Dictionary<TextTypes, string>()
        {
            #region Popup
            { TextTypes.HowToCreateYourOwnBackground, "TV_SID_AMBIENT_HOW_TO_CREATE_YOUR_OWN_BACKROUND_ABBR_30"},
            { TextTypes.AfterTakingPhotoTVBGSetting, "TV_SID_AMBIENT_MLED_MIX_CANOV_AFTER_TAKING_PHOTO_TV_BG_SETTINGS_MSG_ABBR_IMG"},
            { TextTypes.BackgroundTheme, "TV_SID_AMBIENT_BACKGROUND_THEME"},
            { TextTypes.DownloadSmartThingsApp, "TV_SID_AMBIENT_MLED_MIX_CANOV_DOWNLOAD_SMARTHINGS_APP_TV"},
            { TextTypes.SelectConnectedTV, "TV_SID_AMBIENT_MELD_MIX_CANV_SELECT_CONNECTED_TV_AMBIENT_MODE_ABBR_IMG"},
            { TextTypes.TapButtonOnAmbientModeSetBG, "TV_SID_AMBIENT_TAP_BUTTON_ON_AMBIENT_MODE_SET_BG_ABBR_80"},
            { TextTypes.FollowInstructionsMobile, "TV_SID_OOBE_FOLLOW_INSTRUCTIONS_MOBILE_ABBR_80"},

            { TextTypes.AboutShowEffects, "TV_SID_AMBIENT_ABOUT_SHOW_EFFECTS_ABBR_30"},
            { TextTypes.ApplyRangeShadowEffect, "TV_SID_AMBIENT_APPLY_RANGE_SHADOW_EFFECT_MSG_ABBR_195"},
            { TextTypes.NormalShadowGiveIllusionSpace, "TV_SID_AMBIENT_NORMAL_SHADOW_GIVES_ILLUSION_SPACE_ABBR_80"},
            { TextTypes.DeepShadowGiveGreaterLevel, "TV_SID_AMBIENT_DEEP_SHADOW_GIVE_GREATER_LEVEL_NORMAL_SHADOW_ABBR_80"},
            { TextTypes.ShelfShadowCreates, "TV_SID_AMBIENT_SHELF_SHADOW_CREATES_MSG_ABBR_80"},
            { TextTypes.AlsoChooseTurnOffShadow, "TV_SID_AMBIENT_ALSO_CHOOSE_TURN_OFF_SHAODW"},

            { TextTypes.HowToSelectPhotos, "TV_SID_AMBIENT_HOW_TO_SELELCT_PHOTOS_ABBR_30"},
            { TextTypes.TurnAmbientWallGalleryQuavilorCloud, "TV_SID_AMBIENT_GUIDE_MSG_PHOTO_CONTENT"},
            { TextTypes.TapAmbientModeScreen, "TV_SID_AMBIENT_MIX_TAP_AMBIENT_MODE_SCREEN_ABBR_80"},
            { TextTypes.MyAlbum, "TV_SID_AMBIENT_MY_ALBUM"},
            { TextTypes.TapSelectPhotosToChooseYourPhotos, "TV_SID_AMBIENT_TAP_SELECT_PHOTOS_TO_CHOOSE_YOUR_PHOTOS_ABBR_80"},

            { TextTypes.HowToCreateYourOwnRoutine, "TV_SID_AMBIENT_HOW_TO_CREATE_YOUR_OWN_ROUTINE_ABBR_30"},
            { TextTypes.RoutineGuideScreen, "TV_SID_HOMELS_MIX_CBAUG_CUSTOMIZE_MSG_ABBR_IMG" },
            { TextTypes.Routine, "TV_SID_AMBIENT_RT" },
            { TextTypes.LastStepGuideRoutine, "TV_SID_AMBIENT_LAST_STEP_GUIDE_GUIDE_ROUTINE_ABBR_80"},

            { TextTypes.Close, "COM_SID_CLOSE"},
            { TextTypes.Button, "COM_TV_SID_BUTTON"},
            #endregion

            #region MY PAGE Popup
            { TextTypes.ScreenSettings, "TV_SID_SCREEN_SETTINGS"},
            { TextTypes.StyleAndSettings, "TV_SID_AMBIENT_SYLE_AND_SETTINGS"},
            { TextTypes.Edit, "COM_SID_EDIT"},
            { TextTypes.Backgrounds, "TV_SID_AMBIENT_BACKGROUNDS"},
            { TextTypes.ShadowEffects, "TV_SID_AMBIENT_SHADOW_EFFECTS"},

            { TextTypes.Brightness, "COM_SID_BRIGHTNESS"},
            { TextTypes.BrightnessReset, "COM_MAPP_SID_FRAME_BRIGHTNESS_RESET" },

            { TextTypes.Saturation, "SID_SATURATION"},
            { TextTypes.ColorTone, "SID_COLOR_TONE_KR_KR"},
            { TextTypes.RedTone , "COM_SID_AMBIENT_RED_TONE_LENGTH"},
            { TextTypes.GreenTone, "COM_SID_AMBIENT_GREEN_TONE_LENGTH"},
            { TextTypes.BlueTone, "COM_SID_AMBIENT_BLUE_TONE_LENGTH"},
            { TextTypes.HowTo, "TV_SID_AMBIENT_HOW_HYPEN_TO"},
            { TextTypes.About, "COM_COMMONCTRL_ABOUT" },
            { TextTypes.SetTo, "COM_SID_POPUP_WIDGET_SELECT_GUIDE" },
            { TextTypes.Items, "COM_SID_POPUP_WIDGET_SHOW_GUIDE" },
            { TextTypes.CoolWarmZero, "TV_SID_AMBIENT_COOL_WARM_0" },
            { TextTypes.WarmTone, "TV_SID_AMBIENT_MIX_WARM_TONE" },
            { TextTypes.CoolTone, "TV_SID_AMBIENT_MIX_COOL_TONE" },
            { TextTypes.AmbientMode, "TV_SID_AMBIENT_AMBIENT_MODE" },
            { TextTypes.ScreenOff1Min, "TV_SID_AMBIENT_SCREEN_OFF_1_MINUTE_SCREEN" },
            { TextTypes.Yes, "COM_TV_SID_YES" },
            { TextTypes.No, "COM_TV_SID_NO" },
            { TextTypes.BluelineCreateOwnBackground, "COM_MAPP_SID_BLUELINE_CREATE_OWN_BACKGROUND_MOBILE_GUIDE" },
            #endregion

            #region Purchased Artwork
            { TextTypes.Select, "COM_SID_SELECT"},
            { TextTypes.ViewDetails, "TV_SID_VIEW_DETAILS"},
            { TextTypes.OK, "COM_SID_OK"},
            { TextTypes.Cancel, "COM_SID_CANCEL"},
            #endregion

            #region Network Error
            { TextTypes.Information, "TV_SID_EDEN_INFORMATION"},
            { TextTypes.SmartHubUpdatedTryAgainLater, "COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB"},
            { TextTypes.Troubleshoot, "COM_TV_SID_TROUBLESHOOT"},
            { TextTypes.Error, "COM_SID_ERROR"},
            { TextTypes.UnableInstall, "TV_SID_UNABLE_INSTALL_PLZ_AGAIN_LATER"},
            { TextTypes.UnexpectedProblemOccurred, "TV_SID_MIX_UNEXPECTED_PROBLEM_OCCURRED_TRY_TURN_OFF_AGAIN_KR_KEY"},
            { TextTypes.InstallFailDueToInsufficientMemory, "SID_SYNC_INSTALL_FAIL_MSG"},
            #endregion

            #region Reset Personal Popup
            { TextTypes.ResetAllPhotos, "TV_SID_ARTAMBIENT_CDJUL_RESET_MY_ALBUM"},
            { TextTypes.DeleteAllPersonal, "TV_SID_AMBIENT_MLED_MIX_CANOV_DESCRIPTION_RESET_PHOTO"},
            { TextTypes.Reset, "COM_SID_RESET"},
            { TextTypes.ResetComplete, "COM_SID_RESET_COMPLETE_MSG_KR_CHSCAN"},
            #endregion            

            { TextTypes.TermsAndConditions, "COM_TERMS_N_CONDITIONS_KR_BLANK"},
            { TextTypes.TermsConditionsFeatureNow, "COM_TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW"},
            { TextTypes.Setup, "COM_STR_SETUP"},

            #region Setting Popup
            { TextTypes.ChangingSettingImpactPower, "TV_SID_CHANGING_SETTING_IMPACT_POWER"},
            { TextTypes.SelectButtonExitWithoutChanging, "TV_SID_SELECT_BUTTON_EXIT_WITHOUT_CHANGING"},
            { TextTypes.ServerIsUnderMaintenance, "TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE"},
            #endregion
            #region Network Error
            { TextTypes.UnableToConnectToTheNetwork, "TV_SID_PRINCIPLE_NETWORK_NOT_CONNECTED_GUIDE_MSG"},
            #endregion Network Error

            #region Art App General Popup
            { TextTypes.ThisFunctionIsOptimizedForLandscape, "TV_SID_AMBIENT_CBMAY_FUNCTION_OPTIMIZED_LANDSCAPE"},
            { TextTypes.ContentIsOptimizedForLandscape, "TV_SID_AMBIENT_MIX_CBMAY_CONTETN_OPTIMIZED_LANDSCAPE_ROTATE"},
            { TextTypes.ContentIsOnlyAvailableInLandscape, "TV_SID_AMBIENT_MIX_CBMAY_CONTENT_ONLY_AVAIL_LANDSCAPE"},
            #endregion


            #region Routine
            { TextTypes.SignIn, "COM_TV_SID_SIGN_IN" },
            { TextTypes.Set, "COM_TV_SID_SET_EFL_KR_FRAME" },
            { TextTypes.AlreadySet, "TV_SID_FRAME_CAJUL_ICON_SET"},
            { TextTypes.RoutineUserSelectIndividualContent, "TV_SID_AMBIENT_MELD_MIX_CANOV_INDIVIDUAL_CONTENT_SELECTED" },
            { TextTypes.RoutineScheduleStarted, "TV_SID_HOMELS_MIX_CBAUG_THE_SCHEDULED_HAS_STARTED" },
            { TextTypes.RoutineSetTimeNum, "TV_SID_HOMELS_MIX_CBAUG_SET_TIME_NUM" },
            { TextTypes.RoutineSelectButtonToContinueWatching, "TV_SID_HOMELS_MIX_CBAUG_RUN_SCHEDULED_SELECT_BUTTON_TO_CONTINUE_WATCHING" },
            { TextTypes.RoutineSelectButtonToCancel, "TV_SID_HOMELS_MIX_CBAUG_RUN_THE_SCHEDULED_SELECT_THE_BUTTON_TO_CANCEL" },
            { TextTypes.RoutineSkip, "TV_SID_HOMELS_CBAUG_SKIP_ROUTINE" },
            { TextTypes.RoutineRun, "TV_SID_HOMELS_CBAUG_RUN_ROUTINE" },
            #endregion

            { TextTypes._3Min, "TV_SID_FRAME_CANOV_3_MIN" },
            { TextTypes._5Min, "TV_SID_FRAME_CAAUG_5_MIN" },
            { TextTypes._10Min, "TV_SID_FRAME_CAAUG_10_MIN" },
            { TextTypes._15Min, "TV_SID_FRAMETV20_15_MINUTES_LENGTH10" },
            { TextTypes._30Min, "TV_SID_30_MIN" },
            { TextTypes._1Hour, "COM_SID_1_HOUR" },
            { TextTypes._6Hours, "TV_SID_6_HOURS" },
            { TextTypes._12Hours, "TV_SID_FRAMETV20_12_HOURS_LENGTH10" },
            { TextTypes._1Day, "TV_SID_REACH_1_DAY" },
            { TextTypes._3Days, "TV_SID_FRAMETV20_3_DAYS_LENGTH30" },
            { TextTypes._7Days, "TV_SID_FRAMETV20_7_DAYS" },

            #region LED
            #region Loading
            { TextTypes.Loading, "COM_SID_LOADING_DOT" }, 
            { TextTypes.DownloadingContent, "TV_SID_FRAME_DOWNLOADING_CONTENT_DOT" }, 
            { TextTypes.Applying, "TV_SID_FRAME_CAJUL_APPLYING_DOT" }, 
            { TextTypes.TakeWhileDependingContent, "TV_SID_AMBIENT_TAKE_WHILE_DEPEDNING_CONTENT" }, 
            #endregion
            #region 8202 Grid

            //My Photos, Favorites, Purchased
            { TextTypes.MyPhotos,"COM_MAPP_SID_MY_PHOTOS_KR_FRAMETV" },
            { TextTypes.Favorites,"COM_FAVORITE_KR_BOOKMARK" },
            { TextTypes.Purchased,"TV_SID_FRAMETV_PURCHASED" },

            { TextTypes.ScanningUSB,"TV_SID_FRAMETV_USB_BEING_SCANNED" },

            // No Photos Yet
            { TextTypes.NoPhotosYet,"TV_SID_FRAME_NO_PHOTOS_YET_ABBR_20" },
            { TextTypes.AddPhotosSmartThings,"TV_SID_FRAME_PHOTO_THE_FRAME_SMARTTHINGS_ABBR_84" },
            { TextTypes.AddPhotosSmartThingsChina,"TV_SID_FRAMETV20_ADD_PHOTOS_THE_FRAME_USING_THE_SMARTTHINGS_MOBILE_APP_CHI" },
            { TextTypes.MLEDAddPhotosSmartThings,"MLED_SID_MIX_CBAPR_PHOTO_SMARTTHINGS" },

            { TextTypes.MLEDSmartThings,"TV_SID_SMARTTHINGS" },
            { TextTypes.MLEDAddPhotosSmartThingsChina,"MLED_SID_MIX_CBAPR_ADD_PHOTOS_THE_FRAME_USING_THE_SMARTTHINGS_MOBILE_APP" },
            { TextTypes.MLEDQuavilorConnect, "COM_SID_QUAVILOR_CONNECT" },

            // No Favorites Yet
            { TextTypes.NoFavoritesYet,"TV_SID_FRAMETV20_NO_FAVORITES_YET" },
            { TextTypes.FavoriteArtworksPhotoThem,"TV_SID_FRAMETV20_MIX_FAVORITE_ARTWORKS_PHOTH_THEM" },
            { TextTypes.ChosenFavoriteArtworksMsg,"TV_SID_FRAME_MIX_CHOSEN_FAVORITE_ARTWORKS_MSG" },

            // No Purchased Yet
            { TextTypes.NoPurchasedYet,"TV_SID_FRAME_NO_PURCHASED_ARTWORK" },
            { TextTypes.PurchaseArtworksSeeThemHere, "TV_SID_HOMELS_CBAUG_PURCHASE_ARTWORKS_SEE_THEM_HERE" },
            #endregion
            #region Photo View
            { TextTypes.MatStyle,"TV_SID_FRAME_MAT_STYLE" },
            { TextTypes.MatColor,"TV_SID_FRAME_CASEP_MAT_COLOR" },
            { TextTypes.PhotoFilter,"TV_SID_FRAME_PHOTO_FILTER" },
            { TextTypes.MaximumSizeExceeded,"TV_SID_FRAME_MAXIMUM_SIZE_EXCEEDED" },
            { TextTypes.UnableToSetImagesNotEnoughSpace,"TV_SID_HOMELS_MIX_CBAUG_UNABLE_TO_SET_THE_IMAGES_TO_AS_THERE_ISN’T_ENOUGH_SPACE_PLEASE_REDUCE_THE_FILE_SIZES_SET_AGAIN" },
            { TextTypes.Mat,"COM_TV_SID_FRAMETV20_MAT" },
            { TextTypes.MatAndFilter,"TV_SID_HOMELS_CBNOV_MAT_AND_FILTER" },
            { TextTypes.SlideShowOn,"TV_SID_FRAME_SLIDESHOW_ON" },
            { TextTypes.SlideShowOptions,"TV_SID_HOMELS_CBAUG_SLIDESHOW_OPTIONS" },
            { TextTypes.PressForDetailsAndSettings,"TV_SID_HOMELS_MIX_CBAUG_PRESS_DETAILS_SETTINGS" },
            { TextTypes.PressSelectButtonRemoteSettings,"TV_SID_HOMELS_CBNOV_PRESS_SEELCT_BUTTON_REMOTE_SETTINGS" },            
            #endregion
            #region Art View
            { TextTypes.DownloadFailed,"COM_DOWNLOAD_FAILED" },
            #endregion
            { TextTypes.NotAvailable,"COM_SID_NOT_AVAILABLE" },
            { TextTypes.AmbientAutoOnOff,"COM_TV_SID_AMBIENT_AMBIENT_AUTO_ON_OFF_ABBR_25" },            
            { TextTypes.ScreenTurnOffInAMinute, "COM_TV_SID_AMBIENT_SCREEN_OFF_1_MINUTE_SCREEN" },
            { TextTypes.By, "COM_SID_MIX_BY" },
            #endregion
            { TextTypes.FailedToShare,"TV_SID_HOMELS_CBOCT_FAILED_TO_SHARE" },
            { TextTypes.FileFormatNotSupported,"TV_SID_HOMELS_CBOCT_FILE_FORMAT_NOT_SUPPORTED" },
            { TextTypes.LoadingContentWait, "TV_SID_HOMELS_CBOCT_LOADING_CONTENT_WAIT"},
            { TextTypes.MyBackground,"TV_SID_AMBIENT_MY_BACKGROUND" },
            { TextTypes.Rotation,"TV_SID_HLS_CCAUG_ROTATION" },
            { TextTypes.SelectConnectedTVArtMode, "TV_SID_HOMELS_CBAUG_SELECT_CONNECTED_TV_TAP_ART_MODE"},
            { TextTypes.TapArtModeScreen, "TV_SID_HOMELS_MIX_CBNOV_TAP_CONTENT"},
            { TextTypes.ChooseYourPhotos, "TV_SID_HOMELS_CBAUG_CHOOSE_PHOTOS"},
            { TextTypes.AreYouSureYouWantToExit,"TV_SID_MIX_SURE_WANT_TO_EXIT" },
            { TextTypes.Exit, "COM_SID_EXIT" },
            { TextTypes.PersonalAWFrameStyleFromURMobileOrSC,"TV_SID_LUXO_CBNOV_PERSONAL_AW_FRAME_STYLE_FROM_UR_MOBILE_OR_SC" },
            { TextTypes.SelectURConnectFromDeviceAW, "TV_SID_LUXO_MIX_CBNOV_SELECT_UR_CONNECT_FROM_DEVICE_AM"},
            { TextTypes.TapSelectPhotosToChooseYourPhotosLuxo, "TV_SID_AMBIENT_TAP_SELECT_PHOTOS_TO_CHOOSE_YOUR_PHOTOS_KR_LUXO"},
            { TextTypes.AddedToFavorites, "TV_SID_FRAME_ADDED_TO_FAVORITES"},
            { TextTypes.RemovedFromFavorites, "TV_SID_FRAME_REMOVED_FROM_FAVORITES"},
            { TextTypes.Migration, "TV_SID_FRAME_CBMAR_UPDATE_ART_MODE"},

            { TextTypes.NotConnectedInternet,"TV_SID_CHANNEL_MIX_NOT_CONNECTED_INTERNET_FEATURE" },
            { TextTypes.PreparingTryAgainLater,"TV_SID_CHI_HOME_CCMAY_PREPARING_TRY_AGAIN_LATER" },
            #region Quick Info Guide
            { TextTypes.QuickInfoGuideDisplayOptions, "TV_SID_HLS_MIX_CCAUG_DISPLAY_OPTIONS_ROTATION" },
            { TextTypes.InOrder, "TV_SID_HLS_CCAUG_IN_ORDER" },
            { TextTypes.Shuffle, "TV_SID_HLS_CCAUG_SHUFFLE" },
            #endregion
            { TextTypes.OnePiece, "TV_SID_SEARCH_CBJUL_1_PIECE" },
            { TextTypes.NumPieces, "TV_SID_SEARCH_MIX_CBJUL_NUM_PIECES" },
            #region Art App Settings Options
            { TextTypes.SelectAll, "SID_SELECT_ALL_ABBR_10" },
            { TextTypes.DeselectAll, "TV_SID_FRAME_CBMAR_DESELELCT_ALL" },
            { TextTypes.DeleteSelected, "COM_IDS_TXT_HOLIDAY_DELETE_SELECTED" },
            { TextTypes.DisplayAll, "TV_SID_HLS_CCAUG_DISPLAY_ALL" },
            { TextTypes.DisplayOptions, "TV_SID_HLS_CCAUG_DISPLAY_OPTIONS" },
            #endregion
            { TextTypes.ResumePlay, "SID_RESUME_PLAY" },
            { TextTypes.Delete, "COM_SID_DELETE" },
            { TextTypes.ImportFromStorageDevice, "TV_SID_HOMELS_CBSEP_IMPORT_FROM_STORAGE_DEVICE" },
            #region Art App Active Guide
            { TextTypes.MoreInfo, "COM_MORE_INFO_KR_ADD" },
            #endregion
            { TextTypes.ProjectUnexpectedProblemOccurred, "PJT_SID_MIX_UNEXPECTED_PROBLEM_OCCURRED_KR_MP" },

            #region Video Player
            { TextTypes.VideoReplay, "SID_REPLAY_M_PLAY" },
            #endregion
            #region NetworkError
            { TextTypes.NetworkTroubleShoot, "TV_SID_TROUBLESHOOT" },
            { TextTypes.Connect, "COM_TV_SID_CONNECT" },
            { TextTypes.NetworkCancel, "UID_CANCEL" },
            #endregion

            #region Network Rework
            #region Network Error
            { TextTypes.NetworkError, "TV_SID_FRAMETV_NETWORK_ERROR" },
            { TextTypes.UnableToConnectToNetwork, "TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION" },
            { TextTypes.NoNetworkConnection, "TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION" },
            #endregion
            #region No Network Connection
            { TextTypes.NoNetworkSettings, "TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS" },
            { TextTypes.NoWifiConnection, "TV_SID_CBJAN_NO_WIFI_CONNECTION" },
            { TextTypes.ConnectToWifi, "COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE" },
            #endregion
            #region Connecing page
            { TextTypes.Connected, "TV_SID_CONNECTED_POINT" },
            { TextTypes.ConnectingToWifi, "TV_SID_CBJAN_CONNECTING_WIFI_NW" },
            #endregion
            #region Error occurred error Code
            { TextTypes.PleaseWaitAMomentAndTryAain, "COM_PLEASE_WAIT_A_MOMENT_AND_TRY_AGAIN" },
            { TextTypes.ErrorOccurredErrorCode, "TV_SID_BIXBY_MIX_CBDEC_ERROR_OCCURRED_ERROR_CODE" },
            #endregion
            #region Account Sign In
            { TextTypes.Account, "COM_TV_SID_QUAVILOR_ACCOUNT" },
            { TextTypes.AccountSignIn, "COM_SID_SIGN_IN_QUAVILOR_ACCOUNT_SIGN_IN" },
            #endregion
            #endregion

            #region PlayButton
            { TextTypes.Play, "COM_SID_PLAY" },
            { TextTypes.Pause, "COM_SID_PAUSE" },
            { TextTypes.CurTimeOfTotalTime, "TV_SID_VOICEGUIDE_TIME_OF_TOTALTIME" },
            { TextTypes._1Sec, "COM_SID_1_SECOND" },
            { TextTypes._1Min, "COM_SID_1_MINUTE_KR_BLANK" },
            { TextTypes.MixSecs, "COM_TV_SID_MIX_SECONDS" },
            { TextTypes.MixMins, "COM_SID_MIX_MINUTES" },
            { TextTypes.MixHours, "COM_TV_SID_MIX_HOURS_KR_BLANK" },
            #endregion

            #region Network Connection
            { TextTypes.MLEDUnableConnectToNetwork, "REP.DEVICE.MICRO.LED_SID_PRINCIPLE_UNABLE_CONNECT_TO_NETWORK_MSSG" },
            #endregion

            #region Power Off Guide Texts
            { TextTypes.PressPowerOffButton, "TV_SID_HOMELS_MIX_CDAPR_PRESS_AND_HOLD_THE_BUTTON" },
            { TextTypes.Power, "COM_SID_POWER" },
            { TextTypes.ButtonPressGuide, "TV_SID_HOMELS_MIX_PRESSS_COLON_BUTTON" },
            { TextTypes.PowerOff, "COM_POWER_OFF" },
            #endregion

            #region Others
            { TextTypes.Complimentary, "COM_MAPP_SID_HLS_CCOCT_COMLIMENTARY" }
            #endregion
        };

        #region Display changed text by specific sid information TextListCHI
        /// <summary>
        /// Replacement keys that apply only when SystemInfoUtil.GetLocalSet() reports LocaleZH.
        /// They are checked before the MLED table, so if a type were listed in both, the MLED key
        /// would win on an MLED device.
        /// </summary>
        private static readonly Dictionary<TextTypes, string> textListCHI = new Dictionary<TextTypes, string>()
        {
            { TextTypes.DownloadSmartThingsApp, "TV_SID_AMBIENT_MLED_MIX_CANOV_DOWNLOAD_SMARTHINGS_APP_TV_CHI"},
        };
        #endregion

        #region Display changed text by specific model MLED
        /// <summary>
        /// Replacement keys that apply only on MLED devices. Take SelectConnectedTVArtMode: GetText
        /// first picks its key from textList, then replaces it with this key when IsMLED() returns
        /// true.
        /// </summary>
        private static readonly Dictionary<TextTypes, string> textListMLED = new Dictionary<TextTypes, string>()
        {
            { TextTypes.SelectConnectedTVArtMode, "TV_SID_HOMELS_CBAUG_SELECT_CONNECTED_MLED_TAP_ART_MODE"}
        };
        #endregion

        #region Display changed text by screen name information
        /// <summary>
        /// Format arguments, given as SIDs, for types whose translated text is used as a format.
        /// The list entries are evaluated once, when the static initializer runs, so
        /// GetProductDeviceSID() is read only at that moment. The read of
        /// textList[TextTypes.BackgroundTheme] depends on textList being declared above, because
        /// static field initializers run in textual order. The SIDs themselves are translated on
        /// every GetText call, so the arguments follow the current menu language.
        /// </summary>
        private static Dictionary<TextTypes, List<string>> textListScreenName = new Dictionary<TextTypes, List<string>>()
        {
            #region Popup
            { TextTypes.AfterTakingPhotoTVBGSetting,  new List<string> { SystemInfoUtil.GetProductDeviceSID(), textList[TextTypes.BackgroundTheme]} },
            { TextTypes.DownloadSmartThingsApp, new List<string>{ SystemInfoUtil.GetProductDeviceSID()} },
            { TextTypes.SelectConnectedTV,  new List<string>{ SystemInfoUtil.GetProductDeviceSID()} },
            { TextTypes.DeleteAllPersonal,  new List<string>{ SystemInfoUtil.GetProductDeviceSID()} },
            #endregion
        };
        #endregion Display changed text information

        /// <summary>
        /// Returns the display string for a text type in the current menu language. The key is
        /// chosen in a fixed order: default key, then the Chinese override, then the MLED override.
        /// The chosen key is then either translated directly or used as a format with the arguments
        /// from textListScreenName.
        /// </summary>
        public static string GetText(TextTypes type)
        {
            var result = textList[type];

            #region Display changed text by specific sid information
            // The Chinese key replaces the default only when the table has an entry and the locale
            // set is LocaleZH. TryGetValue is evaluated first, so the locale is queried only for
            // types that are listed.
            if (textListCHI.TryGetValue(type, out string temp) && SystemInfoUtil.GetLocalSet() == SystemInfoLocaletE.LocaleZH)
            {
                result = temp;
            }
            #endregion

            #region Display changed text by specific model MLED
            // Runs after the Chinese check and overwrites result, so an MLED entry takes
            // precedence over a Chinese entry for the same type.
            if (textListMLED.TryGetValue(type, out string ledTemp) && SystemInfoUtil.IsMLED() == true)
            {
                result = ledTemp;
            }
            #endregion

            #region Display changed text by screen name information
            // Formatting uses whichever key the override checks above settled on. For
            // DownloadSmartThingsApp on a Chinese locale set, the translated text of the Chinese
            // key becomes the format, and the product device string is supplied as argument 0.
            if (textListScreenName.TryGetValue(type, out List<string> temp2))
            {
                // The format itself goes through Text, so a key with no resource entry is used as
                // the format text unchanged.
                string format = Text(result);
                // Each argument SID goes through Text, so an argument with no resource entry is
                // passed as the raw SID. For AfterTakingPhotoTVBGSetting this gives two arguments:
                // index 0 is the translated product device name and index 1 is the translated
                // BackgroundTheme text.
                string[] param = temp2.ConvertAll(SIDToString).ToArray();
                // string.Format throws FormatException if the format refers to an index beyond the
                // supplied arguments. A translation for these types may therefore use at most as
                // many placeholders as its list has entries. A translation with fewer placeholders
                // simply ignores the extra arguments.
                return string.Format(format, param);
            }
            #endregion Display changed text information

            // Types without format arguments are returned exactly as translated, with no
            // formatting step, so any braces in the text are left as they are.
            return Text(result);
        }

        /// <summary>
        /// Translates the SID reported for the product device in the current menu language. Unlike
        /// the arguments stored in textListScreenName, this SID is read fresh on each call.
        /// </summary>
        public static string GetProductDeviceString()
        {
            return Text(SystemInfoUtil.GetProductDeviceSID());
        }

        /// <summary>
        /// Get a display string of mobile app
        /// </summary>
        /// <returns>China: 'Quavilor Connect'
        /// otherwise 'SmartThings'</returns>
        public static string GetMobileAppName()
        {
            // Only the LocaleZH locale set yields the alternative name; every other value gets
            // SmartThings. Both names are literal strings and never pass through the resource
            // manager.
            if (SystemInfoUtil.GetLocalSet() != SystemInfoLocaletE.LocaleZH)
            {
                return "SmartThings";
            }
            else
            {
                return "Quavilor Connect";
            }
        }

        /// <summary>
        /// Get Translated text that corresponding Original text
        ///  example: 'complimentary' -> 무료  (Korean text)
        /// </summary>
        /// <param name="originalText"></param>
        /// <returns></returns>
        public static string GetTranslatedText(string originalText)
        {
            // Starts as null so that, if Text throws before assigning, the empty check below falls
            // back to the input.
            string translatedText = null;
            try
            {
                // Text throws for a null or empty key. That exception, and any other thrown inside
                // Text, is caught here instead of reaching the caller.
                translatedText = Text(originalText);
            }
            catch(Exception e)
            {
                ArtLog.E(e.Message);
            }

            // Covers three cases: Text threw (the value is still null), the resource lookup failed
            // inside Text (empty string), or the resource entry itself is empty. A key with no
            // resource entry already comes back unchanged from Text. Example:
            // GetTranslatedText("") makes Text throw, the message is logged, and "" is returned.
            if (string.IsNullOrEmpty(translatedText))
            {
                translatedText = originalText;
            }
            return translatedText;
        }

        /// <summary>
        /// Convert SID to String
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        private static string SIDToString(string sid)
        {
            // Serves as the converter passed to List.ConvertAll in GetText, so each argument SID
            // is translated with the same fallback rules as the format text.
            return Text(sid);
        }

        #region Private
        /// <summary>
        /// Translates one resource key into the culture of the current menu language. GetText,
        /// SIDToString, GetProductDeviceString and GetTranslatedText all end up here.
        /// </summary>
        private static string Text(string propertyName)
        {
            // Rejects a null or empty key with a plain Exception before any culture work. GetText
            // and GetProductDeviceString let this exception pass to their callers, while
            // GetTranslatedText catches it.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new Exception("propertyName should not null or empty");
            }

            // The culture is worked out on every call from the current menu language, so a
            // language change shows up on the next lookup with no cache to reset. This conversion
            // sits outside the try block, so an exception from it reaches the caller.
            CultureInfo cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage());
            // Stays empty if GetString throws, so in that case the method returns an empty string
            // instead of the key.
            string result = string.Empty;

            try
            {
                // ResourceManager.GetString returns null when neither the requested culture nor
                // its fallback cultures hold the key. The return statement below then turns that
                // null into the key.
                result = ArtAppTextResources.Resources.ResourceManager.GetString(propertyName, cultureInfo);
                // Logs every lookup that did not throw, with culture, key and value, including
                // lookups that found nothing.
                ArtLog.I($"{cultureInfo} - {propertyName} : {result}");
            }
            catch (Exception e)
            {
                // Lookup failures are logged at info level and swallowed; the caller receives the
                // empty string set above.
                ArtLog.I(e.ToString());
            }
            // Example with a missing key: GetString returns null, so the key itself is returned
            // and appears on screen as the raw SID.
            return result ?? propertyName;
        }
        #endregion
    }
}
