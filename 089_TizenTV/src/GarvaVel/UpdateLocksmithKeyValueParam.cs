/*
 * Builds an UpdateLocksmithKeyValue request whose key and value serialize as JSON "key" and
 * "value".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class UpdateLocksmithKeyValueParam : RequestParam
    {
        public UpdateLocksmithKeyValueParam(string key, string value)
               : base(SmartThingsPropertyName.UpdateLocksmithKeyValue, ServiceNames.SmartThings)
        {
            Key = key;
            Value = value;
        }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
