using System;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class JsonUtil
    {
        /// <summary>
        /// A missing key or a JSON null gives the fallback value. A value that cannot be converted
        /// throws instead of falling back.
        /// </summary>
        public static string GetString(JToken json, string key)
        {
            return json[key]?.Value<string>() ?? String.Empty;
        }

        public static bool GetBool(JToken json, string key)
        {
            return json[key]?.Value<bool>() ?? false;
        }

        public static int GetInt(JToken json, string key)
        {
            // For example {"a":5} gives 5 for key "a" and 0 for key "b".
            return json[key]?.Value<int>() ?? 0;
        }
    }
}
