/*
 * Offers a service whose scan start and stop calls only log a "Not Supported" error and do nothing
 * else.
 */
namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Service class for IService interface
    /// </summary>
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
