/*
 * Coordinates the app's main and sub windows through one shared instance. Initialize creates both
 * windows, hooks the sub window's focus, resize and touch events and the main window's stack
 * event, and registers a vconf callback for fullscreen app changes; DeInitialize undoes these.
 * Animated raising and lowering go through a black transition, and OnBlackAnimCB does the real
 * raise or the lower sequence when it completes. An animated lower stores its WindowLowerInfo in a
 * field that this callback reads and then clears. Initialize must run first, because the other
 * methods use the window fields directly.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.TV.System;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class WindowControl
    {
        private MainWindow mainWindow;
        private SubWindow subWindow;
        private WindowLowerInfo windowLowerInfo;
        /// <summary>
        /// Set only when focus was cleared because focus was lost while both windows were visible.
        /// It is reset on regaining focus, when either window is hidden, on LowerMainWindow and on
        /// HideSubWindow, so focus is restored only after such a forced clear.
        /// </summary>
        private bool isFocusForciblyCleared;

        /// <summary>
        /// Instance
        /// </summary>
        public static WindowControl Instance { get; } = new WindowControl();

        /// <summary>
        /// Is resumed?
        /// </summary>
        public bool IsResumed { get; set; }

        /// <summary>
        /// On window resized handler
        /// </summary>
        /// <param name="orientation"></param>
        public delegate void WindowResizedHandler(Window.WindowOrientation orientation);

        /// <summary>
        /// On window resized delegate
        /// </summary>
        public WindowResizedHandler WindowResized;

        /// <summary>
        /// On window stack changed delegate
        /// </summary>
        public MainWindow.WindowStackChangedHandler MainWindowStackChanged;

        /// <summary>
        /// Initialize window control
        /// </summary>
        public void Initialize()
        {
            // Any exception is logged and not rethrown, so a failure can leave initialization
            // partly done and the window fields unset.
            try
            {
                ArtLog.E("Initialize");

                mainWindow = new MainWindow();
                subWindow = new SubWindow();

                // Sub window handlers are attached right after construction, before the main
                // window is initialized.
                subWindow.WindowFocusChanged += OnWindowFocusChanged;
                subWindow.WindowResized += OnWindowResized;
                subWindow.WindowTouched += OnWindowTouched;

                mainWindow.Initialize();
                mainWindow.WindowStackChanged += OnMainWindowStackChanged;

                // The same callback method is passed to IgnoreKeyChanged in DeInitialize to stop
                // notifications for this key.
                Vconf.NotifyKeyChanged("memory/appfw/current_fullscreen_appid", FullscreenAppChangedCallback, IntPtr.Zero);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        /// <summary>
        /// Deinitialize window control
        /// </summary>
        public void DeInitialize()
        {
            // Teardown stops the vconf notifications, detaches the sub window handlers before
            // disposing it, then detaches from and deinitializes the main window.
            Vconf.IgnoreKeyChanged("memory/appfw/current_fullscreen_appid", FullscreenAppChangedCallback);

            subWindow.WindowTouched -= OnWindowTouched;
            subWindow.WindowResized -= OnWindowResized;
            subWindow.WindowFocusChanged -= OnWindowFocusChanged;
            subWindow.Dispose();

            mainWindow.WindowStackChanged -= OnMainWindowStackChanged;
            mainWindow.DeInitialize();
        }

        /// <summary>
        /// Set window relationship
        /// </summary>
        public void SetWindowRelationship()
        {
            ArtLog.E("Set Parent ( MainWindow <-> SubWindow )");

            // The sub window is parented to Window.Instance, which links the two windows.
            subWindow.GetWindow().SetParent(Window.Instance);
        }

        /// <summary>
        /// Pre raise window
        /// </summary>
        public void PreRaiseMainWindow()
        {
            // Starts CPU boosting, then begins the same enter-black transition as an animated
            // RaiseMainWindow; the raise happens in OnBlackAnimCB.
            BoostControl.Instance.Start(Tizen.System.CpuBoostingLevel.FHD60FPS);
            BlackWindowControl.Instance.ShowBlackWind(TransitionType.EnterBlack, new BlackWindowControl.BlackWindowAnimCallback(OnBlackAnimCB), true, false);
        }

        /// <summary>
        /// Raise main window
        /// </summary>
        /// <param name="withAnim"></param>
        public void RaiseMainWindow(bool withAnim = true)
        {
            ArtLog.I($"Raise MainWindow : {withAnim}");

            // With animation, the raise is deferred to OnBlackAnimCB when the EnterBlack
            // transition completes; without it, the window is raised at once.
            if (withAnim)
            {
                BlackWindowControl.Instance.ShowBlackWind(TransitionType.EnterBlack, new BlackWindowControl.BlackWindowAnimCallback(OnBlackAnimCB), true, false);
            }
            else
            {
                mainWindow.RaiseWindow();
            }
        }

        /// <summary>
        /// Lower main window
        /// </summary>
        /// <param name="withAnim"></param>
        /// <param name="winInfo"></param>
        public void LowerMainWindow(bool withAnim = true, WindowLowerInfo winInfo = null)
        {
            ArtLog.I($@"Lower MainWindow. withAnim? : {withAnim} , lowerInfo name : {winInfo?.appName}, lower requested : {winInfo?.isLowerRequested}");

            if (withAnim)
            {
                // Kept for OnBlackAnimCB, which uses it after the ExitBlack transition and then
                // sets it to null.
                windowLowerInfo = winInfo;
                BlackWindowControl.Instance.ShowBlackWind(TransitionType.ExitBlack, new BlackWindowControl.BlackWindowAnimCallback(OnBlackAnimCB), true, false);
            }
            else
            {
                // A null winInfo means a plain lower with isLowerRequested false and no app
                // launch.
                bool isLowerRequested = false;

                if (winInfo != null)
                {
                    isLowerRequested = winInfo.isLowerRequested;
                }

                mainWindow.LowerWindow(isLowerRequested);

                windowLowerInfo = null;
            }

            // Runs on both paths, so lowering always drops any pending focus restore.
            isFocusForciblyCleared = false;
        }

        /// <summary>
        /// Get subwindow
        /// </summary>
        /// <returns></returns>
        public Window GetSubWindow()
        {
            return subWindow.GetWindow();
        }

        /// <summary>
        /// Show subwindow
        /// </summary>
        public void ShowSubWindow()
        {
            ArtLog.I("Show SubWindow");
            subWindow.Show();
        }

        /// <summary>
        /// Hide subwindow
        /// </summary>
        public void HideSubWindow()
        {
            ArtLog.I("Hide SubWindow");
            subWindow.Hide();

            isFocusForciblyCleared = false;
        }

        /// <summary>
        /// Register subwindow visibility changed handler
        /// </summary>
        /// <param name="handler"></param>
        public void RegisterSubWindowVisibilityChangedHandler(EventHandler<WindowEventArgs> handler)
        {
            subWindow.IsVisibilityChangedHandler += handler;
        }

        /// <summary>
        /// Get window state
        /// </summary>
        /// <returns></returns>
        public WindowStateTypes GetWindowState()
        {
            return mainWindow.WindowState;
        }

        private void OnWindowFocusChanged(bool focusGained)
        {
            ArtLog.I($"Visibility [Main : {mainWindow.IsVisible()} , Sub : {subWindow.IsVisible()}] | Focus gained : {focusGained} | Focus forcibly cleared : {isFocusForciblyCleared}");

            // Focus is managed only while both windows are visible; otherwise the flag is reset so
            // a later focus gain does not restore focus.
            if(mainWindow.IsVisible() && subWindow.IsVisible())
            {
                if(focusGained == false)
                {
                    ArtLog.I("Window lost focus. Clear focus !");

                    isFocusForciblyCleared = true;
                    FocusControl.Instance.ClearFocus();                    
                }
                else
                {
                    // Focus is restored to the top view only if this handler cleared it earlier,
                    // not on every focus gain.
                    if(isFocusForciblyCleared)
                    {
                        ArtLog.I("Window gained focus. Set focust to top view !");

                        isFocusForciblyCleared = false;
                        FocusControl.Instance.SetFocusToTopView();
                    }
                }
            }
            else
            {
                isFocusForciblyCleared = false;
            }
        }

        private void OnWindowResized()
        {
            // The orientation comes from the current angle and is passed to WindowResized
            // subscribers, if any.
            Window.WindowOrientation orientation = UIUtil.GetCurrentOrientationByAngle();

            WindowResized?.Invoke(orientation);
        }

        private void OnWindowTouched(Window.TouchEventArgs e)
        {
            ArtLog.I($@"Subwindow touched. IsResumed : {IsResumed} , BlackWindType : {BlackWindowControl.Instance.CurWindType} , CurKeyGrabType : {KeyUtil.CurrentKeyGrabType}");

            // A touch exits the app only when it is resumed, no black transition is running and
            // all keys are grabbed. Otherwise the touch goes to content or mouse handling.
            if (IsResumed && BlackWindowControl.Instance.CurWindType == TransitionType.NONE && KeyUtil.CurrentKeyGrabType == KeyGrabTypes.All)
            {
                ArtLog.E("+");

                /* Lower ArtApplication */
                VconfKeyUtil.SetTlogContentCycle(new TlogContentCycleInfo(TlogEnterByTypes.USERINTERACTION, TlogExitByTypes.BACK));
                // Keys are released and an exit event of type ForceLowerWindow is sent to
                // MainControl with a user-exit reason.
                KeyUtil.UnGrabAllKeys();
                UIEventManager.Instance.SendEvent(new ExitEventArgs(ScreenManagerAmbientappTerminateReason.SCREEN_MANAGER_AMBIENTAPP_TERMINATE_REASON_USER_EXIT, ExitType.ForceLowerWindow), typeof(MainControl), true);

                ArtLog.E("-");
            }
            else
            {
                /* Content Touch */
                try
                {
                    // Touch forwarding applies only when fullscreen info is available and its
                    // content is an ambient content type.
                    bool isGet = DataAPI.GetFullScreenInfo(out SaveFullScreen CurrentFullScreenInfo);

                    if (isGet && CurrentFullScreenInfo != null && CurrentFullScreenInfo.Content?.IsAmbientContentType() == true)
                    {
                        string curAppId = string.Empty;

                        // Image and MyPhotos content use a fixed app id; other content looks up
                        // its app id by content ID, which may return null or empty and then skips
                        // forwarding.
                        if (CurrentFullScreenInfo.Content.ContentType == ContentDefine.ContentType.Image || CurrentFullScreenInfo.Content.ContentType == ContentDefine.ContentType.MyPhotos)
                        {
                            /* Image content does not have app */
                            curAppId = "com.quavilor.tv.contentimageapp";
                        }
                        else
                        {
                            curAppId = DataUtil.AppDBInstance.GetAppId(CurrentFullScreenInfo.Content.ContentID);
                        }

                        ArtLog.I("Touched AppID: " + curAppId);

                        if (!string.IsNullOrEmpty(curAppId))
                        {
                            // The installed-app info is disposed when the block ends.
                            using (var appInfo = ApplicationManager.GetInstalledApplication(curAppId))
                            {
                                if (appInfo != null)
                                {
                                    string isTouchSupport = string.Empty;
                                    // The touch is forwarded only if the metadata value is exactly
                                    // "true"; missing metadata leaves the string empty.
                                    appInfo.Metadata?.TryGetValue("AmbientContentTouchSupport", out isTouchSupport);
                                    if(isTouchSupport == "true")
                                    {
                                        var messageObject = new Newtonsoft.Json.Linq.JObject();
                                        // The local position of the first touch point is joined
                                        // with a comma. For example, X 100 and Y 200 serialize to
                                        // {"touch_event":"100,200"}.
                                        var touchPosition = e.Touch.GetLocalPosition(0);
                                        messageObject.Add("touch_event", $"{touchPosition.X},{touchPosition.Y}");
                                        string message = Newtonsoft.Json.JsonConvert.SerializeObject(messageObject);

                                        ArtLog.E($"Message : {message}");
                                        AmbientContentMessageControl.Instance.SendMessageToContent(ContentMessageTypes.Touched, message);
                                        // Returning here skips the mouse-button handling below.
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged, and control falls through to the mouse handling.
                    ArtLog.E(ex.ToString());
                }

                if (UIUtil.IsMouseSupportable() == false)
                    return;

                // A left mouse click is turned into a Return key on the sub window, and only when
                // mouse input is supported.
                if (e.Touch.GetMouseButton(0) == MouseButton.Left)
                {
                    subWindow.FeedKey("Return");
                }
            }
        }

        private void OnMainWindowStackChanged()
        {
            MainWindowStackChanged?.Invoke();
        }

        private void FullscreenAppChangedCallback(IntPtr node, IntPtr userData)
        {
            // The native node pointer is copied into a VconfKeyNode struct so its string value can
            // be read.
            VconfKeyNode keyNode = System.Runtime.InteropServices.Marshal.PtrToStructure<VconfKeyNode>(node);
            string appid = Vconf.KeynodeGetStr(ref keyNode);

            ArtLog.E($"appid : {appid} , resume : {IsResumed} , window state : {mainWindow.WindowState}");

            // The main window is lowered with isLowerRequested true only when the new fullscreen
            // app is CSFSApp, the app is not resumed and the main window is at the top.
            if (appid == Define.ApplicationID.CSFSApp && IsResumed == false && mainWindow.WindowState == WindowStateTypes.WINDOW_STATE_TOP)
            {
                ArtLog.E("Lower window!!");
                mainWindow.LowerWindow(true);
            }
        }

        private void OnBlackAnimCB(BlackWindowAnimEventArgs args)
        {
            ArtLog.E($"OnBlackAnimCB {args.AnimType}");

            if (args.AnimType == TransitionType.EnterBlack)
            {
                // The end of EnterBlack is where an animated raise actually happens.
                mainWindow.RaiseWindow();
            }
            else if(args.AnimType == TransitionType.ExitBlack)
            {
                // Views are destroyed here only if such destruction was requested earlier.
                if (ViewControl.Instance.RequestedDestoryAllView)
                {
                    ViewControl.Instance.DestroyAllView();
                }

                // This work is sent through FSEventManager: the content is terminated, art picture
                // settings and UI status are set to Background, an optional app is launched, and
                // then the main window is lowered.
                FSEventManager.Send<FSEventManager.Object>(ob =>
                {
                    /* Content Terminate */
                    ContentControl.Instance.TerminateContent(false);
                    /* Make Art Picture Setting True */
                    DataAPI.SetArtPictureSettting(AppUIStatus.Background, true, false);
                    /* Set UI Status */
                    DataAPI.SetUIStatus(AppUIStatus.Background, false);

                    bool isLowerRequested = false;

                    // windowLowerInfo is read when this lambda runs. A null value means no
                    // requested-lower flag and no app launch.
                    if (windowLowerInfo != null)
                    {
                        isLowerRequested = windowLowerInfo.isLowerRequested;

                        if (!string.IsNullOrEmpty(windowLowerInfo.appName))
                        {
                            var param = windowLowerInfo.param;
                            // The requested app is launched with its parameters before the main
                            // window is lowered.
                            ExApplicationControl.LaunchApp(windowLowerInfo.appName, param, false);
                        }
                    }

                    mainWindow.LowerWindow(isLowerRequested);
                    // Cleared so a later lower without info does not reuse this request.
                    windowLowerInfo = null;
                });
            }
        }
    }
}
