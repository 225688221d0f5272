/*
 * Swap helpers: one exchanges two list elements in place and returns the same list so calls can be
 * chained, and the other builds a new string with two characters exchanged.
 */
namespace MSView.Common
{
    using System.Collections.Generic;
    using Tizen.TV.Service.CoBA.Common;

    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
    internal static class CommonUtil
    {
        internal static IList<T> Swap<T>(this IList<T> list, int indexA, int indexB)
        {
            FSLogger.Error($"a:[{indexA}] b:[{indexB}]");
            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
            return list;
        }

        internal static string SwapChars(string str, int index1, int index2)
        {
            char[] chars = str.ToCharArray();
            // Both characters are read from the unchanged str, so no temporary is needed; for
            // example "abc" with 0 and 2 gives "cba".
            chars[index1] = str[index2];
            chars[index2] = str[index1];

            return new string(chars);
        }
    }
}
