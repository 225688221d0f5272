using System;
using System.Runtime.InteropServices;

/// <summary>
/// Namespace of NUI TVs
/// </summary>
namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// CompressedTextureEffect class
        /// </summary>
        static internal class CompressedTextureEffect
        {
            /// <summary>
            /// Create compressed texture effect
            /// </summary>
            /// <param name="path">image path</param>
            /// <returns>The handle of the native effect</returns>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CreateCompressedTextureEffect",  CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern global::System.IntPtr CreateCompressedTextureEffect(string path);

        }

    }

}
