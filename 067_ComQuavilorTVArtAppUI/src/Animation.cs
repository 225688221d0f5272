/*
 * Wraps FluxAnimation so that both constructors set EndAction to StopFinal, meaning a stopped
 * animation jumps to its end values; AnimationParam is an extra string callers can attach.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class Animation : FluxAnimation
    {

        public string AnimationParam { get; set; }
        public Animation() : base()
        {
            // Animation default values for ArtApp
            EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
        }

        public Animation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
            // Animation default values for ArtApp
            EndAction = Tizen.NUI.Animation.EndActions.StopFinal;
        }
    }
}
