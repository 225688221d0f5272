using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>Dictionary look-ups the home's presentations (045, 130; 034 calls it by its class name) use.</summary>
    public static class GenericExtension
    {
        /// <summary>The value of key, or defaultValue when the dictionary lacks it.</summary>
        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
        {
            return dictionary != null && key != null && dictionary.TryGetValue(key, out TValue value) ? value : defaultValue;
        }
    }
}
