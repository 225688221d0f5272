/*
 * Forwards recording-start notifications from the broadcast PVR layer to subscribers in this
 * process. The constructor registers a native callback only when the PVR feature setting is
 * nonzero, and the finalizer removes that registration. Subscribers are kept as weak references
 * under a lock, while a ConditionalWeakTable keyed by each delegate's target holds a strong copy,
 * so a delegate lives as long as its target object. On a broadcaster normal-recording start, the
 * live delegates are copied under the lock and each is sent through FSEventManager outside it. A
 * static helper asks the control API whether changing channel is allowed while recording.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.Pvr.Types;

namespace Tizen.TV.Service.ViewPlugin
{
    public class PvrManager : Singleton<PvrManager>
    {
        public delegate void PvrRecordingEvent(PvrResultThirdPart result);
        /// <summary>
        /// Set only after the native callback is registered, so the finalizer skips unregistering
        /// when PVR was unsupported.
        /// </summary>
        private bool registered = false;

        private readonly List<WeakReference<PvrRecordingEvent>> registeredCallbacks = new List<WeakReference<PvrRecordingEvent>>();

        // Keeps each registered delegate alive for as long as its target lives.
        private readonly ConditionalWeakTable<object, List<PvrRecordingEvent>> callbackHolders = new ConditionalWeakTable<object, List<PvrRecordingEvent>>();
        /// <summary>
        /// Static methods have a null Target, and ConditionalWeakTable rejects null keys, so they
        /// are grouped under this key, which lives for the whole process.
        /// </summary>
        private static readonly object staticTargetKey = new object();

        private PvrManager()
        {
            if(!IsPVRSupported() )
            {
                return;
            }
            PvrService.GetRegisterAPIInstance();
            RegisterAPI.RegisterToOtherAppCb(OnPvrRecordingEvent, IntPtr.Zero);
            registered = true;
        }

        ~PvrManager()
        {
            if (registered)
            {
                RegisterAPI.UnRegisterToOtherAppCb(OnPvrRecordingEvent);
            }
        }

        public void RegisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock(registeredCallbacks)
            {
                foreach(WeakReference<PvrRecordingEvent> weak in registeredCallbacks)
                {
                    // Delegate equality compares method and target, so registering an equal
                    // delegate twice is ignored; dead entries are skipped here but not pruned.
                    if (weak.TryGetTarget(out PvrRecordingEvent previous) && previous == callback)
                    {
                        FSLogger.DebugC("Already Added");
                        return;
                    }
                }
                registeredCallbacks.Add(new WeakReference<PvrRecordingEvent>(callback));
                if (callback != null)
                {
                    // The weak reference alone would let a lambda or method-group delegate be
                    // collected almost at once, since nothing else may hold it; storing it against
                    // its target ties its lifetime to that object.
                    callbackHolders.GetValue(callback.Target ?? staticTargetKey, (_) => new List<PvrRecordingEvent>()).Add(callback);
                }
                FSLogger.DebugC("registeredCallbacks %s1 Total : %d1", registeredCallbacks.Count, 9999999, 9999999, 9999999, 9999999, callback?.ToString());
            }

        }

        public void UnregisterRecordingEvent(PvrRecordingEvent callback)
        {
            lock (registeredCallbacks)
            {
                // Removal also prunes any entry whose delegate has already been collected.
                registeredCallbacks.RemoveAll((item) => {
                    item.TryGetTarget(out PvrRecordingEvent ce);
                    return (null == ce || ce == callback);
                });
                if (callback != null && callbackHolders.TryGetValue(callback.Target ?? staticTargetKey, out List<PvrRecordingEvent> held))
                {
                    // Drops the strong copy so the delegate can be collected; the emptied list
                    // stays until its target is collected.
                    held.RemoveAll((d) => d == callback);
                }
                FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", registeredCallbacks.Count, 9999999, 9999999, 9999999, 9999999, callback?.ToString());
            }
        }

        public static bool IsChChangeAvailableOnRecording(string serviceId)
        {
            // An empty id, missing PVR support or a missing API each count as no restriction and
            // answer true.
            if (string.IsNullOrEmpty(serviceId))
            {
                return true;
            }

            if (!IsPVRSupported())
            {
                return true;
            }

            ControlAPI api = ControlAPI.GetInstance();
            if (null == api)
            {
                FSLogger.ErrorC("Failed to create ControlAPI");
                return true;
            }

            // enable starts true, so an API that leaves it untouched means allowed; the return
            // code is only logged. NumberStyles.Any accepts forms such as "1,234" as 1234, and
            // non-numeric text throws FormatException.
            bool enable = true;
            int result = api.IsChChangeAvailableOnRecording(ulong.Parse(serviceId, NumberStyles.Any, CultureInfo.InvariantCulture), ref enable);
            FSLogger.DebugC("result: %s1, api ret: %d1", result, 9999999, 9999999, 9999999, 9999999, enable ? "T" : "F");
            return enable;
        }

        private void OnPvrRecordingEvent(PvrResultThirdPart result, IntPtr userData)
        {
            FSLogger.DebugC("-----------------------------------------");
            FSLogger.DebugC(" - method:     %s1", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(result.method));
            FSLogger.DebugC(" - cmd:        %s1", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(result.cmd));
            FSLogger.DebugC(" - serviceId:  %d1", (long)result.serviceId);
            FSLogger.DebugC(" - result:     %s1", 9999999, 9999999, 9999999, 9999999, 9999999, FSLogger.GetEnumName(result.result));
            FSLogger.DebugC("-----------------------------------------");

            // Only this method and command pair reach subscribers; every other event is just
            // logged.
            if (result.method == PsMethodThird.BROADCASTER_NORMAL_REC
                && result.cmd == PsCMD.BRR_START)
            {
                FSLogger.InfoC("Scheduled recording is started");
                Notify(result);
            }
        }

        private void Notify(PvrResultThirdPart result)
        {
            // Invoking a copy outside the lock lets a callback register or unregister without a
            // deadlock or a collection-modified exception.
            List<PvrRecordingEvent> list = new List<PvrRecordingEvent>();
            lock(registeredCallbacks)
            {
                foreach (WeakReference<PvrRecordingEvent> weak in registeredCallbacks)
                {
                    weak.TryGetTarget(out PvrRecordingEvent callback);
                    if (callback != null)
                    {
                        list.Add(callback);
                    }
                }
            }


            foreach (PvrRecordingEvent callback in list)
            {
                // Each call is handed to FSEventManager rather than run directly on the native
                // callback's thread.
                FSEventManager.Send<FSEventManager.Object>((_) => callback(result));
            }
        }
        private static bool IsPVRSupported()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FEAT_PVR_SUPPORT, out int value);
            // Any nonzero setting, not just 1, counts as supported.
            return (value == 0) ? false : true;
        }
    }
}
