/*
 * Maps the message's "mode" item to a background survival duration and asks the main control to
 * check its exit timer with it. Server sync and posting to mobile are the two modes handled.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class CheckLifeStyleCycleEventHandler : DataEventHandlerBase
    {
        public CheckLifeStyleCycleEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            string mode = args.GetMessage()?.GetItem("mode")?.ToString();

            // String == compares values; any other mode, including a null one, does nothing.
            if (mode == DataExitMode.ServerSyncExitTimer)
            {
                MainControlInstance.CheckExitTimer(BgServivalDuration.ServerSync);
            }
            else if (mode == DataExitMode.PostingExitTimer)
            {
                MainControlInstance.CheckExitTimer(BgServivalDuration.PostingToMobile);
            }
        }
    }
}
