using Tizen.Network.WiFi;
using Tizen.Applications;

using CSAccount.Common_Util;



namespace CSAccount.CSApp_Control
{
    /// <summary>
    /// The account app's CPU boost: raised while a wizard step brings its window up, cleared once
    /// the page has shown.
    /// </summary>
    public class CsappControlManagerSub
    {
        private static readonly Tizen.System.ResourcePidInfo pidInfo = new Tizen.System.ResourcePidInfo { Pid = System.Environment.ProcessId };

        public CsappControlManagerSub()
        {
        }

        public static void UpdateCpuBoosting()
        {
            SSOLogger.Start();
            Tizen.System.Resource.ResourceSetCpuBoosting(pidInfo, Tizen.System.CpuBoostingLevel.Medium, Tizen.System.CpuBoostingFlag.None, -1);
        }

        public static void ClearCpuBoosting()
        {
            SSOLogger.Start();
            Tizen.System.Resource.ResourceClearCpuBoosting(pidInfo);
        }
    }

}
