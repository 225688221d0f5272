namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>The buttons a message box or popup window has, in order.</summary>
    public enum MessageBoxButton
    {
        OK,
        Cancel,
        OKCancel,
        YesNoCancel,
        YesNo,
    }
}
