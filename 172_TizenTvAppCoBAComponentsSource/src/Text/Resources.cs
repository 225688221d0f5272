namespace Tizen.Tv.App.CoBA.Text.Source {
    /// <summary>
    ///   The source component's texts by id, read from the resource its ResourceManager names (the platform ships them as a text DLL of their own, TextResourceSource.dll; no part holds them, so they are built here). Each text is its id.
    /// </summary>
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Tizen.Tv.App.CoBA.Text.Source.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
