/*
 * Answers a mobile request for the subscription list by forwarding the "rsp" field of the locally
 * stored "subscription" record. Execute checks the SSO login first, then reads the raw record from
 * DBControl, and only then builds the reply on top of GetCommonResponse. Each failure sends one
 * error code and stops.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Threading;
    using Tizen.TV.Service.Sso;

    /// <summary>
    /// MobileGetSubsciptionListCommand class
    /// </summary>
    internal class MobileGetSubsciptionListCommand : MobileArtCommandBase
    {
        public MobileGetSubsciptionListCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetSubsciptionListCommand Execute - data : " + this.Data);

            try
            {
                if (!SSOControl.Instance.IsSSOLoginStatus())
                {
                    ArtLog.E("SSO is not login yet");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SSO_REQUIRED, RequestID, Data);
                    return;
                }

                string recvGetSubsciptionList;
                // If GetRawData returns true but the string is empty, this is handled the same as
                // a failed read: the reply is SYSTEM_FAIL and no parse is attempted.
                if (!DBControl.Instance.GetRawData(out recvGetSubsciptionList, "subscription") || string.IsNullOrEmpty(recvGetSubsciptionList))
                {
                    ArtLog.E("GetRawData fail");
                    IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                    return;
                }

                JObject receiveMsgGetSubsciptionList = JObject.Parse(recvGetSubsciptionList);
                JObject messageJson = GetCommonResponse();
                // Only the "rsp" member of the stored JSON is copied, and it is serialized to a
                // string, so a nested object reaches the client as JSON text. A record without
                // "rsp" gives a null value here.
                messageJson["rsp"] = receiveMsgGetSubsciptionList["rsp"]?.ToString();

                string sendMessage = messageJson.ToString();
                ArtLog.I("MobileGetSubsciptionListCommand Execute - sendMessage : " + sendMessage);

                IoTServerControl.Instance.Send(sendMessage);
            }
            catch (Exception ex) 
            {
                // Parse errors and send failures are only logged here, and no error reply is sent.
                ArtLog.E(ex.ToString());
            }
        }

        public override string ToString()
        {
            return "MobileGetSubsciptionListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
