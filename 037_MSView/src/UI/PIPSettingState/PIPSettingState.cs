/*
 * Runs the picture-in-picture position setting mode. When ModeControl switches into PIPSetting, it
 * builds, places and shows a position view and four arrow guides; when it leaves that mode, it
 * saves the chosen position and detaches the views from their screens. Arrow keys and arrow taps
 * feed ChangePIPMode, which hides the guides, records the direction in nextPositionType and defers
 * the move to a one-shot timer tick that asks StateChangeFacade for the change. A second one-shot
 * timer returns to Viewing mode after 15 seconds. curState is captured on each entry into
 * PIPSetting and read by the key, touch, hide and speech paths, so the mode must have been entered
 * before those handlers run.
 */
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TVScreen = Tizen.TV.ScreenOnScreen;
using TVEnum = Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Utils;
using MSView.Common;
using MSView.Models.Multiview;
using MSView.Views.MVLayout;
using MSView.Controls.Layout;
using MSView.Controls.StateChange;
using MSView.Models.MVLayout;
using MSView.Controls.Voice;
using MSView.Models.Layout;
using MSView.TextResource;
using MSView.Controls.System;
using MultiScreen.Views;

namespace MSView.UI.PIPSettingState
{
    class PIPSettingState
    {
        private PIPPositionView pipPositionView = null;
        private Layout baseLayout = null;

        private ImageBox guideUpImage = null;

        private ImageBox guideLeftImage = null;

        private ImageBox guideDownImage = null;

        private ImageBox guideRightImage = null;
        /// <summary>
        /// MVState passed by the latest entry into PIPSetting. Key and touch handlers read its
        /// position type, and HidePIPSettingState uses its sub position to pick which screen holds
        /// which view.
        /// </summary>
        private MVState curState = null;
        private MVScreenPosition currentZonePosition = MVScreenPosition.Invalid;
        /// <summary>
        /// Direction chosen by the latest ChangePIPMode call, read when the deferred move runs. A
        /// second press before the tick replaces the first direction.
        /// </summary>
        private LayoutChangeAction nextPositionType = LayoutChangeAction.Invalid;
        private Timer viewTimer;
        private Timer changePIPModeTimer = null;

        /// <summary>
        /// Maps each of the four corner positions to the text resource spoken through TTSControl.
        /// Any other PIPPositionType has no key, so the lookups rely on curState reporting one of
        /// these four.
        /// </summary>
        private static readonly Dictionary<PIPPositionType, string> PIPTypeConvertSID = new Dictionary<PIPPositionType, string>
        {
            {PIPPositionType.TopLeft, TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_L},
            {PIPPositionType.BottomLeft, TextResource.TextResource.Resources.TV_SID_BOTTOM_LEFT},
            {PIPPositionType.TopRight, TextResource.TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_TOP_R},
            {PIPPositionType.BottomRight, TextResource.TextResource.Resources.TV_SID_BOTTOM_RIGHT},
        };

        /// <summary>
        /// Both timers are created up front so the Start and Stop calls in the key and hide paths
        /// find them. They are released only by DisposeAll with Implicit.
        /// </summary>
        public PIPSettingState()
        {
            FSLogger.Error("PIPSettingState");
            CreateChangePIPModeTimer();
            CreateViewTimer();
        }

        #region State

        /// <summary>
        /// Subscribes to mode and rotation events. Terminate removes both handlers, so the two
        /// calls are paired to avoid duplicate handling.
        /// </summary>
        public void Initialize()
        {
            Singleton<ModeControl>.GetInstance().OnChangeMode += OnChangeMode;
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState += OnChangeRotationState;
        }

        /// <summary>
        /// Hides and detaches the views before unsubscribing. The views and timers stay alive until
        /// DisposeAll.
        /// </summary>
        public void Terminate()
        {
            HidePIPSettingState();
            Singleton<AutoRotationControl>.GetInstance().OnChangeRotationState -= OnChangeRotationState;
            Singleton<ModeControl>.GetInstance().OnChangeMode -= OnChangeMode;
        }

        /// <summary>
        /// A rotation event can arrive before the first PIPSetting entry creates pipPositionView,
        /// so that case is only logged.
        /// </summary>
        private void OnChangeRotationState(RotationState CurrentStateSensorAPI)
        {
            if (pipPositionView == null)
            {
                FSLogger.Error("pipPositionView is null");
                return;
            }

            pipPositionView.UpdatePIPPositionViewLayout(CurrentStateSensorAPI);
        }

