/*
 * Drives a recent-app tile. It stores the app identifiers passed to SetAppData and runs an
 * auto-tune timer while the tile has focus. When the timer fires or the tile is selected, it
 * launches that app with entry parameters and sends a selection KPI. Whether the launch skips the
 * PIN depends on the app's lock flag together with an instant-on entry or a resume by return or
 * exit. Two statics are shared by all instances: the cached instant-on result, cleared by
 * InitInstantOn, and the rotation flag, set before a portrait-mode launch and reset on Dispose.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.TV.Application;
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin
{
    public class VirtualScreenController : IDisposable
    {
        /// <summary>
        /// Shared by all instances; stays null until IsInstantOn first asks the auto-tune time
        /// manager.
        /// </summary>
        private static bool? isInstantOn;
        private static bool isUpdateByRotation = false;

        private string id = "";
        private string bpID = "";
        private string topmostAppStoreID = "";

        private bool isAppLocked = false;
        private AutoTuneTimer autoTuneTimer = null;
        private bool Focused = false;

        public VirtualScreenController()
        {
            autoTuneTimer = new AutoTuneTimer();
            // The timer's delegate is AutoTune, so an automatic launch goes through the same
            // LaunchApp path as a click.
            autoTuneTimer.CreateTimer(new AutoTuneTimer.DelegateAutoTune(AutoTune));
        }

        public void Dispose()
        {
            FSLogger.DebugC("Dispose");
            // The lock check runs before the fields are cleared below, because IsLockState reads
            // isAppLocked. RelocateBelow is requested only while the tile is shown for a locked
            // app.
            if (CurrentState.Shown && IsLockState())
            {
                FSLogger.InfoC("Request RelocateBelow");
                AppManagerExtension.RelocateBelow("com.quavilor.tv.csfs", "org.tizen.tv-viewer");
            }
            autoTuneTimer.StopTimer();
            id = "";
            bpID = "";
            topmostAppStoreID = "";
            isAppLocked = false;
            // This flag is static, so resetting it here clears it for every instance.
            isUpdateByRotation = false;
        }

        public void SetAppData(string id, string bpID, string appID, bool isApplocked)
        {
            this.id = id;
            this.bpID = bpID;
            // The store id passed to the launcher; while it is empty, LaunchApp logs an error and
            // does nothing.
            topmostAppStoreID = appID;
            isAppLocked = isApplocked;
            FSLogger.DebugC($"Id: {id} AppId: ({topmostAppStoreID})");
        }

        public bool IsInstantOn()
        {
            if (!isInstantOn.HasValue)
            {
                isInstantOn = Singleton<AutoTuneTimeManager>.GetInstance().IsFirstEntryByInstantOn();
                FSLogger.InfoC($"isInstantOn: {(isInstantOn.Value ? "T" : "F")}");
            }
            return isInstantOn.Value;
        }

        public void InitInstantOn()
        {
            // Makes the next IsInstantOn call query the manager again.
            isInstantOn = null;
        }

        public void OnFocused()
        {
            Focused = true;
            autoTuneTimer.SetFocus(true);
            // Focus starts the timer. Within this class only unfocus, select and Dispose stop it.
            autoTuneTimer.StartTimer();
            // Focusing also repairs a stale window hint straight away.
            UpdateWindowHintTvsState();
        }

        public void OnUnfocused()
        {
            Focused = false;
            autoTuneTimer.SetFocus(false);
            autoTuneTimer.StopTimer();
        }

        public void OnSelected()
        {
            autoTuneTimer.StopTimer();
            LaunchApp("click");
        }

        public bool AutoTune()
        {
            FSLogger.DebugC($"Id: {id} AppId: ({topmostAppStoreID})");
            LaunchApp("autotune");
            // Launches and returns false on every call, whether or not the launch was done.
            return false;
        }

        public bool IsUpdateByRotation()
        {
            FSLogger.DebugC($"{(isUpdateByRotation ? "T" : "F")}");
            return isUpdateByRotation;
        }

        public void UpdateCurrentShowState(bool autoPlay)
        {
            FSLogger.InfoC($"autoPlay: {(autoPlay ? "T" : "F")}, Focused: {(Focused ? "T" : "F")}");
            // autoPlay forces the "partial" show state. Otherwise the state is set to "full"
            // unless the current mode already reports FULL.
            if (autoPlay)
            {
                if (CurrentState.CurrentShowState != "partial")
                {
                    CurrentState.CurrentShowState = "partial";
                }
            }
            else if (CurrentState.GetShowModeState(CurrentState.CurrentMode) != ShowModeState.FULL)
            {
                CurrentState.CurrentShowState = "full";
            }

            // Only a focused tile repairs the window hint after a show-state change.
            if (Focused)
            {
                UpdateWindowHintTvsState();
            }
        }

        /// <summary>
        /// Passing a value updates the stored lock flag before the check; calling with no argument
        /// only reads it. Example: a locked app that is neither an instant-on entry nor resumed by
        /// return or exit gives false, so the launch adds SkipPIN.
        /// </summary>
        public bool IsLockState(bool? isAppLocked = null)
        {
            if (isAppLocked.HasValue)
            {
                this.isAppLocked = isAppLocked.Value;
            }
            return this.isAppLocked && (IsInstantOn() || CurrentState.IsResumeByReturnOrExit);
        }

        private void LaunchApp(string selectType)
        {
            if (string.IsNullOrEmpty(topmostAppStoreID))
            {
                FSLogger.ErrorC("No appId");
                return;
            }
            // Sets the shared rotation flag before the launch, so IsUpdateByRotation reports it
            // from this point on.
            CheckUpdateByRotationCase();
            Singleton<AutoTuneTimeManager>.GetInstance().SetToDefaultTime();
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("Entry", "recent");
            // Both branches launch the same store id with Entry=recent; only the branch where the
            // lock check is false adds SkipPIN=true.
            if (IsLockState())
            {
                AppLauncher.LaunchDownloadApps(topmostAppStoreID, parameter);
            }
            else
            {
                parameter.Add("SkipPIN", "true");
                AppLauncher.LaunchDownloadApps(topmostAppStoreID, parameter);
            }
            // The KPI sends the timer's last focus time as text along with the select type.
            HomeVideoUtil.SendSelectKPI(bpID, id, selectType, autoTuneTimer.GetLastFocusTime().ToString());
        }

        private void UpdateWindowHintTvsState()
        {
            // A hint other than "0" while the tile is shown with a recent app counts as stale:
            // MuteAV is called with 1 and the hint is put back to "0".
            if (CurrentState.WindowHintTvsState != "0" && CurrentState.ShownWithRecentApp != RecentAppSupportType.None)
            {
                FSLogger.InfoC("Is not properly updated..!");
                Singleton<TVServiceController>.GetInstance().MuteAV(1);
                CurrentState.WindowHintTvsState = "0";
            }
        }

        private void CheckUpdateByRotationCase()
        {
            // Only portrait mode needs this check; an unknown store id also returns without
            // touching the flag.
            if(!CurrentState.PortraitMode)
            {
                return;
            }
            Tizen.Applications.ApplicationInfo ainfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(topmostAppStoreID);
            if (ainfo == null)
            {
                return;
            }
            const string definedMetadataMismatchedOrientation = "http://quavilor.com/tv/metadata/application/launch.on.mismatched.orientation";
            if (ainfo.Metadata.ContainsKey(definedMetadataMismatchedOrientation))
            {
                string value = ainfo?.Metadata[definedMetadataMismatchedOrientation];
                // Only the exact value rotate_screen_and_launch sets the flag. Nothing here clears
                // it; only Dispose does.
                if (value == "rotate_screen_and_launch")
                {
                    isUpdateByRotation = true;
                    FSLogger.DebugC("Will be rotate screen and launch app by appfw.");
                }
            }
        }
    }
}
