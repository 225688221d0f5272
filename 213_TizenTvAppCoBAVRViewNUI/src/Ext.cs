/*
 * Adds a Get extension to WeakReference that returns the live target, or null once it has been
 * collected.
 */
using System;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    internal static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            if (reference.TryGetTarget(out T target))
            {
                return target;
            }
            else
            {
                return null;
            }
        }
    }
}
