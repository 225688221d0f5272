using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// SourceService class for ISourceService interface
    /// </summary>
    internal class SourceService : ISourceService
    {
        /// <summary>
        /// ServiceName
        /// </summary>
        public string ServiceName { get => ServiceNames.Source; }

        /// <summary>
        /// ctor
        /// </summary>
        public SourceService() { Logger.Info("SourceService()"); }

        /// <summary>
        /// GetSources
        /// </summary>
        /// <returns>ISource list</returns>
        public List<ISource> GetSources()
        {
            Logger.Info("GetSources()");
            // Empty location and room ids are passed, so the source list is not tied to any
            // location or room.
            return Fsm.Instance.GetItems<ISource>("","");
        }

        /// <summary>
        /// StartScan
        /// </summary>
        /// <param name="timeoutSec"></param>
        public void StartScan(uint timeoutSec)
        {
            Logger.Info($"timeoutSec: {timeoutSec}");
            // The scan runs for the service named by ServiceNames.Source, so only source discovery
            // is started.
            Requester.RequestStartScan(ServiceName, timeoutSec);
        }

        /// <summary>
        /// StopScan
        /// </summary>
        public void StopScan()
        {
            Logger.Info("StopScan");
            Requester.RequestStopScan(ServiceName);
        }
    }
}
