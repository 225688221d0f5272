using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.FLUX
{
    internal static partial class Interop
    {
        /// <summary>
        /// The TV's key router, through which a window grabs remote keys: keys added to the list
        /// take effect on the native window by SetKeyList and are released by UnSetKeyList.
        /// </summary>
        internal static class KeyRouter
        {
            const string Library = "/usr/lib/libdali-extension-tv.so.0";

            [DllImport(Library, EntryPoint = "Csharp_DaliExt_KeyRouterInitialize", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool Initialize();

            [DllImport(Library, EntryPoint = "Csharp_DaliExt_KeyRouterResetKeyList", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void ResetKeyList();

            [DllImport(Library, EntryPoint = "Csharp_DaliExt_KeyRouterAddKey", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool AddKey(string keyname, int mode);

            [DllImport(Library, EntryPoint = "Csharp_DaliExt_KeyRouterSetKeyList", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool SetKeyList(IntPtr ecoreWindow);

            [DllImport(Library, EntryPoint = "Csharp_DaliExt_KeyRouterUnSetKeyList", CallingConvention = CallingConvention.Cdecl)]
            internal static extern bool UnSetKeyList(IntPtr ecoreWindow);

            static bool ready;

            /// <summary>Grabs (or, with grab false, releases) one key for the window in the mode.</summary>
            internal static bool Apply(Tizen.NUI.Window window, string keyName, TVKeyGrabModes mode, bool grab)
            {
                if (!ready)
                {
                    ready = Initialize();
                }
                if (!ready)
                {
                    return false;
                }
                ResetKeyList();
                if (!AddKey(keyName, (int)mode))
                {
                    return false;
                }
                IntPtr handle = window.GetNativeWindowHandler();
                return grab ? SetKeyList(handle) : UnSetKeyList(handle);
            }
        }
    }
}
