// Written for the config parsers (GuideConfigs.cs, PageConfigs.cs), which read lists and maps
// through these and hold no copy of them.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// Reads the value of the property the reader stands on (its PropertyName token). Each item
    /// or value is parsed by the given factory, which is handed the same reader: a list's object
    /// item is parsed with its StartObject already read, a map's value from its key on.
    /// </summary>
    public static class JsonReaderExtensions
    {
        /// <summary>The property's array: one factory call for each item.</summary>
        public static List<T> ReadList<T>(this JsonTextReader reader, Func<T> itemFactory)
        {
            var list = new List<T>();
            if (!reader.Read() || reader.TokenType != JsonToken.StartArray)
            {
                throw new JsonException("An array is expected at " + reader.Path);
            }
            while (reader.Read() && reader.TokenType != JsonToken.EndArray)
            {
                list.Add(itemFactory());
            }
            return list;
        }

        /// <summary>The property's array of strings.</summary>
        public static List<string> ReadStringList(this JsonTextReader reader)
        {
            var list = new List<string>();
            if (!reader.Read() || reader.TokenType != JsonToken.StartArray)
            {
                throw new JsonException("An array is expected at " + reader.Path);
            }
            string item;
            while ((item = reader.ReadAsString()) != null || reader.TokenType == JsonToken.Null)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>The property's object as a map: its keys, each value by one factory call.</summary>
        public static Dictionary<string, T> ReadAsDictionary<T>(this JsonTextReader reader, Func<T> valueFactory)
        {
            var map = new Dictionary<string, T>();
            if (!reader.Read() || reader.TokenType != JsonToken.StartObject)
            {
                throw new JsonException("An object is expected at " + reader.Path);
            }
            while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
            {
                string key = reader.Value.ToString();
                map[key] = valueFactory();
            }
            return map;
        }
    }
}
