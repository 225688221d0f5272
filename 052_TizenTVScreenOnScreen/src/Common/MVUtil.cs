using System.Collections.Generic;
using System.Linq;
namespace Tizen.TV.ScreenOnScreen.Common
{
    internal static class MVExtension
    {
        /// <summary>
        /// Lets callers enumerate a collection that may be null without checking it first; a null
        /// source gives an empty sequence.
        /// </summary>
        internal static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Formats entries as {k1=&gt;v1, k2=&gt;v2} for logs, in the dictionary's own enumeration
        /// order.
        /// </summary>
        internal static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            return "{" + string.Join(", ", dictionary.Select(kv => kv.Key + "=>" + kv.Value).ToArray()) + "}";
        }
    }

    public class MVInfo
    {
        /// <summary>
        /// Zero is kept as Invalid, so a default-initialised position never passes for a real
        /// screen.
        /// </summary>
        public enum MVScreenPosition
        {
            Invalid = 0,
            Screen1 = 1,
            Screen2 = 2,
            Screen3 = 3,
            Screen4 = 4,
            Screen5 = 5,
        }
    }

   }
