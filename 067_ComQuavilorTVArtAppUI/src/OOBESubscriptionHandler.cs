/*
 * Reads the subscription ID extra from an app control and asks the data layer to run an
 * initial-subscription server sync with it.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class OOBESubscriptionHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I("");

            // Stays empty when ExtraData is null, and the sync is still requested without an ID.
            string subscriptionID = string.Empty;
            receivedAppControl.ExtraData?.TryGet("ID", out subscriptionID);
            ArtLog.E("subscriptionID: " + subscriptionID);

            CommandTask.QuickRequestCommand(DataAPI.DataCommand,
                        new DataRequestServerSyncCommand(ServerSyncType.INIT_SUBSCRIPTION, subscriptionID, null));
        }
    }
}
