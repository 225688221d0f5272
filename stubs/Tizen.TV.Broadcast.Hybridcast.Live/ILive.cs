// Stand-in for the live TV part of the TV's Hybridcast service: what an app tells it is printed
// (`hybridcast: ...`).
using System.Collections.Generic;
using StubHost;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    public interface ILive
    {
        /// <summary>Tells live TV that the preview downloader of appId has finished.</summary>
        void NotifyPreviewDownloaderFinish(string appId);

        /// <summary>The featured live channels for an activity (none: the TV has no live service).</summary>
        bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels);

        /// <summary>The activity (set-top box service) on an input; none here (-1): no box is known.</summary>
        bool GetLiveContentActivityByTVSourceAndTVMode(Source source, int externalInputId, int presetNumber, out LiveContentActivity activity);

        /// <summary>The channels the set-top box of an activity can tune (none here).</summary>
        bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels);

        /// <summary>The programme on air at a time (Unix seconds) on a channel's programme source; none here.</summary>
        bool GetLiveProgramByProgramSourceID(LiveContentActivity activity, string programSourceId, ulong time, out LiveProgramAttribute program);
    }

    internal class LiveAPI : ILive
    {
        public void NotifyPreviewDownloaderFinish(string appId)
        {
            Host.Print("hybridcast", "NotifyPreviewDownloaderFinish " + appId);
        }

        public bool GetFeaturedChannels(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
        {
            channels = new List<LiveChannelAttribute>();
            return true;
        }

        public bool GetLiveContentActivityByTVSourceAndTVMode(Source source, int externalInputId, int presetNumber, out LiveContentActivity activity)
        {
            activity = (LiveContentActivity)(-1);
            return false;
        }

        public bool GetTunableChannelList(LiveContentActivity activity, out List<LiveChannelAttribute> channels)
        {
            channels = new List<LiveChannelAttribute>();
            return true;
        }

        public bool GetLiveProgramByProgramSourceID(LiveContentActivity activity, string programSourceId, ulong time, out LiveProgramAttribute program)
        {
            program = new LiveProgramAttribute { ProgramSourceID = programSourceId ?? "" };
            return false;
        }
    }
}
