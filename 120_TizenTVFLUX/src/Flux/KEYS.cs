namespace Tizen.TV.FLUX
{
    /// <summary>The names of the remote's keys as FLUX key events carry them.</summary>
    public static class KEYS
    {
        public const string Return = "Return";
        public const string XF86Back = "XF86Back";
        public const string Left = "Left";
        public const string Right = "Right";
        public const string Up = "Up";
        public const string Down = "Down";
        public const string XF86Exit = "XF86Exit";
    }
}
