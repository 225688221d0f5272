/*
 * Handles a stop-preview request. It reads whether a preview is active, replies to the IoT server
 * with the request's own success or failure text, and, if a preview is active, sends MainControl a
 * TerminatePreview switch event. The reply is chosen from the status read before termination.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // Local
    using STATUS = AppUIStatus;

    internal class StopPreviewEventHandler : DataEventHandlerBase
    {
        public StopPreviewEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            StopPreview(args.GetMessage());
        }

        private void StopPreview(DataEventMessage mobileResponse)
        {
            bool previewStatus = ContentControl.Instance.IsPreviewStatus();

            ArtLog.E($"Preview status : {previewStatus}");
            if (mobileResponse != null)
            {
                // When a preview is active the "successMsg" item is sent, otherwise "failureMsg";
                // a missing item sends null.
                string response = previewStatus
                                ? (string)mobileResponse.GetItem("successMsg")
                                : (string)mobileResponse.GetItem("failureMsg");
                ArtLog.E("response " + response);
                DataAPI.SendIoTServerMessage(response);
            }

            if (previewStatus)
            {
                UIEventManager.Instance.SendEvent(new SwitchByReturnEventArgs(SwitchByReturnEventArgs.SwitchReason.TerminatePreview), typeof(MainControl));
            }
        }
    }
}
