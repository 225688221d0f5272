/*
 * A string-keyed dictionary with two flags that can only become true: IsCached through its setter
 * and IsTouched on the first indexer write. Only Clear resets them to false.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Data dictionary class
    /// </summary>
    [Obsolete]
    internal class DataDict<V> : Dictionary<string, V>
    {
        public bool IsCached
        {
            get
            {
                return isCached;
            }
            set
            {
                // Once true, later assignments, including false, are ignored until Clear.
                if (isCached == false)
                {
                    isCached = value;
                    Logger.Info($"isCached : {isCached} for {typeof(V).Name}");
                }
            }
        }

        private bool isCached = false;

        public bool IsTouched { get; set; }

        /// <summary>
        /// This hides the base indexer, so writes made through a Dictionary&lt;string, V&gt;
        /// reference skip the lock and the IsTouched flag.
        /// </summary>
        public V this[string id]
        {
            get
            {
                return base[id];
            }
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

        /// <summary>
        /// `new` hides Dictionary.Clear, so clearing through a base-class reference leaves both
        /// flags set.
        /// </summary>
        public new void Clear()
        {
            base.Clear();
            Logger.Info("Clear! for " + typeof(V).Name);
            IsTouched = false;
            isCached = false;
        }

        private object lockObject = new object();
    }
}
