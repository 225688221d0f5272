namespace Tizen.TV.FLUX.Component
{
    public partial class FrameImageBox
    {
        /// <summary>The first frame Play runs from.</summary>
        public int MinFrame { get; private set; }

        /// <summary>The last frame Play runs to (-1: the animation's last).</summary>
        public int MaxFrame { get; private set; } = -1;

        /// <summary>Runs the frames from <paramref name="minFrame"/> to <paramref name="maxFrame"/>; <paramref name="showMinFrame"/> shows the first of them now.</summary>
        public void SetMinandMaxFrame(int minFrame, int maxFrame, bool showMinFrame)
        {
            MinFrame = minFrame < 0 ? 0 : minFrame;
            MaxFrame = maxFrame < MinFrame ? MinFrame : maxFrame;
            if (showMinFrame)
            {
                CurrentFrameIndex = MinFrame;
            }
        }
    }
}
