/*
 * A disposable timer used in using blocks. It records DateTime.Now ticks when created and, on
 * Dispose, logs the elapsed seconds with its label. If Dispose is never called, the finalizer logs
 * a warning and then reports the time.
 */
using System;
using Tizen;
namespace Com.Quavilor.TV.CLServerConnection.Internal
{
    class PerformanceTimer : IDisposable
    {
        private string comment;
        private long start;
        private bool disposed = false;

        public PerformanceTimer(string comment)
        {
            this.comment = comment;
            start = this.GetTick();
        }

        ~PerformanceTimer()
        {
            if (!disposed)
            {
                Log.Error(Define.LOG_TAG, "WRONG USAGE! PLEASE DISPOSE THIS : " + this.comment);
                Dispose();
            }
        }

        public void Dispose()
        {
            long end = this.GetTick();
            long duration = end - start;
            // Ticks are 100 ns each, so dividing by 10^7 gives seconds. For example 25,000,000
            // ticks logs 2.5s.
            Log.Error(Define.LOG_TAG, "E " + (duration / 1000f / 1000f / 10f) + "s (" + comment + ")");
            disposed = true;
        }

        private long GetTick()
        {
            return DateTime.Now.Ticks;
        }
    }
}
