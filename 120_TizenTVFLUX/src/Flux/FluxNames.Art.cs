namespace Tizen.TV.FLUX
{
    // Names under Tizen.TV.FLUX the art app (067) uses: unit counts, theme attribute and preset
    // names, colour chips, template types.

    public static partial class ColorChips
    {
        public const string CC_Basic1100 = "CC_Basic1100";
    }

    public static partial class ThemeUtil
    {
        public static class TextBox
        {
            public const string TextColor = "TextColor";
            public const string TextBoxSingleLine01 = "C_TextBoxSingleLine_01";
        }
    }

    /// <summary>Unit counts (1 unit = 8 px on a 1920x1080 window; the window is 240x135 units).</summary>
    public static partial class UnitUtil
    {
        public const int Unit1 = 1;
        public const int Unit2 = 2;
        public const int Unit4 = 4;
        public const int Unit111 = 111;
        public const int Unit135 = 135;
        public const int Unit211 = 211;
        public const int Unit240 = 240;
    }

    /// <summary>Template types (Template's layout of areas).</summary>
    public static partial class TemplateTypes
    {
        public const string BigImage1 = "BigImage1";
    }
}
