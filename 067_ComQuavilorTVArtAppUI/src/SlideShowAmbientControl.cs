/*
 * Slide show variant whose StartTimer and StopTimer only log and return false; StartTimer also
 * reports that no new timer was created.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    internal sealed class SlideShowAmbientControl : SlideShowControl
    {
        public override bool StartTimer(bool forced, out bool isNewTimer)
        {
            ArtLog.Info("SlideShow is not supported. Do Nothing.");
            isNewTimer = false;
            return false;
        }

        public override bool StopTimer(bool forced)
        {
            ArtLog.Info("SlideShow is not supported. Do Nothing.");
            return false;
        }
    }
}
