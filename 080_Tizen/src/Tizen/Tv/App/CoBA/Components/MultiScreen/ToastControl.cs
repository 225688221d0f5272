namespace Tizen.Tv.App.CoBA.Components.MultiScreen.Toast
{
    /// <summary>
    /// The toast times the launch facade shows its toasts for, in seconds, as
    /// ToastPopupControl.ShowToastPopup takes them (its default is 3).
    /// </summary>
    public static class ToastControl
    {
        public enum ToastTimer
        {
            SHORT_TIMER = 3,
            LONG_TIMER = 5,
        }
    }
}

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    /// <summary>
    /// Dialog times of the launch facade's popups. The CoBA message box has no time of its own:
    /// the value goes where the facade passes it.
    /// </summary>
    public enum Timeout
    {
        MESSAGE_DIALOG_TIMEOUT_5S = 5,
    }
}
