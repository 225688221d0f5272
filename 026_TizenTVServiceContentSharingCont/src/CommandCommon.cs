/*
 * Turns an incoming message into a CommandData holding its request ID and request text. It accepts
 * the message only when it arrives over Wi-Fi, on the IoT channel, with non-empty data.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class CommandData
    {
        public string requestID = "";
        public string request = "";
    }
    public static class CommandCommon
    {
        internal static bool GetCommandData(MobileConnectionType connectionType, string channelName, string data, ref CommandData commandData)
        {
            FSLogger.Info(string.Format("connectionType:{0}, channelName:{1}, data:{2}", connectionType, channelName, data));
            // commandData is replaced before any check, so on a false return the caller still gets
            // a fresh object with empty strings.
            commandData = new CommandData();

            if (connectionType != MobileConnectionType.WIFI)
                return false;

            if (channelName != Define.IOT_CHANNEL_NAME)
                return false;

            if (string.IsNullOrEmpty(data))
                return false;

            // JObject.Parse throws on malformed JSON or a non-object root. A missing key leaves
            // its field empty, and the method still returns true.
            JObject messageObject = JObject.Parse(data);
            if (messageObject != null)
            {

                if (messageObject["request_id"] != null)
                    commandData.requestID = messageObject["request_id"].ToString();

                if (messageObject["request"] != null)
                    commandData.request = messageObject["request"].ToString();

            }

            return true;
        }
    }
}
