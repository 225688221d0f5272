using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ViewPluginDigitalButlerPreview.Enum;
/// <summary>
/// Written to JSON as the member name text instead of its number.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum ActiveState
{
    Active,
    InActive,
    Unknown,
    // A device turned off by the user, which the device icon (Animation/DeviceIcon.cs) shows as inactive.
    DeActive,
    // The names the device icon uses for the states above.
    UnKnown = Unknown,
    Inactive = InActive
}
