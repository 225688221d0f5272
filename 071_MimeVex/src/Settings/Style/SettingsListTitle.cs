/*
 * Text style values for settings list titles: unit height, point size, theme color chip and weight
 * name.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.Settings.Style
{
    public static class SettingsListTitle
    {
        public static readonly int UnitSizeHeight = 6;
        public static readonly int PointSize = Constant.T28;
        public static readonly string ThemeTextColorChip = "CC_Basic170";
        public static readonly string TextWeight = "QuavilorOneUI_600";
    }
}
