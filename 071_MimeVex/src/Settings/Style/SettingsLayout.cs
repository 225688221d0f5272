/*
 * Fixed unit size and resize policies for the settings layout: width follows the parent
 * proportionally, height fits the children.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Settings.Style
{
    public static class SettingsLayout
    {
        public static readonly UnitSize Size = new UnitSize(181, 119);
        public static readonly ResizePolicyTypes WidthResizePolicy = ResizePolicyTypes.ProportionalToParentDependent;
        public static readonly ResizePolicyTypes HeightResizePolicy = ResizePolicyTypes.FitToChildContents;
    }
}
