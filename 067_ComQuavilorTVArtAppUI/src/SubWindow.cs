/*
 * Wraps a secondary, transparent NUI window that sits under the main window and is built on first
 * need by Initialize, GetWindow or Show. It starts hidden, and its focus, resize and touch events
 * are passed on as simpler events. Creating it also hands it to the SubWindowKeyControl singleton.
 * That singleton checks power state and key grab mode on each key press, then turns the key into
 * an exit event, a quick info view, a message to the content app or a "not available" toast. A
 * full-size empty RootLayout reports rotation into GUIDefines.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SubWindow : IDisposable
    {
        /// <summary>
        /// Raised with true when the window gains focus and false when it loses it.
        /// </summary>
        internal event Action<bool> WindowFocusChanged;
        internal event Action WindowResized;
        /// <summary>
        /// Raised only for touches whose first point is in the Down state; moves and releases are
        /// dropped.
        /// </summary>
        internal event Action<Window.TouchEventArgs> WindowTouched;
        /// <summary>
        /// Invoked after every Show call, and after each Hide call that finds a window, with the
        /// matching visibility type.
        /// </summary>
        public EventHandler<WindowEventArgs> IsVisibilityChangedHandler;
        /// <summary>
        /// Null until CreateSubWindow runs, and null again after DestroySubWindow, so the window
        /// can be rebuilt later.
        /// </summary>
        private Window subWindow;
        /// <summary>
        /// Full-size layout used only to receive rotation notifications; it lives and dies with
        /// subWindow.
        /// </summary>
        private RootLayout emptyView;

        public SubWindow()
        {
        }

        public void Dispose()
        {
            DestroySubWindow();
        }

        public void Initialize()
        {
            // A second call only logs, because CreateSubWindow returns early once subWindow is
            // set.
            CreateSubWindow();
        }

        public Window GetWindow()
        {
            // Creates the window lazily; the result can still be null if creation threw before the
            // constructor returned.
            if (subWindow == null)
            {
                CreateSubWindow();
            }
            return subWindow;
        }

        public bool IsVisible()
        {
            // A missing window counts as not visible.
            return subWindow?.IsVisible() ?? false;
        }

        /// <summary>
        /// Expects the window to exist: unlike Show, it never creates one.
        /// </summary>
        public void FeedKey(string keyName)
        {
            ArtLog.E("Feed [" + keyName + "] key");

            // One Key object is sent twice, first as Down and then as Up, so listeners see a full
            // press and release.
            Key key = new Key { KeyPressedName = keyName };

            key.State = Key.StateType.Down;
            subWindow.FeedKey(key);

            key.State = Key.StateType.Up;
            subWindow.FeedKey(key);
        }

        /// <summary>
        /// Order matters: the window is configured and hooked up, hidden, and parented before other
        /// parts are told it exists. Key handling and the empty view come last. Exceptions are only
        /// logged, so a failure after the constructor leaves subWindow set and only partly set up.
        /// </summary>
        private void CreateSubWindow()
        {
            if (subWindow != null)
            {
                ArtLog.E("UI window is already created.");
                return;
            }

            try
            {
                ArtLog.E(" Create SubWindow");
                // The Rectangle cast picks the constructor overload; true asks for a translucent
                // window, matching the transparent background set next.
                subWindow = new Window("ArtSubWindow", (Rectangle)null, true);
                subWindow.BackgroundColor = Color.Transparent;
                // Passes the window-manager hint named for window effects with the value "0".
                subWindow.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
                // All four orientations are allowed so the window can follow the display's
                // rotation, which the empty view then reports.
                subWindow.AddAvailableOrientation(Window.WindowOrientation.Landscape);
                subWindow.AddAvailableOrientation(Window.WindowOrientation.Portrait);
                subWindow.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
                subWindow.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);

                ArtLog.E("End to Create UI Window ");

                subWindow.FocusChanged += OnWindowFocusChanged;
                subWindow.Resized += OnWindowResized;
                subWindow.TouchEvent += OnWindowTouched;
                // Created hidden; it only appears when Show is called.
                subWindow.Hide();
                // Ties the sub window to the application's main window.
                subWindow.SetParent(Window.Instance);

                // Tells ViewControl the sub window now exists.
                UIEventManager.Instance.SendEvent(new UIEventArgs(UIEventType.SubWindowCreated), typeof(ViewControl), false);
                // From here on, key presses on this window go through SubWindowKeyControl.
                SubWindowKeyControl.Instance.Initialize(subWindow);

                CreateEmptyView();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        private void OnWindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            WindowFocusChanged?.Invoke(e.FocusGained);
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            WindowResized?.Invoke();
        }

        private void OnWindowTouched(object sender, Window.TouchEventArgs e)
        {
            // Only point 0 is inspected, so extra touch points are ignored; the mouse button is
            // read only for the log.
            PointStateType pointState = e.Touch.GetState(0);
            MouseButton mouseButton = e.Touch.GetMouseButton(0);
            ArtLog.I($"Touch point state : {pointState} , Mouse button : {mouseButton}");
            if (pointState != PointStateType.Down)
            {
                return;
            }
            WindowTouched?.Invoke(e);
        }

        /// <summary>
        /// Tears down in roughly the reverse order of creation. Handlers are detached before Hide,
        /// Reset and Dispose, so teardown does not raise this class's events.
        /// </summary>
        private void DestroySubWindow()
        {
            if (subWindow == null)
            {
                ArtLog.E("SubWindow is already destroyed.");
                return;
            }

            try
            {
                ArtLog.E($"Destroy SubWindow : {subWindow}");

                DestroyEmptyView();

                subWindow.TouchEvent -= OnWindowTouched;
                subWindow.Resized -= OnWindowResized;
                subWindow.FocusChanged -= OnWindowFocusChanged;
                subWindow.Hide();
                subWindow.Reset();
                subWindow.Dispose();
                // Clearing the field lets a later Show or GetWindow build a fresh window.
                subWindow = null;
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        public void Show()
        {
            // Show builds the window on demand, while Hide below never does.
            if (subWindow == null)
            {
                CreateSubWindow();
            }

            ArtLog.E("Show UI Window");

            subWindow?.Show();
            IsVisibilityChangedHandler?.Invoke(this, new WindowEventArgs(WindowVisibilityType.Show));
        }

        public void Hide()
        {
            if (subWindow == null )
            {
                ArtLog.E("SubWindow is null.");
                return;
            }

            ArtLog.E("Hide UI Window");

            subWindow.Hide();
            IsVisibilityChangedHandler?.Invoke(this, new WindowEventArgs(WindowVisibilityType.Hide));
        }

        //***********************************
        // Handle empty view for angle change
        //***********************************
        private void CreateEmptyView()
        {
            if (emptyView != null)
            {
                return;
            }

            ArtLog.E("Create EmptyView");
            // The layout is created on the window's default layer.
            emptyView = new RootLayout(subWindow.GetDefaultLayer());
            emptyView.Name = "SubWindow_EmptyView";
            emptyView.ClippingMode = ClippingModeType.ClipChildren;
            // Fit-to-parent in both directions keeps the layout the same size as the window,
            // including after rotation.
            emptyView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
            emptyView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToParent;
            subWindow.Add(emptyView);
            emptyView.AngleChangeEventHandler += OnAngleChanged;
        }

        private void DestroyEmptyView()
        {
            if (emptyView == null)
            {
                return;
            }

            ArtLog.E("Destroy EmptyView");
            emptyView.AngleChangeEventHandler -= OnAngleChanged;
            // Unparented before Dispose so the window no longer holds the disposed view.
            emptyView.Unparent();
            emptyView.Dispose();
            emptyView = null;
        }

        /// <summary>
        /// Copies the rotated unit size and angle into the static GUIDefines fields each time the
        /// angle changes.
        /// </summary>
        private void OnAngleChanged(object sender, RootLayout.AngleChangeEventArgs args)
        {
            ArtLog.E($"{args.RotatedUnitSize.Width} {args.RotatedUnitSize.Height} angle : {args.Angle}");
            GUIDefines.WINDOW_UNIT_SIZE = args.RotatedUnitSize;
            GUIDefines.ANGLE = args.Angle;
        }
    }

    /// <summary>
    /// Process-wide singleton; Initialize must run before DeInitialize, which dereferences
    /// subWindow.
    /// </summary>
    internal class SubWindowKeyControl
    {
        public static SubWindowKeyControl Instance { get; } = new SubWindowKeyControl();

        private Window subWindow;
        /// <summary>
        /// Set when XF86PlayBack is pressed and used on the next key-up to show the toast. Every
        /// key-down clears it, so only the latest press counts.
        /// </summary>
        private bool isNotAvailableFlag = false;

        public void Initialize(Window window)
        {
            subWindow = window;
            subWindow.KeyEvent += OnKeyEvent;
        }

        public void DeInitialize()
        {
            subWindow.KeyEvent -= OnKeyEvent;
        }

        /// <summary>
        /// Key-down handling goes in order: power state, all-keys grab, power key, exit keys, then
        /// every other key via HandleAppKey. Key-up only shows any pending toast.
        /// </summary>
        private void OnKeyEvent(object source, Window.KeyEventArgs args)
        {
            if (args.Key.State == Key.StateType.Down)
            {
                isNotAvailableFlag = false;
                AppUIStatus uiStatus = DataAPI.GetUIStatus();
                string keyName = args.Key.KeyPressedName;
                ArtLog.E($"SubWindow key event {keyName} status {uiStatus}");
                
                // Any power state other than Normal drops the key before anything else runs.
                if(Tizen.TV.System.Manager.Deviced.DevicePowerGetState() != Tizen.TV.System.Manager.PowerState.Normal)
                {
                    ArtLog.E("Power state is not normal");
                    return;
                }

                // While every key is grabbed, any key except power forces an exit. The
                // content-cycle record is set first, then all grabs are released, then a
                // ForceLowerWindow exit is sent.
                if (KeyUtil.CurrentKeyGrabType == KeyGrabTypes.All)
                {
                    if(keyName == "XF86PowerOff")
                    {
                        ArtLog.E(" it is not handled by Artapp ");
                        return;
                    }

                    VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.Shortcut, TlogExitByTypes.ForceExit));
                    KeyUtil.UnGrabAllKeys();

                    UIEventManager.Instance.SendEvent(new ExitEventArgs(Tizen.TV.System.Screen.ScreenManagerAmbientappTerminateReason.ReplaceMain, ExitType.ForceLowerWindow), typeof(MainControl), true);
                }
                else
                {
                    if (keyName == "XF86PowerOff")
                    {
                        // Outside the HM lifestyle type the power key is just swallowed.
                        if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.HM)
                        {
                            ArtLog.E(" check power key guide Timer ");
                            UIEventManager.Instance.SendEvent(new UIEventArgs(UIEventType.PowerKeyAction), typeof(MainControl), true);
                        }
                        return;
                    }
                    
                    // Exit keys act only while the window control reports resumed; otherwise they
                    // fall through to HandleAppKey. An open routine exit popup consumes the key
                    // first.
                    if (KeyUtil.IsArtExitKey(keyName) && WindowControl.Instance.IsResumed)
                    {
                        if (AmbientRoutineControl.Instance.ShowRoutineExitPopupIfRoutineStatus(keyName))
                        {
                            return;
                        }

                        if (keyName == "XF86Home")
                        {
                            KPILog.Instance.EV902_CONTENT_PLAY.ExitBy = KPILogUtil.ExitBy.RemocomAndHome;
                        }
                        else if (keyName == "XF86Exit")
                        {
                            KPILog.Instance.EV902_CONTENT_PLAY.ExitBy = KPILogUtil.ExitBy.ServiceHub;
                        }
                        
                        // First exit when not launched by CSFS and no reset flag exists: the FTE
                        // app is launched and the flag is created, so later exits take the else
                        // branch.
                        if (MainControlData.ReturnData.IsLaunchedByCSFS == false &&
                            DataAPI.IsExistedLifestyleHomeResetFlag() == false)
                        {
                            KPILog.Instance.EV902_CONTENT_PLAY.NextStatus = KPILogUtil.NextStatus.FTE;
                            ArtLog.E(" FTE LAUNCH CASE ");
                            ExApplicationControl.LaunchApp("com.quavilor.tv.ambientfte", null, false);
                            DataAPI.CreateLifestyleHomeResetFlag();

                            string vconfKeyLifestyleAppUpdated = "memory/lifestyle/notify_artapp_updated";
                            Newtonsoft.Json.Linq.JObject jsonLifestyleAppUpdatedVconfValue = new Newtonsoft.Json.Linq.JObject();
                            jsonLifestyleAppUpdatedVconfValue.Add("DataType", "FTELaunched");
                            // Writes the JSON text {"DataType":"FTELaunched"} to the vconf key.
                            VconfKeyUtil.SetVconfString(vconfKeyLifestyleAppUpdated, jsonLifestyleAppUpdatedVconfValue.ToString());
                        }
                        else
                        {
                            Tizen.TV.System.Screen.ScreenManagerAmbientappTerminateReason terminateReason;
                            KPILog.Instance.EV902_CONTENT_PLAY.NextStatus = KPILogUtil.NextStatus.LifestyleHome;
                            terminateReason = Tizen.TV.System.Screen.ScreenManagerAmbientappTerminateReason.ReplaceMain;
                            // The exit type is derived from the key name, while the terminate
                            // reason is always ReplaceMain.
                            KeyUtil.GetExitTypeByKeyName(keyName, out ExitType exitType);
                            UIEventManager.Instance.SendEvent(new ExitEventArgs(terminateReason, exitType), typeof(MainControl), true);
                        }
                    }
                    else
                    {
                        // Off timers restart only while the UI is visible.
                        if (uiStatus == AppUIStatus.Visible)
                        {
                            DataAPI.ResetOffTimer();
                            DataAPI.ResetAmbientOfftimer();
                        }

                        HandleAppKey(keyName, uiStatus);
                    }
                }
            }
            else if (args.Key.State == Key.StateType.Up && isNotAvailableFlag)
            {
                // The toast for a PlayBack press appears on release rather than on press.
                isNotAvailableFlag = false;
                ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = TextResourceHelper.GetText(TextTypes.NotAvailable)}));
            }
        }

        /// <summary>
        /// Back is handled first in every case. Then non-editable setups get a toast for every
        /// other key. Any key that breaks out of the switch or is not listed also ends in the
        /// toast.
        /// </summary>
        private void HandleAppKey(string keyName, AppUIStatus uiStatus)
        {
            ArtLog.E($"HandleAppKey : {keyName} ui status : {uiStatus}");
            RequestFullScreen fullScreenContent = ContentControl.Instance.GetFullScreenInfo();
            Content currentContent = null;
            if (fullScreenContent != null)
            {
                currentContent = fullScreenContent.Content;
            }

            if (keyName == "XF86Back")
            {
                // The loading view is removed only when a stackable view still exists beneath it.
                if(ViewControl.Instance.GetCurrentView()?.GetViewType() == ViewTypes.Loading &&
                    ViewControl.Instance.IsStackableViewExist())
                {
                    ArtLog.E("POP LOADING VIEW");
                    ViewControl.Instance.DestroyViewByViewType(ViewTypes.Loading);
                }

                if (uiStatus == AppUIStatus.Visible)
                {
                    // Back asks MainControl to switch away only while the UI is visible; otherwise
                    // it has no further effect.
                    UIEventManager.Instance.SendEvent(new SwitchByReturnEventArgs(SwitchByReturnEventArgs.SwitchReason.ReturnKeyPressed), typeof(MainControl), true);
                }
                
                return;
            }

            if (!SystemInfoUtil.IsHotelEditable)
            {
                ArtLog.I("It's not ambient editable. Do not handle key : [" + keyName + "]");
                ShowNotAvailableToastPopup();
                return;
            }

            switch (keyName)
            {
                case "Return":
                case "Up":
                case "Down":
                    // Return, Up and Down open quick info only when no focused view is visible.
                    // Ambient content must also already be in the foreground.
                    if (!ViewControl.Instance.IsVisibleFocusedViewExist())
                    {
                        if (currentContent == null)
                        {
                            ArtLog.E("current content is null");
                            return;
                        }
                        if (fullScreenContent.Content.IsAmbientContentType() && !UIUtil.IsForegroundState(currentContent.AppID))
                        {
                            ArtLog.E("Ambient content is not launched yet");
                            return;
                        }
                        ViewControl.Instance.CreateView(new QuickInfoViewInfo(ViewTypes.QuickInfo, fullScreenContent.Category, fullScreenContent.Content));
                    }
                    return;
                case "Left":
                case "Right":
                    // With ambient content in the foreground, Left and Right are forwarded to the
                    // content app. Otherwise they open quick info carrying the key name.
                    if (ViewControl.Instance.IsVisibleFocusedViewExist())
                    {
                        return;
                    }
                    if (currentContent == null)
                    {
                        ArtLog.E("current content is null");
                        return;
                    }
                    if (currentContent.IsAmbientContentType() && UIUtil.IsForegroundState(currentContent.AppID))
                    {
                        AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.ContentAppKey, keyName);
                    }
                    else
                    {
                        ViewControl.Instance.CreateView(new QuickInfoViewInfo(ViewTypes.QuickInfo, fullScreenContent.Category, currentContent, keyName));
                    }
                    return;
                // This key is ignored without a toast.
                case "XF86PlayBackGame":
                    {
                        return;
                    }
                case "XF86PlayBack":
                    // Defers the toast to the key-up branch of OnKeyEvent.
                    isNotAvailableFlag = true;
                    return;
                // The demo screen needs HM, a visible UI, non-ambient content, no preview and shop
                // mode. With null content the check is null == false, which is false, so it fails.
                // Every other case, preview included, breaks to the toast.
                case "XF86Color":
                case "XF86More":
                    // Demo Screen
                    if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.HM &&
                    uiStatus == AppUIStatus.Visible &&
                    currentContent?.IsAmbientContentType() == false)
                    {
                        if (ContentControl.Instance.IsPreviewStatus())
                        {
                            ArtLog.I("Preview status");
                            break;
                        }
                        else if (VconfKeyUtil.GetShopMode())
                        {
                            ViewControl.Instance.CreateView(new DemoScreenViewInfo(ViewTypes.DemoScreen));
                            return;
                        }
                    }
                    break;
            }
            // Reached by keys not listed above and by cases that break out of the switch.
            ShowNotAvailableToastPopup();
        }

        private void ShowNotAvailableToastPopup()
        {
            ArtLog.E("Show Not Available Toast Popup");
            ViewControl.Instance.CreateView(new ToastPopupViewInfo(ViewTypes.ToastPopup, null, null, new ToastPopupInfo { message = TextResourceHelper.GetText(TextTypes.NotAvailable)}));
        }
    }
}
