/*
 * Answers a phone's stop-preview request without replying directly. It prepares a success reply
 * (the common response) and an error reply with fixed code -13 that echoes the request. Both go in
 * a StopPreview event to the main context, which handles the stop and any reply to the phone.
 */
using Tizen.Applications;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileStopPreviewCommand : MobileArtCommandBase
    {
        public MobileStopPreviewCommand(string data) : base(data)
        {   
        }

        public override void Execute()
        {
            ArtLog.I.Log("MobileStopPreviewCommand Execute");

            string successMessage = GetCommonResponse().ToString();
            string failureMessage = new JObject()
            {
                ["request_id"] = RequestID,
                ["event"] = "error",
                ["error_code"] = (-13).ToString(),
                ["request_data"] = Data
            }.ToString();

            DataEventMessage dataEventMessage = new DataEventMessage();
            dataEventMessage.AddItem("successMsg", successMessage);
            dataEventMessage.AddItem("failureMsg", failureMessage);
            // The event is delivered through the main context, so this command itself never calls
            // IoTServerControl.
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.StopPreview, dataEventMessage), DataManager.GetMainContext());
        }

        public override string ToString()
        {
            return "MobileStopPreviewCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
