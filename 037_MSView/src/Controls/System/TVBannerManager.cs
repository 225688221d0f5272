/*
 * Tracks which on-screen banners (channel, mute, source, volume) each banner app may show. Each
 * change is pushed by launching that app with an "enable" or "disable" extra that lists lowercase
 * banner names joined by "|". The constructor fixes the set of target apps once. Preinitialize
 * enables every banner, Initialize subscribes to state-machine changes, and Terminate restores
 * defaults and unsubscribes. SetBannerFlag replaces an app's whole flag set, while
 * ToggleBannerFlag adds or clears some bits and sends only their names; OnChangeStatus drives
 * these toggles on PreCondition state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.ScreenOnScreen.MVMultiHDMI;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Common;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using StateMachine = MSView.Controls.StateChange.StateMachineControl;
using MVState = MSView.Models.Layout.MVState;
using StateMachineInfo = Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo;
using StateMachineReason = Tizen.TV.ScreenOnScreen.StateMachine.RequestReason;
using StateMachineStatus = Tizen.TV.ScreenOnScreen.StateMachine.Status;

namespace MSView.Controls.System
{
    public class TVBannerManager : Singleton<TVBannerManager>
    {
        private const string RATIO_32_9 = "32_9";

        /// <summary>
        /// Banner Flags
        /// </summary>
        [Flags]
        public enum BannerType
        {
            None = 0,
            Channel = 1,
            Mute = 1 << 1,
            Source = 1 << 2,
            Volume = 1 << 3,
            All = Channel | Mute | Source | Volume,      // visualization
            /// <summary>
            /// Equals 2|8 = 10. A separated volume app is only ever sent mute and volume names, and
            /// Terminate restores it to this value.
            /// </summary>
            VolumeMaksing = Mute | Volume,      // only visualization in volume-separated-mode
        }

        /// <summary>
        /// Supported flags in BannerType
        /// </summary>
        private static readonly List<BannerType> BannerTypeList = new List<BannerType>()
        {
            BannerType.Channel,
            BannerType.Mute,
            BannerType.Source,
            BannerType.Volume,
        };
        
        /// <summary>
        /// Set once in the constructor. It is true when the configured volume app is not
        /// org.tizen.tv-viewer, and in that case that app is the only entry in bannerInfoList.
        /// </summary>
        private bool IsVolumeSeparation { get; set; } = false; 

        /// <summary>
        /// The key set is fixed in the constructor. SetBannerFlag and ToggleBannerFlag only look up
        /// keys taken from this set, so the indexer in UpdateBannerFlag is never given an unknown
        /// ID.
        /// </summary>
        private Dictionary<string, BannerType> bannerInfoList = null;   // Key: Banner App ID, Value: Current BannerType
                
        /// <summary>
        /// Every entry starts at None, so the first SetBannerFlag with any non-None value is not
        /// skipped as unchanged. In the combined case the sub viewers are added only when HDMI
        /// separation is supported, and sub2 to sub4 only when PBP is supported as well.
        /// </summary>
        private TVBannerManager()
        {
            bannerInfoList = new Dictionary<string, BannerType>();

            IsVolumeSeparation = (CommonConfig.VolumeAppID != "org.tizen.tv-viewer");
            if (IsVolumeSeparation)
            {
                // If volume banner is separated from TVViewerApp
                FSLogger.Error("USE Separated VOLUME APP:[" + CommonConfig.VolumeAppID + "]");
                bannerInfoList.Add(CommonConfig.VolumeAppID, BannerType.None);
            }
            else
            {
                // TVViewerApp handles all banners
                bannerInfoList.Add("org.tizen.tv-viewer", BannerType.None);
                if (CommonConfig.IsTvHdmiSeparationSupport)
                {
                    bannerInfoList.Add("org.tizen.tv-viewer-sub1", BannerType.None);
                    if (MVMultiHDMIManager.IsDevicePBPSupport())
                    {
                        bannerInfoList.Add("org.tizen.tv-viewer-sub2", BannerType.None);
                        bannerInfoList.Add("org.tizen.tv-viewer-sub3", BannerType.None);
                        bannerInfoList.Add("org.tizen.tv-viewer-sub4", BannerType.None);
                    }
                }
            }
        }

        public void Preinitialize()
        {
            FSLogger.Info("Preinitialize TVBannerManager");
            // No app ID is given, so each running entry gets enable "channel|mute|source|volume"
            // with an empty disable. A separated volume app gets "mute|volume" instead.
            SetBannerFlag(BannerType.All, sync: false);
        }

        public void Initialize()
        {
            FSLogger.Info("Initialize TVBannerManager");
            RegisterCallback();
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate TVBannerManager");

            // Stored flags are reset to None first so the SetBannerFlag calls below cannot be
            // skipped by their no-change check, even if the app already holds that value.
            var keys = bannerInfoList.Keys.ToList();
            foreach (var key in keys)
            {
                bannerInfoList[key] = BannerType.None;
            }

            if (IsVolumeSeparation)
            {
                SetBannerFlag(BannerType.VolumeMaksing, sync: false, bannerAppID: CommonConfig.VolumeAppID);
            }
            else
            {
                SetBannerFlag(BannerType.All, sync: false, bannerAppID: "org.tizen.tv-viewer");
            }
            UnregisterCallback();
        }

        /// <summary>
        /// Replaces the stored flag set with flag for each running entry, or only for bannerAppID
        /// when it is given. Per app, enable names the bits present in flag and disable names the
        /// rest. For example, Channel|Source for org.tizen.tv-viewer sends enable "channel|source"
        /// and then disable "mute|volume". The stored value is updated before any request is sent.
        /// </summary>
        public void SetBannerFlag(BannerType flag, bool sync = false, string bannerAppID = null)
        {
            var appIDs = bannerInfoList.Select((KeyValuePair<string, BannerType> kvp) => kvp.Key).ToList();
            foreach (var infoAppID in appIDs)
            {
                // A null or empty bannerAppID targets all entries; an ID that is not in the
                // dictionary matches nothing.
                if (string.IsNullOrEmpty(bannerAppID) || (infoAppID == bannerAppID))
                {
                    if (false == IsRunning(infoAppID))
                    {
                        continue;
                    }

                    BuildEnableDisableStrings(infoAppID, flag, out string enable, out string disable);

                    // Compares the whole flag set, so a call with the already stored value sends
                    // nothing.
                    if (bannerInfoList[infoAppID] == flag)
                    {
                        // Skip verbose setting as same as current
                        FSLogger.Error($"[{infoAppID}] No change : [{flag}]");
                        continue;
                    }

                    FSLogger.Error($"[{infoAppID}] SetBannerFlag Old:[{bannerInfoList[infoAppID]}] New:[{flag}]");
                    bannerInfoList[infoAppID] = flag;

                    // With sync the two launches run on the calling thread, enable first.
                    // Otherwise they are handed to an FSParallelThread task in the same order.
                    if (sync)
                    {
                        RequestToSetEnable(infoAppID, enable);
                        RequestToSetDisable(infoAppID, disable);
                    }
                    else
                    {
                        FSParallelThread.Task( (object o) =>
                        {
                            RequestToSetEnable(infoAppID, enable);
                            RequestToSetDisable(infoAppID, disable);
                            return null;
                        }, null, false, 5000);
                    }
                }
            }
        }

        private void RegisterCallback()
        {
            FSLogger.Error("RegisterCallback");
            StateMachine.GetInstance().OnChangeStatus += OnChangeStatus;
        }

        private void UnregisterCallback()
        {
            FSLogger.Error("UnregisterCallback");
            StateMachine.GetInstance().OnChangeStatus -= OnChangeStatus;
        }

        /// <summary>
        /// Acts only when status is PreCondition. A volume request hides the mute and volume
        /// banners. A source or mode request, or a CIS result or channel connect coming from
        /// control mode, updates the channel and source banners.
        /// </summary>
        private void OnChangeStatus(MVState src, MVState dest, StateMachineStatus status, StateMachineInfo info)
        {
            FSLogger.Error($"OnChangeStatus [{info.Reason}|{src.GetLayoutMode()}->{dest.GetLayoutMode()}]");
            if (status != StateMachineStatus.PreCondition)
            {
                FSLogger.Error("Handling only when status is Precondition");
                return;
            }

            if (info.Reason == StateMachineReason.USER_VOLUME)
            {
                ProcessViewerVolumeUIinStateChange(dest);
            }
            else if ((info.Reason == StateMachineReason.USER_SOURCE) || (info.Reason == StateMachineReason.USER_MODE)
                    || ((info.Reason == StateMachineReason.CIS_RESULT || info.Reason == StateMachineReason.CHANNEL_CONNECT) && src.IsControlMode()))
            {
                ProcessViewerChannelUIinStateChange(dest);
                // isTVViewer becomes true if the top screen position of any app in
                // MVConfig.TvViewerList matches the focused screen. The loop does not stop early,
                // which does not change the result.
                bool isTVViewer = false;
                foreach (string viewer in MVConfig.TvViewerList)
                {
                    if (Singleton<ScreenListManager>.GetInstance().GetTopAppScreenPosition(viewer) == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                    {
                        isTVViewer = true;
                    }
                }
                ProcessViewerInfoUIinStateChange(dest, isTVViewer);
            }
        }

        private void ProcessViewerChannelUIinStateChange(MVState state)
        {
            FSLogger.Error($"state : {state}");

            // The channel banner is enabled unless the destination state is PIP, in which case its
            // bit is cleared.
            ToggleBannerFlag(BannerType.Channel, !state.IsPIPMode(), sync: false);
        }

        private void ProcessViewerVolumeUIinStateChange(MVState state)
        {
            FSLogger.Error($"state : {state} ControlMode : {state.IsControlMode()}");

            // Always clears both the mute and volume bits, whatever the state; the control-mode
            // value is only logged.
            ToggleBannerFlag(BannerType.VolumeMaksing, enable: false, sync: false);
        }

        /// <summary>
        /// In control mode the source banner is cleared only when focus is not on a TV viewer
        /// screen, and is otherwise left unchanged. Outside control mode it is enabled.
        /// </summary>
        private void ProcessViewerInfoUIinStateChange(MVState state, bool isTVViewer)
        {
            FSLogger.Error($"state : {state} isTVViewer:[{isTVViewer}]");
            if (state.IsControlMode())
            {
                if (!isTVViewer)
                {
                    ToggleBannerFlag(BannerType.Source, enable: false, sync: false);
                }
            }
            else
            {
                ToggleBannerFlag(BannerType.Source, enable: true, sync: false);
            }
        }

        /// <summary>
        /// Unlike SetBannerFlag, this changes only the bits in flag and sends only their names. For
        /// a separated volume app, bits other than mute and volume produce an empty string, so no
        /// request is made, though the stored flag still changes.
        /// </summary>
        private void ToggleBannerFlag(BannerType flag, bool enable, bool sync = false, string bannerAppID = null)
        {
            var appIDs = bannerInfoList.Select((KeyValuePair<string, BannerType> kvp) => kvp.Key).ToList();
            foreach (var infoAppID in appIDs)
            {
                if (string.IsNullOrEmpty(bannerAppID) || (infoAppID == bannerAppID))
                {
                    if (false == IsRunning(infoAppID))
                    {
                        continue;
                    }

                    // Only the enable output is used: it holds the names of the bits of flag that
                    // this app handles, e.g. VolumeMaksing gives "mute|volume".
                    BuildEnableDisableStrings(infoAppID, flag, out string toggleString, out _);
                    FSLogger.Error($"[{infoAppID}] ToggleBannerFlag(enable:{enable}) Flag:[{flag}]");

                    // Requests go out only if the stored value actually changed, so repeating a
                    // toggle to the same state sends nothing.
                    if (!UpdateBannerFlag(infoAppID, flag, enable))
                    {
                        continue;
                    }

                    if (sync)
                    {
                        if (enable)
                        {
                            RequestToSetEnable(infoAppID, toggleString);
                        }
                        else
                        {
                            RequestToSetDisable(infoAppID, toggleString);
                        }
                    }
                    else
                    {
                        FSParallelThread.Task((object o) =>
                        {
                            if (enable)
                            {
                                RequestToSetEnable(infoAppID, toggleString);
                            }
                            else
                            {
                                RequestToSetDisable(infoAppID, toggleString);
                            }
                            return null;
                        }, null, false, 5000);
                    }
                }
            }
        }
        
        /// <summary>
        /// An empty string sends nothing. The "ratio" extra is added only when the list includes
        /// "volume" and CheckIfUltraWideScreen reports that focus is on the ultrawide screen.
        /// </summary>
        private void RequestToSetEnable(string bannerAppID, string enable)
        {
            if (!string.IsNullOrEmpty(enable))
            {
                FSLogger.Error("[" + bannerAppID + "] SetEnable Start : [" + enable + "]");
                var dic = new Dictionary<string, string>();
                dic.Add("enable", enable);
                // Send Ultrawide screen extra
                if (CheckIfUltraWideScreen() && enable.Contains("volume"))
                {
                    dic.Add("ratio", RATIO_32_9);
                }
                // The request reaches the banner app as launch extras; RequestToSetDisable carries
                // "disable" the same way.
                Singleton<AppLauncher>.GetInstance().LaunchApp(bannerAppID, AppLauncher.LaunchType.Normal, dic, true);
                FSLogger.Error("[" + bannerAppID + "] SetEnable End");
            }
        }

        private void RequestToSetDisable(string bannerAppID, string disable)
        {
            if (!string.IsNullOrEmpty(disable))
            {
                FSLogger.Error("[" + bannerAppID + "] SetDisable Start : [" + disable + "]");
                var dic = new Dictionary<string, string>();
                dic.Add("disable", disable);
                Singleton<AppLauncher>.GetInstance().LaunchApp(bannerAppID, AppLauncher.LaunchType.Normal, dic, true);
                FSLogger.Error("[" + bannerAppID + "] SetDisable End");
            }
        }

        /// <summary>
        /// Walks BannerTypeList in the fixed order Channel, Mute, Source, Volume, so names always
        /// come out in that order. For org.tizen.tv-viewer, flag Mute gives enable "mute" and
        /// disable "channel|source|volume". For the separated volume app, Channel and Source are
        /// skipped, so flag All gives enable "mute|volume" and disable "".
        /// </summary>
        private void BuildEnableDisableStrings(string bannerAppID, BannerType flag, out string enable, out string disable)
        {
            bool isVolumeAppID = (IsVolumeSeparation && (bannerAppID == CommonConfig.VolumeAppID));

            enable = string.Empty;
            disable = string.Empty;
            foreach (var bannerEnum in BannerTypeList)
            {
                if (isVolumeAppID)
                {
                    // Among the listed values, VolumeMaksing.HasFlag is true only for Mute and
                    // Volume.
                    if (!BannerType.VolumeMaksing.HasFlag(bannerEnum))
                    {
                        FSLogger.Debug($"Skip non-Volume flag:[{bannerEnum}]");
                        continue;
                    }
                }

                if (flag.HasFlag(bannerEnum))
                {
                    if (enable.Length > 0)
                    {
                        enable += "|";
                    }
                    enable += bannerEnum.ToString().ToLowerInvariant();
                }
                else
                {
                    if (disable.Length > 0)
                    {
                        disable += "|";
                    }
                    disable += bannerEnum.ToString().ToLowerInvariant();
                }
            }
            FSLogger.Error($"[{bannerAppID}] [{flag}] -> On:[{enable}] Off:[{disable}]");
        }

        /// <summary>
        /// Returns whether the value changed, but stores the new value either way.
        /// </summary>
        private bool UpdateBannerFlag(string bannerAppID, BannerType flag, bool enable)
        {
            bool isUpdated = false;
            var oldFlag = bannerInfoList[bannerAppID];

            var newFlag = oldFlag;
            if (enable)
            {
                newFlag = newFlag | flag;
            }
            else
            {
                // All is 15, so for a flag within All, All - (int)flag is its complement within
                // the four bits. For Source (4) it gives 11, Channel|Mute|Volume, and the AND
                // clears only the source bit.
                newFlag &= (BannerType.All - (int)flag);
            }

            isUpdated = (oldFlag != newFlag);
            FSLogger.Error($"[{bannerAppID}] Changed:[{isUpdated}] ... [{oldFlag}] -> [{newFlag}]");
            bannerInfoList[bannerAppID] = newFlag;

            return isUpdated;
        }

        /// <summary>
        /// org.tizen.tv-viewer is treated as running without a query. For other IDs, an exception
        /// from ApplicationManager.IsRunning is logged and counted as not running, so that app is
        /// skipped.
        /// </summary>
        private bool IsRunning(string bannerAppID)
        {
            if (bannerAppID == "org.tizen.tv-viewer")
            {
                return true;
            }
            bool isRunning = false;
            try
            {
                isRunning = ApplicationManager.IsRunning(bannerAppID);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }

            FSLogger.Error($"[{bannerAppID}] IsRunning:{isRunning}");
            return isRunning;
        }

        /// <summary>
        /// Returns true only when the chosen state is ultrawide and focus is on its ultrawide
        /// screen position. A null next state gives false.
        /// </summary>
        private bool CheckIfUltraWideScreen()
        {
            // Get next state from state machine. If 32:9 mode is enabled, next state will be UltraWide
            MVState state = Singleton<StateMachineControl>.GetInstance().GetNextMVState();
            if (state == null)
            {
                FSLogger.Error("NextState is NULL!");
                return false;
            }

            if (state.IsControlMode())
            {
                // If UltraWide screen is running, control mode cannot be set.
                // So should return control focused state.
                state = Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl;
            }

            if (state.IsUltraWideMode() &&
                Singleton<FocusControl>.GetInstance().GetCurrentFocus() == state.GetUltraWideScreenPosition())
            {
                FSLogger.Info("Current focused screen is Ultrawide screen.");
                return true;
            }

            return false;
        }
    }
}
