namespace Tizen.TV.FLUX.Component
{
    public partial class FrameImageBox
    {
        /// <summary>The index of the last frame (-1 with no frames).</summary>
        public int LastFrameIndex => FrameCount - 1;
    }
}
