/*
 * Provides the abstract base for full-screen account views that are built on an SSOTemplate: the
 * template wrapper members forward to it, and the shared key, event and lifecycle handling is kept
 * in one place. The constructor subscribes to language, rotation, per-view internal error, login
 * status and enlarge events, and DestroyView removes the same handlers. RenderView creates the
 * template, wires OnKeyEvent and the OOBE prev/next handlers into it, and then calls the
 * subclass's _RenderView. RenderFinish marks rendering complete and restores focus; until then
 * OnKeyEvent consumes key-downs. In the wizard (OOBE) flow, key handlers end in
 * SendResponseToSSOUGInOOBE, which either messages the native side or replies to the launching app
 * control and exits.
 */
using System;
using System.Collections.Generic;

namespace CSAccount.Common_Util.Views
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Service.Sso;
    using MyAccountTextResources;

    using CSAccount.Common_Util.Widget;
    using CSAccount.CSApp_Control;
    using Tizen.Applications;

    /// <summary>
    /// Subclasses implement RenderMainLayout and the _RenderView and _DestroyView hooks, which
    /// RenderView and DestroyView call after or during the base setup and teardown.
    /// </summary>
    public abstract class FluxBaseView : BaseView
    {
        /// <summary>
        /// A fresh GUID per instance, used to build a view-specific internal-error event name so
        /// that only this view's errors reach OnNetworkErrDataReady.
        /// </summary>
        protected string viewID;
        /// <summary>
        /// Null until RenderView runs; the wrapper members below use ?. so calls made before
        /// rendering do nothing and getters return null.
        /// </summary>
        private SSOTemplate rootTemplate;
        /// <summary>
        /// Reset to false by StartShowAnimation and set to true by RenderFinish; while it is false,
        /// OnKeyEvent swallows every key-down.
        /// </summary>
        protected bool renderComplete;
        protected readonly RestResponseErrorHandler errorHandler;
        /// <summary>
        /// Both animations are kept so DisposeViewResource can stop one that is still running when
        /// the view is torn down.
        /// </summary>
        private PageAnimation disappearAnimation;
        private PageAnimation appearAnimation;
        /// <summary>
        /// Stopped in DestroyView if it has been set.
        /// </summary>
        private SSOTimer smartHubTimer;
        /// <summary>
        /// Evaluated once when the instance is created, so a later change in launch mode does not
        /// affect an existing view.
        /// </summary>
        protected bool bIsWizardOOBE = (SSOUtil.IsLaunchByWizard() || SSOUtil.IsLaunchBySSOUG);
        /// <summary>
        /// Re-read in RenderView and on each rotation event, and passed to the template whenever
        /// the layout or subtitles are refreshed.
        /// </summary>
        protected bool bIsLandscape = true;

        public static readonly int MaxWidth_L = 219;
        public static readonly int MaxWidth_P = 119;
        public static readonly int LayoutStartX = 10;

        protected abstract void RenderMainLayout();

        /// <summary>
        /// Reads the text of the template's title box; it is null before RenderView has created the
        /// template.
        /// </summary>
        protected string TemplateTitleText
        {
            get
            {
                return rootTemplate?.GetTitleTextBox().Text;
            }
        }

        protected string TemplateSubTitle1Text
        {
            get
            {
                return rootTemplate?.GetSubTitle1TextBox().Text;
            }
        }

        public SSOTextBox TitleTextBox
        {
            get
            {
                return rootTemplate?.GetTitleTextBox();
            }
        }

        public SSOTextBox SubTitle1TextBox
        {
            get
            {
                return rootTemplate?.GetSubTitle1TextBox();
            }
        }

        public SSOTextBox SubTitle2TextBox
        {
            get
            {
                return rootTemplate?.GetSubTitle2TextBox();
            }
        }

        /// <summary>
        /// Each subscription made here has a matching Remove in DestroyView; a view that is never
        /// destroyed keeps receiving these events.
        /// </summary>
        protected FluxBaseView() : base()
        {
            this.viewID = System.Guid.NewGuid().ToString();
            this.lastFocusObj = null;

            EventMediator.On(SSOEvent.EVENT_LANGUAGE_CHANGED, OnLanguageChange);
            EventMediator.On(SSOEvent.EVENT_WIN_ROTATE_CHANGE, OnWinRotateChange);
            EventMediator.On(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_HANDLE_INTERNAL_ERROR, viewID), OnNetworkErrDataReady);
            EventMediator.On(SSOEvent.EVENT_ACCOUNT_LOGIN_STATUS_CHANGE, OnLoginStateChanged);
            EventMediator.On(SSOEvent.EVENT_ENLARGE_CHANGED, OnEnlargeMenuChanged);
            errorHandler = new RestResponseErrorHandler(this);
            // A single chained assignment gives all three popup outcomes (button 1, button 2 and
            // back) the same action: restoring the view's last focus.
            errorHandler.Button1Click = errorHandler.Button2Click = errorHandler.BackKeyAction = RestFocusAfterPopupClose;
        }

        public override void ShowView()
        {
            SSOLogger.Start();
        }

        public override void HideView()
        {
            SSOLogger.Start();
        }

        /// <summary>
        /// Relayouts the title area after an enlarge change; subclasses can override this to adjust
        /// their own widgets.
        /// </summary>
        protected virtual void OnEnlargeMenuChanged(object obj)
        {
            rootTemplate?.GetTitleArea()?.UpdateLayout();
        }

        private void OnLanguageChange(object obj)
        {
        }

        /// <summary>
        /// A rotation event with a non-null payload re-reads the orientation and calls the virtual
        /// UpdateView, so subclasses that override it rearrange their content too.
        /// </summary>
        private void OnWinRotateChange(object obj)
        {
            if (obj != null)
            {
                bIsLandscape = WindowUtil.IsLandScapeViewMode();
                UpdateView(null);
            }
        }

        public void ChangeSubTitleForDummy(string subTitle1)
        {
            SSOLogger.Info();
            rootTemplate?.UpdateSubTitle(subTitle1);
        }

        /// <summary>
        /// Passes the current orientation along, so the template can lay out one or two subtitles
        /// for landscape or portrait.
        /// </summary>
        protected void RefreshSubTitles(string subTitle1, string subTitle2 = null)
        {
            SSOLogger.Start();

            rootTemplate?.RefreshSubTitles(bIsLandscape, subTitle1, subTitle2);

            SSOLogger.End();
        }

        protected void RenderTitleArea(string titleText, string subTitle1, string subTitle2 = null)
        {
            SSOLogger.Start();

            rootTemplate?.RenderTitleArea(titleText, subTitle1, subTitle2);
        }

        protected void RenderLogoTitleArea(string titleText, string subTitle1)
        {
            SSOLogger.Start();

            rootTemplate?.RenderLogoTitleArea(titleText, subTitle1);
        }

        /// <summary>
        /// A null body is ignored instead of being forwarded to the template.
        /// </summary>
        protected void AddLayoutToTemplateBody(SSOLayout body)
        {
            SSOLogger.Start();
            if (body != null)
                rootTemplate?.AddLayoutToTemplateBody(body);
        }

        protected void AddButtonInTemplateButton(params SSOButtonText[] button)
        {
            SSOLogger.Start();
            rootTemplate?.AddButtonInTemplateButton(button);
        }

        protected void AddWidgetToTemplate(string area, View vi)
        {
            rootTemplate?.AddWidgetToTemplate(area, vi);
        }

        protected void RemoveWidgetFromTemplate(string area, View vi)
        {
            rootTemplate?.RemoveWidgetFromTemplate(area, vi);
        }

        protected void UpdateButtonInTemplate(SSOButtonText[] button)
        {
            rootTemplate?.UpdateButtonInTemplate(button);
        }

        protected void UpdateBodyAreaPadding(Tuple<LayoutPadding, int> padding)
        {
            rootTemplate?.UpdateBodyAreaPadding(padding);
        }

        /// <summary>
        /// Reacts only to a string payload equal to the network-error constant, and shows the popup
        /// only when this instance is the current full-screen view, so views lower in the page
        /// stack do not raise duplicate popups.
        /// </summary>
        protected virtual void OnNetworkErrDataReady(object obj)
        {
            string res = obj as string;

            if (res != null)
            {
                SSOLogger.Info("OnNetworkErrDataReady : " + res);

                if (Common_Data.HTTPREQUEST_NETWORKERROR == res)
                {
                    IBaseView topView = PageManager.Instance.GetCurrentFullScreenView();

                    SSOLogger.Info($"{this} : {topView}");
                    if (object.ReferenceEquals(this, topView))
                    {
                        // The saved focus object is passed to the popup helper so the focus can
                        // return to it afterwards.
                        SSOPopupUtil.HandleNetworkError(lastFocusObj, null);
                    }
                    else
                    {
                        SSOLogger.Info($"{this} is not top view ignore network error event");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true to consume a key and false to let it propagate; only key-down events are
        /// examined, and the magic-key event is triggered for every key-down, even before rendering
        /// is complete.
        /// </summary>
        protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                EventMediator.Trigger(SSOEvent.EVENT_KEY_DOWN_MAGIC_KEY, e.Key.KeyPressedName);
                SSOLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + " ");

                if (!renderComplete)
                {
                    SSOLogger.Info("render is not finished, skip key event");
                    return true;
                }

                // Back is swallowed without action while no focus has been saved, because nothing
                // could be restored on return.
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    if (null == lastFocusObj)
                    {
                        SSOLogger.Info("do not resume before page, ignore back key");
                        return true;
                    }

                    BackKeyEventHandler();

                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86KeyRotatePanel")
                {
                    // The rotate-panel key is consumed here so it has no effect on this view.
                    return true;
                }
                else if (e.Key.KeyPressedName == "XF86AudioRewind")
                {
                    // In OOBE, rewind jumps out to the spec page through the UG response; outside
                    // OOBE it is not consumed and falls through to return false.
                    if (bIsWizardOOBE)
                    {
                        SendResponseToSSOUGInOOBE("GOSPECPAGE_KEY");
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == DeviceInfo.KEYNAME_PREV)
                {
                    // The prev key gets special handling only in OOBE and only from a device other
                    // than the wheel. If any view returned by ComponentLeftKeyHandleInOOBE holds
                    // focus (an SSOInputFieldS counts when its IsFocused is set),
                    // LeftKeyClickHandlerInOOBE runs; otherwise focus moves left from
                    // lastFocusObj.
                    bool needToHandlePrevInOOBE = false;
                    if (bIsWizardOOBE && e.Key.DeviceName != Common_Data.ARK_WHEEL_KEY_DEVICE_NAME)//only remote
                    {
                        //check if the special case has focus, which needs to handle prev in OOBE
                        var lstCheckForPrev = ComponentLeftKeyHandleInOOBE();
                        if (lstCheckForPrev != null && lstCheckForPrev.Count > 0)
                        {
                            foreach (var one in lstCheckForPrev)
                            {
                                SSOLogger.Info($"{one}");
                                if (one.HasFocus() || (((one as SSOInputFieldS) != null) && (one as SSOInputFieldS).IsFocused))
                                {
                                    SSOLogger.Info($"{one} has focus");
                                    needToHandlePrevInOOBE = true;
                                    break;
                                }
                            }
                        }
                    }

                    SSOLogger.Info($" needToHandlePrevInOOBE {needToHandlePrevInOOBE}");

                    if (needToHandlePrevInOOBE)
                    {
                        LeftKeyClickHandlerInOOBE();
                        return true;
                    }
                    // The result of the focus move is returned, so a key that moves no focus can
                    // still propagate.
                    return FocusSet.SetWidgetFocusManual(lastFocusObj, View.FocusDirection.Left);
                }
                else if (e.Key.KeyPressedName == DeviceInfo.KEYNAME_NEXT)
                {
                    // Mirrors the prev-key branch, using ComponentRightKeyHandleInOOBE and
                    // RightKeyClickHandlerInOOBE.
                    bool needToHandleNextInOOBE = false;
                    if (bIsWizardOOBE && e.Key.DeviceName != Common_Data.ARK_WHEEL_KEY_DEVICE_NAME)//only remote
                    {
                        //check if the special case has focus, which needs to handle next in OOBE
                        var lstCheckForNext = ComponentRightKeyHandleInOOBE();
                        if (lstCheckForNext != null && lstCheckForNext.Count > 0)
                        {
                            foreach (var one in lstCheckForNext)
                            {
                                SSOLogger.Info($"{one}");
                                if (one.HasFocus() || (((one as SSOInputFieldS) != null) && (one as SSOInputFieldS).IsFocused))
                                {
                                    SSOLogger.Info($"{one} has focus");
                                    needToHandleNextInOOBE = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (needToHandleNextInOOBE)
                    {
                        RightKeyClickHandlerInOOBE();
                        return true;
                    }
                    return FocusSet.SetWidgetFocusManual(lastFocusObj, View.FocusDirection.Right);
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    // Up and Down always go to manual focus movement from the saved focus object,
                    // with no OOBE special case.
                    return FocusSet.SetWidgetFocusManual(lastFocusObj, View.FocusDirection.Up);
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    return FocusSet.SetWidgetFocusManual(lastFocusObj, View.FocusDirection.Down);
                }
                else if (e.Key.KeyPressedName == "XF86Exit")
                {
                    // Exit runs the extension handler but still returns false, so the key is not
                    // consumed here.
                    ExitKeyClickExtendHandler();
                }
            }

            return false;
        }

        /// <summary>
        /// The default null means no widget takes over the prev key in OOBE; subclasses return the
        /// views whose focus should trigger LeftKeyClickHandlerInOOBE.
        /// </summary>
        protected virtual List<View> ComponentLeftKeyHandleInOOBE()
        {
            return null;
        }

        protected virtual List<View> ComponentRightKeyHandleInOOBE()
        {
            return null;
        }

        /// <summary>
        /// By default, prev in OOBE behaves like the back key.
        /// </summary>
        protected virtual void LeftKeyClickHandlerInOOBE()
        {
            BackKeyEventHandler();
        }

        protected void BackToPrevPage()
        {
            SSOLogger.Start();

            PageManager.Instance.Back(null, ExitType.OK, "");
        }

        /// <summary>
        /// Lets the caller pass an exit callback, exit type and result string to the page manager;
        /// the overload above passes null, OK and an empty string.
        /// </summary>
        protected void BackToPrevPage(PageManager.PageExitCB cb, ExitType type, string res = "")
        {
            SSOLogger.Start();

            PageManager.Instance.Back(cb, type, res);
        }

        /// <summary>
        /// Shows the Smart Hub setup popup first; the given message is sent to the UG only when the
        /// popup closes with OK, and any other result sends nothing.
        /// </summary>
        protected void ExitWithSetUpSmartHubPopup(string strMessageName)
        {
            SSOLogger.Start();

            SetUpSmartHubPopup.Instance.Init(appEventArgsInBaseView, (string res, string obj, AppControlReceivedEventArgs app) =>
            {
                if (res == ExitType.OK.ToString())
                {
                    SSOLogger.Info($"send {strMessageName} to UG directly");
                    SendResponseToSSOUGInOOBE(strMessageName);
                }
            });

            SetUpSmartHubPopup.Instance.Create();
        }

        /// <summary>
        /// With forced login support or on 24TV, having no logged-in account routes NEXT_KEY
        /// through the Smart Hub popup; in all other cases NEXT_KEY is sent straight away.
        /// </summary>
        protected virtual void RightKeyClickHandlerInOOBE()
        {
            SSOLogger.Start();

            if (DeviceInfo.ForceLoginSupport || SSOUtil.Is24TV())
            {
                if (NoLoginAccount())
                {
                    ExitWithSetUpSmartHubPopup("NEXT_KEY");
                }
                else
                {
                    SendResponseToSSOUGInOOBE("NEXT_KEY");
                }
            }
            else
            {
                SendResponseToSSOUGInOOBE("NEXT_KEY");
            }
        }

        /// <summary>
        /// Called once rendering is done: key handling opens up and the saved focus is restored.
        /// </summary>
        public override void RenderFinish()
        {
            SSOLogger.Start();

            renderComplete = true;

            EnableAndSetLastFocus();
        }

        /// <summary>
        /// Returns true only when parent.Add does not throw; an exception is logged and yields
        /// false, and finally logs End on both paths.
        /// </summary>
        protected static bool Add(View parent, View child)
        {
            SSOLogger.Start();

            bool ret = false;
            try
            {
                parent.Add(child);
                ret = true;
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
                return ret;
            }
            finally
            {
                SSOLogger.End();
            }
            return ret;
        }

        /// <summary>
        /// Returns an empty string outside OOBE. The format receives the total first and the step
        /// before it second, so GetStepsInOOBE returning (2, 5) passes 5 as {0} and 2 as {1}.
        /// </summary>
        protected string GetStepsTextInOOBE()
        {
            var strSteps = String.Empty;
            if (bIsWizardOOBE)
            {
                (var before, var all) = SSOUtil.GetStepsInOOBE();
                strSteps = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_MIX_STEP_OF, all, before);
            }
            SSOLogger.Info($"GetStepsTextInOOBE {strSteps}");
            return strSteps;
        }

        /// <summary>
        /// Its signature matches the popup callback type, so it can be assigned to the error
        /// handler's actions in the constructor.
        /// </summary>
        protected void RestFocusAfterPopupClose(PopupBackEventType backType, PopupView popupInfo)
        {
            EnableAndSetLastFocus();
        }

        /// <summary>
        /// Expects a (LoginState, string) tuple. Nothing happens while DummyView is shown;
        /// otherwise the callback runs when this view is the current full-screen view or when
        /// DummyHubView2 is shown.
        /// </summary>
        private void OnLoginStateChanged(System.Object obj)
        {
            var loginStateTuple = obj as System.Tuple<Sso.LoginState, string>;
            if (loginStateTuple != null)
            {
                IBaseView fullScreenView = PageManager.Instance.GetCurrentFullScreenView();
                //DummyView use this view...skip DummyView
                if (!PageManager.Instance.IsSpecifiedPageShow(ModulePages.DummyView))
                {
                    if (object.ReferenceEquals(this, fullScreenView) || PageManager.Instance.IsSpecifiedPageShow(ModulePages.DummyHubView2))
                    {
                        SSOLogger.Info($"Current View is {this}");
                        AccountStatusChangeCB(loginStateTuple.Item1 == Sso.LoginState.SSOLoggedIN, loginStateTuple.Item2);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the current focus so it can be restored later. On 23RC, a login with a non-empty
        /// account id launches SigninDone.
        /// </summary>
        protected virtual void AccountStatusChangeCB(bool isLogin, string accountId)
        {
            if (null != FocusManager.Instance.GetCurrentFocusView())
            {
                lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
            }

            if (SSOUtil.Is23RC() & isLogin && !string.IsNullOrEmpty(accountId))
            {
                SSOLogger.Info("New account " + accountId + " login and go to SigninDone");
                Modules.GetLauncher(ModuleLauncher.SigninDone)?.LauncherInner(null);
            }
        }

        /// <summary>
        /// Orientation and the SSO view status are set before the template is built. The page
        /// layout defaults to Regular when navigateInfo, PageParam or the layout type is absent.
        /// The app-control arguments are stored so that SendResponseToSSOUGInOOBE can reply later.
        /// Exceptions are only logged, so a failure can leave the view partly built.
        /// </summary>
        public override void RenderView(Layer parentLayer, NavigateInfo navigateInfo = null)
        {
            SSOLogger.Start();
            try
            {
                bIsLandscape = WindowUtil.IsLandScapeViewMode();
                SSOLogger.Info($"{Tizen.NUI.Window.Instance.WindowSize.Width}; {Tizen.NUI.Window.Instance.WindowSize.Height}");

                SSOUtil.SetSSOViewStatus(1);

                PageTemplateType pageLayout = navigateInfo?.PageParam?.PageLayoutType ?? PageTemplateType.Regular;
                rootTemplate = new SSOTemplate(parentLayer, pageLayout, true).CreateTemplate(bIsWizardOOBE, $"{navigateInfo?.ToViewID}",
                               OnKeyEvent, LeftKeyClickHandlerInOOBE, RightKeyClickHandlerInOOBE);
                SSOLogger.Info($"{bIsWizardOOBE}");

                appEventArgsInBaseView = navigateInfo?.AppReceivedArgs;
                _RenderView(navigateInfo);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Stops any animation still playing and clears the field, so a second call does nothing.
        /// </summary>
        public override void DisposeViewResource()
        {
            SSOLogger.Start();
            if (disappearAnimation != null)
            {
                SSOLogger.Info("hide ainimation is not finished, then stop and dispose");
                disappearAnimation.StopAnimation();
                disappearAnimation = null;
            }

            if (appearAnimation != null)
            {
                appearAnimation.StopAnimation();
                appearAnimation = null;
            }
        }

        /// <summary>
        /// The handlers are removed first so no event reaches a half-destroyed view; then the
        /// subclass teardown runs before the template and the timer are released.
        /// </summary>
        public override void DestroyView()
        {
            SSOLogger.Start();
            try
            {
                EventMediator.Remove(SSOUtil.GetUniqueEventName(SSOEvent.EVENT_HANDLE_INTERNAL_ERROR, viewID), OnNetworkErrDataReady);
                EventMediator.Remove(SSOEvent.EVENT_ACCOUNT_LOGIN_STATUS_CHANGE, OnLoginStateChanged);
                EventMediator.Remove(SSOEvent.EVENT_LANGUAGE_CHANGED, OnLanguageChange);
                EventMediator.Remove(SSOEvent.EVENT_WIN_ROTATE_CHANGE, OnWinRotateChange);
                EventMediator.Remove(SSOEvent.EVENT_ENLARGE_CHANGED, OnEnlargeMenuChanged);

                _DestroyView();
                rootTemplate?.DisposeAll(bIsWizardOOBE);
                smartHubTimer?.StopTimer();
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Focus is not restored while a loading indicator or the entry view is shown, nor when the
        /// saved focus object already has focus or none is saved.
        /// </summary>
        public override void ResumeView()
        {
            SSOLogger.Start();

            if (SSOLoading.IsLoadingShow)
            {
                SSOLogger.End();
                return;
            }

            if (EntryView.IsEntryShow)
            {
                SSOLogger.End();
                return;
            }

            if (null != lastFocusObj && false == lastFocusObj.HasFocus())
            {
                EnableAndSetLastFocus();
                SSOLogger.End();
            }
        }

        /// <summary>
        /// Keeps an earlier saved focus and records the current focus only when none is stored,
        /// then clears focus so the paused view holds no key focus; while loading is shown, nothing
        /// changes.
        /// </summary>
        public override void PauseView()
        {
            SSOLogger.Info();

            if (SSOLoading.IsLoadingShow)
            {
                SSOLogger.Info();
                return;
            }

            if (null == lastFocusObj)
            {
                lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
                SSOLogger.Info($"reset lastFocusObj {lastFocusObj}");
            }

            FocusManager.Instance.ClearFocus();
        }

        /// <summary>
        /// Rendering is marked incomplete so keys are ignored until RenderFinish. With
        /// NeedHideAnimation, the root fades to full opacity over 500 and the animation calls
        /// finishCB; otherwise opacity is set to 1 and finishCB is called directly. If the template
        /// has no root layout, finishCB is not called.
        /// </summary>
        public override void StartShowAnimation(NavigateInfo navigateInfo = null, System.Action finishCB = null)
        {
            SSOLogger.Start($"{navigateInfo}");
            renderComplete = false;
            if (rootTemplate.GetRootLayoutInTemplate() != null)
            {
                if (navigateInfo?.Info != null && navigateInfo.Info.NeedHideAnimation)
                {
                    if (rootTemplate?.GetRootLayoutInTemplate() != null)
                    {
                        appearAnimation = new PageAnimation(500);
                        appearAnimation.FinishedCB = finishCB;
                        appearAnimation.AnimationToTarget(rootTemplate.GetRootLayoutInTemplate(),
                             "Opacity", 1);
                        appearAnimation.PlayAnimation();        // will call finish callback
                        return;
                    }
                }

                SSOLogger.Info("just invoke cb");
                rootTemplate.GetRootLayoutInTemplate().Opacity = 1f;
                if (finishCB != null)
                {
                    finishCB();
                }
            }
        }

        /// <summary>
        /// Focus is cleared before hiding. With NeedHideAnimation and a root layout, a 500 fade to
        /// opacity 0 calls finishCB when it ends; otherwise finishCB runs immediately.
        /// </summary>
        public override void StartHideAnimation(NavigateInfo navigateInfo = null, System.Action finishCB = null)
        {
            SSOLogger.Start($"{navigateInfo}");
            FocusManager.Instance.ClearFocus();

            if (navigateInfo?.Info != null && navigateInfo.Info.NeedHideAnimation)
            {
                if (rootTemplate?.GetRootLayoutInTemplate() != null)
                {
                    SSOLogger.Info("HideViewWith Animation : " + rootTemplate.GetRootLayoutInTemplate().Name);
                    disappearAnimation = new PageAnimation(500);
                    disappearAnimation.FinishedCB = finishCB;
                    disappearAnimation.AnimationToTarget(rootTemplate.GetRootLayoutInTemplate(),
                        "Opacity", 0);
                    disappearAnimation.PlayAnimation();     // will call finish callback
                    return;
                }
            }

            SSOLogger.Info("this do not add to stack then not need to hide animation before page");
            if (finishCB != null)
            {
                finishCB();
            }
        }

        /// <summary>
        /// The default refreshes only the template's top layout for the current orientation;
        /// subclasses override it to update their own content.
        /// </summary>
        protected virtual void UpdateView(NavigateInfo navigateInfo = null)
        {
            SSOLogger.Start();

            rootTemplate?.UpdateTopLayout(bIsLandscape);
        }

        /// <summary>
        /// Logs PREV_KEY as a return KPI event and every other response as a skip. When launched by
        /// the SSO UG, it clears the page stack, hides the window, sends the response to the native
        /// side and clears CPU boosting. Otherwise it replies to the launching app control and
        /// exits the app. It returns true even when an exception has been logged.
        /// </summary>
        protected bool SendResponseToSSOUGInOOBE(string response)
        {
            SSOLogger.Info("SendResponseToSSOUGInOOBE " + response);
            try
            {
                if (response == "PREV_KEY")
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.OOBE, KPIConst.RETURN, null);
                }
                else
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.SKIP, "", null);
                }

                if (SSOUtil.IsLaunchBySSOUG)
                {
                    try
                    {
                        PageManager.Instance.ClearStack(NavigateInfo.PageStackCleanWithRootTemplate);
                        Window.Instance.Hide();
                        SSOUtil.SendMessageToNative(new Dictionary<string, string>() { { Common_Data.REPLYMSG, response } });
                        CsappControlManagerSub.ClearCpuBoosting();
                    }
                    catch (System.FieldAccessException)
                    {
                        // Only FieldAccessException is caught here; any other exception reaches
                        // the outer catch and is logged there.
                        SSOLogger.Err("seems message send to native failed, donot hide window");
                    }
                }
                else
                {
                    AppControl reply = new AppControl();
                    // A null response is sent as an empty string, so the reply always carries the
                    // message key.
                    reply.ExtraData.Add(Common_Data.REPLY_MESSAGE, response ?? "");
                    AppControlReplyResult replyRes = AppControlReplyResult.Succeeded;
                    appEventArgsInBaseView?.ReceivedAppControl?.ReplyToLaunchRequest(reply, replyRes);
                    SSOUtil.AppExit(true);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " :      $" + e.StackTrace);
            }
            return true;
        }
    }
}
