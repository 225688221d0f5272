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
        /// BlurUtility class for blur image
        /// </summary>
        static internal class BlurUtility
        {
            /// <summary>
            /// Get Property Image for BlurUtility
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_Dali_GetBlurImageUrl_PropertyValue", CharSet=CharSet.Ansi,CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetBlurImageUrl_PropertyValue(string jarg1, float jarg2, uint jarg3, float jarg4);
        }
    }
}
