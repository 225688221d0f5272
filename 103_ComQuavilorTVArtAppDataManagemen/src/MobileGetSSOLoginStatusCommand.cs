/*
 * Tells the mobile client whether the TV is signed in to SSO, adding the answer to the common
 * response.
 */
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.IoTServerControl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetSSOLoginStatusCommand : MobileArtCommandBase
    {
        public MobileGetSSOLoginStatusCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetSSOLoginStatusCommand Execute");
            // Create common response
            JObject root = GetCommonResponse();

            // The status is sent as the strings "Yes" or "No", not as a JSON boolean.
            root[MobileDefine.ResponseDataKey.IsLoggedIn] = SSOControl.Instance.IsSSOLoginStatus() ? "Yes" : "No";

            string sendMessage = root.ToString();
            ArtLog.I("MobileGetSSOLoginStatusCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileGetSSOLoginStatusCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
