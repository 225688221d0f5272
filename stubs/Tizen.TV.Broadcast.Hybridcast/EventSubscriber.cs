// Stand-in for the TV's Hybridcast (broadcast and web) service: its event subscription API. The
// stand-in never has events of its own to send; it keeps the handler and the subscribed events.
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public enum HybridcastEvent
    {
        kEvent_ThumbnailDownloadComplete,
        Ciap3DownloadFinished,
    }

    public delegate void HybridcastEventHandler(HybridcastEvent eventName, int param1, int param2, int param3);

    public interface IEventSubscriber
    {
        void SetEventHandler(HybridcastEventHandler handler);

        void SubscribeEvent(HybridcastEvent eventType);

        void UnsubscribeEvent(HybridcastEvent eventType);
    }

    internal class EventSubscriberAPI : IEventSubscriber
    {
        internal HybridcastEventHandler handler;
        internal readonly HashSet<HybridcastEvent> subscribed = new HashSet<HybridcastEvent>();

        public void SetEventHandler(HybridcastEventHandler handler)
        {
            this.handler = handler;
        }

        public void SubscribeEvent(HybridcastEvent eventType)
        {
            lock (subscribed)
            {
                subscribed.Add(eventType);
            }
        }

        public void UnsubscribeEvent(HybridcastEvent eventType)
        {
            lock (subscribed)
            {
                subscribed.Remove(eventType);
            }
        }
    }
}
