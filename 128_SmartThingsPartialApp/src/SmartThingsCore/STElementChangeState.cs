using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace SmartThingsPartialApp.SmartThingsCore
{
    /// <summary>
    /// Serialized as the member name, so renaming a member changes the JSON text.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum STElementChangeState
    {
        Added,
        Removed,
        Updated,
        Moved
    }
}
