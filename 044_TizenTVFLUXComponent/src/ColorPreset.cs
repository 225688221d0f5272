using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A colour preset: the colour chip a component takes in each state (StateUtility names, e.g.
    /// Normal, NormalFocused), registered by name with ColorPresetManager.
    /// </summary>
    public partial class ColorPreset
    {
        public Dictionary<string, object> ColorPresetSet { get; } = new Dictionary<string, object>();

        /// <summary>Preset names.</summary>
        public const string Info1100 = "CP_Info1100";
    }
}
