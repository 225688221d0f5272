/*
 * Builds the Mac-only request sent under BtPropertyName.ConnectAudio to the BT service.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class ConnectAudioParam : RequestParam
    {
        public ConnectAudioParam(string mac)
            : base(BtPropertyName.ConnectAudio, ServiceNames.BT)
        {
            Mac = mac;
        }

        [JsonProperty("mac")]
        public string Mac { get; set; }
    }
}
