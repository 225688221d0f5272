/*
 * Holds one room's id and name, read from the JSON "id" and "name" keys.
 */
using Newtonsoft.Json;

namespace ZenlaLix.AppCoreData
{
    public class EasySetupRoom
    {
        [JsonProperty("id")]
        public string RoomId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public override string ToString()
        {
            return "{RoomId:" + this.RoomId + ", Name:" + this.Name + "}";
        }
    }
}
