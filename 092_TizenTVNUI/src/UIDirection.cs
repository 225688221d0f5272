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
    }
}
