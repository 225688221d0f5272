/*
 * Raises a FirstRenderFinished content event with no payload whenever the content app reports its
 * first rendering.
 */
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedFirstRenderingFinishedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedFirstRenderingFinishedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            ContentEvent.ContentEventArgs ce = new ContentEvent.ContentEventArgs
            {
                EvtType = ContentEvent.ContentEventTypes.FirstRenderFinished
            };
            ContentEvent.NotiContentEvent(this, ce);
        }
    }
}
