/*
 * Brings the source manager up in stages on background threads, then hands out copies of the known
 * source list and its latest change lists. The constructor starts two threads. The first loads the
 * cache and replays it as a Cache event, registers the source-list callback and the config
 * listeners, and moves readyForUse from Init through Phase1 and Phase2 to Done. The second waits
 * two delays while checking the power state, then sets two readiness flags and forces a
 * source-list update. Getters block in WaitForReady until Phase1, then copy under sourceInfoLock,
 * so callers never hold the live collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Guards previousSourceInfoList and the four latest* collections; every reader here takes
        /// it and copies before returning.
        /// </summary>
        private object sourceInfoLock = new object();
        /// <summary>
        /// Last known source list keyed by source ID; getters and SaveSourceCache read it.
        /// </summary>
        private Dictionary<string, SourceInfo> previousSourceInfoList = new Dictionary<string, SourceInfo>();
        private List<string> latestAddedList = new List<string>();
        private List<string> latestRemovedList = new List<string>();
        private List<string> latestModifiedList = new List<string>();
        private Dictionary<string, string> latestMbrChangedList = new Dictionary<string, string>();

        private List<string> notDetectedRemovedList = new List<string>();
        /// <summary>
        /// Stage flag that WaitForReady compares with &lt;, so it relies on Init, Phase1, Phase2
        /// and Done rising in that order.
        /// </summary>
        private ReadyForUse readyForUse = ReadyForUse.Init;
        private bool mbrReady = false;
        private bool sourceServiceReady = false;
        private bool myContentsPreloadReady = false;
        private bool sourceUpdateReady = false;
        private SourceCache sourceCache = null;
        private FSPowerManager powerManager = null;
        private string[] sourceTypesForMyContentsPreloading = new string[]
            {
                Common.SourceType.USB.ToString(),
                Common.SourceType.PTP.ToString(),
                Common.SourceType.DLNA.ToString(),
            };
        private string previousStringToHash = null;

        /// <summary>
        /// Returns as soon as the threads start, so construction does not mean ready; callers
        /// depend on WaitForReady instead.
        /// </summary>
        SourceManager()
        {
            using (CheckTime check = new CheckTime("SourceManager:Constructor", ".ctor"))
            {
                readyForUse = ReadyForUse.Init;
                StartThread();
            }
        }

        ~SourceManager()
        {
        }

        /// <summary>
        /// Sets the shared finished flag first, so FlagSettingThread quits at its next tick, then
        /// unregisters the power, config and source-list listeners.
        /// </summary>
        internal void Finish()
        {
            FSLogger.DebugC("Finish SourceManager");
            finished = true;
            if (powerManager != null)
            {
                powerManager.RemoveListener(this);
                powerManager = null;
            }
            DeinitVconf();
            DeinitSourceList();
            sourceCache = null;
        }

        /// <summary>
        /// Neither thread is joined; both run alongside whatever uses the instance next.
        /// </summary>
        private void StartThread()
        {
            new Thread(InitializingThread).Start();
            new Thread(() => FlagSettingThread(Delay.Delay60Sec, Delay.Delay90Sec)).Start();
        }

        private void InitializingThread()
        {
            FSThread.SetName("SrcMgr.Init");
            using (CheckTime check = new CheckTime("SourceManager.InitializingThread", "InitializingThread"))
            {
                //prepare powerManaager
                powerManager = new FSPowerManager();
                // Until this assignment powerManager is null, and CheckPowerStateForFlagSetting
                // lets a null manager pass.
                powerManager?.SetListener(this);

                // When that service is ready, it is invoked with the cache name under key "0".
                if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
                {
                    Dictionary<string, string> reason = new Dictionary<string, string>
                    {
                        { "0", ".sourceCache" }
                    };
                    Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", reason);
                }

                // The whole staged startup runs under lockForInit; only the final move to Done
                // happens after the lock is released.
                lock (lockForInit)
                {
                    // Prepare sourceCache
                    LoadSourceCache();
                    check.Check();

                    // Send fake changed event.
                    if (sourceCache.SourceInfoList?.Count > 0)
                    {
                        OnSourceChangeEvent(new FSEventManager.Object(this, SourceChangeEventType.Cache, sourceCache.SourceInfoList));
                    }

                    // [PHASE 1]
                    readyForUse = ReadyForUse.Phase1;

                    // Prepare sourceList and Callback.
                    InitSourceList();

                    // Send fake changed event.
                    OnSourceChangeEvent(new FSEventManager.Object(this, SourceChangeEventType.SourceList));

                    // [PHASE 2]
                    readyForUse = ReadyForUse.Phase2;
                    InitVconf();

                    FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching, new FSEventManager.Object(this, CurrentSourceEventType.Init, null, 0L));
                }

                // Set outside lockForInit, so a getter waiting for Done can resume only after the
                // Init current-source event has been sent.
                readyForUse = ReadyForUse.Done;
            }
        }

        /// <summary>
        /// Each loop step sleeps one waitTime. For example, if delay1 converts to 60 and delay2 to
        /// 90, the first loop runs 60 steps before myContentsPreloadReady is set. The second loop
        /// then runs the remaining 30 steps before sourceUpdateReady is set and the forced update
        /// runs.
        /// </summary>
        private void FlagSettingThread(Delay delay1, Delay delay2)
        {
            FSThread.SetName("SrcMgr.Flag");
            int timeout1 = Convert.ToInt32(delay1);
            int timeout2 = Convert.ToInt32(delay2);
            // When the delays are reversed, the error is logged and timeout2 is clamped to
            // timeout1, so the second loop runs zero steps.
            if (timeout1 > timeout2)
            {
                FSLogger.Exception(new Exception(string.Format("Invalid Timeout:[{0}|{1}]", timeout1, timeout2)));
                timeout2 = timeout1;
            }

            int waitTime = Convert.ToInt32(Delay.Delay1SecInMsec);
            int remainTimeInSec = timeout2 - timeout1;

            // TryEnter does not block: a second overlapping run logs "Already working" and returns
            // with the flags untouched.
            if (Monitor.TryEnter(lockForFlagSetting))
            {
                try
                {
                    // The i-- > 0 form runs exactly timeout1 steps, and none for zero or a
                    // negative value.
                    for (int i = timeout1; i-- > 0;)
                    {
                        Thread.Sleep(waitTime);
                        // Throws when the power state is not On; the catch below then clears both
                        // flags, so a power change during the wait cancels the whole sequence.
                        CheckPowerStateForFlagSetting("myContentsPreloadReady");
                        if (CheckSourceManagerIsFinished())
                        {
                            FSLogger.ErrorC("Finished => No myContentsPreloadReady");
                            return;
                        }
                    }
                    FSLogger.InfoC("Ready to preload MyContents! Timeout:[%d1]", timeout1);
                    myContentsPreloadReady = true;

                    for (int i = remainTimeInSec; i-- > 0;)
                    {
                        Thread.Sleep(waitTime);
                        CheckPowerStateForFlagSetting("sourceUpdateReady");
                        if (CheckSourceManagerIsFinished())
                        {
                            FSLogger.ErrorC("Finished => No sourceUpdateReady");
                            return;
                        }
                    }
                    FSLogger.InfoC("Ready to update Source! Timeout:[%d1]", timeout2);
                    sourceUpdateReady = true;

                    // Drops the cached mounted list so the forced update works from fresh data.
                    SourceListHelper.ClearCachedMountedList();
                    _TryToUpdateSourceList(true);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    myContentsPreloadReady = false;
                    sourceUpdateReady = false;
                }
                finally
                {
                    Monitor.Exit(lockForFlagSetting);
                }
                return;
            }

            FSLogger.ErrorC("Already working : Timeout:[%d1|%d2]", timeout1, timeout2);
        }

        /// <summary>
        /// Any state but On throws, including off, suspend and hibernating.
        /// </summary>
        private void CheckPowerStateForFlagSetting(string msg)
        {
            // 0:on, 1:off or suspend, 2. hibernating
            if (powerManager != null && (PowerManager.FSPeripheralPowerState)powerManager.PowerState() != PowerManager.FSPeripheralPowerState.On)
            {
                throw new Exception("wrong power state for " + msg);
            }
        }

        private static bool CheckSourceManagerIsFinished()
        {
            return finished;
        }

        /// <summary>
        /// Polls every 10 ms with no timeout; if startup never reaches checkFlag, the caller blocks
        /// indefinitely. The stack trace is logged only when a wait actually happened.
        /// </summary>
        private void WaitForReady(ReadyForUse checkFlag = ReadyForUse.Done)
        {
            bool waitCalled = false;
            while(readyForUse < checkFlag)
            {
                waitCalled = true;
                FSLogger.DebugC("..w4r.. %s1|%s2", 
                    FSLogger.GetEnumName(readyForUse), FSLogger.GetEnumName(checkFlag));
                Thread.Sleep(10);
            }

            if (waitCalled)
            {
                FSLogger.InfoC("End of ..w4r.. : Check Caller -- %s1|%s2",
                    FSLogger.GetEnumName(readyForUse), FSLogger.GetEnumName(checkFlag));
                FSLogger.InfoC(FSLogger.StackTrace);
            }
        }

        /// <summary>
        /// A null or empty list only logs here; InitializingThread copes with both.
        /// </summary>
        private void LoadSourceCache()
        {
            sourceCache = new SourceCache();

            if (sourceCache.SourceInfoList == null || !(sourceCache.SourceInfoList.Count > 0))
            {
                FSLogger.DebugC("No Cache Data");
            }
        }

        /// <summary>
        /// Only SourceList events write the cache, and they copy previousSourceInfoList under the
        /// lock so the cache never shares the live dictionary. Every other type only logs.
        /// </summary>
        private void SaveSourceCache(SourceChangeEventType from)
        {
            if (sourceCache == null)
            {
                FSLogger.DebugC("sourceCache is not created!!!");
                return;
            }

            switch (from)
            {
                case SourceChangeEventType.SourceList:
                    FSLogger.DebugC("request from SourceList ---> Process CACHE!!!");

                    // update sourceCacheData
                    lock (sourceInfoLock)
                    {
                        sourceCache.SourceInfoList = new Dictionary<string, SourceInfo>(previousSourceInfoList);
                    }
                    break;
                default:
                    FSLogger.DebugC("No SourceList event - from [%s1]", FSLogger.GetEnumName(from));
                    break;
            }
        }
        private void InitSourceList()
        {
            using (new CheckTime("CT::SourceManager::InitSourceList", "InitSourceList"))
            {
                // Kept in a field so the same delegate instance can be passed to
                // IgnoreSourceListChanged in DeinitSourceList.
                sourceListEventCallback = new Service.SourceList.SourceListChanged(DelegateSourceListChanged);
                Service.SourceList.SourceList.NotifySourceListChanged(sourceListEventCallback);
            }
        }

        private void InitVconf()
        {
            // Registers this object for two config string keys; DeinitVconf must unregister the
            // same keys with the same listener.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CachedMountList, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.DetachedUrl, this);
        }

        private void DeinitSourceList()
        {
            Service.SourceList.SourceList.IgnoreSourceListChanged(sourceListEventCallback);
            sourceListEventCallback = null;
        }
        private void DeinitVconf()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CachedMountList, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.DetachedUrl, this);
        }

        private void _GetSourceInfo(string sourceID, out SourceInfo sourceInfo)
        {
            // A null ID throws NullReferenceException before any waiting happens.
            if (sourceID == null)
            {
                throw new NullReferenceException("sourceID is null");
            }

            WaitForReady(ReadyForUse.Phase1);

            Dictionary<string, SourceInfo> currentSourceList = new Dictionary<string, SourceInfo>();
            lock (sourceInfoLock)
            {
                // Copies the whole dictionary and looks up afterwards, so the lookup runs outside
                // the lock; an unknown ID yields null.
                currentSourceList = new Dictionary<string, SourceInfo>(previousSourceInfoList);
            }

            if (currentSourceList.ContainsKey(sourceID))
            {
                sourceInfo = currentSourceList[sourceID];
            }
            else
            {
                sourceInfo = null;
            }
        }

        private SourceType _SourceType(string sourceID)
        {
            if (sourceID == null)
            {
                throw new NullReferenceException("sourceID is null");
            }

            WaitForReady(ReadyForUse.Phase1);

            // Unlike _GetSourceInfo, the lookup runs inside the lock, and an unknown ID gives
            // Undefined rather than null.
            lock (sourceInfoLock)
            {
                if (previousSourceInfoList.ContainsKey(sourceID))
                {
                    return previousSourceInfoList[sourceID].SourceType;
                }
                else
                {
                    return Common.SourceType.Undefined;
                }
            }
        }

        private void _GetCurrentList(out List<string> currentList)
        {
            using (new CheckTime("SourceManager.GetCurrentList", "_GetCurrentList"))
            {
                WaitForReady(ReadyForUse.Phase1);

                lock (sourceInfoLock)
                {
                    // Returns a snapshot of the IDs, in the dictionary's enumeration order.
                    currentList = previousSourceInfoList.Keys.ToList();
                }
            }
        }

        private void _GetCurrenstSourceInfoList(out Dictionary<string, SourceInfo> currentSourceInfoList)
        {
            WaitForReady(ReadyForUse.Phase1);

            lock (sourceInfoLock)
            {
                currentSourceInfoList = new Dictionary<string, SourceInfo>(previousSourceInfoList);
            }
        }

        private void _GetAddedList(out List<string> addedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            lock (sourceInfoLock)
            {
                // ToList returns a copy, so later updates to the latest lists do not show up in
                // the caller's list; the other change getters copy the same way.
                addedList = latestAddedList.ToList();
            }
        }

        private void _GetRemovedList(out List<string> removedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            lock (sourceInfoLock)
            {
                removedList = latestRemovedList.ToList();
            }
        }

        private void _GetModifiedList(out List<string> modifiedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            lock (sourceInfoLock)
            {
                modifiedList = latestModifiedList.ToList();
            }
        }

        private void _GetMbrChangedList(out Dictionary<string, string> mbrChangedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            lock (sourceInfoLock)
            {
                mbrChangedList = new Dictionary<string, string>(latestMbrChangedList);
            }
        }

        private bool _IsSourceServiceReady()
        {
            // Waits on a marker path; sourceServiceReady is set only on success and never reset to
            // false here.
            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/source_service_ready"))
            {
                FSLogger.DebugC("Ready to use SourceList");
                sourceServiceReady = true;
                return true;
            }
            else
            {
                FSLogger.DebugC("SourceList is not ready yet!!!");
                return false;
            }
        }

        private bool _IsMbrReady()
        {
            // Same pattern for the mbr marker; a failed check leaves mbrReady unchanged.
            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/mbr_service_ready"))
            {
                FSLogger.DebugC("Ready to use Mbr");
                mbrReady = true;
                return true;
            }
            else
            {
                FSLogger.DebugC("Mbr is not ready yet!!!");
                return false;
            }
        }
    }
}
