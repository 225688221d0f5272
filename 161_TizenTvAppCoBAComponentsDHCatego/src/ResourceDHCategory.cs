/*
 * Maps a fixed set of text identifiers to localized strings. Callers pick a TextType member, Text
 * turns it into a resource key, and ResourceHelper.Text resolves that key for the current menu
 * language. Prepare only reads and logs the package base path, and Text does not require it to run
 * first.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    public static class ResourceDHCategory
    {
        #region Text API
        /// <summary>
        /// Each member names one string, and Text maps it to a resource key. The key is the
        /// member's own name for every member except OK. A new member returns an empty string until
        /// Text gets a matching case.
        /// </summary>
        public enum TextType
        {
            TV_SID_EDEN_MOVE_TO_TOP,
            TV_SID_EDEN_CANOV_PARENTAL_LOCK_SETTINGS,
            TV_SID_EDEN_CADEC_INCORRECT_SOURCE,
            OK,
            TV_SID_EDEN_SOURCES_KR_SHORCUT,
            COM_TV_SID_QUAVILOR_TV_PLUS,
            TV_SID_EDEN_MIX_CBJAN_FEATURE_AVAIL_CURRENT_PATH,
            TV_SID_EDEN_SOURCES,
            COM_SID_TV,
            COM_SID_INFORMATION_KR_AENNAE,
            TV_SID_MULTI_VIEW_NAME_KR_REMOTE,
            TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW,
            // The Welrolor bottom bar's texts (its components are built in the same DLL).
            UT_WELROLOR_HOME_TITLE_USER_LIST,
            UT_WELROLOR_HOME_KEY_USER_LIST,
            UT_WELROLOR_HOME_KEY_PROGRAM_LOCK,
            UT_WELROLOR_HOME_TITLE_AVAILABLE_ONLY,
            UT_WELROLOR_HOME_POP_NOT_AVAILABLE_FOR_MULTIVIEW,
            UT_WELROLOR_HOME_POP_AVAILABLE_ONLY,
            UT_WELROLOR_KEYWORD_MULTIVIEW,
            UT_WELROLOR_KEYWORD_SOURCE,
            UT_WELROLOR_KEYWORD_LIVE,
            UT_WELROLOR_KEYWORD_INPUT,
            UT_WELROLOR_KEYWORD_BROADCASTING,
            UT_GLOBAL_BUTTON_OK,
        }
        #endregion

        private static string basePath;

        #region Private methods
        #endregion

        #region API
        /// <summary>
        /// Reading Globals.BASE_PATH triggers Globals' static initialization and the package path
        /// lookup. Apart from the log line, the method has no other effect.
        /// </summary>
        public static void Prepare()
        {
            FSLogger.DebugC("ResourceDHCategory : %s1", Globals.BASE_PATH);
        }

        /// <summary>
        /// Returns whatever ResourceHelper.Text gives for the key. That is null when the key is
        /// missing or the lookup throws; an empty string comes only from values with no case.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.TV_SID_EDEN_MOVE_TO_TOP: return ResourceHelper.Text("TV_SID_EDEN_MOVE_TO_TOP");
                case TextType.TV_SID_EDEN_CANOV_PARENTAL_LOCK_SETTINGS: return ResourceHelper.Text("TV_SID_EDEN_CANOV_PARENTAL_LOCK_SETTINGS");
                case TextType.TV_SID_EDEN_CADEC_INCORRECT_SOURCE: return ResourceHelper.Text("TV_SID_EDEN_CADEC_INCORRECT_SOURCE");
                // OK is the one member whose key differs from its name: it reads COM_SID_OK, while
                // UT_GLOBAL_BUTTON_OK reads its own key.
                case TextType.OK: return ResourceHelper.Text("COM_SID_OK");
                case TextType.TV_SID_EDEN_SOURCES_KR_SHORCUT: return ResourceHelper.Text("TV_SID_EDEN_SOURCES_KR_SHORCUT");
                case TextType.COM_TV_SID_QUAVILOR_TV_PLUS: return ResourceHelper.Text("COM_TV_SID_QUAVILOR_TV_PLUS");
                case TextType.TV_SID_EDEN_MIX_CBJAN_FEATURE_AVAIL_CURRENT_PATH: return ResourceHelper.Text("TV_SID_EDEN_MIX_CBJAN_FEATURE_AVAIL_CURRENT_PATH");
                case TextType.TV_SID_EDEN_SOURCES: return ResourceHelper.Text("TV_SID_EDEN_SOURCES");
                case TextType.COM_SID_TV: return ResourceHelper.Text("COM_SID_TV");
                case TextType.COM_SID_INFORMATION_KR_AENNAE: return ResourceHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
                case TextType.TV_SID_MULTI_VIEW_NAME_KR_REMOTE: return ResourceHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE");
                case TextType.TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW: return ResourceHelper.Text("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW");
                case TextType.UT_WELROLOR_HOME_TITLE_USER_LIST: return ResourceHelper.Text("UT_WELROLOR_HOME_TITLE_USER_LIST");
                case TextType.UT_WELROLOR_HOME_KEY_USER_LIST: return ResourceHelper.Text("UT_WELROLOR_HOME_KEY_USER_LIST");
                case TextType.UT_WELROLOR_HOME_KEY_PROGRAM_LOCK: return ResourceHelper.Text("UT_WELROLOR_HOME_KEY_PROGRAM_LOCK");
                case TextType.UT_WELROLOR_HOME_TITLE_AVAILABLE_ONLY: return ResourceHelper.Text("UT_WELROLOR_HOME_TITLE_AVAILABLE_ONLY");
                case TextType.UT_WELROLOR_HOME_POP_NOT_AVAILABLE_FOR_MULTIVIEW: return ResourceHelper.Text("UT_WELROLOR_HOME_POP_NOT_AVAILABLE_FOR_MULTIVIEW");
                case TextType.UT_WELROLOR_HOME_POP_AVAILABLE_ONLY: return ResourceHelper.Text("UT_WELROLOR_HOME_POP_AVAILABLE_ONLY");
                case TextType.UT_WELROLOR_KEYWORD_MULTIVIEW: return ResourceHelper.Text("UT_WELROLOR_KEYWORD_MULTIVIEW");
                case TextType.UT_WELROLOR_KEYWORD_SOURCE: return ResourceHelper.Text("UT_WELROLOR_KEYWORD_SOURCE");
                case TextType.UT_WELROLOR_KEYWORD_LIVE: return ResourceHelper.Text("UT_WELROLOR_KEYWORD_LIVE");
                case TextType.UT_WELROLOR_KEYWORD_INPUT: return ResourceHelper.Text("UT_WELROLOR_KEYWORD_INPUT");
                case TextType.UT_WELROLOR_KEYWORD_BROADCASTING: return ResourceHelper.Text("UT_WELROLOR_KEYWORD_BROADCASTING");
                case TextType.UT_GLOBAL_BUTTON_OK: return ResourceHelper.Text("UT_GLOBAL_BUTTON_OK");
                // Reached by values with no case, such as an integer cast to TextType outside the
                // declared members. Callers then get an empty string rather than null.
                default: return "";
            }
        }
        #endregion
    }
}
