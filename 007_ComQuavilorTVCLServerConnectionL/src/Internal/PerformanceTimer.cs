/*
 * Times a using block by recording the tick count at construction and logging the elapsed seconds
 * with its label on Dispose; the finalizer logs a misuse error if Dispose never ran.
 */
using System;
using Tizen;
namespace Com.Quavilor.TV.CLServerConnectionLCC.Internal
{
    class PerformanceTimer : IDisposable
    {
        string comment;
        long start;

        public PerformanceTimer(string comment) {
            this.comment = comment;
            start = GetTick();
        }

        private bool disposed = false;

        ~PerformanceTimer()
        {
            if (!disposed)
            {
                Log.Error("CLServerConnection", "WRONG USAGE! PLEASE DISPOSE THIS : " + comment);
                this.Dispose();
            }
        }

        public void Dispose() {
            var end = GetTick();
            // A tick is 100 ns, so dividing by 1000, 1000 and 10 gives seconds; for example,
            // 25,000,000 ticks logs 2.5s.
            Log.Error("CLServerConnection", "E " + (end - start) / 1000f / 1000f / 10f + "s (" + comment + ")");
            this.disposed = true;
        }

        long GetTick()
        {
            return System.DateTime.Now.Ticks;
        }
    }
}
