/*
 * Keeps the static state for source events, sends source-list-changed notifications to
 * subscribers, and starts the MyContents app in the background when a suitable source appears.
 * TryToPreloadMyContents checks newly added sources and, on a match, starts a thread running
 * OnPreloadMyContents. That thread checks the device memory class and launches the app only if it
 * is not already running. SendSourceListChangedEvent copies the live handlers under a lock. It
 * then posts the asynchronous ones through FSEventManager and calls the synchronous ones directly.
 * Before each delivery it checks again that the manager is not finished and the power is on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Maps each SourceServiceType value to its lowercase string form. The dictionary has the
        /// same name as the enum, so each key is written with the full
        /// Core.Manager.SourceServiceType path to reach the enum.
        /// </summary>
        internal static readonly Dictionary<SourceServiceType, string> SourceServiceType = new Dictionary<SourceServiceType, string>()
        {
            { Core.Manager.SourceServiceType.Unknown, "unknown" },
            { Core.Manager.SourceServiceType.TvService, "tv-service" },
            { Core.Manager.SourceServiceType.VcService, "vc-service" },
            { Core.Manager.SourceServiceType.Rvu, "rvu" },
            { Core.Manager.SourceServiceType.Dlna, "dlna" },
            { Core.Manager.SourceServiceType.Ptp, "ptp" },
            { Core.Manager.SourceServiceType.Usb, "usb" },
            { Core.Manager.SourceServiceType.Widi, "widi" },
            { Core.Manager.SourceServiceType.AppSource, "app-source" },
            { Core.Manager.SourceServiceType.RemoteWorkspace, "remoteworkspace" },
            { Core.Manager.SourceServiceType.UsbCam, "usbcam" },
            { Core.Manager.SourceServiceType.Home, "home" },
        };

        private static Queue<long> retryOnCurrentSourceEventQueue = new Queue<long>();
        private static object lockForOnCurrentSourceEvent = new object();

        private static object lockForGetCurrentSourceID = new object();

        private static volatile bool retryOnCurrentSourceEvent = false;

        private static string lastSentCurrentSourceID = null;

        private static string lastSentCurrentSourceServiceType = null;

        /// <summary>
        /// Guards both source-list handler lists while they are read in SendSourceListChangedEvent.
        /// </summary>
        private static readonly object lockForSourceListChagnedEvent = new object();
        private static readonly object lockForCurrentSourceEvent = new object();

        /// <summary>
        /// Handlers are held through weak references, so subscribing does not keep the subscriber
        /// alive. During dispatch, references whose target has been collected are skipped.
        /// </summary>
        private static readonly List<WeakReference<SourceListChangedEvent>> sourceListChangedSyncEventHandler = new List<WeakReference<SourceListChangedEvent>>();
        private static readonly List<WeakReference<SourceListChangedEvent>> sourceListChangedAsyncEventHandler = new List<WeakReference<SourceListChangedEvent>>();
        private static readonly List<WeakReference<CurrentSourceEvent>> currentSourceEventHandler = new List<WeakReference<CurrentSourceEvent>>();

        private static readonly object lockForInit = new object();
        private static readonly object lockForFlagSetting = new object();

        /// <summary>
        /// The single shared instance, created when the type is first initialised.
        /// </summary>
        private static readonly SourceManager instance = new SourceManager();
        private static bool finished = false;

        private static object lockForOnSourceChangeEvent = new object();

        private static volatile bool retryOnSourceChangeEvent = false;

        /// <summary>
        /// Acts only when preloading is ready, the info list is not null, and the event comes from
        /// a source-list change. Preloading starts if any id in latestAddedList has a SourceType
        /// whose string form appears in sourceTypesForMyContentsPreloading.
        /// </summary>
        private void TryToPreloadMyContents(SourceChangeEventType from, Dictionary<string, SourceInfo> sourceInfoList)
        {
            if(myContentsPreloadReady == false)
            {
                FSLogger.InfoC("Not ready to preload MyContents.");
                return;
            }

            FSLogger.DebugC("TryToPreloadMyContents - from:[%s1]", FSLogger.GetEnumName(from));
            if(null == sourceInfoList)
            {
                FSLogger.DebugC("sourceInfoList is null");
                return;
            }
            if(from == SourceChangeEventType.SourceList)
            {
                try
                {
                    // Indexing sourceInfoList[id] throws KeyNotFoundException if an added id is
                    // missing from the list. The catch below logs that exception instead of
                    // letting it leave the method.
                    if(latestAddedList.Any(id=>sourceTypesForMyContentsPreloading.Any(source=>(source == sourceInfoList[id].SourceType.ToString()))))
                    {
                        FSLogger.DebugC("Start OnPreloadMyContents");
                        // The config read and the app launch run on their own thread, so the
                        // thread raising the source event is not held up.
                        Thread thread = new Thread(OnPreloadMyContents);
                        thread.Start();
                    }
                }
                catch(Exception e)
                {
                    FSLogger.DebugC("Exception: %s1", e.Message);
                }
            }
        }
        private static void OnPreloadMyContents()
        {
            FSThread.SetName("PreloadMyContents");
            FSLogger.DebugC("OnPreloadMyContents Thread");

            int ddrMemorySize;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SYSTEM_DDR_MEMORY_SIZE, out ddrMemorySize);
            var ddrMemorySizeType = (SystemInfoDdrE) ddrMemorySize;
            // Compares the numeric value read from config with the 256MB member of SystemInfoDdrE.
            // Any smaller value skips preloading entirely.
            if (ddrMemorySizeType < SystemInfoDdrE.SYSTEM_INFO_DDR_E_256MB)
            {
                FSLogger.DebugC("Do not preload ddrMemorySize: %d1|%s1", ddrMemorySize, FSLogger.GetEnumName(ddrMemorySizeType));
                return;
            }

            // The app is launched only when it is not running, with a "preloading"="true" bundle
            // entry. An app that is already running is left untouched.
            var isRunning = CommonApp.IsRunning("com.quavilor.tv.mycontents");
            if (!isRunning)
            {
                FSLogger.DebugC("Preloading...");
                var bundleDictionary = new Dictionary<string, string> {{"preloading", "true"}};
                AppLauncher.LaunchApp("com.quavilor.tv.mycontents", bundleDictionary, false);
            }
        }

        /// <summary>
        /// Delivery stops at once if the manager is finished or the power is off. The same checks
        /// are repeated before each handler, because either state can change while earlier handlers
        /// run.
        /// </summary>
        private void SendSourceListChangedEvent(SourceListChangedEventArgs e, FSEventManager.Priority priority)
        {
            if (CheckSourceManagerIsFinished())
            {
                FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                return;
            }

            if (!GetInstance().IsPowerOn())
            {
                FSLogger.ErrorC("POWER OFF ==> DO NOT SEND Update Event!!!");
                return;
            }

            // The CheckDeadlock scope wraps the whole dispatch, including the time spent waiting
            // for the handler lock.
            using (new CheckDeadlock())
            {
                var eventListSync = new List<SourceListChangedEvent>();
                var eventListAsync = new List<SourceListChangedEvent>();
                // Only the live targets are copied while the lock is held. Handlers then run
                // outside the lock, so a handler that subscribes or unsubscribes does not change a
                // list that is being enumerated.
                lock (lockForSourceListChagnedEvent)
                {
                    foreach (var weakReference in sourceListChangedSyncEventHandler)
                    {
                        SourceListChangedEvent value;
                        weakReference.TryGetTarget(out value);
                        if (value == null)
                            continue;

                        // A synchronous handler runs inline only on the main thread. On any other
                        // thread it is moved to the asynchronous list and posted instead.
                        if (Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
                        {
                            eventListSync.Add(value);
                        }
                        else
                        {
                            FSLogger.ErrorC("SYNC --> MAIN");
                            eventListAsync.Add(value);
                        }
                    }

                    foreach (var weakReference in sourceListChangedAsyncEventHandler)
                    {
                        SourceListChangedEvent value;
                        weakReference.TryGetTarget(out value);
                        if (value == null)
                            continue;

                        eventListAsync.Add(value);
                    }
                }

                // Asynchronous handlers are queued first, before any synchronous handler is
                // called.
                foreach (var sourceListChangedEvent in eventListAsync)
                {
                    if (CheckSourceManagerIsFinished())
                    {
                        FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                        return;
                    }

                    if (!GetInstance().IsPowerOn())
                    {
                        FSLogger.ErrorC("POWER OFF ==> DO NOT SEND Update Event!!!");
                        return;
                    }

                    // The handler and the event args travel as param[0] and param[1]. The callback
                    // runs later, so it checks the finished flag again; it does not repeat the
                    // power check.
                    FSEventManager.Send (
                        context =>
                        {
                            if (CheckSourceManagerIsFinished())
                            {
                                FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                                return;
                            }

                            var cbData = context.param[0] as SourceListChangedEvent;
                            if(null != cbData)
                            {
                                cbData.Invoke(context.userdata, context.param[1] as SourceListChangedEventArgs);
                            }
                        },
                        new FSEventManager.Object(this, new object[] {sourceListChangedEvent, e}),
                        priority);
                }

                // CheckTime measures how long the synchronous handlers take as a group.
                using (new CheckTime("Sync:SendSourceListChangedEvent"))
                {
                    foreach (var sourceListChangedEvent in eventListSync)
                    {
                        if (CheckSourceManagerIsFinished())
                        {
                            FSLogger.ErrorC("Finished ==> DO NOT SEND Update Event!!!");
                            return;
                        }

                        if (!GetInstance().IsPowerOn())
                        {
                            FSLogger.ErrorC("POWER OFF ==> DO NOT SEND Update Event!!!");
                            return;
                        }

                        // Called directly on the main thread, with this instance as the sender.
                        sourceListChangedEvent(this, e);
                    }
                }

            }
        }


        /// <summary>
        /// Records a source id as removed but not detected, then asks for the source list to be
        /// updated. Null or empty ids are ignored. An id already in notDetectedRemovedList is also
        /// ignored, so repeated reports of it do not trigger another update.
        /// </summary>
        private void NotifyNonDetectedRemovedSource(string sourceID)
        {
            if(string.IsNullOrEmpty(sourceID))
            {
                return;
            }

            if(notDetectedRemovedList.Contains(sourceID))
            {
                return;
            }

            FSLogger.ErrorC("Add [%s1] to notDetectedRemovedList", sourceID);
            
            notDetectedRemovedList.Add(sourceID);

            _TryToUpdateSourceList(false);
        }

        /// <summary>
        /// Holds a lookup outcome. Result starts as false and both string values start as null
        /// until they are filled in.
        /// </summary>
        private class CurrentSourceInfoResult
        {
            public bool Result { get; set; } = false;
            public string SourceID { get; set; } = null;
            public string SystemSourceType { get; set; } = null;
        }
    }
}
