/*
 * Wraps a NUI Timer behind the CSTimer abstraction and hands each tick to one ITimer listener,
 * logging where the timer was created. LibraryImpl.GetTimer builds each instance. Start and the
 * asynchronous Stop do not touch the timer directly: they post the static CbStart or CbStop
 * callbacks to FSEventManager, passing the NUI timer as userdata. A synchronous Stop calls the
 * timer at once. Delete only unhooks the tick handler.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Tizen.NUI;

using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Common
{
    public class CSTimerImpl : CSTimer
    {
        private Timer timer;
        private ITimer timerListener = null;
        private uint ms;
        private String memberName;
        private String sourceFilePath;
        private int sourceLineNumber;
        private String Caller()
        {
            return $"{memberName}/{sourceFilePath}({sourceLineNumber})";
        }
        /// <summary>
        /// Set true at the end of the constructor and false in the finalizer; only Stop(true) reads
        /// it, and only for logging.
        /// </summary>
        private bool exist = false;
        public CSTimerImpl(uint ms, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            this.ms = ms;
            try
            {
                var stackTrace = new StackTrace();
                var stackFrames = stackTrace.GetFrames();

                // Frame 0 is this constructor, and frame 1 is its direct caller, usually
                // LibraryImpl.GetTimer, so frame 2 is the code that asked for a timer. A missing
                // file name or line yields null or 0 without throwing, so the fallback below runs
                // only when the lookup throws, for example with fewer than three frames.
                this.sourceFilePath = stackFrames[2].GetFileName();
                this.memberName = stackFrames[2].GetMethod().ReflectedType.Name + "." + stackFrames[2].GetMethod().Name;
                this.sourceLineNumber = stackFrames[2].GetFileLineNumber();
            }
            catch (Exception e)
            {
                // These compiler-filled caller values describe the constructor's direct caller,
                // not frame 2.
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;
                FSLogger.Error(e);
            }

            timer = new Timer(ms);
            FSLogger.Info("Constructor : " + ms.ToString() + " " + Caller());
            timer.Tick += OnHandler;
            exist = true;
        }

        ~CSTimerImpl()
        {
            exist = false;
            FSLogger.Info("Destructor CSTimer" + Caller());
        }

        /// <summary>
        /// The result goes back to the timer's Tick event. With no listener set it returns false,
        /// which NUI takes as a request to stop repeating.
        /// </summary>
        protected bool OnHandler(object o, Timer.TickEventArgs args)
        {
            using (new CheckTime("OnHandler : " + Caller()))
            using (new CheckDeadlock("OnHandler : " + Caller()))
            {
                bool ret = false;
                if (timerListener != null)
                {
                    FSLogger.Info("Invoke Timer " + Caller());
                    ret = timerListener.OnTimer();
                }
                return ret;
            }
        }

        /// <summary>
        /// The timer is not stopped here; it may keep ticking, but the listener is no longer
        /// called.
        /// </summary>
        public override void Delete()
        {
            timer.Tick -= OnHandler;
            FSLogger.Info("Delete");
        }

        /// <summary>
        /// Replaces any earlier listener, since only one is kept; passing null silences ticks.
        /// </summary>
        public override void SetHandler(ITimer timer)
        {
            timerListener = timer;
        }

        /// <summary>
        /// Static, and it gets the timer only from userdata, so the queued event holds no reference
        /// to this wrapper.
        /// </summary>
        private static void CbStart(FSEventManager.Object o)
        {
            FSLogger.Info("CSTimer:CbStart");
            Timer timer = (Timer)o.userdata;
            timer.Start();
        }

        public override void Start([CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Info("CSTimer:Start");
            // The caller's member name is tagged with "/CSTimer.Start" so the queued event can be
            // traced to its origin.
            FSEventManager.Send<FSEventManager.Object>(CbStart, new FSEventManager.Object(timer), FSEventManager.Priority.Normal, memberName + "/CSTimer.Start", sourceFilePath, sourceLineNumber);
        }

        private static void CbStop(FSEventManager.Object o)
        {
            FSLogger.Info("CSTimer:CbStop");
            Timer timer = (Timer)o.userdata;
            timer.Stop();
        }

        public override void Stop(bool sync)
        {
            // Even when exist is false, the code only logs and still calls timer.Stop.
            if (sync)
            {
                if (!exist)
                {
                    Exception e = new Exception("Timer instance is invalid");
                    FSLogger.Exception(e);
                }
                timer.Stop();
            }
            else
            {
                FSLogger.Info("CSTimer:Stop");
                FSEventManager.Send<FSEventManager.Object>(CbStop, new FSEventManager.Object(timer), FSEventManager.Priority.Normal, "Stop");
            }
        }
    }

    public class LibraryImpl : LibraryBase
    {
        public LibraryImpl()
        {
        }

        /// <summary>
        /// Each call makes a new timer, and because this method is the constructor's direct caller,
        /// the recorded caller is whoever called GetTimer.
        /// </summary>
        public override CSTimer GetTimer(uint ms)
        {
            return new CSTimerImpl(ms);
        }
    }

}
