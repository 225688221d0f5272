/*
 * Builds the BT service's RemoveBond request, carrying one MAC serialized as JSON "mac".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class RemoveBondParam : RequestParam
    {
        public RemoveBondParam(string mac)
            : base(BtPropertyName.RemoveBond, ServiceNames.BT)
        {
            Mac = mac;
        }

        [JsonProperty("mac")]
        public string Mac { get; set; }
    }
}
