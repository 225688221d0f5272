namespace Tizen.TV.NUI
{
    /// <summary>The names of the remote's keys as key events carry them.</summary>
    public static class KeyNames
    {
        public const string Up = "Up";
        public const string Down = "Down";
        public const string Left = "Left";
        public const string Right = "Right";
        public const string Return = "Return";
        public const string Back = "XF86Back";
        public const string Exit = "XF86Exit";
        public const string Home = "XF86Home";
        public const string PlayBack = "XF86PlayBack";
    }
}
