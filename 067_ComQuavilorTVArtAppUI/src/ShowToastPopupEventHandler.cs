/*
 * Opens a toast popup whose message is the "text" item of the event message. A missing message or
 * item gives null text, and a non-string item makes the cast throw.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ShowToastPopupEventHandler : DataEventHandlerBase
    {
        public ShowToastPopupEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo
            {
                message = (string)args.GetMessage()?.GetItem("text")
            }));
        }
    }
}
