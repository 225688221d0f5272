/*
 * Maps the home sidebar and category tabs' text and image identifiers to localized strings and
 * resource paths. Most images come from this package through ResourceHelper.GetPath, but the
 * remote-key guide images are resolved inside the quick-settings package through ResourceUtility.
 * Several image names switch between webp and svg depending on whether the device is Tizen Lite.
 * The color table switches by projector model.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Text.Home;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ResourceTab
    {
        /// <summary>
        /// Package whose resources hold the remote-key guide images, used in place of this
        /// package's own id for those cases.
        /// </summary>
        private static readonly string QUICKSETTING_PACKAGE_ID = "com.quavilor.tv.coba.setting";
        /// <summary>
        /// Values run in order from 0 for SIDEBAR_MEDIA_ICON to 16 for DUMBTV_BG; the aliases below
        /// reuse those numbers rather than adding new ones.
        /// </summary>
        public enum ImageType
        {

            SIDEBAR_MEDIA_ICON = 0,           // home_i_icon_mode_media.svg
            SIDEBAR_MEDIA_SELECTED_ICON,      // home_i_icon_mode_selected_media.svg
            MEDIA_COLOR_TABLE,                // HomeCustom_ColorTable.json
            MEDIA_LIGHTING_PORTRAIT,          // home_i_modelighting_media_vertical
            MEDIA_LIGHTING,                   // home_i_modelighting_media.svg
            LOADING_ICON,                     // loading_media.json
            SIDEBAR_MENU_ICON,                // home_i_icon_mode_menu.svg
            BG_ARROW_ICON,                    // home_i_icon_system_bg_arrow.svg
            SETTINGS_PAD_GUIDE_BG,            // i_keyguide_bg.svg
            SETTINGS_PAD_GUIDE_REMOTE,        // i_remote_freestyle.svg
            SETTINGS_REMOTE_KEY_GUIDE_BG,     // i_keyguide_bg.svg
            SETTINGS_REMOTE_KEY_GUIDE_ICON_BLACK,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_BLACK_ENTRY,//13s entry remote
            SETTINGS_REMOTE_KEY_GUIDE_ICON_METAL,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_WHITE,
            SETTINGS_REMOTE_KEY_GUIDE_ICON_WHITE_COMPACT,
            DUMBTV_BG,
            // The names the home's media and menu categories (012) use.
            CalFocusedIcon = SIDEBAR_MEDIA_ICON,
            /// <summary>
            /// Each alias equals an existing member, so the switch in Image treats it exactly like
            /// that member: CalSelectedIcon is 1 and hits the SIDEBAR_MEDIA_SELECTED_ICON case.
            /// </summary>
            CalSelectedIcon = SIDEBAR_MEDIA_SELECTED_ICON,
            ColorTable = MEDIA_COLOR_TABLE,
            LightingUrlPortrait = MEDIA_LIGHTING_PORTRAIT,
            LightingUrlDefault = MEDIA_LIGHTING,
            GNB_LOADING_ICON = LOADING_ICON,
            FXD_LIST_MORE = SIDEBAR_MENU_ICON,
            Icon_Handle = BG_ARROW_ICON,
            /// <summary>
            /// Ending shares the value 16 with DUMBTV_BG, the last real member, so it resolves to
            /// the dumb TV background pattern.
            /// </summary>
            Ending = DUMBTV_BG,
        }

        /// <summary>
        /// HOME is 0 through SETTINGS_REMOTE_KEY_GUIDE_SC at 6; the two category names below are
        /// aliases of MEDIA (1) and MENU (2).
        /// </summary>
        public enum TextType
        {
            HOME,
            MEDIA,
            MENU,
            SETTINGS_PAD,
            SETTINGS_PAD_GUIDE,
            SETTINGS_REMOTE_KEY_GUIDE, //the guide text for remote key
            SETTINGS_REMOTE_KEY_GUIDE_SC,
            // The names the home's media and menu categories (012) use.
            CATEGORY_TAB_MEDIA_NAME = MEDIA,
            /// <summary>
            /// Because these aliases share values, Text returns the MEDIA and MENU strings for them
            /// without a case of their own.
            /// </summary>
            CATEGORY_TAB_MENU_NAME = MENU,
        }

        /// <summary>
        /// An unmatched value is logged and returns an empty string; a matched key can still return
        /// null if the ResourceHelper lookup fails.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.HOME: return ResourceHelper.Text("COM_TV_SID_HOME");
                case TextType.MEDIA: return ResourceHelper.Text("SID_MEDIA");
                case TextType.MENU: return ResourceHelper.Text("COM_SID_ACCESSIBILITY_CAFEB_MENU");
                case TextType.SETTINGS_PAD: return ResourceHelper.Text("TV_SID_CONTROL_CBNOV_SETTINGS_PAD");
                case TextType.SETTINGS_PAD_GUIDE: return ResourceHelper.Text("TV_SID_FREESTYLE_MIX_CCJUN_PRESS_HOLD_BUTTON_ACTIVE_MENU_DIRECTLY");
                case TextType.SETTINGS_REMOTE_KEY_GUIDE: return ResourceHelper.Text("TV_SID_HOME_CCAUG_PRESS_BUTTON_LAUNCH_QUICK_SETTINGS");
                case TextType.SETTINGS_REMOTE_KEY_GUIDE_SC: return ResourceHelper.Text("TV_SID_GAMEHOME_CCMAR_PRESS_HOLD_CONTROLLER_QUICK_MENU");
            }

            FSLogger.DebugC("Wrong type !!! : %s1", LogOption.LineInfo(), type.GetEnumName());
            return "";
        }

        public static string Image(ImageType type)
        {
            switch (type)
            {
                // On Tizen Lite this resolves "home_i_icon_mode_media.webp", otherwise
                // "home_i_icon_mode_media.svg"; the same suffix rule applies to the other icons
                // built this way.
                case ImageType.SIDEBAR_MEDIA_ICON:  return ResourceHelper.GetPath("home_i_icon_mode_media."          + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.SIDEBAR_MEDIA_SELECTED_ICON:  return ResourceHelper.GetPath("home_i_icon_mode_selected_media."          + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                // Projector models get the Freestyle color table JSON; every other model gets the
                // default table.
                case ImageType.MEDIA_COLOR_TABLE:  return ResourceHelper.GetPath(FSSystemProperty.IsProjector ? "HomeCustom_ColorTable_Freestyle.json" : "HomeCustom_ColorTable.json");
                // Both lighting files are fixed svg names with no Tizen Lite switch, unlike the
                // sidebar icons.
                case ImageType.MEDIA_LIGHTING_PORTRAIT: return ResourceHelper.GetPath("home_i_modelighting_media_vertical.svg"); // modelighting data file for portrait
                case ImageType.MEDIA_LIGHTING:      return ResourceHelper.GetPath("home_i_modelighting_media.svg");
                case ImageType.LOADING_ICON:        return ResourceHelper.GetPath("loading_media.json");
                case ImageType.SIDEBAR_MENU_ICON:   return ResourceHelper.GetPath("home_i_icon_mode_menu."           + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.BG_ARROW_ICON:       return ResourceHelper.GetPath("home_i_icon_system_bg_arrow."      + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.SETTINGS_PAD_GUIDE_BG: return ResourceHelper.GetPath("i_keyguide_bg."                  + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.SETTINGS_PAD_GUIDE_REMOTE: return ResourceHelper.GetPath("i_remote_freestyle."                  + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                // The "/remotekey/" subfolder is prepended to the file name, and the path is
                // resolved in the quick-settings package rather than in this one.
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_BG: return ResourceUtility.GetResourcePath(QUICKSETTING_PACKAGE_ID, "/remotekey/" + "i_keyguide_bg." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_ICON_BLACK: return ResourceUtility.GetResourcePath(QUICKSETTING_PACKAGE_ID, "/remotekey/" + "i_keyguide_remote_2023_black." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                // Same folder and suffix rule as the black remote image, with a "_low" file name.
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_ICON_BLACK_ENTRY: return ResourceUtility.GetResourcePath(QUICKSETTING_PACKAGE_ID, "/remotekey/" + "i_keyguide_remote_2023_black_low." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_ICON_METAL: return ResourceUtility.GetResourcePath(QUICKSETTING_PACKAGE_ID, "/remotekey/" + "i_keyguide_remote_2023_metal." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_ICON_WHITE: return ResourceUtility.GetResourcePath(QUICKSETTING_PACKAGE_ID, "/remotekey/" + "i_keyguide_remote_2023_white." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                // This compact white variant points to a differently named file from the other
                // remote-key images.
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_ICON_WHITE_COMPACT: return ResourceUtility.GetResourcePath(QUICKSETTING_PACKAGE_ID, "/remotekey/" + "i_keyguide_remote_2022_freestyle_monitor." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                // A fixed webp name from this package, with no Tizen Lite switch.
                case ImageType.DUMBTV_BG: return ResourceHelper.GetPath("home_i_bg_dumbtv_pattern.webp");
            }

            FSLogger.DebugC("Wrong type !!! : %s1", LogOption.LineInfo(), type.GetEnumName());
            // Reached only for values outside the switch, for example an int cast to ImageType;
            // callers get an empty path rather than null.
            return "";
        }
    }
}
