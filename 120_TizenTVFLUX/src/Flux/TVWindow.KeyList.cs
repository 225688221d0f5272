using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        /// <summary>Grabs each key of the list in its mode (<see cref="GrabKey"/>); false when one of them was not grabbed.</summary>
        public static bool GrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keyList)
        {
            bool all = true;
            foreach (var key in keyList)
            {
                all &= GrabKey(window, key.Key, key.Value);
            }
            return all;
        }

        /// <summary>Releases each key of the list in its mode (<see cref="UnGrabKey"/>); false when one of them was not held so.</summary>
        public static bool UnGrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keyList)
        {
            bool all = true;
            foreach (var key in keyList)
            {
                all &= UnGrabKey(window, key.Key, key.Value);
            }
            return all;
        }
    }
}
