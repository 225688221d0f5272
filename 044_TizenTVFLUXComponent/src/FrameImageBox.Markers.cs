namespace Tizen.TV.FLUX.Component
{
    public partial class FrameImageBox
    {
        /// <summary>The markers of the animation file that bound the frames Play runs (kept; the frames stay as set).</summary>
        public (string Start, string End) FrameMarkers { get; private set; }

        /// <summary>Runs the frames between two markers of the animation file; <paramref name="showMinFrame"/> shows the first now (the remote guide, 160, gives the markers only).</summary>
        public void SetMinandMaxFrameByMarker(string startMarker, string endMarker, bool showMinFrame = false)
        {
            FrameMarkers = (startMarker, endMarker);
            if (showMinFrame)
            {
                CurrentFrameIndex = MinFrame;
            }
        }
    }
}
