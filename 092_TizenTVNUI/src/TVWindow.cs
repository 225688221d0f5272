using System;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's extras for a UI window: grabbing remote keys for it through the key router
    /// (Interop.KeyRouter). A grab builds a one-key list and applies it to the window; releasing
    /// builds the same list and unsets it, so a key is released in the mode it was grabbed in.
    /// </summary>
    public static partial class TVWindow
    {
        static bool routerReady;

        static bool EnsureRouter()
        {
            if (!routerReady)
            {
                routerReady = Interop.KeyRouter.Initialize();
            }
            return routerReady;
        }

        /// <summary>Grabs the key for the window; false when the router refuses it.</summary>
        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            if (window == null || string.IsNullOrEmpty(keyName) || !EnsureRouter())
            {
                return false;
            }
            Interop.KeyRouter.ResetKeyList();
            if (!Interop.KeyRouter.AddKey(keyName, (int)mode))
            {
                return false;
            }
            return Interop.KeyRouter.SetKeyList(window.GetNativeWindowHandler()) && Grabbed(window, keyName, mode, true);
        }

        /// <summary>Releases a key grabbed with GrabKey in the same mode.</summary>
        public static bool UnGrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            if (window == null || string.IsNullOrEmpty(keyName) || !EnsureRouter())
            {
                return false;
            }
            Interop.KeyRouter.ResetKeyList();
            if (!Interop.KeyRouter.AddKey(keyName, (int)mode))
            {
                return false;
            }
            return Interop.KeyRouter.UnSetKeyList(window.GetNativeWindowHandler()) && Grabbed(window, keyName, mode, false);
        }

        /// <summary>Lets every remote key pass the window by (to the windows under it); false when the router refuses.</summary>
        public static bool IgnoreKeyEvent(Window window)
        {
            if (window == null || !EnsureRouter())
            {
                return false;
            }
            return Interop.KeyRouter.RegisterIgnoreAllKey(window.GetNativeWindowHandler());
        }
    }
}
