// Stand-in for the TV's Hybridcast (broadcast and web) service: the factory of its API objects.
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;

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

        static readonly IServiceFinder serviceFinder = new ServiceFinderAPI();

        public static IServiceFinder GetServiceFinderAPI()
        {
            return serviceFinder;
        }

        static readonly IThumbnail thumbnail = new ThumbnailAPI();

        public static IThumbnail GetThumbnailAPI()
        {
            return thumbnail;
        }
    }
}
