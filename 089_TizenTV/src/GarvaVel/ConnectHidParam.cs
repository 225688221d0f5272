/*
 * Builds the BT service's ConnectHid request, carrying one MAC as JSON "mac".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class ConnectHidParam : RequestParam
    {
        public ConnectHidParam(string mac)
            : base(BtPropertyName.ConnectHid, ServiceNames.BT)
        {
            Mac = mac;
        }

        [JsonProperty("mac")]
        public string Mac { get; set; }
    }
}
