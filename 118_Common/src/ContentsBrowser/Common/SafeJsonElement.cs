/*
 * Wraps a nullable JsonElement so that chains such as sj["a"][0]["b"] never throw. A missing key,
 * a wrong kind or an out-of-range index yields a wrapper around null, whose members then give
 * null, 0, false or empty results through JsonExtension. Child wrappers found by name or index are
 * cached per instance. Changes go through a text round trip: the element becomes a dictionary, is
 * edited, and is rebuilt with JsonExtension.FromObject, after which both caches are dropped.
 */
using System;
using System.Dynamic;
using System.Collections.Generic;
// for SafeJsonElement - simple static

namespace ContentsBrowser.Common
{
    public class SafeJsonElement
    {
        public System.Text.Json.JsonElement? JsonElement { get; private set; } = null;

        /// <summary>
        /// Child wrappers keyed by property name and by array index. They view the current element,
        /// so they must be cleared whenever it is replaced.
        /// </summary>
        private Dictionary<String, SafeJsonElement> JsonPropCache = new Dictionary<String, SafeJsonElement>();
        private Dictionary<int, SafeJsonElement> JsonIndexCache = new Dictionary<int, SafeJsonElement>();

        public SafeJsonElement()
        {
            // This holds a default JsonElement of kind Undefined rather than null, so the ==
            // operator does not treat such a wrapper as empty.
            JsonElement = new System.Text.Json.JsonElement();
        }

        private SafeJsonElement(System.Text.Json.JsonElement? json)
        {
            JsonElement = json;
        }

        public static SafeJsonElement Parse(System.Text.Json.JsonElement? json) => new SafeJsonElement(json);

        public static SafeJsonElement Parse(string jsonString) => JsonMapper.ToObject(jsonString);

        public static SafeJsonElement Parse(object obj) => new SafeJsonElement(JsonExtension.FromObject(obj));

        public SafeJsonElement this[string prop_name]
        {
            get
            {
                // Hits are cached but misses are not, so each lookup of an absent key returns a
                // fresh null wrapper.
                if(JsonPropCache.ContainsKey(prop_name))
                    return JsonPropCache[prop_name];

                if (JsonElement.ContainsKey(prop_name))
                {
                    var value = new SafeJsonElement(JsonElement.GetValue(prop_name));
                    JsonPropCache[prop_name] = value;
                    return value;
                }
                return new SafeJsonElement(null);
            }
        }

        public SafeJsonElement this[int index]
        {
            get
            {
                if (JsonIndexCache.ContainsKey(index))
                    return JsonIndexCache[index];


                // An index such as -1, or one equal to Count, gives a null wrapper; only in-range
                // indexes are cached.
                if (JsonElement != null && JsonElement?.ValueKind == System.Text.Json.JsonValueKind.Array 
                    && JsonElement.Count() > 0
                    && index >= 0 && index < JsonElement.Count())
                {
                    var value = new SafeJsonElement(JsonElement.GetValueAt(index));
                    JsonIndexCache[index] = value;
                    return value;
                }
                return new SafeJsonElement(null);
            }
        }


        public int Count => JsonElement.Count();

        /// <summary>
        /// Each access deserializes the whole element into a new dictionary.
        /// </summary>
        public System.Collections.Generic.ICollection<string> Keys => ToDictionary().Keys;

        public bool IsObject => JsonElement?.ValueKind == System.Text.Json.JsonValueKind.Object;
        public bool IsArray => JsonElement?.ValueKind == System.Text.Json.JsonValueKind.Array;
        public bool IsInt => JsonElement.IsInt();
        public bool IsBoolean => (JsonElement?.ValueKind == System.Text.Json.JsonValueKind.True || JsonElement?.ValueKind == System.Text.Json.JsonValueKind.False);
        

        public bool ContainsKey(string prop_name)
        {
            return JsonElement.ContainsKey(prop_name);
        }

        /// <summary>
        /// Unlike the string indexer, this skips the cache and builds a new wrapper on every call.
        /// </summary>
        public SafeJsonElement GetValue(string prop_name)
        {
            return new SafeJsonElement(JsonElement.GetValue(prop_name));
        }

