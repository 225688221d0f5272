using System;


namespace Tizen.TV.Service.CoBA.Common
{
    ///@cond
    /// <summary>
    /// Extension class for WeakReference
    /// </summary>
    internal static class Ext
    {
        /// <summary>
        /// Returns null when the target has been collected, so callers must check the result.
        /// </summary>
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            reference.TryGetTarget(out T t);
            return t;
        }
    }
    ///@endcond
}
