/*
 * Serves the public surface of the source manager: most query methods forward unchanged to
 * underscored counterparts, while this part adds its own listener bookkeeping and current-source
 * event handling. Listeners are held as weak references in three lists: sync and async source-list
 * lists share one lock, and the current-source list has its own. A config string change for
 * TUNER_SRV or EXT_INPUT_STATE is posted through FSEventManager to a static handler that computes
 * the current source, notifies listeners and, on the Eden profile, records the source for auto
 * show. That handler lets only one run proceed at a time; a call that arrives while another is
 * running only sets a retry flag, and the running call then triggers one more update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Fallback source ID put into the event arguments when the current-source lookup yields a
        /// null ID.
        /// </summary>
        private string                          previousSourceID = null;
        /// <summary>
        /// Fallback key into the SourceManager.SourceServiceType lookup when the current-source
        /// lookup yields no service type string.
        /// </summary>
        private SourceServiceType               previousSourceType;
        private SourceListChanged               sourceListEventCallback = null;

        /// <summary>
        /// Runs the privilege check and sets IsCreated on every call, not only the first, then
        /// returns the shared instance field.
        /// </summary>
        public static SourceManager GetInstance()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            IsCreated = true;
            return instance;
        }

        /// <summary>
        /// Registers a source-list listener in the sync list when sync is true, otherwise in the
        /// async list. Registering a handler already in the chosen list logs an error and returns
        /// without adding it again. The same handler may still sit in both lists if registered once
        /// with each flag.
        /// </summary>
        public void RegisterEventHandler(SourceListChangedEvent eventHandler, bool sync = false)
        {
            FSLogger.DebugC();
            lock(lockForSourceListChagnedEvent)
            {
                if(sync)
                {
                    if(sourceListChangedSyncEventHandler.Any(item => item.Get() == eventHandler))
                    {
                        FSLogger.ErrorC("Already Registered Sync EventHandler : [%s1]", eventHandler?.ToString());
                        return;
                    }

                    sourceListChangedSyncEventHandler.Add(new WeakReference<SourceListChangedEvent>(eventHandler));
                }
                else
                {
                    if(sourceListChangedAsyncEventHandler.Any(item => item.Get() == eventHandler))
                    {
                        FSLogger.ErrorC("Already Registered Async EventHandler : [%s1]", eventHandler?.ToString());
                        return;
                    }

                    sourceListChangedAsyncEventHandler.Add(new WeakReference<SourceListChangedEvent>(eventHandler));
                }

                // After a successful add, logs every entry of both lists under the lock, with null
                // for any entry whose target cannot be obtained.
                foreach (var item in sourceListChangedSyncEventHandler)
                {
                    SourceListChangedEvent srcHndlr;
                    item.TryGetTarget(out srcHndlr);

                    FSLogger.DebugC("Sync item-----[%s1]", srcHndlr != null ? srcHndlr.ToString() : null);
                }
                foreach (var item in sourceListChangedAsyncEventHandler)
                {
                    SourceListChangedEvent srcHndlr;
                    item.TryGetTarget(out srcHndlr);

                    FSLogger.DebugC("Async item-----[%s1]",  srcHndlr != null ? srcHndlr.ToString() : null);
                }
            }
        }
        /// <summary>
        /// Removes the handler from both the sync and async lists, so one call undoes either kind
        /// of registration. A null handler returns at once without touching the lists.
        /// </summary>
        public void UnregisterEventHandler(SourceListChangedEvent eventHandler)
        {
            FSLogger.DebugC();

            if (eventHandler == null)
                return;

            lock(lockForSourceListChagnedEvent)
            {
                sourceListChangedSyncEventHandler.RemoveAll(item => item.Get() == eventHandler);
                // Also drops entries whose Get() yields null, so the lists are pruned only when
                // some handler is unregistered.
                sourceListChangedSyncEventHandler.RemoveAll(item => item.Get() == null);

                sourceListChangedAsyncEventHandler.RemoveAll(item => item.Get() == eventHandler);
                sourceListChangedAsyncEventHandler.RemoveAll(item => item.Get() == null);
            }
        }

        /// <summary>
        /// Same duplicate check and logging as the source-list registration, but for the single
        /// current-source list under its own lock.
        /// </summary>
        public void RegisterEventHandler(CurrentSourceEvent eventHandler)
        {
            FSLogger.DebugC();
            lock(lockForCurrentSourceEvent)
            {
                if(currentSourceEventHandler.Any(item => item.Get() == eventHandler))
                {
                    FSLogger.ErrorC("Already Registered EventHandler : [%s1]", eventHandler?.ToString());
                    return;
                }

                currentSourceEventHandler.Add(new WeakReference<CurrentSourceEvent>(eventHandler));

                foreach (var item in currentSourceEventHandler)
                {
                    CurrentSourceEvent srcHndlr;
                    item.TryGetTarget(out srcHndlr);

                    FSLogger.DebugC("item-----[%s1]", srcHndlr != null ? srcHndlr.ToString() : null);
                }
            }
        }

        /// <summary>
        /// Removes the handler and prunes entries whose Get() yields null; a null handler is
        /// ignored.
        /// </summary>
        public void UnregisterEventHandler(CurrentSourceEvent eventHandler)
        {
            FSLogger.DebugC();

            if (eventHandler == null)
                return;

           lock(lockForCurrentSourceEvent)
            {
                currentSourceEventHandler.RemoveAll(item => item.Get() == eventHandler);
                currentSourceEventHandler.RemoveAll(item => item.Get() == null);
            }
        }

        /// <summary>
        /// The query and action methods from here down to ChangeSource forward their arguments to
        /// the underscored counterparts and return whatever those return or set.
        /// </summary>
        public void GetSourceInfo(string sourceID, out SourceInfo sourceInfo)
        {
            _GetSourceInfo(sourceID, out sourceInfo);
        }

        public SourceType SourceType(string sourceID)
        {
            return _SourceType(sourceID);
        }

        public void GetCurrentList(out List<string> currentList)
        {
            _GetCurrentList(out currentList);
        }

        public void GetCurrentSourceInfoList(out Dictionary<string, SourceInfo> currentSourceInfoList)
        {
            _GetCurrenstSourceInfoList(out currentSourceInfoList);
        }

        public void GetAddedList(out List<string> addedList)
        {
            _GetAddedList(out addedList);
        }

        public void GetRemovedList(out List<string> removedList)
        {
            _GetRemovedList(out removedList);
        }

        public void GetModifiedList(out List<string> modifiedList)
        {
            _GetModifiedList(out modifiedList);
        }

        public void GetMbrChangedList(out Dictionary<string, string> mbrChangedList)
        {
            _GetMbrChangedList(out mbrChangedList);
        }

        public bool IsCurrentSource(string sourceID)
        {
            return _IsCurrentSource(sourceID);
        }

        public bool IsCurrentSource(SourceInfo sourceInfo)
        {
            return _IsCurrentSource(sourceInfo);
        }

        public bool GetCurrentSourceID(out string sourceID)
        {
            return _GetCurrentSourceID(out sourceID);
        }

        public bool GetCurrentSourceIDForLauncher(out string sourceID,
                                                  out string systemSourceType)
        {
            return _GetCurrentSourceIDForLauncher(out sourceID,
                                                  out systemSourceType);
        }

        /// <summary>
        /// Passes null as the first argument and drops the JObject info, returning only the service
        /// type that GetCurrentServiceTypeInfo sets.
        /// </summary>
        public SourceServiceType CurrentSourceServiceType()
        {
            SourceServiceType sourceServiceType;
            JObject sourceServiceInfo;
            GetCurrentServiceTypeInfo(null, out sourceServiceType, out sourceServiceInfo);
            return sourceServiceType;
        }

        /// <summary>
        /// A true sourceServiceReady flag short-circuits; while it is false, every call asks
        /// _IsSourceServiceReady again.
        /// </summary>
        public bool IsSourceServiceReady()
        {
            return sourceServiceReady ? true : _IsSourceServiceReady();
        }

        /// <summary>
        /// Returns false when MBR is unsupported, even if mbrReady is already true; only then does
        /// the cached flag short-circuit the live check.
        /// </summary>
        public bool IsMbrReady()
        {
            if(!_IsMbrSupported())
                return false;

            return mbrReady ? true : _IsMbrReady();
        }

        /// <summary>
        /// Until the source service reports ready, the category already stored in sourceInfo is
        /// returned instead of a service lookup.
        /// </summary>
        public SourceCategory SourceCategory(SourceInfo sourceInfo)
        {
            if (IsSourceServiceReady())
                return _SourceCategory(sourceInfo);

            return sourceInfo.SourceCategory;
        }

        public bool IsMbrSupported()
        {
            return _IsMbrSupported();
        }

        /// <summary>
        /// Same pattern as SourceCategory: the MbrActivityMode stored in sourceInfo is used until
        /// MBR is ready.
        /// </summary>
        public SourceMbrActivityMode MbrActivityMode(SourceInfo sourceInfo)
        {
            if (IsMbrReady())
                return _MbrActivityMode(sourceInfo);

            return sourceInfo.MbrActivityMode;
        }
        public void GetBrandNameForSTB(SourceType sourceType, out List<string> brandName)
        {
            _GetBrandNameForSTB(sourceType, out brandName);
        }

        public bool IsHdmiConnected(SourceType sourceType)
        {
            return _IsHdmiConnected(sourceType);
        }

        public bool GetHdmiDetectionState(SourceType sourceType, out string detectionState)
        {
            return _GetHdmiDetectionState(sourceType, out detectionState);
        }

        public bool IsHdmiDetected(SourceType sourceType)
        {
            return _IsHdmiDetected(sourceType);
        }

        public bool GetReceiverConnectionState(SourceType sourceType,
                                               out ReceiverConnectionState connectionState)
        {
            return _GetReceiverConnectionState(sourceType,
                                               out connectionState);
        }

        public bool IsCableBox(SourceInfo sourceInfo)
        {
            return _IsCableBox(sourceInfo);
        }

        public bool IsLiveTVCableBox(SourceInfo sourceInfo)
        {
            return _IsLiveTVCableBox(sourceInfo);
        }

        public bool IsValidHdmiSource(SourceType sourceType)
        {
            return _IsValidHdmiSource(sourceType);
        }

        public bool HasProviderSetting()
        {
            return _HasProviderSetting();
        }

        public bool GetProviderSourceType(out SourceType sourceType)
        {
            return _GetProviderSourceType(out sourceType);
        }

        public bool SetEditInfoToSourceList(Dictionary<string, string> previousEditPayload,
                                            string resultJson)
        {
            return _SetEditInfoToSourceList(previousEditPayload,
                                            resultJson);
        }

        public string GenerateSourceID(SourceInfo sourceInfo)
        {
            return _GenerateSourceID(sourceInfo);
        }

        public void TryToUpdateCurrentSource()
        {
            _TryToUpdateCurrentSource();
        }

        /// <summary>
        /// Always passes false to _TryToUpdateSourceList.
        /// </summary>
        public void TryToUpdateSourceList()
        {
            _TryToUpdateSourceList(false);
        }

        public void ChangeSource(string                     sourceID,
                                 Tuple<string, string>      resourceInfo = null)
        {
            _ChangeSource(sourceID, resourceInfo);
        }

        /// <summary>
        /// Both static print helpers pass false as the second argument of their underscored
        /// counterparts.
        /// </summary>
        public static void PrintSourceInfo(SourceInfo sourceInfo)
        {
            _PrintSourceInfo(sourceInfo, false);
        }

        public static void PrintSourceInfoList(Dictionary<string, SourceInfo> sourceInfoList)
        {
            _PrintSourceInfoList(sourceInfoList, false);
        }

        /// <summary>
        /// Ignores every change once the manager reports finished and, after that, while power is
        /// off; the finished check runs first. Only TUNER_SRV and EXT_INPUT_STATE post an event,
        /// and other keys are dropped.
        /// </summary>
        void IConfigStrListener.OnChange(StrKey key, string changedValue)
        {
            FSLogger.DebugC("DelegateChangeConfigStrHandler : %s1", FSLogger.GetEnumName(key));

            if (CheckSourceManagerIsFinished())
            {
                FSLogger.ErrorC("Finished ==> DO NOT update CurrentSource!!!");
                return;
            }

            if(GetInstance().IsPowerOn() == false)
            {
                FSLogger.ErrorC("POWER OFF ==> Cannot update CurrentSource!!!");
                return;
            }

            switch (key)
            {
                case StrKey.TUNER_SRV:
                {
                    FSLogger.DebugC("[%s1] changed value : %s2", FSLogger.GetEnumName(key), changedValue);
                    // The payload is {event type, changed value, stamp}; the stamp 0L makes the
                    // handler's finally block skip the retry queue.
                    FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching,
                                        new FSEventManager.Object(GetInstance(), new object[] { CurrentSourceEventType.Vconf, changedValue, 0L }));
                    break;
                }
                case StrKey.EXT_INPUT_STATE:
                {
                    FSLogger.DebugC("[%s1] changed value : %s2", FSLogger.GetEnumName(key), changedValue);

                    // Unlike TUNER_SRV, the changed value is not forwarded; null is passed so the
                    // current source is derived without a supplied value.
                    FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching,
                                        new FSEventManager.Object(GetInstance(), new object[] { CurrentSourceEventType.Vconf, null, 0L }));
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs each posted current-source event. A zero timeout makes TryEnter fail at once when
        /// another run holds the lock; that call only sets retryOnCurrentSourceEvent and returns,
        /// so overlapping events collapse into one later update. Because the try block starts after
        /// a successful TryEnter, Monitor.Exit in finally is reached only by a thread that owns the
        /// lock.
        /// </summary>
        private static void OnCurrentSourceEventForMainThreadSwitching(FSEventManager.Object context)
        {
            if (Monitor.TryEnter(lockForOnCurrentSourceEvent, TimeSpan.FromMilliseconds(0)) == false)
            {
                FSLogger.ErrorC("Already processing... SKIP");
                retryOnCurrentSourceEvent = true;
                return;
            }

            try
            {
                // With no registered current-source listener the event is dropped; the finally
                // block still handles the stamp and releases the lock.
                if (currentSourceEventHandler.Count == 0)
                {
                    FSLogger.ErrorC("No CurrentSourceEvent listener!!! ==> Exit");
                    return;
                }

                // The CheckTime object is disposed when the using block ends, after retry
                // handling, and its label carries the event type.
                using (var checktime = new CheckTime(string.Format("OnCurrentSourceEvent : {0}", context.param[0])))
                {
                    var eventType = (CurrentSourceEventType)context.param[0];
                    FSLogger.DebugC("ECurrentSourceEvent from : %s1", FSLogger.GetEnumName(eventType));
                    var sourceManager = (SourceManager)context.userdata;
                    CurrentSourceEventArgs eventArgs = null;
                    var result = false;

                    string currentSourceID = null;
                    string currentSourceServiceType = null;

                    // Only Vconf, SourceList and Update build event arguments; any other type
                    // leaves result false, so nothing is sent or written.
                    switch(eventType)
                    {
                        case CurrentSourceEventType.Vconf:
                        case CurrentSourceEventType.SourceList:
                        case CurrentSourceEventType.Update:
                            eventArgs = new CurrentSourceEventArgs();
                            var changedValue = (string)context.param[1];
                            // When the lookup yields null values, the previous source ID and the
                            // service type mapped from the previous source type fill the event
                            // arguments instead.
                            result = sourceManager.GetCurrentSourceID(changedValue, out currentSourceID, out currentSourceServiceType);
                            eventArgs.sourceID          = currentSourceID ?? sourceManager.previousSourceID;
                            eventArgs.sourceServiceType = currentSourceServiceType ?? SourceManager.SourceServiceType[sourceManager.previousSourceType];
                            break;
                    }

                    // Listeners are notified only when the lookup succeeds.
                    if (result)
                    {
                        sourceManager.SendCurrentSourceEvent(eventArgs);

                        if(FSSystemProperty.IsEdenProfile)
                        {
                            SourceInfo sourceInfo;
                            // Looks up the ID returned by the current lookup, not the fallback
                            // previous ID, so a null current ID can yield no source info and skip
                            // the write.
                            sourceManager.GetSourceInfo(currentSourceID, out sourceInfo);
                            if(sourceInfo != null)
                            {
                                // TV always writes its enum name to AUTO_SHOW_AD_CURRENT_SOURCE.
                                // HDMI1 to HDMI8 write only when the source is a live TV cable
                                // box: an HDMI2 live TV cable box writes "HDMI2", while a plain
                                // HDMI2 device writes nothing. Any other type leaves the setting
                                // unchanged.
                                switch(sourceInfo.SourceType)
                                {
                                    case Tizen.TV.Service.CoBA.Common.SourceType.TV:
                                        FSConfigAdapter.GetInstance().
                                            SetConfigStr(StrKey.AUTO_SHOW_AD_CURRENT_SOURCE, sourceInfo.SourceType.ToString());
                                        break;
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI1:
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI2:
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI3:
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI4:
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI5:
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI6:
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI7:
                                    case Tizen.TV.Service.CoBA.Common.SourceType.HDMI8:
                                        if(sourceManager.IsLiveTVCableBox(sourceInfo))
                                            FSConfigAdapter.GetInstance().
                                                SetConfigStr(StrKey.AUTO_SHOW_AD_CURRENT_SOURCE, sourceInfo.SourceType.ToString());
                                        break;
                                }
                            }
                        }
                    }

                    // Handles events skipped while this run held the lock by running one more
                    // current-source update before the lock is released.
                    if (retryOnCurrentSourceEvent)
                    {
                        sourceManager._TryToUpdateCurrentSource();
                        retryOnCurrentSourceEvent = false;
                    }

                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            finally
            {
                // Runs on every path, including the no-listener return and exceptions. A nonzero
                // stamp dequeues one entry from retryOnCurrentSourceEventQueue under its own lock
                // and logs both values; an empty queue leaves topStamp at 0.
                var currentStamp = (long)context.param[2];
                if (currentStamp != 0)
                {
                    lock (retryOnCurrentSourceEventQueue)
                    {
                        long topStamp = 0;
                        if (retryOnCurrentSourceEventQueue.Count != 0)
                        {
                            topStamp = retryOnCurrentSourceEventQueue.Dequeue();
                        }

                        FSLogger.InfoC("DONE _TryToUpdateCurrentSource:[%d1|%d2]", currentStamp, topStamp);
                    }
                }

                // Released last, so a new event can start only after retry handling and stamp
                // cleanup are done.
                Monitor.Exit(lockForOnCurrentSourceEvent);
            }
        }
    }
}
