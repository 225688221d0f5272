// Stand-in for the TV's Hybridcast (broadcast and web) service: the factory of its API objects.
using Tizen.TV.Broadcast.Hybridcast.Live;

namespace Tizen.TV.Broadcast.Hybridcast
{
    public static class HybridcastAPIFactory
    {
        static readonly ILive live = new LiveAPI();

        public static ILive GetLiveAPI()
        {
            return live;
        }
    }
}
