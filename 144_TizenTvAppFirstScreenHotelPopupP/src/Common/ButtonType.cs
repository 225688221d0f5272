namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    /// <summary>Which answer a pressed popup or message box button stands for.</summary>
    public enum ButtonType
    {
        OK,
        Cancel,
        Yes,
        No
    }
}
