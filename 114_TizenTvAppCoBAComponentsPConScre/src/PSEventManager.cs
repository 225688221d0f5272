/*
 * Broadcasts PS events to registered IPSEventChanged listeners held through weak references, so
 * registering does not keep a listener alive. PSEventArgs carries up to two untyped parameters,
 * and the public SendPSEvent wraps its single parameter as param1. Register, unregister and
 * dispatch all lock the listener list. Dispatch calls each live listener synchronously on the
 * caller's thread while that lock is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class PSEventArgs : EventArgs
    {
        public object param1;
        public object param2;

        /// <summary>
        /// param2 defaults to null, which is what the public SendPSEvent leaves it as.
        /// </summary>
        public PSEventArgs(object param1, object param2 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
        }
    }

    public class PSEventManager : Singleton<PSEventManager>
    {
        /// <summary>
        /// Entries for listeners that have been collected are skipped at dispatch because
        /// TryGetTarget yields null for them.
        /// </summary>
        List<WeakReference<IPSEventChanged>> listListener = new List<WeakReference<IPSEventChanged>>();

        public PSEventManager()
        {
            FSLogger.Debug("");
        }

        public void RegisterPSEventListener(IPSEventChanged listener)
        {
            lock (listListener)
            {
                listListener.Add(new WeakReference<IPSEventChanged>(listener));
            }
        }

        public void UnRegisterPSEventListener(IPSEventChanged listener)
        {
            lock (listListener)
            {
                FSLogger.Debug("UnRegisterPSEventListener");
                foreach (var tlistener in listListener)
                {
                    IPSEventChanged obj;
                    tlistener.TryGetTarget(out obj);

                    FSLogger.Debug($"tListener {obj}");
                    // On the first match every entry for this listener is removed, including
                    // duplicate registrations. The break is needed because RemoveAll has changed
                    // the list being enumerated, and continuing the foreach would throw.
                    if (obj == listener)
                    {
                        FSLogger.Debug($"listListener.RemoveAll");
                        listListener.RemoveAll(item => { IPSEventChanged e; return item.TryGetTarget(out e) && e == listener; });
                        listListener.RemoveAll(item => { IPSEventChanged e; return item.TryGetTarget(out e) && e == null; });
                        break;
                    }
                }
            }
        }

        public void SendPSEvent(PSEvent e, object param = null)
        {            
            SendPSEvent(e, new PSEventArgs(param));
        }

        void SendPSEvent(PSEvent e, PSEventArgs args)
        {
            FSLogger.Error($"SendPSEvent e : {e.ToString()}");

            lock (listListener)
            {
                // Enumerates a copy, so a callback can register or unregister on the same thread
                // (lock is reentrant) without breaking the enumeration.
                foreach (var tlistener in listListener.ToList())
                {
                    IPSEventChanged obj;
                    tlistener.TryGetTarget(out obj);

                    if(obj != null)
                    {
                        FSLogger.Debug($"SendPSEvent tListener {obj}");

                        obj.OnPSEventChanged(e, args);
                    }                    
                }
            }
        }
    }
}
