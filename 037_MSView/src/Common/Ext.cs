/*
 * Adds a Get extension that returns a WeakReference's target, or null once it has been collected.
 */
using System;

namespace MSView.Common
{
    internal static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            T data = default(T);
            if (reference.TryGetTarget(out data))
            {
                return data;
            }
            return default(T);
        }
    }
}
