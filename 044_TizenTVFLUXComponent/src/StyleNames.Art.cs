namespace Tizen.TV.FLUX.Component
{
    // Style, colour-chip, font-weight and preset names under the names the art app (067) uses.
    // Names are kept by the components (nothing is drawn).

    /// <summary>Colour chips (CC_...) and colour presets (CP_...).</summary>
    public static partial class DesignColors
    {
        public const string CC_Basic200 = "CC_Basic200";
        public const string CC_Basic1100 = "CC_Basic1100";
        public const string CC_Lifestyle_Vibe = "CC_Lifestyle_Vibe";
        public const string CP_Info170 = "CP_Info170";
        public const string CP_Info1100 = "CP_Info1100";
        public const string CP_Info2100 = "CP_Info2100";
    }

    /// <summary>Font weights (TextBox.TextWeight).</summary>
    public static partial class QuavilorOneWeight
    {
        public const string QuavilorOneUI_400 = FontStyle.QuavilorOneUI_400;
        public const string QuavilorOneUI_600 = FontStyle.QuavilorOneUI_600;
    }

    public static partial class TextWeights
    {
        public const string QuavilorOneUI700 = "QuavilorOneUI700";
    }

    public static partial class GlobalResourceManager
    {
        public const string QUAVILORONEUI_400 = FontStyle.QuavilorOneUI_400;
        public const string QUAVILORONEUI_700 = "QuavilorOneUI700";
    }

    public static partial class StyleName
    {
        public static class Weight
        {
            public const string QuavilorOneUI_400 = FontStyle.QuavilorOneUI_400;
        }
    }

    /// <summary>Component presets.</summary>
    public static partial class FluxTemplate
    {
        public const string CTextBoxSingleLine01 = "C_TextBoxSingleLine_01";
        public const string CTextBoxMultiLine01 = "C_TextBoxMultiLine_01";
        public const string CButtonBasicText01 = "C_ButtonBasicText_01";
    }

    /// <summary>TextBox.OverflowOption values under other names.</summary>
    public static partial class TextLayout
    {
        public static class Overflows
        {
            public const int Ellipsis = global::Tizen.TV.FLUX.Component.TextBox.OverflowOptions.Ellipsis;
        }
    }

    public static partial class TextCommon
    {
        public static class Overflow
        {
            public const int Clip = global::Tizen.TV.FLUX.Component.TextBox.OverflowOptions.Clip;
        }
    }

    public enum OverFlow
    {
        Clip = TextBox.OverflowOptions.Clip,
        Ellipsis = TextBox.OverflowOptions.Ellipsis,
        ScrollHorizontal = TextBox.OverflowOptions.Marquee,
    }

    /// <summary>Remote key names (Key.KeyPressedName).</summary>
    public static partial class KeyValue
    {
        public static class Key
        {
            public const string Left = "Left";
            public const string Right = "Right";
            public const string Up = "Up";
            public const string Down = "Down";
            public const string BackKey = "XF86Back";
        }
    }

    /// <summary>How a root layout treats the area outside its padding (kept on the layout param).</summary>
    public enum MarginAreaPolicy
    {
        LimitToParent,
        NonOverlapMajor,
        Left,
        Right,
        RemainBackground,
        MarginAreaOut,
        ForceUsePadding,
        DimBurnIn,
        Dependent,
        Collapse,
        COMPRESS,
    }

    public partial class FluxLayoutParam
    {
        public MarginAreaPolicy MarginAreaPolicy { get; set; }
    }

    /// <summary>TextBox.OverflowOption values (the art app's folder view, 067).</summary>
    public static partial class OverflowOptions
    {
        public const int Clip = TextBox.OverflowOptions.Clip;
        public const int Ellipsis = TextBox.OverflowOptions.Ellipsis;
        public const int Wrap = TextBox.OverflowOptions.Wrap;
    }

    /// <summary>TextBox.OverflowOption values: Show lets the text run past its box (not cut: clip here).</summary>
    public static partial class TextOverflowOption
    {
        public const int Show = TextBox.OverflowOptions.Clip;
    }

    /// <summary>Font weights under the names the art app's survey uses (TextBox.TextWeight).</summary>
    public static partial class TextWeight
    {
        public const string QUAVILORONEUI_400 = FontStyle.QuavilorOneUI_400;
        public const string QUAVILORONEUI_700 = "QuavilorOneUI700";
    }

    public static partial class Constant
    {
        public const string CC_BASIC_1100 = "CC_Basic1100";
        public const string CC_BASIC_180 = "CC_Basic180";
    }

    public partial class TextBox
    {
        /// <summary>Presets of a single- and a multi-line text box.</summary>
        public const string TextBoxSingleLine = "C_TextBoxSingleLine_01";
        public const string TextBoxMultiLine = "C_TextBoxMultiLine_01";

        public static class ElideEnum
        {
            public const int TrailingEllipsis = OverflowOptions.Ellipsis;
        }

        /// <summary>Theme attribute names.</summary>
        public static class Property
        {
            public const string TextColor = "TextColor";
        }
    }

    public partial class PopupToast
    {
        public const string ResourcePopupToast03 = "C_PopupToast_03";
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class TextBox
    {
        /// <summary>The OverflowOption value of an OverflowOptionType name (the names are the values).</summary>
        public static int OverflowOptionTypesToEnum(int type) => type;
    }
}

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Where a text that overflows its box is cut (TextBox.OverflowOption values).</summary>
    public enum VerticalOverflowOption
    {
        Clip = TextBox.OverflowOptions.Clip,
        End = TextBox.OverflowOptions.Ellipsis,
    }
}
