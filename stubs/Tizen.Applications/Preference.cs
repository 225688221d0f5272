// Stand-in for the platform's app preferences: values kept in memory for the run.
using System;
using System.Collections.Generic;
using StubHost;

namespace Tizen.Applications
{
    public static class Preference
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IEnumerable<string> Keys
        {
            get
            {
                lock (values)
                {
                    return new List<string>(values.Keys);
                }
            }
        }

        public static bool Contains(string key)
        {
            lock (values)
            {
                return key != null && values.ContainsKey(key);
            }
        }

        public static void Set(string key, object value)
        {
            lock (values)
            {
                // Any value is stored; Tizen accepts only int, double, string and bool.
                values[key] = value;
            }
            Host.Print("preference", key + "=" + value);
        }

        public static T Get<T>(string key)
        {
            lock (values)
            {
                if (!values.TryGetValue(key, out var v))
                {
                    throw new KeyNotFoundException(key);
                }
                return (T)Convert.ChangeType(v, typeof(T));
            }
        }

        public static void Remove(string key)
        {
            lock (values)
            {
                // A missing key is ignored; Tizen's Remove throws KeyNotFoundException.
                values.Remove(key);
            }
        }

        public static void RemoveAll()
        {
            lock (values)
            {
                values.Clear();
            }
        }
    }
}
