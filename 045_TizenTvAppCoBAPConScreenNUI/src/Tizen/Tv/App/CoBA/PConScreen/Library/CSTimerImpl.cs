/*
 * Wraps a NUI timer behind CSTimer and passes each tick to a registered ITimer listener. The
 * listener's OnTimer result is returned from the NUI tick handler, which decides whether the timer
 * keeps running. Start and Stop do not act on the timer directly. They post static callbacks
 * through FSEventManager carrying the NUI timer as userdata, and the timer starts or stops when
 * that event is handled. The creation site is recorded for log messages.
 */
using System;
using System.Runtime.CompilerServices;

using Tizen.NUI;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.PConScreen.Library
{
    public class CSTimerImpl : CSTimer
    {
        private Tizen.NUI.Timer timer;
        private ITimer timerListener = null;
        private uint ms;
        /// <summary>
        /// Formats the recorded creation site as member/file(line) for logging.
        /// </summary>
        private string Caller() { return $"{memberName}/{sourceFilePath}({sourceLineNumber})"; }
        String memberName;
        String sourceFilePath;
        int sourceLineNumber;
        public CSTimerImpl(uint ms,
                [CallerMemberName] string memberName = "",
                [CallerFilePath] string sourceFilePath = "",
                [CallerLineNumber] int sourceLineNumber = 0
            )
        {
            this.ms = ms;

            try
            {
                // Frame 0 is this constructor, so frame 2 is two calls above it. If the frames are
                // too few or their method lookup fails, the catch falls back to the
                // compiler-supplied caller values.
                var st = new global::System.Diagnostics.StackTrace();
                var sf = st.GetFrames();
                this.sourceFilePath = sf[2].GetFileName();
                this.memberName = sf[2].GetMethod().ReflectedType.Name + "." + sf[2].GetMethod().Name;
                this.sourceLineNumber = sf[2].GetFileLineNumber();
            }
            catch (Exception e)
            {
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;
                FSLogger.Error(e);
            }

            timer = new Tizen.NUI.Timer(ms);
            FSLogger.Debug("Constructor : " + ms + " " + Caller());
            timer.Tick += OnHandler;
        }

        ~CSTimerImpl()
        {
            FSLogger.Debug("Destructor CSTimer" + Caller());
        }

        /// <summary>
        /// With no listener the handler returns false, which stops a NUI timer after this tick.
        /// Otherwise the listener's return value decides whether it continues.
        /// </summary>
        protected bool OnHandler(object o, Timer.TickEventArgs args)
        {
            using (new CheckTime("OnHandler : " + Caller()))
            using (new CheckDeadlock("OnHandler : " + Caller()))
            {
                bool ret = false;
                if (timerListener != null)
                {
                    FSLogger.Debug("Invoke Timer " + Caller());

                    ret = timerListener.OnTimer();
                }
                return ret;
            }
        }

        /// <summary>
        /// Only detaches the tick handler, so later ticks no longer reach the listener.
        /// </summary>
        public override void Delete()
        {
            timer.Tick -= OnHandler;
            FSLogger.Debug("Delete");
        }


        public override void SetHandler(ITimer timer)
        {
            this.timerListener = timer;
        }

        /// <summary>
        /// Static so it can be posted as an event. The timer travels in userdata and is cast back
        /// here.
        /// </summary>
        static void CbStart(FSEventManager.Object o)
        {
            FSLogger.Debug("CSTimer:CbStart");
            Tizen.NUI.Timer nuitimer = (Tizen.NUI.Timer)o.userdata;
            nuitimer.Start();
        }

        /// <summary>
        /// The caller details are passed to FSEventManager along with the event, so the posted
        /// start is labelled with the site that requested it.
        /// </summary>
        public override void Start([CallerMemberName] string memberName = "",
                [CallerFilePath] string sourceFilePath = "",
                [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSLogger.Debug("CSTimer:Start");
            FSEventManager.Send(CbStart, new FSEventManager.Object(timer),
                FSEventManager.Priority.Normal,
                memberName + "/CSTimer.Start",
                sourceFilePath, sourceLineNumber);
        }


        static void CbStop(FSEventManager.Object o)
        {
            FSLogger.Debug("CSTimer:CbStop");
            Tizen.NUI.Timer nuitimer = (Tizen.NUI.Timer)o.userdata;
            nuitimer.Stop();
        }

        /// <summary>
        /// Posted like Start, so the timer stops when the event is processed, not when this call
        /// returns.
        /// </summary>
        public override void Stop(bool sync)
        {
            FSLogger.Debug("CSTimer:Stop");
            FSEventManager.Send(CbStop, new FSEventManager.Object(timer),
                FSEventManager.Priority.Normal,
                "Stop");
        }


    }
}
