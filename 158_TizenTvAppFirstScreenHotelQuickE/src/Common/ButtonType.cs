namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>Which answer a pressed message box button stands for.</summary>
    public enum ButtonType
    {
        OK,
        Cancel,
        Yes,
        No,
    }
}
