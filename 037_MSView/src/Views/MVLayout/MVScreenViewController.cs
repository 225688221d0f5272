/*
 * Turns app-wide broadcasts into show, hide and update events for the sub-views of one screen in
 * the multiview layout. The broadcasts come from focus, mode, screen-list, sound distribution,
 * sound banner, mirroring, layout presentation, accessibility and add-screen button singletons.
 * Each instance is bound to one MVScreenPosition taken from its ScreenInfo, and most handlers
 * compare incoming positions against it, so many instances can share one broadcast and only the
 * matching one reacts. Focus, mode and screen type are cached from earlier broadcasts and read by
 * later handlers, so outcomes depend on event order. RegisterHandler and UnRegisterHandler must be
 * called as a pair.
 */
namespace MSView.Views.MVLayout
{
    using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
    using System;
    using MSView.Controls.Common;
    using MSView.Controls.Layout;
    using MSView.Controls.Mobile;
    using MSView.Controls.Sound;
    using MSView.Controls.StateChange;
    using MSView.Controls.VirtualScreen;
    using MSView.Models.Layout;
    using MSView.Models.MVLayout;
    using MSView.Models.Multiview;
    using MSView.Models.Screen;
    using MSView.Models.VirtualScreeen;
    using MSView.Models.VirtualScreeen.VSInfo;
    using MSView.Views.MVLayout.Interface;
    using MSView.Views.PopupState;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.ScreenOnScreen.Common;
    using MSView.Controls.Screen;
    using MSView.Controls.AddView;
    using static MSView.Models.Layout.MVAnimation;

    internal class MVScreenViewController
    {
        #region PlayAnimationEvent
        /// <summary>
        /// Raised for every size and position change, but for a PIP toggle only when this screen is
        /// the PIP sub position of the animation source state.
        /// </summary>
        public delegate void DelegatePlayAnimation(AnimationInfo info);
        /// <summary>
        /// Every event starts with an empty delegate, so Invoke never meets a null field even with
        /// no subscribers; dropping these initializers would require null checks before each Invoke
        /// below.
        /// </summary>
        public event DelegatePlayAnimation PlayAnimationEvent = delegate { return; };
        #endregion

        #region LayoutSyncUpdateDoneEvent
        public delegate void DelegateLayoutSyncUpdateDone();
        /// <summary>
        /// Raised only when the sync update that finished belongs to a different position than this
        /// screen.
        /// </summary>
        public event DelegateLayoutSyncUpdateDone LayoutSyncUpdateDoneEvent = delegate { return; };
        #endregion

        #region FocusViewEvent
        // Focus region
        public delegate void DelegateFocusViewEvent(MVScreenSubViewEvent eventType);
        public event DelegateFocusViewEvent FocusViewEvent = delegate { return; };
        #endregion

        #region SoundBannerEvent
        // Sound Banner region
        public delegate void DelegateSoundBannerViewEvent(SoundBannerData soundBannerData, MVScreenSubViewEvent eventType,
            SoundBannerConstants.UpdateReason updateReason, bool justShow = false);
        /// <summary>
        /// justShow is passed as true only from OnSoundBannerJustShowChanged, and that path sends a
        /// null SoundBannerData, so handlers must not assume data is present.
        /// </summary>
        public event DelegateSoundBannerViewEvent SoundBannerViewEvent = delegate { return; };
        #endregion

        #region ContextualMenuViewEvent
        // ContextualMenu region
        public delegate void DelegateContextualMenuViewEvent(MVScreenSubViewEvent eventType, MVState state = null);
        /// <summary>
        /// The state argument is supplied only when the menu is shown on entering Edit mode; hide
        /// calls rely on the null default.
        /// </summary>
        public event DelegateContextualMenuViewEvent ContextualMenuViewEvent = delegate { return; };
        #endregion

        #region SoundDistributionEvent
        //Sound Distribution region
        public delegate void DelegateSoundDistributionViewEvent(MVScreenSubViewEvent eventType, 
            SoundDistributionViewType soundDistributionType = SoundDistributionViewType.Guide, int data = 0);
        /// <summary>
        /// data carries the distribution level only on Update calls from
        /// OnChangeSoundDistributionLevel; Show and Hide calls leave it at 0.
        /// </summary>
        public event DelegateSoundDistributionViewEvent SoundDistributionEvent = delegate { return; };
        #endregion

        #region DescriptionViewEvent
        // Description region
        public delegate void DelegateDescriptionViewEvent(MVScreenSubViewEvent eventType, DescriptionGuideType descriptionType);
        public event DelegateDescriptionViewEvent DescriptionViewEvent = delegate { return; };
        #endregion

        #region AddDeleteGuideViewEvent
        // AddDeleteGuide region
        public delegate void DelegateAddDeleteGuideViewEvent(MVScreenSubViewEvent eventType, string iconPath);
        public event DelegateAddDeleteGuideViewEvent AddDeleteGuideViewEvent = delegate { return; };
        #endregion

