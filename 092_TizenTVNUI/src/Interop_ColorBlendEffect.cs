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
        /// Effect factory bindings for colour blending.
        /// </summary>
        static internal class ColorBlendEffect
        {
            /// <summary>
            /// Returns a new native property map built for the given view handle; the caller owns
            /// and must free it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_Dali_CreateColorBlendEffect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr CreateColorBlendEffect(HandleRef jarg1);
        }
    }
}
