namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    /// <summary>
    /// How much the backdrop behind an overlay popup hides the screen: not at all (Transparent),
    /// a dark grey at 40% (Dim) or at 80% (Gray).
    /// </summary>
    public enum BackgroundOpacity
    {
        Transparent,
        Dim,
        Gray
    }
}
