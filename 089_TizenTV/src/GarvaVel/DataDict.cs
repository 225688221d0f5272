/*
 * Dictionary keyed by string that tracks two flags: IsTouched, set by the first write through the
 * indexer, and IsCached, which the setter latches once true. Clear empties the map and resets
 * both.
 */
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Dictionary with isCached, isTouched
    /// </summary>
    internal class DataDict<V> : Dictionary<string, V>
    {
        public bool IsCached
        {
            get { return isCached; }
            set
            {
                // Once true, further assignments, including false, are ignored until Clear.
                if (!isCached)
                {
                    isCached = value;
                    Logger.Info("isCached : " + isCached + " for " + typeof(V).Name);
                }
            }
        }
        private bool isCached = false;
        public bool IsTouched { get; set; }
        private object lockObject = new object();

        /// <summary>
        /// Declared with new, so writes through a Dictionary&lt;string, V&gt; reference or Add
        /// bypass the lock and touch flag.
        /// </summary>
        public new V this[string id]
        {
            get => base[id];
            set
            {
                lock (lockObject)
                {
                    if (IsTouched == false)
                    {
                        IsTouched = true;
                        Logger.Info("touching! for " + typeof(V).Name);
                    }
                    base[id] = value;
                }
            }
        }

        public new void Clear()
        {
            base.Clear();
            Logger.Info("Clear! for " + typeof(V).Name);
            IsTouched = false;
            // The field is assigned directly, because the IsCached setter ignores assignments once
            // it is true.
            isCached = false;
        }
    }
}
