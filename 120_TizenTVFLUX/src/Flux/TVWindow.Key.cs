using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public static partial class TVWindow
    {
        static readonly Dictionary<Window, Dictionary<string, TVKeyGrabModes>> keyGrabs = new Dictionary<Window, Dictionary<string, TVKeyGrabModes>>();

        /// <summary>Grabs one remote key for the window in <paramref name="mode"/>; false when the window already holds it.</summary>
        public static bool GrabKey(this Window window, string keyName, TVKeyGrabModes mode)
        {
            window = window ?? Window.Instance;
            if (!keyGrabs.TryGetValue(window, out var keys))
            {
                keys = new Dictionary<string, TVKeyGrabModes>();
                keyGrabs[window] = keys;
            }
            bool added = keys.TryAdd(keyName, mode) && Interop.KeyRouter.Apply(window, keyName, mode, true);
            FluxLogger.Info("GrabKey " + keyName + " " + mode + (added ? "" : " (already grabbed)"));
            return added;
        }

        /// <summary>Releases a key that <see cref="GrabKey"/> took in the same mode; false when the window does not hold it so.</summary>
        public static bool UnGrabKey(this Window window, string keyName, TVKeyGrabModes mode)
        {
            window = window ?? Window.Instance;
            bool removed = keyGrabs.TryGetValue(window, out var keys) && keys.TryGetValue(keyName, out var held) && held == mode
                && keys.Remove(keyName) && Interop.KeyRouter.Apply(window, keyName, mode, false);
            FluxLogger.Info("UnGrabKey " + keyName + " " + mode + (removed ? "" : " (not grabbed)"));
            return removed;
        }
    }
}
