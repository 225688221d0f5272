/*
 * Converts between JSON text and objects for SafeJsonElement. Text is deserialized with default
 * options into a JsonElement or any type T, while ToJson writes through the shared jso options,
 * which escape fewer characters than the defaults.
 */
using System;
using System.Text;
using System.Text.Json;
using ContentsBrowser.Common;


// for SafeJsonElement - simple static
namespace ContentsBrowser.Common
{
    public static class JsonMapper
    {
        public static SafeJsonElement ToObject(string json)
        {
            var element = SafeJsonElement.Parse(ToObject<System.Text.Json.JsonElement?>(json));
            return element;
        }

        public static JsonSerializerOptions jso = new JsonSerializerOptions
        {
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static T ToObject<T>(string json)
        {
            T element = default(T);
            // Null or empty text gives default(T), and so does any deserialization failure, which
            // is logged and not rethrown. Callers must therefore expect null for reference types.
            if (String.IsNullOrEmpty(json))
            {
                return element;
            }

            
            try
            {
                element = System.Text.Json.JsonSerializer.Deserialize<T>(json, options:null);
            }
            catch (Exception ex)
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC($"[CBHome] JsonSerializer.Deserialize exception = {ex.Message}");
            }

            return element;
        }

        public static String ToJson(object value)
        {
            return System.Text.Json.JsonSerializer.Serialize(value, jso);
        }
    }
}
