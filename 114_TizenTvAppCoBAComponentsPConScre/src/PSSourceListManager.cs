/*
 * Tells IPSSourceChanged listeners, held by weak reference, that the source list has changed.
 * UpdateSourceList forwards to NotifyLauncherListChanged, which returns at once when notify is
 * false. Otherwise it builds one argument object with an empty CurrentSource and shares it with
 * every listener. With sync true each callback runs immediately under the list lock. Otherwise
 * each callback is handed to FSEventManager.Send at normal priority.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class PSSourceListChangedEventArgs : EventArgs
    {
        public string CurrentSource;
    }

    public class PSSourceListManager : Singleton<PSSourceListManager>
    {
        List<WeakReference<IPSSourceChanged>> listListener = new List<WeakReference<IPSSourceChanged>>();

        public PSSourceListManager()
        {
            FSLogger.Debug("");
        }

        public void RegisterSourceListChangedListener(IPSSourceChanged listener)
        {
            lock (listListener)
            {
                listListener.Add(new WeakReference<IPSSourceChanged>(listener));
            }
        }

        public void UnregisterrSourceListChangedListener(IPSSourceChanged listener)
        {
            lock (listListener)
            {
                // The Any check means unregistering a listener that was never registered leaves
                // the list untouched. Otherwise all of its entries are removed, duplicates
                // included.
                if (listListener.Any(item => { IPSSourceChanged e; return item.TryGetTarget(out e) && e == listener; }))
                {
                    listListener.RemoveAll(item => { IPSSourceChanged e; return item.TryGetTarget(out e) && e == listener; });
                    listListener.RemoveAll(item => { IPSSourceChanged e; return item.TryGetTarget(out e) && e == null; });
                }
            }
        }

        public void UpdateSourceList(bool sync = false, bool notify = true)
        {
            NotifyLauncherListChanged(sync, notify);
        }

        void NotifyLauncherListChanged(bool sync = false, bool notify = true)
        {
            FSLogger.Error($"NotifyLauncherListChanged sync  : {sync}");
            // With notify false nothing is sent, although the sync value has already been logged.
            if (notify == false)
                return;

            // A single args instance is shared by all listeners, so a listener that changes
            // CurrentSource changes it for the listeners after it.
            var args = new PSSourceListChangedEventArgs()
            {
                CurrentSource = ""
            };

            lock (listListener)
            {
                // Iterates a copy of the list, so a listener may register or unregister from a
                // synchronous callback.
                foreach (var tlistener in listListener.ToList())
                {
                    IPSSourceChanged listener;
                    tlistener.TryGetTarget(out listener);

                    if (listener != null)
                    {
                        // Synchronous delivery runs inside the lock on the caller's thread, in
                        // registration order.
                        if (sync == true)
                        {
                            listener.OnSourceListUpdated(args);
                        }
                        else
                        {
                            // The lambda captures this iteration's listener variable, so each
                            // queued call targets its own listener and keeps it reachable for as
                            // long as the delegate is held.
                            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
                            {
                                listener.OnSourceListUpdated(args);
                            }, default(FSEventManager.Object), FSEventManager.Priority.Normal);
                        }
                    }
                }
            }
        }
    }
}
