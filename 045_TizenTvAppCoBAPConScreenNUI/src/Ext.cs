/*
 * Adds a Get extension that returns a weak reference's target, or null once it has been collected.
 */
using System;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            if (reference.TryGetTarget(out T ret))
            {
                return ret;
            }
            return null;
        }
    }
}
