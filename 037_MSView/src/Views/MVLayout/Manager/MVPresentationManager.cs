/*
 * Drives the multi-view screen layout from the state machine's status callbacks, rebuilding a
 * layout view under one root view each time the state changes. A change either rebuilds the layout
 * at once through ChangeLayout and ShowLayout, or starts a virtual screen animation whose finished
 * event rebuilds the destination layout later. While an animation runs, screens other than the
 * moving one are dimmed, and dimming is undone when the virtual screen sync update completes.
 * PreInitialize must run before Initialize, and Terminate undoes Initialize's subscriptions. The
 * fields animationInfo, isPlayingAnimation, isDimShowing, isContinuousAnimation and
 * currentLayoutModel carry state between these callbacks.
 */
using MSView.Controls.AddView;
using MSView.Models.StateChange;
using MSView.Controls.Common;
using MSView.Controls.Effector;
using MSView.Controls.Layout;
using MSView.Controls.Screen;
using MSView.Controls.System;
using MSView.Controls.Voice;
using MSView.Models.Layout;
using static MSView.Models.Layout.MVAnimation;
using MSView.Models.MVLayout;
using MSView.Utils;
using MSView.Views.AddView;
using MSView.Views.MVLayout.Interface;
using MSView.Views.MVLayout.Manager.KeyEvent;
using MSView.Views.MVLayout.Views.MVControlModeView;
using MSView.Views.PopupState;
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using Window = Tizen.NUI.Window;

namespace MSView.Views.MVLayout.Manager
{
    /// <summary>
    /// MVPresentationManager class.
    /// </summary>
    class MVPresentationManager : IMVPresentationManager, IDisposable
    {
        /// <summary>
        /// Changed view as this layout object.
        /// </summary>
        public event DelegateLayoutChangedDone OnLayoutChangedDone = () => { };

        /// <summary>
        /// Play layout change animation delegate.
        /// </summary>
        public event DelegatePlayLayoutChangeAnimation OnPlayLayoutChangeAnimation = (AnimationInfo info) => { };

        /// <summary>
        /// Layout sync update done delegate.
        /// </summary>
        public event DelegateLayoutSyncUpdateDone OnLayoutSyncUpdateDone = (Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition position) => { };

        /// <summary>
        /// Screen saver mode should escape when any key is pressed.
        /// </summary>
        public event DelegateKeyEventForScreenSaver OnKeyEventForScreenSaver = () => { };

        /// <summary>
        /// Describes the animation started by PlayAnimation and is read later by OnSyncUpdateDone
        /// and OnFinishedAnimation. It is not cleared when an animation finishes; only Terminate
        /// sets it back to null.
        /// </summary>
        private AnimationInfo animationInfo;

        /// <summary>
        /// Set to true just before an animation starts and back to false in OnFinishedAnimation,
        /// which ignores the finished event unless this flag is set.
        /// </summary>
        private bool isPlayingAnimation = false;

        /// <summary>
        /// True from the moment EnableVSDimForAnimation runs its dimming loop until
        /// DisableVSDimForAnimation runs its clearing loop. It is set even when no screen in the
        /// loop was actually dimmed.
        /// </summary>
        private bool isDimShowing = false;

        /// <summary>
        /// Set when a dim request arrives while dimming is already on, so that the next
        /// DisableVSDimForAnimation leaves the dim in place. OnFinishedAnimation resets it.
        /// </summary>
        private bool isContinuousAnimation = false;

        /// <summary>
        /// Timeout value passed to SetVirtualScreenFocusVisibilitySkip for each screen that is not
        /// being animated.
        /// </summary>
        private const int VISIBILITY_SKIP_TIMEOUT_TIME = 3000;

        /// <summary>
        /// Parent of the layout view, the mouse control view and the add-screen button view;
        /// created in PreInitialize.
        /// </summary>
        private MVRootView mvRootView;

        /// <summary>
        /// Replaced on every ShowLayout and disposed by DestroyLayout; it is null until the first
        /// layout is shown.
        /// </summary>
        private MVLayoutView layoutView;

        /// <summary>
        /// Created once in PreInitialize and removed from, then re-added to, the root view on every
        /// layout change.
        /// </summary>
        private MVMouseControlLayoutView mouseControlLayoutView;

        /// <summary>
        /// Created once in PreInitialize; ShowLayout hides it before each rebuild, and
        /// ProcessControlModeCase shows it again for control mode.
        /// </summary>
        private MVControlModeView controlModeView;

        /// <summary>
        /// Stays null when CommonConfig.IsFunctionLimited is set or NumOfViews is 2, which is why
        /// most uses go through the null-conditional operator.
        /// </summary>
        private MVAddScreenButtonView addScreenButtonView;

        /// <summary>
        /// Layout most recently shown by ShowLayout, null before the first one. It feeds
        /// IsAddViewButtonAvailable and the key data built for each root key event.
        /// </summary>
        private MVLayoutStyleJson currentLayoutModel;

        /// <summary>
        /// Receives each root view key event and can ask for a view's visibility to change through
        /// OnRequestToChangeViewVisibility.
        /// </summary>
        private KeyManagerFactory keyManagerFactory;

        /// <summary>
        /// Holds the Name of the layout view last torn down by DestroyLayout; Dispose resets it to
        /// an empty string.
        /// </summary>
        private string prevLayoutID = string.Empty;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MVPresentationManager()
        {
            // Only logs here; all fields stay null until PreInitialize and Initialize are called.
            FSLogger.Info("MVPresentationManager Create");
        }

        /// <summary>
        /// Runs when the virtual screen component finishes a sync update. If an animation has been
        /// recorded, it tells listeners which screen was animated and then clears the dims over the
        /// destination layout's screens. The destination, not the source, bounds the clearing loop
        /// because the screens now match the layout being moved to.
        /// </summary>
        private void OnSyncUpdateDone(object sender, Tizen.TV.FLUX.Component.VirtualScreenComponentManager.SyncUpdateEventArgs e)
        {
            FSLogger.Error(string.Format("OnSyncUpdateDone PreviousState:[{0}] CurrentState:[{1}] DoneResult:[{2}]", e.PreviousState, e.CurrentState, e.DoneResult));
            if (animationInfo != null)
            {
                OnLayoutSyncUpdateDone(animationInfo.AnimatedScreen);
                DisableVSDimForAnimation(animationInfo.Destination, animationInfo.Type);
            }
        }

