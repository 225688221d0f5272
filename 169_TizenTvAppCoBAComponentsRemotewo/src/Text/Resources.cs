namespace Tizen.Tv.App.CoBA.Text.Remoteworkspace {
    /// <summary>
    ///   The remote workspace's texts by id, read from the resource its ResourceManager names (the platform ships them as a text DLL of their own, TextResourceRemoteworkspace.dll; no part holds them, so they are built here).
    /// </summary>
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.Text.Remoteworkspace.Resources", typeof(Resources).Assembly);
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

        public static string COM_SID_WORKSPACE_CBDEC_WORKSPACE {
            get {
                return ResourceManager.GetString("COM_SID_WORKSPACE_CBDEC_WORKSPACE", resourceCulture);
            }
        }

        public static string TV_SID_ADD_TO_HOME {
            get {
                return ResourceManager.GetString("TV_SID_ADD_TO_HOME", resourceCulture);
            }
        }
    }
}
