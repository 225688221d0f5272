/*
 * Reports a failed download as an InstallError content event for the current content, choosing the
 * popup by network state.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedDownloadFailedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedDownloadFailedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            if(DataAPI.GetFullScreenInfo(out var info)) {
                ContentEvent.ContentEventArgs ce = new ContentEvent.ContentEventArgs
                {
                    EvtType = ContentEvent.ContentEventTypes.InstallError,
                    EvtMessage = info.Content.ContentID
                };
                // When disconnected, the popup is NetworkErrorPopup(true); when connected, the
                // failure is shown as ServerMaintenancePopup.
                if (!DataAPI.IsNetworkConnected())
                {
                    ce.EvtParam = new NetworkErrorPopup(true);
                }
                else
                {
                    ce.EvtParam = new ServerMaintenancePopup();
                }
                ContentEvent.NotiContentEvent(this, ce);
            }
        }
    }
}
