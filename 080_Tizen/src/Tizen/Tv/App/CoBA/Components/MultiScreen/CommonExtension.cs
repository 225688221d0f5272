/*
 * Lets callers enumerate a sequence that may be null, treating null as an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public static class CommonExtension
    {
        internal static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

    }
}