        /// <summary>
        /// Only the Implicit dispose type releases anything; any other value leaves the timers and
        /// views untouched. The timers are stopped and destroyed first, so no queued tick runs
        /// against disposed views.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            FSLogger.Error("Dispose");
            if (type == DisposeTypes.Implicit)
            {
                DestoryChangePIPModeTimer();
                DestoryViewTimer();
                pipPositionView?.DisposeAll(type);
                DisposeImageBox(guideUpImage);
                DisposeImageBox(guideLeftImage);
                DisposeImageBox(guideDownImage);
                DisposeImageBox(guideRightImage);
                EraseUtil.DisposeAndErase(ref pipPositionView);
            }
        }

        /// <summary>
        /// Detaches the shared touch handler before disposing, so the image box no longer holds a
        /// delegate to this object.
        /// </summary>
        private void DisposeImageBox(ImageBox imageBox)
        {
            if (imageBox != null)
            {
                imageBox.TouchEvent -= OnTouchEvent;
                EraseUtil.DisposeAndErase(ref imageBox);
            }
        }
        #endregion

        #region CreateBaseResource
        /// <summary>
        /// Builds the four arrow guides on baseLayout, so CreateVideoCanvasView must run first.
        /// Each arrow is anchored at the middle of one layout edge with its pivot on its own
        /// opposite edge; for example, the up arrow's bottom center sits on the layout's top
        /// center, so it extends outward from that edge. Left and right swap the width and height
        /// constants so all four share one rotated size. The Names set here are the values
        /// OnTouchEvent switches on.
        /// </summary>
        private void CreateBaseImage()
        {
            // GuideUp_ImageBox    
            guideUpImage = new ImageBox("C_ImageBox_01")
            {
                Name = "guideUpImage",
                UnitSize = new UnitSize(ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_W, ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_H),
                ResourceUrl = null,
                PositionUsesPivotPoint = true,
            };
            // Tizen Lite loads the PNG variant of each arrow icon; other builds load the SVG.
            guideUpImage.ResourceUrl = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                                       "multiview_icon_arrow_pip_up" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            guideUpImage.ParentOrigin = ParentOrigin.TopCenter;
            guideUpImage.PivotPoint = ParentOrigin.BottomCenter;
            guideUpImage.UpdateLayout();

            guideUpImage.InputEnabler["Touch"] = true;
            guideUpImage.InputEnabler["Tap"] = true;
            guideUpImage.TouchEvent += OnTouchEvent;
            baseLayout.Attach(guideUpImage);

            // GuideLeft_ImageBox    
            guideLeftImage = new ImageBox("C_ImageBox_01")
            {
                Name = "guideLeftImage",
                UnitSize = new UnitSize(ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_H, ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_W),
                ResourceUrl = null,
                PositionUsesPivotPoint = true,
            };
            guideLeftImage.ResourceUrl = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                                       "multiview_icon_arrow_pip_left" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            guideLeftImage.ParentOrigin = ParentOrigin.CenterLeft;
            guideLeftImage.PivotPoint = PivotPoint.CenterRight;
            guideLeftImage.UpdateLayout();
            guideLeftImage.InputEnabler["Touch"] = true;
            guideLeftImage.InputEnabler["Tap"] = true;
            guideLeftImage.TouchEvent += OnTouchEvent;
            baseLayout.Attach(guideLeftImage);

            // GuideDown_ImageBox    
            guideDownImage = new ImageBox("C_ImageBox_01")
            {
                Name = "guideDownImage",
                UnitSize = new UnitSize(ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_W, ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_H),
                ResourceUrl = null,
                PositionUsesPivotPoint = true,
            };
            guideDownImage.ResourceUrl = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                                       "multiview_icon_arrow_pip_down" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            guideDownImage.ParentOrigin = ParentOrigin.BottomCenter;
            guideDownImage.PivotPoint = ParentOrigin.TopCenter;
            guideDownImage.UpdateLayout();
            guideDownImage.InputEnabler["Touch"] = true;
            guideDownImage.InputEnabler["Tap"] = true;
            guideDownImage.TouchEvent += OnTouchEvent;
            baseLayout.Attach(guideDownImage);

            // GuideRight_ImageBox    
            guideRightImage = new ImageBox("C_ImageBox_01")
            {
                Name = "guideRightImage",
                UnitSize = new UnitSize(ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_H, ViewDefine.DEFAULT_PIP_POSITON_GUIDE_ARROW_W),
                ResourceUrl = null,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.CenterRight,
                PivotPoint = PivotPoint.CenterLeft,
            };
            guideRightImage.ResourceUrl = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                                       "multiview_icon_arrow_pip_right" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            guideRightImage.UpdateLayout();
            guideRightImage.InputEnabler["Touch"] = true;
            guideRightImage.InputEnabler["Tap"] = true;
            guideRightImage.TouchEvent += OnTouchEvent;
            baseLayout.Attach(guideRightImage);
        }

