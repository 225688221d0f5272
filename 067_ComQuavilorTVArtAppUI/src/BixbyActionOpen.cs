/*
 * Launches the art app by its application ID and replies success at once, without checking whether
 * the launch worked.
 */
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // open
    internal class BixbyActionOpen : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E ("OPEN");

            ExApplicationControl.LaunchApp ("org.tizen.art-app");

            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultSuccess);
        }
    }
}
