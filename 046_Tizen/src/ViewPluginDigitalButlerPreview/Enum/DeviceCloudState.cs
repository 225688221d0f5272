/*
 * Device cloud states, which Newtonsoft.Json reads and writes as names instead of numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ViewPluginDigitalButlerPreview.Enum
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceCloudState
    {
        Connected,
        Disconnected,
        Inactive,
        Unknown,
    }
}
