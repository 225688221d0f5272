/*
 * Asks the native library, through a lazily created singleton, whether the service has terminated;
 * any failure is reported as not terminated.
 */
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceUtility : IServiceUtility
    {
        internal ServiceUtility() { }

        private class Nested
        {
            internal static readonly ServiceUtility instance = new ServiceUtility();
        }
        public static ServiceUtility Instance()
        {
            return Nested.instance;
        }

        [DllImport("libtvs-api.so", EntryPoint = "TCServiceUtility_IsTvsTerminated")]
        unsafe public static extern void TCServiceUtility_IsTvsTerminated(ref bool isTerminated);

        public void IsTvsTerminated(ref bool isTerminated)
        {
            try
            {
                // PrelinkAll resolves every import of the class here, so a missing library or
                // entry point throws into the catch below.
                Marshal.PrelinkAll(typeof(ServiceUtility));
                TCServiceUtility_IsTvsTerminated(ref isTerminated);
            }
            catch
            {
                isTerminated = false;
            }
            Logger.Debug("isTerminated=" + isTerminated);
        }
    }
}
