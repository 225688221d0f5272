/*
 * Shows a password entry page and checks the typed password in one of two ways, depending on the
 * verify type passed in when the page opens: an account-switch request or a plain password check.
 * _RenderView reads the page parameters, which are the toast flag, verify type, external flag,
 * app-control args and exit callback, and then shows the entry view. The entry view's done and
 * cancel events drive SelectDone and SelectCancel. Results come back as string codes to
 * OnSwitchAccountReady or OnPasswordVerificationReady, which hide the loading view, raise error
 * popups or leave through VerifyInvokeCB. The ErrorPopupType-tagged methods handle popups raised
 * through the RestResponseErrorHandler built with this page, and one of them can start a
 * terms-agreement flow that resends the saved password.
 */
using System;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using MyAccountTextResources;
using Tizen.Applications;
using Tizen.NUI;

namespace CSAccount.Verification
{
    /// <summary>
    /// Password input Page
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eVerification, ModuleLauncher.Verification, PageTemplateType.Partial)]
    internal class PasswordVerification : FluxPartialView
    {
        /// <summary>
        /// Created in the constructor but only given its guide text in _RenderView.
        /// </summary>
        private EntryView imeView;
        private AppControlReceivedEventArgs appControlArgs = null;
        private PageManager.PageExitCB verificationCB = null;
        private readonly RestResponseErrorHandler errorHandler;
        /// <summary>
        /// Defaults to true. When false, the caller is treated as internal: no completion toast,
        /// the identity-confirmation text is used only if the call is external, and declined terms
        /// return through the callback instead of exiting the app.
        /// </summary>
        private bool needShowToast = true;
        private string verifyType = string.Empty;
        private string strPwdMsg = string.Empty;
        /// <summary>
        /// Set only for the switch-account verify types, so TermAgreeResult can resend the same
        /// password after terms are agreed.
        /// </summary>
        private string passwordInput = string.Empty;

        /// <summary>
        /// constructor
        /// </summary>
        public PasswordVerification()
        {
            EventMediator.On(SSOEvent.EVENT_HIGHCONTRAST_CHANGED, OnHighContrastChange);
            errorHandler = new RestResponseErrorHandler(this);
            // strPwdMsg is still empty here because the page parameters are not read yet;
            // _RenderView passes the real message later.
            imeView = new EntryView(ImeType.Password,
                                    this.strPwdMsg,
                                    Common_Data.MAX_PASSWORD_LEN,
                                    "",
                                    "");
            imeView.SelectCancelAndPressReturnKeyEvent += this.SelectCancel;
            imeView.SelectDoneBtnEvent += this.SelectDone;
        }

        /// <summary>
        /// Render the view.
        /// </summary>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start();
            PageParams pageParams = navigateInfo?.PageParam;
            // Without parameters nothing is rendered and every field keeps its default.
            if (pageParams != null)
            {
                if (pageParams.Param1 != null)
                {
                    // Param1 is unboxed directly, so a non-bool value throws InvalidCastException.
                    this.needShowToast = (bool)pageParams.Param1;
                }

                // A missing or non-string Param2 becomes empty, which sends SelectDone down the
                // plain password-verification branch.
                this.verifyType = pageParams.Param2 as string ?? string.Empty;
                bool isExternal = false;
                if (pageParams.Param3 != null)
                {
                    isExternal = (bool)pageParams.Param3;
                }

                this.appControlArgs = pageParams.Param4 as AppControlReceivedEventArgs;
                this.verificationCB = pageParams.ParamCB;

                // This must come after needShowToast is assigned, because GetPwdGuideMsg reads it.
                this.strPwdMsg = GetPwdGuideMsg(isExternal);

                imeView.RenderView(this.strPwdMsg);
            }
        }

        /// <summary>
        /// Destory the view.
        /// </summary>
        protected override void _DestroyView()
        {
            SSOLogger.Start();
            // The success, cancel and app-exit paths also call Dispose, so it can run again here.
            this.Dispose();
        }

        private void VerifyInvokeCB(ExitType type, string res = "")
        {
            // Returns to the previous page and hands the exit type and result to the callback
            // stored from ParamCB.
            PageManager.Instance.Back(this.verificationCB, type, res);
        }

        /// <summary>
        ///  get Guide Message
        /// </summary>
        public string GetPwdGuideMsg(bool isExternal = false)
        {
            string strRes = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_ENTER_PASSWORD;
            // For example, an internal call (needShowToast false) that is not external gets the
            // plain enter-password text; every other combination gets the identity-confirmation
            // text.
            if (this.needShowToast || isExternal)
            {
                strRes = MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_ENTER_QUAVILOR_ACCOUNT_PASSWORD_TO_CONFIRM_IDENTITY;
            }

            return strRes;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            SSOLogger.Start();
            imeView?.Dispose();
            EventMediator.Remove(SSOEvent.EVENT_HIGHCONTRAST_CHANGED, OnHighContrastChange);
        }

        private static void ShowLoading()
        {
            TtsWrapper.GetInstance().Play(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_LOADING_DIF_KR, false, false);
            SSOLoading.ShowLoadingView();
        }

        private void OnHighContrastChange(object obj)
        {
            SSOLogger.Info();
            imeView?.ShowHighContrast();
        }

        private void OnPasswordVerificationReady(object obj)
        {
            if (obj is string res)
            {
                SSOLogger.Info("res : " + res);
                // "0" means the password was verified.
                if ("0".Equals(res))
                {
                    SSOLoading.HideLoadingView();
                    VerifySuccessed(res);
                }
                else if (res == string.Format("{0}", -550001))
                {
                    this.HandlerNetworkError();
                }
                else
                {
                    SSOLoading.HideLoadingView();
                    // Any other code goes to the shared error handler. When its popup closes, the
                    // page exits with Fail and FOCUSOUT.
                    errorHandler.ErrorHandler(res, string.Empty, (PopupBackEventType backType, PopupView popupInfo) =>
                    {
                        this.VerifyInvokeCB(ExitType.Fail, Common_Data.FOCUSOUT);
                    });
                }
            }
        }

        private void HandlerNetworkError()
        {
            SSOLogger.Info("network error -550001");
            // Closing the network popup exits with Fail and an empty result.
            SSOPopupUtil.HandleNetworkError(null, (PopupBackEventType backType, PopupView popupInfo) =>
            {
                this.VerifyInvokeCB(ExitType.Fail, string.Empty);
            });
        }

        private void OnSwitchAccountReady(object obj)
        {
            if (obj is string res)
            {
                SSOLogger.Info("res : " + res);
                if ("0" == res)
                {
                    SSOLoading.HideLoadingView();
                    VerifySuccessed(res);
                }
                else if (Common_Data.HTTPREQUEST_UNKNOWERROR == res)
                {
                    SSOLogger.Info("account is login status now");
                    SSOLoading.HideLoadingView();
                    if (needShowToast)
                    {
                        SSOUtil.LaunchSystemToast(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_VERIFICATION_COMPLETE);
                    }

                    this.Dispose();
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.Verification, "exit", null);
                    this.VerifyInvokeCB(ExitType.Fail, res);
                }
                else if (res == "105")
                {
                    SSOLoading.HideLoadingView();
                    VerifyFailed(res);
                }
                else if (res == string.Format("{0}", -550001))
                {
                    this.HandlerNetworkError();
                }
                else
                {
                    // Codes not matched above exit with FailMutual and show no popup.
                    SSOLoading.HideLoadingView();
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.Verification, "exit", null);
                    this.VerifyInvokeCB(ExitType.FailMutual, res);
                }
            }
        }

        private void SelectDone(object obj, SelectDoneBtnEventArgs e)
        {
            SSOLogger.Info("Select done: " + this.verifyType);
            // The entry view is hidden and loading is shown before the request. The result
            // callbacks hide loading again.
            imeView?.HideView();
            ShowLoading();
            // Both switch-account keys switch the currently logged-in account, using the typed
            // password.
            if (this.verifyType == Common_Data.KEY_SWITCHACCOUNT || this.verifyType == Common_Data.KEY_SWITCHACCOUNT_ACCOUNTLIST)
            {
                this.passwordInput = e.InputString;
                RequestManager.Instance.AccountSwitch(AccountInfo.LoginAccount.LoginId, e.InputString, this.OnSwitchAccountReady);
            }
            else
            {
                RequestManager.Instance.VerifySSOPassword(e.InputString, this.OnPasswordVerificationReady);
            }
        }

        private void SelectCancel(object obj, SelectCancelAndPressReturnKeyEventArgs e)
        {
            SSOLogger.Info();
            // The page is disposed before navigating back.
            this.Dispose();
            string resFocus = "";
            // A string in UserData is passed through as the result; otherwise the result is empty.
            if (e?.UserData is string popFocus)
            {
                resFocus = popFocus;
            }

            this.VerifyInvokeCB(ExitType.Fail, resFocus);
        }

        private void ResumeFromErrorHandler()
        {
            SSOLogger.Start();
            imeView.ShowView();
        }

        private void VerifySuccessed(string res)
        {
            if (needShowToast)
            {
                SSOUtil.LaunchSystemToast(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_ACCOUNT_VERIFICATION_COMPLETE);
            }

            // Order on success: toast if enabled, dispose, KPI exit log, then Back with Success.
            this.Dispose();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.Verification, "exit", null);
            this.VerifyInvokeCB(ExitType.Success, res);
        }

        private void VerifyFailed(string res)
        {
            SSOLogger.Start(res);
            // Passes this page so the handler can call the ErrorPopupType-tagged methods below.
            errorHandler.ErrorHandler(res, this, null);
        }

        private void TermAgreeResult(string result, string pressedKey, AppControlReceivedEventArgs appControl)
        {
            SSOLogger.Start(result + ", " + pressedKey);
            try
            {
                AppControl replyAppControl = new AppControl();
                AppControlReplyResult replyResult = AppControlReplyResult.Failed;

                // FailFocusChanged from the terms flow counts as going ahead. Switch types resend
                // the saved password, and every other type reports success with "0".
                if (result == ExitType.FailFocusChanged.ToString())
                {
                    if (this.verifyType == Common_Data.KEY_SWITCHACCOUNT || this.verifyType == Common_Data.KEY_SWITCHACCOUNT_ACCOUNTLIST)
                    {
                        ShowLoading();
                        RequestManager.Instance.AccountSwitch(AccountInfo.LoginAccount.LoginId, this.passwordInput, this.OnSwitchAccountReady);
                    }
                    else
                    {
                        VerifySuccessed("0");
                    }
                }
                else
                {
                    // Any other terms result declines. An internal caller just gets Fail through
                    // the callback.
                    if (!needShowToast)
                    {
                        SSOLogger.Info("Internal Call");
                        this.VerifyInvokeCB(ExitType.Fail, "");
                    }
                    else
                    {
                        // The launching app receives a Failed reply whose check result is "False",
                        // together with the pressed key, and then the app exits.
                        replyAppControl.ExtraData.Add(Common_Data.KEY_CHECKRESULT, Convert.ToString(false));
                        replyAppControl.ExtraData.Add(Common_Data.KEY_PRESSEDKEY, pressedKey);
                        // With no app control, no reply is sent, but the app still exits.
                        appControl?.ReceivedAppControl?.ReplyToLaunchRequest(replyAppControl, replyResult);

                        this.Dispose();
                        SSOLogger.End();
                        SSOUtil.AppExit(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, and the page stays where it is.
                SSOLogger.Err(e.Message);
            }
        }

        [ErrorPopupType(
            PopupType.VerificationIncorrect)]
        public void ErrorAction105(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start($"{t}");
            // Shows the entry view again, which SelectDone had hidden, so the user can retry.
            this.ResumeFromErrorHandler();
        }

        [ErrorPopupType(
            PopupType.NeedTvReset)]
        public void ErrorActionDefault(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start($"{t}");
            // Exits with FailMutual and an empty result.
            VerifyInvokeCB(ExitType.FailMutual, "");
        }

        [ErrorPopupType(
            PopupType.VvmAgree,
            PopupType.TfaAgree,
            PopupType.MktAgree)]
        public void ErrorActionTerms(PopupBackEventType t, PopupType popType, object ext)
        {
            // Only a first-button press starts the terms flow; every other back type does nothing
            // here.
            if (PopupBack.IsButton1Click(t))
            {
                SSOLogger.Info("TermsErrorFunc");

                // The popup type's remark is sent as data to the agreement page, and
                // TermAgreeResult receives its outcome.
                string data = RemarkAttribute.GetRemark(popType);
                Modules.GetLauncher(ModuleLauncher.Terms)?.LauncherInner(new ModuleLauncherInput()
                {
                    Data = data,
                    Page = ModulePages.Agreement,
                    AppControlArgs = appControlArgs,
                    CB = this.TermAgreeResult
                });
            }
        }
    }
}