        /// <summary>
        /// Acts only on the Down state of the first touch point, so one press triggers one move
        /// rather than another on release. The sender's Name picks the direction. An unrecognised
        /// name returns false; every other case, including non-Down states, returns true.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.Error(string.Format("OnTouchEvent name :{0} State : {1}", ((ImageBox)source).Name, e.Touch.GetState(0)));
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                switch (((ImageBox)source).Name)
                {
                    case "guideUpImage":
                        ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Up);
                        break;
                    case "guideDownImage":
                        ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Down);
                        break;
                    case "guideLeftImage":
                        ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Left);
                        break;
                    case "guideRightImage":
                        ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Right);
                        break;

                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the relative layout that fills its parent and hosts the arrows. It is built
        /// once, on the first PIPSetting entry, and reused afterwards.
        /// </summary>
        private void CreateVideoCanvasView()
        {
            baseLayout = new Layout(LayoutTypes.RelativeLayout)
            {
                Name = "baseLayout",
            };

            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
        }
        #endregion CreateBaseResource

        #region Timer
        // 반응성 보정
        private void CreateChangePIPModeTimer()
        {
            // The 1 ms interval runs the queued move on the next timer tick instead of inside the
            // key or touch handler.
            changePIPModeTimer = new Timer(1);
            changePIPModeTimer.Tick += OnChangePIPModeTimer;
        }

        private void DestoryChangePIPModeTimer()
        {
            changePIPModeTimer.Stop();
            changePIPModeTimer.Tick -= OnChangePIPModeTimer;
            changePIPModeTimer.Dispose();
            changePIPModeTimer = null;
        }

        private void StartChangePIPModeTimer()
        {
            FSLogger.Error("StartViewTimer");
            changePIPModeTimer.Start();
        }

        private void StopChangePIPModeTimer()
        {
            FSLogger.Error("StopViewTimer");
            changePIPModeTimer.Stop();
        }

        private void CreateViewTimer()
        {
            FSLogger.Error("CreateViewTimer");
            // After 15000 ms from Start, the mode is ended.
            viewTimer = new Timer(15000);
            viewTimer.Tick += OnViewTimer;
        }

        private void DestoryViewTimer()
        {
            viewTimer.Stop();
            viewTimer.Tick -= OnViewTimer;
            viewTimer.Dispose();
            viewTimer = null;
        }

        /// <summary>
        /// Returning false makes this a single tick per Start. It goes to Viewing, not back to the
        /// previous view.
        /// </summary>
        private bool OnViewTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("OnViewTimer");
            //PIPView로 복귀하지 않고 Viewing으로 돌아감
            Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing, null);
            return false;
        }

        private void StartViewTimer()
        {
            FSLogger.Error("StartViewTimer");
            viewTimer.Start();
        }

        private void StopViewTimer()
        {
            FSLogger.Error("StopViewTimer");
            viewTimer.Stop();
        }
        #endregion Timer

        #region Display
        /// <summary>
        /// Shows both views. OnChangePIPModeTimer also calls it to bring the guides back after a
        /// move that did not succeed.
        /// </summary>
        private void ShowPIPSettingState()
        {
            FSLogger.Error("ShowPIPSettingState");

            pipPositionView?.Show();
            baseLayout?.Show();
        }

        /// <summary>
        /// Removes each view from the screen OnChangeMode placed it on, using the same Auxiliary
        /// test so the placement is undone pairwise. It then hides both views and stops both
        /// timers, which also cancels a queued move that has not ticked yet.
        /// </summary>
        private void HidePIPSettingState()
        {
            FSLogger.Error("HidePIPSettingState");

            // With the Auxiliary sub position, the arrows live on ScreenInfo2 and the position
            // view on ScreenInfo1; otherwise the screens are swapped.
            if (curState?.GetPIPSubPosition() == TVScreen.Common.MVInfo.MVScreenPosition.Auxiliary)
            {
                CheckRemoveView(ScreenInfo.ScreenInfo2, baseLayout);
                CheckRemoveView(ScreenInfo.ScreenInfo1, pipPositionView);
            }
            else
            {
                CheckRemoveView(ScreenInfo.ScreenInfo1, baseLayout);
                CheckRemoveView(ScreenInfo.ScreenInfo2, pipPositionView);
            }

            pipPositionView?.Hide();
            baseLayout?.Hide();
            StopChangePIPModeTimer();
            StopViewTimer();
        }

        /// <summary>
        /// Hides the arrows and the position view at once, then queues the move. The move is
        /// scheduled only if pipPositionView.Visibility is still true after HidePIPPositionView;
        /// otherwise only the direction is recorded. Stopping before starting resets the interval,
        /// so rapid presses yield one move using the latest direction.
        /// </summary>
        private void ChangePIPMode(PIPPositionType postionType, LayoutChangeAction layoutChangeAction)
        {
            FSLogger.Error(string.Format("ChangePIPMode position type : {0} layout change action : {1}", postionType, layoutChangeAction));
            //우선 화살표는 숨김.
            baseLayout?.Hide();

            pipPositionView.HidePIPPositionView(postionType);

            nextPositionType = layoutChangeAction;
            if (pipPositionView.Visibility)
            {
                StopChangePIPModeTimer();
                StartChangePIPModeTimer();
            }
        }

        /// <summary>
        /// Runs the queued move through StateChangeFacade. On any result other than Success, the
        /// views are shown again. Returning false keeps the tick from repeating.
        /// </summary>
        private bool OnChangePIPModeTimer(object source, Timer.TickEventArgs e)
        {
            if (Singleton<StateChangeFacade>.GetInstance().ChangePIPPosition(nextPositionType) != ChangeLayoutResult.Success)
            {
                ShowPIPSettingState();
            }
            return false;
        }
        #endregion

        #region key

        /// <summary>
        /// Key input is dropped while StateMachineControl reports a state change in progress, so a
        /// move cannot start on top of one already running. Arrow names map to the same directions
        /// as the touch guides. Return and XF86Back announce the current position and request
        /// Viewing. Any other name is ignored.
        /// </summary>
        public void SetPIPSettingStateKeyEvent(string pressedName)
        {
            if (Singleton<StateMachineControl>.GetInstance().IsChangingStatus())
            {
                FSLogger.Info("Current is state changing");
                return;
            }

            switch (pressedName)
            {
                case "Up":
                    ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Up);
                    break;
                case "Down":
                    ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Down);
                    break;
                case "Left":
                    ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Left);
                    break;
                case "Right":
                    ChangePIPMode(curState.GetPIPPositionType(), LayoutChangeAction.Right);
                    break;
                case "Return":
                case "XF86Back":
                    // Announces the position being kept before asking for Viewing mode, while
                    // curState still describes it.
                    Singleton<TTSControl>.GetInstance().NotifyPIPSettingEvent(PIPTypeConvertSID[curState.GetPIPPositionType()], true);
                    Singleton<ModeControl>.GetInstance().RequestChangeMode(MVMode.Viewing, null);
                    break;
            }
        }
        #endregion

        #region MVState
        /// <summary>
        /// Handles every mode change. Entering PIPSetting builds the views lazily, applies
        /// rotation, places and refreshes the views, shows them and starts the idle timer. Leaving
        /// PIPSetting saves the position and hides the views. Entering from PIPSetting itself only
        /// announces the new position, while any other previous mode announces the entry guidance.
        /// </summary>
        public void OnChangeMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition currentZone, MVScreenPosition soundDistributionPos)
        {
            if (cur == MVMode.PIPSetting)
            {
                if (pipPositionView == null)
                {
                    pipPositionView = new PIPPositionView
                    {
                        Name = "pipPositionView"
                    };
                }

                // Any rotation state other than None and Portrait is applied as Landscape. None
                // leaves the view's layout as it was.
                if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() != RotationState.None)
                {
                    if (Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
                    {
                        OnChangeRotationState(RotationState.Portrait);
                    }
                    else
                    {
                        OnChangeRotationState(RotationState.Landscape);
                    }
                }

                // The arrows are created together with baseLayout, so checking baseLayout alone
                // covers both.
                if (baseLayout == null)
                {
                    CreateVideoCanvasView();
                    CreateBaseImage();
                }

                // Stored before placement so that HidePIPSettingState later removes the views from
                // the same screens chosen below.
                this.curState = curState;

                if (curState.GetPIPSubPosition() == TVScreen.Common.MVInfo.MVScreenPosition.Auxiliary)
                {
                    CheckAddView(ScreenInfo.ScreenInfo2, baseLayout);
                    CheckAddView(ScreenInfo.ScreenInfo1, pipPositionView);
                }
                else
                {
                    CheckAddView(ScreenInfo.ScreenInfo1, baseLayout);
                    CheckAddView(ScreenInfo.ScreenInfo2, pipPositionView);
                }

                // Refreshes the views on every entry, including re-entries where CheckAddView
                // skipped adding them, so a completed move is reflected.
                pipPositionView.UpdatePIPPositionView(curState);
                UpdatePositionGuideView(curState, currentZonePosition);
                ShowPIPSettingState();
                StartViewTimer();

                // a11y
                if (pre == MVMode.PIPSetting)
                {
                    Singleton<TTSControl>.GetInstance().NotifyPIPSettingEvent(PIPTypeConvertSID[curState.GetPIPPositionType()], false);
                }
                else
                {
                    // Formats the entry guidance with the OK key label as its argument.
                    string str = string.Format(TextResource.TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_CHOOSE_SCRN_BY_DIRECT_BTN_PRESS_A_SET, TextResource.TextResource.Resources.COM_SID_OK);
                    Singleton<TTSControl>.GetInstance().NotifyFirstEntered(str);
                }
            }
            else if (pre == MVMode.PIPSetting)
            {
                // curState here is the method parameter, which shadows the field. Its position
                // type is stored as the enum name string.
                UIDataStorage.SaveUIDataToStorage(UIDataStorage.KEY_PIP_POSITION, curState.GetPIPPositionType().ToString());
                // baseLayout is null only if PIPSetting was never entered, in which case there is
                // nothing to detach.
                if (baseLayout != null)
                {
                    HidePIPSettingState();
                }
            }
        }
        #endregion

        #region Post work
        /// <summary>
        /// Adds the view only if the screen has no child with the same Name, so repeated entries do
        /// not attach it twice. This relies on the names baseLayout and pipPositionView being
        /// unique on each screen.
        /// </summary>
        private void CheckAddView(ScreenInfo screenInfo, View view)
        {
            var screen = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(screenInfo);
            if (screen.FindChildByName(view.Name) == null)
            {
                FSLogger.Error(string.Format("AddView ScreenInfo : {0}, View : {1}", screenInfo, view.Name));
                screen.Add(view);
            }
        }

        /// <summary>
        /// Does nothing for a null view or one not currently on that screen, so hiding twice or
        /// before creation has no effect.
        /// </summary>
        private void CheckRemoveView(ScreenInfo screenInfo, View view)
        {
            var screen = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(screenInfo);
            if (view != null && screen.FindChildByName(view?.Name) != null)
            {
                FSLogger.Error(string.Format("RemoveView ScreenInfo : {0}, View : {1}", screenInfo, view.Name));
                screen.Remove(view);
            }
        }

        /// <summary>
        /// Shows only the arrows pointing away from the current corner; for example, TopLeft shows
        /// down and right, the two moves that remain on screen. Position types outside the four
        /// corners leave the arrows as they were. The zone argument is only logged.
        /// </summary>
        public void UpdatePositionGuideView(MVState curState, MVScreenPosition pipZonePosition)
        {
            FSLogger.Error($"UpdatePositionGuideView MVState : {curState.ToString()} MVScreenPosition : {pipZonePosition.ToString()}");
            switch (curState.GetPIPPositionType())
            {
                case PIPPositionType.TopLeft:
                    guideUpImage.Hide();
                    guideLeftImage.Hide();
                    guideDownImage.Show();
                    guideRightImage.Show();
                    break;
                case PIPPositionType.TopRight:
                    guideUpImage.Hide();
                    guideLeftImage.Show();
                    guideDownImage.Show();
                    guideRightImage.Hide();
                    break;
                case PIPPositionType.BottomLeft:
                    guideUpImage.Show();
                    guideLeftImage.Hide();
                    guideDownImage.Hide();
                    guideRightImage.Show();
                    break;
                case PIPPositionType.BottomRight:
                    guideUpImage.Show();
                    guideLeftImage.Show();
                    guideDownImage.Hide();
                    guideRightImage.Hide();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Public entry for other classes to detach and hide the setting views and stop both
        /// timers.
        /// </summary>
        public void HidePIPSettingViews()
        {
            HidePIPSettingState();
        }
    }
}
