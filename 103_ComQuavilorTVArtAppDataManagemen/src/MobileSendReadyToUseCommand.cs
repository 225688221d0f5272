/*
 * Sends a ready_to_use event carrying the request ID and connection info given at construction.
 * Unlike the mobile art commands, it builds the message itself rather than from a common response,
 * so only request_id, event and conn_info are present.
 */
using System.Threading;
using Tizen.TV.UIFW;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSendReadyToUseCommand : CommandBase
    {
        private readonly string RequestID;
        private readonly string d2dInfo;

        internal MobileSendReadyToUseCommand(string requestID, string d2dInfo)
        {
            this.RequestID = requestID;
            this.d2dInfo = d2dInfo;
        }

        public override void Execute()
        {
            var eventJson = new Newtonsoft.Json.Linq.JObject
            {
                ["request_id"] = RequestID,
                ["event"] = "ready_to_use",
                ["conn_info"] = d2dInfo
            };

            var sendMessage = eventJson.ToString();
            ArtLog.I("MobileSendReadyToUseCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileSendReadyToUseCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
