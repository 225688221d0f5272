/*
 * Adds an extension that returns a weak reference's target directly, or null once it has been
 * collected.
 */
using System;

namespace Tizen.Tv.App.FirstScreen.Hotel.Common.Config
{
    internal static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T:class
        {
            T temp;
            if (reference.TryGetTarget(out temp))
            {
                return temp;
            }
            else
            {
                // The target was reclaimed by garbage collection, so callers must null-check the
                // result.
                return null;
            }
        }
    }
}
