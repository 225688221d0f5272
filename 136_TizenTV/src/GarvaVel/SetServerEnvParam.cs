/*
 * Request parameter that carries two ServerEnv values for the SmartThings SetServerEnv property.
 */
namespace Tizen.TV.GarvaVel
{
    internal class SetServerEnvParam : RequestParam
    {
        public SetServerEnvParam(ServerEnv IotCloud, ServerEnv UiMeta) : base(SmartThingsPropertyName.SetServerEnv, ServiceNames.SmartThings)
        {
            this.IotCloud = IotCloud;
            this.UiMeta = UiMeta;
        }

        public ServerEnv IotCloud { get; set; }
        public ServerEnv UiMeta { get; set; }
    }
}
