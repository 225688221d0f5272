/*
 * Keeps a secondary NUI window whose single layer holds one screen-sized image box that serves as
 * the background behind the multiview screens. The constructor builds the layer, image box and
 * window (hidden, not focusable) and subscribes to state machine, mode, rotation and high-contrast
 * events. Initialize shows the window, hooks key events and sets initDone; the status and
 * high-contrast handlers do nothing before that. The background colour switches between a default
 * colour and control-mode colours by mode, PIP return state and high contrast, and rotation swaps
 * the box's width and height. The exit key is grabbed on entering control mode and released on
 * key-up or in Terminate, which also posts a colour reset.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.StateMachine;
using Tizen.TV.Service.CoBA.Common;
using MSView.Controls.Common;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.System;
using MSView.Models.Multiview;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using static MSView.Controls.Common.AccessibilityManager;
using static MSView.Controls.StateChange.StateMachineControl;
using static MSView.Controls.System.AutoRotationControl;
using static MSView.Controls.System.RotationState;
using static MSView.Models.Multiview.MultiViewOffReason;
using static MSView.Models.Multiview.MVMode;
using static MSView.Utils.EraseUtil;
using static Tizen.NUI.Window;
using static Tizen.TV.FLUX.TVKeyGrabModes;
using static Tizen.TV.FLUX.TVWindow;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using static Tizen.TV.Service.CoBA.Common.FSEventManager.Priority;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using NUIKey = Tizen.NUI.Key;

namespace MSView.Controls.Layout
{
    /// <summary>
    /// The constructor is private and the class derives from Singleton&lt;ContainerControl&gt;, so
    /// other code reaches it through Singleton&lt;ContainerControl&gt;.GetInstance().
    /// </summary>
    internal class ContainerControl : Singleton<ContainerControl>, IDisposable
    {
        #region Variables
        public Window Window { get; private set; } = null;
        Layer wallpaperLayer = null;

        /// <summary>
        /// Holds -1 until MakeContainerWindow reads the real resource ID. It is not the window ID.
        /// </summary>
        public int WindowResId { get; private set; } = -1; // ResID != WinID

        /// <summary>
        /// Set only by Initialize and cleared by Terminate. OnChangeStatus and
        /// OnHighContrastChanged return early while it is false. The mode and rotation handlers do
        /// not check it.
        /// </summary>
        bool initDone = false;
        ImageBox wallpaperBGImageBox = null;
        /// <summary>
        /// bgColor is the normal background. controlBGColor and controlHighContrastBGColor are used
        /// only in control mode when the return state is PIP.
        /// </summary>
        Color bgColor = Utility.Hex2Color(0x05101A);
        Color controlBGColor = Utility.Hex2Color(0x0a253c);
        Color controlHighContrastBGColor = Utility.Hex2Color(0x000000);

        #endregion

        #region Constructor Destructor

        /// <summary>
        /// The order matters: MakeContainerWindow adds wallpaperLayer and wallpaperBGImageBox, so
        /// both must exist first. Callbacks are registered last, so handlers never see unbuilt
        /// members.
        /// </summary>
        ContainerControl()
        {
            Error("Construct ContainerControl");
            MakeLayer();

            MakeBGImageBox();
            MakeContainerWindow();
            RegisterCallback();
        }
        ~ContainerControl()
        {
            Error("Destruct ContainerControl");
            Dispose(false);
        }
        public void Dispose()
        {
            Error("Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Called with true from Dispose and false from the finalizer. Only the explicit path
        /// releases the image box, but both paths remove the event subscriptions.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Error($"Dispose ContainerControl disposing : {disposing}");
            if (disposing == true)
            {
                DisposeAndErase(ref wallpaperBGImageBox);
            }
            UnregisterCallback();
        }

        void MakeLayer()
        {
            wallpaperLayer = new Layer() { Name = "bgLayer" };
        }

        void MakeBGImageBox()
        {
            // The box starts at the origin with the landscape maximum unit size.
            // OnChangeRotationState later swaps the width and height for portrait.
            wallpaperBGImageBox = new ImageBox()
            {
                Name = "wallpaperBGImgBox",
                UnitPosition = new UnitPosition(0, 0),
                UnitSize = new UnitSize(ResolutionConfig.MaximumUnitWidth, ResolutionConfig.MaximumUnitHeight),
                Focusable = false,
                BackgroundColor = bgColor,
                Opacity = 1,
            };
        }

        void MakeContainerWindow()
        {
            // The resource ID is read right after creation and cached in WindowResId.
            // GetWindowResID asks the window again on each call.
            Window = new Window("Container window", null, true);
            WindowResId = Window.GetResourceID();
            Info($"container windowResId : {WindowResId}");

            // Auxiliary hints are passed to the window manager as key/value strings.
            Window.AddAuxiliaryHint("wm.policy.win.deiconify.update", "1");
            Window.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");

            // All four orientations are allowed, so the window can follow AutoRotationControl in
            // either direction.
            Window.AddAvailableOrientation(WindowOrientation.Landscape);
            Window.AddAvailableOrientation(WindowOrientation.LandscapeInverse);
            Window.AddAvailableOrientation(WindowOrientation.Portrait);
            Window.AddAvailableOrientation(WindowOrientation.PortraitInverse);

            // Add
            Window.AddLayer(wallpaperLayer);

            // Wallpaper window
            wallpaperLayer.Add(wallpaperBGImageBox);
            wallpaperBGImageBox.RaiseToTop();

            // The window never takes focus and stays hidden until Initialize shows it.
            Window.SetAcceptFocus(false);
            Info("SubWindow Hide");
            Window.Hide();
        }

        void RegisterCallback()
        {
            Info("RegisterCallback");
            Singleton<StateMachineControl>.GetInstance().OnChangeStatus += OnChangeStatus;
            Singleton<ModeControl>.GetInstance().OnChangeMode += OnChangeMode;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;

            Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged += OnHighContrastChanged;
        }

        /// <summary>
        /// Recolours only in control mode whose ReturnStateFromControl is PIP. In any other state
        /// the colour is left as it is, since a non-PIP state keeps bgColor.
        /// </summary>
        private void OnHighContrastChanged(bool isHighContrast)
        {
            if (initDone == false)
            {
                Error("ContainerControl is not ready");
                return;
            }

            var isControlMode = Singleton<ModeControl>.GetInstance().GetCurrentMode() == Control;
            var isPIPMode = isControlMode && Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.IsPIPMode();
            if(isPIPMode)
                wallpaperBGImageBox.BackgroundColor = isHighContrast ? controlHighContrastBGColor : controlBGColor;
        }

        /// <summary>
        /// Any state other than Portrait takes the landscape branch. For example, with a maximum of
        /// W by H units, Portrait sets the size to H by W.
        /// </summary>
        void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            Error("OnChangeRotationState");

            if (CurrentStateSensorAPI == Portrait)
            {
                wallpaperBGImageBox.UnitSizeWidth = ResolutionConfig.MaximumUnitHeight;
                wallpaperBGImageBox.UnitSizeHeight = ResolutionConfig.MaximumUnitWidth;
            }
            else
            {
                wallpaperBGImageBox.UnitSizeWidth = ResolutionConfig.MaximumUnitWidth;
                wallpaperBGImageBox.UnitSizeHeight = ResolutionConfig.MaximumUnitHeight;
            }
            wallpaperBGImageBox.UpdateLayout();
        }

        /// <summary>
        /// Each unsubscription runs only if that singleton's GetInstance returns non-null, so
        /// disposal does not dereference a missing instance.
        /// </summary>
        void UnregisterCallback()
        {
            Info("UnregisterCallback");

            if (Singleton<StateMachineControl>.GetInstance() != null)
            {
                Singleton<StateMachineControl>.GetInstance().OnChangeStatus -= OnChangeStatus;
            }

            if (Singleton<ModeControl>.GetInstance() != null)
            {
                Singleton<ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;
            }

            if (Singleton<AutoRotationControl>.GetInstance() != null)
            {
                Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
            }

            
            if(Singleton<AccessibilityManager>.GetInstance() != null)
            {
                Singleton<AccessibilityManager>.GetInstance().OnHighContrastChanged -= OnHighContrastChanged;
            }
        }

        /// <summary>
        /// There are three cases. Same mode re-checks the colour. Leaving Control restores bgColor.
        /// Entering Control applies the PIP colour if it fits. Transitions that neither leave nor
        /// enter Control change nothing.
        /// </summary>
        void OnChangeMode(MVMode pre, MVMode cur, Models.Layout.MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            Info("OnChangeMode : " + cur.ToString());
            if (pre == cur)
            {
                Info("Same mode");
                CheckIfChangedBGColorWell(curState);
                return;
            }

            if (pre == Control)
            {
                wallpaperBGImageBox.BackgroundColor = bgColor;
                wallpaperBGImageBox.UpdateLayout();
            }
            else if (cur == Control)
            {
                CheckIfPIPControlModeCase();
            }
        }

        /// <summary>
        /// Outside control mode the colour must be bgColor. If it differs, it is reset and the
        /// layout is refreshed. In control mode it is left alone.
        /// </summary>
        void CheckIfChangedBGColorWell(Models.Layout.MVState curState)
        {
            if(curState.IsControlMode())
                return;

            if(wallpaperBGImageBox.BackgroundColor != bgColor)
            {
                wallpaperBGImageBox.BackgroundColor = bgColor;
                wallpaperBGImageBox.UpdateLayout();
            }
        }

        /// <summary>
        /// Chooses the high-contrast or normal control colour from the current AccessibilityManager
        /// setting, so entering control mode matches OnHighContrastChanged.
        /// </summary>
        void CheckIfPIPControlModeCase()
        {
            if (Singleton<StateMachineControl>.GetInstance().ReturnStateFromControl.IsPIPMode() == false)
                return;

            wallpaperBGImageBox.BackgroundColor =
                Singleton<AccessibilityManager>.GetInstance().IsHighContrast() ?
                controlHighContrastBGColor : controlBGColor;
            wallpaperBGImageBox.UpdateLayout();
        }

        /// <summary>
        /// Ambient requests exit for any state and any key direction. The Exit key is handled only
        /// on key-down in control mode, or on key-up to release the grab.
        /// </summary>
        void OnKeyEvent(object sender, KeyEventArgs e)
        {
            CheckTime($"Key {e.Key.DeviceName}|{e.Key.KeyCode}|{e.Key.State}|{e.Key.KeyPressedName}");
            Info("CurMVState " + Singleton<StateMachineControl>.GetInstance().GetCurMVState().Name);

            switch (e.Key.KeyPressedName)
            {
                case "XF86Ambient":
                    Singleton<Exiter>.GetInstance().RequestExit(AMBIENT, false);
                    break;
                default:
                    break;
            }

            if (Singleton<StateMachineControl>.GetInstance().GetCurMVState().IsControlMode() &&
                e.Key.State == NUIKey.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    // When the app is shown on Eden with full OSD, Exit ends the app with
                    // RETURN_KEY. Otherwise it only leaves control mode by changing the viewing
                    // state.
                    case "XF86Exit":
                        if (Singleton<ScreenListManager>.GetInstance().IsAppShownOnEdenAndFullOSD())
                        {
                            Singleton<Exiter>.GetInstance().RequestExit(RETURN_KEY, false);
                        }
                        else
                        {
                            Singleton<StateChangeFacade>.GetInstance().ChangeControlModeOffByChangingViewing();
                        }
                        break;
                    case "XF86Ambient":
                        Singleton<Exiter>.GetInstance().RequestExit(AMBIENT, false);
                        break;
                    default:
                        break;

                }
            }
            else if (e.Key.State == NUIKey.StateType.Up &&
                e.Key.KeyPressedName == "XF86Exit")
            {
                Error("UnGrab KEY_EXIT");
                var window = this.Window;
                if (window == null)
                    return;
                window.UnGrabKey("XF86Exit", BOTH_KEYEVENTS_EVAS);
            }
            else
            {
                // Do nothing
            }
        }

        /// <summary>
        /// In PreCondition, when an off reason other than NONE is set and the target state is
        /// control mode, the window grabs the Exit key so OnKeyEvent receives it. PostCondition
        /// does nothing.
        /// </summary>
        void OnChangeStatus(Models.Layout.MVState src, Models.Layout.MVState dest, Status status, RequestInfo info)
        {
            Info("OnChangeStatus");

            if (initDone == false)
            {
                Error("ContainerControl is not ready");
                return;
            }

            // CheckTime is disposed at the end of the block, which times the whole switch for the
            // given status.
            using (new CheckTime("MSprofile ContainerControl " + status.ToString()))
            {
                switch (status)
                {
                    case Status.PreCondition:
                        {
                            if (Singleton<Exiter>.GetInstance().GetOffReason() != MultiViewOffReason.NONE)
                            {
                                if (dest.IsControlMode())
                                {
                                    Error("Grab KEY_EXIT");

                                    var window = this.Window;
                                    if (window == null)
                                        return;
                                    window.GrabKey("XF86Exit", BOTH_KEYEVENTS_EVAS);
                                }
                            }
                            break;
                        }
                    case Status.PostCondition:
                        break;
                }
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// The window is shown and key events hooked before initDone is set. The current rotation
        /// is then applied once, because rotation events sent before construction finished would
        /// have been missed. An Unknown rotation keeps the constructor's landscape size.
        /// </summary>
        public void Initialize()
        {
            Info("Initialize");
            Window.Raise();
            Window.Show();
            Window.KeyEvent += OnKeyEvent;

            initDone = true;

            if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() != RotationState.Unknown)
            {
                if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == Portrait)
                {
                    OnChangeRotationState(Portrait);
                }
                else
                {
                    OnChangeRotationState(Landscape);
                }
            }
        }

        /// <summary>
        /// initDone is cleared first, so status and high-contrast events arriving during shutdown
        /// are ignored. Callbacks stay registered until Dispose.
        /// </summary>
        public void Terminate()
        {
            Info("Terminate");

            initDone = false;
            if (Window != null)
            {
                Window.KeyEvent -= OnKeyEvent;
                Window.Lower();
                Window.UnGrabKey("XF86Exit", BOTH_KEYEVENTS_EVAS);
                Error($"second window child count : {Window.GetDefaultLayer().GetChildCount()}");
            }
            

            // The colour reset is posted through FSEventManager with FocusNormal priority, not run
            // inline. The lambda checks for null because the box may have been disposed by the
            // time it runs.
            Tizen.TV.Service.CoBA.Common.FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                if (wallpaperBGImageBox != null)
                {
                    wallpaperBGImageBox.BackgroundColor = bgColor;
                    wallpaperBGImageBox.UpdateLayout();
                }
            }, null, FocusNormal);
        }

        /// <summary>
        /// Asks the window each call, unlike the WindowResId cached at creation, and throws if
        /// Window is null.
        /// </summary>
        public int GetWindowResID()
        {
            return Window.GetResourceID();
        }

        /// <summary>
        /// Lowering before Show keeps the window beneath others while it is made visible for a
        /// render.
        /// </summary>
        public void RenderOnce()
        {
            Info("RenderOnce START");

            // Redering only once on screen.
            Window.Lower();
            Window.Show();
            Info("RenderOnce END");
        }

        #endregion
    }
}
