/*
 * Wraps a HashSet so that every operation, including Count and enumeration, runs under one lock
 * object. The lock can be supplied by the caller, which lets several sets, or a set and other
 * code, serialize on the same object. Enumeration hands out a list copy taken under the lock, so
 * callers iterate a snapshot that later changes do not affect.
 */
#region System reference
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ZenlaLix.Common;
#endregion

namespace RendaVan.Common
{
    class ConcurrentHashSet<T> : IEnumerable<T>
    {
        private readonly HashSet<T> caches;
        /// <summary>
        /// Either a private object or one passed in; every member that touches caches locks on it.
        /// </summary>
        private readonly Object locker;

        public int Count {
            get
            {
                lock (locker)
                {
                    return caches.Count;
                }
            }
        }

        public ConcurrentHashSet() : this(new Object()) { }

        public ConcurrentHashSet(List<T> list) : this(new Object(), list) { }

        public ConcurrentHashSet(HashSet<T> set) : this(new Object(), set) { }

        public ConcurrentHashSet(Object locker) : this(locker, new HashSet<T>()) { }

        public ConcurrentHashSet(Object locker, List<T> list)
        {
            this.locker = locker;
            // Copies the list into a new set, so duplicates collapse and later changes to the list
            // are not seen.
            caches = new HashSet<T>(list);
        }

        public ConcurrentHashSet(Object locker, HashSet<T> set)
        {
            this.locker = locker;
            // Copies the set, so the caller's instance is not shared with this wrapper.
            caches = new HashSet<T>(set);
        }

        public bool Add(T data)
        {
            lock (locker)
            {
                return caches.Add(data);
            }
        }

        public bool Update(T data)
        {
            lock (locker)
            {
                return caches.Update(data);
            }
        }

        public bool Remove(T data)
        {
            lock (locker)
            {
                return caches.Remove(data);
            }
        }

        public int RemoveWhere(Predicate<T> match)
        {
            lock (locker)
            {
                return caches.RemoveWhere(match);
            }
        }

        public bool Contains(T data)
        {
            lock (locker)
            {
                return caches.Contains(data);
            }
        }

        public T Get(Func<T, bool> predicate)
        {
            lock (locker)
            {
                // Returns the first match, or default(T) when nothing matches, which is null for
                // reference types.
                return caches.FirstOrDefault(predicate);
            }
        }

        public void Clear()
        {
            lock (locker)
            {
                caches.Clear();
            }
        }

        public bool IsEmpty()
        {
            lock (locker)
            {
                return caches.IsNullOrEmpty();
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            lock (locker)
            {
                // Copies to a list under the lock; the returned enumerator walks that copy after
                // the lock is released.
                return caches.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (locker)
            {
                return caches.ToList().GetEnumerator();
            }
        }
    }
}
