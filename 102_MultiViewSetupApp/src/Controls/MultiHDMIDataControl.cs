/*
 * Wraps MVMultiHDMIManager queries about picture-by-picture and multi-HDMI support, logging each
 * answer before returning it. Device-wide capabilities come from static calls. Per-source checks
 * go through the manager's singleton, with the source enum passed by its name.
 * IsDeviceMultiHDMISupport alone changes the manager's answer: it forces false on a smart monitor
 * that is not a game screen monitor while the selected layout is portrait.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.MVMultiHDMI;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MultiViewSetupApp.Controls
{
    class MultiHDMIDataControl : Singleton<MultiHDMIDataControl>
    {
        public bool IsDevicePBPSupport()
        {
            bool isDevicePBPSupport = MVMultiHDMIManager.IsDevicePBPSupport();
            FSLogger.Error(string.Format("IsDevicePBPSupport : {0}", isDevicePBPSupport));
            return isDevicePBPSupport;
        }

        public bool IsPBPSource(MVSourceType sourceType)
        {
            // The manager takes the source as text, so the enum's name from ToString is passed,
            // not its numeric value.
            bool isPBPSource = Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType.ToString());
            FSLogger.Error(string.Format("IsPBPSource source type : {0}, is PBP source : {1}", sourceType, isPBPSource));
            return isPBPSource;
        }

        public bool IsMultiHDMISupportSource(MVSourceType sourceType)
        {
            bool IsHDMISource = Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(sourceType.ToString());
            FSLogger.Error(string.Format("IsHDMISource source type : {0}, is hdmi source : {1}", sourceType, IsHDMISource));
            return IsHDMISource;
        }

        /// <summary>
        /// Takes the source as a plain int and asks for the viewer app with no particular screen
        /// position (MVScreenNone).
        /// </summary>
        public string GetTVViewerAppId(int sourceType)
        {
            string appId = Singleton<MVMultiHDMIManager>.GetInstance().GetTVViewerAppID(sourceType, MVScreenPosition.MVScreenNone);
            FSLogger.Error(string.Format("GetTVViewerAppId source type : {0}, appId : {1}", sourceType, appId));
            return appId;
        }

        public bool IsDeviceMultiHDMISupport()
        {
            bool isDeviceMultiHDMI = MVMultiHDMIManager.IsDeviceMultiHDMISupport();
            FSLogger.Error(string.Format("IsDeviceMultiHDMISupport : {0}", isDeviceMultiHDMI));

            // Example: a smart monitor that is not a game screen monitor, in a portrait layout,
            // reports false even when the device answered true. Every other combination keeps the
            // device answer.
            if (SupportConfig.IsSmartMonitorSupport && !SupportConfig.IsGameScreenMonitor && Singleton<MMOContext>.GetInstance().SelectedMMOLayout.IsPortraitLayout())
            {
                isDeviceMultiHDMI = false;
                FSLogger.Error(string.Format("It's not support MultiHDMI case because portrait mode. {0}", isDeviceMultiHDMI));
            }
            return isDeviceMultiHDMI;
        }

        public int GetNumOfSimultaneousSupportedHDMI()
        {
            // The count is passed through unchanged, with no bounds applied.
            int hdmiCount = MVMultiHDMIManager.GetNumOfSimultaneousSupportedHDMI();
            FSLogger.Error(string.Format("GetNumOfSimultaneousSupportedHDMI : {0}", hdmiCount));
            return hdmiCount;
        }
    }
}
