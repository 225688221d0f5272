/*
 * Runs queued delegate jobs one at a time, in registration order, on a single background thread
 * started by Initialize. RegisterJob appends a job to a locked list and releases the semaphore
 * once. The worker wakes on each release and then drains the whole list, so one wake may run
 * several jobs and later wakes can find the list empty. Finish sets escape and releases once, so
 * the worker returns at its next wake without running any jobs still queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSLazyThread
    {
		/// <summary>
		/// Holds a job delegate, the argument passed to it, and a caller label that only feeds the
		/// timing label.
		/// </summary>
		private class JobObject {
			public string extra = "";
			public DelegateJob job = null;
			public Object obj = null;
			public JobObject(DelegateJob _job, Object _obj, string _extra = "") {
				this.job = _job;
				this.obj = _obj;
                this.extra = _extra;
			}
		}

		static bool flag = false;
		static bool escape = false;
		static List<JobObject> listJob =new List<JobObject>();
		/// <summary>
		/// Starts at zero so the worker blocks until the first registration; at most 50 releases
		/// can be pending at once.
		/// </summary>
		static readonly Semaphore sem = new Semaphore(0, 50);

		/* 
		 * 최초 1회만 시작한다.
		 */
		static public bool Initialize()
		{
			FSPrivilegeUtil.PrivilegeChecker();
			// Only the first call starts the worker; every later call returns false.
			if (flag)
				return false;

			flag = true;
			var thread = new Thread(obj => sm_Main());
			thread.Start();
            return true;
		}

        static public void Finish() {
            escape = true;
            // The release is needed to wake a worker blocked in WaitOne so that it can see escape.
            sem.Release();
        }

        static private void sm_Main() {
            FSThread.SetName("LazyThread");
			while (sem.WaitOne()) {
				if (escape) {
					return;
				}

				// This local shadows the static flag and only marks that the list has been drained
				// on this wake.
				bool flag = false;
				while (!flag) {
					JobObject obj = null;
                    lock (listJob) {
                        if (listJob.Count <= 0) {
							flag = true; // job doesn't exist
                            break;
                        }
						// Taking from the front keeps FIFO order, and the job runs after the lock
						// is released so other threads can register while it executes.
						obj = listJob[0];
						listJob.RemoveAt(0);
					}

                    using (new CheckTime("Working..." + obj.job.Method.Name + " / " + obj.extra)) {
                        try {
                            obj.job(obj.obj);
                        } catch (Exception e) {
                            bool fatal = true;
                            // Walks the InnerException chain, so a ThreadInterruptedException
                            // wrapped at any depth is logged as an error instead of going through
                            // FSLogger.Exception.
                            for (var ee = e; ee != null; ee = ee.InnerException) {
                                if (ee is global::System.Threading.ThreadInterruptedException) {
                                    fatal = false;
                                    FSLogger.ErrorC("ThreadInterruptedException");
                                    FSLogger.Error(e);
                                    break;
                                }
                            }
                            if (fatal)
                                FSLogger.Exception(e);
                        }
                    }
                }
			}
		}

		static public void RegisterJob(DelegateJob job, object obj = null)
        {
            string extra = "";
            string where = FSLogger.StackTrace;
            try {
                // Uses the fourth line of the stack trace text as the caller label; with only two
                // lines, indexing throws and the second line, the last one, is used.
                extra = where.Split('\n')[3];
            } catch (Exception) {
                extra = where.Split('\n').Last();
            }
            RegisterJob(job, extra, obj);
        }

        static public void RegisterJob(DelegateJob job, string caller, object obj)
        {
            lock (listJob) {
                listJob.Add(new JobObject(job, obj, caller));
            }
            try {
                // Release throws once 50 releases are pending; the exception is logged and the job
                // stays in the list, to be run on a later drain.
                sem.Release();
            } catch (Exception e) {
                FSLogger.Error(e);
            }
		}
	}
}
