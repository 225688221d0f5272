/*
 * Hide state of the app's state machine. Resume tears down the current content, restores the video
 * plane order, reactivates the screen saver, lowers the main window and hands further cleanup to
 * FSEventManager. Pause cancels the pending timer. One NUI Timer field, owned by the instance,
 * fires once 2 seconds after Resume to hide any shown wallpaper and apply the art picture setting.
 */
using System;
using System.Linq;
using System.Text;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.PAM;
using static Tizen.NUI.Timer;
using Tizen.TV.Service.Settings;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class HideState : IState
    {
        private Timer timer;

        public AppStateTypes appStateTypes
        {
            get { return AppStateTypes.Hide; }
        }

        public HideState()
        {
            ArtLog.Error(" Hide State");
        }

        public bool Resume(MainControl mControl)
        {
            ArtLog.Error(" Resume ");

            // Set only when an all-key grab was released here; LowerWindow then lowers with
            // isLowerRequested set, whatever the fullscreen app ID is.
            bool isGrabbed = false;
            StartPictureSettingTimer();
            if (KeyUtil.CurrentKeyGrabType == KeyGrabTypes.All)
            {
                ArtLog.Error("Un Editable State. Un Grab All Key");
                KeyUtil.UnGrabAllKeys();
                isGrabbed = true;
            }

            ContentControl.Instance.TerminateContent(false);

            ContentControl.Instance.AttachWindowHandler = null;
            ScreenAPI.ScreenManagerRestoreOriginVideoPlaneOrder();

            ScreenSaverControl.Instance.Activate();

            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Kiosk_Lite)
            {
                KPILog.Instance.EV113_AMBIENT_OFF_SENSOR.SendKPILog(KPIServiceType.LUX);
            }

            LowerWindow(isGrabbed);

            // UI status becomes Foreground only when BlackWindowControl.Instance.CurAnimStatus is
            // false.
            if(!BlackWindowControl.Instance.CurAnimStatus)
            {
                DataAPI.SetUIStatus(AppUIStatus.Foreground);
            }

            BurnInPreventionControl.Instance.StopBurnInPrevention();

            // These steps are passed as a callback to FSEventManager.Send instead of running
            // inline. The color inversion vconf value is written back only if a stored preference
            // exists, and Convert.ToInt32 throws on a non-numeric value.
            FSEventManager.Send<Tizen.TV.Service.CoBA.Common.FSEventManager.Object>(
                (Tizen.TV.Service.CoBA.Common.FSEventManager.Object obj) =>
                {
                    if (BlackWindowControl.Instance.CurWindType != TransitionType.None)
                    {
                        BlackWindowControl.Instance.HideBlackWind();
                    }
                    SituationalHintControl.Instance.Disable();
                    AmbientRoutineControl.Instance.StopRoutine(false, true);

                    if (PreferenceUtil.GetPreference(PreferenceKeyDefine.ColorInversionData, out string colorInversionDataState))
                    {
                        VconfKeyUtil.SetVconfInt("db/menu/system/accessibility/nagative_colors", Convert.ToInt32(colorInversionDataState));
                    }
                    UIUtil.EnableShortcutItem();
                }, null);

            DataAPI.SetScreenManagerWind(false);
            DataAPI.SetMainScalerReleasedFlag(false);
            AmbientRoutineControl.Instance.IsShowRoutineStartToastPopUp = false;
            BoostControl.Instance.Stop();
            return true;
        }

        public bool Pause(MainControl mControl)
        {
            ArtLog.Error(" Pause ");
            StopPictureSettingTimer();
            ViewControl.Instance.RequestedDestoryAllView = false;

            return true;
        }

        /// <summary>
        /// Returning false stops the NUI timer after this tick, so the 2000 ms timer fires once per
        /// Resume.
        /// </summary>
        private bool OnPictureSettingTimerTicked(object sender, TickEventArgs e)
        {
            ArtLog.Error("OnPictureSettingTimerElapsed");
            if (!String.IsNullOrEmpty(BGControl.Instance.ShowingBgPath))
            {
                BGControl.Instance.Hide();
            }
            DataAPI.SetArtPictureSettting();

            return false;
        }

        private void StartPictureSettingTimer()
        {
            // Stopping first keeps at most one live timer, so a repeated Resume restarts the 2
            // second wait instead of stacking ticks.
            StopPictureSettingTimer();

            ArtLog.Error("Start Picture setting timer");
            timer = new Timer(2000);
            timer.Tick += OnPictureSettingTimerTicked;
            timer.Start();
        }

        private void StopPictureSettingTimer()
        {
            if (timer == null)
            {
                // With no timer there is nothing to cancel, so repeated Pause or Stop calls do
                // nothing.
                return;
            }

            ArtLog.Error("Stop Picture setting timer");
            timer.Stop();
            // The handler is detached before Dispose and the field is nulled, so a later Stop
            // returns early.
            timer.Tick -= OnPictureSettingTimerTicked;
            timer.Dispose();
            timer = null;
        }

        private void LowerWindow(bool isLowerRequested)
        {
            // The key holds the app ID of the current fullscreen app; a null or empty value falls
            // through to the default lower unless isLowerRequested is true.
            string ret = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            ArtLog.Error("fullscreen appid : " + ret);
            if ((!string.IsNullOrEmpty(ret) && ret.Equals(Define.ApplicationID.CSFSApp)) || isLowerRequested)
            {
                WindowLowerInfo info = new WindowLowerInfo();
                info.isLowerRequested = true;
                WindowControl.Instance.LowerMainWindow(false, info);
            }
            else
            {
                WindowControl.Instance.LowerMainWindow();
            }
        }
    }
}
