namespace Tizen.TV.FLUX.Component
{
    public static partial class Constant
    {
        /// <summary>Preset names of the basic components.</summary>
        public static class Style
        {
            public const string StyleButton1 = "C_ButtonBasicText_01";
            public const string StyleTextBoxSingleLine1 = "C_TextBoxSingleLine_01";
            public const string StyleTextBoxMultiLine1 = "C_TextBoxMultiLine_01";
            public const string StyleCheckBox1 = "C_CheckBox_01";
        }

        /// <summary>Text weights by font name.</summary>
        public static class FontAttribute
        {
            public const string QuavilorOneUI400 = "QuavilorOneUI400";
            public const string QuavilorOneUI500 = "QuavilorOneUI500";
            public const string QuavilorOneUI700 = "QuavilorOneUI700";
        }

        /// <summary>Keys of a component's ThemeColor.</summary>
        public static class ThemeColor
        {
            public const string TextColor = "TextColor";
        }

        /// <summary>Sub device types (as the IoT cloud names them) the apps tell apart.</summary>
        public static class SDev
        {
            public const string LIGHT = "oic.d.light";
            public const string BLIND = "oic.d.blind";
            public const string ROBOT = "oic.d.robotcleaner";
        }
    }
}
