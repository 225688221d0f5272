using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The timers the CoBA side asks of the presentation: NUI timers on the main loop.
    /// </summary>
    internal class LibraryImpl : LibraryBase
    {
        public override CSTimer GetTimer(uint ms)
        {
            return new CSTimerImpl(ms);
        }
    }

    /// <summary>
    /// A CoBA timer over a NUI timer: every interval it asks its handler, which keeps it running by
    /// returning true. Start and Stop are posted to the main loop.
    /// </summary>
    internal class CSTimerImpl : CSTimer
    {
        private readonly Timer timer;
        private ITimer listener = null;

        public CSTimerImpl(uint ms)
        {
            timer = new Timer(ms);
            timer.Tick += OnTick;
        }

        private bool OnTick(object source, Timer.TickEventArgs e)
        {
            return listener?.OnTimer() ?? false;
        }

        public override void Start(string memberName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            FSEventManager.Send(o => timer.Start(), null, FSEventManager.Priority.Normal, memberName + "/CSTimer.Start");
        }

        public override void Stop(bool sync = false)
        {
            FSEventManager.Send(o => timer.Stop(), null, FSEventManager.Priority.Normal, "CSTimer.Stop");
        }

        public override void Delete()
        {
            timer.Tick -= OnTick;
        }

        public override void SetHandler(ITimer timer)
        {
            listener = timer;
        }
    }
}
