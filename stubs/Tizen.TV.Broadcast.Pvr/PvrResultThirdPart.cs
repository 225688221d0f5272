// Stand-in for the TV's recorder service: the result of a recording that another app started,
// as the recorder tells its listeners (none is told here: no recording starts during a run).
namespace Tizen.TV.Broadcast.Pvr.Types
{
    public class PvrResultThirdPart
    {
        public PsMethodThird method;
        public PsCMD cmd;
        public ulong serviceId;
        public int result;
    }

    /// <summary>How the recording was asked for: a broadcaster's scheduled recording.</summary>
    public enum PsMethodThird
    {
        NONE = 0,
        BROADCASTER_NORMAL_REC,
    }

    /// <summary>What happened to the recording: it started.</summary>
    public enum PsCMD
    {
        NONE = 0,
        BRR_START,
    }
}
