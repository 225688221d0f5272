namespace Tizen.TV.FLUX.Component
{
    public partial class FrameImageBox
    {
        /// <summary>The frames played (the frame shown stays until playing starts).</summary>
        public void SetMinandMaxFrame(int minFrame, int maxFrame)
        {
            SetMinandMaxFrame(minFrame, maxFrame, false);
        }
    }
}
