/*
 * Declares native key-routing calls. Initialize and Deinitialize bracket the module. ResetKeyList,
 * AddKey, AddAllKey and RemoveKey edit a key list that takes no window. SetKeyList and
 * UnSetKeyList apply it to a raw ecore window pointer. The ignore-all and input-config calls also
 * act on a window pointer, and each call except the reset and the finish returns a bool.
 */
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
        /// KeyRouter class
        /// </summary>
        static internal class KeyRouter
        {
            /// <summary>
            /// This starts the module and reports success as a bool, while Deinitialize returns
            /// nothing.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterInitialize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool Initialize();

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterFinalize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void Deinitialize();

            /// <summary>
            /// This clears the key list and takes no window, so it affects the list before it is
            /// applied.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterResetKeyList", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void ResetKeyList();

            /// <summary>
            /// The key name is marshaled as an ANSI char pointer, and the mode is a plain int.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterAddKey", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool AddKey(string keyname, int mode);
            /// <summary>
            /// This adds every key with one int mode in a single call.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterAddAllKey", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool AddAllKey(int keyMode);

            /// <summary>
            /// Removal needs both the name and the mode, the same pair AddKey takes.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterRemoveKey", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool RemoveKey(string keyName, int keyMode);

            /// <summary>
            /// The window goes in as a raw pointer, and nothing on the managed side keeps it alive
            /// during the call.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterSetKeyList", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetKeyList(IntPtr ecoreWindow);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterUnSetKeyList", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool UnSetKeyList(IntPtr ecoreWindow);

            /// <summary>
            /// Register and UnRegister take the same window pointer and each report a bool.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterRegisterIgnoreAllKey", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool RegisterIgnoreAllKey(IntPtr ecoreWindow);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterUnRegisterIgnoreAllKey", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool UnRegisterIgnoreAllKey(IntPtr ecoreWindow);

            /// <summary>
            /// The data pointer is passed through untouched, so its layout must match what native
            /// code expects for the given configMode.
            /// </summary>
            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterSetInputConfig", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetInputConfig(IntPtr ecoreWindow, int configMode, IntPtr data);

            [DllImport("/usr/lib/libdali-extension-tv.so.0", EntryPoint = "Csharp_DaliExt_KeyRouterUnSetInputConfig", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool UnSetInputConfig(IntPtr ecoreWindow, int configMode);
        }
    }
}
