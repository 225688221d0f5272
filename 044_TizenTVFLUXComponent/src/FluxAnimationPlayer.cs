using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>Runs a state change's animatable values on a view over a duration instead of at once.</summary>
    internal partial class FluxAnimationPlayer
    {
        readonly FluxAnimation animation;

        internal FluxAnimationPlayer(int durationMilliSeconds)
        {
            animation = new FluxAnimation(durationMilliSeconds);
        }

        internal void Play(View target, Dictionary<string, object> values)
        {
            animation.Stop();
            animation.Clear();
            foreach (var pair in values)
            {
                animation.AnimateTo(target, pair.Key, pair.Value);
            }
            animation.Play();
        }

        internal void Stop() => animation.Stop();
    }
}
