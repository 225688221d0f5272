/*
 * Dispatches a debug command name to the matching call on the one MSFCmdControl instance this
 * singleton creates and keeps. Only setDemuraBypass receives the value string, and every command
 * is logged at error level before dispatch.
 */
using SPDeviceManager.Service.MSF;
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Controls
{
    internal class DebugCmdControl : Singleton<DebugCmdControl>
    {
        readonly MSFCmdControl  msfCtrl;

        public DebugCmdControl()
        {
            msfCtrl = new MSFCmdControl();
        }

        public void ParseDebugCmd(string cmd, string value)
        {
            FSLogger.Error("cmd: " + cmd + ", value: " + value);

            // Names are matched case-sensitively, and a name that matches no case makes no call.
            switch (cmd)
            {
                case ("getBasicInfo"):
                    msfCtrl.GetBasicInfo();
                    break;
                case ("showGuideView"):
                    msfCtrl.ShowGuideView();
                    break;
                case ("setDemuraBypass"):
                    msfCtrl.SetDemuraBypass(value);
                    break;
                case ("showTconPattern"):
                case ("showDotPattern"):
                    break;
                case ("reloadDemuraData"):
                    msfCtrl.ReloadDemuraData();
                    break;
            }
        }
    }
}