        #region HideScreenSaverViewEvent
        // HideScreenSaver region
        public delegate void DelegateHideScreenSaverViewEvent();
        public event DelegateHideScreenSaverViewEvent HideScreenSaverViewEvent = delegate { return; };
        #endregion

        #region HighContrastChangedEvent
        // HighContrastChanged region
        public delegate void DelegateHighContrast(bool isHIghContrast);
        public event DelegateHighContrast HighContrastEvent = delegate { return; };
        #endregion

        #region member variables
        /// <summary>
        /// Identity used by nearly every handler to decide whether a broadcast concerns this
        /// screen; it is a cast of ScreenInfo and changes only in the constructor and
        /// UpdateScreenInfo.
        /// </summary>
        public MVScreenPosition MyPosition { get; private set; } = MVScreenPosition.Invalid;
        public IMVScreenViewVSModel VSViewModel { get; private set; } = null;
        /// <summary>
        /// Holds Screen1 until Initialize or the first OnChangeFocus broadcast, so comparisons made
        /// before then assume Screen1 is focused.
        /// </summary>
        private MVScreenPosition currentFocus = MVScreenPosition.Screen1;
        /// <summary>
        /// Stays Invalid until a mode change with different previous and current modes arrives,
        /// because OnChangedMode returns early when they match.
        /// </summary>
        private MVMode currentMode = MVMode.Invalid;
        /// <summary>
        /// Set together with currentMode and read only when deciding whether to show the sound
        /// distribution guide.
        /// </summary>
        private ScreenType currentScreenType = ScreenType.Invalid;
        #endregion

        #region constructor
        public MVScreenViewController(ScreenInfo screenInfo, Controls.Screen.EnumVSName vsName, int rscID)
        {
            // The model owns the screen info; MyPosition is derived from the same ScreenInfo so
            // the two start in agreement.
            VSViewModel = new MVScreenViewVSModel(screenInfo, vsName, rscID);
            this.MyPosition = (MVScreenPosition)screenInfo;
        }
        #endregion

        internal void Initialize()
        {
            // Seeds the focus cache from FocusControl, because focus changes that happened before
            // registration are never delivered to this instance.
            currentFocus = Controls.Layout.FocusControl.GetInstance().GetCurrentFocus();
        }

        /// <summary>
        /// Subscribes this instance to every source it listens to; calling it twice adds each
        /// handler twice, so each broadcast would then be handled twice.
        /// </summary>
        internal void RegisterHandler()
        {
            #region FocusControl
            // Focus region
            FocusControl.GetInstance().FocusHideOnStateChange += FocusHideOnStateChange;
            FocusControl.GetInstance().FocusOnScreenTimein += FocusOnScreenTimein;
            FocusControl.GetInstance().FocusOnScreenTimeout += FocusOnScreenTimeout;
            FocusControl.GetInstance().FocusOnScreenTimeoutToHide += FocusOnScreenTimeoutForScreenSaver;
            FocusControl.GetInstance().OnChangeFocus += OnFocusChanged;
            #endregion

            #region ModeControl
            // Description region
            ModeControl.GetInstance().OnChangeMode += OnChangedMode;
            #endregion

            #region ScreenListManager
            // Description region
            ScreenListManager.GetInstance().OnScreenCountChange += OnScreenCntChange;
            #endregion


            #region Sound Distribution
            // Sound Distribution Region
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionMode += OnChangeSoundDistributionMode;
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionLevel += OnChangeSoundDistributionLevel;
            SoundDistributionControl.GetInstance().OnFocusSoundDistributionMode += OnFocusSoundDistributionMode;
            #endregion

            #region Sound Banner
            SoundBannerControl.GetInstance().OnSoundBannerDataChanged += OnSoundBannerDataChanged;
            SoundBannerControl.GetInstance().OnShowChanged += OnSoundBannerShowChanged;
            SoundBannerControl.GetInstance().OnJustShowChanged += OnSoundBannerJustShowChanged;
            #endregion

            #region Mobile Control
            // Description region
            ReversedMirroringControl.GetInstance().OnRequestResultEvent
                += OnRequestResultEvent;
            #endregion

            #region MVLayoutUIFactory
            MVLayoutUIFactory.PresentationManager.OnLayoutChangedDone += OnLayoutChangedDone;
            MVLayoutUIFactory.PresentationManager.OnPlayLayoutChangeAnimation += OnPlayLayoutChangeAnimation;
            MVLayoutUIFactory.PresentationManager.OnLayoutSyncUpdateDone += OnLayoutSyncUpdateDone;
            MVLayoutUIFactory.PresentationManager.OnKeyEventForScreenSaver += OnKeyEventForScreenSaver;

            #endregion

            #region AccessibilityManager
            AccessibilityManager.GetInstance().OnHighContrastChanged += OnHighContrastChanged;
            #endregion

            #region AddScreenButtonControl
            AddScreenButtonControl.GetInstance().OnFocusedStatusChanged += OnAddDeleteViewFocusedStatusChanged;

            #endregion
        }

