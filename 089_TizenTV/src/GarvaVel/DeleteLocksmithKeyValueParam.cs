/*
 * Builds the DeleteLocksmithKeyValue request, which carries only the key as JSON "key".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class DeleteLocksmithKeyValueParam : RequestParam
    {
        public DeleteLocksmithKeyValueParam(string key)
               : base(SmartThingsPropertyName.DeleteLocksmithKeyValue, ServiceNames.SmartThings)
        {
            Key = key;
        }

        [JsonProperty("key")]
        public string Key { get; set; }
    }
}
