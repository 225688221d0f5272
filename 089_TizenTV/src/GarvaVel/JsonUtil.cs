/*
 * Reads typed values from a JSON token by key, and returns an empty string, false or 0 when the
 * key is absent instead of throwing.
 */
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    class JsonUtil
    {
        public static string GetString(JToken json, string key)
        {
            // A present key holding JSON null also yields an empty string, through the
            // null-coalescing fallback.
            return json[key]?.Value<string>() ?? string.Empty;
        }

        public static bool GetBool(JToken json, string key)
        {
            var jtoken = json[key];
            if (jtoken == null)
            {
                return false;
            }
            return jtoken.Value<bool>();
        }

        public static int GetInt(JToken json, string key)
        {
            var jtoken = json[key];
            if (jtoken == null)
            {
                return 0;
            }
            return jtoken.Value<int>();
        }
    }
}
