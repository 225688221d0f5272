namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// FLUX sizes in units (F1 ... F33: that many units, also a text size in points), the text
    /// weights by their plain names and the least value of a progress bar, as the Edenview
    /// plug-in's (116) video tile names them.
    /// </summary>
    public static partial class Constant
    {
        public const int F1 = 1;
        public const int F2 = 2;
        public const int F3 = 3;
        public const int F4 = 4;
        public const int F5 = 5;
        public const int F7 = 7;
        public const int F8 = 8;
        public const int F9 = 9;
        public const int F10 = 10;
        public const int F12 = 12;
        public const int F16 = 16;
        public const int F32 = 32;
        public const int F33 = 33;

        public const string BOLD = "QuavilorOneUI700";
        public const string MEDIUM = FontStyle.QuavilorOneUI_500;

        public const int MIN_VALUE_0 = 0;
    }

    /// <summary>The names of the kinds of input (the keys of Component.InputEnabler).</summary>
    public static class InputEnabler
    {
        public const string INPUT_TOUCH = nameof(InputType.Touch);
        public const string INPUT_TAP = nameof(InputType.Tap);
    }
}
