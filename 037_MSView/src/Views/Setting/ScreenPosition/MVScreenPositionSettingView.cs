/*
 * Shows animated up and down arrows on one multiview screen while its position is being changed,
 * and turns Up/Down keys or arrow taps into position changes. ShowView chooses which arrows apply
 * from lookup tables keyed by screen type and position. Which table is used depends on whether
 * game bar ultra-wide mode is active, on the ultra-wide position type and on whether the device is
 * a game screen monitor. On a hit it records the arrow group, attaches the arrows to that screen's
 * view and starts a hide timer. OnKeyEvent drops keys the current group does not allow, passes the
 * allowed ones to StateChangeFacade and returns to Viewing mode on back keys. The timer's expiry
 * or a failed position change also returns to Viewing mode.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Controls.Layout;
using MSView.Controls.StateChange;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using MSView.Views.MVLayout;
using MVScreenView = MSView.Views.MVLayout.MVScreenView;
using static MSView.Views.Setting.ScreenPosition.MVScreenPositionSettingConstants;

namespace MSView.Views.Setting.ScreenPosition
{
    /// <summary>
    /// curGruop and myView link the calls: ShowView sets them, CheckKeyIgnoreCase reads the group
    /// and HideView detaches arrows from the last screen view that was looked up.
    /// </summary>
    internal class MVScreenPositionSettingView
    {
        private FrameImageBox upArrowView;
        private FrameImageBox downArrowView;
        private MVScreenView myView;
        private Timer hideTimer;
        /// <summary>
        /// Timer interval in milliseconds, so the arrows last 10 seconds; key presses do not
        /// restart it.
        /// </summary>
        private readonly uint HIDE_TIMEOUT = 10000;
        private MVScreenPosition curPos = default(MVScreenPosition);
        /// <summary>
        /// Starts as None, so both Up and Down are ignored until a ShowView call finds a group.
        /// </summary>
        private ScreenPositionArrowGroup curGruop = ScreenPositionArrowGroup.None;

        public MVScreenPositionSettingView()
        {
            CreateUpArrowView();
            CreateDownArrowView();
            CreateHideTimer();
        }

        /// <summary>
        /// Anchored at the parent's top center with its pivot at its own bottom center, so the
        /// arrow sits just above the screen view's top edge; LoopCount 1 plays the animation once
        /// per Play.
        /// </summary>
        private void CreateUpArrowView()
        {
            upArrowView = new FrameImageBox()
            {
                Name = "UpArrowView",
                UnitSize = new UnitSize(ArrowWidth, ArrowHeight),
                JsonFilePath = UpArrowImgPath,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = ParentOrigin.BottomCenter,
                LoopCount = 1,
                Focusable = true,
                InputEnabler = { ["Touch"] = true, ["Tap"] = true },
                PointingBehavior = PointingBehaviorMode.Normal
            };
            upArrowView.Execute += OnUpArrowExecute;
            upArrowView.UpdateLayout();
        }

        /// <summary>
        /// Mirror of the up arrow: its top center meets the parent's bottom center, placing it just
        /// below the screen view.
        /// </summary>
        private void CreateDownArrowView()
        {
            downArrowView = new FrameImageBox()
            {
                Name = "DownArrowView",
                UnitSize = new UnitSize(ArrowWidth, ArrowHeight),
                JsonFilePath = DownArrowImgPath,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.BottomCenter,
                PivotPoint = ParentOrigin.TopCenter,
                LoopCount = 1,
                Focusable = true,
                InputEnabler = { ["Touch"] = true, ["Tap"] = true },
                PointingBehavior = PointingBehaviorMode.Normal
            };
            downArrowView.Execute += OnDownArrowExecute;
            downArrowView.UpdateLayout();
        }

        private void CreateHideTimer()
        {
            // Tick handler that returns false, so the timer stops after one tick instead of
            // repeating.
            hideTimer = new Timer(HIDE_TIMEOUT);
            hideTimer.Tick += OnHideTimer;
        }

        /// <summary>
        /// Arrow taps come here too as "Up" or "Down", so taps and keys pass through the same
        /// filtering by group.
        /// </summary>
        public void OnKeyEvent(string pressedName)
        {
            FSLogger.Error("OnKeyEvent key:[" + pressedName + "]", "OnKeyEvent");

            if (CheckKeyIgnoreCase(pressedName))
            {
                FSLogger.Error("Ignore this key evnet.", "OnKeyEvent");
                return;
            }

            switch (pressedName)
            {
                case "Up":
                    ChangeScreenPosition(ChangeScreenPositionAction.ToTop);
                    break;
                case "Down":
                    ChangeScreenPosition(ChangeScreenPositionAction.ToBottom);
                    break;
                // Both back key names leave position setting and return to Viewing mode.
                case "XF86Back":
                case "Return":
                    Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
                    break;
            }
        }

        private void OnUpArrowExecute(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Up");
        }

        private void OnDownArrowExecute(object sender, Component.ExecuteEventArgs e)
        {
            OnKeyEvent("Down");
        }

        /// <summary>
        /// Fires once after the timeout and leaves the setting by requesting Viewing mode.
        /// </summary>
        private bool OnHideTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnHideTimer", "OnHideTimer");
            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
            return false;
        }

        /// <summary>
        /// Six ultra-wide tables (game monitor or not, by Bottom, Top or Middle) and two normal
        /// tables are checked. When no table has both the screen type and the position, nothing is
        /// shown, the timer is not started and curGruop keeps its previous value. Only the
        /// non-ultra-wide path logs that failure.
        /// </summary>
        public void ShowView(MVState curState, MVScreenPosition pos)
        {
            if (CommonConfig.IsGameBarSupport && curState.IsUltraWideMode())
            {
                if (CommonConfig.IsGameScreenMonitor)
                {
                    if (curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom &&
                       ArrowGroupMapForArkUltraWideBottomByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType)
                        && mapByScreenType.TryGetValue(pos, out var group))
                    {
                        curPos = pos;
                        curGruop = group;
                        ShowViewByGroup(group, pos);
                        hideTimer.Start();
                    }
                    else if (curState.GetUltraWidePositionType() == UltraWidePositionType.Top &&
                            ArrowGroupMapForArkUltraWideTopByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType2)
                        && mapByScreenType2.TryGetValue(pos, out var group2))
                    {
                        curPos = pos;
                        curGruop = group2;
                        ShowViewByGroup(group2, pos);
                        hideTimer.Start();
                    }
                    else if (curState.GetUltraWidePositionType() == UltraWidePositionType.Middle &&
                            ArrowGroupMapForArkUltraWideMiddleByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType3)
                        && mapByScreenType3.TryGetValue(pos, out var group3))
                    {
                        curPos = pos;
                        curGruop = group3;
                        ShowViewByGroup(group3, pos);
                        hideTimer.Start();
                    }
                }
                else
                {
                    if (curState.GetUltraWidePositionType() == UltraWidePositionType.Bottom &&
                       ArrowGroupMapForUltraWideBottomByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType)
                        && mapByScreenType.TryGetValue(pos, out var group))
                    {
                        curPos = pos;
                        curGruop = group;
                        ShowViewByGroup(group, pos);
                        hideTimer.Start();
                    }
                    else if (curState.GetUltraWidePositionType() == UltraWidePositionType.Top &&
                            ArrowGroupMapForUltraWideTopByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType2)
                        && mapByScreenType2.TryGetValue(pos, out var group2))
                    {
                        curPos = pos;
                        curGruop = group2;
                        ShowViewByGroup(group2, pos);
                        hideTimer.Start();
                    }
                    else if (curState.GetUltraWidePositionType() == UltraWidePositionType.Middle &&
                            ArrowGroupMapForUltraWideMiddleByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType3)
                        && mapByScreenType3.TryGetValue(pos, out var group3))
                    {
                        curPos = pos;
                        curGruop = group3;
                        ShowViewByGroup(group3, pos);
                        hideTimer.Start();
                    }
                }
            }
            else
            {
                if (CommonConfig.IsGameScreenMonitor)
                {
                    if (ArrowGroupArkMapByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType)
                        && mapByScreenType.TryGetValue(pos, out var group))
                    {
                        curPos = pos;
                        curGruop = group;
                        ShowViewByGroup(group, pos);
                        hideTimer.Start();
                        // Returns early so that the failure log below runs only when the lookup
                        // misses.
                        return;
                    }
                }
                else
                {
                    if (ArrowGroupMapByScreenType.TryGetValue(curState.GetScreenType(), out var mapByScreenType)
                        && mapByScreenType.TryGetValue(pos, out var group))
                    {
                        curPos = pos;
                        curGruop = group;
                        ShowViewByGroup(group, pos);
                        hideTimer.Start();
                        return;
                    }
                }
                FSLogger.Error("Fail to get map or group", "ShowView");
            }
        }

        /// <summary>
        /// Stops the timer first so it cannot switch modes after the arrows are gone. If no screen
        /// view was ever found it returns early, and otherwise it detaches both arrows whatever the
        /// group was.
        /// </summary>
        public void HideView()
        {
            hideTimer.Stop();
            if (myView == null)
            {
                return;
            }
            HideUpperArrowView();
            HideDownArrowView();
        }

        /// <summary>
        /// Show arrow view by group
        /// </summary>
        /// <param name="group">ScreenPositionArrowGroup</param>
        /// <param name="pos">MVScreenPosition</param>
        private void ShowViewByGroup(ScreenPositionArrowGroup group, MVScreenPosition pos)
        {
            // myView is overwritten on every call, including with null when the lookup fails, and
            // HideView then returns early.
            myView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)pos);
            if (myView == null)
            {
                FSLogger.Error("Fail to get myView.", "ShowViewByGroup");
                return;
            }
            FSLogger.Error($"{group}", "ShowViewByGroup");
            switch (group)
            {
                case ScreenPositionArrowGroup.UpOnly:
                    ShowUpperArrowView();
                    break;
                case ScreenPositionArrowGroup.DownOnly:
                    ShowDownArrowView();
                    break;
                case ScreenPositionArrowGroup.Both:
                    ShowUpperArrowView();
                    ShowDownArrowView();
                    break;
                default:
                    FSLogger.Error($"Invalid group:[{group}].", "ShowViewByGroup");
                    break;
            }
        }


        /// <summary>
        /// Attach and relayout place the arrow, raising the parent layout keeps it above sibling
        /// screens, and Show plus Play start its one-shot animation.
        /// </summary>
        private void ShowUpperArrowView()
        {
            myView.Attach(upArrowView);            
            myView.UpdateLayout();
            (myView.GetParent() as Layout)?.RaiseToTop();
            upArrowView.Show();
            upArrowView.Play();
        }

        /// <summary>
        /// Reverse of ShowUpperArrowView: detach and relayout first, then hide and stop the
        /// animation.
        /// </summary>
        private void HideUpperArrowView()
        {
            myView.Detach(upArrowView);            
            myView.UpdateLayout();
            upArrowView.Hide();
            upArrowView.Stop();
        }

        private void ShowDownArrowView()
        {
            myView.Attach(downArrowView);
            myView.UpdateLayout();
            (myView.GetParent() as Layout)?.RaiseToTop();
            downArrowView.Show();
            downArrowView.Play();
        }

        private void HideDownArrowView()
        {
            myView.Detach(downArrowView);            
            myView.UpdateLayout();
            downArrowView.Hide();
            downArrowView.Stop();
        }

        /// <summary>
        /// Any result other than Success ends position setting by switching to Viewing mode. A
        /// success does nothing more here.
        /// </summary>
        private void ChangeScreenPosition(ChangeScreenPositionAction type)
        {
            ChangeLayoutResult changeScreenPositionResult = default;

            changeScreenPositionResult = Singleton<StateChangeFacade>.GetInstance().ChangeScreenPosition(type);

            if (changeScreenPositionResult != ChangeLayoutResult.Success)
            {
                Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing);
                return;
            }
        }

        /// <summary>
        /// Need key ignore or not depend on group setting.
        /// </summary>
        /// <param name="pressedName"></param>
        /// <returns></returns>
        private bool CheckKeyIgnoreCase(string pressedName)
        {
            switch (pressedName)
            {
                case "Up":
                    if (curGruop == ScreenPositionArrowGroup.UpOnly ||
                        curGruop == ScreenPositionArrowGroup.Both)
                    {
                        return false;
                    }
                    break;
                case "Down":
                    if (curGruop == ScreenPositionArrowGroup.DownOnly ||
                        curGruop == ScreenPositionArrowGroup.Both)
                    {
                        return false;
                    }
                    break;
                case "XF86Back":
                case "Return":
                    return false;
                default:
                    break;
            }
            return true;
        }
    }
}