        /// <summary>
        /// Completes an animated layout change once the virtual screen animation ends. It rebuilds
        /// the destination layout for real, clears the component's animation, resets both animation
        /// flags and reports the Effect status as done to the state machine. Finished events that
        /// arrive while no animation is recorded as playing only log.
        /// </summary>
        private void OnFinishedAnimation(object sender, Tizen.TV.FLUX.Component.VirtualScreenComponentManager.FinishedEventArgs e)
        {
            FSLogger.Error("OnFinishedAnimation START");
            if (isPlayingAnimation && animationInfo != null)
            {
                // The screen order comes from the source layout and the parsed action, as it would
                // for the same change made without animation. An action string that is not a
                // LayoutChangeAction name, such as a PIP-only action, leaves the new layout with a
                // null order.
                if (Enum.TryParse<LayoutChangeAction>(animationInfo.RequestInfo.Action, out LayoutChangeAction largeAction))
                {
                    ShowLayout(
                        animationInfo.Destination.GetLayoutData(),
                        animationInfo.RequestInfo,
                        MVLayoutScreenOrderMap.GetOrder(animationInfo.Source.GetLayoutData(), largeAction));
                }
                else
                {
                    FSLogger.Error("Fail to parse LayoutChangeAction. Action:[" + animationInfo.RequestInfo.Action + "]");
                    ShowLayout(animationInfo.Destination.GetLayoutData(), animationInfo.RequestInfo, null);
                }

                // Clearing happens after the destination layout is built, so the new screen views
                // exist before the animated ones are dropped.
                Tizen.TV.FLUX.Component.VirtualScreenComponentManager.Instance.ClearAnimation();
                isPlayingAnimation = false;
                // Resetting this lets the next DisableVSDimForAnimation actually remove the dims
                // that were kept across back-to-back animations.
                isContinuousAnimation = false;
                FSLogger.Error("OnFinishedAnimation Relayout DONE");

                // Only animated requests wait for this call. It passes the state machine's pending
                // NextState back with Status.Effect so that the transition can move past its
                // Effect phase; with no pending state nothing is reported.
                if (animationInfo.RequestInfo.WithAnimation &&
                    Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().NextState != null)
                {
                    Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().StatusDone(Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().NextState, Tizen.TV.ScreenOnScreen.StateMachine.Status.Effect);
                }
            }

            FSLogger.Error("OnFinishedAnimation END");
        }

        /// <summary>
        /// Starts a SizeChange, PositionChange or PIPToggle animation; for Invalid it only logs and
        /// sets no animation state. The order of steps matters: dims and visibility skips are set
        /// before listeners receive the animation info, and the animated screen is raised to the
        /// top before the component plays.
        /// </summary>
        private void PlayAnimation(MVState source, MVState destination, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, LayoutChangeAnimationType animationType, List<ScreenInfo> order)
        {
            FSLogger.Error("PlayAnimation Action:[" + requestInfo.Action + "]");

            switch (animationType)
            {
                case LayoutChangeAnimationType.SizeChange:
                case LayoutChangeAnimationType.PositionChange:
                case LayoutChangeAnimationType.PIPToggle:
                    {
                        // Turns off the sync state of the component named by
                        // MVLayoutConfig.VSComponentStateName before the animation is set up; the
                        // later SyncUpdateDone event triggers OnSyncUpdateDone.
                        Tizen.TV.FLUX.Component.VirtualScreenComponentManager.Instance.UpdateSyncState(MVLayoutConfig.VSComponentStateName, false);
                        isPlayingAnimation = true;
                        // The screen focused at this moment is recorded with the animation, along
                        // with both states, the request and the screen order used to rebuild the
                        // layout when the animation ends.
                        animationInfo = new AnimationInfo(animationType, Singleton<FocusControl>.GetInstance().GetCurrentFocus(), source, destination, requestInfo, order);
                        EnableVSDimForAnimation(source, requestInfo, animationType);
                        SetVisibilitySkipAPIWhilePlayingAnimation(animationInfo);
                        OnPlayLayoutChangeAnimation(animationInfo);
                        // Raising the moving screen keeps it above the other screens during the
                        // animation; RaiseToTopAnimatedVSComponent picks the PIP sub screen or the
                        // focused screen.
                        RaiseToTopAnimatedVSComponent(source, animationType);
                        Tizen.TV.FLUX.Component.VirtualScreenComponentManager.Instance.PlayAnimation();

                        break;
                    }

                case LayoutChangeAnimationType.Invalid:
                    FSLogger.Error("Invalid type");
                    break;
            }
        }

        /// <summary>
        /// Chooses the animation for a state change, checking the cases in a fixed order so that
        /// the first match wins. A request without animation is always Invalid. Two PIP states with
        /// an action in PIPActionList give PIPToggle before any size check. Otherwise, both states
        /// must have the same screen type; the size-change list is checked before the
        /// position-change list, so an action in both lists counts as SizeChange. For example,
        /// going from a three-screen to a two-screen state with a position action gives Invalid.
        /// </summary>
        private LayoutChangeAnimationType GetAnimationType(MVState source, MVState destination, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            FSLogger.Info("GetAnimationType");
            if (requestInfo.WithAnimation == false)
            {
                return LayoutChangeAnimationType.Invalid;
            }
            else if (source.IsPIPMode() && destination.IsPIPMode() && StateChangeConfig.Action.PIPActionList.Contains(requestInfo.Action))
            {
                FSLogger.Error("PIPToggle case");
                return LayoutChangeAnimationType.PIPToggle;
            }
            else if (source.GetScreenType() == destination.GetScreenType() && StateChangeConfig.Action.SizeChangeActionList.Contains(requestInfo.Action))
            {
                FSLogger.Error("Size change case");
                return LayoutChangeAnimationType.SizeChange;
            }
            else if (source.GetScreenType() == destination.GetScreenType() && StateChangeConfig.Action.PositionChangeActionList.Contains(requestInfo.Action))
            {
                FSLogger.Error("Position change case");
                return LayoutChangeAnimationType.PositionChange;
            }

            return LayoutChangeAnimationType.Invalid;
        }

        /// <summary>
        /// Sets a focus visibility skip, with VISIBILITY_SKIP_TIMEOUT_TIME, on every screen of the
        /// source layout except the animated one. For a three-screen source with ScreenInfo2
        /// animated, ScreenInfo1 and ScreenInfo3 get the skip. The loop compares numeric values of
        /// MVScreenPosition and ScreenType, so it relies on ScreenInfoN and the N-screen type
        /// sharing the same number.
        /// </summary>
        private void SetVisibilitySkipAPIWhilePlayingAnimation(AnimationInfo animationInfo)
        {
            FSLogger.Info("SetVisibilitySkipAPIWhilePlayingAnimation");
            // PIP toggles set no visibility skip at all.
            if (animationInfo.Type == LayoutChangeAnimationType.PIPToggle)
            {
                FSLogger.Error("Skip to set visibility skip API.");
            }
            else
            {
                // Positions are mapped to virtual screen numbers through ScreenManager before the
                // skip is applied.
                for (var pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1; (int)pos <= (int)animationInfo.Source.GetScreenType(); pos++)
                {
                    if (pos == animationInfo.AnimatedScreen)
                    {
                        continue;
                    }

                    Singleton<Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenControl>.GetInstance().SetVirtualScreenFocusVisibilitySkip(Singleton<ScreenManager>.GetInstance().GetVSNum(pos), VISIBILITY_SKIP_TIMEOUT_TIME);
                }
            }
        }

