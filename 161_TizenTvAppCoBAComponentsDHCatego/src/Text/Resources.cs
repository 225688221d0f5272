/*
 * Gives typed access to the DH category's localized texts: each static property asks one shared
 * ResourceManager for the string whose id is written in its getter, in the culture held by
 * Culture. Only the manager is kept between reads, so every read goes to the resource, and a new
 * Culture shows on the next read.
 */
namespace Tizen.Tv.App.CoBA.Text.DHCategory {
    /// <summary>
    ///   The DH category's texts by id, read from the resource its ResourceManager names (the platform ships them as a text DLL of their own, TextResourceDHCategory.dll; no part holds them, so they are built here).
    /// </summary>
    public class Resources {

        /// <summary>
        /// Made by the first read of ResourceManager and reused by every property after it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until set; with null, lookups use the calling thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so no code outside this assembly makes instances; every member is static and
        /// none needs one.
        /// </summary>
        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // ReferenceEquals tests for null without going through any equality operator.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name matches the class's full name, the name under which its
                    // resource is embedded in this assembly; the constructor does not check it,
                    // and a resource that can't be found throws only when a string is first read.
                    resourceMan = new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.Text.DHCategory.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Static, so one assignment changes the culture of every text of this class for all
        /// callers at once.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// For each id, the set culture is tried first, then its parent cultures, then the neutral
        /// resource; an id in none of them gives null rather than the id.
        /// </summary>
        public static string COM_SID_INFORMATION_KR_AENNAE {
            get {
                return ResourceManager.GetString("COM_SID_INFORMATION_KR_AENNAE", resourceCulture);
            }
        }

        /// <summary>
        /// One of two OK texts here, read from its own id; UT_GLOBAL_BUTTON_OK is the other, and
        /// the two may differ.
        /// </summary>
        public static string COM_SID_OK {
            get {
                return ResourceManager.GetString("COM_SID_OK", resourceCulture);
            }
        }

        public static string COM_SID_TV {
            get {
                return ResourceManager.GetString("COM_SID_TV", resourceCulture);
            }
        }

        public static string COM_TV_SID_QUAVILOR_TV_PLUS {
            get {
                return ResourceManager.GetString("COM_TV_SID_QUAVILOR_TV_PLUS", resourceCulture);
            }
        }

        /// <summary>
        /// Each getter writes its id out as a string rather than taking it from the property name,
        /// so renaming the property keeps the old lookup, and a misspelt id shows up only as null
        /// at run time.
        /// </summary>
        public static string TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW {
            get {
                return ResourceManager.GetString("TV_SID_ACC_MIX_CAOCT_FUNCTION_NOT_AVAIL_USING_KR_MULTIVIEW", resourceCulture);
            }
        }

        public static string TV_SID_EDEN_CADEC_INCORRECT_SOURCE {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_CADEC_INCORRECT_SOURCE", resourceCulture);
            }
        }

        public static string TV_SID_EDEN_CANOV_PARENTAL_LOCK_SETTINGS {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_CANOV_PARENTAL_LOCK_SETTINGS", resourceCulture);
            }
        }

        public static string TV_SID_EDEN_MIX_CBJAN_FEATURE_AVAIL_CURRENT_PATH {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_MIX_CBJAN_FEATURE_AVAIL_CURRENT_PATH", resourceCulture);
            }
        }

        public static string TV_SID_EDEN_MOVE_TO_TOP {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_MOVE_TO_TOP", resourceCulture);
            }
        }

        public static string TV_SID_EDEN_SOURCES {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_SOURCES", resourceCulture);
            }
        }

        public static string TV_SID_EDEN_SOURCES_KR_SHORCUT {
            get {
                return ResourceManager.GetString("TV_SID_EDEN_SOURCES_KR_SHORCUT", resourceCulture);
            }
        }

        /// <summary>
        /// The quick editor has a text with the same id, but this one comes from this assembly's
        /// resource, so the two can hold different words.
        /// </summary>
        public static string TV_SID_MULTI_VIEW_NAME_KR_REMOTE {
            get {
                return ResourceManager.GetString("TV_SID_MULTI_VIEW_NAME_KR_REMOTE", resourceCulture);
            }
        }

        public static string UT_WELROLOR_HOME_TITLE_USER_LIST {
            get {
                return ResourceManager.GetString("UT_WELROLOR_HOME_TITLE_USER_LIST", resourceCulture);
            }
        }

        public static string UT_WELROLOR_HOME_KEY_USER_LIST {
            get {
                return ResourceManager.GetString("UT_WELROLOR_HOME_KEY_USER_LIST", resourceCulture);
            }
        }

        public static string UT_WELROLOR_HOME_KEY_PROGRAM_LOCK {
            get {
                return ResourceManager.GetString("UT_WELROLOR_HOME_KEY_PROGRAM_LOCK", resourceCulture);
            }
        }

        public static string UT_WELROLOR_HOME_TITLE_AVAILABLE_ONLY {
            get {
                return ResourceManager.GetString("UT_WELROLOR_HOME_TITLE_AVAILABLE_ONLY", resourceCulture);
            }
        }

        public static string UT_WELROLOR_HOME_POP_NOT_AVAILABLE_FOR_MULTIVIEW {
            get {
                return ResourceManager.GetString("UT_WELROLOR_HOME_POP_NOT_AVAILABLE_FOR_MULTIVIEW", resourceCulture);
            }
        }

        public static string UT_WELROLOR_HOME_POP_AVAILABLE_ONLY {
            get {
                return ResourceManager.GetString("UT_WELROLOR_HOME_POP_AVAILABLE_ONLY", resourceCulture);
            }
        }

        public static string UT_WELROLOR_KEYWORD_MULTIVIEW {
            get {
                return ResourceManager.GetString("UT_WELROLOR_KEYWORD_MULTIVIEW", resourceCulture);
            }
        }

        public static string UT_WELROLOR_KEYWORD_SOURCE {
            get {
                return ResourceManager.GetString("UT_WELROLOR_KEYWORD_SOURCE", resourceCulture);
            }
        }

        public static string UT_WELROLOR_KEYWORD_LIVE {
            get {
                return ResourceManager.GetString("UT_WELROLOR_KEYWORD_LIVE", resourceCulture);
            }
        }

        public static string UT_WELROLOR_KEYWORD_INPUT {
            get {
                return ResourceManager.GetString("UT_WELROLOR_KEYWORD_INPUT", resourceCulture);
            }
        }

        public static string UT_WELROLOR_KEYWORD_BROADCASTING {
            get {
                return ResourceManager.GetString("UT_WELROLOR_KEYWORD_BROADCASTING", resourceCulture);
            }
        }

        public static string UT_GLOBAL_BUTTON_OK {
            get {
                return ResourceManager.GetString("UT_GLOBAL_BUTTON_OK", resourceCulture);
            }
        }
    }
}
