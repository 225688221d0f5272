/*
 * Requests and clears CPU boosting from the Tizen resource service for the current process. The
 * process id is read once at construction, so each object always targets that one id.
 */
using System.Diagnostics;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.System
{
    class BoosterST
    {
        ResourcePidInfo pidInfo;

        public BoosterST()
        {
            using (var proc = Process.GetCurrentProcess())
            {
                pidInfo = new ResourcePidInfo();
                pidInfo.Pid = proc.Id;
            }
        }

        public void Start()
        {
            FSLogger.ErrorC("Start");
            Resource.ResourceSetCpuBoosting(pidInfo, CpuBoostingLevel.Enlonged, CpuBoostingFlag.None, -1);
        }

        public void Stop()
        {
            FSLogger.ErrorC("Stop");
            Resource.ResourceClearCpuBoosting(pidInfo);
        }
    }
}