        /// <summary>
        /// Removes exactly the handlers RegisterHandler added; any one left behind keeps this
        /// instance referenced by the singleton and still reacting to broadcasts after the view is
        /// gone.
        /// </summary>
        internal void UnRegisterHandler()
        {
            #region FocusControl
            // Focus region
            FocusControl.GetInstance().FocusHideOnStateChange -= FocusHideOnStateChange;
            FocusControl.GetInstance().FocusOnScreenTimein -= FocusOnScreenTimein;
            FocusControl.GetInstance().FocusOnScreenTimeout -= FocusOnScreenTimeout;
            FocusControl.GetInstance().FocusOnScreenTimeoutToHide -= FocusOnScreenTimeoutForScreenSaver;
            FocusControl.GetInstance().OnChangeFocus -= OnFocusChanged;
            #endregion

            #region ModeControl
            // Description region
            ModeControl.GetInstance().OnChangeMode -= OnChangedMode;
            #endregion

            #region ScreenListManager
            // Description region
            ScreenListManager.GetInstance().OnScreenCountChange -= OnScreenCntChange;
            #endregion

            #region Sound Distribution
            // Sound Distribution Region
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionMode -= OnChangeSoundDistributionMode;
            SoundDistributionControl.GetInstance().OnChangeSoundDistributionLevel -= OnChangeSoundDistributionLevel;
            SoundDistributionControl.GetInstance().OnFocusSoundDistributionMode -= OnFocusSoundDistributionMode;
            #endregion

            #region Sound Banner
            SoundBannerControl.GetInstance().OnSoundBannerDataChanged -= OnSoundBannerDataChanged;
            SoundBannerControl.GetInstance().OnShowChanged -= OnSoundBannerShowChanged;
            SoundBannerControl.GetInstance().OnJustShowChanged -= OnSoundBannerJustShowChanged;
            #endregion

            #region Mobile Control
            // Description region
            ReversedMirroringControl.GetInstance().OnRequestResultEvent
                -= OnRequestResultEvent;
            #endregion

            #region MVLayoutUIFactory
            MVLayoutUIFactory.PresentationManager.OnLayoutChangedDone -= OnLayoutChangedDone;
            MVLayoutUIFactory.PresentationManager.OnPlayLayoutChangeAnimation -= OnPlayLayoutChangeAnimation;
            MVLayoutUIFactory.PresentationManager.OnLayoutSyncUpdateDone -= OnLayoutSyncUpdateDone;
            MVLayoutUIFactory.PresentationManager.OnKeyEventForScreenSaver -= OnKeyEventForScreenSaver;
            #endregion

            #region AccessibilityManager
            AccessibilityManager.GetInstance().OnHighContrastChanged -= OnHighContrastChanged;
            #endregion

            #region AddScreenButtonControl
            AddScreenButtonControl.GetInstance().OnFocusedStatusChanged -= OnAddDeleteViewFocusedStatusChanged;

            #endregion

        }

        internal IMVScreenViewVSModel GetVSModel()
        {
            return VSViewModel;
        }

        internal ScreenInfo GetScreenInfo()
        {
            return VSViewModel.ScreenInfo;
        }

        /// <summary>
        /// The model is updated before MyPosition is recomputed, and both must change together or
        /// position filters and model data would disagree; the description guide and focus are not
        /// refreshed here.
        /// </summary>
        internal void UpdateScreenInfo(ScreenInfo screenInfo)
        {
            VSViewModel.UpdateScreenInfo(screenInfo); // change vsModel
            MyPosition = (MVScreenPosition)screenInfo;
            FSLogger.Error(string.Format("[{0}] UpdateScreenInfo Position : {1}", VSViewModel.VSName, MyPosition));
        }

        /// <summary>
        /// Shows the description guide only while this screen's list is empty, with two exceptions
        /// that hide it. The guide type is MobileScreen while this position is the add-device
        /// screen, or the guide type is AddScreen while this position is the add-mobile screen. For
        /// example, an empty screen with AddScreen content whose position equals AddMobileScreen is
        /// hidden, while the same screen elsewhere is shown.
        /// </summary>
        internal void UpdateDescriptionView()
        {
            FSLogger.Error(string.Format("[{0}][{1}] UpdateDescriptionView", MyPosition, VSViewModel.VSName));
            if (ScreenListManager.GetInstance().IsScreenEmpty(VSViewModel.VSName))
            {
                // GetDescriptionGuideType queries ScreenManager on each call, so the type is
                // looked up again for each comparison and for the invoked event.
                if ((GetDescriptionGuideType(MyPosition) == DescriptionGuideType.MobileScreen
                        && VirtualScreenContext.GetInstance().AddDeviceScreen == MyPosition)
                    || (GetDescriptionGuideType(MyPosition) == DescriptionGuideType.AddScreen
                        && VirtualScreenContext.GetInstance().AddMobileScreen == MyPosition))
                {
                    DescriptionViewEvent.Invoke(MVScreenSubViewEvent.Hide, GetDescriptionGuideType(MyPosition));
                }
                else
                {
                    DescriptionViewEvent.Invoke(MVScreenSubViewEvent.Show, GetDescriptionGuideType(MyPosition));
                }
            }
            else
            {
                DescriptionViewEvent.Invoke(MVScreenSubViewEvent.Hide, GetDescriptionGuideType(MyPosition));
            }
        }

