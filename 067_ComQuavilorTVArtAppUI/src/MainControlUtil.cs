/*
 * Static helpers for leaving the art app's full-screen state and for tracking a short power-button
 * window. PlayPowerButtonCheckTimer opens a 10-second window with a one-shot timer.
 * CheckPowerButtonGuideTimer turns a still-running timer into powerButtonCheckStatus = true, but
 * only when the power-off guide flag file is absent, and disposes the timer when it does so. Exit
 * picks a return policy from the exit type, a vconf value and the home app id, and can return
 * early without exiting. Otherwise it clears focus, popups and content, then lowers the main
 * window, possibly launching another app. ShowPopup routes a full-screen request to the error
 * popup or the preview popup.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System.Screen;
using static Tizen.TV.System.Vconf;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// 'MainControl' class switch common function
    /// </summary>
    internal class MainControlUtil
    {
        #region powerButtonCheckTimer
        /// <summary>
        /// The one timer instance. Non-null means the 10-second window is still open, and every
        /// stop path sets it back to null.
        /// </summary>
        private static Tizen.NUI.Timer powerButtonCheckTimer = null;
        /// <summary>
        /// Set true only by CheckPowerButtonGuideTimer when it finds the timer running and no flag
        /// file. It is cleared on the other paths there and by StopPowerButtonCheckTimer.
        /// </summary>
        public static bool powerButtonCheckStatus { set; get; }

        /// <summary>
        /// Alive is judged only by the null check, so a timer that has already fired (and nulled
        /// itself) reads as false.
        /// </summary>
        public static bool IsPowerButtonCheckTimerWorking()
        {
           bool ret = false;

            if (powerButtonCheckTimer != null)
                ret = true;
            ArtLog.E(string.Format(" IsPowerButtonCheckTimerWorking : {0}", ret));
            return ret;
        }

        public static void CheckPowerButtonGuideTimer()
        {

            // If the flag file exists, the status is reset to false whatever the timer state.
            if (!File.Exists(DataManagement.Config.Path.PowerOffGuideFlag))
            {
                //check power Button Timer
                if (IsPowerButtonCheckTimerWorking())
                {//Power button guide working
                    //Set button guide status
                    ArtLog.E("Set PowerButton Guide Status");
                    // For example, a call 4 s after PlayPowerButtonCheckTimer sets true and
                    // disposes the timer. A second call in the same window then finds no timer and
                    // sets false.
                    powerButtonCheckStatus = true;
                    //timer remove
                    if (powerButtonCheckTimer != null)
                    {
                        powerButtonCheckTimer.Stop();
                        powerButtonCheckTimer.Dispose();
                        powerButtonCheckTimer = null;
                    }
                }
                else
                {
                    ArtLog.E("UnSet PowerButton Guide");
                    powerButtonCheckStatus = false;
                }
            }
            else
            {
                // if power button flag is exist, reset the power Button Check
                ArtLog.E("RESET PowerButton Check");
                powerButtonCheckStatus = false;
            }
        }

        public static void PlayPowerButtonCheckTimer()
        {
            ArtLog.E(" Play  PowerButtonCheckTimer");
            // Any earlier timer is disposed first, so replaying restarts a fresh 10-second window
            // instead of running two timers.
            if (powerButtonCheckTimer != null)
            {
                powerButtonCheckTimer.Stop();
                powerButtonCheckTimer.Dispose();
                powerButtonCheckTimer = null;
            }

            powerButtonCheckTimer = new Tizen.NUI.Timer(10000);
            powerButtonCheckTimer.Tick += (ev, arg) =>
            {
                ArtLog.E(" Remove PowerButtonCheckTimer ");
                StopPowerButtonCheckTimer();
                // Returning false ends the Tick repetition, so the timer fires once. The handler
                // has already nulled the field through StopPowerButtonCheckTimer.
                return false;
            };
            powerButtonCheckTimer.Start();
        }

        public static void StopPowerButtonCheckTimer()
        {
            ArtLog.E(" Stop  PowerButtonCheckTimer");
            if (powerButtonCheckTimer != null)
            {
                powerButtonCheckTimer.Stop();
                powerButtonCheckTimer.Dispose();
                powerButtonCheckTimer = null;
            }

            // Clearing here means both an explicit stop and a timer expiry leave the status false.
            powerButtonCheckStatus = false;
        }
        #endregion

        /// <summary>
        /// Destroys non-stackable views, disables situational hints and terminates content with
        /// false, in that order, then always returns true.
        /// </summary>
        public static bool UnSetFullScreenMode()
        {

            bool ret = false;

            ViewControl.Instance.DestroyAllNonStackableView();
            SituationalHintControl.Instance.Disable();
            ContentControl.Instance.TerminateContent(false);
            ret = true;
            return ret;
        }

        /// <summary>
        /// Returns true when some popup was shown: the service-not-prepared error popup, or the
        /// preview popup. The disclaimer check runs before the null test, so a null request can
        /// still produce the error popup.
        /// </summary>
        public static bool ShowPopup(RequestFullScreen fullScreenInfo = null)
        {
            ArtLog.I("show popup");
            ServerSyncType serverSyncType = default;

            if (DataAPI.IsNeededDisclaimerAgreementCheck(fullScreenInfo?.Category?.CategoryID))
            {
                // ret comes back true when the service is not prepared and the error popup was
                // shown.
                UIUtil.CheckServicePrepareStatusAndShowErrorPopup(out bool ret);

                if (ret)
                {
                    //on the error state, ignore showing preview popup.
                    ArtLog.I("Service is not prepared. print popup");
                    return true;
                }
            }

            if (fullScreenInfo == null)
            {
                return false;
            }

            // The preview popup is tried only for a preview-type request while the server is not
            // in its sync state.
            if (fullScreenInfo.IsPreviewType()
              && !DataAPI.IsServerSyncState(out serverSyncType))
            {
                ArtLog.E("preview terminate");
                //if preview popup is showing, close the popup.
                if (PreviewPopupControl.Instance.ShowPopup(fullScreenInfo))
                {
                    // Exit resets this flag to false when the app leaves.
                    PreviewPopupControl.Instance.PreviewPopupLaunched = true;
                    return true;
                }
            }

            return false;
        }

        public static void Exit(ScreenManagerAmbientappTerminateReason terminateReason = ScreenManagerAmbientappTerminateReason.UserKeyEvent, ExitType exitType = ExitType.DefaultFocus)
        {
            if (HotelUtil.IsHotelPublicMode())
            {
                ArtLog.E($"HotelTV public mode. do not exit!!");
                return;
            }

            ArtLog.E($"Start exit. reason = {terminateReason.ToString()}, exitType = {exitType.ToString()}, ReturnData : {MainControlData.ReturnData.IsLaunchedByCSFS}");

            //if other source(wallpaper or screensaver) is playing at foreground, exit if process from AOTFrame, termiante
            if ((BlackWindowControl.Instance.CurWindType != TransitionType.None))
            {
                ArtLog.E($"CurWindType : {BlackWindowControl.Instance.CurWindType}, Artapp Content can't be terminated at wind state");
                return;
            }

            // The branches are tested in order and the first match wins. Because && binds tighter
            // than ||, ForceLowerWindow always lowers, while LastFocus lowers only when launched
            // by CSFS. LastSource needs the vconf read to succeed with a non-empty id, otherwise
            // it falls through. The last branch picks Home whenever the CSFS app id is non-empty,
            // so LowerWindow remains for the other types only when that id is empty.
            ReturnType returnPolicy = ReturnType.LowerWindow;
            string lastSourceAppId = string.Empty;

            if (exitType == ExitType.LastFocus && MainControlData.ReturnData.IsLaunchedByCSFS
                || exitType == ExitType.ForceLowerWindow)
            {
                returnPolicy = ReturnType.LowerWindow;
            }
            else if (exitType == ExitType.LastSource && VconfKeyUtil.GetVconfString("memory/appfw/booting_appid", out lastSourceAppId)
                && !String.IsNullOrEmpty(lastSourceAppId))
            {
                returnPolicy = ReturnType.LastSource;
            }
            else if (exitType == ExitType.MediaHome)
            {
                returnPolicy = ReturnType.MediaHome;
            }
            else if (!string.IsNullOrEmpty(Define.ApplicationID.CSFSApp))
            {
                returnPolicy = ReturnType.Home;
            }

            ArtLog.E($"Return Type : {returnPolicy}");

            //Show toast popup during AOT boot (PreparingTryAgainLater)
            if (CheckAOTBootCompleted())
            {
                // CheckAOTBootCompleted returns true while the first screen is not done. In that
                // state exit is refused with a toast, unless the policy is LastSource to an app
                // other than the CSFS app. For example, LastSource to the CSFS app gives the
                // toast, while LastSource to another app proceeds.
                if (returnPolicy != ReturnType.LastSource || returnPolicy == ReturnType.LastSource && lastSourceAppId == Define.ApplicationID.CSFSApp) 
                {
                    ArtLog.E($"Aot Boot Not Completed.. Show ToastPopup. do not exit!!");
                    ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo
                    {
                        message = TextResourceHelper.GetText(TextTypes.PreparingTryAgainLater)
                    }), false);
                    return;
                }
            }

            FocusControl.Instance.ClearFocus();
            var contentInfo = ContentControl.Instance.GetFullScreenInfo();

            ViewBase focusedViewBase = ViewControl.Instance.GetTopVisibleViewBase();
            // For a blueline view, a cancel event goes to the IoT server: bl_auto_wall_pattern for
            // AutoWallpaperPrepare, bl_marker otherwise.
            if (focusedViewBase != null 
                && focusedViewBase?.GetViewInfo()?.IsBluelineView == true)
            {
                var blMsg = new Newtonsoft.Json.Linq.JObject();
                blMsg.Add("event", focusedViewBase.GetViewType() == ViewTypes.AutoWallpaperPrepare? "bl_auto_wall_pattern" : "bl_marker");
                blMsg.Add("key", "end_cancel");
                blMsg.Add("stat", "ok");
                DataAPI.SendIoTServerMessage(blMsg.ToString());
            }

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Progress);

            if (terminateReason == ScreenManagerAmbientappTerminateReason.UserKeyEvent)
            {
                // Only a user key exit asks ViewControl to destroy all views.
                ViewControl.Instance.RequestedDestoryAllView = true;
            }

            //don't call the terminateContent when the sceneType is slideshow type.
            if (contentInfo != null
                && contentInfo.Content?.UseWallPaper == false)
            {
                // The first test is true when the content is ambient or that flag is null. The
                // background is kept only if that holds and the content's app is in the
                // foreground. In every other case the background is hidden.
                if (!(contentInfo?.Content?.IsAmbientContentType() == false)
                    && UIUtil.IsForegroundState(contentInfo?.Content?.AppID))
                {
                    ArtLog.I($"IsForegroundState : {contentInfo?.Content?.UseWallPaper}");
                }
                else
                {
                    BGControl.Instance.Hide();
                }
            }
            else
            {
                // This branch is reached when contentInfo is null or UseWallPaper is not false.
                // Content is terminated only when it exists and UseVideo is false.
                if (contentInfo != null
                    && contentInfo.Content?.UseVideo == false)
                {
                    ContentControl.Instance.TerminateContent(false);
                }
            }

            PreviewPopupControl.Instance.PreviewPopupLaunched = false;

            switch (returnPolicy)
            {
                case ReturnType.LowerWindow:
                    // Only the LowerWindow path records the terminate reason before lowering.
                    DataAPI.SetAmbientAppTerminateReason(terminateReason);
                    WindowLowerInfo wli = new WindowLowerInfo();
                    wli.isLowerRequested = true;
                    WindowControl.Instance.LowerMainWindow(true, wli);
                    break;

                case ReturnType.LastSource:
                    ArtLog.I("Launch last source app id: " + lastSourceAppId);
                    WindowLowerInfo lli = new WindowLowerInfo();
                    // With isLowerRequested false and an appName set, lowering launches that app,
                    // passing entry_point=power_key.
                    lli.isLowerRequested = false; 
                    lli.appName = lastSourceAppId;
                    lli.param = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("entry_point", "power_key")
                    };
                    WindowControl.Instance.LowerMainWindow(true, lli);
                    break;

                case ReturnType.Home:
                    ArtLog.I("Launch Home app and change category to Art.");
                    // Home and MediaHome both launch the CSFS app and differ only in the
                    // switch_page value.
                    WindowLowerInfo wliHome = new WindowLowerInfo()
                    {
                        isLowerRequested = false,
                        appName = Define.ApplicationID.CSFSApp,
                        param = new List<KeyValuePair<string, string>>
                        {
                            new KeyValuePair<string, string>("switch_page", "d/art.category"),
                        }

                    };
                    WindowControl.Instance.LowerMainWindow(true, wliHome);
                    break;

                case ReturnType.MediaHome:
                    ArtLog.I("Launch Home app and change category to Media.");
                    WindowLowerInfo wliMedia = new WindowLowerInfo()
                    {
                        isLowerRequested = false,
                        appName = Define.ApplicationID.CSFSApp,
                        param = new List<KeyValuePair<string, string>>
                        {
                            new KeyValuePair<string, string>("switch_page", "d/media.category"),
                        }

                    };
                    WindowControl.Instance.LowerMainWindow(true, wliMedia);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true only when AOT is supported, the vconf int is read successfully, and its
        /// value is not 1. For example, a value of 0 gives true. A failed read short-circuits to
        /// false.
        /// </summary>
        private static bool CheckAOTBootCompleted()
        {
            ArtLog.E("Check AOT Boot Completed");

            if (SystemInfoUtil.lsAndroidOnTizenSupport
               && VconfKeyUtil.GetVconfInt("memory/eden/share_firstscreen_done", out int firstScreenDone)
               && firstScreenDone != 1)
            {
                ArtLog.E("not ready aot boot. FirstScreenDone fail to get or zero value");
                return true;
            }

            return false;
        }
    }
}
