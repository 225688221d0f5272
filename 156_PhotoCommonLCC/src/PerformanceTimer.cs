/*
 * Measures wall-clock time from construction to Dispose and logs it with the given label, for use
 * in a using block.
 */
using System;

namespace PhotoCommonLCC
{
    class PerformanceTimer : IDisposable
    {
        private string comment;
        private long start;
        private bool disposed = false;

        public PerformanceTimer(string comment)
        {
            this.comment = comment;
            start = GetTick();
        }
        ~PerformanceTimer()
        {
            if (!disposed)
            {
                LOG.E("WRONG USAGE! PLEASE DISPOSE THIS : " + comment);
                Dispose();
            }
        }

        public void Dispose()
        {
            long elapsedTime = GetTick() - start;
            // Ticks are 100 ns, so dividing by 1000, 1000 and 10 gives seconds: 25,000,000 ticks
            // logs 2.5s.
            LOG.E("E " + (elapsedTime / 1000f / 1000f / 10f) + "s (" + comment + ")");
            disposed = true;
        }
        private long GetTick()
        {
            return DateTime.Now.Ticks;
        }
    }
}
