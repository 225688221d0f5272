using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// A FLUX animation: the toolkit's animation, which also runs on the unit properties of FLUX
    /// views ("UnitPositionX", "UnitSizeWidth" ...) since those set the pixel ones.
    /// </summary>
    public partial class FluxAnimation : Animation
    {
        public FluxAnimation()
        {
        }

        public FluxAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }
    }
}
