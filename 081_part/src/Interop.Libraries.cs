internal static partial class Interop
{
    /// <summary>
    /// Paths of the native libraries.
    /// </summary>
    internal static partial class Libraries
    {
        /// <summary>
        /// Absolute paths: the loader opens exactly these files, with no library search.
        /// </summary>
        public const string MediaContent = "/usr/lib/libcapi-content-media-content.so.0";
        public const string Glib = "/usr/lib/libglib-2.0.so.0";
        public const string Libc = "/usr/lib/libc.so.6";
    }
}
