namespace Tizen.TV.NUI
{
    /// <summary>
    /// A frame-by-frame animation of an image view (an NUI animation). The view plug-ins only stop
    /// it and take it off its view (Detach) when they dispose of it.
    /// </summary>
    public class FrameAnimation : Tizen.NUI.Animation
    {
        public FrameAnimation()
        {
        }

        public FrameAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }

        /// <summary>The animation leaves the view it animates: its steps are dropped.</summary>
        public void Detach()
        {
            Clear();
        }
    }
}