        /// <summary>
        /// Dims the screens that are not moving during a size or position animation, over every
        /// position of the given state's screen count. The focused screen is left undimmed, except
        /// in the game-monitor case below, and in a position change so is the screen it swaps with.
        /// PIP toggles are never dimmed.
        /// </summary>
        private void EnableVSDimForAnimation(MVState state, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, LayoutChangeAnimationType type)
        {
            FSLogger.Info("EnableVSDimForAnimation");
            if (type == LayoutChangeAnimationType.PIPToggle)
            {
                return;
            }

            // A second animation that starts before the first one's dims were cleared reuses the
            // existing dims and marks the run as continuous, so the next clearing request is
            // skipped.
            if (isDimShowing)
            {
                FSLogger.Error("Dim is already showing. Skip this request.");
                isContinuousAnimation = true;
                return;
            }

            // For anything other than a position change this is Invalid, which matches no loop
            // position, so no extra screen is spared. Example: two screens, focus on ScreenInfo1
            // and action Screen1_ToRight give ScreenInfo2, so neither screen is dimmed.
            Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition except = GetExceptDimScreenWhenPositionChange(state, type, requestInfo);
            for (var pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1; (int)pos <= (int)state.GetScreenType(); pos++)
            {
                int vsNum = Singleton<ScreenManager>.GetInstance().GetVSNum(pos);
                if (pos == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                {
                    // The focused screen gets its own dim arguments only on a game screen monitor
                    // that is not in portrait rotation and whose top app for that screen is in
                    // MVConfig.TvViewerSubAppList; in every other case it stays undimmed.
                    if (CommonConfig.IsGameScreenMonitor && state.GetDeviceRotationType() != DeviceRotationType.Portrait &&
                        Common.MVConfig.TvViewerSubAppList.Contains(Singleton<ScreenListManager>.GetInstance().GetTopAppInfo(pos).CurTopApp.AppID))
                    {
                        Singleton<Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenControl>.GetInstance().EnableVirtualScreenDim(vsNum, 0, 12, 45, 73, 255);
                    }

                    continue;
                }
                else if (pos != except)
                {
                    // A virtual screen number of -1 means the position has no mapped virtual
                    // screen, so it is skipped.
                    if (vsNum != -1)
                    {
                        Singleton<Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenControl>.GetInstance().EnableVirtualScreenDim(vsNum, 0, 5, 16, 26, 255);
                    }

                    continue;
                }
            }

            // Set even when the loop dimmed nothing, for example when every screen was either
            // focused or excepted.
            isDimShowing = true;
        }

        /// <summary>
        /// Clears dims on every mapped virtual screen of the given state, the focused one included.
        /// PIP toggles return at once because they were never dimmed. When a continuous animation
        /// is flagged, the dims are kept and isDimShowing stays true.
        /// </summary>
        private void DisableVSDimForAnimation(MVState state, LayoutChangeAnimationType type)
        {
            FSLogger.Info("DisableVSDimForAnimation");
            if (type == LayoutChangeAnimationType.PIPToggle)
            {
                return;
            }

            if (isContinuousAnimation)
            {
                FSLogger.Error("Dim needs to keep showing. Skip this request.");
                return;
            }

            for (var pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1; (int)pos <= (int)state.GetScreenType(); pos++)
            {
                int vsNum = Singleton<ScreenManager>.GetInstance().GetVSNum(pos);
                if (vsNum != -1)
                {
                    Singleton<Tizen.TV.ScreenOnScreen.VirtualScreen.VirtualScreenControl>.GetInstance().DisableVirtualScreenDim(vsNum);
                }
            }

            isDimShowing = false;
        }

        /// <summary>
        /// Raises one screen view's virtual screen component above the others for the animation.
        /// For a PIP toggle it raises the PIP sub screen, and otherwise the focused screen. Both
        /// casts to ScreenInfo rely on ScreenInfo and MVScreenPosition sharing numeric values.
        /// </summary>
        private void RaiseToTopAnimatedVSComponent(MVState source, LayoutChangeAnimationType animationType)
        {
            if (animationType == LayoutChangeAnimationType.PIPToggle)
            {
                MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)source.GetPIPSubPosition()).SetVSComponentRaiseToTop();
            }
            else
            {
                MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)Singleton<FocusControl>.GetInstance().GetCurrentFocus()).SetVSComponentRaiseToTop();
            }
        }

        /// <summary>
        /// Works out which screen, besides the focused one, is left undimmed during a position change. It is the screen
        /// the moving screen swaps with. Two screens: the one not named in the action. Three
        /// screens: the position comes from the layout rules. Any other case returns Invalid.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExceptDimScreenWhenPositionChange(MVState state, LayoutChangeAnimationType type, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if (type != LayoutChangeAnimationType.PositionChange)
            {
                return Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.Invalid;
            }

            // The moving screen is read from the action text, for example ScreenInfo2 from
            // Screen2_ToTop.
            Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition actionPos = GetScreenPositionInAction(requestInfo.Action);
            if (actionPos == Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.Invalid)
            {
                return actionPos;
            }

            // With two screens the partner is the other one: an action naming Screen1 gives
            // ScreenInfo2, and any other named screen gives ScreenInfo1.
            if (state.GetScreenType() == ScreenType.Screen2)
            {
                return actionPos == Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1 ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
            }
            else if (state.GetScreenType() == ScreenType.Screen3)
            {
                return GetExpectedDimPos(state, requestInfo, actionPos);
            }

            // For four or more screens nothing is spared, so every screen except the focused one
            // is dimmed.
            return Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Finds the swap partner in a three-screen position change, checking the game-monitor case
        /// first and then ultra-wide mode. In the plain case, ToBottom selects the next position
        /// and ToTop the previous one, so Screen1_ToBottom gives ScreenInfo2 and Screen3_ToTop
        /// gives ScreenInfo2. An action containing neither direction returns the moving screen's
        /// own position unchanged.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPos(MVState state, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition actionPos)
        {
            if (CommonConfig.IsGameScreenMonitor)
            {
                return GetExpectedDimPosForArk(state, requestInfo, actionPos);
            }
            else if (state.IsUltraWideMode())
            {
                return GetExpectedDimPosForUltraWide(state, requestInfo, actionPos);
            }
            else
            {
                var expectedPos = actionPos;
                if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
                {
                    expectedPos += 1;
                }
                else if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToTop.ToString()))
                {
                    expectedPos -= 1;
                }

                return expectedPos;
            }
        }

        /// <summary>
        /// Chooses the rule by the state's ultra-wide position type; any value other than Top or
        /// Middle, Invalid included, falls through to the bottom rule.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForUltraWide(MVState state, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition actionPos)
        {
            if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
            {
                return GetExpectedDimPosForUltraWideInTopCase(requestInfo, actionPos);
            }
            else if (state.GetUltraWidePositionType() == UltraWidePositionType.Middle)
            {
                return GetExpectedDimPosForUltraWideInMiddleCase(requestInfo);
            }
            else
            {
                return GetExpectedDimPosForUltraWideInBottomCase(requestInfo);
            }
        }

        /// <summary>
        /// Uses the same step as the plain three-screen layout: Screen2_ToBottom gives ScreenInfo3
        /// and Screen2_ToTop gives ScreenInfo1.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForUltraWideInTopCase(Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition actionPos)
        {
            var expectedPos = actionPos;
            if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
            {
                expectedPos += 1;
            }
            else if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToTop.ToString()))
            {
                expectedPos -= 1;
            }

            return expectedPos;
        }

        /// <summary>
        /// Uses a fixed table for the middle ultra-wide layout. Among ToBottom actions,
        /// Screen2_ToBottom gives ScreenInfo1 and any other gives ScreenInfo3. Any action without
        /// ToBottom is handled as the top case: Screen1_ToTop gives ScreenInfo2 and any other gives
        /// ScreenInfo1.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForUltraWideInMiddleCase(Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
            {
                return requestInfo.Action == LayoutChangeAction.Screen2_ToBottom.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo3;
            }
            else
            {
                return requestInfo.Action == LayoutChangeAction.Screen1_ToTop.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
            }
        }

        /// <summary>
        /// Uses a fixed table for the bottom ultra-wide layout. Screen2_ToBottom gives ScreenInfo3
        /// and other ToBottom actions give ScreenInfo1. Among the rest, Screen1_ToTop gives
        /// ScreenInfo3 and anything else gives ScreenInfo2.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForUltraWideInBottomCase(Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
            {
                return requestInfo.Action == LayoutChangeAction.Screen2_ToBottom.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo3 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
            }
            else
            {
                return requestInfo.Action == LayoutChangeAction.Screen1_ToTop.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo3 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
            }
        }

        /// <summary>
        /// On a game screen monitor the step runs the other way from the plain layout: ToBottom
        /// selects the previous position and ToTop the next one. So Screen2_ToBottom gives
        /// ScreenInfo1 and Screen2_ToTop gives ScreenInfo3. Ultra-wide mode is handed to its own
        /// tables first.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForArk(MVState state, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition actionPos)
        {
            if (state.IsUltraWideMode())
            {
                return GetExpectedDimPosForArkUltraWide(state, requestInfo, actionPos);
            }
            else
            {
                var expectedPos = actionPos;
                if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
                {
                    expectedPos -= 1;
                }
                else if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToTop.ToString()))
                {
                    expectedPos += 1;
                }

                return expectedPos;
            }
        }

        /// <summary>
        /// Chooses the game-monitor ultra-wide table by position type; anything other than Top or
        /// Middle goes to the bottom table.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForArkUltraWide(MVState state, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition actionPos)
        {
            if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
            {
                return GetExpectedDimPosForArkUltraWideInTopCase(requestInfo);
            }
            else if (state.GetUltraWidePositionType() == UltraWidePositionType.Middle)
            {
                return GetExpectedDimPosForArkUltraWideInMiddleCase(requestInfo);
            }
            else
            {
                return GetExpectedDimPosForArkUltraWideInBottomCase(requestInfo);
            }
        }

        /// <summary>
        /// Game-monitor top ultra-wide table: Screen1_ToBottom gives ScreenInfo3 and other ToBottom
        /// actions give ScreenInfo2. Among the rest, Screen3_ToTop gives ScreenInfo1 and anything
        /// else gives ScreenInfo3.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForArkUltraWideInTopCase(Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
            {
                return requestInfo.Action == LayoutChangeAction.Screen1_ToBottom.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo3 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
            }
            else
            {
                return requestInfo.Action == LayoutChangeAction.Screen3_ToTop.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo3;
            }
        }

        /// <summary>
        /// Game-monitor middle ultra-wide table: Screen3_ToBottom gives ScreenInfo1 and other
        /// ToBottom actions give ScreenInfo2. Among the rest, Screen1_ToTop gives ScreenInfo3 and
        /// anything else gives ScreenInfo1.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForArkUltraWideInMiddleCase(Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
            {
                return requestInfo.Action == LayoutChangeAction.Screen3_ToBottom.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
            }
            else
            {
                return requestInfo.Action == LayoutChangeAction.Screen1_ToTop.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo3 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
            }
        }

        /// <summary>
        /// Game-monitor bottom ultra-wide table: Screen3_ToBottom gives ScreenInfo2 and other
        /// ToBottom actions give ScreenInfo1. Among the rest, Screen1_ToTop gives ScreenInfo2 and
        /// anything else gives ScreenInfo3.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetExpectedDimPosForArkUltraWideInBottomCase(Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if (requestInfo.Action.Contains(ChangeScreenPositionAction.ToBottom.ToString()))
            {
                return requestInfo.Action == LayoutChangeAction.Screen3_ToBottom.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
            }
            else
            {
                return requestInfo.Action == LayoutChangeAction.Screen1_ToTop.ToString() ? Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2 : Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo3;
            }
        }

        /// <summary>
        /// Returns the first position, from ScreenInfo1 to ScreenInfo5, whose ScreenN_ form appears in the
        /// action string. If none appears, it returns Invalid.
        /// </summary>
        private Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition GetScreenPositionInAction(string action)
        {
            for (var pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1; pos <= Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo5; pos++)
            {
                // The search text is built from the position's numeric value, so ScreenInfo2
                // searches for Screen2_. The trailing underscore keeps one screen number from
                // matching inside a longer one.
                if (action.Contains("Screen" + (int)pos + "_"))
                {
                    return pos;
                }
            }

            FSLogger.Error("Fail to find screen position in action.");
            return Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Returns true only for a position change where a top ultra-wide layout gets
        /// Screen1_ToBottom or a bottom one gets Screen1_ToTop. Every other animation type, or an
        /// Invalid position type, gives false.
        /// </summary>
        private bool IsMovedUltraWideScreenCase(LayoutChangeAnimationType type, UltraWidePositionType positionType, string action)
        {
            if (type != LayoutChangeAnimationType.PositionChange || positionType == UltraWidePositionType.Invalid)
            {
                return false;
            }

            return (positionType == UltraWidePositionType.Top && action.Equals(LayoutChangeAction.Screen1_ToBottom.ToString())) ||
                (positionType == UltraWidePositionType.Bottom && action.Equals(LayoutChangeAction.Screen1_ToTop.ToString()));
        }

        /// <summary>
        /// Becomes true only when a layout has been shown, function limits are off, NumOfViews is
        /// not 2, and the current layout is neither PIP nor Control. The first three conditions
        /// match the ones under which PreInitialize creates addScreenButtonView.
        /// </summary>
        private bool IsAddViewButtonAvailable
        {
            get
            {
                if (CommonConfig.IsFunctionLimited)
                {
                    return false;
                }

                if (this.currentLayoutModel == null || Common.CommonConfig.NumOfViews == 2)
                {
                    return false;
                }

                if (this.currentLayoutModel.LayoutMode != LayoutMode.PIP && this.currentLayoutModel.LayoutMode != LayoutMode.Control)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Dispose event using Composition API.
        /// </summary>
        public void Dispose()
        {
            FSLogger.Error("Dispose()");
            this.prevLayoutID = string.Empty;
            this.keyManagerFactory.Dispose();
            this.controlModeView.Dispose();
            EraseUtil.DisposeAndErase(ref this.mvRootView);
            EraseUtil.DisposeAndErase(ref this.mouseControlLayoutView);
            EraseUtil.DisposeAndErase(ref this.layoutView);
            EraseUtil.DisposeAndErase(ref this.addScreenButtonView);
        }

        /// <summary>
        /// Initialize MVRootView, layout, and components which have no dependency.
        /// </summary>
        /// <param name="layer">Layer.</param>
        public void PreInitialize(Tizen.NUI.Layer layer)
        {
            FSLogger.Info("PreInitialize");

            this.keyManagerFactory = new KeyManagerFactory();
            this.keyManagerFactory.PreInitialize();
            // A request to hide the screen saver view is turned into OnKeyEventForScreenSaver by
            // OnRequestToChangeViewVisibilityEvent.
            this.keyManagerFactory.OnRequestToChangeViewVisibility += new KeyManagerFactory.DelegateRequestToChangeViewVisibility(this.OnRequestToChangeViewVisibilityEvent);

            this.mvRootView = new MVRootView(layer);
            // Every key event on the root view is packed into KeyData and handed to the key
            // manager factory.
            this.mvRootView.KeyEvent += new Tizen.NUI.EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(this.OnRootViewKeyEvent);

            this.mvRootView.LayoutParam.EnableRTL = false;
            if (!CommonConfig.IsFunctionLimited && Common.CommonConfig.NumOfViews != 2)
            {
                this.addScreenButtonView = new MVAddScreenButtonView();
            }

            this.mouseControlLayoutView = new MVMouseControlLayoutView();
            this.controlModeView = new MVControlModeView();
        }

        /// <summary>
        /// Initialize components which have dependency.
        /// -OnXXXDone changes Presention state.
        /// </summary>
        public void Initialize()
        {
            this.mvRootView.UpdateRootLayoutSize(Singleton<AutoRotationControl>.GetInstance().GetRotationState());
            this.addScreenButtonView?.Initialize();
            this.keyManagerFactory.Initialize();
            Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().OnChangeStatus += new Tizen.TV.ScreenOnScreen.StateMachine.OnChangeStatus(this.OnChangeStatus);
            Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().OnCompleteStatus += new Tizen.TV.ScreenOnScreen.StateMachine.OnCompleteStatus(this.OnCompleteStatusEvent);
            Singleton<FocusControl>.GetInstance().FocusOnScreenTimein += this.FocusOnScreenTimein;
            Tizen.TV.FLUX.Component.VirtualScreenComponentManager.Instance.AnimationFinished += this.OnFinishedAnimation;
            Tizen.TV.FLUX.Component.VirtualScreenComponentManager.Instance.SyncUpdateDone += this.OnSyncUpdateDone;

            Singleton<AddScreenButtonControl>.GetInstance().OnAddViewStatusChanged += this.OnAddViewStatusChanged;
            TVWindow.GetCursor(Window.Instance).Enable(false);
        }

        /// <summary>
        /// Terminate layer and destroy layout.
        /// -OnXXXDone changes present state.
        /// </summary>
        public void Terminate()
        {
            this.addScreenButtonView?.Terminate();
            this.keyManagerFactory.Terminate();
            this.DestroyLayout();
            Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().OnChangeStatus -= new Tizen.TV.ScreenOnScreen.StateMachine.OnChangeStatus(this.OnChangeStatus);
            Singleton<Tizen.TV.ScreenOnScreen.StateMachine.StateMachine>.GetInstance().OnCompleteStatus -= new Tizen.TV.ScreenOnScreen.StateMachine.OnCompleteStatus(this.OnCompleteStatusEvent);
            Singleton<FocusControl>.GetInstance().FocusOnScreenTimein -= this.FocusOnScreenTimein;
            Tizen.TV.FLUX.Component.VirtualScreenComponentManager.Instance.AnimationFinished -= this.OnFinishedAnimation;
            Tizen.TV.FLUX.Component.VirtualScreenComponentManager.Instance.SyncUpdateDone -= this.OnSyncUpdateDone;
            Singleton<AddScreenButtonControl>.GetInstance().OnAddViewStatusChanged -= this.OnAddViewStatusChanged;
            TVWindow.GetCursor(Window.Instance).Disable();
            this.isPlayingAnimation = false;
            this.animationInfo = null;
        }

        /// <summary>
        /// MVRootView LayoutView property.
        /// </summary>
        /// <returns>MVRootView instance.</returns>
        public MVRootView GetMyRootView()
        {
            return this.mvRootView;
        }

        /// <summary>
        /// Reacts to each phase of a state transition; states that are not MVState are logged and
        /// ignored. Key-event requests rebuild the layout in UpdatePresentation without animation,
        /// while other requests rebuild it in Effect with an animation type chosen by
        /// GetAnimationType. PostHandling lays out the view again after animated changes, and Done
        /// handles the preset popup and window focus for control mode.
        /// </summary>
        private void OnChangeStatus(Tizen.TV.ScreenOnScreen.StateMachine.State src, Tizen.TV.ScreenOnScreen.StateMachine.State dest, Tizen.TV.ScreenOnScreen.StateMachine.Status status, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            var source = src as MVState;
            var destination = dest as MVState;
            if (source == null || destination == null)
            {
                FSLogger.Error("source or destination is null");
                return;
            }

            FSLogger.Error($"[OnChangeStatus] START {source.Name}, {destination.Name}, {status.ToString()}, {requestInfo.Reason}");
            switch (status)
            {
                case Tizen.TV.ScreenOnScreen.StateMachine.Status.UpdatePresentation:
                    // Key-event changes take the default Invalid animation type, so they never
                    // animate here.
                    if (requestInfo.Reason == Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.UserActionKeyEvent)
                    {
                        ChangeLayout(source, destination, requestInfo);
                    }

                    break;
                case Tizen.TV.ScreenOnScreen.StateMachine.Status.Effect:
                    // Key-event requests were already rebuilt during UpdatePresentation, so they
                    // are skipped here.
                    if (requestInfo.Reason != Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.UserActionKeyEvent)
                    {
                        ChangeLayout(source, destination, requestInfo, GetAnimationType(source, destination, requestInfo));
                    }

                    break;
                case Tizen.TV.ScreenOnScreen.StateMachine.Status.PostHandling:
                    if (requestInfo.WithAnimation)
                    {
                        // Runs after OnFinishedAnimation has built the destination layout and
                        // reported the Effect status as done.
                        this.layoutView.UpdateLayout();
                    }

                    break;
                case Tizen.TV.ScreenOnScreen.StateMachine.Status.Done:
                    if (requestInfo.Reason == Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.UserActionKeyEvent)
                    {
                        // The popup appears only when the launch info and the launch data both say
                        // preset and the preset name matches SPORTS, compared case-insensitively.
                        if (Singleton<MVInfoController>.GetInstance().LaunchInfo.LaunchBy == Tizen.TV.ScreenOnScreen.MVLaunchData.MVLaunchBy.Preset &&
                            string.Compare(Singleton<MVInfoController>.GetInstance().GetMVLaunchData().launchby, "PRESET", true, CultureInfo.InvariantCulture) == 0 &&
                            string.Compare(Singleton<MVInfoController>.GetInstance().GetMVLaunchData().presetName, "SPORTS", true, CultureInfo.InvariantCulture) == 0)
                        {
                            Singleton<PopupControl>.GetInstance().ShowPresetChannelSelectPopup();
                        }
                    }

                    // Entering control mode stops the window from accepting focus and leaving it
                    // restores focus. A transition that stays in control mode, or stays out of it,
                    // leaves the setting alone.
                    if (!(source.IsControlMode()) && destination.IsControlMode())
                    {
                        FSLogger.Error("Control Mode On.");
                        Window.Instance.SetAcceptFocus(false);
                    }
                    else if (source.IsControlMode() && !(destination.IsControlMode()))
                    {
                        FSLogger.Error("Control Mode Off.");
                        Window.Instance.SetAcceptFocus(true);
                    }

                    break;
                default:
                    break;
            }

            FSLogger.Error("[OnChangeStatus] END " + src.Name + ", " + destination.Name + ", " + status.ToString());
        }

        /// <summary>
        /// Turns completed statuses into notifications. OnLayoutChangedDone fires at Effect for
        /// changes without animation, and at PostHandling for animated ones, once the animation has
        /// ended. A completed UpdatePresentation for a key-event request calls EffectorManager.Show
        /// instead.
        /// </summary>
        private void OnCompleteStatusEvent(Tizen.TV.ScreenOnScreen.StateMachine.State src, Tizen.TV.ScreenOnScreen.StateMachine.State dest, Tizen.TV.ScreenOnScreen.StateMachine.Status status, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo)
        {
            if (requestInfo.Reason == Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.UserActionKeyEvent && status == Tizen.TV.ScreenOnScreen.StateMachine.Status.UpdatePresentation)
            {
                EffectorManager.Show(false, true, "OnCompleteStatusEvent");
            }
            else if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.Effect && !requestInfo.WithAnimation)
            {
                OnLayoutChangedDone();
            }
            else if (status == Tizen.TV.ScreenOnScreen.StateMachine.Status.PostHandling && requestInfo.WithAnimation)
            {
                OnLayoutChangedDone();
            }
        }

        /// <summary>
        /// When the add-screen button can be shown, it is displayed. Focus then moves to the screen
        /// unless the time-in was for the button itself. Without the button, focus always moves to
        /// the screen.
        /// </summary>
        private void FocusOnScreenTimein(MVLayoutFocus focus)
        {
            FSLogger.Error(string.Format("OnFocusTimeIn {0}", focus));
            if (this.IsAddViewButtonAvailable)
            {
                this.ShowAddViewLayout();

                if (focus != MVLayoutFocus.AddViewButton)
                {
                    this.SetFocusToSceeen();
                }
            }
            else
            {
                this.SetFocusToSceeen();
            }
        }

        /// <summary>
        /// Builds the key data from the current layout, the event and whether the add-screen button
        /// is visible, which counts as false when no button exists. It returns false, reporting the
        /// key as not consumed whatever the factory did with it.
        /// </summary>
        private bool OnRootViewKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            FSLogger.Error(string.Format("OnRootViewKeyEvent[{0}|{1}|{2}] {3}", e.Key.State, e.Key.DeviceClass, e.Key.DeviceSubClass, e.Key.KeyPressedName));
            var info = new KeyManagerConstants.KeyData(this.currentLayoutModel, e, this.addScreenButtonView?.Visibility ?? false);
            this.keyManagerFactory.ProcessKeyEvent(info);

            return false;
        }

        /// <summary>
        /// Only a request to hide the screen saver is acted on; any other view type or a show
        /// request is ignored.
        /// </summary>
        private void OnRequestToChangeViewVisibilityEvent(MVPresentationConstants.PresentationViewType type, bool visible)
        {
            if (type == MVPresentationConstants.PresentationViewType.ScreenSaver && visible == false)
            {
                OnKeyEventForScreenSaver();
            }
        }

        /// <summary>
        /// Does nothing before the first layout exists. Otherwise it hides the screen views,
        /// records the layout's name, and detaches the mouse control and add-screen views before
        /// removing and disposing the layout view. The layoutView field still refers to the
        /// disposed view until ShowLayout assigns a new one.
        /// </summary>
        private void DestroyLayout()
        {
            if (this.layoutView == null)
            {
                return;
            }

            this.layoutView.HideAllScreenViews();
            this.prevLayoutID = this.layoutView.Name;
            this.mvRootView.Remove(this.mouseControlLayoutView);

            this.addScreenButtonView?.ClearData();
            this.mvRootView.Remove(this.addScreenButtonView);

            this.mvRootView.Remove(this.layoutView);
            this.layoutView.Dispose();
        }

        /// <summary>
        /// Picks a screen order and rebuilds the layout, or starts an animation that rebuilds it
        /// later. With no action, the request's own order is used when it has entries, and a
        /// MultiLayout request also refreshes the screen view resource IDs. With an animation type,
        /// the views are hidden and PlayAnimation is called. Otherwise the order comes from the
        /// source layout and the parsed action, and an action that cannot be parsed gets a null
        /// order.
        /// </summary>
        private void ChangeLayout(MVState source, MVState destination, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, LayoutChangeAnimationType animationType = LayoutChangeAnimationType.Invalid)
        {
            FSLogger.Error("ChangeLayout LayoutID:[" + destination.Name + "] Action:[" + requestInfo.Action + "]");
            if (string.IsNullOrEmpty(requestInfo.Action))
            {
                FSLogger.Error("Action is null or empty");
                if (requestInfo.Order != null && requestInfo.Order.Count > 0)
                {
                    this.ShowLayout(destination.GetLayoutData(), requestInfo, this.ChangeOrderToScreenInfoType(requestInfo.Order));
                    if (requestInfo.Reason == Tizen.TV.ScreenOnScreen.StateMachine.RequestReason.MultiLayout)
                    {
                        // Runs after ShowLayout so that the new layout's screen views receive the
                        // IDs.
                        this.UpdateMVScreenViewsRscID();
                    }
                }
                else
                {
                    this.ShowLayout(destination.GetLayoutData(), requestInfo, null);
                }
            }
            else
            {
                if (animationType != LayoutChangeAnimationType.Invalid)
                {
                    FSLogger.Error("ChangeLayout with Animation type:[" + animationType.ToString() + "]");
                    this.layoutView.HideAllScreenViews();
                    // The add-screen button is set to Hidden during the animation; ShowLayout
                    // deals with it again when the layout is rebuilt.
                    OnAddViewStatusChanged(AddViewStatus.Hidden);
                    if (source.IsPIPMode() && destination.IsPIPMode())
                    {
                        Singleton<UIControl>.GetInstance().HidePIPSettingViews();
                    }

                    // Named layout actions take their order from the source layout. PIP actions
                    // that are not LayoutChangeAction names use the default order. An action that
                    // is neither starts no animation.
                    if (Enum.TryParse<LayoutChangeAction>(requestInfo.Action, out LayoutChangeAction largeAction))
                    {
                        this.PlayAnimation(
                            source,
                            destination,
                            requestInfo,
                            animationType,
                            MVLayoutScreenOrderMap.GetOrder(source.GetLayoutData(), largeAction));
                    }
                    else if (Models.StateChange.StateChangeConfig.Action.PIPActionList.Contains(requestInfo.Action))
                    {
                        this.PlayAnimation(
                            source,
                            destination,
                            requestInfo,
                            animationType,
                            MVLayoutScreenOrderMap.GetDefaultOrder());
                    }
                }
                else if (Enum.TryParse<LayoutChangeAction>(requestInfo.Action, out LayoutChangeAction layoutChangeAction))
                {
                    // If current state of control mode was 'Device Rotate', order will be retrieved based on recent state(=return state).
                    if (layoutChangeAction == LayoutChangeAction.Device_Rotate && source.IsControlMode() && requestInfo.ReturnState != null)
                    {
                        FSLogger.Error(string.Format("ChangeLayout requestInfo.ReturnState :[{0}]", requestInfo.ReturnState));
                        this.ShowLayout(
                            destination.GetLayoutData(),
                            requestInfo,
                            MVLayoutScreenOrderMap.GetOrder(MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVLayoutStyle(requestInfo.ReturnState.Name), layoutChangeAction));
                    }
                    else
                    {
                        // Without animation the order depends on the layout being left and the
                        // action, so screens keep their contents across the change.
                        this.ShowLayout(destination.GetLayoutData(), requestInfo, MVLayoutScreenOrderMap.GetOrder(source.GetLayoutData(), layoutChangeAction));
                    }
                }
                else
                {
                    FSLogger.Error("Fail to parse LayoutChangeAction. Action:[" + requestInfo.Action + "]");
                    this.ShowLayout(destination.GetLayoutData(), requestInfo, null);
                }
            }
        }

        /// <summary>
        /// Replaces the current layout view. It first hides the add-screen button and the control
        /// mode view, destroys the old layout and updates the mouse control view's mode, then
        /// builds the new view and adds it to the root view. Control mode builds its layout through
        /// ProcessControlModeCase; every other mode builds it straight from newLayout with the
        /// given order. currentLayoutModel is updated before the add-screen check because
        /// IsAddViewButtonAvailable reads it.
        /// </summary>
        private void ShowLayout(MVLayoutStyleJson newLayout, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, List<ScreenInfo> order = null)
        {
            FSLogger.Error(string.Format("ShowLayout[{0}] {1} : {2} : {3}", newLayout.LayoutID, newLayout.LayoutMode, newLayout.ScreenCount, newLayout.LayoutSizeType));
            this.HideAddViewLayout();
            this.HideControlModeView();
            this.DestroyLayout();
            this.mouseControlLayoutView.UpdateLayoutMode(newLayout);

            if (newLayout.LayoutMode == LayoutMode.Control)
            {
                this.ProcessControlModeCase(newLayout, requestInfo, order);

                // Voice guide at first entering
                if (this.currentLayoutModel?.LayoutMode != LayoutMode.Control)
                {
                    Singleton<TTSControl>.GetInstance().NotifyFirstEntered(this.controlModeView.GetGuideText());
                }

                // In control mode the layout view is added before the mouse control view; the
                // other branch adds them in the opposite order.
                this.mvRootView.Add(this.layoutView);
                this.mvRootView.Add(this.mouseControlLayoutView);
            }
            else
            {
                this.layoutView = new MVLayoutView(newLayout, order, false);
                this.mvRootView.Add(this.mouseControlLayoutView);
                this.mvRootView.Add(this.layoutView);
            }

            this.currentLayoutModel = newLayout;

            if (this.IsAddViewButtonAvailable)
            {
                FSLogger.Error("addScreenButtonView added");
                // Added last and raised, so the button sits above the screens just added.
                this.mvRootView.Add(this.addScreenButtonView);
                this.addScreenButtonView?.RaiseToTop();
            }

            this.mvRootView.UpdateLayout();
        }

        private void ProcessControlModeCase(MVLayoutStyleJson newLayout, Tizen.TV.ScreenOnScreen.StateMachine.RequestInfo requestInfo, List<ScreenInfo> order)
        {
            // When there is no return state, the new layout is shown without the control mode
            // view.
            var state = (MVState)requestInfo.ReturnState;
            // The cast to MVState throws if the return state is some other State type, so the
            // request's return state must be null or an MVState.
            if (state == null)
            {
                this.layoutView = new MVLayoutView(newLayout, order, false);
                return;
            }

            // A PIP return state whose main screen has focus is converted to a layout built for
            // control mode. Any other return state shows its own layout rather than newLayout,
            // with the control mode view on the focused screen.
            if (state != null && state.IsPIPMode() && state.GetPIPMainPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
            {
                // Convert to PBP/PIP mode layout
                MVState convertedState = this.GetMVLayoutWhenEnteringControlFromPIP(state, out bool layoutChanged);
                this.layoutView = new MVLayoutView(convertedState.GetLayoutData(), order, layoutChanged);
                this.ShowControlModeView(requestInfo.ReturnState, Singleton<FocusControl>.GetInstance().GetCurrentFocus(), layoutChanged);
            }
            else
            {
                this.layoutView = new MVLayoutView(state.GetLayoutData(), order, false);
                this.ShowControlModeView(requestInfo.ReturnState, Singleton<FocusControl>.GetInstance().GetCurrentFocus(), false);
            }
        }

        /// <summary>
        /// Works out the layout to show when control mode starts from PIP. It starts from the
        /// default layout after portrait screens are rotated back, and on a portrait device it
        /// first applies a Device_Rotate step. It then picks a screen position from the PIP
        /// placement, the sub screen and the focus, and applies that position's screen size change.
        /// needToLayoutChange is set when the sub screen is ScreenInfo2 in the S2-P1 group or
        /// ScreenInfo1 in the P2-S1 group.
        /// </summary>
        private MVState GetMVLayoutWhenEnteringControlFromPIP(MVState pipState, out bool needToLayoutChange)
        {
            needToLayoutChange = false;
            MVLayoutStyleJson curState = this.CheckPortraitScreen(MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());
            // Starts from the current focus, which is the result when the PIP position type
            // matches none of the cases below.
            Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition pos = Singleton<FocusControl>.GetInstance().GetCurrentFocus();

            if (pipState.GetDeviceRotationType() == DeviceRotationType.Portrait)
            {
                // Go to Control mode PBP mode after convert to Landscape
                MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetNextLayout(curState.LayoutID, LayoutChangeAction.Device_Rotate, out curState);
                // On a portrait device the groups are split by top and bottom, while the landscape
                // branch splits them by left and right.
                switch (pipState.GetPIPPositionType())
                {
                    // S2-P1
                    case PIPPositionType.TopLeft:
                    case PIPPositionType.TopRight:
                        if (pipState.GetPIPSubPosition() == Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2)
                        {
                            needToLayoutChange = true;
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                        }
                        else
                        {
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                        }

                        break;

                    // P2-S1
                    case PIPPositionType.BottomLeft:
                    case PIPPositionType.BottomRight:
                        if (pipState.GetPIPSubPosition() == Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1)
                        {
                            needToLayoutChange = true;
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                        }
                        else
                        {
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                        }

                        break;
                }
            }
            else
            {
                // Example: landscape, TopLeft placement, sub screen ScreenInfo2 and focus on the
                // main screen gives needToLayoutChange true and pos ScreenInfo1.
                switch (pipState.GetPIPPositionType())
                {
                    // S2-P1
                    case PIPPositionType.TopLeft:
                    case PIPPositionType.BottomLeft:
                        if (pipState.GetPIPSubPosition() == Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2)
                        {
                            needToLayoutChange = true;
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                        }
                        else
                        {
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                        }

                        break;

                    // P2-S1
                    case PIPPositionType.TopRight:
                    case PIPPositionType.BottomRight:
                        if (pipState.GetPIPSubPosition() == Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1)
                        {
                            needToLayoutChange = true;
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                        }
                        else
                        {
                            if (pipState.GetPIPSubPosition() == Singleton<FocusControl>.GetInstance().GetCurrentFocus())
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo2;
                            }
                            else
                            {
                                pos = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.ScreenInfo1;
                            }
                        }

                        break;
                }
            }

            // curState.LayoutID is read when the arguments are evaluated, before the call assigns
            // the out parameter, so the size change is applied to the layout chosen above.
            MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetScreenSizeChangeNextLayout(MVLayoutUtil.GetLargeActionByMVScreenPosition(pos), out curState, curState.LayoutID);
            return new MVState(curState);
        }

        /// <summary>
        /// If root view is vertical layout, vertical screen(touch screen) should be located at lower screen.
        /// </summary>
        /// <param name="curstate">MVLayoutStyleJson.</param>
        /// <returns>MVLayoutStyleJson whithin setted rotation.</returns>
        private MVLayoutStyleJson CheckPortraitScreen(MVLayoutStyleJson curstate)
        {
            FSLogger.Error("CheckPortraitScreen");
            MVLayoutStyleJson retJson = curstate;
            // Walks positions 1 through ScreenCount. A screen that is portrait in the input but
            // still landscape in the working result triggers the rotate action for that position,
            // and the working result is replaced. Later positions are checked against the replaced
            // layout. If no screen qualifies, the input comes back unchanged.
            for (ScreenInfo i = ScreenInfo.ScreenInfo1; (int)i <= (int)curstate.ScreenCount; ++i)
            {
                if (curstate.ScreenInfo[i].ScreenRotationType == ScreenRotationType.Portrait && retJson.ScreenInfo[i].ScreenRotationType == ScreenRotationType.Landscape)
                {
                    // change to previous layout(rotate)
                    MSView.Controls.MVLayout.MVLayoutFactory.LayoutDataManager.GetNextLayout(retJson.LayoutID, MVLayoutUtil.GetRotateActionByMVScreenPosition((Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition)i), out retJson);
                }
            }

            return retJson;
        }

        /// <summary>
        /// Converts each position by its numeric value while keeping the list order; an empty list
        /// gives an empty list.
        /// </summary>
        private List<ScreenInfo> ChangeOrderToScreenInfoType(List<Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition> order)
        {
            List<ScreenInfo> ret = new List<ScreenInfo>();
            foreach (var pos in order)
            {
                ret.Add((ScreenInfo)pos);
            }

            return ret;
        }

        /// <summary>
        /// Assigns IDs in list order to consecutive positions starting at ScreenInfo1. For the list
        /// [7, 3], ScreenInfo1 gets 7 and ScreenInfo2 gets 3.
        /// </summary>
        private void UpdateMVScreenViewsRscID()
        {
            FSLogger.Error("UpdateMVScreenViewsRscID");
            List<int> rscIDList = MVLayoutUIFactory.ScreenViewDataManager.GetRscIDList();
            ScreenInfo pos = ScreenInfo.ScreenInfo1;
            foreach (var rscID in rscIDList)
            {
                FSLogger.Error(string.Format("screen:[{0}] rscID:[{1}]", pos, rscID));
                MVLayoutUIFactory.ScreenViewDataManager.UpdateMVScreenViewRscID(pos++, rscID);
            }
        }

        private void SetFocusToSceeen()
        {
            // While the initial guide is showing it takes focus; otherwise the root view gets NUI
            // focus.
            if (Singleton<UIControl>.GetInstance().IsShowInit())
            {
                Singleton<UIControl>.GetInstance().SetInitialGuideFocus();
            }
            else
            {
                FSLogger.Error("SetFocusToSceeen");
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(this.mvRootView);
            }
        }

        /// <summary>
        /// Without the button only the root view's layout is updated.
        /// </summary>
        private void ShowAddViewLayout()
        {
            FSLogger.Error("ShowAddViewLayout");
            this.addScreenButtonView?.Show();
            this.addScreenButtonView?.RaiseToTop();
            this.mvRootView.UpdateLayout();
        }

        private void HideAddViewLayout()
        {
            FSLogger.Error("HideAddViewLayout");
            this.addScreenButtonView?.Hide();
        }

        /// <summary>
        /// Passes the add view status on to the button; with no button this does nothing.
        /// </summary>
        private void OnAddViewStatusChanged(AddViewStatus currentStatus)
        {
            this.addScreenButtonView?.UpdateViewAsStatus(currentStatus);
        }

        /// <summary>
        /// Shows the control mode view only when the return state is an MVState and the position is
        /// valid; otherwise it does nothing.
        /// </summary>
        private void ShowControlModeView(Tizen.TV.ScreenOnScreen.StateMachine.State returnState, Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition pos, bool needToLayoutChange = false)
        {
            var state = returnState as MVState;
            if (state != null && pos != Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition.Invalid)
            {
                this.controlModeView.ShowView(state, pos, needToLayoutChange);
            }
        }

        /// <summary>
        /// Called on every ShowLayout, whatever the previous mode was.
        /// </summary>
        private void HideControlModeView()
        {
            this.controlModeView.HideView();
        }
    }
}
