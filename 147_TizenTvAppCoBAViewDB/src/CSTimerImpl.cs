using System.Runtime.CompilerServices;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// The view DB's timer (the plug-in has no UI main loop): each expiry hands the handler's
    /// OnTimer to the CoBA event manager, so it runs among the other CoBA events; the timer goes
    /// on while OnTimer returns true.
    /// </summary>
    internal class CSTimerImpl : CSTimer
    {
        private readonly uint ms;
        private readonly object timerLock = new object();
        private Timer timer = null;
        private ITimer handler = null;

        internal CSTimerImpl(uint ms)
        {
            this.ms = ms;
        }

        public override void SetHandler(ITimer timer)
        {
            handler = timer;
        }

        public override void Start([CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            lock (timerLock)
            {
                timer?.Dispose();
                timer = new Timer(o => FSEventManager.Send(OnExpired, null, FSEventManager.Priority.High), null, ms, Timeout.Infinite);
            }
        }

        public override void Stop(bool sync = false)
        {
            lock (timerLock)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        public override void Delete()
        {
            Stop();
            handler = null;
        }

        private void OnExpired(FSEventManager.Object o)
        {
            bool again = handler?.OnTimer() ?? false;
            lock (timerLock)
            {
                if (timer == null)
                {
                    return;
                }
                if (again)
                {
                    timer.Change(ms, Timeout.Infinite);
                }
                else
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }
    }
}
