// Stand-in for the platform's Bundle: a key-value store of strings, string arrays and bytes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Tizen.Applications
{
    /// <summary>
    /// Keeps a Bundle's items in a dictionary of string, string[] or byte[] values, with a separate
    /// list that holds the keys in the order they were first added. Keys, Encode, GetJson and
    /// ToString all walk the items in that order. Encode writes each item as a kind letter, a
    /// Base64 key and Base64 data, and Decode reads that form back through AddItem.
    /// </summary>
    public enum BundleType
    {
        None = -1,
        Byte = 1,
        String = 2,
        StringArray = 3,
    }

    public class Bundle : IDisposable
    {
        readonly Dictionary<string, object> items = new Dictionary<string, object>();
        readonly List<string> order = new List<string>();

        public Bundle()
        {
        }

        /// <summary>A copy of the bundle the handle stands for.</summary>
        public Bundle(SafeBundleHandle handle)
        {
            if (handle?.Owner != null)
            {
                foreach (var key in handle.Owner.order)
                {
                    Put(key, handle.Owner.items[key], true);
                }
            }
        }

        public SafeBundleHandle SafeBundleHandle => new SafeBundleHandle(this);

        public int Count => items.Count;

        public IEnumerable<string> Keys => order.ToList();

        public bool Contains(string key) => key != null && items.ContainsKey(key);

        void Put(string key, object value, bool replace)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (items.ContainsKey(key))
            {
                if (!replace)
                {
                    throw new ArgumentException("Key already exists: " + key);
                }
            }
            else
            {
                order.Add(key);
            }
            items[key] = value;
        }

        public void AddItem(string key, string value) => Put(key, value ?? "", false);
        public void AddItem(string key, byte[] value) => Put(key, value, false);
        public void AddItem(string key, byte[] value, int offset, int count) => Put(key, value.Skip(offset).Take(count).ToArray(), false);
        public void AddItem(string key, IEnumerable<string> value) => Put(key, value.ToArray(), false);

        public void SetItem(string key, string value) => Put(key, value ?? "", true);
        public void SetItem(string key, byte[] value) => Put(key, value, true);
        public void SetItem(string key, IEnumerable<string> value) => Put(key, value.ToArray(), true);

        public object GetItem(string key)
        {
            if (!Contains(key))
            {
                throw new ArgumentException("Key does not exist: " + key);
            }
            var v = items[key];
            return v is string[] array ? array.AsEnumerable() : v;
        }

        public T GetItem<T>(string key) => (T)GetItem(key);

        public BundleType GetItemType(string key)
        {
            if (!Contains(key))
            {
                return BundleType.None;
            }
            var v = items[key];
            return v is string ? BundleType.String : v is byte[] ? BundleType.Byte : BundleType.StringArray;
        }

        public bool TryGetItem(string key, out string value)
        {
            value = Contains(key) ? items[key] as string : null;
            return value != null;
        }

        public bool TryGetItem(string key, out byte[] value)
        {
            value = Contains(key) ? items[key] as byte[] : null;
            return value != null;
        }

        public bool TryGetItem(string key, out IEnumerable<string> value)
        {
            value = Contains(key) ? items[key] as string[] : null;
            return value != null;
        }

        public bool RemoveItem(string key)
        {
            order.Remove(key);
            return key != null && items.Remove(key);
        }

        /// <summary>A string form of the bundle that Decode reads back.</summary>
        public string Encode()
        {
            var sb = new StringBuilder();
            foreach (var key in order)
            {
                var v = items[key];
                string kind = v is string ? "s" : v is byte[] ? "b" : "a";
                string data = v is string s ? s : v is byte[] b ? Convert.ToBase64String(b) : string.Join("\u001f", (string[])v);
                sb.Append(kind).Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(key))).Append(':')
                  .Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(data))).Append(';');
            }
            return sb.ToString();
        }

        public static Bundle Decode(string bundleRaw)
        {
            var bundle = new Bundle();
            foreach (var part in (bundleRaw ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int colon = part.IndexOf(':');
                char kind = part[0];
                string key = Encoding.UTF8.GetString(Convert.FromBase64String(part.Substring(1, colon - 1)));
                string data = Encoding.UTF8.GetString(Convert.FromBase64String(part.Substring(colon + 1)));
                if (kind == 's')
                {
                    bundle.AddItem(key, data);
                }
                else if (kind == 'b')
                {
                    bundle.AddItem(key, Convert.FromBase64String(data));
                }
                else
                {
                    bundle.AddItem(key, data.Length == 0 ? new string[0] : data.Split('\u001f'));
                }
            }
            return bundle;
        }

        /// <summary>The bundle as one JSON object of strings and string arrays.</summary>
        public string GetJson()
        {
            var sb = new StringBuilder("{");
            bool first = true;
            foreach (var key in order)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                sb.Append(Quote(key)).Append(':');
                var v = items[key];
                if (v is string[] array)
                {
                    sb.Append('[').Append(string.Join(",", array.Select(Quote))).Append(']');
                }
                else
                {
                    sb.Append(Quote(v is byte[] b ? Convert.ToBase64String(b) : (string)v));
                }
            }
            return sb.Append('}').ToString();
        }

        static string Quote(string s) => global::System.Text.Json.JsonSerializer.Serialize(s);

        /// <summary>key=value pairs for the printed lines.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var key in order)
            {
                var v = items[key];
                sb.Append(' ').Append(key).Append('=').Append(v is string s ? s : v is byte[] b ? "<" + b.Length + " bytes>" : "[" + string.Join(",", (string[])v) + "]");
            }
            return sb.ToString().TrimStart();
        }

        /// <summary>
        /// Does nothing here; the platform's Bundle frees its native bundle on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
