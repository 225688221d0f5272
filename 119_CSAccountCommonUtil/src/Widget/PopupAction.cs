/*
 * Declares the popup callback, given the back-event type and the popup view.
 */
namespace CSAccount.Common_Util.Widget
{
    public delegate void PopupAction(PopupBackEventType backType, PopupView popupView);
}
