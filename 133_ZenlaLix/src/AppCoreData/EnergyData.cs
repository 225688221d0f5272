/*
 * Carries a device's consumed energy and saving-mode flag as one life data item, read from
 * snake_case JSON keys.
 */
using Newtonsoft.Json;

namespace ZenlaLix.AppCoreData
{
    public class EnergyData : ILifeData
    {
        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("consumed_energy")]
        public int ConsumedEnergy { get; set; }

        [JsonProperty("energy_saving_mode")]
        public bool EnergySavingMode { get; set; }

        public object Clone()
        {
            // The three values are a string, an int and a bool, so the new instance shares nothing
            // mutable with this one.
            return new EnergyData
            {
                DeviceId = this.DeviceId,
                ConsumedEnergy = this.ConsumedEnergy,
                EnergySavingMode = this.EnergySavingMode
            };
        }

        public override string ToString()
        {
            return $"{{DeviceId:{this.DeviceId}, ConsumedEnergy:{this.ConsumedEnergy}, EnergySavingMode:{this.EnergySavingMode}}}";
        }
    }
}
