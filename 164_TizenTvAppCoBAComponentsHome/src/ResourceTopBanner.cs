/*
 * Maps the top banner's text and image identifiers to localized strings and resource paths. Both
 * lookups branch on whether account sign-in is mandatory. When it is, the setup banner shows
 * account-related text and fixed webp images. When it is not, it shows text keys and tnc images
 * whose extension depends on Tizen Lite. Text goes through ResourceHelper.Text and images through
 * ResourceHelper.GetPath.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Text.Home;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ResourceTopBanner
    {
        /// <summary>
        /// Values are 0 to 7 in declaration order, so TOPBANNER_SETUP_WIDE_BG is 2 and
        /// TOPBANNER_DEFAULT_WIDE_BG is 3, despite the default-before-setup pattern of the first
        /// pair.
        /// </summary>
        public enum ImageType
        {
            TOPBANNER_DEFAULT_BG = 0,
            TOPBANNER_SETUP_BG,
            TOPBANNER_SETUP_WIDE_BG,               // home_i_banner_tnc_21-9.svg
            TOPBANNER_DEFAULT_WIDE_BG,             // home_i_banner_default_21-9.svg
            TOPBANNER_SETUP_PORTRAIT_BG,           // home_i_banner_account_portrait.webp
            TOPBANNER_SETUP_BG_RTL,           // home_i_banner_account_RTL.webp
            TOPBANNER_SETUP_WIDE_BG_RTL,           // home_i_banner_account_21-9_RTL.webp
            TOPBANNER_SETUP_PORTRAIT_BG_RTL,           // home_i_banner_account_portrait_RTL.webp

            /// <summary>
            /// The explicit 8 equals what sequential numbering would give after
            /// TOPBANNER_SETUP_PORTRAIT_BG_RTL at 7.
            /// </summary>
            TOPBANNER_DEFAULT_BG_FOR_BIZ_TV = 8,           // home_i_banner_biztv_cms.webp
        }

        /// <summary>
        /// Values are 0 for TOPBANNER_DEFAULT_TITLE through 10 for TOPBANNER_SETUP_SUBTITLE2, with
        /// no aliases.
        /// </summary>
        public enum TextType
        {
            TOPBANNER_DEFAULT_TITLE = 0,
            TOPBANNER_DEFAULT_SUBTITLE,
            TOPBANNER_SETUP_TITLE,
            TOPBANNER_SETUP_SUBTITLE_MAIN,
            TOPBANNER_SETUP_SUBTITLE_OTHER_SUB_1,
            TOPBANNER_SETUP_SUBTITLE_OTHER_SUB_2,
            TOPBANNER_SETUP_SUBTITLE_FUNCTION_SUB_1,
            TOPBANNER_SETUP_SUBTITLE_FUNCTION_SUB_2,
            TOPBANNER_SETUP_SUBTITLE_FUNCTION_SUB_3,
            TOPBANNER_SETUP_BUTTON,
            TOPBANNER_SETUP_SUBTITLE2,                 // T&C
        }

        /// <summary>
        /// Only the two default texts and TOPBANNER_SETUP_SUBTITLE_MAIN use a fixed key; every
        /// other setup text picks between two keys by the mandatory sign-in flag.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.TOPBANNER_DEFAULT_TITLE: return ResourceHelper.Text("TV_SID_HOME_CBNOV_EXPLORE_FAVORITE_CONTENT_QUICKLY_EASILY");
                case TextType.TOPBANNER_DEFAULT_SUBTITLE: return ResourceHelper.Text("TV_SID_HOME_CBNOV_EVERYTHING_HERE_ENJOY_MSG");

                // The flag is read on each call, so a change to it alters the next returned title
                // without any caching here.
                case TextType.TOPBANNER_SETUP_TITLE: return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory ? "TV_SID_HOME_CDJAN_WELCOME_START_SMART_HUB" : "TV_SID_HOME_CBNOV_EVERYTHINGS_ORGANIZED_FOR_YOU_ABBR_IMG");
                // The same key is used whether or not sign-in is mandatory.
                case TextType.TOPBANNER_SETUP_SUBTITLE_MAIN: return ResourceHelper.Text("TV_SID_HOME_CBDEC_WITH_SMART_HUB_YOU_CAN_DO_ABBR_IMG");
                case TextType.TOPBANNER_SETUP_SUBTITLE_OTHER_SUB_1: return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory? "TV_SID_HOME_CDJAN_INFO_MSG_ONE_OF_SMART_FEATURE_1": "TV_SID_HOME_CBOCT_ENJOY_VARIOUS_CONTETN_FROM_FAVORITE_CONTETN");
                case TextType.TOPBANNER_SETUP_SUBTITLE_OTHER_SUB_2: return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory ? "TV_SID_HOME_CDJAN_INFO_MSG_ONE_OF_SMART_FEATURE_2" : "TV_SID_HOME_CBOCT_DISCOVER_DIFF_APPS_SUCH_AS");
                case TextType.TOPBANNER_SETUP_SUBTITLE_FUNCTION_SUB_1: return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory ? "TV_SID_HOME_CDJAN_INFO_MSG_ONE_OF_SMART_FEATURE_3" : "TV_SID_HOME_CBOCT_DOWNLOAD_VARIOUS_APP_SUCH_AS_CONTENT_ABBR_IMG");
                case TextType.TOPBANNER_SETUP_SUBTITLE_FUNCTION_SUB_2: return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory ? "TV_SID_HOME_CDJAN_INFO_MSG_ONE_OF_SMART_FEATURE_4" : "TV_SID_HOME_CBOCT_SEARCH_CONTROL_SCREEN_EFFORTLESS_VA");
                case TextType.TOPBANNER_SETUP_SUBTITLE_FUNCTION_SUB_3: return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory ? "TV_SID_HOME_CDJAN_INFO_MSG_ONE_OF_SMART_FEATURE_5" : "TV_SID_HOME_CBOCT_CONNECT_MULTIPLE_DEVICES_HOME_IOT_HUB");
                case TextType.TOPBANNER_SETUP_BUTTON: return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory ? "SID_SETUP_NOW" : "COM_STR_SETUP");
                // With mandatory sign-in this resolves the same key as ResourceLauncher's
                // AppAvailMsg; otherwise it resolves the terms-and-policy setup key.
                case TextType.TOPBANNER_SETUP_SUBTITLE2 : return ResourceHelper.Text(FSSystemProperty.IsAccoutSignInMandatory ? "TV_SID_ACCOUNT_CDAPR_APP_AVAIL_CHANGE_DEPENDING_ON_COUNTRY_REGION_MSG" : "COM_TV_SID_EDEN_TERMS_AND_POLISH_SETUP");
            }

            FSLogger.DebugC("Wrong type !!! : %s1", LogOption.LineInfo(), type.GetEnumName());
            // Unmatched values are logged and return an empty string, while a matched key can
            // still give null from ResourceHelper.Text.
            return "";
        }

        /// <summary>
        /// Unmatched values fall through to an empty-string return after logging.
        /// </summary>
        public static string Image(ImageType type)
        {
            switch (type)
            {
                // The default banners use webp on Tizen Lite and svg otherwise; for example, a
                // non-Lite device gets "home_i_banner_default.svg".
                case ImageType.TOPBANNER_DEFAULT_BG: return ResourceHelper.GetPath("home_i_banner_default." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                // With mandatory sign-in the account banner is always webp; without it, the tnc
                // banner follows the Tizen Lite webp/svg rule.
                case ImageType.TOPBANNER_SETUP_BG:
                    {
                        if (FSSystemProperty.IsAccoutSignInMandatory)
                            return ResourceHelper.GetPath("home_i_banner_account.webp"); // hide terms and condition
                        else
                            return ResourceHelper.GetPath("home_i_banner_tnc." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                    }
                case ImageType.TOPBANNER_DEFAULT_WIDE_BG: return ResourceHelper.GetPath("home_i_banner_default_21-9." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                case ImageType.TOPBANNER_SETUP_WIDE_BG:
                    {
                        if (FSSystemProperty.IsAccoutSignInMandatory)
                            return ResourceHelper.GetPath("home_i_banner_account_21-9.webp"); // hide terms and condition
                        else
                            return ResourceHelper.GetPath("home_i_banner_tnc_21-9." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                    }
                // Without mandatory sign-in, portrait falls back to the same non-wide tnc banner
                // used by TOPBANNER_SETUP_BG, since there is no separate portrait tnc file here.
                case ImageType.TOPBANNER_SETUP_PORTRAIT_BG:
                    {
                        if (FSSystemProperty.IsAccoutSignInMandatory)
                            return ResourceHelper.GetPath("home_i_banner_account_portrait.webp"); // hide terms and condition
                        else
                            return ResourceHelper.GetPath("home_i_banner_tnc." + (FSSystemProperty.IsTizenLite ? "webp" : "svg"));
                    }
                // The RTL variants return account banners whatever the sign-in flag, always as
                // webp.
                case ImageType.TOPBANNER_SETUP_BG_RTL: return ResourceHelper.GetPath("home_i_banner_account_RTL.webp");
                case ImageType.TOPBANNER_SETUP_WIDE_BG_RTL: return ResourceHelper.GetPath("home_i_banner_account_21-9_RTL.webp");
                case ImageType.TOPBANNER_SETUP_PORTRAIT_BG_RTL: return ResourceHelper.GetPath("home_i_banner_account_portrait_RTL.webp");
                // A fixed webp file for the business TV banner.
                case ImageType.TOPBANNER_DEFAULT_BG_FOR_BIZ_TV: return ResourceHelper.GetPath("home_i_banner_biztv_cms.webp");
            }

            FSLogger.DebugC("Wrong type !!! : %s1", LogOption.LineInfo(), type.GetEnumName());
            // For example, an int 9 cast to ImageType matches no case and returns an empty path
            // here.
            return "";
        }
    }
}
