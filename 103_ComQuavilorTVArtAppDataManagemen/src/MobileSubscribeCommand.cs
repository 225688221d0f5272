/*
 * Handles a phone's subscribe request. It reads subscribe_id from the JSON, then requires an SSO
 * login, refuses while the billing application is running, and passes the id to BillingControl. If
 * the art app is full screen, it also ends any preview. The common response is sent only after all
 * of these steps succeed; each earlier failure sends one error code and returns.
 */
using System;
using Tizen.Applications;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSubscribeCommand : MobileArtCommandBase
    {
        #region PROPERTY
        /// <summary>
        /// Holds the id read from the request. It is empty after construction and overwritten by
        /// Execute, possibly with null when the key is missing.
        /// </summary>
        private string subscribeID;
        #endregion

        #region PUBLIC_METHOD
        public MobileSubscribeCommand(string data) : base(data)
        {
            subscribeID = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I.Log("MobileSubscribeCommand Execute");

            JObject requestData;
            try
            {
                ArtLog.I.Log("Message Received data " + Data);
                requestData = JObject.Parse(Data);
                // A missing subscribe_id yields null and is rejected just below with
                // INVALID_PARAMETER, not with a parse error.
                subscribeID = requestData["subscribe_id"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E.Log(e.ToString());
                IoTServerControl.Instance.SendError(MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            if (string.IsNullOrEmpty(subscribeID))
            {
                ArtLog.E.Log("IsNullOrEmpty subscribeID");
                IoTServerControl.Instance.SendError(MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            // Read once and reused: it picks how login is requested and whether a preview must be
            // stopped.
            var status = ArtScreenAPI.GetUIStatus();
            ArtLog.E.Log("appUIStatus:" + status.ToString());

            //1. login status check
            if (SSOControl.Instance.IsSSOLoginStatus() == false)
            {
                ArtLog.E.Log("SSO is not login yet!");

                // With no UI showing, the SSO login is launched directly. Otherwise the main
                // context is told, so the visible UI can handle it. Either way the phone gets
                // SSO_REQUIRED and must send the request again after logging in.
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

            // While the billing application is running, a new subscription is refused with
            // CHECKOUT_IN_PROGRESS.
            if (Tizen.Applications.ApplicationManager.IsRunning("com.quavilor.tv.billing"))
            {
                ArtLog.W.Log("com.quavilor.tv.billing run");
                IoTServerControl.Instance.SendError(MobileErrorCode.CHECKOUT_IN_PROGRESS, RequestID, Data);
                return;
            }

            // The method name is used as spelled. Its false result maps to SYSTEM_FAIL.
            if (BillingControl.Instance.SetSubscibeID(subscribeID) == false)
            {
                ArtLog.W.Log("SetSubscribe fail");
                IoTServerControl.Instance.SendError(MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            // The StopPreview event carries null for both messages, unlike
            // MobileStopPreviewCommand, which passes JSON replies. This command's only reply is
            // the one sent below.
            if (status == AppUIStatus.FullScreen)
            {
                DataEventMessage failureData = new DataEventMessage();
                failureData.AddItem("successMsg", null);
                failureData.AddItem("failureMsg", null);

                DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.StopPreview, failureData), DataManager.GetMainContext());
            }

            // Confirms that the id was handed to billing, not that the subscription finished.
            string message = GetCommonResponse().ToString();
            ArtLog.I.Log("MobileSubscribeCommand Execute - sendMessage : " + message);
            IoTServerControl.Instance.Send(message);
        }

        public override string ToString()
        {
            return "MobileSubscribeCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
        #endregion
    }
}
