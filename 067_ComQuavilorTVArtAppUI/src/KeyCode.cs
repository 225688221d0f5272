using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>Remote key names (Key.KeyPressedName) the art app compares with. The app's own:
    /// under Tizen.TV.FLUX it would clash with the window's KeyCode in parts that use both.</summary>
    internal static class KeyCode
    {
        public const string Left = KEYS.Left;
        public const string Right = KEYS.Right;
    }
}
