/*
 * Builds an ExecuteCommand request that names a device, component, capability and command, with
 * one string argument.
 */
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    internal class ExecuteCommandParam : RequestParam
    {
        /// <summary>
        /// All five values are kept as plain strings, so any structured argument must already be
        /// encoded by the caller.
        /// </summary>
        public ExecuteCommandParam(string deviceId, string component, string capability, string command, string argument)
             : base(SmartThingsPropertyName.ExecuteCommand, ServiceNames.SmartThings)
        {
            DeviceId = deviceId;
            Component = component;
            Capability = capability;
            Command = command;
            Argument = argument;
        }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("component")]
        public string Component { get; set; }

        [JsonProperty("capability")]
        public string Capability { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("argument")]
        public string Argument { get; set; }
    }
}
