/*
 * Opens the SSO login. If the ambient UI status is then WakeUp, it ends any running preview by
 * sending a terminate-preview switch event to the main control.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class RequestedLoginSSOEventHandler : DataEventHandlerBase
    {
        public RequestedLoginSSOEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            ExApplicationControl.LaunchSSOLogin();

            if (DataAPI.GetUIStatus() == AppUIStatus.WakeUp)
            {
                StopPreview();
            }
        }

        /// <summary>
        /// Nothing is sent when no preview is running, so the main control only gets the switch
        /// event when there is a preview to end.
        /// </summary>
        private void StopPreview()
        {
            bool isPreview = ContentControl.Instance.IsPreviewStatus();
            ArtLog.E($"Preview status : {isPreview}");
            if (isPreview)
            {
                UIEventManager.Instance.SendEvent(new SwitchByReturnEventArgs(SwitchByReturnEventArgs.SwitchReason.TerminatePreview), typeof(MainControl));
            }
        }
    }
}
