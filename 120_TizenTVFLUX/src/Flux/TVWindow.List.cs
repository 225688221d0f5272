using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        static readonly Dictionary<Window, int> resourceIds = new Dictionary<Window, int>();

        /// <summary>Grabs each key of the list in its mode (<see cref="GrabKey"/>); false when any grab failed.</summary>
        public static bool GrabKeyList(this Window window, IEnumerable<KeyValuePair<string, TVKeyGrabModes>> keyList)
        {
            bool all = true;
            foreach (var key in keyList)
            {
                all &= GrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        /// <summary>Releases each key of the list that was grabbed in its mode (<see cref="UnGrabKey"/>).</summary>
        public static bool UnGrabKeyList(this Window window, IEnumerable<KeyValuePair<string, TVKeyGrabModes>> keyList)
        {
            bool all = true;
            foreach (var key in keyList)
            {
                all &= UnGrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        /// <summary>The window's resource id in the window manager: one a window, in the order they are asked for.</summary>
        public static int GetResourceID(this Window window)
        {
            window ??= Window.Instance;
            lock (resourceIds)
            {
                if (!resourceIds.TryGetValue(window, out int id))
                {
                    resourceIds[window] = id = resourceIds.Count + 1;
                }
                return id;
            }
        }
    }
}
