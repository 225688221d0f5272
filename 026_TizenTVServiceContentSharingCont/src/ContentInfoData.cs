/*
 * Describes a D2D content entry as JSON: its mode, connection details, connection and request IDs,
 * and id. ConnectData stays null unless set.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class ContentInfoData
    {
        [JsonProperty("d2d_mode")]
        public string D2DMode = "";

        [JsonProperty("ConnectData")]
        public ConnectData ConnectData;

        [JsonProperty("connection_id")]
        public string ConnectionID = "";

        [JsonProperty("request_id")]
        public string RequestID = "";

        [JsonProperty("id")]
        public string ID = "";
    }
}
