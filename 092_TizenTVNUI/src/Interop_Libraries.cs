/*
 * Collects native library paths as const strings, which can be used as DllImport arguments because
 * attribute arguments must be compile-time constants.
 */
namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// Class for the libraries information
        /// </summary>
        static internal class Libraries
        {
            /// <summary>
            /// This equals the literal path written into most DllImport attributes in the other
            /// files. Those literals do not refer to this constant, so changing it alone does not
            /// move them.
            /// </summary>
            public const string DaliExtension = "/usr/lib/libdali-extension-tv.so.0";

            /// <summary>
            /// A const is copied into every place that uses it at compile time, so a change takes
            /// effect only after those places are rebuilt.
            /// </summary>
            public const string DaliExtension_Create = "/usr/lib/libdali-extension-tv-create.so.0";

            public const string DaliExtension_Photo = "/usr/lib/libdali-extension-tv-photo.so.0";

            public const string DaliExtension_VectorView = "/usr/lib/libdali-extension-tv-vector-view.so.0";

            public const string DaliExtension_VectorAnimation = "/usr/lib/libdali-extension-tv-vector-animation.so.0";

            public const string DaliExtension_VideoCanvas = "/usr/lib/libdali-extension-tv-video-canvas.so.0";

            /// <summary>
            /// This matches the literal path in the video color pick imports.
            /// </summary>
            public const string UIFW_Misc = "/usr/lib/libuifw_misc.so.0";
        }
    }
}
