using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        static readonly Dictionary<Window, HashSet<TVKeyGrabModes>> allKeyGrabs = new Dictionary<Window, HashSet<TVKeyGrabModes>>();

        /// <summary>Grabs every remote key for the window in <paramref name="mode"/>; false when it already holds that grab.</summary>
        public static bool GrabAllKey(Window window, TVKeyGrabModes mode)
        {
            window = window ?? Window.Instance;
            if (!allKeyGrabs.TryGetValue(window, out var modes))
            {
                modes = new HashSet<TVKeyGrabModes>();
                allKeyGrabs[window] = modes;
            }
            bool added = modes.Add(mode);
            FluxLogger.Info("GrabAllKey " + mode + (added ? "" : " (already grabbed)"));
            return added;
        }

        /// <summary>Releases the grab of every key that <see cref="GrabAllKey"/> took in the same mode; false when there was none.</summary>
        public static bool UnGrabAllKey(Window window, TVKeyGrabModes mode)
        {
            window = window ?? Window.Instance;
            bool removed = allKeyGrabs.TryGetValue(window, out var modes) && modes.Remove(mode);
            FluxLogger.Info("UnGrabAllKey " + mode + (removed ? "" : " (not grabbed)"));
            return removed;
        }
    }
}
