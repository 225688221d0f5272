/*
 * Launches the welcome-mode app with no extra arguments when the off timer expires; the event
 * message is not read.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class OffTimerExpiredEventHandler : DataEventHandlerBase
    {
        public OffTimerExpiredEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            ExApplicationControl.LaunchApp("org.tizen.welcome-mode");
        }
    }
}
