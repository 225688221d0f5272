/*
 * Builds the GetWifiLockerUserSetting request, which carries no fields beyond those of its base.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class GetWifiLockerUserSettingParam : RequestParam
    {
        public GetWifiLockerUserSettingParam()
            : base(SmartThingsPropertyName.GetWifiLockerUserSetting, ServiceNames.SmartThings)
        {
        }
    }
}
