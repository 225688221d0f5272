/*
 * Forwards a hotel cloning request. When the extra data holds both an "externalRequest" command
 * and a "path", it queues a DataHotelCloningCommand with the caller id on DataAPI's command
 * channel. If either key is missing, nothing happens.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class CloneHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.I();
            string sender = receivedAppControl.CallerApplicationId ?? string.Empty;
            string command = string.Empty;
            string path = string.Empty;
            if (receivedAppControl.ExtraData?.TryGet("externalRequest", out command) == true)
            {
                if (receivedAppControl.ExtraData?.TryGet("path", out path) == true)
                {
                    CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataHotelCloningCommand(sender, command, path));
                }
            }
        }
    }
}
