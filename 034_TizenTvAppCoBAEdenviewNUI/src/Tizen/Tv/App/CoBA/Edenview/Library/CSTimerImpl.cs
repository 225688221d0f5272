/*
 * Wraps a Tizen.NUI.Timer so that each tick is forwarded to an ITimer listener, whose OnTimer
 * result becomes the tick handler's return value. Start and Stop act on the NUI timer directly
 * when called on the main thread; from any other thread they post a high-priority FSEventManager
 * event whose static callback casts the timer back out of the event's userdata. The constructor
 * records a caller location that every log line reuses. Ticks reach nothing until SetHandler
 * supplies a listener.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;

namespace Tizen.Tv.App.CoBA.Edenview.Library
{
    public class CSTimerImpl : CSTimer
    {
        private Tizen.NUI.Timer timer;
        private uint ms;
        private string memberName;
        private string sourceFilePath;
        private int sourceLineNumber;

        ITimer timerListener = null;
        /// <summary>
        /// Builds the "member/file(line)" tag appended to the log and timing messages.
        /// </summary>
        private string Caller()
        {
            return String.Format(
                "{0}/{1}({2})",
                memberName, sourceFilePath, sourceLineNumber
                );
        }

        public CSTimerImpl(uint ms,
                [CallerMemberName] string memberName = "",
                [CallerFilePath] string sourceFilePath = "",
                [CallerLineNumber] int sourceLineNumber = 0
                )
        {
            this.ms = ms;
            try
            {
                // Frame 0 is this constructor and frame 1 its direct caller, so frame 2 names the
                // code one level further up.
                StackFrame[] frame = new StackTrace().GetFrames();
                this.sourceFilePath = frame[2].GetFileName();
                this.memberName = frame[2].GetMethod().ReflectedType.Name + "." + frame[2].GetMethod().Name;
                this.sourceLineNumber = frame[2].GetFileLineNumber();
            }
            catch (Exception e)
            {
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;
                FSLogger.Error(e);
            }
            timer = new Tizen.NUI.Timer(ms);
            FSLogger.DebugC("Constructor : %d1 %s1", ms, s1: Caller());
            // The NUI timer is created with the interval but not started; Start must be called
            // separately.
            timer.Tick += OnHandler;
        }

        ~CSTimerImpl()
        {
            FSLogger.DebugC("Destructor CSTimer%s1", s1: Caller());
        }

        protected bool OnHandler(object o, Tizen.NUI.Timer.TickEventArgs args)
        {

            // Both scopes wrap the listener call, so a slow or blocked OnTimer is tied to this
            // timer's caller tag.
            using (var checkTime = new Tizen.TV.Service.CoBA.Common.CheckTime("OnHandler : " + Caller()))
            using (var checkDeadlock = new Tizen.TV.Service.CoBA.Common.CheckDeadlock("OnHandler : " + Caller()))
            {
                // With no listener set, the tick returns false.
                bool return_value = false;
                if (timerListener != null)
                {
                    FSLogger.DebugC("Invoke Timer " + Caller());
                    return_value = timerListener.OnTimer();
                }
                return return_value;
            }
        }

        public override void Delete()
        {
            // Later ticks no longer reach the listener.
            timer.Tick -= OnHandler;
            FSLogger.DebugC("Delete");
        }
        public override void SetHandler(ITimer timer)
        {
            timerListener = timer;
        }
        private static void CbStart(FSEventManager.Object o)
        {
            FSLogger.DebugC("CSTimer:CbStart");

            // The event carries the NUI timer itself, so this static callback needs no CSTimerImpl
            // reference.
            Tizen.NUI.Timer timer = (Tizen.NUI.Timer)o.userdata;
            timer.Start();
        }
        public override void Start(
                    [CallerMemberName] string memberName = "",
                    [CallerFilePath] string sourceFilePath = "",
                    [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.DebugC("CSTimer:Start");

            // Only the main thread touches the timer directly; other threads hand the call to the
            // event queue.
            if (Thread.CurrentThread.ManagedThreadId == CurrentState.MainThreadId)
            {
                timer.Start();
            }
            else
            {
                FSEventManager.Send(CbStart, new FSEventManager.Object(timer), FSEventManager.Priority.HIGH, memberName + "/" + "CSTimer.Start", sourceFilePath, sourceLineNumber);
            }
        }
        private static void CbStop(FSEventManager.Object o)
        {
            FSLogger.DebugC("CSTimer:CbStop");

            Tizen.NUI.Timer timer = (Tizen.NUI.Timer)o.userdata;
            timer.Stop();
        }
        public override void Stop(bool sync)
        {
            FSLogger.DebugC("CSTimer:Stop");

            if (Thread.CurrentThread.ManagedThreadId == CurrentState.MainThreadId)
            {
                timer.Stop();
            }
            else
            {
                FSEventManager.Send(CbStop, new FSEventManager.Object(timer), FSEventManager.Priority.HIGH, "Stop");
            }
        }
    }
}
