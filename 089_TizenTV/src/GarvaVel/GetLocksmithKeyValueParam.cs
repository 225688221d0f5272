/*
 * Builds the GetLocksmithKeyValue request, which carries only the lookup key as JSON "key".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class GetLocksmithKeyValueParam : RequestParam
    {
        public GetLocksmithKeyValueParam(string key)
               : base(SmartThingsPropertyName.GetLocksmithKeyValue, ServiceNames.SmartThings)
        {
            Key = key;
        }

        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
