using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public static partial class TVWindow
    {
        static readonly Dictionary<Window, Dictionary<string, TVKeyGrabModes>> grabs = new Dictionary<Window, Dictionary<string, TVKeyGrabModes>>();

        /// <summary>Keeps what the window holds: a key grabbed (or released) in a mode. Always true.</summary>
        static bool Grabbed(Window window, string keyName, TVKeyGrabModes mode, bool grabbed)
        {
            if (!grabs.TryGetValue(window, out var keys))
            {
                grabs[window] = keys = new Dictionary<string, TVKeyGrabModes>();
            }
            if (grabbed)
            {
                keys[keyName] = mode;
            }
            else if (keys.TryGetValue(keyName, out var held) && held == mode)
            {
                keys.Remove(keyName);
            }
            return true;
        }

        /// <summary>Releases every key the window grabbed in <paramref name="mode"/>; false when one of them is refused.</summary>
        public static bool UnGrabAllKey(Window window, TVKeyGrabModes mode)
        {
            if (window == null || !grabs.TryGetValue(window, out var keys))
            {
                return window != null;
            }
            bool all = true;
            foreach (var key in keys.Where(k => k.Value == mode).Select(k => k.Key).ToList())
            {
                all &= UnGrabKey(window, key, mode);
            }
            return all;
        }
    }
}
