using Tizen;
using Tizen.System;

namespace VoiceMusic
{
    public partial class PerformanceApi
    {
        /// <summary>Logs which process the boost requests go for and whether boosting is switched off.</summary>
        static void ShowCurrentBoostLevel(ResourcePidInfo pidInfo)
        {
            Tizen.Log.Info("VOICEMUSIC", "pid:" + pidInfo.Pid + "  tidCount:" + pidInfo.TidCount + "  PerformanceBoostDisable:" + Dbg.PerformanceBoostDisable);
        }
    }
}
