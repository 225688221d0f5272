/*
 * Handles a phone's unsubscribe request with the same guards as subscribe, minus request parsing:
 * SSO login required, no running billing application, then BillingControl.SetUnsubscribe. If the
 * app is full screen, a StopPreview event with null messages follows. The common response goes out
 * only after every step succeeds; otherwise one error code is sent and the method returns.
 */
using Tizen.Applications;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileUnSubscribeCommand : MobileArtCommandBase
    {
        #region PUBLIC_METHOD
        public MobileUnSubscribeCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I.Log("MobileUnSubscribeCommand Execute");

            // Captured once and used both for routing the login request and for deciding whether
            // to stop a preview.
            var status = ArtScreenAPI.GetUIStatus();
            ArtLog.E.Log("appUIStatus:" + status.ToString());

            //1. login status check
            if (SSOControl.Instance.IsSSOLoginStatus() == false)
            {
                ArtLog.E.Log("SSO is not login yet");

                // With no UI showing, login is launched directly; otherwise the main context
                // handles it. In both cases SSO_REQUIRED is returned and the request must be
                // repeated.
                if (status == AppUIStatus.None)
                {
                    SSOControl.Instance.LaunchSSOLogin();
                }
                else
                {
                    //여기서!! main으로 EVENT 를  보낸다.
                    DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.RequestedLoginSSO, null), DataManager.GetMainContext());
                }

                IoTServerControl.Instance.SendError(MobileErrorCode.SSO_REQUIRED, RequestID, Data);
                return;
            }

            // Refused with CHECKOUT_IN_PROGRESS while the billing application is running.
            if (Tizen.Applications.ApplicationManager.IsRunning("com.quavilor.tv.billing"))
            {
                ArtLog.E.Log("com.quavilor.tv.billing run");
                IoTServerControl.Instance.SendError(MobileErrorCode.CHECKOUT_IN_PROGRESS, RequestID, Data);
                return;
            }
            //4. SendUnsubscribeCommand
            if (BillingControl.Instance.SetUnsubscribe() == false)
            {
                ArtLog.E.Log("SetUnsubscribe fail");
                IoTServerControl.Instance.SendError(MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            // Both messages are null here, so stopping the preview produces no extra reply from
            // this command.
            if (status == AppUIStatus.FullScreen)
            {
                DataEventMessage failureData = new DataEventMessage();
                failureData.AddItem("successMsg", null);
                failureData.AddItem("failureMsg", null);

                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.StopPreview, failureData), DataManager.GetMainContext());
            }

            // Reports that billing accepted the unsubscribe call.
            string message = GetCommonResponse().ToString();
            ArtLog.I.Log("Execute - sendMessage : " + message);
            IoTServerControl.Instance.Send(message);
        }

        public override string ToString()
        {
            return "MobileUnSubscribeCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
        #endregion
    }
}
