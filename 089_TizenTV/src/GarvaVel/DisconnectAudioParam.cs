/*
 * Builds the BT service's DisconnectAudio request, carrying one MAC serialized as JSON "mac".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class DisconnectAudioParam : RequestParam
    {
        public DisconnectAudioParam(string mac)
            : base(BtPropertyName.DisconnectAudio, ServiceNames.BT)
        {
            Mac = mac;
        }

        [JsonProperty("mac")]
        public string Mac { get; set; }
    }
}
