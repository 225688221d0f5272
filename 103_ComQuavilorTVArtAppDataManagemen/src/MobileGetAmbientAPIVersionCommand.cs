/*
 * Answers a mobile request for the ambient API version. It takes the common response, adds a fixed
 * version string, logs the JSON text and sends it back over the IoT server connection.
 */
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class MobileGetAmbientAPIVersionCommand : MobileAmbientCommandBase
    {
        public MobileGetAmbientAPIVersionCommand(string request) : base(request)
        {}       

        public override void Execute()
        {
            JObject jsonObject = GetCommonResponse(false);
            jsonObject.Add("version", "4.3.2.0");
            string response = jsonObject.ToString();

            ArtLog.E("AmbientAPIVersion : " + response);
            IoTServerControl.Instance.Send(response);
        }

        public override string ToString()
        {
            return string.Format("MobileGetAmbientAPIVersionCommand, thread ID : {0}", System.Threading.Thread.CurrentThread.ManagedThreadId);
        }
    }
}
