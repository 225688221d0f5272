// Stand-in for the toolkit's vector animation view (Tizen.NUI.BaseComponents.LottieAnimationView):
// an image view whose file is an animation. Called members only; state kept (the frame range by
// marker, loop settings, whether it plays), nothing is drawn or animated.
namespace Tizen.NUI.BaseComponents
{
    public class LottieAnimationView : ImageView
    {
        public enum LoopingModeType
        {
            Restart,
            AutoReverse,
        }

        public LottieAnimationView()
        {
        }

        /// <summary>An animation view drawn at a scale of its size, shown or hidden at first.</summary>
        public LottieAnimationView(float scale, bool shown = true)
        {
            Scale = new Vector3(scale, scale, scale);
            if (!shown)
            {
                Hide();
            }
        }

        public int LoopCount { get; set; } = 1;

        public LoopingModeType LoopingMode { get; set; }

        public bool RedrawInScalingDown { get; set; }

        /// <summary>Whether the animation runs (Play until Stop).</summary>
        public bool IsPlaying { get; private set; }

        /// <summary>The markers that bound the frames it plays (the second is null when one marker names the range).</summary>
        public (string, string) MinMaxFrameMarkers { get; private set; }

        public void SetMinMaxFrameByMarker(string marker1, string marker2 = null) => MinMaxFrameMarkers = (marker1, marker2);

        public void Play() => IsPlaying = true;

        public void Stop() => IsPlaying = false;
    }
}
