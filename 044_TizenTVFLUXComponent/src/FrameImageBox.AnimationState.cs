namespace Tizen.TV.FLUX.Component
{
    public partial class FrameImageBox
    {
        public enum AnimationStates
        {
            Stopped,
            Playing,
        }

        /// <summary>Whether the frames play (Play until Stop/Pause).</summary>
        public AnimationStates AnimationState => IsPlaying ? AnimationStates.Playing : AnimationStates.Stopped;
    }
}
