/*
 * Carries one player notification to subscribers. It holds the event type, player state,
 * end-of-media flag, error, position and duration. The constructor gives the numeric and flag
 * fields known starting values, and ToString puts every field on one line for logging.
 */
using Newtonsoft.Json.Linq;
using Tizen.Multimedia;
using NMM = Tizen.Multimedia;

namespace VoiceMusic.Player
{
    public class MusicPlayerEventArgs : System.EventArgs
    {
        public PlayerEventType Type { get; set; }
        public PlayerState State { get; set; }
        public bool EndOfMedia { get; set; }
        public PlayerError Error { get; set; }
        public long Position { get; set; }
        public long Duration { get; set; }
        /// <summary>
        /// The enum properties Type, State and Error are not set here, so they keep their default
        /// values until the sender assigns them.
        /// </summary>
        public MusicPlayerEventArgs()
        {
            EndOfMedia = false;
            Position = 0;
            Duration = 0;
        }

        public override string ToString()
        {
            return "" +
                "Type:" + Type.ToString() +
                "  State:" + State.ToString() +
                "  EndOfMedia:" + EndOfMedia.ToString() +
                "  Error:" + Error.ToString() +
                "  Position:" + Position.ToString() +
                "  Duration:" + Duration.ToString();
        }
    }
}
