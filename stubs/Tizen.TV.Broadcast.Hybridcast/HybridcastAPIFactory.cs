// Stand-in for the TV's Hybridcast (broadcast and web) service: the factory of its API objects.
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public static class HybridcastAPIFactory
    {
        static readonly ILive live = new LiveAPI();

        public static ILive GetLiveAPI()
        {
            return live;
        }

        static readonly IEventSubscriber eventSubscriber = new EventSubscriberAPI();

        public static IEventSubscriber GetEventSubscriber()
        {
            return eventSubscriber;
        }

        static readonly ITVPlus tvPlus = new TVPlusAPI();

        public static ITVPlus GetTVPlusAPI()
        {
            return tvPlus;
        }
    }
}
