namespace Tizen.Tv.App.CoBA.Components.MVContents.Text.TextResources {
    /// <summary>
    ///   The component's texts by id, read from the resource its ResourceManager names (the
    ///   platform ships them as a text DLL of their own; no part holds them, so they are built here).
    /// </summary>
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.Components.MVContents.Text.TextResources.Resources", typeof(Resources).Assembly);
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

        public static string COM_TEXT_SELECT_CONTENT_P {
            get {
                return ResourceManager.GetString("COM_TEXT_SELECT_CONTENT_P", resourceCulture);
            }
        }

        public static string TV_SID_MULTIVIEW_MIX_CONTENT_ABOVE_SHOWB_CONTETN {
            get {
                return ResourceManager.GetString("TV_SID_MULTIVIEW_MIX_CONTENT_ABOVE_SHOWB_CONTETN", resourceCulture);
            }
        }

        public static string TV_SID_MULTI_VIEW_NAME {
            get {
                return ResourceManager.GetString("TV_SID_MULTI_VIEW_NAME", resourceCulture);
            }
        }
    }
}
