/*
 * Shows arrow guides around one multiview screen so the user can switch it with a neighbour, then
 * returns to viewing mode after an idle timeout. ShowView resolves the screen's view and asks
 * ScreenSwitchControl which directions are allowed. It attaches only those arrows and starts the
 * hide timer, while HideView detaches all four arrows. Remote keys and arrow taps both go through
 * OnKeyEvent, which drops directions missing from the allowed list and passes the rest to
 * ScreenSwitchControl. That call uses the state and screen stored by ShowView, so ShowView must
 * run before any input is handled.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using MSView.Views.MVLayout;
using MSView.Models.MVLayout;
using static MSView.Views.Setting.ScreenSwitch.MVScreenSwitchSettingConstants;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using MSView.Controls.Layout;
using MVScreenPosition = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;
using MVMode = MSView.Models.Multiview.MVMode;
using ScreenSwitchControl = MSView.Controls.ScreenSwitch.ScreenSwitchControl;
using ScreenSwitchDirection = MSView.Controls.ScreenSwitch.ScreenSwitchDirection;
using MVState = MSView.Models.Layout.MVState;

namespace MSView.Views.Setting.ScreenSwitch
{
    class MVScreenSwitchSettingView
    {
        private FrameImageBox guideUpImage;
        private FrameImageBox guideLeftImage;
        private FrameImageBox guideDownImage;
        private FrameImageBox guideRightImage;
        private Timer hideTimer;

        private MVScreenView myView;
        private ScreenInfo currentScreen;
        private MVState currentState;
        /// <summary>
        /// This list is empty until ShowView fills it, so before that every direction key is
        /// ignored.
        /// </summary>
        private List<ScreenSwitchDirection> directionList = new List<ScreenSwitchDirection>();

        /// <summary>
        /// The four arrows and the timer are built once and reused across every ShowView and
        /// HideView cycle.
        /// </summary>
        public MVScreenSwitchSettingView()
        {
            CreateUI();
            CreateHideTimer();
        }

        private void CreateUI()
        {
            FSLogger.Error("CreateBaseLayout");
            // Anchoring at the parent's top center with the pivot at the arrow's bottom center
            // places the arrow just outside the screen's top edge. The other three arrows mirror
            // this on their own sides, and LoopCount 1 plays each animation once per Play.
            guideUpImage = new FrameImageBox()
            {
                Name = "guideUpImage",
                UnitSize = new UnitSize(VerticalArrowWidth,VerticalArrowHeight),
                JsonFilePath = UpArrowImgPath,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = ParentOrigin.BottomCenter,
                LoopCount = 1,
                Focusable = true
            };
            EnableMouseEvent(ref guideUpImage);
            guideUpImage.Execute += UpEvent;

            guideDownImage = new FrameImageBox()
            {
                Name = "guideDownImage",
                UnitSize = new UnitSize(VerticalArrowWidth, VerticalArrowHeight),
                JsonFilePath = DownArrowImgPath,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.BottomCenter,
                PivotPoint = ParentOrigin.TopCenter,
                LoopCount = 1,
                Focusable = true
            };
            EnableMouseEvent(ref guideDownImage);
            guideDownImage.Execute += DownEvent;

            guideLeftImage = new FrameImageBox()
            {
                Name = "guideUpImage",
                UnitSize = new UnitSize(HorizontalArrowWidth, HorizontalArrowHeight),
                JsonFilePath = LeftArrowImgPath,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.CenterLeft,
                PivotPoint = ParentOrigin.CenterRight,
                LoopCount = 1,
                Focusable = true
            };
            EnableMouseEvent(ref guideLeftImage);
            guideLeftImage.Execute += LeftEvent;

            guideRightImage = new FrameImageBox()
            {
                Name = "guideUpImage",
                UnitSize = new UnitSize(HorizontalArrowWidth, HorizontalArrowHeight),
                JsonFilePath = RightArrowImgPath,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.CenterRight,
                PivotPoint = ParentOrigin.CenterLeft,
                LoopCount = 1,
                Focusable = true
            };
            EnableMouseEvent(ref guideRightImage);
            guideRightImage.Execute += RightEvent;
        }

        /// <summary>
        /// Turning on touch and tap, with press behavior, lets a pointer press raise Execute, which
        /// routes to the direction handlers below.
        /// </summary>
        private void EnableMouseEvent(ref FrameImageBox imageBox)
        {
            imageBox.InputEnabler["Touch"] = true;
            imageBox.InputEnabler["Tap"] = true;
            imageBox.PointingBehavior = PointingBehaviorMode.PointerPressBehavior;
        }

        private void CreateHideTimer()
        {
            hideTimer = new Timer(HIDE_TIMEOUT);
            hideTimer.Tick += OnHideTimer;
        }

        /// <summary>
        /// In NUI, a Tick handler that returns false stops the timer, so this fires once for each
        /// StartTimer.
        /// </summary>
        private bool OnHideTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnHideTimer");

            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing, null);

            return false;
        }

        private void StartTimer()
        {
            if (hideTimer == null) return;
            hideTimer.Start();
        }

        private void StopTimer()
        {
            if (hideTimer == null) return;
            hideTimer.Stop();
        }

        /// <summary>
        /// currentScreen and currentState are overwritten before the null check. If the view lookup
        /// fails, they keep the new values while directionList keeps the previous one, and the
        /// timer does not start.
        /// </summary>
        public void ShowView(MVState curState, MVScreenPosition screen)
        {
            currentScreen = (ScreenInfo)screen;
            currentState = curState;
            myView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(currentScreen);
            if (myView == null)
            {
                FSLogger.Error("Fail to get myView.");
                return;
            }

            // This replaces the allowed set. For example, if it comes back as {Left, Right}, only
            // those two arrows attach, and the Up and Down keys are ignored.
            directionList = Singleton<ScreenSwitchControl>.GetInstance().GetScreenSwitchDirectionList(currentScreen, curState);
            directionList.ForEach((direction) => ShowArrow(direction));

            StartTimer();
        }
        
        /// <summary>
        /// When myView is null, nothing was attached, so nothing is detached and the timer is left
        /// as is.
        /// </summary>
        public void HideView()
        {
            if (myView == null)
            {
                return;
            }

            // All four arrows are detached, whichever ones were actually shown.
            StopTimer();
            HideArrowView(ref guideUpImage);
            HideArrowView(ref guideDownImage);
            HideArrowView(ref guideLeftImage);
            HideArrowView(ref guideRightImage);
        }

        private void ShowArrow(ScreenSwitchDirection direction)
        {
            FSLogger.Error($"ShowArrow {direction}");
            switch (direction)
            {
                case ScreenSwitchDirection.Up:
                    ShowArrowView(ref guideUpImage);
                    break;
                case ScreenSwitchDirection.Down:
                    ShowArrowView(ref guideDownImage);
                    break;
                case ScreenSwitchDirection.Left:
                    ShowArrowView(ref guideLeftImage);
                    break;
                case ScreenSwitchDirection.Right:
                    ShowArrowView(ref guideRightImage);
                    break;
            }
        }

        /// <summary>
        /// After attaching, RaiseLayout(myView) raises myView's parent, and
        /// RaiseLayout(parentLayout) raises its grandparent. This keeps the arrows from being drawn
        /// under sibling layouts.
        /// </summary>
        private void ShowArrowView(ref FrameImageBox guideImage)
        {
            myView.Attach(guideImage);
            myView.UpdateLayout();
            RaiseLayout(myView);

            Layout parentLayout = myView.GetParent() as Layout;
            if (parentLayout != null)
            {
                RaiseLayout(parentLayout);
            }

            guideImage.Show();
            guideImage.Play();
        }

        private void HideArrowView(ref FrameImageBox guideImage)
        {
            myView.Detach(guideImage);
            myView.UpdateLayout();
            guideImage.Hide();
            // Reset rewinds the animation, so the next Play starts from its first frame.
            guideImage.Stop(FrameImageBox.EndActions.Reset);
        }

        private void RaiseLayout(Layout layout)
        {
            Layout parentLayout = layout.GetParent() as Layout;
            if (parentLayout != null)
            {
                parentLayout.RaiseToTop();
            }
        }

        /// <summary>
        /// The hide timer is neither stopped nor restarted here, so the timeout still counts from
        /// ShowView.
        /// </summary>
        public void OnKeyEvent(string pressedName)
        {
            FSLogger.Error($"OnKeyEvent key:[{pressedName}]");

            // Only direction keys can be ignored. Back and Return always reach the switch below.
            if (CheckKeyIgnoreCase(pressedName))
            {
                FSLogger.Error("Ignore this key evnet.");
                return;
            }

            switch (pressedName)
            {
                case "Up":
                case "Down":
                case "Left":
                case "Right":
                    // A direction switch reuses the currentState and currentScreen saved by the
                    // last ShowView.
                    if (KeyToDirectionMap.TryGetValue(pressedName, out ScreenSwitchDirection direction))
                    {
                        ScreenSwitch(direction);
                    }
                    break;
                case "XF86Back":
                case "Return":
                    Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing, null);
                    break;
            }
        }

        /// <summary>
        /// This returns true only for a mapped direction key whose direction is missing from
        /// directionList. Unmapped keys return false and reach the switch, where any key other than
        /// the listed ones does nothing.
        /// </summary>
        private bool CheckKeyIgnoreCase(string pressedName)
        {
            if (KeyToDirectionMap.TryGetValue(pressedName, out ScreenSwitchDirection direction))
            {
                return !directionList.Contains(direction);
            }

            return false;
        }

        private void ScreenSwitch(ScreenSwitchDirection direction)
        {
            Singleton<ScreenSwitchControl>.GetInstance().ScreenSwitch(currentState, currentScreen, direction);
        }

        /// <summary>
        /// Taps are turned into the same key names, so touch obeys the same allowed-direction check
        /// as the remote.
        /// </summary>
        private void UpEvent(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Up");
        }
        private void DownEvent(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Down");
        }
        private void LeftEvent(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Left");
        }
        private void RightEvent(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Right");
        }
    }
}
