/*
 * Null-tolerant helpers over a nullable System.Text.Json JsonElement. Each accessor checks the
 * value kind first. When the element is absent or of the wrong kind, it returns a neutral result
 * (null, 0, false or a default enumerator) instead of letting JsonElement's own methods throw.
 * SafeJsonElement sends its lookups, counts and conversions through these methods, and uses
 * FromObject to turn an object into a detached element.
 */
using System;
using System.Text;


namespace ContentsBrowser.Common
{
    public static class JsonExtension
    {
        /// <summary>
        /// Returns null when the element is null, is not an object, or lacks the property. The kind
        /// check comes first because TryGetProperty throws on non-objects.
        /// </summary>
        public static System.Text.Json.JsonElement? GetValue(this System.Text.Json.JsonElement? element, string name)
        {            
            System.Text.Json.JsonElement json;
            if (element?.ValueKind == System.Text.Json.JsonValueKind.Object)
            {
                if (element?.TryGetProperty(name, out json) == true)
                {
                    return json;
                }
            }
            return null;
        }

        public static int Count(this System.Text.Json.JsonElement? element)
        {
            // Any non-array, including a null element, counts as 0, so callers can loop up to
            // Count without checking the kind.
            if (element?.ValueKind != System.Text.Json.JsonValueKind.Array)
            {
                return 0;
            }
            return element?.GetArrayLength() ?? 0;
        }

        public static System.Text.Json.JsonElement? GetValueAt(this System.Text.Json.JsonElement? element, int index)
        {
            // The bounds check means an index such as 5 on a three-item array yields null rather
            // than an out-of-range exception.
            if (element?.ValueKind == System.Text.Json.JsonValueKind.Array && index > -1 && index < element?.GetArrayLength())
            {
                return element?[index];
            }
            return null;
        }

        public static bool ContainsKey(this System.Text.Json.JsonElement? element, string name)
        {
            System.Text.Json.JsonElement json;
            if (element?.ValueKind == System.Text.Json.JsonValueKind.Object)
            {
                if (element?.TryGetProperty(name, out json) == true)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsInt(this System.Text.Json.JsonElement? element)
        {
            int test;
            // A number counts as an int only if it fits Int32 with no fraction: 42 passes, while
            // 4.2 and 3000000000 do not.
            if (element?.ValueKind == System.Text.Json.JsonValueKind.Number)
            {
                return element?.TryGetInt32(out test) ?? false;
            }
            return false;
        }

        public static int GetInt(this System.Text.Json.JsonElement? element)
        {
            int value = 0;
            // Missing, non-numeric, fractional and out-of-range values all come back as 0, which
            // cannot be told apart from a real 0 without IsInt.
            if (element?.ValueKind == System.Text.Json.JsonValueKind.Number)
            {
                if (element?.TryGetInt32(out value) ?? false == true)
                {
                    return value;
                }
            }
            return 0;
        }

        public static bool GetBoolean(this System.Text.Json.JsonElement? element)
        {
            // Only JSON true and false qualify; a string such as "true" returns false.
            if (element?.ValueKind == System.Text.Json.JsonValueKind.True || element?.ValueKind == System.Text.Json.JsonValueKind.False)
            {
                return element?.GetBoolean() ?? false;
            }
            return false;
        }

        public static System.Text.Json.JsonElement.ArrayEnumerator EnumerateArray(this System.Text.Json.JsonElement? element)
        {
            // Null elements, non-arrays and empty arrays get a default enumerator, so
            // EnumerateArray, which throws on non-arrays, is never reached for them.
            if (element?.ValueKind != System.Text.Json.JsonValueKind.Array || element?.GetArrayLength() <= 0)
            {
                return new System.Text.Json.JsonElement.ArrayEnumerator();
            }
            return element?.EnumerateArray() ?? new System.Text.Json.JsonElement.ArrayEnumerator();
        }

        public static System.Text.Json.JsonElement.ObjectEnumerator EnumerateObject(this System.Text.Json.JsonElement? element)
        {
            if (element?.ValueKind != System.Text.Json.JsonValueKind.Object)
            {
                return new System.Text.Json.JsonElement.ObjectEnumerator();
            }
            return element?.EnumerateObject() ?? new System.Text.Json.JsonElement.ObjectEnumerator();
        }

        public static System.Text.Json.JsonElement? FromObject(object value)
        {
            if (value == null)
                return null;
            // Serializes with relaxed escaping and parses the UTF-8 bytes. The root is cloned so
            // the result stays usable after the document is disposed at the end of this method.
            using var doc = System.Text.Json.JsonDocument.Parse(System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(value, new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
            return doc.RootElement.Clone();
        }
    }
}