        /// <summary>
        /// Branch order matters: the focused screen first checks for a not-installed app (launches
        /// it with the store flag) and then a locked app (relaunches it). It then ignores Control
        /// mode and turns Viewing into Edit. Every other case moves focus here and requests Viewing
        /// unless already in it. For example, a click on the focused screen in Edit mode falls
        /// through to the last branch and requests Viewing.
        /// </summary>
        internal void MouseClickEvent()
        {
            FSLogger.Error(string.Format("[{0}][{1}] MouseClickEvent {2} {3}", MyPosition, VSViewModel.VSName, currentFocus, currentMode));

            // Any open popup is closed before the click is interpreted, in every branch including
            // the early return for Control mode.
            PopupControl.GetInstance().HideCurrentPopup();

            string appId;
            // The && short-circuit means the not-installed and locked checks, and their out appId,
            // run only when this screen already has focus.
            if (MyPosition == currentFocus && ScreenListManager.GetInstance().CheckIfAppNotInstalledCase(MyPosition, out appId))
            {
                FSLogger.Error("Launch com.quavilor.tv.store with " + appId + " detail.");
                AppLauncher.GetInstance().LaunchWebApp(appId, true);
            }
            else if (MyPosition == currentFocus && ScreenListManager.GetInstance().CheckIfAppLockedCase(MyPosition, out appId))
            {
                FSLogger.Error("Launch " + appId + " again.");
                AppLauncher.GetInstance().LaunchWebApp(appId, true);
            }
            else if (MyPosition == currentFocus && currentMode == MVMode.Control)
            {
                return;
            }
            else if (MyPosition == currentFocus && currentMode == MVMode.Viewing)
            {
                ModeControl.GetInstance().RequestChangeMode(MVMode.Edit, null);
            }
            else
            {
                FocusControl.GetInstance().MoveFocus((MVScreenPosition)VSViewModel.ScreenInfo);
                if (currentMode != MVMode.Viewing)
                {
                    ModeControl.GetInstance().RequestChangeMode(MVMode.Viewing, null);
                }
            }
        }
        /// <summary>
        /// Mouse equivalent of a remote long press: focus is moved to this screen first, so the
        /// Control mode request targets the focused position.
        /// </summary>
        internal void ChangeControlModeOnByMouseEvent()
        {
            FocusControl.GetInstance().MoveFocus((MVScreenPosition)VSViewModel.ScreenInfo);
            StateChangeFacade.GetInstance().ChangeControlModeOnByRCLongPress((MVScreenPosition)VSViewModel.ScreenInfo, true);
        }

        /// <summary>
        /// Source and App content share the AppSource guide; any content type not listed yields
        /// Invalid.
        /// </summary>
        private DescriptionGuideType GetDescriptionGuideType(MVScreenPosition screenPosition)
        {
            Screen.ScreenContentType type = ScreenManager.GetInstance().GetContentType(screenPosition);
            switch (type)
            {
                case Screen.ScreenContentType.AddScreen: return DescriptionGuideType.AddScreen;
                case Screen.ScreenContentType.Source:
                case Screen.ScreenContentType.App: return DescriptionGuideType.AppSource;
                case Screen.ScreenContentType.AppNotInstalled: return DescriptionGuideType.AppNotInstalled;
                case Screen.ScreenContentType.Mobile: return DescriptionGuideType.MobileScreen;
                case Screen.ScreenContentType.UsbCam: return DescriptionGuideType.Camera;
                case Screen.ScreenContentType.LockedApp: return DescriptionGuideType.LockedApp;
                default: return DescriptionGuideType.Invalid;
            }
        }

        #region Animation
        /// <summary>
        /// Routes each animation type to its player; PIP toggles are filtered by position there,
        /// while size and position changes pass through to every instance.
        /// </summary>
        private void OnPlayLayoutChangeAnimation(AnimationInfo info)
        {
            switch (info.Type)
            {
                case LayoutChangeAnimationType.PIPToggle:
                    PlayPIPToggleAnimation(info);
                    break;
                case LayoutChangeAnimationType.SizeChange:
                    PlaySizeChangeAnimation(info);
                    break;
                case LayoutChangeAnimationType.PositionChange:
                    PlayPositionChangeAnimation(info);
                    break;
                default:
                    FSLogger.Error("AnimationType is invalid");
                    break;
            }
        }

