/*
 * Maps picture-mode identifiers to the localized strings and icon resources that a settings tile
 * shows. Text turns a TextType into display text by looking up one resource key through
 * ResourceSettingHelper. Data turns a UIType, the current HdrType and two flags into a
 * ResourcePreview, which it serializes to JSON with Newtonsoft.Json. Data sets the subtitle itself
 * and hands the icon choice to a private Set...Icon helper for each mode family; each helper
 * writes focused_icon and unfocused_icon on the same ResourcePreview through a ref parameter. The
 * class keeps no state, so every call rebuilds its strings and paths from scratch.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The class declares no fields and no instance members, so all work goes through the static
    /// Text and Data methods and the private icon helpers they call.
    /// </summary>
    public sealed class ResourcePictureMode
    {
        /// <summary>
        /// These are the keys for Text. The first block takes implicit values 0 to 22 in order,
        /// from PictureSetup 0 to Off 22. Each later member is an alias that reuses one of those
        /// values, so a switch case written for the base name also catches every alias. For
        /// example, BUTTON_CANCEL equals Cancel (19), so Text(TextType.BUTTON_CANCEL) returns the
        /// COM_SID_CANCEL text.
        /// </summary>
        public enum TextType
        {
            PictureSetup,
            PictureMode,
            FunctionNotAvailable,
            ChangeMode,
            Game,
            SeeColors,
            Settings,
            QuickSettings,
            Picture,
            General,
            ExternalDeviceManager,
            Ok,
            Skip,
            AdaptivePicture,
            AiMode,
            Information,
            EnergyRegulation,
            Dynamic,
            NeedTimeSet,

            // The names the hotel and setting components (013, 011) give these.
            Cancel,
            Yes,
            No,
            Off,
            /// <summary>
            /// An alias needs no case of its own in Text. A new base member does need a matching
            /// case; without one, calls with it are logged and return an empty string.
            /// </summary>
            OK = Ok,
            BUTTON_OK = Ok,
            BUTTON_CANCEL = Cancel,
            BtnYes = Yes,
            BtnNo = No,
            STR_Off = Off,
            STR_Picture = Picture,
            MENU_PICTURE_SUBMENU1_NAME = Picture,
            MENU_PICTURE_SUBMENU2_NAME = PictureMode,
            STR_Picture_HDR_Mode = PictureMode,
            STR_Advanced_Settings = PictureSetup,
            INFO_NOT_AVAILABLE = FunctionNotAvailable,
            INFO_MENU_INACTIVE = FunctionNotAvailable,
            INFO_CHECK_CLOCK = NeedTimeSet,
            POP_WARNING = Information,
            PopupTitle = Information,
            VideoAreaEnergySavingMode = Information,
            POP_MSG_AUTOMATICALLY_CHANGE = EnergyRegulation,
            PopupComment = EnergyRegulation,
            EnergySavingModeMayBeReduced = EnergyRegulation,
            GAME_PICTURE_OFF = ChangeMode,
        }

        /// <summary>
        /// These are the picture modes Data can render. Base members run from Dynamic (0) to
        /// TVAccess (31), and the UI* members take 32 to 42. The later members are aliases of base
        /// modes, so Data handles them through the base case. For example, Night_UHD equals
        /// CalNight (5) and gets the CalNight subtitle and icon. The UI* members have no case in
        /// Data, so Data logs them and returns an empty string.
        /// </summary>
        public enum UIType
        {
            Dynamic,
            DynamicPC,
            Movie,
            Standard,
            StandardPC,
            CalNight,
            CalNightHdr,
            CalDay,
            CalDayHdr,
            RetailBright,
            RetailDark,
            Game,
            GameHdr,
            GameHdr10p,
            GameFreeSync,
            SeeColors,
            AdaptivePicture,
            AdaptivePictureHdr,
            ComfortPicture,
            ComfortPictureHdr,
            FilmMaker,
            EyeSaverLowAv,
            EyeSaverHighAv,
            EyeSaverLowPc,
            EyeSaverHighPc,
            Eco,
            Srgb,
            Bt709,
            Dcip3,
            Custom1,
            Custom2,
            TVAccess,

            // The names the hotel picture-mode component (013) gives these; the UI* ones name the picture settings whose disabled message PictureModeCommon gives (no tile).
            UIAutoMotionPlus,
            UIAutoMotionPlusCustom,
            UIAutoMotionPlusCustomBlur,
            UIAutoMotionPlusCustomJudder,
            UIBlackToneHDR,
            UIColorSpace,
            UIDynamicContrast,
            UIGamma,
            UIOrbitLogoBrightness,
            UIOrbitPixelStep,
            UIPixelShift,
            /// <summary>
            /// Every alias below names a base member rather than a number. Inserting a base member
            /// higher up therefore moves each alias along with its target, while the implicitly
            /// numbered UI* members shift by one.
            /// </summary>
            Dynamic_UHD = Dynamic,
            Entertainment_UHD = DynamicPC,
            Standard_UHD_KR_Picture = Standard,
            Standard_UHD_KR_PC = StandardPC,
            Movie_UHD = Movie,
            Night_UHD = CalNight,
            NightHDR_UHD = CalNightHdr,
            Day_UHD = CalDay,
            DayHDR_UHD = CalDayHdr,
            RetailBright_UHD = RetailBright,
            RetailDark_UHD = RetailDark,
            Dimstandard_UHD = Game,
            Dimmovie_UHD = GameHdr,
            DimGame_UHD = GameHdr10p,
            DimFreeSync_UHD = GameFreeSync,
            Seecolours_UHD = SeeColors,
            Privacy_Smart = AdaptivePicture,
            Privacy_SmartHDR = AdaptivePictureHdr,
            Privacy_Comfort = ComfortPicture,
            Privacy_ComfortHDR = ComfortPictureHdr,
            Filmmaker_UHD = FilmMaker,
            Eco_UHD = Eco,
            Srgb_UHD = Srgb,
            Bt709_UHD = Bt709,
            Dcip3_UHD = Dcip3,
            Custom1_UHD = Custom1,
            Custom2_UHD = Custom2,
        }
        /// <summary>
        /// These are the signal kinds the icon helpers switch on: None 0, HDR 1, HDR10Plus 2,
        /// HDR10PlusGame 3 and HDRFreeSync 4.
        /// </summary>
        public enum HdrType
        {
            None,
            HDR,
            HDR10Plus,
            HDR10PlusGame,
            HDRFreeSync,

            // The HDR kinds the hotel picture-mode component (013) tells apart; each shows one of these icons.
            HDR10 = HDR,
            HLG = HDR,
            DolbyVision = HDR,
            HDRPlus = HDR10Plus,
        }

        /// <summary>
        /// Resolves a TextType to display text by passing one fixed resource key to
        /// ResourceSettingHelper.Text. Aliased members land on their base case because they share
        /// its value. Any value without a case, including an integer cast to TextType that matches
        /// no member, is logged and yields an empty string.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.PictureSetup:
                    return ResourceSettingHelper.Text("TV_SID_PICTURE_SETUP");
                case TextType.PictureMode:
                    return ResourceSettingHelper.Text("SID_PICTURE_MODE");
                // This case is also reached for INFO_NOT_AVAILABLE and INFO_MENU_INACTIVE, since
                // both alias FunctionNotAvailable (2).
                case TextType.FunctionNotAvailable:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.ChangeMode:
                    return ResourceSettingHelper.Text("TV_SID_MIX_CHANGE_MODE_TURN_OFF_MODE_GOING_PATH");
                case TextType.Game:
                    return ResourceSettingHelper.Text("COM_SID_GAME_MODE_KR_MONITOR_ABBR_10");
                // SeeColors is returned as a fixed literal rather than looked up, so the text does
                // not go through ResourceSettingHelper.
                case TextType.SeeColors:
                    return "SeeColors";
                case TextType.Settings:
                    return ResourceSettingHelper.Text("COM_SID_SETTINGS");
                case TextType.QuickSettings:
                    return ResourceSettingHelper.Text("TV_SID_EDEN_QUICK_SETTINGS");
                case TextType.Picture:
                    return ResourceSettingHelper.Text("COM_IDS_TXT_PICTURE");
                case TextType.General:
                    return ResourceSettingHelper.Text("TV_SID_GENERAL");
                case TextType.ExternalDeviceManager:
                    return ResourceSettingHelper.Text("TV_SID_SYSTEM_42683_EXTERNAL_DEVICE_MANAGER");
                // This case also answers OK and BUTTON_OK, which share Ok's value of 11.
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                case TextType.Skip:
                    return ResourceSettingHelper.Text("COM_SID_SKIP");
                // This case also serves POP_WARNING, PopupTitle and VideoAreaEnergySavingMode,
                // which all alias value 15.
                case TextType.Information:
                    return ResourceSettingHelper.Text("COM_SID_INFORMATION_FEMALEID");
                // This case also serves POP_MSG_AUTOMATICALLY_CHANGE, PopupComment and
                // EnergySavingModeMayBeReduced, which all alias value 16.
                case TextType.EnergyRegulation:
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_MIX_CAJUL_CHANGE_THIS_MAY_INCREASE_PWR_OK");
                case TextType.Dynamic:
                    return ResourceSettingHelper.Text("COM_SID_DYNAMIC");
                case TextType.AiMode:
                    return ResourceSettingHelper.Text("TV_SID_SETTINGS_INTELLIGNET_MODE");
                // Builds a menu path from three localized segments joined by " > " and places it
                // in the {0} slot of the clock message. If the template has no {0}, the path is
                // simply left out. A placeholder index above 0 makes string.Format throw a
                // FormatException, because only one argument is supplied.
                case TextType.NeedTimeSet:
                    return string.Format(ResourceSettingHelper.Text("TV_SID_SETTINGS_MIX_CBSEP_USE_FEATURE_SET_CLOCK_PATH"), $"{ResourceSettingHelper.Text("TV_SID_SETTINGS_CBJUL_GENERAL_AND_PRIVACY")} > {ResourceSettingHelper.Text("COM_TV_SID_SYSTEM_42683_SYSTEM_MANAGER")} > {ResourceSettingHelper.Text("COM_SID_TIME_ABBR_7")}");
                case TextType.Cancel:
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                case TextType.Yes:
                    return ResourceSettingHelper.Text("COM_SID_YES");
                case TextType.No:
                    return ResourceSettingHelper.Text("COM_SID_NO");
                case TextType.Off:
                    return ResourceSettingHelper.Text("SID_OFF_KR_VOICE");
                // This branch is reached for any value with no case above. It logs the enum name
                // for diagnosis and returns an empty string instead of text.
                default:
                    FSLogger.DebugC($"Wrong type !!! : {FSLogger.GetEnumName(type)}");
                    return "";
            }
        }

        /// <summary>
        /// Builds the JSON preview for a picture-mode tile. It fills a new ResourcePreview with the
        /// shared title, the dim flag, a mode subtitle and icon paths, optionally marks the
        /// subtitle as calibrated, and serializes the result. A mode with no case gets an empty
        /// string instead of JSON, so callers must check for that before parsing. For example,
        /// Data(UIType.Movie, HdrType.HDR10Plus, false, true) gives dim false, the movie HDR10+
        /// icon for both states, and the movie subtitle wrapped in the calibrated template.
        /// </summary>
        public static string Data(UIType type, HdrType hdrType, bool flagDim, bool flagCallibrate)
        {
            // A new object is built on each call, so no field set for one tile carries over into
            // the next.
            ResourcePreview uiData = new ResourcePreview();
            // Every mode shares this title; only the subtitle and icons tell the modes apart.
            uiData.title = ResourceSettingHelper.Text("SID_PICTURE_MODE");
            // The caller's value stands unless a case below forces true. The game, SeeColors and
            // eye-saver cases do, so for them flagDim false still produces dim true in the JSON.
            uiData.extension.dim = flagDim;
            // Logs all four inputs, with the flags shown as T or F, before any branching. The log
            // therefore records the request even when the type is rejected below.
            FSLogger.DebugC($"type: {FSLogger.GetEnumName(type)}, hdrType: {FSLogger.GetEnumName(hdrType)}, flagDim: {(flagDim ? "T" : "F")}, flagCallibrate: {(flagCallibrate ? "T" : "F")}");
            switch (type)
            {                
                // Dynamic and DynamicPC share one icon helper and differ only in subtitle;
                // Standard and StandardPC below pair up in the same way.
                case UIType.Dynamic:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_DYNAMIC");
                        SetDynamicIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.DynamicPC:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("SID_ENTERTAIN");
                        SetDynamicIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.Movie:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_MOVIE");
                        SetMovieIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.Standard:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID");
                        SetStandardIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.StandardPC:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_CASEP_PICTURE_GRAPHIC");
                        SetStandardIcon(ref uiData, hdrType);
                        break;
                    }
                // The plain Cal modes use helpers that choose an SDR, HDR or HDR10+ icon from
                // hdrType. The *Hdr modes below use helpers whose fallback is already the HDR
                // icon.
                case UIType.CalNight:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_NIGHT");
                        SetCalNightIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.CalDay:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_DAY");
                        SetCalDayIcon(ref uiData, hdrType);
                        break;
                    }               
                // This case uses the same subtitle as CalNight, so the two tiles differ only in
                // the icon their helpers choose.
                case UIType.CalNightHdr:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_NIGHT");
                        SetCalNightHdrIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.CalDayHdr:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_DAY");
                        SetCalDayHdrIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.RetailBright:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT");
                        SetRetailBrightIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.RetailDark:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_DARK");
                        SetRetailDarkIcon(ref uiData, hdrType);
                        break;
                    }
                // All four game cases force dim to true and share the COM_SID_GAME subtitle. They
                // differ only in which helper turns hdrType into an icon.
                case UIType.Game:
                    {
                        uiData.extension.dim = true;
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                        SetGameIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.GameHdr:
                    {
                        uiData.extension.dim = true;
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                        SetGameHdrIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.GameHdr10p:
                    {
                        uiData.extension.dim = true;
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                        SetGameHdr10pIcon(ref uiData, hdrType);
                        break;
                    }
                // GameFreeSync ignores hdrType and sets one fixed FreeSync icon for both the
                // focused and unfocused state.
                case UIType.GameFreeSync:
                    {
                        uiData.extension.dim = true;
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                        uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/60_gamemode_Freesync.json");
                        uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/60_gamemode_Freesync.json");
                        break;
                    }
                // The subtitle is the same fixed literal that Text returns for SeeColors, and the
                // icon does not depend on hdrType.
                case UIType.SeeColors:
                    {
                        uiData.extension.dim = true;
                        uiData.subtitle = "SeeColors";
                        uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/19_picturemode_See Color.json");
                        uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/19_picturemode_See Color.json");
                        break;
                    }
                // The Adaptive and Comfort modes each have a base helper that follows hdrType and
                // an Hdr helper whose fallback is the HDR icon.
                case UIType.AdaptivePicture:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_OPTIMIZED");
                        SetAdativeIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.AdaptivePictureHdr:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_OPTIMIZED");
                        SetAdativeHdrIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.ComfortPicture:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_COMFORT");
                        SetComfortIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.ComfortPictureHdr:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_PRIVACY_CBJUL_COMFORT");
                        SetComfortHdrIcon(ref uiData, hdrType);
                        break;
                    }
                // FilmMaker is the only case that turns animation off and sets the animation count
                // and end index. It is also the only case whose focused and unfocused icons are
                // different files, a webp for focus and an svg otherwise. It does not consult
                // hdrType.
                case UIType.FilmMaker:
                    {
                        uiData.extension.animation_support = false;
                        uiData.extension.focused_icon_animation_count = 1;
                        uiData.extension.focused_icon_animation_end_index = 0;
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_PICTURE_FLIMMAKER_MODE");
                        uiData.focused_icon = ResourceSettingHelper.GetResourcePath("quickset_icon_filmmaker_focus.webp");
                        uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("quickset_icon_filmmaker_normal.svg");
                        break;
                    }
                // The stacked case labels make the AV and PC variants of each eye-saver level
                // produce the same tile. The text comes from ResourceHotel, and ResourceUtility
                // resolves the icon against ResourceHotelHelper.PACKAGE_ID instead of going
                // through ResourceSettingHelper.
                case UIType.EyeSaverLowAv:
                case UIType.EyeSaverLowPc:
                    {
                        uiData.extension.dim = true;
                        // ResourceHotel.Text takes ResourceHotel's own TextType, not this class's
                        // TextType.
                        uiData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CAJUL_EYE_SAVER_L);
                        uiData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_low.json");
                        uiData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_low.json");
                        break;
                    }
                // Handled like the low level, with the high-level text and icon; dim is forced to
                // true here as well.
                case UIType.EyeSaverHighAv:
                case UIType.EyeSaverHighPc:
                    {
                        uiData.extension.dim = true;
                        uiData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_SID_SMNT_CAJUL_EYE_SAVER_H);
                        uiData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_high.json");
                        uiData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "99_eyesavermode_high.json");
                        break;
                    }
                // Eco follows hdrType like the other base modes. The Srgb through Custom2 cases
                // below use one icon each, whatever the hdrType, resolved against
                // ResourceHotelHelper.PACKAGE_ID.
                case UIType.Eco:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_PIC_CCDEC_ECO");
                        SetEcoIcon(ref uiData, hdrType);
                        break;
                    }
                case UIType.Srgb:
                    {
                        uiData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_MTR_SID_NON_SRGB);
                        uiData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "183_picturemode_sRGB.json");
                        uiData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "183_picturemode_sRGB.json");
                        break;
                    }
                case UIType.Bt709:
                    {
                        uiData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_TV_SID_BT_SZN);
                        uiData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "184_picturemode_rec709.json");
                        uiData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "184_picturemode_rec709.json");
                        break;
                    }
                case UIType.Dcip3:
                    {
                        uiData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.COM_TV_SID_DCI_PTHREE);
                        uiData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "185_picturemode_DCI_P3.json");
                        uiData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "185_picturemode_DCI_P3.json");
                        break;
                    }
                case UIType.Custom1:
                    {
                        uiData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_GBAR_CCJUL_CUSTOM_1);
                        uiData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "186_picturemode_custom_1.json");
                        uiData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "186_picturemode_custom_1.json");
                        break;
                    }
                case UIType.Custom2:
                    {
                        uiData.subtitle = ResourceHotel.Text(ResourceHotel.TextType.TV_SID_GBAR_CCJUL_CUSTOM_2);
                        uiData.focused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "187_picturemode_custom_2.json");
                        uiData.unfocused_icon = ResourceUtility.GetResourcePath(ResourceHotelHelper.PACKAGE_ID, "187_picturemode_custom_2.json");
                        break;
                    }
                // TVAccess also ignores hdrType, taking its text and icon through
                // ResourceSettingHelper.
                case UIType.TVAccess:
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("PJT_SID_LUXO_CBJUL_TV_ACCESS");
                        uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/188_picturemode_TV_Access_on.json");
                        uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/188_picturemode_TV_Access_on.json");
                        break;
                    }
                // Any value without a case, including the UI* members and integers that match no
                // member, is logged here. It returns an empty string before the calibrated step
                // and before serialization.
                default:
                    {
                        FSLogger.DebugC($"Wrong type !!! : {FSLogger.GetEnumName(type)}");
                        return "";
                    }
            }
            // This step runs after the switch so that every handled mode can be marked calibrated.
            // The mode subtitle fills the template's {0}; for example, the Movie subtitle is
            // placed inside the calibrated template, while the title, icons and dim flag stay as
            // set.
            if (flagCallibrate)
            {
                uiData.subtitle = string.Format(ResourceSettingHelper.Text("TV_SID_SETTINGS_MIX_CBAUG_PICMODE_CALIBRATED"), $"{uiData.subtitle}");
            }
            // Serializes the whole preview, including its extension object, with Newtonsoft.Json's
            // default settings, so the JSON mirrors the shape of ResourcePreview.
            return Newtonsoft.Json.JsonConvert.SerializeObject(uiData);
        }

        /// <summary>
        /// Picks the CalDay icon. HDR, along with its HDR10, HLG and DolbyVision aliases, gets the
        /// day HDR icon, and HDR10Plus and HDR10PlusGame share the day HDR10+ icon. None and
        /// HDRFreeSync fall back to the plain day icon. The ref parameter makes the assignments
        /// land in the caller's object whether ResourcePreview is a class or a struct.
        /// </summary>
        private static void SetCalDayIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/14_picturemode_Day.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/14_picturemode_Day.json");
                    break;
            }
        }
        /// <summary>
        /// Makes the same three-way choice as the CalDay helper, using night icons: HDR gives the
        /// night HDR icon, either HDR10+ kind gives the night HDR10+ icon, and anything else gives
        /// the plain night icon.
        /// </summary>
        private static void SetCalNightIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/15_picturemode_Night.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/15_picturemode_Night.json");
                    break;
            }
        }
        /// <summary>
        /// Used for CalDayHdr, where the mode is already HDR. Only HDR10Plus or HDR10PlusGame
        /// upgrade the icon to HDR10+; every other value, None included, keeps the day HDR icon, so
        /// the plain day icon never appears here.
        /// </summary>
        private static void SetCalDayHdrIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    break;
            }
        }
        /// <summary>
        /// Used for CalNightHdr. The night HDR icon is the floor, and only the two HDR10+ kinds
        /// replace it with the night HDR10+ icon.
        /// </summary>
        private static void SetCalNightHdrIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    break;
            }
        }
        /// <summary>
        /// Used for GameHdr10p. HDRFreeSync and HDR10PlusGame get their own icons, and every other
        /// value, including None and HDR, shows the HDR10+ game icon.
        /// </summary>
        private static void SetGameHdr10pIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDRFreeSync:
                    SetHdrFreeSyncIcon(ref uiData);
                    break;
                case HdrType.HDR10PlusGame:
                    SetHdr10PlusGameIcon(ref uiData);
                    break;
                default:
                    SetHdr10PlusIcon(ref uiData);
                    break;
            }
        }
                /// <summary>
                /// Used for GameHdr. None and HDR both fall to the HDR game icon, while HDR10Plus,
                /// HDR10PlusGame and HDRFreeSync each get their own icon. For example, GameHdr with
                /// HdrType.None still shows the HDR game icon.
                /// </summary>
                private static void SetGameHdrIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDRFreeSync:
                    SetHdrFreeSyncIcon(ref uiData);
                    break;
                case HdrType.HDR10PlusGame:
                    SetHdr10PlusGameIcon(ref uiData);
                    break;
                case HdrType.HDR10Plus:
                    SetHdr10PlusIcon(ref uiData);
                    break;
                default:
                    SetHdrIcon(ref uiData);
                    break;
            }
        }
        /// <summary>
        /// Used for Game. It is the only game helper that gives each of the five HdrType values its
        /// own icon; None, or any value outside the enum, shows the plain game icon.
        /// </summary>
        private static void SetGameIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDRFreeSync:
                    SetHdrFreeSyncIcon(ref uiData);
                    break;
                case HdrType.HDR:
                    SetHdrIcon(ref uiData);
                    break;
                case HdrType.HDR10Plus:
                    SetHdr10PlusIcon(ref uiData);
                    break;
                case HdrType.HDR10PlusGame:
                    SetHdr10PlusGameIcon(ref uiData);
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/11_picturemode_Game.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/11_picturemode_Game.json");
                    break;
            }
        }
        /// <summary>
        /// All three game helpers call this for HDR10PlusGame, so both icon states come from one
        /// place and stay in step.
        /// </summary>
        private static void SetHdr10PlusGameIcon(ref ResourcePreview uiData)
        {
            uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/160_picturemode_gaming_hdr10+.json");
            uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/160_picturemode_gaming_hdr10+.json");
        }
        /// <summary>
        /// This is the HDR10+ game icon: HDR10Plus maps to it in every game helper, and it is also
        /// the fallback of the GameHdr10p helper.
        /// </summary>
        private static void SetHdr10PlusIcon(ref ResourcePreview uiData)
        {
            uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/106_picture mode_game_hdr10+.json");
            uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/106_picture mode_game_hdr10+.json");
        }
        /// <summary>
        /// This is the HDR game icon: HDR maps to it in the Game helper, and it is the fallback of
        /// the GameHdr helper.
        /// </summary>
        private static void SetHdrIcon(ref ResourcePreview uiData)
        {
            uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/04_picturemodeHDR_Game.json");
            uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/04_picturemodeHDR_Game.json");
        }
        /// <summary>
        /// All three game helpers use this when hdrType is HDRFreeSync. The GameFreeSync mode
        /// itself uses a different file, which Data sets directly.
        /// </summary>
        private static void SetHdrFreeSyncIcon(ref ResourcePreview uiData)
        {
            uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/107_picture mode_game_freesync_hdr.json");
            uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/107_picture mode_game_freesync_hdr.json");
        }
        /// <summary>
        /// Chooses the retail dark icons from the Retail Mode subfolder: the HDR file for HDR, the
        /// HDR10+ file for either HDR10+ kind, and the plain dark file for anything else.
        /// </summary>
        private static void SetRetailDarkIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/114_Retail_picturemode_Dark_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/114_Retail_picturemode_Dark_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/116_Retail_picturemode_Dark_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/116_Retail_picturemode_Dark_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/112_Retail_picturemode_Dark.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/112_Retail_picturemode_Dark.json");
                    break;
            }
        }
        /// <summary>
        /// For AdaptivePicture: HDR gives the optimized HDR icon, either HDR10+ kind gives the
        /// optimized HDR10+ icon, and None or HDRFreeSync give the plain optimized icon.
        /// </summary>
        private static void SetAdativeIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/153_picturemode_optimized_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/153_picturemode_optimized_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/154_picturemode_optimized_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/154_picturemode_optimized_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/152_picturemode_optimized.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/152_picturemode_optimized.json");
                    break;
            }
        }
        /// <summary>
        /// For AdaptivePictureHdr, the optimized HDR icon is the floor, replaced only when hdrType
        /// is HDR10Plus or HDR10PlusGame.
        /// </summary>
        private static void SetAdativeHdrIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/154_picturemode_optimized_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/154_picturemode_optimized_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/153_picturemode_optimized_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/153_picturemode_optimized_hdr.json");
                    break;
            }
        }
        /// <summary>
        /// For ComfortPicture, the same three-way pattern applies: comfort HDR for HDR, comfort
        /// HDR10+ for either HDR10+ kind, and the plain comfort icon otherwise.
        /// </summary>
        private static void SetComfortIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/156_picturemode_comfort_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/156_picturemode_comfort_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/157_picturemode_comfort_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/157_picturemode_comfort_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/153_picturemode_comfort.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/153_picturemode_comfort.json");
                    break;
            }
        }
        /// <summary>
        /// For ComfortPictureHdr, the comfort HDR icon is used unless hdrType is one of the two
        /// HDR10+ kinds.
        /// </summary>
        private static void SetComfortHdrIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/157_picturemode_comfort_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/157_picturemode_comfort_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/156_picturemode_comfort_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/156_picturemode_comfort_hdr.json");
                    break;
            }
        }
        /// <summary>
        /// Chooses the retail bright icons from the Retail Mode subfolder in the same three-way
        /// pattern as the retail dark helper.
        /// </summary>
        private static void SetRetailBrightIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/113_Retail_picturemode_Bright_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/113_Retail_picturemode_Bright_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/115_Retail_picturemode_Bright_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/115_Retail_picturemode_Bright_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/111_Retail_picturemode_Bright.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/111_Retail_picturemode_Bright.json");
                    break;
            }
        }
        /// <summary>
        /// Serves both Standard and StandardPC, so the two modes always show the same icon for a
        /// given hdrType.
        /// </summary>
        private static void SetStandardIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/02_picturemode HDR_Standard.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/02_picturemode HDR_Standard.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/95_picture mode_standard_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/95_picture mode_standard_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/09_picturemode_Standard.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/09_picturemode_Standard.json");
                    break;
            }
        }
        /// <summary>
        /// For Eco: eco HDR for HDR, eco HDR10+ for either HDR10+ kind, and the plain eco icon for
        /// None, HDRFreeSync or any other value.
        /// </summary>
        private static void SetEcoIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/170_picturemode_eco_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/170_picturemode_eco_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/171_picturemode_eco_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/171_picturemode_eco_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/169_picturemode_eco.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/169_picturemode_eco.json");
                    break;
            }
        }
        /// <summary>
        /// HDRFreeSync falls to the default here, so a Movie tile under FreeSync shows the plain
        /// movie icon rather than an HDR one.
        /// </summary>
        private static void SetMovieIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/07_picturemodeHDR_Movie.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/07_picturemodeHDR_Movie.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/98_picture mode_movie_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/98_picture mode_movie_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/12_picturemode_Movie.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/12_picturemode_Movie.json");
                    break;
            }
        }
        /// <summary>
        /// Serves Dynamic and DynamicPC alike, using the same three-way choice of HDR, HDR10+ or
        /// plain icon.
        /// </summary>
        private static void SetDynamicIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/08_picturemodeHDR_Dynamic.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/08_picturemodeHDR_Dynamic.json");
                    break;
                case HdrType.HDR10Plus:
                case HdrType.HDR10PlusGame:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/96_picture mode_dynamic_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/96_picture mode_dynamic_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/13_picturemode_Dynamic.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/13_picturemode_Dynamic.json");
                    break;
            }
        }
    }
}
