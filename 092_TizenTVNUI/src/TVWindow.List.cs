using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public static partial class TVWindow
    {
        /// <summary>Grabs each key of the list in its mode (GrabKey); false when any grab was refused.</summary>
        public static bool GrabKeyList(Window window, IEnumerable<KeyValuePair<string, TVKeyGrabModes>> keyList)
        {
            bool all = true;
            foreach (var key in keyList)
            {
                all &= GrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        /// <summary>Releases each key of the list in its mode (UnGrabKey); false when any release was refused.</summary>
        public static bool UnGrabKeyList(Window window, IEnumerable<KeyValuePair<string, TVKeyGrabModes>> keyList)
        {
            bool all = true;
            foreach (var key in keyList)
            {
                all &= UnGrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        /// <summary>The window gets its keys again after IgnoreKeyEvent; false when the router refuses.</summary>
        public static bool ReceiveKeyEvent(Window window)
        {
            if (window == null || !EnsureRouter())
            {
                return false;
            }
            return Interop.KeyRouter.UnRegisterIgnoreAllKey(window.GetNativeWindowHandler());
        }
    }
}
