/*
 * Runs one background thread that works through a queue of components and asks each to create its
 * sub-components. AddComponents records the IDs for a component in a map and queues it, and each
 * enqueue or Set releases a semaphore that wakes the thread. The thread empties the queue one
 * component at a time through RunComponent, which takes the component out of the map, so each
 * recorded request runs once. Queue and map changes happen under a lock on the pool instance,
 * which AutoLock also hands to callers. Stop and Finish set an escape flag and release the
 * semaphore so that a waiting thread wakes and exits.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class ComponentThreadPool : Singleton<ComponentThreadPool>
    {
        static readonly int TIMER_DELAY = 2000;

        bool enable = false;
        bool escape = false;
        /// <summary>
        /// Starts at zero and allows at most 500 outstanding releases; the worker consumes them to
        /// stay roughly in step with the queue length.
        /// </summary>
        Semaphore semWakeupBGLoading = new Semaphore(0, 500);
        List<Component> listBgLoading = new List<Component>();
        /// <summary>
        /// Maps each queued component to the IDs it should create; a component is in this map from
        /// AddComponents until RunComponent removes it.
        /// </summary>
        Dictionary<Component, ParallelComponent> hash = new Dictionary<Component, ParallelComponent>();

        class ParallelComponent
        {
            public Component comp = null;
            public String[] ids = null;
            public ParallelComponent(Component _comp, String[] _ids)
            {
                comp = _comp;
                ids = _ids;
            }
        }
        public ComponentThreadPool()
        {
        }
        Thread th = null;
        public void Start()
        {
            if (FSSystemProperty.IsAndroidTV && FSSystemProperty.IsEdenProfile)
            {
                FSLogger.ErrorC("Ignore");
                return; //Temporary bypass for google profile
            }
            FSLogger.DebugC("Start %s1", th == null ? "T" : "F");
            // A thread is created only when none exists, so repeated Start calls do nothing until
            // Stop has cleared it.
            if (th == null)
            {
                th = new Thread((object unused) => m_Main());
                escape = false;
                th.Start();
            }
        }
        public void Stop()
        {
            FSLogger.DebugC("Stop %s1", th == null ? "T" : "F");
            if (th != null)
            {
                escape = true;
                // The release wakes the worker if it is blocked in WaitOne, so it can see the
                // escape flag; Join then waits for it to finish.
                semWakeupBGLoading.Release();
                th.Join();
                th = null;
            }
        }
        /// <summary>
        /// Unlike Stop it does not join or clear the thread; it only signals the worker to exit,
        /// which keeps it usable from the finalizer.
        /// </summary>
        internal void Finish()
        {
            FSLogger.DebugC("Finish %s1", escape ? "T" : "F");
            if (escape == false)
            {
                escape = true;
                semWakeupBGLoading.Release();
            }
        }
        ~ComponentThreadPool()
        {
            Finish();
        }
        void m_Main()
        {
            FSThread.SetName("PreloadPreview");
            FSLogger.DebugC("Begin ComponentThreadPool");
            while (escape == false)
            {
                semWakeupBGLoading.WaitOne();
                if (escape == true)
                {
                    FSLogger.DebugC("PreloadingPreviewPage escape");
                    break;
                }
                Component comp = null;
                // Keeps taking the head of the queue until it is empty, then goes back to waiting
                // on the semaphore.
                while (true)
                {
                    lock (this)
                    {
                        // With more than one item queued, one extra pending release is consumed
                        // without blocking, so wake-ups left by earlier enqueues do not cause
                        // empty passes later.
                        if (listBgLoading.Count > 1)
                        {
                            semWakeupBGLoading.WaitOne(0);
                        }
                        if (listBgLoading.Count > 0)
                        {
                            comp = listBgLoading[0];
                            listBgLoading.RemoveAt(0);
                            String buf = "";
                            foreach (var cmp in listBgLoading)
                            {
                                if (cmp != null)
                                    buf += " " + cmp.ID;
                            }
                            FSLogger.DebugC("BG Loading : %s1", buf);
                        }
                        else
                            break;
                    }

                    if (comp == null)
                    {
                        Thread.Sleep(TIMER_DELAY);
                        continue;
                    }

                    FSLogger.DebugC(" m_Main::COMP:%s1", comp.ID);
                    // Runs on this worker thread (useThread false). If the component was already
                    // run elsewhere and left the map, nothing is created.
                    ComponentThreadPool.GetInstance().RunComponent(comp, false);

                    int period = 100;

                    // Waits 100 ms between components, or 1000 ms when Vdb's Idle value is 0.
                    if(Vdb.GetInstance().Data(Vdb.IntegerKey.Idle) == 0)
                    {
                        period = 1000;
                    }

                    Thread.Sleep(period);
                }
            }
            FSLogger.DebugC("PreloadingPreviewPage Terminated");
        }

        public void PriorityUp(string id)
        {
            FSLogger.DebugC("Preloading ID:%s1", id);

            List<Component> comps = new List<Component>();
            if (AppListManager.GetInstance().GetComponents(id, ref comps) == false)
            {
                FSLogger.DebugC("ID<%s1> is not existed.", id);
                return;
            }

            lock (this)
            {
                foreach (var comp in comps)
                {
                    // Only items at index 1 or later move; the head stays put and unqueued
                    // components are ignored. Each move inserts at 0, so with queue [X,A,B] and
                    // comps [A,B] the result is [B,A,X].
                    int prev = listBgLoading.FindIndex((it) => it == comp);
                    if (prev > 0)
                    {
                        FSLogger.DebugC("Change from %d1(%s1) to 0", prev, comp.ID);
                        listBgLoading.RemoveAt(prev);
                        listBgLoading.Insert(0, comp);
                    }
                }
            }
        }
        public void Set(List<Component> list)
        {
            lock (this)
            {
                // Replaces the queue with the caller's list object, without copying it, and gives
                // a single wake-up; the ID map is left unchanged.
                listBgLoading = list;
                FSLogger.DebugC(" ThreadPool : %d1", listBgLoading.Count);
                semWakeupBGLoading.Release();
            }
        }
        public void RemoveAll()
        {
            lock (this)
            {
                // Empties only the queue; map entries stay, so RunComponent can still run those
                // components later.
                listBgLoading.Clear();
            }
        }

        /// <summary>
        /// Returns the same object the pool locks on, so callers can hold that lock across several
        /// pool calls.
        /// </summary>
        public object AutoLock()
        {
            return this;
        }
        public void SetEnable(Boolean _enable)
        {
            if (FSSystemProperty.IsAndroidTV && FSSystemProperty.IsEdenProfile)
            {
                FSLogger.ErrorC("Ignore");
                return; //Temporary bypass for google profile
            }
            lock (this)
            {
                FSLogger.DebugC("SetEnable : %s1", _enable ? "T" : "F");
                // The flag is only stored and returned by Enable, which reads it without the lock.
                enable = _enable;
            }
        }
        public Boolean Enable()
        {
            return enable;
        }

        public bool AddComponents(Component comp, string[] ids)
        {
            if (comp == null)
            {
                return false;
            }

            lock (this)
            {
                // A component already waiting gets its IDs replaced, but it is not queued again
                // and no new wake-up is given.
                if (hash.ContainsKey(comp) == false)
                {
                    ParallelComponent parallelComponent = new ParallelComponent(comp, ids);
                    hash.Add(comp, parallelComponent);
                    listBgLoading.Add(comp);
                    semWakeupBGLoading.Release();
                }
                else
                {
                    FSLogger.DebugC("Comp:%s1 is already existed in ThreadPool", comp.ID);
                    var parallelComponent = new ParallelComponent(comp, ids);
                    hash[comp] = parallelComponent;
                }
            }
            return true;
        }

        public Boolean GetComponents(List<Component> comps)
        {
            lock (this)
            {
                // Adds every component still waiting in the map to the caller's list, which is not
                // cleared first.
                foreach (var each in hash)
                    comps.Add(each.Key);
                return true;
            }
        }

        public bool RunComponent(Component comp, bool useThread = true)
        {
            bool bPass = false;
            String[] ids = null;

            // The IDs are taken out under the lock, but sub-component creation runs after it is
            // released, so a long creation does not block the queue.
            lock (this)
            {
                FSLogger.DebugC("DEBUG BEGIN : %s1", comp.ID);
                if (hash.ContainsKey(comp))
                {
                    ids = hash[comp].ids;
                    hash.Remove(comp);
                    bPass = true;
                }
            }

            if (bPass == true)
            {
                comp.RequestCreateSubComponents(ids, useThread);
            }

            FSLogger.DebugC("DEBUG END   : %s1 ret: %s2", comp.ID, bPass ? "T" : "F");

            return bPass;
        }
    }
}
