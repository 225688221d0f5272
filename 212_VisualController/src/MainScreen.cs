/*
 * Sets up a lowered, transparent window with a root layout and a display rotator listener, then
 * turns app-control requests into commands on a VirtualScreen that is created on the first request
 * that needs it. Rotator events either show a cover screen when motor rotation starts, or save the
 * current view info, store the new angle in the view model and notify the virtual screen once
 * rotation is stopped or idle. App-control handling runs in a fixed order: an "off" exit check, a
 * multiscreen exit check, a dim-hide check, then the portrait mode, mode, size, move and
 * background color keys. The shared screenViewModel singleton holds the orientation, the root
 * layout and the current running mode.
 */
using Tizen.NUI;
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.DisplayRotator;
using Tizen.Applications;

namespace VisualController
{
    class MainScreen : Disposable
    {
        private RootLayout rootLayout;
        /// <summary>
        /// Stays null until an app-control request arrives that is not "off" and comes while
        /// multiscreen is not on; handlers reached before that check for null.
        /// </summary>
        private VirtualScreen virtualScreen;
        private DisplayRotator displayRotator;
        /// <summary>
        /// Starts as Landscape but is overwritten with the rotator's reported orientation in
        /// InitDisplayRotator.
        /// </summary>
        DisplayRotatorOrientation orientation = DisplayRotatorOrientation.Landscape;
        /// <summary>
        /// Shared singleton, disposed and set to null by Dispose.
        /// </summary>
        IScreenViewModel screenViewModel = ScreenViewModel.Instance;

        public MainScreen()
        {
            LOG.E("Start!");
            Window.Instance.Lower();
            // The root layout is created and handed to the view model before the rotator reports
            // the initial orientation to it.
            InitRootLayout();
            InitDisplayRotator();
        }

        public void OnResume()
        {
            LOG.E("Start!");
            // On resume nothing happens until an app-control request has created the virtual
            // screen.
            if (virtualScreen == null)
            {
                LOG.E("VirtualScreen is null!!");
                return;
            }

            // A Pillar Box background app is relaunched with empty extra arguments, while Active
            // Ambient is switched off through vconf instead.
            if(screenViewModel.GetInstalledBGApp() == BackgroundApps.PillarBox)
            {
                Utils.LaunchApp(AppId.PILLAR_BOX, "", "");
            }
            else if(screenViewModel.GetInstalledBGApp() == BackgroundApps.ActiveAmbient)
            {
                VconfControl.ControlActiveAmbinet(false);
            }            

            VconfControl.SetFlexMoveMenu(false);

            virtualScreen.UpdatePortraitScreen();
        }

        private void OnDisplayRotatorUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            // Idle status means the rotation has settled, so the same save, orientation and redraw
            // steps as a Stop event are run.
            if (IsRotationFinished(e))
            {
                LOG.E($"ARK Rotation : (degree : {e.Angle} status : {e.Status} orientation : {e.Orientation})");

                // View info is saved before the new angle is applied and the virtual screen is
                // told to redraw.
                screenViewModel.SaveCurrentViewInfo();
                screenViewModel.SetOrientation(e.Angle);
                virtualScreen?.OnDisplayRotated();
            }
            else
            {
                HandleMotorRotation(e);
            }
        }

        private static bool IsRotationFinished(DisplayRotatorDataUpdatedEventArgs e)
        {
            return e.Status == DisplayRotatorStatus.Idle;
        }

        private void HandleMotorRotation(DisplayRotatorDataUpdatedEventArgs e)
        {
            // Only the first event of a turn shows the cover screen: for example angle 5 with
            // TurnRight, or angle 85 with TurnLeft. Events at other angles while turning are
            // ignored.
            if (StartRunningCounterClockWise(e) || StartRunningClockWise(e))
            {
                LOG.E($"Rotation Started : (degree : {e.Angle} status : {e.Status} orientation : {e.Orientation})");
                virtualScreen?.ShowCoverScreen();
            }
            else if (e.Status == DisplayRotatorStatus.Stop)
            {
                LOG.E($"Rotation Stopped : (degree : {e.Angle} status : {e.Status}  orientation : {e.Orientation})");

                screenViewModel.SaveCurrentViewInfo();
                screenViewModel.SetOrientation(e.Angle);
                virtualScreen?.OnDisplayRotated();
            }
        }

        private static bool StartRunningCounterClockWise(DisplayRotatorDataUpdatedEventArgs e)
        {
            // Exact float comparison, so only events reported at exactly 5 or 275 degrees with
            // TurnRight match.
            return (e.Angle == 5f || e.Angle == 275f)
                && e.Status == DisplayRotatorStatus.TurnRight;
        }

        private static bool StartRunningClockWise(DisplayRotatorDataUpdatedEventArgs e)
        {
            // Exact comparison with 85 or 355 degrees while TurnLeft.
            return (e.Angle == 85 || e.Angle == 355f) && e.Status == DisplayRotatorStatus.TurnLeft;
        }


