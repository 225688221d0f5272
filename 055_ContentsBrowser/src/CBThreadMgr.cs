/*
 * Routes tasks between the main thread and FSParallelThread, running a task inline when the caller
 * is already on the thread it targets. The singleton captures the main thread's ID once, at
 * construction, and both dispatch methods compare the current managed thread ID against it.
 */
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;


namespace ContentsBrowser
{
    public class CBThreadMgr
    {
        private  static CBThreadMgr instance = new CBThreadMgr();
        public static CBThreadMgr Instance { get { return instance; } }

        /// <summary>
        /// Stays null if the factory returns no ID, in which case every caller counts as off the
        /// main thread.
        /// </summary>
        private int? mainThreadID = null;

        private CBThreadMgr()
        {
            mainThreadID = BPIFactory.GetInstance().MainThreadID();
        }

        /// <summary>
        /// Unless bForce is set, a call from a non-main thread runs workerTask synchronously on
        /// that thread instead of queuing it.
        /// </summary>
        public void SendTaskToWorkerThread(WorkerTask workerTask, object obj = null, bool bForce = false)
        {
        	FSLogger.InfoC("[CBHome] bForce = %s1", bForce ? "TRUE" : "FALSE");
        	
            if (bForce || CheckMainThread())
            {
            	FSLogger.InfoC("[CBHome] main thread, send task to worker thread");
                FSParallelThread.Task(workerTask, obj);
            } else
            {
            	FSLogger.InfoC("[CBHome] worker thread, Invoke task directly");
            	
            	if (workerTask != null)
            	{
                	workerTask.Invoke(obj);
                }
                
                if(workerTask == null)
                {
	    			FSLogger.InfoC("[CBHome] workerTask is empty!!!");
	    		}
            }
        }

        /// <summary>
        /// On the main thread the callback finishes before this returns; elsewhere it is handed to
        /// FSEventManager.Send.
        /// </summary>
        public void SendTaskToMainThread<T>(FSEventManager.FunctionCallback<T> callback, T obj, FSEventManager.Priority priority = FSEventManager.Priority.Low)
        {
            if (CheckMainThread())
            {
            	FSLogger.InfoC("[CBHome] main thread, Invoke task directly");
                if (callback != null)
                {
                    callback.Invoke(obj);
                }
                else
                {
                	FSLogger.InfoC("[CBHome] callback is empty!!!");
                }
            } else
            {
            	FSLogger.InfoC("[CBHome] worker thread, send task to main thread");
            	FSEventManager.Send(callback, obj);
            }
        }

        private bool CheckMainThread()
        {
        	int id = Thread.CurrentThread.ManagedThreadId;
        	FSLogger.InfoC("[CBHome] current thread = %d1, main thread = %d2", id, mainThreadID??-1);
            // Comparing an int with a null int? yields false.
            return id == mainThreadID;
        }
    }


}
