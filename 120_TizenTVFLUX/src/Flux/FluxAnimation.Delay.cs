using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public partial class FluxAnimation
    {
        Timer delayTimer;

        /// <summary>Plays the animation after <paramref name="delayMilliSeconds"/> (a later call or Stop before then cancels the wait).</summary>
        public void PlayAfter(int delayMilliSeconds)
        {
            delayTimer?.Stop();
            if (delayMilliSeconds <= 0)
            {
                Play();
                return;
            }
            delayTimer = new Timer((uint)delayMilliSeconds);
            delayTimer.Tick += (s, e) =>
            {
                delayTimer = null;
                Play();
                return false;
            };
            delayTimer.Start();
        }
    }
}
