namespace Tizen.TV.ScreenOnScreen.MVPreviewData
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class MVPreviewData
    {
    }
}
