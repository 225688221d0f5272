namespace Tizen.TV.FLUX.Component
{
    public partial class FrameImageBox
    {
        /// <summary>How often the frames run through; -1 without end.</summary>
        public int LoopCount
        {
            get => loopCount;
            set
            {
                loopCount = value;
                Looping = value < 0 || value > 1;
            }
        }

        int loopCount = 1;

        /// <summary>The light animation mode (frames switched without effects) is off.</summary>
        public bool LiteAnimationOff { get; set; }
    }
}
