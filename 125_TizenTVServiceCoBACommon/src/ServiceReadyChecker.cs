using System.IO;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// A TV service marks that it is ready by creating its marker file (for example
    /// /run/user/5001/source_service_ready); this waits for that file.
    /// </summary>
    public static class ServiceReadyChecker
    {
        private const int POLL_MSEC = 100;

        /// <summary>
        /// True once the marker file exists; false when it does not appear within the timeout
        /// (milliseconds).
        /// </summary>
        public static bool WaitServiceReady(string markerFile, int timeout = 5000)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            int waited = 0;
            while (!File.Exists(markerFile))
            {
                if (waited >= timeout)
                {
                    FSLogger.ErrorC("Service is not ready: %s1 (%d1 ms)", waited, s1: markerFile);
                    return false;
                }
                Thread.Sleep(POLL_MSEC);
                waited += POLL_MSEC;
            }
            return true;
        }
    }
}
