using System;
using SPDeviceManager.Controls;
using SPDeviceManager.Configs;
using SPDeviceManager.ExternalLib.DisplayPanel;
using SPDeviceManager.Helpers;
using SPDeviceManager.Models;
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Service.MSF
{
    /// <summary>
    /// The commands the phone (and the debug app control) sends: the set's basic information, the
    /// guide view, the panel's timing-controller test patterns and its demura (panel uniformity)
    /// data. Each answers the phone with the command's name and the call's result (0 is success).
    /// </summary>
    class MSFCmdControl
    {
        /// <summary>Where the demura data the phone sends in parts (*22DEMURA) is put together.</summary>
        const string DemuraDataPath = Constants.SDM_RW_PATH + "/Data.bin";

        public MSFCmdControl()
        {
            FSLogger.Error("MSFCmdControl created");
        }

        public void GetBasicInfo()
        {
            var basicInfo = new BasicInfo();
            basicInfo.Dump();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getBasicInfo", basicInfo.Serialize()));
        }

        public void ShowGuideView()
        {
            Singleton<ViewControl>.GetInstance().ShowGuideView();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showGuideView", "on"));
        }

        /// <summary>The guide goes and the window with it (nothing else is shown).</summary>
        public void HideGuideView()
        {
            Singleton<ViewControl>.GetInstance().HideAll();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showGuideView", "off"));
        }

        /// <summary>
        /// A full-screen colour of the panel's timing controller: color is RED, GREEN, BLUE or
        /// WHITE (any case), level the pattern's level. An unknown colour or level is answered
        /// with "error" and nothing is shown.
        /// </summary>
        public void ShowTconPattern(string color, string level)
        {
            DispPanelTconColorPattern_k pattern;
            switch (color?.ToUpperInvariant())
            {
                case "RED": pattern = DispPanelTconColorPattern_k.DISPPANEL_TCON_RED_PATTERN; break;
                case "GREEN": pattern = DispPanelTconColorPattern_k.DISPPANEL_TCON_GREEN_PATTERN; break;
                case "BLUE": pattern = DispPanelTconColorPattern_k.DISPPANEL_TCON_BLUE_PATTERN; break;
                case "WHITE": pattern = DispPanelTconColorPattern_k.DISPPANEL_TCON_WHITE_PATTERN; break;
                default:
                    FSLogger.Error("ShowTconPattern: unknown color " + color);
                    Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showTconPattern", "error"));
                    return;
            }
            if (!uint.TryParse(level, out uint patternLevel))
            {
                FSLogger.Error("ShowTconPattern: bad level " + level);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showTconPattern", "error"));
                return;
            }
            int result = DisplayPanelControl.showTconColorPattern(pattern, patternLevel);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showTconPattern", result.ToString(), color, level));
        }

        /// <summary>The dot pattern on ("on") or off (anything else).</summary>
        public void ShowDotPattern(string onOff)
        {
            int result = DisplayPanelControl.showTconDotPattern(IsOn(onOff));
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showDotPattern", result.ToString(), onOff));
        }

        /// <summary>The second dot pattern on ("on") or off (anything else).</summary>
        public void ShowDotPattern2(string onOff)
        {
            int result = DisplayPanelControl.showTconDotPattern2(IsOn(onOff));
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showDotPattern2", result.ToString(), onOff));
        }

        /// <summary>The demura correction bypassed ("on") or applied (anything else).</summary>
        public void SetDemuraBypass(string onOff)
        {
            int result = DisplayPanelControl.setTconDemuraBypass(IsOn(onOff));
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setDemuraBypass", result.ToString(), onOff));
        }

        public void ReloadDemuraData()
        {
            int result = DisplayPanelControl.reloadTconDemuraData();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reloadDemuraData", result.ToString()));
        }

        /// <summary>Writes the demura data file to the panel: the file named, else the one the phone's parts were put together in.</summary>
        public void WriteDemuraLUT(string fileName)
        {
            string path = string.IsNullOrEmpty(fileName) ? DemuraDataPath : fileName;
            int result = DisplayPanelControl.writeTconDemuraData(path);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("writeDemuraLUT", result.ToString(), path));
        }

        /// <summary>Erases that many bytes of the panel's demura data; a size that is not a number is answered with "error".</summary>
        public void EraseDemuraLUT(string size)
        {
            int bytes;
            try
            {
                bytes = CommonHelper.ToInt32(size);
            }
            catch (Exception e)
            {
                FSLogger.Error("EraseDemuraLUT: bad size " + size + ". " + e.Message);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("eraseDemuraLUT", "error"));
                return;
            }
            int result = DisplayPanelControl.eraseTconDemuraData(bytes);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("eraseDemuraLUT", result.ToString(), size));
        }

        static bool IsOn(string value)
        {
            return string.Equals(value, "on", StringComparison.OrdinalIgnoreCase);
        }
    }
}
