/*
 * Implements the Show app state that StateControl switches to and from by calling Pause on the
 * outgoing state and Resume on the incoming one. Resume checks that data is ready, may release the
 * main scaler, resumes lifestyle mode and queues further setup through FSEventManager.Send. Pause
 * stops timers, reports any Blueline cancel, adjusts the stored tlog content cycle, and either
 * destroys or hides views depending on why the ambient app ended. Both share the OnContentHideDone
 * subscription: Pause may attach it to defer hiding the background, and Resume detaches it.
 * WindowControl.IsResumed is set true near the end of Resume and false at the end of Pause.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.DeviceTracker;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ShowState : IState
    {
        public AppStateTypes appStateTypes => AppStateTypes.Show;

        public ShowState()
        {
            ArtLog.E(" Show State");
        }

        public bool Resume(MainControl mControl)
        {
            ArtLog.E(" Resume ");

            // Bails out only when both checks fail; if either initialization or the DB is ready,
            // Resume continues. On bail-out IsResumed is not touched, and StateControl ignores the
            // false result, so the state still switches.
            if (!DataAPI.IsInitialize() && !DataAPI.IsDBAvailable())
            {
                ArtLog.E("############################# Not initialized ################################");
                WindowControl.Instance.LowerMainWindow(true, null);
                return false;
            }

            ArtLog.C("Call ST API Start");
            STApi.OperationCall("START_AMBIENT_MODE");
            ArtLog.C("Call ST API End");

            // Releasing the scaler also puts the art picture settings into Standby.
            if (IsNeedToReleaseMainScaler(mControl))
            {
                ArtLog.C("Release Main Scaler");
                DataAPI.ReleaseMainScaler();
                DataAPI.SetArtPictureSettting(AppUIStatus.Standby, false, false);
            }
            WindowControl.Instance.IsResumed = true;

            // Drops a handler left by a pending hide in Pause, so a late ContentHideDone cannot
            // hide the background after the app has resumed.
            ContentControl.Instance.ContentHideDone -= OnContentHideDone;
            mControl.ResumeLifeStyleMode();

            // The ambient-on KPI event is not sent in MODE_31.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.MODE_31)
            {
                FSEventManager.Send<FSEventManager.Object>((obj) =>
                {
                    KPILog.Instance.EV112_AMBIENT_ON_SENSOR.SendKPILog(KPIServiceType.Ambient);
                }, null);
            }

            ScreenSaverControl.Instance.Deactivate();

            if (ViewControl.Instance.IsVisibleFocusedViewExist())
            {
                SlideShowControl.Instance.StopTimer(false);
            }

            // Setup work queued here includes hints, the lifestyle key grab, color inversion
            // handling, the rotator and disabling shortcuts.
            FSEventManager.Send<FSEventManager.Object>((obj) =>
            {
                SituationalHintControl.Instance.Initialize();
                SituationalHintControl.Instance.Enable();

                KeyUtil.GrabLifestyleKeys();

                // Outside an art boot, the current negative-colors value is saved to preferences
                // before being forced to 0 below. On an art boot the preference keeps its earlier
                // value while the vconf is still cleared.
                if (!MainControlData.ReturnData.IsArtBoot)
                {
                    int value;
                    VconfKeyUtil.GetVconfInt("db/menu/system/accessibility/nagative_colors", out value);
                    PreferenceUtil.SetPreference(PreferenceKeyDefine.ColorInversionData, Convert.ToString(value));
                }

                VconfKeyUtil.SetVconfInt("db/menu/system/accessibility/nagative_colors", 0);

                DisplayRotatorControl.Instance.Initialize();
                UIUtil.DisableShortcutItem();
            }, null);

            return true;
        }

        public bool Pause(MainControl mControl)
        {
            ArtLog.E(" Pause ");
            UniPictureControl.Instance.UnSetSubscalerRes();
            KPILog.Instance.EV004_Artstoreapp_OUT.SendKPILog();

            // While a content hide is still pending, hiding the background waits for
            // OnContentHideDone. Removing before adding keeps the subscription at one even if
            // Pause runs twice.
            if (ContentControl.Instance.IsWaitingContentHideDone())
            {
                ArtLog.E("need to wait window event.");
                ContentControl.Instance.ContentHideDone -= OnContentHideDone;
                ContentControl.Instance.ContentHideDone += OnContentHideDone;
            }
            else
            {
                ArtLog.E("no ambient content");
                BGControl.Instance.Hide();
            }

            InitTlogMode();
            SlideShowControl.Instance.StopTimer(true);
            // Runs before views are destroyed or hidden below, because it reads the top visible
            // view.
            SendBLImageResponse();

            ViewControl.Instance.DestroyPopupStyleView();

            ScreenManagerAmbientappTerminateReason terminateReason = ScreenManagerAmbientappTerminateReason.Unknown;
            // When the reason is user termination, every view is destroyed. Any other reason, and
            // a failed query, takes the else branch, which keeps returnable state.
            if (DataAPI.GetAmbientAppTerminateReason(ref terminateReason) && terminateReason == ScreenManagerAmbientappTerminateReason.AmbientappTerminateByUser)
            {
                ViewControl.Instance.DestroyAllView();
            }
            else
            {
                ViewControl.Instance.HideReturnableView();

                var view = ViewControl.Instance.GetTopVisibleViewBase();
                if (view != null)
                {
                    if (!view.GetViewInfo().IsTimelessView)
                    {
                        ArtLog.E("stop Timeout Timer");
                        view.StopTimeout();
                    }
                }

                // Records nothing unless the launched info holds a ContentBase. The type becomes
                // Preview when IsPreviewType is true and FullScreen otherwise.
                if (ContentControl.LaunchedFullScreenInfo?.Content is ContentBase contentBase)
                {
                    ContentControl.ReturnableContentType = ContentControl.LaunchedFullScreenInfo.IsPreviewType() ? ReturnableContentType.Preview : ReturnableContentType.FullScreen;
                    ArtLog.E($"Set Returnable Content : {contentBase.ContentID}, type : {ContentControl.ReturnableContentType}");
                }
            }

            WindowControl.Instance.IsResumed = false;

            return true;
        }

        /// <summary>
        /// Unsubscribes itself first so each subscription made in Pause hides the background only
        /// once.
        /// </summary>
        private void OnContentHideDone()
        {
            ArtLog.E("OnContentHideDone.");

            ContentControl.Instance.ContentHideDone -= OnContentHideDone;
            BGControl.Instance.Hide();
        }

        /// <summary>
        /// Returns false for art store or my-photo content, for ambient video entered via a
        /// full-content entrance, or when a background path is set. Otherwise it returns true,
        /// including when no saved full-screen info exists. Example: ambient video with a non-full
        /// entrance and an empty ShowingBgPath gives true.
        /// </summary>
        private bool IsNeedToReleaseMainScaler(MainControl mControl)
        {
            if (DataAPI.GetFullScreenInfoWithoutValidationCheck(out SaveFullScreen saveFullScreenInfo))
            {
                if (saveFullScreenInfo.Content.IsArtStoreContentType() || saveFullScreenInfo.Content.IsMyPhotoContentType())
                {
                    ArtLog.E("It's artwork content. Do Not release main scaler");
                    return false;
                }

                if (ContentControl.Instance.IsAmbientVideoContent(saveFullScreenInfo.Content) && mControl.IsFullContentEntranceType())
                {
                    ArtLog.E("It's ambient video content and enter full screen content. Do Not release main scaler");
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(BGControl.Instance.ShowingBgPath))
            {
                ArtLog.E(" bg is already shown or requested ");
                return false;
            }

            ArtLog.E("Need to release main scaler");
            return true;

        }

        private void InitTlogMode()
        {
            PowerState powerState = Deviced.DevicePowerGetState();
            ArtLog.E($"Power state : {powerState}");

            // Cast sentinel so the variable has a value before the suspend-reason call fills it.
            const ScreenManagerSensorType DEFAULT_VALUE = (ScreenManagerSensorType)(-1);
            ScreenManagerSensorType currentSensorType = DEFAULT_VALUE;
            // When power is not Normal and the suspend-reason query fails or the reason is not
            // FolderCover, only the LongPress/LongPress cycle may be written, and the method
            // returns. A FolderCover suspend falls through to the normal-power path.
            if(powerState != PowerState.Normal)
            {
                if (ScreenAPI.ScreenManagerGetSuspendReason(ref currentSensorType) < 0 || currentSensorType != ScreenManagerSensorType.FolderCover)
                {
                    VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out string contentType);
                    if(contentType?.Equals("uneditable_tlog") == true)
                    {
                        ArtLog.E("Set Tlog exit Value To longpress");
                        VconfKeyUtil.SetTlogContentCycle(
                            new TlogContentCycleInfo(TlogEnterByTypes.LongPress, TlogExitByTypes.LongPress));
                    }
                    return;
                }
            }

            VconfKeyUtil.GetVconfString("db/lifestyle/lastcontenttype", out string lastContentType);
            // For uneditable tlog content, the stored cycle is rewritten with Enter forced to
            // LongPress and the stored Exit value kept.
            if (lastContentType?.Equals("uneditable_tlog") == true)
            {
                ArtLog.E("Set Tlog Enter Value To Default");
                try
                {
                    VconfKeyUtil.GetVconfString("db/lifestyle/tlog_content_cycle", out string vconf);
                    var tlogInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<TlogContentCycleInfo>(vconf);

                    // Exit must parse as an integer defined in TlogExitByTypes. Otherwise the
                    // throw routes to the same fallback as a JSON parse error.
                    if (tlogInfo != null && NumericUtil.TryParse(tlogInfo.Exit, out int exitValue) && 
                                Enum.IsDefined(typeof(TlogExitByTypes), exitValue))
                    {
                        VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.LongPress, (TlogExitByTypes)exitValue));
                    }
                    else
                    {
                        throw new Exception("Invalid exit value");
                    }

                }
                catch (Exception e)
                {
                    ArtLog.E("vconf is wrong . initialize vconf key. enter 2, exit 5 . exception : "+e.Message);
                    // Fallback cycle: LongPress enter, AutomaticVideoQrCode exit.
                    VconfKeyUtil.SetTlogContentCycle(
                                new TlogContentCycleInfo(TlogEnterByTypes.LongPress, TlogExitByTypes.AutomaticVideoQrCode));
                }
            }
        }

        private void SendBLImageResponse()
        {
            var view = ViewControl.Instance.GetTopVisibleViewBase();

            if (view != null)
            {
                // Only a Blueline top view triggers the IoT message. Its event is
                // bl_auto_wall_pattern for AutoWallpaperPrepare and bl_marker for any other view.
                if (view.GetViewInfo()?.IsBluelineView == true)
                {
                    Newtonsoft.Json.Linq.JObject jObj = new Newtonsoft.Json.Linq.JObject();
                    jObj.Add("event", view.GetViewType() == ViewTypes.AutoWallpaperPrepare ? "bl_auto_wall_pattern" : "bl_marker");
                    jObj.Add("key", "end_cancel");
                    jObj.Add("stat", "ok");
                    DataAPI.SendIoTServerMessage(jObj.ToString());
                }
            }
        }

    }
}
