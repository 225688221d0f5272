using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MobileBFF.Common.Json
{
    /// <summary>
    /// Reads a class whose [JsonProperty] names are slash paths into the JSON object, e.g.
    /// "entity/current_element/id"; a plain name is a path of one step, and a property without the
    /// attribute is looked up by its own name. A path that is missing or null leaves the property
    /// unset. Writing is left to the default serializer.
    /// </summary>
    public class JsonPathConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            // Used only through [JsonConverter] on the class.
            return false;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JObject jo = JObject.Load(reader);
            object target = existingValue ?? Activator.CreateInstance(objectType, true);

            foreach (PropertyInfo prop in objectType.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!prop.CanWrite)
                {
                    continue;
                }
                var att = prop.GetCustomAttribute<JsonPropertyAttribute>(true);
                string path = att?.PropertyName ?? prop.Name;

                JToken token = jo;
                foreach (string step in path.Split('/'))
                {
                    token = (token as JObject)?[step];
                }
                if (token != null && token.Type != JTokenType.Null)
                {
                    prop.SetValue(target, token.ToObject(prop.PropertyType, serializer));
                }
            }
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
