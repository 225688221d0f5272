namespace ResourceRGuideText {
    /// <summary>
    ///   The remote guide component's texts by id, read from the resource its ResourceManager names (the platform ships them as a text DLL of their own, ResourceRGuideText.dll; no part holds them, so they are built here).
    /// </summary>
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ResourceRGuideText.Resources", typeof(Resources).Assembly);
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

        public static string TV_SID_REMOTEKEY_CASEP_REMOTE_KEY_GUIDE {
            get {
                return ResourceManager.GetString("TV_SID_REMOTEKEY_CASEP_REMOTE_KEY_GUIDE", resourceCulture);
            }
        }
    }
}
