/*
 * Reports a failed content play as an InstallError content event carrying the current content ID
 * and a ContentCryptoFailPopup.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedContentPlayFailedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedContentPlayFailedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            // No event is raised when the full-screen info cannot be read.
            if(DataAPI.GetFullScreenInfo(out var info))
            {
                ContentEvent.ContentEventArgs ce = new ContentEvent.ContentEventArgs
                {
                    EvtType = ContentEvent.ContentEventTypes.InstallError,
                    EvtMessage = info.Content.ContentID,
                    EvtParam = new ContentCryptoFailPopup()
                };
                ContentEvent.NotiContentEvent(this, ce);
            }
        }
    }
}
