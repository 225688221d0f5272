using System.Diagnostics;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// The progress of one timed motion: started by SetDuration, done once its duration has passed
    /// (a motion never started, or of duration 0, is done). motionName tells which way it runs.
    /// </summary>
    internal struct SRatio
    {
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();

        public CurveType curveType;
        public string motionName;
        public long startMs;
        public uint durationMs;

        public void SetDuration(int duration, CurveType curve)
        {
            SetDuration(duration < 0 ? 0u : (uint)duration, curve);
        }

        public void SetDuration(uint duration, CurveType curve)
        {
            curveType = curve;
            startMs = Clock.ElapsedMilliseconds;
            durationMs = duration;
        }

        public bool FlagDone()
        {
            return durationMs == 0 || Clock.ElapsedMilliseconds - startMs >= durationMs;
        }
    }
}
