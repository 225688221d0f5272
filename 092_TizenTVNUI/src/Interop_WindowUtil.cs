/*
 * Declares the window utility, which needs one initialization call and can then look up an int id
 * for a raw ecore window pointer. It also holds an error enum whose members count up from zero.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class holding all implementations of native methods through P/Invoke.
    /// </summary>
    internal static partial class Interop
    {
        /// <summary>
        /// Window util class
        /// </summary>
        internal static class WindowUtil
        {
            /// <summary>
            /// The result is a bare int and is not typed as ErrorType.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_InitializeWindowUtility", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int InitializeWindowUtility();

            /// <summary>
            /// The managed name differs from the entry point Csharp_DaliExt_GetWlWindowSurfaceID,
            /// so a search of the native side has to use the entry point name.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_GetWlWindowSurfaceID", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int GetResourceId(IntPtr ecoreWindow);

            /// <summary>
            /// The members have no explicit values, so they take 0 to 7 in order: Success 0,
            /// InvalidWindow 1, up to WaylandSeat 7.
            /// </summary>
            internal enum ErrorType
            {
                Success,
                InvalidWindow,
                ConnectWaylandDisplay,
                WaylandDisplay,
                WaylandSurface,
                WaylandRegistry,
                WaylandInput,
                WaylandSeat,
            }
        }
    }
}