        public void Add(string prop_name, object prop_value)
        {
            // The current text is deserialized to a dictionary, the key is replaced or added, and
            // the dictionary is serialized and reparsed. The caches are cleared afterwards because
            // they still wrap the old element.
            var dict = ToDictionary();
            if (dict.ContainsKey(prop_name))
                dict[prop_name] = prop_value;
            else
                dict.Add(prop_name, prop_value);

            JsonElement = JsonExtension.FromObject(dict);
            JsonPropCache.Clear();
            JsonIndexCache.Clear();
        }

        public void Update(string prop_name, object prop_value)
        {
            this.Add(prop_name, prop_value);
        }

        // For JsonElement advanced with Algorithms, LINQ , Generic
        public System.Collections.Generic.IDictionary<string, object> ToDictionary()
        {
            return ToObject<System.Collections.Generic.IDictionary<string, object>>();
        }

        // T: class => type of js segment object
        public T ToObject<T>()
        {
            // Works from the element's text, so an element that cannot be deserialized into T
            // gives default(T).
            return JsonMapper.ToObject<T>(ToString());
        }

        public System.Text.Json.JsonElement.ArrayEnumerator EnumerateArray()
        {
            return JsonElement.EnumerateArray();
        }

        public System.Text.Json.JsonElement.ObjectEnumerator EnumerateObject()
        {
            return JsonElement.EnumerateObject();
        }

        /// <summary>
        /// JsonElement.ToString returns a string value without quotes and any other kind as raw
        /// JSON, so an object property converts to its JSON text.
        /// </summary>
        public static implicit operator string(SafeJsonElement sj) => sj?.JsonElement?.ToString() ?? null;
        /// <summary>
        /// Absent, non-numeric or non-Int32 values convert to 0, and non-boolean values convert to
        /// false.
        /// </summary>
        public static explicit operator int(SafeJsonElement sj) => sj?.JsonElement.GetInt() ?? 0;
        public static explicit operator bool(SafeJsonElement sj) => sj?.JsonElement.GetBoolean() ?? false;
        public static explicit operator SafeJsonElement(string jsonString) => Parse(jsonString);
        public static implicit operator System.Text.Json.JsonElement?(SafeJsonElement sj) => sj?.JsonElement;
        /// <summary>
        /// A null wrapper or a null element converts to a default JsonElement of kind Undefined.
        /// </summary>
        public static implicit operator System.Text.Json.JsonElement (SafeJsonElement sj) => sj?.JsonElement ?? default;

       
        /// <summary>
        /// Wrappers that are null or hold no element are equal only to each other. All other pairs
        /// are compared by Equals(SafeJsonElement).
        /// </summary>
        public static bool operator ==(SafeJsonElement lhs, SafeJsonElement rhs)
        {
            //first null check defense logic
            if (lhs is null || lhs.JsonElement is null)
            {
                if (rhs is null || rhs.JsonElement is null)
                    return true;
                return false;
            }

            if (rhs is null || rhs.JsonElement is null)
                return false;

            return lhs.Equals(rhs);
        }

        public static bool operator !=(SafeJsonElement lhs, SafeJsonElement rhs) => !(lhs == rhs);

        public override string ToString()
        {
            return JsonElement?.ToString() ?? null;
        }

        // convert string, SafeJsonElement = >>> same
        public override bool Equals(object obj) => ((obj as string) != null) ? this.ToString() == (obj as string) : this.Equals(obj as SafeJsonElement);

        /// <summary>
        /// After the null cases and reference identity, two wrappers are equal when their elements
        /// serialize to the same text, so {"a":1,"b":2} and {"b":2,"a":1} differ. The last fallback
        /// is the struct's own equality.
        /// </summary>
        public bool Equals(SafeJsonElement sj)
        {
            if (this.JsonElement == null)
            {
                if (sj is null || sj.JsonElement == null)
                    return true;
            }

            if (sj is null || sj.JsonElement == null)
                return false;

            if (object.ReferenceEquals(this, sj))
                return true;

            // first string
            if (System.Text.Json.JsonSerializer.Serialize(this.JsonElement) == System.Text.Json.JsonSerializer.Serialize(sj.JsonElement))
                return true;

            return this.JsonElement.Equals(sj.JsonElement);
        }

        /// <summary>
        /// A wrapper with no element hashes to 0, the Nullable hash for an empty value.
        /// </summary>
        public override int GetHashCode() => this.JsonElement.GetHashCode();
    }
}
