/*
 * Raises a ContentPrepared content event with no message or parameter; both the PrepareContent and
 * Prepare8KContent strings are routed here.
 */
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ReceivedContentPreparedMessage : ReceivedMessageHandlerBase
    {
        public ReceivedContentPreparedMessage(string type, Bundle message) : base(type, message) { }

        public override void Invoke()
        {
            ContentEvent.ContentEventArgs ce = new ContentEvent.ContentEventArgs
            {
                EvtType = ContentEvent.ContentEventTypes.ContentPrepared
            };
            ContentEvent.NotiContentEvent(this, ce);
        }
    }
}
