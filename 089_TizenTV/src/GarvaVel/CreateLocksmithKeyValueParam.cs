/*
 * Builds a request to store a key/value pair, serialized as JSON "key" and "value", sent under
 * CreateLocksmithKeyValue.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class CreateLocksmithKeyValueParam : RequestParam
    {
        public CreateLocksmithKeyValueParam(string key, string value)
               : base(SmartThingsPropertyName.CreateLocksmithKeyValue, ServiceNames.SmartThings)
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
