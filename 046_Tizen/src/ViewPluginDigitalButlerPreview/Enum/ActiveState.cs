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
    Unknown
}
