/*
 * Answers a mobile request for the artwork on screen now. It reads the valid full-screen state
 * from DataFullScreen and returns its content ID and both matte types in the common response, or a
 * SYSTEM_FAIL error when no valid state is available.
 */
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.IoTServerControl;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Get Current Artwork Command. "GET_CURRENT_ARTWORK"
    /// </summary>
    internal class MobileGetCurrentArtworkCommand : MobileArtCommandBase
    {
        public MobileGetCurrentArtworkCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.I("MobileGetCurrentArtworkCommand Execute ");
            // The second out value is discarded; only the saved full-screen info is needed here.
            bool result = DataFullScreen.Instance.GetValidFullScreenInfo(out SaveFullScreen fsInfo, out _);
            if (!result) {
                ArtLog.E("GetFullScreenInfo return false");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.SYSTEM_FAIL, RequestID, Data);
                return;
            }

            // Create common response
            JObject root = GetCommonResponse();

            // If the saved state has no Content, these three fields are written as JSON nulls
            // rather than being left out.
            root[MobileDefine.ResponseDataKey.ContentID] = fsInfo.Content?.ContentID;
            root[MobileDefine.ResponseDataKey.MatteID] = fsInfo.Content?.MatteType;
            root[MobileDefine.ResponseDataKey.PortraitMatteID] = fsInfo.Content?.PortraitMatteType;

            string sendMessage = root.ToString();
            ArtLog.I("MobileGetCurrentArtworkCommand Execute - sendMessage : " + sendMessage);
            IoTServerControl.Instance.Send(sendMessage);
        }

        public override string ToString()
        {
            return "MobileGetCurrentArtworkCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
