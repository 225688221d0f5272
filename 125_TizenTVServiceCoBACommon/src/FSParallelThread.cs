/*
 * Runs queued jobs on a fixed pool of worker threads created once by Initialize. Task appends a
 * job to a shared first-in-first-out queue and releases a counting semaphore once per job. Each
 * worker waits on that semaphore, takes the oldest job and runs it, storing its result or
 * exception. A caller that asks for synchronous execution waits on a per-job semaphore and gets
 * the result back, or has the job's exception rethrown. Finish sets a stop flag and wakes every
 * worker so they can exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Multi-thread Management
    /// </summary>
    public class FSParallelThread
    {
        /// <summary>
        /// Number of workers
        /// </summary>
        public static int NumOfTasks = 2;

        /// <summary>
        /// Worker threads; their number is fixed when the instance is constructed.
        /// </summary>
        private Thread[] th = null;
        /// <summary>
        /// Stop flag set by InternalFinish and checked by each worker after it wakes.
        /// </summary>
        private bool escape = false;
        /// <summary>
        /// Counts queued jobs and starts at zero, so workers block until Task releases it; more
        /// than 500 outstanding releases throw SemaphoreFullException, which Task catches.
        /// </summary>
        private Semaphore sem = new Semaphore(0, 500);

        /// <summary>
        /// One queued job; the worker writes ret or ex, and the caller reads them after sync is
        /// signaled.
        /// </summary>
        private class ParallelObject
        {
            public string extra;
            public WorkerTask job = null;
            public Object obj = null;
            public Semaphore sync = null;
            public Object ret = null;
            public Exception ex = null;

            public ParallelObject(WorkerTask job, Object obj, Semaphore sync, string _extra)
            {
                this.job = job;
                this.obj = obj;
                this.sync = sync;
                extra = _extra;
            }
        };

        private static FSParallelThread instance = null;

        /// <summary>
        /// Pending jobs, shared by all workers and locked on itself; new jobs are added at the end
        /// and taken from the front.
        /// </summary>
        private static List<ParallelObject> listWorker = new List<ParallelObject>();
        private static Object instanceLock = new Object();
        /// <summary>
        /// Once an instance has been seen, Task skips taking the lock to check it again.
        /// </summary>
        private static bool needCheckInstance = true;

        /// <summary>
        /// Descriptions of jobs that are running, printed by PrintJoblist.
        /// </summary>
        private static List<String> jobList = new List<string>();

        private FSParallelThread(int numberOfTasks)
        {
            // Updates the static count so InternalFinish releases the semaphore once per thread.
            NumOfTasks = numberOfTasks;
            th = new Thread[numberOfTasks];
            for (int i = 0; i < numberOfTasks; i++)
            {
                FSLogger.DebugC("[%d1] Task is created", i);
                th[i] = new Thread((unused) => mThread());
                th[i].Start();
            }
        }

        /// <summary>
        /// Initialize with number of tasks
        /// </summary>
        /// <param name="numberOfTasks"></param>
        public static void Initialize(int numberOfTasks)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            FSLogger.DebugC("Initialize numberOfTask:%d1", numberOfTasks);
            // A second call to Initialize throws.
            if (instance != null)
            {
                throw new Exception("FSParallelThread module is created already!");
            }
            lock (instanceLock)
            {
                instance = new FSParallelThread(numberOfTasks);
            }
        }

        private void mThread()
        {
            FSThread.SetName("Parallel");
            FSLogger.DebugC("Start : %s1", (escape ? "T" : "F"));

            while (escape == false)
            {
                FSLogger.DebugC("Waiting...");
                sem.WaitOne();
                // The flag is checked again because Finish also releases the semaphore, and those
                // wake-ups must not dequeue jobs.
                if (escape == true)
                {
                    break;
                }

                FSLogger.DebugC("Wake Up");

                //Get Job
                ParallelObject po = null;
                lock (listWorker)
                {
                    if (listWorker.Count > 0)
                    {
                        po = listWorker[0];
                        listWorker.RemoveAt(0);
                    }
                }

                // A wake-up that finds the queue empty goes back to waiting.
                if (po == null)
                {
                    continue;
                }

                using (CheckTime checkTime = new CheckTime("Working..." + po.job.Method.Name + " / " + po.extra))
                {
                    try
                    {
                        //Do Job
                        string jobInfo = po.job.Method.Name + "/" + po.extra + "/" + FSLogger.CurrentTime();
                        lock (jobList)
                        {
                            jobList.Add(jobInfo);
                        }
                        // Exceptions from the job are caught below, so the worker thread keeps
                        // running after a failing job.
                        po.ret = po.job(po.obj);

                        checkTime.Check();

                        lock (jobList)
                        {
                            jobList.Remove(jobInfo);
                        }
                    }
                    catch (Exception e)
                    {
                        po.ex = e;
                        FSLogger.Error(e);
                    }
                    // Released whether the job succeeded or failed, so a synchronous caller is
                    // woken in both cases.
                    po.sync?.Release();
                }
            }
            FSLogger.DebugC("End : %s1", (escape ? "T" : "F"));
        }
        /// <summary>
        /// Terminate
        /// </summary>
        public static void Finish()
        {
            FSLogger.DebugC("Finish...");
            lock (instanceLock)
            {
                instance?.InternalFinish();
            }
        }
        private void InternalFinish()
        {
            this.escape = true;
            // One release per worker lets each one wake, see the flag and exit; jobs still in the
            // queue are not run.
            for (int i = 0; i < NumOfTasks; i++)
            {
                sem.Release();
            }
        }

        /// <summary>
        /// Delegate Multithread Job
        /// </summary>
        /// <param name="job">Working Job</param>
        /// <param name="obj">argment for job</param>
        /// <param name="syncflag">Wait until job finished</param>
        /// <returns>Return value of job</returns>
        public static global::System.Object Task(WorkerTask job, global::System.Object obj = null, bool syncflag = false, int waitMs = 5000)
        {
            if (needCheckInstance)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        FSLogger.Exception(new Exception("FSParallelThread Instance is not created yet!!!"));
                    }
                    else
                    {
                        needCheckInstance = false;
                    }
                }
            }

            string caller = "";
            string stackTrace = FSLogger.StackTrace;
            try
            {
                // The caller is taken from the fourth line of the stack trace; a shorter trace
                // throws and falls back to its last line.
                caller = stackTrace.Split('\n')[3];
            }
            catch (Exception)
            {
                caller = stackTrace.Split('\n').Last();
            }

            FSLogger.DebugC("Task sync:%s1 COUNT:%d1 Caller:%s2", jobList.Count, syncflag ? "T" : "F", caller);

            Semaphore sync = null;
            if (syncflag)
            {
                // Only synchronous calls get a completion semaphore.
                sync = new Semaphore(0, 5);
            }

            ParallelObject po = new ParallelObject(job, obj, sync, caller);

            lock (listWorker)
            {
                listWorker.Add(po);
            }

            try
            {
                lock (instanceLock)
                {
                    instance.sem.Release();
                }
            }
            catch (SemaphoreFullException e)
            {
                PrintJoblist();
                if (FSSystemProperty.IsDevelopMode)
                {
                    FSLogger.Exception(e);
                }
                else
                {
                    FSLogger.Error(e);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            // Waits at most waitMs; without sync, or after a timeout, the method returns whatever
            // ret holds at that moment.
            sync?.WaitOne(waitMs);

            if (po.ex != null)
            {
                // The job's exception is rethrown on the calling thread.
                throw po.ex;
            }
            return po.ret;
        }

        /// <summary>
        /// Logs how many jobs are queued, followed by each running job's method, caller and start
        /// time.
        /// </summary>
        internal static void PrintJoblist()
        {
            int waiting = 0;
            lock (listWorker)
            {
                waiting = listWorker.Count;
            }
            FSLogger.ErrorC("<< Current job list :: %d1, waiting : %d2 >>", FSLogger.CurrentTime(), waiting);
            lock (jobList)
            {
                foreach (var i in jobList)
                {
                    FSLogger.ErrorC(i);
                }
            }
        }
    }
}
