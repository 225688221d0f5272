/*
 * Keeps, for each TV service signal type, a weakly held list of listeners and calls them when that
 * signal fires. Creating the singleton installs one Callback with the service's SignalSubscriber,
 * and every signal arrives there and goes to Notify on the same instance. Notify calls the
 * no-delay listeners directly on the signal's thread, then hands the others to
 * FSEventManager.Send. A single lock, on the listeners dictionary, guards both dictionaries.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Bridges;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Hands the TV service's signals to the listeners subscribed for them. The first listener of
    /// a signal subscribes it with the TV service; the signals arrive on the service's thread and
    /// reach each listener through the event manager. Listeners are held weakly.
    /// </summary>
    public sealed class TVSSignalSubscriber : Singleton<TVSSignalSubscriber>
    {
        private class Callback : SignalCallbackObject
        {
            /// <summary>
            /// Only the signal type is passed on; profile, screen, data and user data are dropped.
            /// </summary>
            public override void OnSignal(SignalType signalType, Profile profile, ushort screenId, byte[] signalData, object userData)
            {
                GetInstance().Notify(signalType);
            }
        }

        private readonly Dictionary<SignalType, List<WeakReference<ITvsSignalListener>>> listeners = new Dictionary<SignalType, List<WeakReference<ITvsSignalListener>>>();

        private TVSSignalSubscriber()
        {
            // The TV service API gives the signal subscriber its connection when it is made.
            TVServiceAPI.Instance();
            SignalSubscriber.SetCallback(new Callback());
        }

        public void Subscribe(SignalType signal, ITvsSignalListener listener)
        {
            // The service subscription is made only when a signal's list is first created.
            // Emptying the list later does not remove the list, so a later Subscribe on the same
            // signal does not subscribe with the service again.
            bool first = false;
            lock (listeners)
            {
                if (!listeners.TryGetValue(signal, out var list))
                {
                    listeners[signal] = list = new List<WeakReference<ITvsSignalListener>>();
                    first = true;
                }
                // Duplicates are matched by reference among live targets, so adding the same
                // listener twice keeps one entry.
                if (list.Find(item => item.TryGetTarget(out var target) && target == listener) == null)
                {
                    list.Add(new WeakReference<ITvsSignalListener>(listener));
                }
            }
            // Runs after the lock is released, so the lock is not held while the service is
            // called.
            if (first)
            {
                TVServiceAPI.Instance().CreateSignalSubscriber().Subscribe(signal, null, Profile.Main, 0);
            }
        }

        /// <summary>
        /// Listeners told at once on the signal's thread, before the ones told through the event
        /// queue (the recommended PIG layers (035) take the first time update so).
        /// </summary>
        private readonly Dictionary<SignalType, List<WeakReference<ITvsSignalListener>>> noDelayedListeners = new Dictionary<SignalType, List<WeakReference<ITvsSignalListener>>>();

        public void SubscribeForNoDelayedNotification(SignalType signal, ITvsSignalListener listener)
        {
            lock (listeners)
            {
                if (!noDelayedListeners.TryGetValue(signal, out var list))
                {
                    noDelayedListeners[signal] = list = new List<WeakReference<ITvsSignalListener>>();
                }
                if (list.Find(item => item.TryGetTarget(out var target) && target == listener) == null)
                {
                    list.Add(new WeakReference<ITvsSignalListener>(listener));
                }
            }
            // Unlike Subscribe, this subscribes with the service on every call, whether or not the
            // signal already had listeners.
            TVServiceAPI.Instance().CreateSignalSubscriber().Subscribe(signal, null, Profile.Main, 0);
        }

        public void UnsubscribeForNoDelayedNotification(SignalType signal, ITvsSignalListener listener)
        {
            lock (listeners)
            {
                if (noDelayedListeners.TryGetValue(signal, out var list))
                {
                    // Also drops entries whose target has been collected; Unsubscribe below does
                    // the same.
                    list.RemoveAll(item => !item.TryGetTarget(out var target) || target == listener);
                }
            }
        }

        public void Unsubscribe(SignalType signal, ITvsSignalListener listener)
        {
            lock (listeners)
            {
                if (listeners.TryGetValue(signal, out var list))
                {
                    list.RemoveAll(item => !item.TryGetTarget(out var target) || target == listener);
                }
            }
        }

        private void Notify(SignalType signal)
        {
            // Live targets are copied under the lock and called after it is released, so a
            // listener that subscribes or unsubscribes while being told does not change a list
            // being walked. Dead entries are skipped here but stay in the lists until a removal
            // prunes them.
            var targets = new List<ITvsSignalListener>();
            var direct = new List<ITvsSignalListener>();
            lock (listeners)
            {
                if (noDelayedListeners.TryGetValue(signal, out var directList))
                {
                    foreach (var item in directList)
                    {
                        if (item.TryGetTarget(out var target))
                        {
                            direct.Add(target);
                        }
                    }
                }
                if (listeners.TryGetValue(signal, out var list))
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
            // Direct listeners run before any queued one, and a listener in both lists is told
            // twice.
            foreach (var target in direct)
            {
                target.OnTvsSignalReceived(signal);
            }
            foreach (var target in targets)
            {
                FSEventManager.Send(o => target.OnTvsSignalReceived(signal));
            }
        }
    }
}
