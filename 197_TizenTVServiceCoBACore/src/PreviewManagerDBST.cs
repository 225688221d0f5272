/*
 * Keeps preview entries in a PreviewManagerDBCache and tells registered listeners, through
 * FSEventManager, whenever an entry they watch is written, removed or updated. Create must come
 * first, because it makes the cache, and every data method except Clear and RemoveFromMemory's
 * sibling ClearDB path uses that cache without a null check. Each write (Set, SetChilds, Remove)
 * goes to the cache first and then calls Notify with the same id, so a listener that reads back in
 * OnUpdate sees the new value. Listener lists are guarded by a lock on the dictionary and hold
 * weak references. Destroy and Finish both save with true; only Destroy drops the cache.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The preview data store behind PreviewManager: the entries in PreviewManagerDBCache (memory
    /// and the CoBA DB), and the listeners that hear when an entry they watch changes. While the
    /// sync with the content DB is on (ContentDBSync, StartListen), changes of a content's
    /// meta-data are written into the entries.
    /// </summary>
    internal class PreviewManagerDBST
    {
        /// <summary>Whether changes of the contents' meta-data are written into the preview data.</summary>
        internal static bool ContentDBSync = false;

        /// <summary>
        /// Made by Create and set back to null by Destroy; after Destroy, the methods without a
        /// null-conditional call throw until Create runs again.
        /// </summary>
        private PreviewManagerDBCache cache = null;
        /// <summary>
        /// True from StartListen until StopListen; Create turns it on only when the static
        /// ContentDBSync was already true at that moment.
        /// </summary>
        private bool listening = false;
        /// <summary>
        /// Maps a watched entry id to its listeners; the weak references let a listener be
        /// collected even while it is still registered here.
        /// </summary>
        private readonly Dictionary<string, List<WeakReference<IContentStatusListener>>> listeners = new Dictionary<string, List<WeakReference<IContentStatusListener>>>();

        internal void Create()
        {
            // The cache is built before StartListen, so listening never begins without a store
            // behind it.
            cache = new PreviewManagerDBCache();
            if (ContentDBSync)
            {
                StartListen();
            }
        }

        internal void Destroy()
        {
            StopListen();
            // Saving with true happens before the field is cleared, so the last writes reach the
            // DB; a null cache (Destroy twice, or without Create) is skipped.
            cache?.Save(true);
            cache = null;
        }

        internal void StartListen()
        {
            listening = true;
            FSLogger.DebugC("preview sync listening");
        }

        internal void StopListen()
        {
            listening = false;
        }

        internal void Clear()
        {
            cache?.ClearDB();
        }

        internal void Set(string id, string values, bool save)
        {
            cache.Set(id, values, save);
            // Notification follows the write, so even a failed or unchanged write still tells the
            // id's listeners.
            Notify(id);
        }

        internal void Set(string id, string key, string value, bool save)
        {
            cache.Set(id, key, value, save);
            Notify(id);
        }

        internal bool SetChilds(string id, List<string> childs, bool save)
        {
            // The cache's result is returned unchanged, but listeners are told whatever it was.
            bool ret = cache.SetChilds(id, childs, save);
            Notify(id);
            return ret;
        }

        internal bool Get(string id, string key, ref string value)
        {
            return cache.Get(id, key, ref value);
        }

        internal string Data(string id)
        {
            return cache.Data(id);
        }

        internal string[] Childs(string id)
        {
            // A null child list from the cache becomes a null array, not an empty one.
            return cache.Childs(id)?.ToArray();
        }

        internal void SaveForce()
        {
            cache.Save(true);
        }

        internal void Remove(string id, bool save)
        {
            cache.Remove(id, save);
            Notify(id);
        }

        /// <summary>The entry id changed outside the store: its listeners are told.</summary>
        internal void Update(string id)
        {
            Notify(id);
        }

        internal void RegisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            lock (listeners)
            {
                // The first registration for a monitor id creates its list.
                if (!listeners.TryGetValue(monitor, out var list))
                {
                    listeners[monitor] = list = new List<WeakReference<IContentStatusListener>>();
                }
                // No duplicate check: registering the same handler twice for one id makes it hear
                // each change twice.
                list.Add(new WeakReference<IContentStatusListener>(handler));
            }
        }

        internal void UnregisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(monitor, out var list))
                {
                    // Besides the given handler, this also drops every reference whose target has
                    // been collected; an id never registered is ignored.
                    list.RemoveAll(item => !item.TryGetTarget(out var target) || target == handler);
                }
            }
        }

        /// <summary>Tells the listeners watching id that its entry changed.</summary>
        internal void Notify(string id)
        {
            // Live targets are copied out under the lock and called after it is released, so the
            // lock is not held while events are sent.
            var targets = new List<IContentStatusListener>();
            lock (listeners)
            {
                // A null id notifies nobody; the check is needed because Dictionary.TryGetValue
                // throws on a null key.
                if (id != null && listeners.TryGetValue(id, out var list))
                {
                    foreach (var item in list)
                    {
                        if (item.TryGetTarget(out var target))
                        {
                            targets.Add(target);
                        }
                    }
                }
            }
            foreach (var target in targets)
            {
                // Each listener gets its own send carrying the id captured here.
                FSEventManager.Send(o => target.OnUpdate(id));
            }
        }

        /// <summary>Logs each root entry with its children.</summary>
        internal void PrintTree()
        {
            // A null key list from the cache is treated as empty.
            foreach (var key in cache.Keys() ?? new List<string>())
            {
                // For example, a root with children a and b is logged with the text a,b beside the
                // key.
                FSLogger.DebugC("%s1: %s2", key, string.Join(",", cache.Childs(key) ?? new List<string>()));
            }
        }

        internal List<string> Keys()
        {
            return cache.Keys();
        }

        internal void Finish()
        {
            // Unlike Destroy, the cache is kept, so the store can still be read and written
            // afterwards.
            StopListen();
            cache?.Save(true);
        }

        internal void ClearMemory()
        {
            cache.ClearMemory();
        }

        internal void RemoveFromMemory(string id)
        {
            // Drops only the in-memory copy of the entry; no listener is notified.
            cache.RemoveFromMemroy(id);
        }
    }
}
