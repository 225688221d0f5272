using System;
using LitJson;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// JSON text to and from the LitJson model.
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// The object's public fields and properties as a JSON object text.
        /// </summary>
        public static string Convert2Json<T>(T obj)
        {
            return JsonMapper.ToJson(obj);
        }

        /// <summary>
        /// Null for empty or malformed text.
        /// </summary>
        public static JsonData ParseJson(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                return JsonMapper.ToObject(json);
            }
            catch (Exception e)
            {
                SAFLogger.E("ParseJson failed: " + e.Message);
                return null;
            }
        }
    }
}
