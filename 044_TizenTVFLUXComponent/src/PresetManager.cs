using System;
using System.Collections.Concurrent;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Presets an app registers under a preset name (its own look for a FLUX preset name, e.g.
    /// "C_VerticalCard_01"); a component made with that name loads the registered class before any
    /// class found by the name. Registering the name again replaces the class.
    /// </summary>
    public static partial class PresetManager
    {
        static readonly ConcurrentDictionary<string, Type> registered = new ConcurrentDictionary<string, Type>();

        public static void RegisterPreset(string presetName, Type presetType)
        {
            if (string.IsNullOrEmpty(presetName) || presetType == null || !typeof(PresetBase).IsAssignableFrom(presetType))
            {
                FluxLogger.Error("RegisterPreset: " + presetName + " needs a PresetBase class");
                return;
            }
            registered[presetName] = presetType;
        }

        /// <summary>The class registered under <paramref name="presetName"/>, or null.</summary>
        internal static Type GetPreset(string presetName)
            => presetName != null && registered.TryGetValue(presetName, out var type) ? type : null;
    }
}
