namespace Tizen.TV.FLUX.Component
{
    /// <summary>Preset names of the basic components (ElementStyle.C_TextBoxSingleLine_01 ...).</summary>
    public static partial class ElementStyle
    {
        public const string C_ButtonBasicText_01 = "C_ButtonBasicText_01";
        public const string C_TextBoxSingleLine_01 = "C_TextBoxSingleLine_01";
        public const string C_TextBoxMultiLine_01 = "C_TextBoxMultiLine_01";
        public const string I_DividerV_Shadow = "I_DividerV_Shadow";
    }

    /// <summary>Text weights by font name.</summary>
    public static partial class FontStyle
    {
        public const string QuavilorOneUI_400 = "QuavilorOneUI400";
        public const string QuavilorOneUI_500 = "QuavilorOneUI500";
        public const string QuavilorOneUI_600 = "QuavilorOneUI600";
    }

    /// <summary>Text weights by font name.</summary>
    public static partial class FontWeightInfo
    {
        public const string QuavilorOneUI500 = "QuavilorOneUI500";
        public const string QuavilorOneUI600 = "QuavilorOneUI600";
    }

    /// <summary>Colour chip names.</summary>
    public static partial class ColorStyle
    {
        public const string CC_Basic1100 = "CC_Basic1100";
        public const string CC_Basic180 = "CC_Basic180";
    }

    /// <summary>Colour chip names.</summary>
    public static partial class ColorChipInfo
    {
        public const string Basic1100 = "CC_Basic1100";
    }

    /// <summary>Colour preset names.</summary>
    public static partial class ColorPresetInfo
    {
        public const string Info2100 = "CP_Info2100";
        public const string Info260 = "CP_Info260";
    }

    /// <summary>Keys of a component's ThemeColor.</summary>
    public static partial class ComponentThemeColorKey
    {
        public const string TextColor = "TextColor";
    }

    /// <summary>A popup's text (PopupBase.MessageOverflowOption values).</summary>
    public static partial class PopupText
    {
        public static class OverflowOptions
        {
            public const int Wrap = TextBox.OverflowOptions.Wrap;
        }
    }
}

namespace Tizen.TV.FLUX
{
    /// <summary>Text weights by font name.</summary>
    public static partial class StyleTextWeights
    {
        public const string QUAVILORONEUI_600 = "QuavilorOneUI600";
    }
}
