/*
 * Answers a mobile request for the subscription user list by sending back the stored
 * "subscriptionUser" record unchanged. After the SSO login check, the raw string from DBControl is
 * placed whole under "rsp" of the common response and is never parsed as JSON.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Threading;
    using Tizen.TV.Service.Sso;

    /// <summary>
    /// MobileGetSubscriptionUserListCommand class
    /// </summary>
    internal class MobileGetSubscriptionUserListCommand : MobileArtCommandBase
    {
        public MobileGetSubscriptionUserListCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            try
            {
                ArtLog.I("MobileGetSubscriptionUserListCommand Execute - data : " + this.Data);

                if (!SSOControl.Instance.IsSSOLoginStatus())
                {
                    ArtLog.E("SSO is not login yet");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SSO_REQUIRED, RequestID, Data);
                    return;
                }

                string recvUserList;
                // A missing or empty record is reported as TEMPORARILY_UNAVAILABLE. The
                // subscription list command reports the same condition as SYSTEM_FAIL.
                if (!DBControl.Instance.GetRawData(out recvUserList, "subscriptionUser") || string.IsNullOrEmpty(recvUserList))
                {
                    ArtLog.E("SubscriptionUser data return false!");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                    return;
                }

                JObject messageJson = GetCommonResponse();
                // The raw text is stored as a JSON string value, so the client receives it quoted
                // and escaped rather than as a nested object.
                messageJson["rsp"] = recvUserList;

                string sendMessage = messageJson.ToString();
                ArtLog.I("MobileGetSubscriptionUserListCommand Execute - sendMessage : " + sendMessage);

                IoTServerControl.Instance.Send(sendMessage);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
        }

        public override string ToString()
        {
            return "MobileGetSubscriptionUserListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