        /// <summary>
        /// The screen whose update finished is skipped; every other instance raises
        /// LayoutSyncUpdateDoneEvent.
        /// </summary>
        private void OnLayoutSyncUpdateDone(MVScreenPosition pos)
        {
            if (MyPosition != pos)
            {
                LayoutSyncUpdateDoneEvent.Invoke();
            }
        }

        private void PlayPIPToggleAnimation(AnimationInfo info)
        {
            // Only the screen that is the PIP sub position in the source state plays the toggle
            // animation.
            if (info.Source.GetPIPSubPosition() == MyPosition)
            {
                PlayAnimationEvent.Invoke(info);
            }
        }

        private void PlaySizeChangeAnimation(AnimationInfo info)
        {
            PlayAnimationEvent.Invoke(info);
        }

        private void PlayPositionChangeAnimation(AnimationInfo info)
        {
            PlayAnimationEvent.Invoke(info);
        }
        #endregion

        #region event
        /// <summary>
        /// The result must equal "Success" exactly (ordinal, case-sensitive), and this screen's
        /// content must currently be Mobile, before the unlock guide is shown; other results change
        /// nothing.
        /// </summary>
        private void OnRequestResultEvent(string result)
        {
            if (ScreenManager.GetInstance().GetContentType(VSViewModel.VSName) == Screen.ScreenContentType.Mobile
                && result == "Success")
            {
                // if result sucess and previous state is mobile, show unlock Description, otherwise dont show message.
                FSLogger.Error(string.Format("[{0}][{1}] is Mobile. Change to unlock guide", MyPosition, VSViewModel.VSName));
                DescriptionViewEvent.Invoke(MVScreenSubViewEvent.Show, DescriptionGuideType.MobileUnlock);
            }
        }
        /// <summary>
        /// A finished layout change may alter this screen's position or content, so the description
        /// guide is re-evaluated.
        /// </summary>
        private void OnLayoutChangedDone()
        {
            UpdateDescriptionView();
        }
        /// <summary>
        /// Only the instance whose position matches the cached focus hides its screen saver view.
        /// </summary>
        private void OnKeyEventForScreenSaver()
        {
            if (currentFocus == MyPosition)
            {
                FSLogger.Error(string.Format("[{0}][{1}] OnKeyEventForScreenSaver", MyPosition, VSViewModel.VSName));
                HideScreenSaverViewEvent.Invoke();
            }
        }
        #endregion

        #region FocusControlEvent
        /// <summary>
        /// Every instance receives this broadcast: the newly focused one shows its focus view and
        /// all others hide theirs. The cache is updated after the event, and CheckInitialGuide then
        /// runs once per instance.
        /// </summary>
        private void OnFocusChanged(MVScreenPosition preFocus, MVScreenPosition curFocus)
        {
            if (curFocus == MyPosition)
            {
                FSLogger.Error(string.Format("[{0}][{1}] OnFocusChanged : {2}", MyPosition, VSViewModel.VSName, curFocus));
                this.FocusViewEvent.Invoke(MVScreenSubViewEvent.Show);
            }
            else
            {
                this.FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
            }

            currentFocus = curFocus;
            CheckInitialGuide();
        }
        /// <summary>
        /// Not position-filtered: every instance hides its focus view on a state change.
        /// </summary>
        private void FocusHideOnStateChange()
        {
            this.FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
        }
        /// <summary>
        /// Nothing happens in PIPSetting mode; in a one-screen state focus is always hidden.
        /// Otherwise focus shows when the layout focus is this screen, or when it is the add-view
        /// button while this screen holds screen focus. Casting MyPosition to MVLayoutFocus assumes
        /// the two enums share values for screens.
        /// </summary>
        private void FocusOnScreenTimein(MVLayoutFocus focus)
        {
            if (currentMode == MVMode.PIPSetting)
            {
                return;
            }
            MVState curMVState = StateMachineControl.GetInstance().GetCurMVState();
            if (curMVState.IsOneScreen())
            {
                this.FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
                return;
            }

            if (focus == (MVLayoutFocus)MyPosition || (focus == MVLayoutFocus.AddViewButton && currentFocus == MyPosition))
            {
                FSLogger.Error(string.Format("[{0}][{1}] FocusOnScreenTimein : {2}", MyPosition, VSViewModel.VSName, focus));
                this.FocusViewEvent.Invoke(MVScreenSubViewEvent.Show);
            }
            else
            {
                this.FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
            }

            CheckInitialGuide();
        }

        /// <summary>
        /// Edit mode is skipped here in addition to PIPSetting. Matching screens receive Update
        /// instead of Show, and non-matching screens receive nothing, unlike the time-in handler
        /// which hides them.
        /// </summary>
        private void FocusOnScreenTimeout(MVLayoutFocus focus)
        {
            if (currentMode == MVMode.PIPSetting || currentMode == MVMode.Edit)
            {
                return;
            }
            MVState curMVState = StateMachineControl.GetInstance().GetCurMVState();
            if (curMVState.IsOneScreen())
            {
                FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
                return;
            }

            if (focus == (MVLayoutFocus)MyPosition || (focus == MVLayoutFocus.AddViewButton && currentFocus == MyPosition))
            {
                FSLogger.Error(string.Format("[{0}][{1}] FocusOnScreenTimeout : {2}", MyPosition, VSViewModel.VSName, focus));
                FocusViewEvent.Invoke(MVScreenSubViewEvent.Update);
            }

            CheckInitialGuide();
        }

