/*
 * Bridges the platform MBR service to the rest of the core: it keeps an MbrCache of configured
 * activities, listens for MBR state events and sends set-top-box keys. A background thread waits
 * for the MBR service to be ready and then registers OnMbrStateChanged. That handler parses each
 * JSON event, rebuilds the cache on a worker task for some event messages, and for one of them
 * posts NotifyMbrStateChanged through FSEventManager. NotifyMbrStateChanged then fans the event
 * out to the weakly held listeners. Key sends that arrive while the source is still switching are
 * kept in deferredJob and replayed from the CurrentSource config-change callback.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Mbr;
using TVService = Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class MbrManager : Singleton<MbrManager>
    {
        /// <summary>
        /// Holds the delegate handed to Mbr.RegisterEventCallback, so the finalizer can unregister
        /// that same instance. It stays null when MBR is unsupported, the readiness wait times out
        /// or registration throws, and then the finalizer skips unregistering.
        /// </summary>
        MBREventCallBack cbMbrStateChanged = null;

        /// <summary>
        /// Listeners are held through weak references, so registering does not keep a listener
        /// alive. Dead entries are skipped when notifying and pruned on unregister. Every access
        /// locks the list itself.
        /// </summary>
        List<WeakReference<IMbrStateChangedListener>> listMbrStateChangedNotify = new List<WeakReference<IMbrStateChangedListener>>();

#region Lifecycle Methods
        /// <summary>
        /// The cache is created before the callback thread starts, because events handled on that
        /// thread call cache.Build.
        /// </summary>
        private MbrManager()
        {
            using (new CheckTime("MbrManager:Initialize"))
            {
                try
                {
                    cache = new MbrCache();

                    // Register 'MbrStateChanged' Callback
                    Thread thread = new Thread((unused) => OnCallback());
                    // Registration runs on its own thread because it may block for up to three
                    // minutes waiting for the service. Construction of the singleton does not wait
                    // for it.
                    thread.Start();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // This runs outside the try, so deferred key replay through
                // IConfigStrListener.OnChange is wired up even if cache creation or thread start
                // failed.
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CurrentSource, this);
            }
        }

        /// <summary>
        /// Undoes both registrations made at construction. Failures are logged and never rethrown
        /// from the finalizer.
        /// </summary>
        ~MbrManager()
        {
            try
            {
                using (new CheckTime("Mbr.UnregisterEventCallback"))
                {
                    if (cbMbrStateChanged != null)
                    {
                        Mbr.UnregisterEventCallback(cbMbrStateChanged, IntPtr.Zero);
                    }
                }

                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CurrentSource, this);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            FSLogger.Debug("MbrManager has been destroyed.");
        }
#endregion

        /// <summary>
        /// Registration happens only if MBR is supported and the readiness file appears in time. On
        /// a timeout the thread returns without registering, so no MBR events are ever received.
        /// </summary>
        private void OnCallback()
        {
            FSThread.SetName("FSMbrMgrCb");

            using (new CheckTime("Mbr.RegisterEventCallback"))
            {
                try
                {
                    bool isSupported = Mbr.IsSupported();
                    FSLogger.Debug("Mbr.IsSupported {0}", isSupported ? "T" : "F");

                    if (isSupported)
                    {
                        FSLogger.Debug("Waiting MBR service is ready.");
                        // 180000 ms is a three-minute upper bound on the wait for the readiness
                        // marker at the given path.
                        if (!ServiceReadyChecker.WaitServiceReady("/run/user/5001/mbr_service_ready", 180000))
                        {
                            FSLogger.Error("Waiting MBR service - TIME OUT!!!!");
                            return;
                        }

                        FSLogger.Info("MBR service is READY.");
                        // The field is assigned before registering, so the instance the finalizer
                        // unregisters is the one that was registered.
                        cbMbrStateChanged = OnMbrStateChanged;
                        Mbr.RegisterEventCallback(cbMbrStateChanged, IntPtr.Zero, ReceiveType.All);
                    }
                }
                catch (Exception)
                {
                    FSLogger.Error("FAILED to register mbr callback.");
                    // Clearing the field on failure keeps the finalizer from unregistering a
                    // callback that was never registered.
                    cbMbrStateChanged = null;
                }
            }
        }

        /// <summary>
        /// Expects obj.param as [ActivityModifyType, source string, old source string], as built in
        /// OnMbrStateChanged. It turns these into one MbrStateChangedEventArgs that is shared by
        /// every listener.
        /// </summary>
        private void NotifyMbrStateChanged(FSEventManager.Object obj)
        {
            try
            {
                var StateChangedEventArgs = new MbrStateChangedEventArgs();

                var modifyType = (ActivityModifyType)obj.param[0];
                // A missing source becomes "-1", so int.Parse still succeeds. It yields SourceType
                // -1 rather than throwing.
                var sourceValue = (string)obj.param[1] ?? "-1";
                var oldSourceValue = (string)obj.param[2] ?? "-1";

                switch ((ActivityModifyType)obj.param[0])
                {
                    case ActivityModifyType.Add:
                        StateChangedEventArgs.EventType = MbrStateEvent.ADD;
                        // Example: source "5" parses to 5 and is cast to SourceType 5. A
                        // non-numeric string throws FormatException, which is handled in the catch
                        // below.
                        StateChangedEventArgs.Source = (SourceType)int.Parse(sourceValue, NumberStyles.Any, CultureInfo.InvariantCulture);
                        break;

                    case ActivityModifyType.Delete:
                        StateChangedEventArgs.EventType = MbrStateEvent.DELETE;
                        StateChangedEventArgs.Source = (SourceType)int.Parse(sourceValue, NumberStyles.Any, CultureInfo.InvariantCulture);
                        break;

                    case ActivityModifyType.Modify:
                        StateChangedEventArgs.EventType = MbrStateEvent.MODIFY;
                        StateChangedEventArgs.Source = (SourceType)int.Parse(sourceValue, NumberStyles.Any, CultureInfo.InvariantCulture);
                        StateChangedEventArgs.OldSource = (SourceType)int.Parse(oldSourceValue, NumberStyles.Any, CultureInfo.InvariantCulture);
                        break;

                    // The optical and codeset cases leave Source and OldSource at their defaults.
                    // An unmatched modify type, such as -1 from a missing field, leaves EventType
                    // at its default too, and listeners are still notified.
                    case ActivityModifyType.OpticalSourceAdd:
                        StateChangedEventArgs.EventType = MbrStateEvent.OPTICAL_ADD;
                        break;

                    case ActivityModifyType.OpticalSourceDelete:
                        StateChangedEventArgs.EventType = MbrStateEvent.OPTICAL_DELETE;
                        break;

                    case ActivityModifyType.UpdateCodeset:
                        StateChangedEventArgs.EventType = MbrStateEvent.UPDATED_CODESET;
                        break;
                }

                // Live listeners are copied under the lock and called after it is released. A
                // listener that registers or unregisters from inside its callback therefore does
                // not change the list being iterated or block on the lock.
                var listNotifyFilter = new List<IMbrStateChangedListener>();
                lock (listMbrStateChangedNotify)
                {
                    foreach (WeakReference<IMbrStateChangedListener> listenerRef in listMbrStateChangedNotify)
                    {
                        listenerRef.TryGetTarget(out IMbrStateChangedListener listener);
                        if (listener != null)
                        {
                            listNotifyFilter.Add(listener);
                        }
                    }
                }

                using (new CheckTime(string.Format("Notifying MbrStateChanged Event [{0}, {1}, {2}]",
                    StateChangedEventArgs.EventType, StateChangedEventArgs.Source, StateChangedEventArgs.OldSource)))
                {
                    foreach (IMbrStateChangedListener listener in listNotifyFilter)
                    {
                        listener.OnMbrStateChanged(StateChangedEventArgs);
                    }
                }
            }
            catch (Exception e)
            {
                // Parse-related exceptions are logged as bad event data. Anything else, including
                // an exception thrown by a listener, is logged as a general exception and stops
                // notifying the rest of the snapshot.
                if (e is ArgumentNullException || e is FormatException || e is OverflowException)
                {
                    FSLogger.ErrorC("MBR Event Data Format Error !!!! {0}", e.Message);
                }
                else
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Called by the MBR service with a JSON payload; an empty payload is ignored. The payload
        /// is parsed here, and the cache rebuild and listener notification are moved off this
        /// thread.
        /// </summary>
        private void OnMbrStateChanged(IntPtr pThis, string eventData)
        {
            FSLogger.Info("Mbr event has been received from MBR API. !!!!");

            if (!string.IsNullOrEmpty(eventData))
            {
                FSLogger.Info("[EventData] {0}", eventData);

                try
                {
                    JObject eventObject = JObject.Parse(eventData);

                    string eventTypeValue = eventObject["EventType"].ToString();
                    // EventType is required. If it is missing, the indexer returns null and
                    // ToString throws; the outer catch logs this as a format error and nothing is
                    // rebuilt.
                    MbrEventMessage eventMessage = (MbrEventMessage)int.Parse(eventTypeValue, NumberStyles.Any, CultureInfo.InvariantCulture);
                    FSLogger.Debug("    [MbrEventMessage] {0}", FSLogger.GetEnumName(eventMessage));

                    string modifyTypeValue = eventObject["ModifyType"]?.ToString();
                    // A missing ModifyType falls back to -1. This matches no case in
                    // NotifyMbrStateChanged, so listeners get default event arguments.
                    ActivityModifyType modifyType = (ActivityModifyType)int.Parse(modifyTypeValue ?? "-1", NumberStyles.Any, CultureInfo.InvariantCulture);
                    FSLogger.Debug("    [ActivityModifyType] {0}", FSLogger.GetEnumName(modifyType));

                    string source = eventObject["SourceType"]?.ToString();
                    FSLogger.Debug("    [Source] {0}", source);

                    string oldSource = eventObject["OldSourceType"]?.ToString();
                    FSLogger.Debug("    [oldSource (Modfied only)] {0}", oldSource);

                    bool needCacheUpdate = false;
                    // Only event messages 4097, 4099, 4100, 4104 and 4105 trigger a cache rebuild.
                    // Any other message is logged and dropped.
                    switch ((int)eventMessage)
                    {
                        case 4097:
                        case 4099:
                        case 4100:
                        case 4104:
                        case 4105:
                            needCacheUpdate = true;
                            break;
                    }

                    if (needCacheUpdate)
                    {
                        // The rebuild runs on a worker task, so the MBR callback returns without
                        // waiting for cache.Build.
                        FSParallelThread.Task((object o) =>
                        {
                            try
                            {
                                cache.Build();

                                // Only 4097 notifies listeners, and only after Build completes, so
                                // listeners that query the cache see the rebuilt state. A Build
                                // exception skips the notification.
                                if ((int)eventMessage == 4097)
                                {
                                    var eventObj = new FSEventManager.Object(null, new object[] { modifyType, source, oldSource });
                                    FSEventManager.Send<FSEventManager.Object>(NotifyMbrStateChanged, eventObj, (FSEventManager.Priority)1);
                                }
                            }
                            catch (Exception e)
                            {
                                FSLogger.Exception(e);
                            }

                            return null;
                        });
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MBR Event Data Format Error !!!! {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Replays the pending deferred key once the CurrentSource config changes, so a key
        /// requested during a source switch reaches the new source. Other keys, or an empty
        /// deferredJob, are ignored.
        /// </summary>
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("[Key changed] {0}", FSLogger.GetEnumName(key));

            if (key == FSConfigAdapter.StrKey.CurrentSource && deferredJob != null)
            {
                FSParallelThread.Task((object o) =>
                {
                    try
                    {
                        // Each pass checks the source and sleeps 100 ms if it does not match yet.
                        // Trace: retry goes 5→4→3→2→1→0, which is five checks and about 500 ms in
                        // total. After that the job stays pending and an error is logged.
                        int retry = 5;

                        do
                        {
                            if (CheckCurrentSource(deferredJob.SourceType))
                            {
                                FSLogger.InfoC("[retry:{0}] Send deferred send key action.", retry);

                                switch (deferredJob.Type)
                                {
                                    case SendKeyType.StbFunction:
                                        SendFunctionKey(deferredJob.SourceType, (MbrKeyIndex)deferredJob.Param[0]);
                                        break;
                                    case SendKeyType.StbChannel:
                                        SendChannelKeyWithSourceType(deferredJob.SourceType, (int)deferredJob.Param[0], (int)deferredJob.Param[1]);
                                        break;
                                }

                                // Clearing the job after sending prevents a later config change
                                // from sending the same key twice.
                                deferredJob = null;

                                return null;
                            }
                            else
                            {
                                FSLogger.InfoC("[retry:{0}] Delayed...", retry);
                                retry--;

                                Thread.Sleep(100);
                            }
                        } while (retry > 0);

                        FSLogger.Error("Failed to send deferred key");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }

                    return null;
                });
            }
        }

        /// <summary>
        /// Looks up the STB activity for the source and sends the key to one of its devices. A
        /// missing activity aborts without sending.
        /// </summary>
        private void SendFunctionKey(SourceType source, MbrKeyIndex keyIndex)
        {
            ActivityInfoUnit infoUnit = GetMbrActivityInfoBySourceForStb(source);

            if (infoUnit == null)
            {
                FSLogger.Error("[STB send function key] FAILED to get MbrActivityInfo.");
                return;
            }

            bool isTimeout = FSTimeoutCall.Run<object>(
                o =>
                {
                    MbrDeviceType sndDeviceType;
                    // In DualPriority mode the key goes to the first device type; in every other
                    // mode it goes to the second.
                    if (infoUnit.activityMode == MbrActivityMode.DualPriority)
                    {
                        sndDeviceType = infoUnit.firstDeviceType;
                    }
                    else
                    {
                        sndDeviceType = infoUnit.secondDeviceType;
                    }

                    // With an IR remote, CXCoreIRDelay is slept inside the timed call, so the
                    // delay counts against the 5000 ms MBR_TIMEOUT.
                    if (BPIFactory.GetInstance().RemoteType() == RemoteType.IR)
                    {
                        FSLogger.DebugC("Remote type is IR. Delay sending key ({0}ms)", CXCoreIRDelay);
                        Thread.Sleep(CXCoreIRDelay);
                    }

                    Mbr.SendKeyIndex(keyIndex, sndDeviceType, false);
                },
                null,
                MBR_TIMEOUT);

            // FSTimeoutCall.Run is treated as returning true when the call completed in time,
            // despite the variable's name; false is logged as a timeout.
            if (!isTimeout)
            {
                FSLogger.Error("Timeout MBR SendKeyIndex");
            }
            else
            {
                FSLogger.Error("[STB send function key] Success ( {0} , {1} )", FSLogger.GetEnumName(source), FSLogger.GetEnumName(keyIndex));
            }
        }

        /// <summary>
        /// Sends a major-minor channel number with the source type as an int. It uses the same IR
        /// delay and timeout rules as SendFunctionKey.
        /// </summary>
        private void SendChannelKeyWithSourceType(SourceType source, int channelMajor, int channelMinor)
        {
            bool isTimeout = FSTimeoutCall.Run<object>(
                o =>
                {
                    if (BPIFactory.GetInstance().RemoteType() == RemoteType.IR)
                    {
                        FSLogger.DebugC("Remote type is IR. Delay sending key ({0}ms)", CXCoreIRDelay);
                        Thread.Sleep(CXCoreIRDelay);
                    }

                    Mbr.SendChannelNumberWithSourceType(channelMajor, channelMinor, (int)source);
                },
                null,
                MBR_TIMEOUT);

            if (!isTimeout)
            {
                FSLogger.Error("Timeout MBR SendChannelNumberWithSourceType");
            }
            else
            {
                FSLogger.Error("[STB send channel key] Success ( {0}, {1}-{2} )", FSLogger.GetEnumName(source), channelMajor, channelMinor);
            }
        }
    }
}
