namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>The TV font's weights the hotel home's texts are drawn with (TextBox.TextWeight names).</summary>
    internal static class CustomFontWeight
    {
        public const string QuavilorOneUI_400 = "QuavilorOneUI_400";
        public const string QuavilorOneUI_600 = "QuavilorOneUI_600";
        public const string QuavilorOneUI_700 = "QuavilorOneUI_700";
    }

    /// <summary>The colour preset of the hotel home's texts (TextBox.ThemeTextColorPreset names).</summary>
    internal static class CustomTextColor
    {
        public const string CP_Info1100 = "CP_Info1100";
    }
}
