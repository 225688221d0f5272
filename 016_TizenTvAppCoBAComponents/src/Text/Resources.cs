/*
 * Gives typed, static access to the MultiView camera component's localized strings. One
 * ResourceManager is created on first use and bound to the named resource in this class's
 * assembly. Every string property asks that manager for its own id under the Culture that callers
 * may set.
 */
namespace Tizen.Tv.App.CoBA.MVIotCamera.Text.TextResources {
    /// <summary>
    ///   The component's texts by id, read from the resource its ResourceManager names (the
    ///   platform ships them as a text DLL of their own; no part holds them, so they are built here).
    /// </summary>
    public class Resources {

        /// <summary>
        /// Created on the first read of ResourceManager and reused after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until Culture is set; GetString then falls back to the thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The check and the assignment are not locked, so two threads reading at once may
                // each build a manager; both read the same resource, and the last one assigned is
                // kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's full name, or every
                    // GetString throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.MVIotCamera.Text.TextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string TV_SID_MULTIVIEW_WATCH_MOBILE_CAMERA {
            get {
                // GetString returns null when the id is absent from this culture and from every
                // fallback culture.
                return ResourceManager.GetString("TV_SID_MULTIVIEW_WATCH_MOBILE_CAMERA", resourceCulture);
            }
        }

        public static string TV_SID_MULTIVIEW_WATCH_MOBILE {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_WATCH_MOBILE", resourceCulture);
            }
        }

        public static string TV_SID_MULTIVIEW_ENJOY_MOBILE_CAMERA_TV {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_ENJOY_MOBILE_CAMERA_TV", resourceCulture);
            }
        }

        public static string TV_SID_MULTI_VIEW_NAME {
            get {
                return ResourceManager.GetString("TV_SID_MULTI_VIEW_NAME", resourceCulture);
            }
        }

        public static string TV_SID_MULTIVEW_MIX_WATCH_MOBILE_SCREEN_MSG {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVEW_MIX_WATCH_MOBILE_SCREEN_MSG", resourceCulture);
            }
        }

        public static string TV_SID_MULTIVIEW_MIX_WATCH_MOBILE_SCREEN_MIRRORING {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_MIX_WATCH_MOBILE_SCREEN_MIRRORING", resourceCulture);
            }
        }
    }
}
