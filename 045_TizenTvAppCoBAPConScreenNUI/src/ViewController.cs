/*
 * Runs the full-screen view of a TV app built on the NUI (DALi) toolkit. It builds a FullView over
 * a shared FullViewModel and listens to window focus changes, to the high-contrast and enlarge
 * config keys, to cross-app focus messages and to view events, turning each into focus, popup and
 * visibility updates. Start subscribes these handlers and Stop removes them and destroys the view,
 * so the handlers do their work only between the two calls. Shared state lives in the static
 * CurrentState and ResourcePConScreen. Focus changes go through DoFocusTransition, which stores
 * the new state before the view and the popup-visibility listeners are told.
 */
using System;
using System.Windows.Input;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Dali = Tizen.NUI;
using Tizen.Tv.App.CoBA.Components.PConScreen;
using Tizen.Tv.App.CoBA.Components;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    internal class ViewController : IConfigIntListener, IViewListener
    {
        /// <summary>
        /// Callback given to Hide, run once by AfterHideAnimation and then cleared so it cannot
        /// fire a second time.
        /// </summary>
        Action afterHide = null;

        /// <summary>
        /// Created in Start through CreateFullView and set to null in Stop; most members call it
        /// with ?. so they do nothing before Start or after Stop.
        /// </summary>
        private FullView fullView = null;

        public ViewController()
        {
        }

        /// <summary>
        /// Registers for view events before the try block, so OnViewEvent is reachable even if a
        /// later step throws. An exception inside the try is logged and skips every step after it;
        /// for example, a failure in CreateFullView leaves the config listeners unregistered and
        /// the widgets uninitialised.
        /// </summary>
        public void Start()
        {
            using (CheckTime ct = new CheckTime())
            {
                ViewEventHandler.GetInstance().RegisterEvent(this);

                try
                {
                    Dali.Window.Instance.FocusChanged += WindowFocusChanged;
                    SetFocusStyle();
                    ct.Check("step0");

                    CreateFullView();
                    ct.Check("CreateFullView");
                    RequestManager.GetInstance().RequestCreate("s/firstscreen", null, true, false);
                    Singleton.Resolve<WidgetManager>().InitWidget();
                    // These two keys are the only ones OnChange accepts; any other key makes it
                    // throw.
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HighContrast, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.Enlarge, this);

                    // In multi mode, focus handover comes from focus messages; OnShow sets
                    // WindowFocused itself only when MULTIMODE is off.
                    if (GUIDef.MULTIMODE)
                    {
                        Singleton.Resolve<FocusMessageManager>().FocusMessageEvent += OnFocusMessageRecieved;
                        Singleton.Resolve<FocusMessageManager>().Start();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                ct.Check("step1");
            }
        }

        /// <summary>
        /// While hidden, only a focus loss has an effect, and it just clears LastFocused. While
        /// shown, a gain restores focus to the view for CurrentState.FocusedViewType() through
        /// FocusTo. A loss pops any temporary focus state, clears toolkit focus and marks the
        /// window unfocused.
        /// </summary>
        private void WindowFocusChanged(object sender, Dali.Window.FocusChangedEventArgs focusChangedEventArgs)
        {
            using (CheckTime ct = new CheckTime("CT:WindowFocusChanged"))
            {
                FSLogger.Info($"FocusGained = {focusChangedEventArgs.FocusGained}, shown = {CurrentState.Shown}, wf = {CurrentState.WindowFocused}");

                if (!CurrentState.Shown)
                {
                    if (!focusChangedEventArgs.FocusGained)
                    {
                        ResourcePConScreen.LastFocused = null;
                    }
                    return;
                }

                // In work mode, TTS follows window focus directly: it is enabled on a gain and
                // disabled on a loss.
                if (ResourcePConScreen.workMode)
                {
                    CurrentState.TtsEnabled = focusChangedEventArgs.FocusGained;
                }

                if (focusChangedEventArgs.FocusGained)
                {
                    if (ResourcePConScreen.isFirstResumeForUpdate)
                    {
                        // The flag is cleared first, so the forced-update event and the KPI
                        // collection happen only on the first gain after the flag was set.
                        ResourcePConScreen.isFirstResumeForUpdate = false;
                        Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PSEventKeywordPCONForceUpdate);
                        if (PconTvKPIManager.isFirstCollectKPI)
                        {
                            PconTvKPIManager.Instance.CollectKPILogEV001(BookmarkController.GetBookmarkCount(),
                                                                    RemotePCController.GetRemotePCCount(),
                                                                    DeviceDataManager.dexDeviceCnt,
                                                                    EasyConnectionController.GetEasyConnectionCount());
                        }
                    }

                    // A change from unfocused to focused: the flag is set before FocusTo, and
                    // outside work mode the root layout is made mouse-able again.
                    if (!CurrentState.WindowFocused)
                    {
                        CurrentState.WindowFocused = true;

                        FocusTo(CurrentState.FocusedViewType());

                        // When addedSourceID is non-empty, the focus just applied by FocusTo is
                        // dropped again, leaving nothing focused.
                        if (!string.IsNullOrEmpty(AppControlUtil.addedSourceID))
                        {
                            FSLogger.Info("ClearFocus");
                            Dali.FocusManager.Instance.ClearFocus();
                        }

                        if (!ResourcePConScreen.workMode)
                        {
                            fullView?.SetMouseAbleRootLayout(true);
                        }
                    }
                    else
                    {
                        // A repeated gain while WindowFocused is already true. Outside work mode,
                        // focus is applied again and TTS is turned on unless the header holds
                        // focus. On devices with neither voice-assistant feature, the terms screen
                        // appears if the default disclaimer is not agreed; otherwise the network
                        // popup appears when there is no connection.
                        if (!ResourcePConScreen.workMode)
                        {
                            FocusTo(CurrentState.FocusedViewType());

                            if (!ResourcePConScreen.isFocusHeader)
                            {
                                CurrentState.TtsEnabled = focusChangedEventArgs.FocusGained;
                            }

                            if (!SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.SupportsVoiceAssistantService) && !SystemConfigUtil.Instance.GetDeviceFeatureSupport(DeviceFeature.SupportsVoiceAssistant))
                            {
                                if (!ResourcePConScreen.workMode)
                                {
                                    if (!SystemConfigUtil.Instance.IsDefaultdisclaimeragree())
                                    {
                                        TermsUtil.ShowTermsAndCondition();
                                    }
                                    else if (!NetworkUtil.IsNetworkConnected())
                                    {
                                        AppControlUtil.LaunchNetworkPopUp();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Popup, RCU and Generic focus are temporary states; PopFocus returns to the
                    // type they saved.
                    if (CurrentState.IsFocused(FocusType.Popup) || CurrentState.IsFocused(FocusType.RCU) || CurrentState.IsFocused(FocusType.Generic))
                    {
                        PopFocus();
                    }
                    ct.Check(152);

                    // ClearFocus comes after PopFocus, so any view focus that PopFocus applies is
                    // dropped while the window is unfocused; the next gain applies it again
                    // through FocusTo.
                    Dali.FocusManager.Instance.ClearFocus();
                    CurrentState.WindowFocused = false;
                    ResourcePConScreen.LastFocused = null;
                }
            }
        }

        /// <summary>
        /// Replaces the toolkit's focus indicator with a transparent view, so the toolkit draws no
        /// visible highlight.
        /// </summary>
        private void SetFocusStyle()
        {
            Dali.BaseComponents.View transparentFocusIndicator = new Dali.BaseComponents.View { BackgroundColor = Dali.Color.Transparent };
            Dali.FocusManager.Instance.FocusIndicator = transparentFocusIndicator;
        }

        /// <summary>
        /// Only subscribed in multi mode. "OnStateChanged" acts only on the params "AttachWindow"
        /// and "LineEffect", and LineEffect only in work mode; any other param or message is
        /// ignored. "FocusToApp" shows the window, marks it focused, lets it accept focus, asks
        /// GUIDef.CSFS_APP_ID for focus info and then requests page focus.
        /// </summary>
        private void OnFocusMessageRecieved(object sender, FocuseMessageEventArgs e)
        {
            switch (e.Message)
            {
                case "OnStateChanged":
                    {
                        if (e.Param.Equals("AttachWindow"))
                        {
                            WorkspaceUtil.WindowShowForPreLoading(e.Param);
                        }
                        else if (e.Param.Equals("LineEffect"))
                        {
                            if (ResourcePConScreen.workMode)
                            {
                                FSLogger.Debug("OnStateChanged : LineEffect");
                                CurrentState.LineEffect = true;
                            }
                        }
                        break;
                    }
                case "FocusToApp":
                    {
                        // Passes the message name, which in this case is always "FocusToApp".
                        WorkspaceUtil.WindowShowForPreLoading(e.Message);
                        CurrentState.WindowFocused = true;
                        Dali.Window.Instance.SetAcceptFocus(true);
                        Singleton.Resolve<FocusMessageManager>().SendMessage(GUIDef.CSFS_APP_ID, FocusMessageManager.MessageType.FocusInfo_Req, "");

                        // Param "default" gives defaultFocus true; any other param is looked up as
                        // a tile ID, and an unknown ID gives a null tile.
                        bool defaultFocus = (e.Param == "default");
                        Tile tile = GetTile(e.Param);
                        FSLogger.Debug($"defaultFocus = {defaultFocus}, tile = {tile}");
                        // Goes through ViewEventHandler back into OnViewEvent's SetFocusToPage
                        // case, where a null tile turns animation on.
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocusToPage, new ViewEventArgs(defaultFocus, tile));
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns null for a null, empty or whitespace ID, and also when PageModel's lookup gives
        /// anything that is not a Tile, since the pattern match fails.
        /// </summary>
        private Tile GetTile(string tileID)
        {
            if (!string.IsNullOrWhiteSpace(tileID) && PageModel.GetInstance().GetTile(tileID) is Tile tile)
            {
                return tile;
            }
            return null;
        }

        /// <summary>
        /// Reuses the FullViewModel registered in Singleton, or creates one over the PageModel
        /// instance, adds it as a PageModel observer and registers it so that later Resolve calls
        /// share it. The view is then built and added as an observer of the model, which chains
        /// PageModel to FullViewModel to FullView.
        /// </summary>
        private void CreateFullView()
        {
            FullViewModel viewModel = Singleton.Resolve<FullViewModel>();
            if (viewModel == null)
            {
                viewModel = new FullViewModel(PageModel.GetInstance());

                PageModel.GetInstance().AddObserver(viewModel);
                Singleton.Register(viewModel);
            }

            if (viewModel != null)
            {
                fullView = new FullView(viewModel);
                fullView?.CreateViews();

                viewModel.AddObserver(fullView);
            }
            else
            {
                FSLogger.Exception(new Exception("FullViewModel is NULL"));
            }
        }

        /// <summary>
        /// The view is destroyed and the field nulled first, so events that arrive during the rest
        /// of teardown hit the null checks instead of a destroyed view.
        /// </summary>
        public void Stop()
        {
            fullView?.OnDestroy();
            fullView = null;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HighContrast, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.Enlarge, this);
            Singleton.Resolve<WidgetManager>().DisposeWidget();
            Singleton.Resolve<WidgetManager>().HideExternalWidget();
            Dali.Window.Instance.FocusChanged -= WindowFocusChanged;
            ViewEventHandler.GetInstance().UnregisterEvent(this);
        }

        public void OnAppControlReceived()
        {
        }

        /// <summary>
        /// Turns TTS on before showing; outside work mode it also flags FirstFocus.
        /// </summary>
        public void OnPreResume()
        {
            CurrentState.TtsEnabled = true;

            if (!ResourcePConScreen.workMode)
            {
                FSLogger.Debug("CurrentState.FirstFocus = true !!");
                CurrentState.FirstFocus = true;
            }
        }

        /// <summary>
        /// The recovery popup appears only while IsColdBoot is set, and OnHideAfterAnimation clears
        /// it on the first hide. An active bulk operation is logged as an exception without
        /// throwing, and the low-memory flag is reset.
        /// </summary>
        public void OnMidResume()
        {
            if (CurrentState.IsColdBoot)
            {
                Singleton.Resolve<WidgetManager>().ShowPopupForAppRecorveryAtBoot();
            }

            using (CheckTime ct = new CheckTime("ViewController.OnPreShow, set focus"))
            {
                if (BulkOperationTracker.IsActive())
                {
                    FSLogger.Exception(new Exception("Can't start bulk operation before show and finish it after show"));
                }
            }

            CurrentState.LowMemory = false;
        }

        /// <summary>
        /// Acts only on the change from hidden to shown; a call while already shown only logs.
        /// Outside work mode the view's OnShow runs and the root layout is made mouse-able before
        /// Shown becomes true.
        /// </summary>
        public void OnShow()
        {
            FSLogger.Debug("ViewController.OnShow");

            string currentAppId;
            string prevAppId;

            if (!CurrentState.Shown)
            {
                if (BulkOperationTracker.IsActive())
                {
                    FSLogger.Exception(new Exception("Can't start bulk operation before show and finish it after show"));
                }

                if (!ResourcePConScreen.workMode)
                {
                    FSLogger.Debug("OnShow SetMouseDisableRootLayout");
                    fullView?.OnShow();
                    fullView?.SetMouseAbleRootLayout();
                }

                CurrentState.Shown = true;

                if (!GUIDef.MULTIMODE)
                {
                    FSLogger.Debug("CurrentState.WindowFocused = true");
                    CurrentState.WindowFocused = true;
                }

                // Reads the current and previous full-screen app IDs from system config.
                SystemConfigUtil.Instance.GetVconfCurrentFullscreenAppId(out currentAppId);
                SystemConfigUtil.Instance.GetVconfPreviousFullscreenAppId(out prevAppId);

                // Both IDs must be non-empty, and the block runs only when either of them equals
                // the fixed account app ID in the literal.
                if (!string.IsNullOrEmpty(currentAppId) && !string.IsNullOrEmpty(prevAppId))
                {
                    if (currentAppId == "com.quavilor.tv.CSAccount" || prevAppId == "com.quavilor.tv.CSAccount")
                    {
                        FSLogger.Debug($"[dev] currentAppId : {currentAppId}, previousAppId : {prevAppId}");

                        if (!GUIDef.MULTIMODE)
                        {
                            if (!ResourcePConScreen.workMode)
                            {
                                if (!CurrentState.WindowFocused)
                                {
                                    FocusTo(CurrentState.FocusedViewType());
                                }
                            }

                            CurrentState.WindowFocused = true;
                        }
                    }
                }
            }
            FSLogger.Debug("ViewController.OnShow done");
        }

        /// <summary>
        /// Cancels move mode if active, marks the screen hidden, stores the callback and runs the
        /// after-hide step straight away.
        /// </summary>
        public void Hide(bool animation, Action afterHide = null)
        {
            if (CurrentState.MovingState)
            {
                fullView?.CancelMoveMode();
            }

            OnHideBeforeAnimation();
            // Stored in the field because AfterHideAnimation reads it from there; this replaces
            // any callback still pending.
            this.afterHide = afterHide;

            AfterHideAnimation();
        }

        private void AfterHideAnimation()
        {
            FSLogger.Debug("AfterHideAnimation");
            OnHideAfterAnimation();
            afterHide?.Invoke();
            afterHide = null;
        }

        /// <summary>
        /// While moving mode is active, logs an error and returns.
        /// </summary>
        public void SetFocus(Tile focusTile)
        {
            using (new CheckTime("ViewController.SetFocus, check moving mode"))
            {
                if (CurrentState.MovingState)
                {
                    FSLogger.Error("Don't change focus during moving mode");
                    return;
                }
            }
        }

        /// <summary>
        /// Maps a focus type onto a view call: Header goes to the sidebar, and Page and Menu go to
        /// the page. UIAuto and Popup do nothing, and any other type logs an error.
        /// CurrentState.FocusedState is not changed here.
        /// </summary>
        private void FocusTo(FocusType focusType)
        {
            using (CheckTime ct = new CheckTime("CT:FocusTo"))
            {
                FSLogger.Info($"FocusTo current type = {CurrentState.FocusedState}, new type = {focusType} ");

                switch (focusType)
                {
                    case FocusType.Header:
                        {
                            fullView?.SetFocusToSideBar();
                            break;
                        }
                    case FocusType.UIAuto:
                        break;
                    case FocusType.Page:
                    case FocusType.Menu:
                        {
                            fullView?.SetFocusToPage();
                            break;
                        }
                    case FocusType.Popup:
                        break;
                    default:
                        FSLogger.Error($"Error focusing to {focusType}, return to launcher");
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores a transition to the state already held unless forceOnSame is set; ChangeUI uses
        /// that to replay the current state after a UI rebuild. Animation is dropped while hidden.
        /// The new state is stored before the view and OnFocusTransition run, so both see the
        /// updated CurrentState.
        /// </summary>
        private void DoFocusTransition(FocusState newFocus, bool forceOnSame = false, bool animate = true)
        {
            if (!forceOnSame && newFocus.Equals(CurrentState.FocusedState))
            {
                FSLogger.Debug($"Focus transition: ignore, same focus type {newFocus}");
                return;
            }

            if (animate)
            {
                animate = CurrentState.Shown;
            }

            FSLogger.Debug($"Focus transition: [{CurrentState.FocusedState}] -> [{newFocus}], animate = {animate}");

            using (CheckTime ct = new CheckTime())
            {
                FocusState oldFocus = CurrentState.FocusedState;

                CurrentState.FocusedState = newFocus;

                fullView?.OnFocusTransition(oldFocus, newFocus, animate);
                OnFocusTransition(oldFocus, newFocus, animate);
            }
        }

        /// <summary>
        /// Does nothing unless the current state is a TemporaryState. Otherwise it hides the menu
        /// outside work mode and calls FocusTo with the saved return type, without writing
        /// FocusedState itself.
        /// </summary>
        private void PopFocus()
        {
            if (CurrentState.FocusedState is TemporaryState tempState)
            {
                if (!ResourcePConScreen.workMode)
                {
                    FSLogger.Debug($"PopFocus CurrentState.MenuDisplayed {CurrentState.MenuDisplayed}");
                    fullView?.RequestHideMenu();
                }
                FocusTo(tempState.ReturnToState);
            }
        }

        /// <summary>
        /// TTS is silenced while temporary focus is popped and the view rebuilds for the changed
        /// setting. The old TTS value is then restored, and the current focus state is replayed
        /// with forceOnSame so the rebuilt view gets focus again.
        /// </summary>
        public void ChangeUI(FSConfigAdapter.IntKey key)
        {
            bool oldValue = CurrentState.TtsEnabled;
            CurrentState.TtsEnabled = false;

            PopFocus();

            switch (key)
            {
                case FSConfigAdapter.IntKey.HighContrast:
                    {
                        fullView?.OnHighContrastChanged();
                        break;
                    }

                case FSConfigAdapter.IntKey.Enlarge:
                    {
                        fullView?.OnEnlargeChanged();
                        break;
                    }
            }

            CurrentState.TtsEnabled = oldValue;

            DoFocusTransition(CurrentState.FocusedState, forceOnSame: true);
        }

        /// <summary>
        /// Accepts only the two keys registered in Start; any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.HighContrast:
                case FSConfigAdapter.IntKey.Enlarge:
                    ChangeUI(key);
                    break;

                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        /// <summary>
        /// The flags are cleared before the widgets are hidden, so focus events raised during
        /// hiding take WindowFocusChanged's hidden path.
        /// </summary>
        private void OnHideBeforeAnimation()
        {
            CurrentState.Shown = false;
            CurrentState.WindowFocused = false;

            Singleton.Resolve<WidgetManager>().HideAll();
        }

        /// <summary>
        /// Pops Popup and RCU focus but, unlike a window focus loss, not Generic focus. Clearing
        /// IsColdBoot stops OnMidResume's recovery popup after the first hide.
        /// </summary>
        private void OnHideAfterAnimation()
        {
            Dali.FocusManager.Instance.ClearFocus();

            if (CurrentState.IsFocused(FocusType.Popup) || CurrentState.IsFocused(FocusType.RCU))
            {
                PopFocus();
            }

            CurrentState.IsColdBoot = false;
        }

        public void WaitPause(bool wait)
        {
            CurrentState.WaitingPause = wait;
        }

        /// <summary>
        /// Reacts only when a transition crosses the popup boundary. Leaving a popup hides all
        /// widgets and reports visibility false, and entering one reports true; popup-to-popup and
        /// non-popup-to-non-popup transitions do nothing.
        /// </summary>
        private void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            if ((oldFocus.Type == FocusType.Popup) && (newFocus.Type != FocusType.Popup))
            {
                Singleton.Resolve<WidgetManager>().HideAll();
                CurrentState.PopupVisibilityChangedInvoke(false);
            }

            if ((oldFocus.Type != FocusType.Popup) && (newFocus.Type == FocusType.Popup))
            {
                CurrentState.PopupVisibilityChangedInvoke(true);
            }
        }

        /// <summary>
        /// Returns false when no view exists; otherwise it maps the entity to its tile through
        /// PageModel and returns the view's result.
        /// </summary>
        public bool RequestMove(Entity entity, bool timeout=false)
        {
            if (fullView == null)
            {
                FSLogger.Debug("fullView is null");
                return false;
            }

            return fullView.RequestMove(PageModel.GetInstance().GetTile(entity), timeout);
        }

        /// <summary>
        /// Same lookup as RequestMove. Outside work mode the menu-displayed event is sent before
        /// the view call, whatever the view returns.
        /// </summary>
        public bool RequestMenu(Entity entity)
        {
            if (fullView == null)
            {
                FSLogger.Debug("fullView is null");
                return false;
            }

            if (!ResourcePConScreen.workMode)
            {
                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PSEventKeywordPCONMediaMenuDisplayed);
            }

            return fullView.RequestMenu(PageModel.GetInstance().GetTile(entity));
        }

        /// <summary>
        /// On sets MovingState, which Hide and SetFocus check. Move and Off both clear it and reset
        /// the focus direction to Right, and any other value is ignored.
        /// </summary>
        private void MoveModeUpdated(MoveMode moveMode)
        {
            FSLogger.Debug($"{moveMode}");
            switch (moveMode)
            {
                case MoveMode.On:
                    CurrentState.MovingState = true;
                    break;

                case MoveMode.Move:
                case MoveMode.Off:
                    CurrentState.CurrentFocusDirection = FocusMoveDirection.Right;
                    CurrentState.MovingState = false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true for every listed event and false otherwise. FocusStateChanged,
        /// MoveModeUpdated, DimStateChanged and PopupVisibility cast args.param1 or param2
        /// directly, so they need non-null args of the right types or the cast throws.
        /// </summary>
        public bool OnViewEvent(ViewEvent e, ViewEventArgs args)
        {
            FSLogger.Debug($"event={e}");
            bool ret = true;

            switch (e)
            {
                case ViewEvent.DisableTouch:
                    fullView?.ShowRootLayout();
                    break;

                // Hides the screen without animation if it is shown, then hides the root layout;
                // DisableTouch shows the layout again.
                case ViewEvent.EnableTouch:
                    {
                        if (CurrentState.Shown)
                        {
                            Hide(false);
                        }

                        fullView?.HideRootLayout();
                        break;
                    }

                case ViewEvent.SetFocusToPage:
                    // Null args give defaultFocus false and a null tile, which turns animation on;
                    // passing a tile turns animation off.
                    fullView?.SetFocusToPage(
                        defaultFocus: (bool)(args?.param1 ?? false), focusTile: (Tile)(args?.param2 ?? null), 
                        withAni: (args?.param2 == null));
                    break;

                case ViewEvent.SetFocusToSideBar:
                    fullView?.SetFocusToSideBar();
                    break;

                // The menu is hidden and menu-closed is reported even when PopFocus found no
                // temporary state.
                case ViewEvent.PopFocus:
                    PopFocus();
                    fullView?.RequestHideMenu();
                    Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PSEventKeywordPCONMediaMenuClosed);
                    break;

                case ViewEvent.FocusStateChanged:
                    DoFocusTransition((FocusState)args.param1);
                    break;

                case ViewEvent.MoveModeUpdated:
                    MoveModeUpdated((MoveMode)args.param1);
                    break;

                case ViewEvent.ShowLoading:
                    fullView?.ShowLoading();
                    break;

                case ViewEvent.HideLoading:
                    fullView?.HideLoading();
                    break;

                case ViewEvent.DimStateChanged:
                    string state = (string)args.param1;
                    string param = (string)args.param2;
                    FSLogger.Debug("state = " + state + ", param = " + param);
                    // Only the "Dim" state is handled: param "On" dims and sends menu-displayed,
                    // and any other param, for example "Off", undims.
                    switch (state)
                    {
                        case "Dim":
                            if (param == "On")
                            {
                                Singleton<PSEventManager>.GetInstance().SendPSEvent(PSEvent.PSEventKeywordPCONMediaMenuDisplayed);
                            }
                            fullView.OnDimStateChanged(param == "On");
                            break;
                    }
                    break;

                // When shown, a PopupState is built with the return type from ReturnFocusType and
                // the dim type from param2; DoFocusTransition then reports popup visibility true.
                // When hidden, PopFocus returns to the saved type.
                case ViewEvent.PopupVisibility:
                    {
                        FSLogger.Debug("visible = " + (bool)args.param1);
                        if ((bool)args.param1)
                        {
                            DoFocusTransition(new PopupState(CurrentState.ReturnFocusType(), (DimType)args.param2));
                        }
                        else
                        {
                            PopFocus();
                        }
                    }
                    break;

                default:
                    ret = false;
                    break;
            }

            FSLogger.Debug($"ret={ret}");
            return ret;
        }
    }
}
