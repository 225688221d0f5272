/*
 * Builds the SetWifiLockerUserSetting request, passing the caller's request string through as JSON
 * "request".
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class SetWifiLockerUserSettingParam : RequestParam
    {
        public SetWifiLockerUserSettingParam(string request)
               : base(SmartThingsPropertyName.SetWifiLockerUserSetting, ServiceNames.SmartThings)
        {
            Request = request;
        }

        [JsonProperty("request")]
        public string Request { get; set; }
    }
}
