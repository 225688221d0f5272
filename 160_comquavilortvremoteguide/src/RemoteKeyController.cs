// Written for PageManager, which has the guide's window take the remote's keys through it once the
// first page shows and hand them back on a Home press from the floating menu; it holds no copy.
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// The remote keys the guide's window grabs while it shows (Home, so that the guide's pages
    /// see it before the home app does), and their hand-back.
    /// </summary>
    public static class RemoteKeyController
    {
        private static readonly List<string> keys = new List<string>();

        /// <summary>The keys to grab.</summary>
        public static void Init()
        {
            keys.Clear();
            keys.Add("XF86Home");
        }

        /// <summary>The window gets the keys ahead of the other grabbers.</summary>
        public static void GrabKeys()
        {
            foreach (var key in keys)
            {
                bool ok = TVWindow.GrabKey(Window.Instance, key, TVKeyGrabModes.TopPosition);
                Logger.Info("GrabKey " + key + " : " + ok);
            }
        }

        /// <summary>Home is shared again: it reaches the home app as well.</summary>
        public static void HomeKeyShared()
        {
            TVWindow.UnGrabKey(Window.Instance, "XF86Home", TVKeyGrabModes.TopPosition);
            TVWindow.GrabKey(Window.Instance, "XF86Home", TVKeyGrabModes.Shared);
            Logger.Info("Home key shared");
        }

        /// <summary>The floating menu's keys pass by the guide: its other grabs are given up.</summary>
        public static void ByPassFloatingMenuKeyEvents()
        {
            foreach (var key in keys)
            {
                if (key != "XF86Home")
                {
                    TVWindow.UnGrabKey(Window.Instance, key, TVKeyGrabModes.TopPosition);
                }
            }
            Logger.Info("Floating menu keys bypassed");
        }
    }
}