        internal void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            if (e.ReceivedAppControl == null)
            {
                LOG.E("[SKIP] The appcontrol data received is null");
                return;
            }

            LOG.E($"CallerAppId: [{e.ReceivedAppControl.CallerApplicationId}]");

            // An "off" mode ends the app before any virtual screen is created.
            if (CheckOffRequest(e))
            {
                return;
            }

            // The virtual screen is created lazily, unless multiscreen is on, in which case the
            // app exits instead.
            if (virtualScreen == null)
            {
                if (IsRunningMultiscreen())
                {
                    LOG.E("Multiscreen is running, Disable VirtualScreen and Exit Application");
                    ExitApp();
                    return;
                }
                else
                {
                    virtualScreen = new VirtualScreen();
                }
            }
            // A ScreenEffector "stop" request only hides the dim layer and skips every other key
            // in the same request.
            if (CheckHideDimRequest(e))
            {
                return;
            }
            // The caller id is recorded before any of the screen commands run.
            virtualScreen.SetLaunchCaller(e.ReceivedAppControl.CallerApplicationId);
            // Each Control method reads its own extra-data key and returns if it is missing, so
            // one request can apply several keys in this order.
            ControlPortraitScreenMode(e);
            ControlScreenMode(e);
            ControlScreenSize(e);
            ControlScreenMove(e);
            ControlScreenBGColor(e);
        }

        private bool CheckHideDimRequest(AppControlReceivedEventArgs e)
        {
            // TryGet's result is ignored; when the key is missing the value is null, and
            // "stop".Equals(null) is false.
            e.ReceivedAppControl.ExtraData.TryGet("ScreenEffector", out string value);
            if ("stop".Equals(value))
            {
                LOG.E("key: ScreenEffector, value: " + value);
                virtualScreen?.HideDimLayerFullscreen();
                return true;
            }

            return false;
        }

        private static bool CheckOffRequest(AppControlReceivedEventArgs e)
        {
            e.ReceivedAppControl.ExtraData.TryGet("mode", out string value);
            if ("off".Equals(value))
            {
                LOG.E("key: mode, value: " + value);

                ExitApp();
                return true;
            }

            return false;
        }

        private static void ExitApp()
        {
            // The running state is set to conflict before the application exits.
            VconfControl.SetRunningState(RunningState.conflict);
            Application.Current.Exit();
        }

        private bool IsRunningMultiscreen()
        {
            // Multiscreen counts as running only when the view model's last saved mode is exactly
            // "on".
            if (screenViewModel.LastMultiScreenInfo.mode.Equals("on"))
            {
                return true;
            }

            return false;
        }

        private void ControlPortraitScreenMode(AppControlReceivedEventArgs e)
        {
            e.ReceivedAppControl.ExtraData.TryGet("portrait_screen_mode", out string value);
            // Unrecognized values are ignored without logging.
            if (string.IsNullOrEmpty(value)) return;

            switch (value)
            {
                case "portrait":
                    virtualScreen.UpdateScreenOutput(ScreenOutputType.Portrait);
                    break;
                case "landscape":
                    virtualScreen.UpdateScreenOutput(ScreenOutputType.Landscape);
                    break;
                case "mix":
                    virtualScreen.UpdateScreenOutput(ScreenOutputType.Mix);
                    break;
            }
        }

        /// <summary>
        /// Unlike the other keys, any non-empty mode value that is not listed falls through to
        /// EnterDoneMode.
        /// </summary>
        private void ControlScreenMode(AppControlReceivedEventArgs e)
        {
            e.ReceivedAppControl.ExtraData.TryGet("mode", out string value);
            if (string.IsNullOrEmpty(value)) return;

            LOG.E("key: mode, value: " + value);
            switch (value)
            {
                case "oobe":
                    virtualScreen.ChangeCurrentScaleMode(ScreenScaleMode.Oobe);
                    break;
                case "fullscreen":
                    virtualScreen.SetCustomFullscreenMode();
                    break;
                case "debug":
                    virtualScreen.StartDebugMode();
                    break;
                case "normal":
                case "off":
                    virtualScreen.SetNormalMode();
                    break;
                case "quicksetting":
                    {
                        // A repeated quicksetting request is dropped while the view model already
                        // reports quicksetting mode.
                        if (screenViewModel.CurrentMode == RunningState.quicksetting)
                            return;
                        virtualScreen.EnterQuickSettingMode();
                        break;
                    }
                case "mousesetting":
                    virtualScreen.EnterMouseSettingMode();
                    break;
                case "exit":
                    virtualScreen.EnterExitMode();
                    break;
                case "edit":
                    virtualScreen.EnterEditMode();
                    break;
                case "done":
                default:
                    virtualScreen.EnterDoneMode();
                    break;
            }
        }

        /// <summary>
        /// Only up, down, left and right move the screen; any other value is logged and ignored.
        /// </summary>
        private void ControlScreenMove(AppControlReceivedEventArgs e)
        {
            e.ReceivedAppControl.ExtraData.TryGet("move", out string value);
            if (string.IsNullOrEmpty(value)) return;

            LOG.E("key: move, value: " + value);
            switch (value)
            {
                case "up":
                    virtualScreen.ControlVirtualScreen(VirtualScreenAction.MOVE_UP);
                    break;
                case "down":
                    virtualScreen.ControlVirtualScreen(VirtualScreenAction.MOVE_DOWN);
                    break;
                case "left":
                    virtualScreen.ControlVirtualScreen(VirtualScreenAction.MOVE_LEFT);
                    break;
                case "right":
                    virtualScreen.ControlVirtualScreen(VirtualScreenAction.MOVE_RIGHT);
                    break;
            }
        }

        /// <summary>
        /// Only "up" and "down" resize the screen; anything else is ignored.
        /// </summary>
        private void ControlScreenSize(AppControlReceivedEventArgs e)
        {
            e.ReceivedAppControl.ExtraData.TryGet("size", out string value);
            if (string.IsNullOrEmpty(value)) return;

            LOG.E("key: size, value: " + value);
            switch (value)
            {
                case "up":
                    virtualScreen.ControlVirtualScreen(VirtualScreenAction.SIZE_UP);
                    break;
                case "down":
                    virtualScreen.ControlVirtualScreen(VirtualScreenAction.SIZE_DOWN);
                    break;
            }
        }

        /// <summary>
        /// Colors are passed as red, green and blue components from 0 to 255; "off" removes the
        /// background color.
        /// </summary>
        private void ControlScreenBGColor(AppControlReceivedEventArgs e)
        {
            e.ReceivedAppControl.ExtraData.TryGet("bgcolor", out string value);
            if (string.IsNullOrEmpty(value)) return;

            LOG.E("key: bgcolor, value: " + value);
            switch (value)
            {
                case "red":
                    virtualScreen.EnableBackgroundColor(255, 0, 0);
                    break;
                case "green":
                    virtualScreen.EnableBackgroundColor(0, 255, 0);
                    break;
                case "blue":
                    virtualScreen.EnableBackgroundColor(0, 0, 255);
                    break;
                case "black":
                    virtualScreen.EnableBackgroundColor(0, 0, 0);
                    break;
                case "white":
                    virtualScreen.EnableBackgroundColor(255, 255, 255);
                    break;
                case "off":
                    virtualScreen.DisableBackgroundColor();
                    break;
            }
        }

        private void InitRootLayout()
        {
            // All four window orientations are allowed, and the window is made transparent so that
            // only the layout's content is visible.
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetTransparency(true);

            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer())
            {
                Name = "RootLayout",
                BackgroundColor = Color.Transparent
            };
            rootLayout.LayoutParam.Align = Aligns.CENTER;
            rootLayout.LayoutParam.ExpandWidthToUIArea = true;
            // The view model keeps a reference to the root layout.
            screenViewModel.Rootlayout = rootLayout;
            // Layout updates are forwarded to the virtual screen only once it exists.
            rootLayout.UpdateLayoutFinished += OnUpdatedRootLayoutFinished;
        }
        private void OnUpdatedRootLayoutFinished(object sender, RootLayout.UpdateLayoutFinishedEventArgs e)
        {
            LOG.E("UpdateRootLayoutFinished");
            virtualScreen?.UpdatedRootLayout();
        }

        private void InitDisplayRotator()
        {
            // Support is only logged; the rotator is created and subscribed whether or not it is
            // supported.
            var displayRoatatorSupport = DisplayRotator.IsSupported;
            LOG.E($"displayRoatatorSupport : {displayRoatatorSupport}");

            displayRotator = new DisplayRotator();
            displayRotator.DataUpdated += OnDisplayRotatorUpdated;
            orientation = displayRotator.Orientation;
            LOG.E("Current Orientation : " + orientation.ToString());
            // The view model gets the starting orientation here, and later orientations come from
            // rotator angles.
            screenViewModel.SetOrientation(orientation);
        }

        protected override void Dispose(DisposeTypes type)
        {
            LOG.E("Start!");
            // A second Dispose call returns early, so the virtual screen and view model are
            // released once.
            if (Disposed)
                return;
            // The virtual screen is released before the view model it may use.
            DisposeVirtualScreen();
            DisposeViewModel();

            base.Dispose(type);
        }



        private void DisposeViewModel()
        {
            screenViewModel?.Dispose();
            // The field is cleared so later calls through the null-conditional operator do
            // nothing.
            screenViewModel = null;
        }

        private void DisposeVirtualScreen()
        {
            virtualScreen?.Dispose();
            // Clearing the field lets OnResume and the rotator handlers see that no virtual screen
            // exists.
            virtualScreen = null;
        }
    }
}
