/*
 * Decides whether HDMI and picture-by-picture source entries are offered in the contextual menu
 * for a given screen. UpdateCurrentPBPStatus caches the manager's PBP status and rebuilds the list
 * of top-app sources that count as multi-HDMI sources. IsPBPShouldShow reads both cached values,
 * so it reflects the state at the last update. The other checks ask the multi-HDMI manager, layout
 * data, rotation state and device config directly each time they are called.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVMultiHDMI;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Common;
using MSView.Models.CoBAComponent;
using MSView.Models.MVLayout;
using MSView.Controls.MVLayout;
using MSView.Common;
using MSView.Controls.System;
using MSView.Models.Multiview;

namespace MSView.Controls.ContextualMenu
{
    class ContentMultiHDMIListControl : Singleton<ContentMultiHDMIListControl>
    {
        /// <summary>
        /// Holds the source types of the current top apps that the manager accepts as multi-HDMI
        /// sources.
        /// </summary>
        private List<string> currentHdmiSourceList = new List<string>();
        /// <summary>
        /// Stays None until UpdateCurrentPBPStatus runs; while it is None, IsPBPShouldShow offers
        /// every entry that does not match the checked screen's source.
        /// </summary>
        private MVMultiHDMIConstants.PBPStatus currentPBPStatus = MVMultiHDMIConstants.PBPStatus.None;

        public void UpdateCurrentPBPStatus()
        {
            this.currentPBPStatus = Singleton<MVMultiHDMIManager>.GetInstance().GetPBPStatus();
            UpdateCurrentHDMISourceList();
        }

        private void UpdateCurrentHDMISourceList()
        {
            // The list is cleared first so that sources from an earlier update do not remain.
            currentHdmiSourceList.Clear();
            List<TopAppInfo> list = Singleton<MVMultiHDMIManager>.GetInstance().GetTopAppInfoList();
            foreach (TopAppInfo info in list)
            {
                string sourceType = info.SourceType;
                FSLogger.Info("sourceType:[" + sourceType + "]");
                if (Singleton<MVMultiHDMIManager>.GetInstance().IsMultiHDMISupportSource(sourceType))
                {
                    currentHdmiSourceList.Add(sourceType);
                }
            }
        }

        private bool IsCurrentScreenHDMI(string currentScreenSourceType)
        {
            // List.Contains uses exact, case-sensitive string equality against the stored types.
            return currentHdmiSourceList.Contains(currentScreenSourceType);
        }

        public bool IsDevicePBPSupport()
        {
            return MVMultiHDMIManager.IsDevicePBPSupport() && IsNotUltraWideMode();
        }

        private bool IsNotUltraWideMode()
        {
            return MVLayoutFactory.LayoutDataManager.CurrentLayout.LayoutMode != LayoutMode.UltraWide;
        }

        public bool IsPBPShouldShow(EntityData entityData, MVScreenPosition checkScreen, MVScreenPosition currentScreen)
        {
            // The entry's source type is the text before the first '/' of its instance ID; for
            // example, "hdmi1/abc" gives "hdmi1", which is compared below as "HDMI1".
            var data = entityData.Entity.InstanceID.Split('/');
            string sourceType = data?[0];
            // Screen source types are upper-cased with the invariant culture, and the entry's
            // source type is upper-cased the same way for the equality test below.
            string checkScreenSourceType = Singleton<MSView.Controls.Screen.ScreenListManager>.GetInstance().GetTopAppInfo(checkScreen)?.CurTopApp.SourceType.ToUpper(global::System.Globalization.CultureInfo.InvariantCulture);
            string currentScreenSourceType = Singleton<MSView.Controls.Screen.ScreenListManager>.GetInstance().GetTopAppInfo(currentScreen)?.CurTopApp.SourceType.ToUpper(global::System.Globalization.CultureInfo.InvariantCulture);
            FSLogger.Error($"IsPBPShouldShow sourceType : {sourceType}, PBPStatus : {currentPBPStatus}");
            FSLogger.Error("IsPBPShouldShow checkScreenSourceType : " + checkScreenSourceType + ", currentScreenSourceType : " + currentScreenSourceType);

            // An entry for the source already shown on the checked screen is never offered,
            // whatever the PBP status.
            if (sourceType?.ToUpperInvariant() == checkScreenSourceType)
            {
                return false;
            }
            else if (this.currentPBPStatus == MVMultiHDMIConstants.PBPStatus.None)
            {
                return true;
            }
            else if (this.currentPBPStatus == MVMultiHDMIConstants.PBPStatus.DualMultiHDMI)
            {
                // With two multi-HDMI screens, the entry is shown only if the current screen's own
                // source is in the cached HDMI list.
                if (!IsCurrentScreenHDMI(currentScreenSourceType))
                {
                    return false;
                }
            }
            else if (this.currentPBPStatus == MVMultiHDMIConstants.PBPStatus.TriMultiHDMI)
            {
                // With three, a current screen that is not an HDMI source can still show the
                // entry, but only when game mode is off and the entry's source is a PBP source.
                if (!IsCurrentScreenHDMI(currentScreenSourceType))
                {
                    if (Singleton<MVGameModeControl>.GetInstance().IsGameModeOn() || !Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType))
                    {
                        return false;
                    }
                }
            }
            else if (this.currentPBPStatus == MVMultiHDMIConstants.PBPStatus.NotSupported)
            {
                // When the status reports PBP as not supported, only PBP sources are offered.
                if (!Singleton<MVMultiHDMIManager>.GetInstance().IsPBPSource(sourceType))
                {
                    return false;
                }
            }

            // This is reached by any status value not handled above, and by each branch whose
            // checks passed.
            return true;
        }

        public bool IsMultiHDMISupport()
        {
            // On a smart monitor that is not a game-screen model, portrait rotation turns
            // multi-HDMI off whatever the device supports.
            if (CommonConfig.IsSmartMonitorSupport && !CommonConfig.IsGameScreenMonitor &&
                Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                FSLogger.Error("IsMultiHDMISupport false because portrait mode.");
                return false;
            }

            return MVMultiHDMIManager.IsDeviceMultiHDMISupport();
        }

        public bool IsHDMISourceCanBeAdded(EntityData entityData, MVScreenPosition currentScreen)
        {
            // The manager first decides for this screen whether any HDMI source can be added; only
            // then is the entry's own source checked.
            if (!Singleton<MVMultiHDMIManager>.GetInstance().IsHDMISourceCanBeAdded(currentScreen))
            {
                return false;
            }

            var data = entityData.Entity.InstanceID.Split('/');
            string sourceType = data?[0];
            List<Source> sourceList = Singleton<MVMultiHDMIManager>.GetInstance().GetHDMISourceListCanBeAdded();
            foreach (Source source in sourceList)
            {
                FSLogger.Error($"source : {source}, sourceType : {sourceType}");
                // Both sides are upper-cased, so "HDMI2" matches an instance ID beginning
                // "hdmi2/".
                if (source.ToString().ToUpperInvariant() == sourceType.ToUpperInvariant())
                {
                    return true;
                }
            }
            // An empty list of addable sources, or no match in it, gives false.
            return false;
        }
    }
}