        /// <summary>
        /// No mode or one-screen checks apply; only the matching screen hides its focus view so the
        /// screen saver can take over.
        /// </summary>
        private void FocusOnScreenTimeoutForScreenSaver(MVLayoutFocus focus)
        {
            if (focus == (MVLayoutFocus)MyPosition || (focus == MVLayoutFocus.AddViewButton && currentFocus == MyPosition))
            {
                FSLogger.Error(string.Format("[{0}][{1}] FocusOnScreenTimeoutForScreenSaver : {2}", MyPosition, VSViewModel.VSName, focus));
                FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
            }
        }

        /// <summary>
        /// Called from every focus handler on every instance, so SetInitialGuideFocus may run
        /// several times for one focus change while the initial guide is visible.
        /// </summary>
        private void CheckInitialGuide()
        {
            if (UIControl.GetInstance().IsShowInit())
            {
                UIControl.GetInstance().SetInitialGuideFocus();
            }
        }
        #endregion

        #region ModeControlEvent
        /// <summary>
        /// The description refresh and the Control-mode focus show happen even when the mode did
        /// not change; everything after the pre == cur check runs only on a real mode change,
        /// including updating the mode and screen-type cache.
        /// </summary>
        private void OnChangedMode(MVMode pre, MVMode cur, MVState curState, MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            FSLogger.Error(string.Format("[{0}][{1}]  OnChangedMode [{2} -> {3}], {4}, {5} {6}",
                MyPosition, VSViewModel.VSName, pre, cur, curState, curZone, soundDistributionPos));

            UpdateDescriptionView();

            if (curZone == MyPosition && cur == MVMode.Control)
            {
                FocusViewEvent.Invoke(MVScreenSubViewEvent.Show);
            }

            //Mode 동일한 경우 Focus, Sound Banner만 신경 쓰고 나머지는 Skip 
            if (pre == cur)
            {
                FSLogger.Error("do nothing");
                return;
            }

            // The conditions are complementary, so exactly one of the hide and show paths runs on
            // each real mode change.
            if (cur != MVMode.SoundDistributionView)
            {
                HideSoundDistributionScreen();
            }

            if (cur == MVMode.SoundDistributionView)
            {
                ShowSoundDistributionScreen(curZone, soundDistributionPos);
            }

            // Entering PIPSetting hides focus and the contextual menu on every instance, not only
            // the current zone.
            if (cur == MVMode.PIPSetting)
            {
                FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
                ContextualMenuViewEvent.Invoke(MVScreenSubViewEvent.Hide);
            }

            // Only the zone screen manages its contextual menu here. For example, Viewing to Edit
            // with zone Screen2 hides focus and shows the menu with curState on Screen2, while the
            // other instances skip this block.
            if (curZone == MyPosition)
            {
                if (cur == MVMode.Edit)
                {
                    FocusViewEvent.Invoke(MVScreenSubViewEvent.Hide);
                    ContextualMenuViewEvent.Invoke(MVScreenSubViewEvent.Show, curState);
                }
                else
                {
                    ContextualMenuViewEvent.Invoke(MVScreenSubViewEvent.Hide);
                }

                if (pre == MVMode.PIPSetting && cur == MVMode.Viewing)
                {
                    FocusViewEvent.Invoke(MVScreenSubViewEvent.Show);
                }
            }

            // curState is dereferenced here, so it must be non-null; currentMode is assigned
            // first.
            currentMode = cur;
            currentScreenType = curState.GetScreenType();
        }
        #endregion

        #region ScreenListManagerEvent
        /// <summary>
        /// Only the top app identity is compared; the counts play no part. A change to an empty
        /// AppID shows the guide for this zone, and a change to a non-empty AppID hides it, for
        /// example "" to an app ID hides. Both app infos must be non-null.
        /// </summary>
        private void OnScreenCntChange(MVScreenPosition zoneType, int preCount, int curCount,
            VSScreenInfo preTopApp, VSScreenInfo curTopApp)
        {
            if (zoneType != MyPosition)
            {
                return;
            }

            if (preTopApp.AppID != curTopApp.AppID)
            {
                FSLogger.Error(string.Format("[{0}][{1}] TopAppChanged Scenario {2}, {3}",
                    MyPosition, VSViewModel.VSName, preTopApp.AppID, curTopApp.AppID));

                if (string.IsNullOrEmpty(curTopApp.AppID))
                {
                    DescriptionViewEvent.Invoke(MVScreenSubViewEvent.Show, GetDescriptionGuideType(zoneType));
                }
                else
                {
                    DescriptionViewEvent.Invoke(MVScreenSubViewEvent.Hide, GetDescriptionGuideType(zoneType));
                }
            }
        }
        #endregion

