/*
 * Gives access to source items and scanning for the Source service: GetSources reads the shared
 * Fsm store, and scan calls are forwarded to Requester tagged with ServiceNames.Source.
 */
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    internal class SourceService : ISourceService, IService
    {
        public string ServiceName
        {
            get { return ServiceNames.Source; }
        }

        public SourceService()
        {
            Logger.Info("SourceService()");
        }

        public List<ISource> GetSources()
        {
            Logger.Info("GetSources()");
            // Passes empty strings for both the location and room ids.
            return Fsm.Instance.GetItems<ISource>("", "");
        }

        public void StartScan(uint timeoutSec)
        {
            Logger.Info($"timeoutSec: { timeoutSec }");
            Requester.RequestStartScan(ServiceName, timeoutSec);
        }

        public void StopScan()
        {
            Logger.Info("StopScan");
            Requester.RequestStopScan(ServiceName);
        }
    }
}
