/*
 * Reports a started download as an InstallStart content event, but only when full-screen info can
 * be read.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedDownloadStartedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedDownloadStartedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            if(DataAPI.GetFullScreenInfo(out var info))
            {
                // Unlike the success and failure events, this one passes the whole content object
                // as EvtParam rather than the ID as EvtMessage.
                ContentEvent.ContentEventArgs ce = new ContentEvent.ContentEventArgs
                {
                    EvtType = ContentEvent.ContentEventTypes.InstallStart,
                    EvtParam = info.Content
                };
                ContentEvent.NotiContentEvent(this, ce);
            }
        }
    }
}
