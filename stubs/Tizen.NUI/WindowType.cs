// Stand-in for the UI toolkit's window kinds (Tizen.NUI.WindowType) and the levels a notification
// window stands at above the others (Tizen.NUI.NotificationLevel): kept on the window, not acted on.
namespace Tizen.NUI
{
    public enum WindowType
    {
        Normal,
        Notification,
        Dialog,
    }

    public enum NotificationLevel
    {
        None,
        Base,
        Medium,
        High,
        Top,
    }
}
