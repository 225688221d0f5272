/*
 * Collects the network and placement details sent for easy setup. It turns them into JSON whose
 * keys come from the JsonProperty names, nesting locations and their rooms.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using ZenlaLix.Common;

namespace ZenlaLix.AppCoreData
{
    public class EasySetupContainer
    {
        [JsonProperty("ssid")]
        public string SsId { get; set; }

        [JsonProperty("mnid")]
        public string MnId { get; set; }

        [JsonProperty("setupid")]
        public string SetupId { get; set; }

        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("defaultLocation")]
        public string DefaultLocationId { get; set; }

        [JsonProperty("defaultRoom")]
        public string DefaultRoomId { get; set; }

        [JsonProperty("locations")]
        public List<EasySetupLocation> Locations { get; set; }

        public string BuildJsonData()
        {
            // Newtonsoft uses the attribute names, so SsId is written as "ssid" and
            // DefaultLocationId as "defaultLocation"; under its default settings, null properties
            // are still written as null.
            return JsonConvert.SerializeObject(this);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder($"{{SsId:{this.SsId}, MnId:{this.MnId}, SetupId:{this.SetupId}, DeviceType:{this.DeviceType}, DefaultLocationId:{this.DefaultLocationId}, DefaultRoomId:{this.DefaultRoomId}, Locations:[");
            if (!this.Locations.IsNullOrEmpty())
            {
                // Each location renders through its own ToString, which in turn lists its rooms.
                this.Locations.ForEach(location => builder.Append(location).Append(", "));
                builder.Remove(builder.Length - 2, 2);
            }
            return builder.Append("]}").ToString();
        }
    }
}
