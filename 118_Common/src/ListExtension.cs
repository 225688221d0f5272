/*
 * Serializes lists to JSON by wrapping each list in a one-entry dictionary, reusing the dictionary
 * conversion, then taking the "root" member back out.
 */
using ContentsBrowser.Common;
using System.Collections.Generic;

public static class ListExtension
{
    public static string ToJsonString<T>(this IList<T> list)
    {
        return list.ToSafeJsonElement().ToString();
    }
    public static SafeJsonElement ToSafeJsonElement<T>(this IList<T> list)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object> { { "root", list } };
        return dictionary.ToSafeJsonElement()["root"];
    }

}
