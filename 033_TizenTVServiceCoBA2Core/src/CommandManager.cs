/*
 * Serialises add, destroy and cancel requests from the BPI layer and feeds them to the component
 * tree. RequestHandler, registered with BPIFactory2 in the constructor, runs sync adds at once and
 * otherwise appends to an urgent or a normal list under autolock, releasing the semaphore once per
 * entry. A dedicated thread waits on that semaphore, drains the lists urgent-first, and hands adds
 * to FSParallelThread, bounded by Worker's free-slot count, and destroys to FSEventManager.
 * Cancels pull a still-queued request or are recorded in cancelManager for CreateItem and AddItem
 * to honour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

using BPIFactory2 = Tizen.TV.Service.CoBA2.BPI.BPIFactory2;
using RequestType = Tizen.TV.Service.CoBA2.BPI.RequestType;

namespace Tizen.TV.Service.CoBA2.Core
{ 
    internal partial class CommandManager : Singleton<CommandManager>
    {
        #region Constructor,Destructor
        /// <summary>
        /// Registers both handlers and starts the thread that processes queued requests until
        /// Finish is called.
        /// </summary>
        CommandManager()
        {

            BPIFactory2.GetInstance().SetRequestHandler(RequestHandler); // from BPI to Core
            BPIFactory2.GetInstance().SetPriorityHandler(PriorityHandler);
            Thread TT = new Thread((unused => WorkingThread()));
            TT.Start();
        }
        /// <summary>
        /// Counts queued entries, one release per entry; static and capped at 5000 pending counts.
        /// </summary>
        static readonly Semaphore sem = new Semaphore(0, 5000);
        
        /// <summary>
        /// escape is read only when the thread wakes from its outer wait, so the extra release
        /// wakes a thread blocked on an empty queue and lets it return.
        /// </summary>
        public void Finish()
        {
            escape = true;
            sem.Release();
        }
        #endregion


        /// <summary>
        /// Holds 0 until the worker thread has started and stored its managed id.
        /// </summary>
        public int GetThreadID()
        {
            return threadID;
        }

        /// <summary>
        /// Returns 0 for anything that is not a Component or whose WantToFocus returns false,
        /// otherwise the priority it wrote.
        /// </summary>
        private int PriorityHandler(object obj)
        {
            int _priority = 0;
            var comp = obj as Component;
            if (comp != null)
            {
                if (comp.WantToFocus(ref _priority) == false)
                    _priority = 0;
            }
            return _priority;
        }

        #region Handler
        /// <summary>
        /// Every list access is under autolock because the worker thread reads and removes from the
        /// same lists.
        /// </summary>
        void RequestHandler(RequestType type, string id, object parent, bool sync = false)
        {

            FSLogger.DebugC("%s1, %s2, %s3",
                                FSLogger.GetEnumName(type), id, (sync ? "T" : "F"));

            switch (type)
            {
                case RequestType.AddRequest:
                    {
                        var req = new AddRequest(type, id, parent);
                        // Sync adds bypass the queue and the semaphore and are created on the
                        // caller's thread.
                        if (sync == true)
                        {
                            CreateItem(req,true);
                            return;
                        }
                        else
                        {
                            lock (autolock)
                            {
                                requestList.Add(req);
                            }
                        }
                    }
                    break;
                case RequestType.AddRequestUrgent:
                    {
                        var req = new AddRequest(type, id, parent);
                        if (sync == true)
                        {
                            CreateItem(req, true);
                            return;
                        }
                        else
                        {
                            lock (autolock)
                            {
                                requestListUrgent.Add(req);
                            }
                        }
                    }
                    break;
                // Destroys share the normal list, so they keep their order relative to normal adds
                // but wait behind every urgent add.
                case RequestType.DestroyRequest:
                    {
                        var req = new DestroyRequest(type, id, parent);
                        lock (autolock)
                        {
                            requestList.Add(req);
                        }
                    }
                    break;
                // A match needs the same id and the same parent reference; the urgent list is
                // searched first.
                case RequestType.CancelReqyest:
                    {
                        lock (autolock)
                        {
                            {
                                var item = requestListUrgent.Find(_item => ((_item.id == id) && (_item.parent == parent)));
                                if (item != null)
                                {
                                    FSLogger.DebugC("%s1 canceled from urgent request list", item.id);
                                    requestListUrgent.Remove(item);
                                    // Removing an entry takes back, without blocking, the one
                                    // count it released, so the count keeps matching the queued
                                    // entries.
                                    sem.WaitOne(0);
                                    return;
                                }
                            }

                            {
                                var item = requestList.Find(_item => ((_item.id == id) && (_item.parent == parent)));
                                if (item != null)
                                {
                                    FSLogger.DebugC("%s1 canceled from request list", item.id);
                                    requestList.Remove(item);
                                    sem.WaitOne(0);
                                    return;
                                }
                            }

                            // Not found in either list, so the cancel is left for CheckCancel in
                            // CreateItem and AddItem; cancels return early and never release the
                            // semaphore.
                            cancelManager.AddCancel(new CancelRequest(type, id, parent));
                        }
                    }
                    return;
                default:
                    break;
            }

            // Release throws SemaphoreFullException once 5000 counts are pending; the full job
            // dump is logged only on the first overflow in a row, and semaFull resets after the
            // next successful release. The request itself stays queued.
            try
            {
                sem.Release();
                semaFull = false;
            }
            catch (SemaphoreFullException ex)
            {
                if (semaFull == false)
                {
                    PrintJobInfo();
                    FSLogger.Exception(ex);
                    semaFull = true;
                }
                else
                {
                    FSLogger.Error(ex);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

        }
        /// <summary>
        /// Drains both lists per wake-up. Example: three async adds give count 3; waking leaves 2,
        /// taking one with two left takes a count (1), the next with one left takes another (0),
        /// the last takes none, then the empty lists send it back to wait.
        /// </summary>
        void WorkingThread()
        {
            FSThread.SetName("CommandManagerThread");
            threadID = Thread.CurrentThread.ManagedThreadId;
            while (true)
            {
                sem.WaitOne();
                if (escape)
                    return;

                while (true)
                {
                    int count = 0;
                    // Polls every 10 ms until a parallel slot is free, logging once per 500 polls,
                    // about every five seconds.
                    while (!worker.Check())
                    {
                        if (count == 500)
                        {
                            FSLogger.ErrorC("Sleep......................");
                            count = 0;
                        }
                        Thread.Sleep(10);
                        count++;
                    }

                    Request req = null;
                    lock (autolock)
                    {
                        if (requestList.Count + requestListUrgent.Count <= 0) break;
                        // Urgent entries always go first; within each list the order is first in,
                        // first out.
                        if (requestListUrgent.Count > 0)
                        {
                            req = requestListUrgent[0];
                            requestListUrgent.RemoveAt(0);
                        }
                        else
                        {
                            req = requestList[0];
                            requestList.RemoveAt(0);
                        }
                        if (requestList.Count + requestListUrgent.Count > 0)
                            sem.WaitOne(0);
                    }

                    using (new CheckTime(String.Format("Working...{0}, {1}", req.type, req.id)))
                    {
                        try
                        {
                            switch (req.type)
                            {
                                case RequestType.AddRequest:
                                case RequestType.AddRequestUrgent:
                                    {
                                        // The slot is taken before dispatch and given back after
                                        // CreateItem returns; jobInfos lists running adds for
                                        // PrintJobInfo.
                                        worker.Take();
                                        var info = new JobInfo(req.id, FSLogger.CurrentTime());
                                        lock (jobInfos)
                                        {
                                            info = new JobInfo(req.id, FSLogger.CurrentTime());
                                            jobInfos.Add(info);
                                        }
                                        FSParallelThread.Task(
                                            (object o) =>
                                            {
                                                CreateItem(req);
                                                worker.Release();
                                                lock (jobInfos)
                                                {
                                                    jobInfos.Remove(info);
                                                }
                                                return null;
                                            }, null, false, 5000);
                                    }
                                    break;
                                // Destroys use no Worker slot; DestroyItem runs later through
                                // FSEventManager at Normal priority.
                                case RequestType.DestroyRequest:
                                    {
                                        FSEventManager.Send<FSEventManager.Object>((obj) =>
                                        {
                                            DestroyItem(req);
                                        }, null, FSEventManager.Priority.Normal);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            FSLogger.Exception(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs FSParallelThread's job list, the running adds and both queue sizes when the
        /// semaphore overflows.
        /// </summary>
        void PrintJobInfo()
        {
            FSParallelThread.PrintJoblist();
            lock (jobInfos)
            {
                FSLogger.ErrorC("<< Current job info in thread :: %d1 %d2 %d3 %d4 >>",
                    FSLogger.CurrentTime(), jobInfos.Count, requestListUrgent?.Count ?? -1, requestList?.Count ?? -1);
                lock (jobInfos)
                {
                    foreach (var item in jobInfos)
                    {
                        var text = $"%s1, %d1";
                        var str1 = item.id;
                        FSLogger.ErrorC(text, item.time, str1);
                    }
                }
            }
        }

        #endregion





        /// <summary>
        /// The three request classes differ only in type; a parent that is not a Component is
        /// stored as null.
        /// </summary>
        private class AddRequest : Request
        {
            public AddRequest(RequestType type, string id, object parent)
            {
                this.type = type;
                this.id = id;
                this.parent = parent as Component;
            }
        }

        private class DestroyRequest : Request
        {
            public DestroyRequest(RequestType type, string id, object parent)
            {
                this.type = type;
                this.id = id;
                this.parent = parent as Component;
            }
        }

        private class CancelRequest : Request
        {
            public CancelRequest(RequestType type, string id, object parent)
            {
                this.type = type;
                this.id = id;
                this.parent = parent as Component;
            }
        }

        /// <summary>
        /// Records a running add's id and start time.
        /// </summary>
        private class JobInfo
        {
            public string id;
            public long time;

            public JobInfo(string id, long time)
            {
                this.id = id;
                this.time = time;
            }
        }
        /// <summary>
        /// Counts free parallel slots starting at FSParallelThread.NumOfTasks; Check is true while
        /// at least one is free. Its own lock covers calls from the worker thread and from parallel
        /// tasks.
        /// </summary>
        private class Worker
        {
            private int count = FSParallelThread.NumOfTasks;
            private object autolock = new object();

            public void Take()
            {
                lock (autolock)
                {
                    --count;
                    FSLogger.DebugC("count: %d1", count);
                }
            }
            public void Release()
            {
                lock (autolock)
                {
                    ++count;
                    FSLogger.DebugC("count: %d1", count);
                }
            }
            public bool Check()
            {
                lock (autolock)
                {
                    FSLogger.DebugC("count: %d1", count);
                    return count > 0;
                }
            }
        }

        private int threadID;
        private List<Request> requestList = new List<Request>();
        private List<Request> requestListUrgent = new List<Request>();
        private List<JobInfo> jobInfos = new List<JobInfo>();
        private object autolock = new object();
        private Worker worker = new Worker();
        private CancelManager cancelManager = new CancelManager();
        /// <summary>
        /// Static; set only by Finish.
        /// </summary>
        private static bool escape = false;
        /// <summary>
        /// True after an overflow was reported, so later overflows give only a short log.
        /// </summary>
        private bool semaFull = false;
    }
}
