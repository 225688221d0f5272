using System;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Preset of a horizontal bar (a slider's or progress bar's track): CreateBarH makes the bar's
    /// view of the given view type and hangs it as the preset's element "Bar"; theme colour names kept.
    /// </summary>
    public partial class BarHBase : PresetBase
    {
        public string ThemeColorChip { get; set; }

        public string ThemeColorPreset { get; set; }

        public View Bar { get; private set; }

        public View CreateBarH(Type viewType)
        {
            Bar = Activator.CreateInstance(viewType) as View;
            if (Bar != null)
            {
                Bar.Name = "Bar";
            }
            return Bar;
        }
    }

    /// <summary>Preset of the bar's current-value indicator; theme colour names kept.</summary>
    public partial class BarHCurrent : PresetBase
    {
        public string ThemeColorChip { get; set; }

        public string ThemeColorPreset { get; set; }
    }
}
