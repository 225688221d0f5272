/*
 * Snapshot of a hub's onboarding and connection state, read from snake_case JSON keys, with a
 * field-by-field Clone and a readable ToString.
 */
using System;
using Newtonsoft.Json;

namespace ZenlaLix.AppCoreData
{
    public class HubStatus : ICloneable
    {
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("onboarded")]
        public bool HubOnboarded { get; set; }

        [JsonProperty("module_connected")]
        public bool ModuleConnected { get; set; }

        [JsonProperty("dongle_connected")]
        public bool DongleConnected { get; set; }

        [JsonProperty("zigbee_enabled")]
        public bool ZigbeeEnabled { get; set; }

        [JsonProperty("zigbee_node")]
        public string ZigbeeNode { get; set; }

        [JsonProperty("module_pid")]
        public string ModulePid { get; set; }

        /// <summary>
        /// Bound to "hub_di", while HubId comes from the separate "hub_id" key; the two are
        /// distinct values.
        /// </summary>
        [JsonProperty("hub_di")]
        public string HubDeviceId { get; set; }

        [JsonProperty("hub_id")]
        public string HubId { get; set; }

        /// <summary>
        /// Kept as a raw integer read from "server_type"; nothing in this class interprets it.
        /// </summary>
        [JsonProperty("server_type")]
        public int ServerType { get; set; }

        public object Clone()
        {
            // Copies all ten properties; each is a string, bool or int, so the copy and the
            // original share no mutable state.
            return new HubStatus
            {
                UserId = this.UserId,
                HubOnboarded = this.HubOnboarded,
                ModuleConnected = this.ModuleConnected,
                DongleConnected = this.DongleConnected,
                ZigbeeEnabled = this.ZigbeeEnabled,
                ZigbeeNode = this.ZigbeeNode,
                ModulePid = this.ModulePid,
                HubDeviceId = this.HubDeviceId,
                HubId = this.HubId,
                ServerType = this.ServerType,
            };
        }

        public override string ToString()
        {
            // Prints all ten values, with the three identifiers first and the flags after them.
            return $"{{UserId:{this.UserId}, HubDeviceId:{this.HubDeviceId}, HubId:{this.HubId}, HubOnboarded:{this.HubOnboarded}, ModuleConnected:{this.ModuleConnected}, DongleConnected:{this.DongleConnected}, ZigbeeEnabled:{this.ZigbeeEnabled}, ZigbeeNode:{this.ZigbeeNode}, ModulePid:{this.ModulePid}, ServerType:{this.ServerType}}}";
        }
    }
}
