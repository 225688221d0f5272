/*
 * Hosts the TV screen application and relays each platform lifecycle callback (create, resume,
 * pause, terminate, low memory, locale change, app control) to every registered BPIMain module in
 * registration order. Shared flags coordinate the steps: Hidden tracks whether the view is shown,
 * needResume stops the resume sequence running twice, and hideReason selects how the view is
 * hidden. Showing runs Show, which notifies the modules and hands them to a WaitReleaser built
 * with ShowLater and HideLater as its callbacks. Hiding runs Hide in the same way, and HideLater
 * may finish in OnHideFinished. Modules must be registered through RegisterApp before OnCreate to
 * receive OnCreate.
 */
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>
    /// Implements IChangeValue so that OnCreate can register it as the Vdb listener for the
    /// "wait_pause" key.
    /// </summary>
    class NUIApp : FluxApplication, IChangeValue
    {
        /// <summary>
        /// Starts true because nothing is shown before the first Show; Hide, WindowHide and
        /// SetWindowVisible read it to skip a hide when already hidden.
        /// </summary>
        public bool Hidden { get; private set; } = true;
        /// <summary>
        /// When true, _OnResume forwards OnResume to the modules but skips the pre, mid and post
        /// resume steps, so the view is not shown.
        /// </summary>
        internal bool keepHideState = false;

        List<BPIMain> apps;
        WindowHider windowHider;
        KeyRegistrant keyRegistrant;
        /// <summary>
        /// Assigned in OnCreate; Show and Hide dereference it, so they cannot run before OnCreate.
        /// </summary>
        WaitReleaser waitReleaser = null;

        /// <summary>
        /// Optional. When it is null, the "== true" test in OnCreate fails and the "== false" test
        /// in StartShow also fails, so StartShow goes ahead.
        /// </summary>
        CheckShowStatusHandler ShowStatusHandler;

        bool writeWindowId = false;
        FSPowerManager pm = null;

        /// <summary>
        /// Set by WindowHide or _OnPause, read by HideLater to choose the hide style, and reset to
        /// None at the end of HideLater.
        /// </summary>
        internal HideReason hideReason = HideReason.None;

        BixbyManager bixbyManager;

        public event BPIEventDelegate BpiEvent;

        public NUIApp() : base(NUIApplication.WindowMode.Opaque)
        {
            apps = new List<BPIMain>();
        }

        public void RegisterApp(BPIMain app)
        {
            apps.Add(app);
        }

        protected override void OnCreate()
        {
            // The culture is first taken from the current culture and then replaced below by the
            // culture mapped from the TV menu language.
            Tizen.Tv.App.CoBA.Text.PConScreen.Resources.Culture = global::System.Globalization.CultureInfo.CurrentCulture;

            string language = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            CultureInfo culturInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(language);
            Tizen.Tv.App.CoBA.Text.PConScreen.Resources.Culture = culturInfo;
            FSLogger.Debug($"Resources.Culture : {Tizen.Tv.App.CoBA.Text.PConScreen.Resources.Culture}, {(global::System.Globalization.CultureInfo.CurrentCulture)}, {language}");

            FSLogger.Error("NUIApp.OnCreate");

            FSLogger.CheckTime("NUIApp.OnCreate - START");
            using (var checkTime = new CheckTime("CT:NUI RegisterPreset"))
            {
                // Outside work mode, pointer input is limited to remote-style focus movement.
                if (!Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
                {
                    UIConfig.SupportPointingMode = UIConfig.PointingMode.AsRemoteFocusOnly;
                }

                ComponentEntry.Initialize();
                if (Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
                {
                    PopupDefaultValues.NormalPortraitScale = 0.75f;
                }
                checkTime.Check();
                PresetController.RegisterPresets();
            }

            // Runs after presets and component entry are initialised, so the base creation can use
            // them.
            base.OnCreate();

            NUIApplication.MultilingualResourceManager = Tizen.Tv.App.CoBA.Text.PConScreen.Resources.ResourceManager;
            bixbyManager = new BixbyManager();
            using (new CheckTime("CT:NUI On Create"))
            {
                // WindowHider receives WindowHide as its callback, so its hides go through the
                // same Hidden guard.
                windowHider = new WindowHider(Window.Instance, WindowHide);

                // Modules are created before the window aux hint is set.
                apps.ForEach(s => s.OnCreate());
                windowHider.SetAuxHint();

                keyRegistrant = new KeyRegistrant(Window.Instance);
                TVWindow.IgnoreKeyEvent(Window.Instance);
                if (!Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
                {
                    TVWindow.GetCursor(Window.Instance).Enable(false);
                    TVWindow.GetCursor(Window.Instance).SetCustomType("pconscreen-theme", "rws_cursor");
                }

                // The listener is removed again in OnTerminate; changes to this key reach
                // OnChangeValue.
                Singleton<Vdb>.GetInstance().RegisterListener("wait_pause", this);

                pm = new FSPowerManager();
            }

            FSLogger.CheckTime("NUIApp.OnCreate - END");

            waitReleaser = new WaitReleaser(ShowLater, HideLater);

            if (GUIDef.MULTIMODE)
            {
                Window.Instance.SetAcceptFocus(false);
            }

            // On this profile, a missing marker file marks a cold boot; _OnResume then enables key
            // events even without window control.
            if (FSSystemProperty.IsEdenProfile)
            {
                if (!global::System.IO.File.Exists("/tmp/firstscreen_ready"))
                {
                    FSLogger.Debug($"File not created!");
                    CurrentState.IsColdBoot= true;
                    CurrentState.ColdbootMode = true;
                }
            }

            Tizen.Tv.App.CoBA.Components.PConScreen.VirtualKeyUtil.CreateVirtualKey();

            waitReleaser = new WaitReleaser(ShowLater, HideLater);

            // If the handler reports that the screen should show, resume now and clear needResume
            // so the next OnResume skips _OnResume. Otherwise that OnResume runs it.
            if (ShowStatusHandler?.Invoke() == true)
            {
                _OnResume();
                needResume = false;
            }
            else
            {
                needResume = true;
            }
        }

        /// <summary>
        /// Teardown runs in this order: Bixby, key registration, the END_CONTENT event, the
        /// modules, the Vdb listener, the components, and finally the base class.
        /// </summary>
        protected override void OnTerminate()
        {
            using (new CheckDeadlock("NUIApp.OnTerminate"))
            {
                FSLogger.Error("NUIApp.OnTerminate");

                bixbyManager.Close();
                keyRegistrant.UnregisterKey();

                Tizen.TV.Service.CoBA.Common.Singleton<Tizen.Tv.App.CoBA.Components.PConScreen.PSEventManager>.GetInstance().SendPSEvent(Tizen.Tv.App.CoBA.Components.PConScreen.PSEvent.END_CONTENT, null);

                apps.ForEach(s => s.OnTerminate());

                Singleton<Vdb>.GetInstance().UnregisterListener("wait_pause", this);

                ComponentEntry.CleanUp();

                base.OnTerminate();
            }
        }

        /// <summary>
        /// Resume path shared by OnCreate, OnResume and SetWindowVisible; it calls base.OnResume
        /// itself, so the callers must not call it again.
        /// </summary>
        private void _OnResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - START");

            FSLogger.Error("NUIApp.OnResume");

            base.OnResume();

            // Key events are taken from the window when window control is enabled or on a cold
            // boot.
            if (GUIDef.WINDOW_CONTROL_ENABLE || CurrentState.IsColdBoot)
            {
                using (new CheckDeadlock("NUIApp.ReceiveKeyEvent"))
                {
                    TVWindow.ReceiveKeyEvent(Window.Instance);
                }
            }

            CurrentState.IsResume = true;

            Tizen.Tv.App.CoBA.Components.PConScreen.WorkspaceUtil.WindowShowForPreLoading("OnResume");
            Singleton<Tizen.Tv.App.CoBA.Components.PConScreen.PSEventManager>.GetInstance().SendPSEvent(Tizen.Tv.App.CoBA.Components.PConScreen.PSEvent.START_OTHER_APP, null);

            if (keepHideState)
            {
                FSLogger.Debug("needHideRootView true, Change status to Resume and Don't show view");
                apps.ForEach(s => s.OnResume());
            }
            else
            {
                using (new CheckTime("NUIApp.OnResume"))
                {
                    OnPreResume();
                    OnMidResume();
                    OnPostResume();
                    // The cold boot state lasts only until the first full resume sequence has
                    // finished.
                    CurrentState.IsColdBoot = false;
                }
                CurrentState.PausedWithShow = false;
                FSLogger.CheckTime("NUIApp.OnResume - END 1");
            }
        }

        /// <summary>
        /// Called on every OnResume even when _OnResume is skipped; the mirroring started here is
        /// stopped in _OnPause, and the menu disabled here is enabled there.
        /// </summary>
        private void SettingResumeConfig()
        {
            if (Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.GetDeviceFeatureSupport(Tizen.Tv.App.CoBA.Components.PConScreen.DeviceFeature.FpsMirroring) || Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.GetDeviceFeatureSupport(Tizen.Tv.App.CoBA.Components.PConScreen.DeviceFeature.Mirroring))
            {
                Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.StartMirroring(true);
            }

            Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.isFirstResumeForUpdate = true;
            Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.FirstVoiceGuideItem = "";
            Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.isFirstVoiceGuideWithDeviceForResume = true;
            if (!Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
            {
                Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.SetLastService();
                Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.SetCurrentSource();
            }
            // In multi mode focus is not repositioned on show.
            if (!GUIDef.MULTIMODE)
                FocusPosition.SetFocusOnShow();
            Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.DisableMenu();
        }

        /// <summary>
        /// One-shot skip flag. Example: OnCreate runs _OnResume and sets it false; the next
        /// OnResume sees false, sets it back to true and skips; a later Hide also sets it true, so
        /// the next OnResume runs the full resume.
        /// </summary>
        bool needResume = true;
        protected override void OnResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - START");
            if (!needResume)
            {
                needResume = true;
            }
            else
            {
                _OnResume();
            }

            SettingResumeConfig();

            FSLogger.CheckTime("NUIApp.OnResume - END 2");
        }

        private void OnPreResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - PreResume");
            // The controller may not be resolvable, in which case the null-conditional call does
            // nothing.
            Singleton.Resolve<ViewController>()?.OnPreResume();
            
        }

        private void OnMidResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - MidResume");
            // Modules resume before the view controller's mid-resume step.
            apps.ForEach(s => s.OnResume());
            Singleton.Resolve<ViewController>()?.OnMidResume();
        }

        private void OnPostResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - PostResume");

            using (new CheckDeadlock("NUIApp.OnPostResume"))
            {
                FSLogger.Debug("NUIApp.OnPostResume");

                // Show makes the view visible through the modules and the WaitReleaser.
                Show();

                if (!writeWindowId)
                {
                    writeWindowId = true;
                }
            }
        }

        protected override void OnPause()
        {
            FSLogger.CheckTime("NUIApp.OnPause - START");

            // Clears the stored skip-app value and any app control arguments before pausing.
            Singleton<Vdb>.GetInstance().Set(Vdb.STR_SKIP_APP, "");
            AppControlConverter.ClearArgs();

            // A pause caused by an exit hide does not record PausedWithShow.
            if (hideReason != HideReason.ByExit)
            {

                if (CurrentState.CurrentShowState == "full")
                {
                    FSLogger.Error($"Paused with shown");
                    CurrentState.PausedWithShow = true;

                    // The timer is created once and reused; Stop followed by Start restarts the
                    // 500 ms countdown on each pause.
                    if (pauseTimer == null)
                    {
                        pauseTimer = new Timer(500);
                        pauseTimer.Tick += (object source, Timer.TickEventArgs e) =>
                        {
                            // If the viewer app has taken full screen by the time the timer fires,
                            // PausedWithShow is cleared so that OnHideFinished lowers the window.
                            // Returning false stops the timer from repeating.
                            string fullActivePackage = Vconf.GetString("memory/appfw/current_fullscreen_appid");
                            if (fullActivePackage == "org.tizen.tv-viewer")
                            {
                                CurrentState.PausedWithShow = false;
                            }
                            return false;
                        };
                    }
                    pauseTimer.Stop();
                    pauseTimer.Start();
                }
            }

            _OnPause();

            if (Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
            {
                FSLogger.Debug($"CurrentState.FirstFocus = true !!");
                // In work mode, the first-focus state is set again after each pause.
                CurrentState.FirstFocus = true;
            }

            FSLogger.CheckTime("NUIApp.OnPause - END");
        }
        /// <summary>
        /// Public, so pausing logic can also run outside the platform callback.
        /// </summary>
        public void _OnPause()
        {
            using (new CheckTime("_OnPause"))
            {
                FSLogger.Error("NUIApp._OnPause");

                CurrentState.IsResume = false;

                if (Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
                {
                    FSLogger.Debug("Start with lower");
                    // In work mode the window is lowered as soon as the pause starts.
                    Window.Instance.Lower();
                }

                Tizen.TV.Service.CoBA.Common.Singleton<Tizen.Tv.App.CoBA.Components.PConScreen.PSEventManager>.GetInstance().SendPSEvent(Tizen.Tv.App.CoBA.Components.PConScreen.PSEvent.END_OTHER_APP, null);
                if (Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.GetDeviceFeatureSupport(Tizen.Tv.App.CoBA.Components.PConScreen.DeviceFeature.FpsMirroring) || Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.GetDeviceFeatureSupport(Tizen.Tv.App.CoBA.Components.PConScreen.DeviceFeature.Mirroring))
                {
                    Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.StartMirroring(false);
                }

                Tizen.Tv.App.CoBA.Components.PConScreen.SystemConfigUtil.Instance.EnableMenu();
                // Hides only if the view is shown. ByPause makes HideLater hide the view without
                // animation and raise the Hide event directly, with no OnHideFinished callback.
                if (!Hidden)
                {
                    hideReason = HideReason.ByPause;
                    Hide();
                }

                using (new CheckDeadlock("NUIApp.OnPause: ClearFocus"))
                {
                    // Clears focus so that no view keeps key focus while paused.
                    FocusManager.Instance.ClearFocus();
                }

                apps.ForEach(s => s.OnPause());
                base.OnPause();

                // Resets the wait flag after the modules and base class have paused; OnChangeValue
                // acts only on a true value.
                Singleton<Vdb>.GetInstance().SetCustomKey("wait_pause", false);
                Singleton.Resolve<ViewController>()?.WaitPause(false);
                FSLogger.Error("NUIApp._OnPause - END");
            }
        }        

        /// <summary>
        /// Hidden is cleared first, so a WindowHide during the module callbacks is not ignored.
        /// </summary>
        public void Show()
        {
            Hidden = false;

            apps.ForEach(s => s.OnShow());
            waitReleaser.Show(apps);
        }

        /// <summary>
        /// Runs as a WaitReleaser callback. It notifies the view controller, raises the Show event,
        /// and turns auto hide off when the power state is Active.
        /// </summary>
        internal void ShowLater()
        {
            Singleton.Resolve<ViewController>()?.OnShow();

            using (new CheckTime("BPIEvent.Show"))
            {
                BpiEvent?.Invoke(BPIEvent.Show);
            }

            FSLogger.Debug("CurrentState.CurrentShowState " + CurrentState.CurrentShowState);

            if (pm.PowerState() == FSPowerManager.State.Active)
            {
                windowHider.SetAutoHideEnabled(false);
            }
        }

        /// <summary>
        /// Raises HideStart before changing any state. It sets needResume so that the next OnResume
        /// runs the full resume sequence.
        /// </summary>
        public void Hide()
        {
            BpiEvent?.Invoke(BPIEvent.HideStart);
            Hidden = true;
            using (new CheckDeadlock("NUIApp.Hide, call OnHide for apps"))
            {
                apps.ForEach(s => s.OnHide());
            }
            waitReleaser.Hide(apps);
            needResume = true;
        }

        /// <summary>
        /// Passed as the completion callback to the view controller's Hide. The window is lowered
        /// unless the app paused while shown.
        /// </summary>
        public void OnHideFinished()
        {
            FSLogger.Debug($"WindowHider.OnHideFinished hideReason={hideReason}");

            if (!CurrentState.PausedWithShow)
            {
                windowHider.WindowLower();
            }

            FSLogger.CheckTime($"OnHideFinished - hideReason={hideReason}");

            using (new CheckDeadlock("NUIApp.Hide, invoke BPIEvent.Hide"))
            {
                BpiEvent?.Invoke(BPIEvent.Hide);
            }
        }

        internal void HideLater()
        {
            FSLogger.Debug($"HideLater hideReason={hideReason}");
            // None hides without animation and finishes in OnHideFinished. ByPause hides without
            // animation and raises Hide directly. Any other reason, such as ByExit, hides with
            // animation and finishes in OnHideFinished.
            if (hideReason == HideReason.None || hideReason == HideReason.ByPause)
            {
                using (new CheckDeadlock("NUIApp.Hide, HideNoAnimation"))
                {
                    if (hideReason == HideReason.None)
                    {
                        Singleton.Resolve<ViewController>()?.Hide(false, OnHideFinished);
                    }
                    else
                    {
                        Singleton.Resolve<ViewController>()?.Hide(false, null);                    
                        BpiEvent?.Invoke(BPIEvent.Hide);
                    }
                }
            }
            else
            {
                Singleton.Resolve<ViewController>()?.Hide(true, OnHideFinished);
            }
            // Auto hide is stopped and the reason is reset, so the next hide uses None unless a
            // new reason is set.
            windowHider.StopAutoHide();
            hideReason = HideReason.None;
        }

        /// <summary>
        /// Shows again without a platform resume. It repeats the pre and mid resume steps and Show,
        /// but skips base.OnResume and OnPostResume.
        /// </summary>
        public void StartShow()
        {
            FSLogger.Debug($"StartShow");

            CurrentState.IsResume = true;

            // IsResume is already true when this early return happens.
            if (ShowStatusHandler?.Invoke() == false)
            {
                FSLogger.Debug("ShowStatus Hide, return");
                return;
            }

            Singleton.Resolve<ViewController>()?.OnPreResume();
            apps.ForEach(s => s.OnResume());
            Singleton.Resolve<ViewController>()?.OnMidResume();
            Show();

            // Multi mode unlocks the FPS view; other modes announce that the screen has resumed.
            if (GUIDef.MULTIMODE)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FpsUnlock, null);
            }
            else
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ResumedPconScreen, null);
            }
        }

        /// <summary>
        /// Marks the app as not resumed, then hides with the default reason None.
        /// </summary>
        public void StartHide()
        {
            CurrentState.IsResume = false;

            WindowHide();
        }

        private Timer pauseTimer = null;

        /// <summary>
        /// Guarded by Hidden. The reason is stored in the field before Hide, so HideLater sees it
        /// later.
        /// </summary>
        public void WindowHide(HideReason hideReason = HideReason.None)
        {
            if (Hidden)
            {
                FSLogger.Debug("WindowHider.Hide ignore, already hiding");
                return;
            }

            FSLogger.Debug($"WindowHider.Hide");

            this.hideReason = hideReason;

            Hide();
            windowHider.StopAutoHide();
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLowMemory");

            apps.ForEach(s => s.OnLowMemory());
            // The low memory flag is set after the modules have been notified and is not cleared
            // here.
            CurrentState.LowMemory = true;
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLocaleChanged");

            base.OnLocaleChanged(e);

            // A null locale becomes a null string, which is passed to the converter and to the
            // modules.
            CultureInfo culturInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(e.Locale?.ToString());
            Tizen.Tv.App.CoBA.Text.PConScreen.Resources.Culture = culturInfo;
            FSLogger.Debug($"Resources.Culture : {Tizen.Tv.App.CoBA.Text.PConScreen.Resources.Culture}, {(global::System.Globalization.CultureInfo.CurrentCulture)}, {e.Locale?.ToString()}");

            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FSLogger.Error("NUIApp.OnAppControlReceived");

            base.OnAppControlReceived(e);
            // A null result means the request is ignored. handleByNui tells whether to reply to
            // the launch request.
            AppControlEventArgs args = AppControlConverter.OnAppControlReceived(e, out bool handleByNui);
            if (args != null)
            {
                Singleton.Resolve<ViewController>()?.OnAppControlReceived();
                apps.ForEach(s => s.OnAppControlReceived(args));
                if (handleByNui)
                {
                    FSLogger.Info($"ReplyToLaunchRequest");
                    var appControl = new Tizen.Applications.AppControl();
                    // Replies with an empty AppControl marked Succeeded; the reply is skipped when
                    // the received control is null.
                    e.ReceivedAppControl?.ReplyToLaunchRequest(appControl, AppControlReplyResult.Succeeded);
                }
            }
        }

        /// <summary>
        /// Shows or hides the native window directly. Outside work mode a shown window is also
        /// raised, and auto hide is turned off.
        /// </summary>
        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            FSLogger.Info($"visible={visible}, keepVisible={keepVisible}");
            if (visible)
            {
                Window.Instance.Show();
                if (!Tizen.Tv.App.CoBA.Components.PConScreen.ResourcePConScreen.workMode)
                {
                    Window.Instance.Raise();
                }
                windowHider.SetAutoHideEnabled(false);

                // With keepVisible and the Display power state, the resume sequence runs here and
                // needResume is cleared so the next OnResume skips it.
                if (keepVisible && pm.PowerState() == FSPowerManager.State.Display)
                {
                    CurrentState.PausedWithShow = false;
                    _OnResume();
                    needResume = false;
                }
            }
            else
            {
                Window.Instance.Hide();
                // Hides the view too if it is shown; hideReason keeps its current value.
                if (!Hidden)
                {
                    Hide();
                }
            }
        }

        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            ShowStatusHandler = handler;
        }

        internal void SetAutoHide(bool enable)
        {
            windowHider.SetAutoHideEnabled(enable);
        }

        /// <summary>
        /// A true value for "wait_pause" tells the view controller to wait; a false value does
        /// nothing here, and _OnPause resets the key to false.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            switch (key)
            {
                case "wait_pause":
                    if ((bool)value) Singleton.Resolve<ViewController>()?.WaitPause(true);
                    break;
            }
        }

        /// <summary>
        /// Listener overloads for string and integer keys, which this app ignores.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value) { }
        public void OnChangeValue(Vdb.IntegerKey key, int value) { }
    }
}
