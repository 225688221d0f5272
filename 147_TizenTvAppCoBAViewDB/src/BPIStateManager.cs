/*
 * Keeps a list of weakly held listeners and fans BPI events out to the ones still alive.
 * Registering and unregistering lock the list. Sending copies the live targets under that lock,
 * then calls each one's OnBPIEvent outside it, so a listener can register or unregister during
 * delivery without blocking or changing the loop.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class BPIStateManager : Singleton<BPIStateManager>
    {
        /// <summary>
        /// Weak references keep the manager from holding listeners alive, so a listener that is
        /// never unregistered can still be collected.
        /// </summary>
        private List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();
        public Action<BPIEvent> BpiEvent = null;
        public void RegisterEvent(OnBPIListener listener)
        {
            FSLogger.DebugC("[PERFORMANCE_TEST]: RegisterEvent");
            lock (listEvent)
                listEvent.Add(new WeakReference<OnBPIListener>(listener));
            FSLogger.DebugC("[PERFORMANCE_TEST]: RegisterEvent END");
        }
        public void UnregisterEvent(OnBPIListener listener)
        {
            FSLogger.DebugC("[PERFORMANCE_TEST]: UnregisterEvent");
            lock (listEvent) 
                listEvent.RemoveAll(item => item.Get() == listener || item.Get() == null);
            FSLogger.DebugC("[PERFORMANCE_TEST]: UnregisterEvent END");
        }
        public void SendBpiEvent(BPIEvent e)
        {
            List<OnBPIListener> listCopy = new List<OnBPIListener>();

            lock (listEvent)
            {
                foreach (var item in listEvent)
                {
                    OnBPIListener target;
                    // A collected target leaves this null, so its entry is skipped for this send
                    // but stays in the list.
                    item.TryGetTarget(out target);
                    if (target != null)
                        listCopy.Add(target);
                }
            }

            int count = 0;
            foreach (OnBPIListener target in listCopy)
            {
                count++;
                FSLogger.Error("[{0}] Send -> {1} ({2}/{3})", FSLogger.GetEnumName(e), target.GetType().Name, count, listCopy.Count);
                target.OnBPIEvent(e);
            }
            FSLogger.Error("[{0}] Send Finished", FSLogger.GetEnumName(e));
        }
    }
}