        #region SoundDistributionControlEvent
        /// <summary>
        /// Only switching on is handled, and only the focused screen hides its contextual menu;
        /// switching off changes nothing here.
        /// </summary>
        private void OnChangeSoundDistributionMode(bool isOn)
        {
            if (isOn)
            {
                if (currentFocus == MyPosition)
                {
                    FSLogger.Error(string.Format("[{0}][{1}] OnChangeSoundDistributionMode", MyPosition, VSViewModel.VSName));
                    ContextualMenuViewEvent.Invoke(MVScreenSubViewEvent.Hide);
                }
            }
        }
        /// <summary>
        /// Screens absent from the level map are left alone. The focused screen shows VolumeAdjust
        /// and any other mapped screen shows TheOther, each receiving its own level from the map.
        /// </summary>
        private void OnChangeSoundDistributionLevel(SoundDistributionLevelInfo sdlevelinfo)
        {
            if (sdlevelinfo.SDLevelMap.ContainsKey(MyPosition))
            {
                if (MyPosition == currentFocus)
                {
                    FSLogger.Error(string.Format("[{0}][{1}] OnChangeSoundDistributionLevel {2} -> VolumeAdjust [{3}]", MyPosition, VSViewModel.VSName, currentFocus, sdlevelinfo.SDLevelMap[MyPosition]));
                    SoundDistributionEvent.Invoke(MVScreenSubViewEvent.Update
                        , SoundDistributionViewType.VolumeAdjust, sdlevelinfo.SDLevelMap[MyPosition]);
                }
                else
                {
                    FSLogger.Error(string.Format("[{0}][{1}] OnChangeSoundDistributionLevel {2} -> TheOther [{3}]", MyPosition, VSViewModel.VSName, currentFocus, sdlevelinfo.SDLevelMap[MyPosition]));
                    SoundDistributionEvent.Invoke(MVScreenSubViewEvent.Update
                        , SoundDistributionViewType.TheOther, sdlevelinfo.SDLevelMap[MyPosition]);
                }
            }
        }

        /// <summary>
        /// When focus is gained, the guide is suppressed in the two-view screen type and on the
        /// screen being focused, and shown only on screens present in the distribution map. When
        /// focus is lost, the view is hidden unless Sound Distribution View mode is active, where
        /// OnChangedMode owns it.
        /// </summary>
        private void OnFocusSoundDistributionMode(bool focus, MVScreenPosition currenPosition,
            SoundDistributionInfo soundDistributionInfo)
        {
            if (focus)
            {
                if (currentScreenType == ScreenType.Screen2)
                {
                    FSLogger.Error(string.Format("[{0}][{1}] Don't show sound distribution guide becuase it's two views now.", MyPosition, VSViewModel.VSName));
                    return;
                }

                if (MyPosition == currenPosition)
                {
                    FSLogger.Error(string.Format("[{0}][{1}] Don't show sound distribution guide becuase it's current position {2}", MyPosition, VSViewModel.VSName, currenPosition));
                    return;
                }

                if (soundDistributionInfo.SDMap.ContainsKey(MyPosition))
                {
                    FSLogger.Error(string.Format("[{0}][{1}] OnFocusSoundDistributionMode -> Guide", MyPosition, VSViewModel.VSName));
                    SoundDistributionEvent.Invoke(MVScreenSubViewEvent.Show, SoundDistributionViewType.Guide);
                }
            }
            else
            {
                FSLogger.Error(string.Format("[{0}][{1}] OnFocusSoundDistributionMode {2}", MyPosition, VSViewModel.VSName, focus));
                if (currentMode != MVMode.SoundDistributionView)
                {
                    HideSoundDistributionScreen();
                }
            }
        }
        /// <summary>
        /// The zone screen gets VolumeAdjust, the paired sound distribution screen gets TheOther,
        /// and all others hide; if both positions equal MyPosition, VolumeAdjust wins because it is
        /// checked first.
        /// </summary>
        private void ShowSoundDistributionScreen(MVScreenPosition curZone, MVScreenPosition soundDistributionPos)
        {
            if (curZone == MyPosition)
            {
                FSLogger.Error(string.Format("[{0}][{1}] ShowSoundDistributionScreen : {2}", MyPosition, VSViewModel.VSName, SoundDistributionViewType.VolumeAdjust));
                SoundDistributionEvent.Invoke(MVScreenSubViewEvent.Show, SoundDistributionViewType.VolumeAdjust);
            }
            else if (soundDistributionPos == MyPosition)
            {
                FSLogger.Error(string.Format("[{0}][{1}] ShowSoundDistributionScreen : {2}", MyPosition, VSViewModel.VSName, SoundDistributionViewType.TheOther));
                SoundDistributionEvent.Invoke(MVScreenSubViewEvent.Show, SoundDistributionViewType.TheOther);
            }
            else
            {
                SoundDistributionEvent.Invoke(MVScreenSubViewEvent.Hide);
            }
        }

