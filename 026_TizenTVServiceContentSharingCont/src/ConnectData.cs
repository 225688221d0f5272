/*
 * Holds the IP, port and key given to a peer, serialized to JSON under lowercase names.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class ConnectData
    {
        [JsonProperty("ip")]
        public string ip = "";

        [JsonProperty("port")]
        public string port = "";

        [JsonProperty("key")]
        public string key = "";
    }
}
