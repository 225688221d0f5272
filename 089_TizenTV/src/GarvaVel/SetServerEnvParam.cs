/*
 * Builds a SetServerEnv request carrying two ServerEnv values.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class SetServerEnvParam : RequestParam
    {
        public SetServerEnvParam(ServerEnv IotCloud, ServerEnv UiMeta) 
            : base(SmartThingsPropertyName.SetServerEnv, ServiceNames.SmartThings)
        {
            // Parameters share the properties' names, so this. is needed.
            this.IotCloud = IotCloud;
            this.UiMeta = UiMeta;
        }

        [JsonProperty("IotCloud")]
        public ServerEnv IotCloud { get; set; }

        /// <summary>
        /// The JSON key "IotuiMetaCloud" differs from the property name.
        /// </summary>
        [JsonProperty("IotuiMetaCloud")]
        public ServerEnv UiMeta { get; set; }
    }
}
