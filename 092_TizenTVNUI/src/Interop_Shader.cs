using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    static internal partial class Interop
    {
        /// <summary>
        /// Shader bindings for colour filters.
        /// </summary>
        static internal class Shader
        {
            /// <summary>
            /// The mode enum is passed as its integer value; returns a native property map owned by
            /// the caller.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_CreateColorFilterShaderMap", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr CreateColorFilterShaderMap(ColorFilter.Mode fragShaderType);
        }
    }
}
