/*
 * Builds the BT service's DisconnectHid request, carrying one MAC serialized as JSON "mac".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class DisconnectHidParam : RequestParam
    {
        public DisconnectHidParam(string mac)
            : base(BtPropertyName.DisconnectHid, ServiceNames.BT)
        {
            Mac = mac;
        }

        [JsonProperty("mac")]
        public string Mac { get; set; }
    }
}
