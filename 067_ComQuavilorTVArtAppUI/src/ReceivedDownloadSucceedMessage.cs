/*
 * Reports a finished download as an InstallSuccess content event carrying the current content ID;
 * nothing is raised without full-screen info.
 */
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedDownloadSucceedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedDownloadSucceedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            if(DataAPI.GetFullScreenInfo(out var info))
            {
                ContentEvent.ContentEventArgs ce = new ContentEvent.ContentEventArgs
                {
                    EvtType = ContentEvent.ContentEventTypes.InstallSuccess,
                    EvtMessage = info.Content.ContentID
                };
                ContentEvent.NotiContentEvent(this, ce);
            }
        }
    }
}
