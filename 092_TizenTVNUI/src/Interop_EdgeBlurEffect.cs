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
        /// Effect factory bindings for edge blurring.
        /// </summary>
        static internal class EdgeBlurEffect
        {
            /// <summary>
            /// Returns a new native property map for the given handle; the caller owns and must
            /// free it.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_Dali_CreateEdgeBlurEffect", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern IntPtr CreateEdgeBlurEffect(HandleRef jarg1);
        }
    }
}
