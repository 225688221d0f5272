/*
 * Sends a fixed cancel_image_list event to the mobile side, carrying only the request id passed to
 * the constructor. It parses no JSON payload and does not derive from MobileArtCommandBase, so it
 * builds its response object itself.
 */
using Newtonsoft.Json.Linq;
using System.Threading;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileCancelImageListCommand : CommandBase
    {
        private readonly string RequestID;

        internal MobileCancelImageListCommand(string requestID)
        {
            RequestID = requestID;
        }

        public override void Execute()
        {
            var response = new JObject()
            {
                ["request_id"] = RequestID,
                ["event"] = "cancel_image_list",
            };
            string _sendMessage = response.ToString();
            ArtLog.I("MobileCancelImageListCommand Execute - sendMessage : " + _sendMessage);
            IoTServerControl.Instance.Send(_sendMessage);
        }

        public override string ToString()
        {
            return "MobileCancelImageListCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
