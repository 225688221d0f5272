namespace Tizen.TV.FLUX.Component
{
    public partial class Radio
    {
        /// <summary>
        /// Ends the radio's check animation the way <paramref name="endAction"/> says; the radio
        /// shows its checked state at once here (no animation runs), so there is nothing to stop.
        /// </summary>
        public void Stop(FrameImageBox.EndActions endAction)
        {
        }
    }
}
