internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Absolute path from which every DllImport in these Interop classes loads its native
        /// library.
        /// </summary>
        public const string DigitalButlerLib = "/opt/usr/apps/com.quavilor.tv.digitalbutler-app/shared/res/libcapi-digitalbutler-framework-tv.so";
    }
}
