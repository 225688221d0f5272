/*
 * Reports the panel's orientation to the mobile client as a rotation-mode number added to the
 * common response.
 */
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.IoTServerControl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileGetCurrentRotationCommand : MobileArtCommandBase
    {
        public MobileGetCurrentRotationCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetCurrentRotationCommand Execute");
            // Create common response
            JObject root = GetCommonResponse();

            // Portrait mode maps to ROTATION_VERTICAL and every other state to
            // ROTATION_HORIZONTAL, sent as the enum's integer value.
            root[MobileDefine.ResponseDataKey.CurrentRotationStatus] =
                PanelInfo.IsPortraitMode() ? (int)MobileDefine.MobileRotationMode.ROTATION_VERTICAL : (int)MobileDefine.MobileRotationMode.ROTATION_HORIZONTAL;

            string sendMessage = root.ToString();
            ArtLog.I("Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileGetCurrentRotationCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
