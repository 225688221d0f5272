/*
 * Reacts to an image-copied launch by queueing a DataUSBSaveImageCommand on DataAPI's command
 * channel; the app control data is not read.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ImageCopiedHandler : LaunchModeHandlerBase
    {
        public override void Invoke(ReceivedAppControl receivedAppControl, MainControl mainControl)
        {
            ArtLog.E("send event");
            CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataUSBSaveImageCommand());
        }
    }
}
