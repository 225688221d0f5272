/*
 * Implements IService with both scan calls only logging a Not Supported error; no scan is started.
 */
namespace Tizen.TV.GarvaVel
{
    internal class Service : IService
    {
        public string ServiceName { get; }

        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
        }

        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
        }
    }
}
