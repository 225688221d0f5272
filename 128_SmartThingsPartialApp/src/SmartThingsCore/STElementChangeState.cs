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
        Moved,
        // The name the IR popup checks for an added code set.
        Inserted = Added
    }
}
