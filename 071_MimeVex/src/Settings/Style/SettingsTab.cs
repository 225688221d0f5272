/*
 * Sizes for the settings tab and its items, which share width 59. Width fits the children and
 * height follows the parent proportionally.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Settings.Style
{
    public static class SettingsTab
    {
        public static readonly UnitSize TabSize = new UnitSize(59, 119);
        public static readonly UnitSize ItemSize = new UnitSize(59, 10);
        public static readonly ResizePolicyTypes WidthResizePolicy = ResizePolicyTypes.FitToChildContents;
        public static readonly ResizePolicyTypes HeightResizePolicy = ResizePolicyTypes.ProportionalToParentDependent;
    }
}