        private void HideSoundDistributionScreen()
        {
            SoundDistributionEvent.Invoke(MVScreenSubViewEvent.Hide);
        }
        #endregion

        #region SoundBanner
        /// <summary>
        /// Only the banner's own screen reacts. When it should show, it is still hidden while the
        /// initial guide is visible and this focused screen is the PIP sub position, so the two do
        /// not overlap.
        /// </summary>
        private void OnSoundBannerShowChanged(MVState curMVState, SoundBannerData soundBannerData, bool isShouldShow)
        {
            if (soundBannerData.CurrentScreen != MyPosition)
            {
                // Do not control the sound banner for the other screen.
                return;
            }

            if (!isShouldShow)
            {
                SoundBannerViewEvent.Invoke(soundBannerData, MVScreenSubViewEvent.Hide, SoundBannerConstants.UpdateReason.ShowChange);
            }
            else
            {
                FSLogger.Error(string.Format("[{0}] OnSoundBannerShowChanged screen: {1}, isShouldShow: {2}",
                    MyPosition, soundBannerData.CurrentScreen, isShouldShow));
                // Hide the SoundBanner, When the currentFocus is same : MyPosition and the
                // initialGuide will be display on the PIP sub.
                if (UIControl.GetInstance().IsShowInit() && currentFocus == MyPosition
                    && curMVState != null && curMVState.IsPIPMode()
                    && curMVState.GetPIPSubPosition() == currentFocus)
                {
                    FSLogger.Error("Hide the SoundBanner because the current InitialGuide is shown.");
                    SoundBannerViewEvent.Invoke(soundBannerData, MVScreenSubViewEvent.Hide, SoundBannerConstants.UpdateReason.ShowChange);
                }
                else
                {
                    SoundBannerViewEvent.Invoke(soundBannerData, MVScreenSubViewEvent.Show, SoundBannerConstants.UpdateReason.ShowChange);
                }
            }
        }

        /// <summary>
        /// Data changes for this screen are forwarded as Update with the caller's reason unchanged.
        /// </summary>
        private void OnSoundBannerDataChanged(SoundBannerData soundBannerData,
            SoundBannerConstants.UpdateReason updateReason)
        {
            if (soundBannerData.CurrentScreen != MyPosition)
            {
                // Do not control the sound banner for the other screen.
                return;
            }

            FSLogger.Error(string.Format("[{0}] OnSoundBannerDataChanged soundBannerData: {1}",
                MyPosition, soundBannerData.ToString()));
            SoundBannerViewEvent.Invoke(soundBannerData, MVScreenSubViewEvent.Update, updateReason);
        }

        /// <summary>
        /// No banner data is sent on this path; justShow is forwarded only on the show call, while
        /// the hide call uses the default false.
        /// </summary>
        private void OnSoundBannerJustShowChanged(MVScreenPosition screen, bool justShow)
        {
            if (screen != MyPosition)
            {
                // Do not control the sound banner for the other screen.
                return;
            }

            FSLogger.Error(string.Format("[{0}] OnSoundBannerMoveChanged justShow: {1}", MyPosition, justShow));
            if (justShow)
            {
                SoundBannerViewEvent.Invoke(null, MVScreenSubViewEvent.Show, SoundBannerConstants.UpdateReason.ShowChange, justShow);
            }
            else
            {
                SoundBannerViewEvent.Invoke(null, MVScreenSubViewEvent.Hide, SoundBannerConstants.UpdateReason.ShowChange);
            }
        }

        #endregion

        #region AddScreenButtonControl
        /// <summary>
        /// A null or empty icon path hides the guide, and the hide call always passes string.Empty
        /// rather than the received value.
        /// </summary>
        private void OnAddDeleteViewFocusedStatusChanged(MVScreenPosition screen, string iconPath)
        {
            if (MyPosition != screen)
            {
                // Do not control the AddDeleteView for the other screen.
                return;
            }

            if (!string.IsNullOrEmpty(iconPath))
            {
                AddDeleteGuideViewEvent.Invoke(MVScreenSubViewEvent.Show, iconPath);
            }
            else
            {
                AddDeleteGuideViewEvent.Invoke(MVScreenSubViewEvent.Hide, string.Empty);
            }


        }
        #endregion

        #region Accessibility
        /// <summary>
        /// No position filter applies: every instance forwards the contrast change to its own
        /// views.
        /// </summary>
        private void OnHighContrastChanged(bool isHighContrast)
        {
            FSLogger.Error(string.Format("[{0}][{1}] OnHighContrastChanged {2}", MyPosition, VSViewModel.VSName, isHighContrast));
            HighContrastEvent.Invoke(isHighContrast);
        }
        #endregion
    }
}
