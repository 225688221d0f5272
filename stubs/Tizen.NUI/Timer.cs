// Stand-in for the UI toolkit's timer: ticks on the main loop every Interval ms while running; a
// Tick handler that returns false stops it.
using System;
using StubHost;

namespace Tizen.NUI
{
    public class Timer : BaseHandle
    {
        public class TickEventArgs : EventArgs
        {
        }

        uint interval;
        long pending = -1;
        bool running;

        public Timer(uint milliSec)
        {
            interval = milliSec;
        }

        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public uint Interval
        {
            get => interval;
            set
            {
                interval = value;
                if (running)
                {
                    Start();
                }
            }
        }

        public void SetInterval(uint milliSec) => Interval = milliSec;

        public uint GetInterval() => interval;

        public bool IsRunning() => running;

        /// <summary>Starts, or restarts from a full interval when running.</summary>
        public void Start()
        {
            Cancel();
            running = true;
            Schedule();
        }

        public void Stop()
        {
            Cancel();
            running = false;
        }

        /// <summary>Stops; the next Start counts a full interval.</summary>
        public void Reset() => Stop();

        void Schedule()
        {
            pending = Host.Loop.PostDelayed(interval, Fire);
        }

        void Cancel()
        {
            if (pending >= 0)
            {
                Host.Loop.Cancel(pending);
                pending = -1;
            }
        }

        void Fire()
        {
            pending = -1;
            if (!running || disposed)
            {
                return;
            }
            var handler = Tick;
            bool keep = handler == null || handler(this, new TickEventArgs());
            if (!running || pending >= 0)
            {
                // Stopped, or started again, by the handler.
                return;
            }
            if (keep)
            {
                Schedule();
            }
            else
            {
                running = false;
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            Stop();
            base.Dispose(type);
        }
    }
}
