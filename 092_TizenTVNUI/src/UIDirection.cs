namespace Tizen.TV.NUI
{
    /// <summary>
    /// The direction the TV's screen texts run in: left to right, or right to left for the
    /// right-to-left menu languages.
    /// </summary>
    public enum UIDirection
    {
        Ltr,
        Rtl,

        // The names the TV's list view (190) and the shortcut overlay (176) use.
        LTR = Ltr,
        RTL = Rtl,
        LEFT_TO_RIGHT = Ltr,
        RIGHT_TO_LEFT = Rtl,
    }
}
