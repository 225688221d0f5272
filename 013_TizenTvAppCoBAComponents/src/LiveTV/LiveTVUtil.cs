/*
 * Reads one value from a flat JSON object and returns null instead of throwing when the input is
 * null, cannot be parsed or lacks the key.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static partial class LiveTVUtil
    {
        public static string GetJsonValue(string json, string key)
        {
            if (json != null)
            {
                try
                {
                    Dictionary<string, string> values = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);

                    // The null-conditional covers the JSON literal null, which deserializes to a
                    // null dictionary, and a missing key also falls through to the null return.
                    if (values?.ContainsKey(key) == true)
                        return values[key];
                }
                catch (JsonException ex)
                {
                    FSLogger.Debug("Json could not be deserialized: " + json);
                    FSLogger.Debug(ex.Message);
                }
            }
            return null;
        }
    }
}
