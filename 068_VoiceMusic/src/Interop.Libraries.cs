internal static partial class Interop
{
    /// <summary>
    /// Library names used by the DllImport declarations. Bare names are resolved through the native
    /// loader's search path, while WidgetDataReader is an absolute file path.
    /// </summary>
    internal static class Libraries
    {
        public const string CPCoreLib = "libapcp-serviceapi-shared.so";

        public const string WasManagerLib = "libwas_manager_api.so";

        public const string WasLauncherLib = "libwas_launcher_api.so";

        public const string MMPlayerApiLib = "libcapi-media-player.so.0";

        public const string WidgetDataReader = "/opt/usr/apps/pepper/widgetdata/libwd-reader.so";
    }
}
