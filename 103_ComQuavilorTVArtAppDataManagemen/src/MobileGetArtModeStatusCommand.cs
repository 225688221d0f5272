/*
 * Answers an art-mode status request by reducing ArtScreenAPI's UI status to one "value" string on
 * the common response and sending it through IoTServerControl.
 */
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetArtModeStatusCommand : MobileArtCommandBase
    {
        public MobileGetArtModeStatusCommand(string data)
            : base(data)
        {
        }

        override public void Execute()
        {
            ArtLog.I("MobileGetArtModeStatusCommand Execute");

            var uiStatus = ArtScreenAPI.GetUIStatus();
            // Navigation is tested first and gives "nav". None gives "off", and every other status
            // gives "on".
            var str = uiStatus == AppUIStatus.Navigation ? "nav" : (uiStatus != AppUIStatus.None ? "on" : "off");

            var json = GetCommonResponse();
            json["value"] = str;
            string sendMessage = json.ToString();
            ArtLog.I($"MobileGetArtModeStatusCommand Execute - sendMessage : {sendMessage}");
            IoTServerControl.Instance.Send(sendMessage);
        }

        override public string ToString()
        {
            return "MobileGetArtModeStatusCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
