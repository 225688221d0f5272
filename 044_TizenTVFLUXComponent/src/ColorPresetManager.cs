using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The colour presets by name (what ThemeColor[...].ColorPreset names).</summary>
    public static partial class ColorPresetManager
    {
        static readonly Dictionary<string, ColorPreset> presets = new Dictionary<string, ColorPreset>();

        public static void RegisterColorPreset(string name, ColorPreset preset)
        {
            lock (presets)
            {
                presets[name] = preset;
            }
        }

        /// <summary>The preset registered under the name, null when none is.</summary>
        public static ColorPreset GetColorPreset(string name)
        {
            lock (presets)
            {
                return presets.TryGetValue(name ?? "", out var preset) ? preset : null;
            }
        }
    }
}
