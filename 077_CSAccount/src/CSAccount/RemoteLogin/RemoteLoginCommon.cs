/*
 * Runs a remote sign-in page where the user completes login elsewhere and this view waits for the
 * result. When a user code arrives, OnUserCodeGetCB starts StartTimerForLoginChecking, whose timer
 * checks the login status through the view model at a fixed interval. Results come back through
 * OnLoginCheckingCB, or through OnLoginStatusUpdate first when the device uses a pre-atoken.
 * Success logs the account in, sends KPI events and launches the sign-in-done module; expiry or a
 * failed code request brings up the get-new-code button. Subclasses fill in the layout, text and
 * exit behaviour through the empty virtual hooks, and the polling timer is stopped on hide,
 * destroy, success and non-retryable errors.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using static CSAccount.Common_Util.AccountInfo;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.SSOServerResponse;
using MyAccountTextResources.MyAccountTextResources;

namespace CSAccount.RemoteLogin
{
    internal class RemoteLoginCommon : FluxBaseView
    {
        protected static readonly string INITTIME = string.Empty;

        /// <summary>
        /// Both buttons are created once in the constructor and reused; the button row is rebuilt
        /// from them whenever the get-new-code button is added or removed.
        /// </summary>
        protected readonly SSOButtonText cancelButton;
        protected readonly SSOButtonText getNewCodeButton;
        protected readonly RemoteLoginModel viewModel;

        /// <summary>
        /// True only when the navigation came from ModulePages.ePRELOAD_ONLY_PAGE; set in
        /// _RenderView for subclasses to read.
        /// </summary>
        protected bool isLaunchAloneInOOBE;

        protected bool firstShow = true;
        /// <summary>
        /// Taken from PageParam.Param1 in _RenderView; it picks KPIConst.SU instead of KPIConst.SI
        /// in the success KPI log.
        /// </summary>
        protected bool isForCreate;
        protected PopupView backPopup;

        /// <summary>
        /// Created anew each time a user code succeeds; every path that ends polling goes through
        /// StopPollingTimer, which tolerates a null timer.
        /// </summary>
        private SSOTimer pollingTimer;
        /// <summary>
        /// Guards against starting a second atoken request while one is pending; it is cleared
        /// inside the request callback once the login result has been handled.
        /// </summary>
        private bool isRequestSSOAtoken = false;

        public RemoteLoginCommon() : base()
        {
            viewModel = new RemoteLoginModel(viewID);

            // This subscription is undone in EventRemove during _DestroyView, so the handler stays
            // registered for the view's whole life.
            EventMediator.On(SSOEvent.EVENT_REMOGELOGIN_REFRESH, OnRefreshRemoteLoginContent);

            this.cancelButton = new SSOButtonText("C_ButtonBasicText_01")
            {
                Name = "cancelButton",
                Text = (bIsWizardOOBE) ? Resources.COM_SID_LATER : Resources.COM_TV_SID_CANCEL,
                FocusAction = SetFocusGained,
                ClickAction = CancelButton_OnClickEvent,
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H)
            };

            this.getNewCodeButton = new SSOButtonText("C_ButtonBasicText_01")
            {
                Name = "getNewCodeButton",
                Text = Resources.TV_SID_PROMOTION_GET_A_NEW_CODE,
                FocusAction = SetFocusGained,
                ClickAction = GetNewCodeButton_OnClickEvent,
                WidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H),
                MaxWidgetSize = new WidgetSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H)
            };
        }

        /// <summary>
        /// Reacts to the refresh event by taking the get-new-code button out of the row before the
        /// subclass hides its content.
        /// </summary>
        private void OnRefreshRemoteLoginContent(object obj)
        {
            SSOLogger.Start();
            RenderGetNewCodeButton(false);
            HideRemoteLoginViewWhenRefresh();
        }

        /// <summary>
        /// Handles three exit types and ignores any other. Back-to-previous launches sign-in-done
        /// without destroying this view; the other two destroy it first. In the OOBE wizard,
        /// launch-new-previous either sends "PREV_KEY" to SSOUG (when Is23RC is true) or opens the
        /// OOBE market page; outside the wizard it only destroys the view.
        /// </summary>
        protected void PageBack(ExitType type, string value)
        {
            SSOLogger.Start($"{type} : {value}");

            if (type == ExitType.eExitThenBackToPreviousPage)
            {
                Modules.GetLauncher(ModuleLauncher.SigninDone)?.LauncherInner(null);
            }
            else if (type == ExitType.eExitThenLaunchNewPrvPage)
            {
                DestroyView();

                if (bIsWizardOOBE)
                {
                    SSOLogger.Info("QR eExitThenLaunchNewPrvPage always MainBenefit in OOBE");

                    if (SSOUtil.Is23RC())
                    {
                        SendResponseToSSOUGInOOBE("PREV_KEY");
                    }
                    else
                    {
                        Modules.GetLauncher(ModuleLauncher.MainBenefit)?.LauncherInner(new ModuleLauncherInput()
                        {
                            Page = ModulePages.eOOBE_MARKET_PAGE
                        });
                    }
                }

            }
            else if (type == ExitType.eExitThenBackToMoreInfoPage)
            {
                DestroyView();

                Modules.GetLauncher(ModuleLauncher.MainBenefit)?.LauncherInner(null);
            }
        }

        protected void StopPollingTimer()
        {
            SSOLogger.Start();

            pollingTimer?.StopTimer();
        }

        /// <summary>
        /// Handles the user-code reply; replies of any other type are ignored. A "fail" stat shows
        /// the error with both button1 and back set to restore and focus the get-new-code button.
        /// Any other stat counts as success and starts polling.
        /// </summary>
        protected void OnUserCodeGetCB(object obj)
        {
            SSOLogger.Start();

            if (obj is RemoteLoginUserCodeResponse response)
            {
                if (response.Stat == "fail")
                {
                    if (this is RemoteLoginWebPage)
                    {
                        StopLoading(true);
                    }

                    SSOLogger.Info($"failed to error code {response.Error?.Code}");
                    errorHandler.Button1Click = errorHandler.BackKeyAction = (backType, popupInfo) =>
                    {
                        SSOLogger.Info("UserCodeGet cb, button1click");
                        RenderGetNewCodeButton(true);
                        SetFocusItem(getNewCodeButton).EnableAndSetLastFocus();
                        return;
                    };
                    // A missing error code is passed on as an empty string, so the handler still
                    // runs.
                    errorHandler.ErrorHandler(response.Error?.Code ?? "", this);
                    return;
                }
                else
                {
                    SSOLogger.Info("Show content layout");
                    // Set before the timer starts, so the view counts as rendered even if building
                    // the timer throws.
                    renderComplete = true;
                    StartTimerForLoginChecking(response);
                    if (this is RemoteLoginWebPage)
                    {
                        StopLoading();
                        AddFirstInTts();
                        SetFocusItem(cancelButton).EnableAndSetLastFocus();
                    }
                }
            }
        }

        /// <summary>
        /// The subclass lays out the code first and then the timer starts. Any exception from
        /// either step is only logged, which leaves the page without polling.
        /// </summary>
        private void StartTimerForLoginChecking(RemoteLoginUserCodeResponse userCodeResponse)
        {
            SSOLogger.Start();

            try
            {
                UpdateAndShowLayoutAfterGetAuthCode(userCodeResponse);

                //Add timer
                pollingTimer = new SSOTimer()
                {
                    ExpiredTime = userCodeResponse.Expiryinsec,
                    PollingIntervel = userCodeResponse.PollingMsec / 1000,
                    ActionInTimerExpire = (t) =>
                    {
                        // On expiry the get-new-code button is shown and made the focus item;
                        // focus is applied only if this view is still the current page.
                        if (getNewCodeButton != null)
                        {
                            this.RenderGetNewCodeButton(true);
                            SetFocusItem(getNewCodeButton);
                            if (this == PageManager.Instance.GetCurrentView())
                            {
                                EnableAndSetLastFocus();
                            }
                        }
                    },
                    ActionInTimerRunning = (t) =>
                    {
                        if (t != null)
                        {
                            SSOTimer tempTimer = t;
                            var expireText = SSOUtil.GetExpireTextString(t.ExpiredTime, out _);
                            UpdateRemoteLoginTimeExpireInfo(expireText);

                            t.PollingIntervel--;
                            if (t.PollingIntervel == 0)
                            {
                                t.PollingIntervel = userCodeResponse.PollingMsec / 1000;
                                // UpdateStatus is set once an atoken request has started, and from
                                // then on the countdown keeps running without further status
                                // checks.
                                if (!tempTimer.UpdateStatus)
                                {
                                    if (DeviceInfo.UsingPreAtoken)
                                    {
                                        viewModel?.CheckRemoteLoginStatusWithPreAtoken(userCodeResponse.TrxCode, OnLoginStatusUpdate);
                                    }
                                    else
                                    {
                                        viewModel?.CheckRemoteLoginStatus(userCodeResponse.TrxCode, OnLoginCheckingCB);
                                    }
                                }
                                else
                                {
                                    SSOLogger.Info("No need to polling login status");
                                }
                            }
                        }
                    }

                }.StartTimer();
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        /// <summary>
        /// When true, rebuilds the row as cancel plus get-new-code and enables the new button; when
        /// false, disables it and rebuilds the row with cancel only. It does nothing if the button
        /// is null.
        /// </summary>
        private void RenderGetNewCodeButton(bool isAdded)
        {
            SSOLogger.Start();

            if (null == getNewCodeButton)
            {
                return;
            }
            if (isAdded)
            {
                this.UpdateButtonInTemplate(new SSOButtonText[] { cancelButton, getNewCodeButton });
                getNewCodeButton.Show();
                getNewCodeButton.Disabled = false;
            }
            else
            {
                SSOLogger.Info("Hide & remove get new code button");
                getNewCodeButton.Disabled = true;
                this.UpdateButtonInTemplate(new SSOButtonText[] { cancelButton });
            }
        }

        /// <summary>
        /// Reached only in pre-atoken mode with the transaction code as a string. It starts at most
        /// one atoken request at a time and marks the timer so that polling pauses while the
        /// request runs.
        /// </summary>
        private void OnLoginStatusUpdate(object obj)
        {
            SSOLogger.Start($"{obj}");

            if (obj is string trxCode)
            {
                if (!isRequestSSOAtoken)
                {
                    isRequestSSOAtoken = DeviceInfo.RequestSSOAtoken(async () =>
                    {
                        string res = await RequestManager.RemoteLoginWithSSOAtoken(trxCode);

                        // The timer is stopped before the result is handled, so a later tick
                        // cannot start a second check once the remote login reply is known.
                        StopPollingTimer();

                        OnLoginCheckingCB(res);

                        this.isRequestSSOAtoken = false;
                    });

                    if (pollingTimer != null)
                    {
                        pollingTimer.UpdateStatus = true;
                    }
                }
            }
        }

        /// <summary>
        /// Parses the status JSON. If parsing yields null, a fail response with code "-1" is used
        /// instead, which stops polling and shows that error. An "ok" stat with an empty LoginId
        /// does nothing, so polling continues.
        /// </summary>
        private void OnLoginCheckingCB(object obj)
        {
            SSOLogger.Start();

            if (obj is string jsonString)
            {
                try
                {

                    UserLoginResponse defaultRes = new UserLoginResponse()
                    {
                        Stat = "fail",
                        Error = new Error()
                        {
                            Code = "-1"
                        },
                    };

                    var response = UserLoginResponse.GetResult(jsonString) ?? defaultRes;

                    if (response.Stat == "ok")
                    {
                        if (!string.IsNullOrEmpty(response.LoginId))
                        {
                            // Stores the login with the remote-login auth type and passes the raw
                            // JSON through; polling is stopped only after this call.
                            RequestManager.AccountLoginInDAO(response.LoginId, "", Common_Data.DefaultAutoLogin, LoginAuthType.eRemoteLogin, 0, jsonString);

                            StopPollingTimer();

                            KPIEventCategory eventCategory = this is RemoteLoginWebPage ? KPIEventCategory.eRLWebLog : KPIEventCategory.eRLOSD;
                            SSOLogger.Info($"current KPI page type : {eventCategory}");
                            SSOKPILog.Instance.SendEventLog(eventCategory, KPIConst.SUC, isForCreate? KPIConst.SU : KPIConst.SI);

                            List<Account> accountList = RequestManager.GetAccountListInDAO();
                            // Count is the number of stored accounts after this login has been
                            // added, and 0 when the list is null.
                            SSOKPILog.Instance.SendEventLog(KPIEventCategory.eEV001, KPIConst.QRURL, new KPIDataForEV001()
                            {
                                Method = Common_Data.SECURITY_LOW,
                                Count = accountList == null ? 0 : accountList.Count,
                                CheckedAuto = 0
                            });
                            Modules.GetLauncher(ModuleLauncher.SigninDone)?.LauncherInner(null);
                        }
                    }
                    else
                    {
                        // Code "168" leaves the timer running so the next interval checks again.
                        // Any other code stops polling and passes code and subcode joined into one
                        // string, where a null part adds nothing.
                        if (response.Error?.Code != "168")
                        {
                            StopPollingTimer();

                            errorHandler.ErrorHandler(response.Error?.Code + response.Error?.SubCode, this);
                        }

                    }
                }
                catch (Exception e)
                {
                    SSOLogger.Err(e.Message + " : " + e.StackTrace);
                }
            }
        }

        protected override void BackKeyEventHandler()
        {
            SSOLogger.Start();

            // The back key and the cancel button use the same subclass hook; isCancelClick and the
            // page code tell them apart.
            ActionWhenExitCurrentPage(false, PageCode.Prev_Page);
        }

        private void CancelButton_OnClickEvent(object sender)
        {
            SSOLogger.Info();

            // Focus on cancel is disabled before the exit hook runs.
            SetFocusItem(cancelButton).DisableFocus();
            ActionWhenExitCurrentPage(true);
        }

        private void GetNewCodeButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();

            // Same order as the refresh event: hide the content, drop the button, then the
            // subclass requests a new code.
            HideRemoteLoginViewWhenRefresh();
            RenderGetNewCodeButton(false);
            ActionWhenGetNewCode();

            SSOLogger.End();
        }

        override protected void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Info();

            isLaunchAloneInOOBE = navigateInfo == null ? false : navigateInfo.FromViewID == ModulePages.ePRELOAD_ONLY_PAGE;
            SSOLogger.Info($"isLaunchAloneInOOBE : {isLaunchAloneInOOBE}");
            PageParams pageParams = navigateInfo?.PageParam;
            if (pageParams != null)
            {
                if (pageParams.Param1 != null)
                {
                    // Param1 is unboxed as a bool; when it is absent, isForCreate keeps its
                    // earlier value.
                    isForCreate = (bool)pageParams.Param1;
                }
                SSOLogger.Info($"{isForCreate}");
            }

            RenderMainLayout();
            // The recommended email list is fetched on a worker thread only when it is missing or
            // empty, so rendering does not wait for it.
            if (SSOUtil.RecommendEmailList == null || SSOUtil.RecommendEmailList.Count == 0)
            {
                Task.Run(() =>
                {
                    RequestManager.GetRecommendEmailList();
                });
            }
        }

        /// <summary>
        /// Tears down in order: dispose the view model, stop the timer, unsubscribe the refresh
        /// event, then run the subclass hook.
        /// </summary>
        override protected void _DestroyView()
        {
            SSOLogger.Start();

            viewModel?.Dispose();
            StopPollingTimer();
            EventRemove();
            ActionWhenHideCurrentPage();
        }

        public override void ShowView()
        {
            SSOLogger.Start();

            ShowRemoteLoginView();

            // firstShow is reset each time the view is shown, after the subclass has restored its
            // content.
            firstShow = true;
            base.ShowView();
        }

        public override void HideView()
        {
            SSOLogger.Start();

            // Hiding stops polling, and ShowView does not restart the timer.
            StopPollingTimer();
            base.HideView();
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();

            //Render remote login title
            RenderRemoteLoginTitle();

            //Render remote login content
            RenderRemoteLoginContent();

            //Render button
            this.AddButtonInTemplateButton(new SSOButtonText[] { cancelButton });

            renderComplete = true;

            SSOLogger.End();
        }

        private void EventRemove()
        {
            EventMediator.Remove(SSOEvent.EVENT_REMOGELOGIN_REFRESH, OnRefreshRemoteLoginContent);
        }

        /// <summary>
        /// Empty hooks that subclasses override; the base class calls them at fixed points but
        /// gives them no behaviour of their own.
        /// </summary>
        virtual protected void RenderRemoteLoginTitle()
        {

        }

        virtual protected void RenderRemoteLoginContent()
        {

        }

        virtual protected void HideRemoteLoginViewWhenRefresh()
        {

        }

        virtual protected void ShowRemoteLoginView()
        {

        }

        virtual protected void ActionWhenExitCurrentPage(bool isCancelClick, PageCode type = PageCode.Default)
        {

        }

        /// <summary>
        /// Called on every running tick with the formatted time left, before the polling count is
        /// lowered.
        /// </summary>
        virtual protected void UpdateRemoteLoginTimeExpireInfo(string expireText)
        {

        }

        virtual protected void AddFirstInTts()
        {

        }

        /// <summary>
        /// Called with the successful user-code reply before the polling timer is created.
        /// </summary>
        virtual protected void UpdateAndShowLayoutAfterGetAuthCode(RemoteLoginUserCodeResponse userCodeResponse)
        {

        }

        virtual protected void ActionWhenHideCurrentPage()
        {

        }

        virtual protected void ActionWhenGetNewCode()
        {

        }
    }
}
