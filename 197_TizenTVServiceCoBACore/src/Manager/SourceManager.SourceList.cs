/*
 * Reacts to source-list change notifications and turns them into cached, broadcast updates.
 * DelegateSourceListChanged drops None events and events that arrive while the manager is finished
 * or powered off. It then queues a parallel task that calls OnSourceChangeEvent with the
 * SourceList type. OnSourceChangeEvent allows one run at a time through a lock. A caller that
 * cannot take the lock sets a retry flag, and the running call then updates the source list once
 * more before releasing the lock. Each run builds change arguments from a cache, the latest list
 * or test arguments supplied by the caller; only when something changed does it save the cache
 * and, by event type, notify, update the current source and preload contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Threading;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.Bnr;
using Tizen.TV.Service.ContentService;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.System.Mbr;

using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using static Tizen.TV.Service.CoBA.Common.FSParallelThread;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        #region Source List or MBR Event Callback

        private static void DelegateSourceListChanged(Tizen.TV.Service.SourceList.SourceChangedEventType eventType, IntPtr userData)
        {
            try
            {
                DebugC("SourceChangedEventType : %s1", GetEnumName(eventType));

                // A None event carries no change, so it returns after logging the event name.
                if (eventType == Tizen.TV.Service.SourceList.SourceChangedEventType.None)
                {
                    return;
                }

                if (CheckSourceManagerIsFinished())
                {
                    ErrorC("Finshed ==> Do not update SourceList!!!");
                    return;
                }

                if (!GetInstance().IsPowerOn())
                {
                    ErrorC("POWER OFF ==> Cannot update SourceList!!!");
                    return;
                }

                //Throw to Parallel Thread
                Task(o =>
                {
                    // The parameter array holds only the event type, so OnSourceChangeEvent reads
                    // force as false, because force is read only when there are exactly three
                    // parameters.
                    OnSourceChangeEvent(
                        new FSEventManager.Object(
                            GetInstance(),
                            new object[] { SourceManager.SourceChangeEventType.SourceList }
                        ));

                    return null;
                }, null, false, 5000);
            }
            catch (ThreadInterruptedException tex)
            {
                // A thread interruption is logged only as a debug message, while any other
                // exception goes through the general exception logger.
                DebugC(tex.Message);
            }
            catch (Exception ex)
            {
                Exception(ex);
            }
        }

        #endregion

        private static void OnSourceChangeEvent(FSEventManager.Object context, FSEventManager.Priority priority = FSEventManager.Priority.Normal)
        {
            // The checks are repeated because this method runs later on a parallel task, and the
            // state may have changed since the event was queued.
            if (CheckSourceManagerIsFinished())
            {
                ErrorC("Finished ==> Do not update SourceList!!!");
                return;
            }

            if (!GetInstance().IsPowerOn())
            {
                ErrorC("POWER OFF ==> Cannot update SourceList!!!");
                return;
            }

            // Waits up to 500 ms for a running update to finish. On timeout, the retry flag makes
            // the current holder rerun an update, so this event is covered without being queued.
            if (!Monitor.TryEnter(lockForOnSourceChangeEvent, TimeSpan.FromMilliseconds(500)))
            {
                ErrorC("Already processing... SKIP");
                retryOnSourceChangeEvent = true;
                return;
            }

            try
            {
                using (CheckTime time = new CheckTime(MethodBase.GetCurrentMethod().Name))
                {
                    // Parameter layout: [0] is the event type, [1] is the payload for Cache (a
                    // source dictionary) or USBTest (prebuilt args), and [2] is an optional force
                    // flag.
                    SourceManager.SourceChangeEventType eventType = (SourceManager.SourceChangeEventType)context.param[0];
                    bool force = context.param.Count() == 3 ? (bool)context.param[2] : false;
                    InfoC("ESourceChangeEvent from : %s1 [%s2]", GetEnumName(eventType), force ? "T" : "F");

                    SourceManager mgr = (SourceManager)context.userdata;
                    // Stays null for an event type not handled below or when no latest list is
                    // returned, which leads to the "No Change" branch.
                    SourceListChangedEventArgs args = null;

                    bool needToSendListChangedEvent = false;
                    bool needToUpdateCurrentSourceId = false;

                    switch (eventType)
                    {
                        case SourceManager.SourceChangeEventType.Cache:
                            Dictionary<string, SourceInfo> sourceCacheList = (Dictionary<string, SourceInfo>)context.param[1];
                            foreach (var pair in sourceCacheList)
                            {
                                if (pair.Value.SourceType == Common.SourceType.DLNA)
                                {
                                    pair.Value.IconPath = null; // ignore cached icon path because it depends on current profile.
                                }
                            }
                            // A cache load neither sends a change event nor updates the current
                            // source; if it differs, only the cache save and the preload below
                            // run.
                            mgr.MakeSourceListChangedEventArgs(sourceCacheList, out args);
                            SourceListHelper.BuildCachedMountedList(args.sourceInfoList);
                            break;

                        case SourceManager.SourceChangeEventType.SourceList:
                            Dictionary<string, SourceInfo> sourceInfoList;
                            mgr.GetLatestSourceInfoList(out sourceInfoList, force);

                            // A null result leaves args null, so nothing is saved or sent for this
                            // event.
                            if (sourceInfoList == null)
                            {
                                break;
                            }

                            mgr.MakeSourceListChangedEventArgs(sourceInfoList, out args);
                            needToSendListChangedEvent = true;
                            needToUpdateCurrentSourceId = true;
                            break;

                        case SourceManager.SourceChangeEventType.USBTest:
                            // USB test args come ready-made from the caller; they are sent to
                            // listeners but do not trigger an update of the current source.
                            args = (SourceListChangedEventArgs)context.param[1];
                            needToSendListChangedEvent = true;
                            break;
                    }

                    bool needToSend = false;

                    if (args != null)
                    {
                        mgr.PrintSourceListChangedEventArgs(args);

                        // Any non-empty list counts as a change. For example, an MBR change with
                        // no added, removed or modified entries still sends.
                        needToSend = (args.addedList.Count > 0 || args.removedList.Count > 0 || args.modifiedList.Count > 0) || (args.mbrChangedList.Count > 0);
                    }

                    if (needToSend)
                    {
                        ErrorC("Need to Send [A:%d1|R:%d2|M:%d3|MC:%d4]", args.addedList.Count, args.removedList.Count, args.modifiedList.Count, args.mbrChangedList.Count);

                        //  Save to Cache
                        mgr.SaveSourceCache(eventType);

                        // Send Update list change event to UI Application
                        if (needToSendListChangedEvent)
                        {
                            mgr.SendSourceListChangedEvent(args, priority);
                        }

                        if (needToUpdateCurrentSourceId)
                        {
                            mgr.TryToUpdateCurrentSource();
                        }
                        // Runs for every event type that reached this branch, using the sources
                        // from the args just built.
                        mgr.TryToPreloadMyContents(eventType, args?.sourceInfoList);

                    }
                    else
                    {
                        ErrorC("No Change - Do NOT Send");
                    }

                    // Runs while the lock is still held, so a caller skipped during this run is
                    // covered here; the flag is cleared only after that update call returns.
                    if (retryOnSourceChangeEvent)
                    {
                        mgr._TryToUpdateSourceList(false);
                        retryOnSourceChangeEvent = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            finally
            {
                // Reached only after TryEnter succeeded, because the timeout path returns before
                // the try block, so each Exit matches an acquired lock.
                Monitor.Exit(lockForOnSourceChangeEvent);
            }
        }
    }
}
