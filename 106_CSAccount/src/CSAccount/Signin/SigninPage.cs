/*
 * Runs the email-and-password sign-in screen. Typing in the two fields turns the sign-in and
 * forgot-password buttons on or off. A sign-in click first asks the server about mandatory terms,
 * may run a CMS agreement check, and then calls the view model's Login. OnLoginCB then saves the
 * account, hands off to the 2FA module, or passes an error code to errorHandler, whose popups land
 * in the ErrorPopupType-marked handlers. Fields shared across these callbacks hold the saved login
 * response, TTS flags, the failure count and the two flags that order the CMS callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime;
using Tizen.Applications;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.SSOServerResponse;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using TextResources = MyAccountTextResources.MyAccountTextResources;

namespace CSAccount.Signin
{
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.eSigninPage, ModuleLauncher.Signin, PageTemplateType.StackUp1_3)]
    internal class SigninPage : FluxBaseView
    {
        /// <summary>
        /// The two inputs and three buttons are built once in the constructor and reused by every
        /// render. Button enablement is always recomputed from the current field text by
        /// IsSigninButtonDisabled and IsResetButtonDisabled.
        /// </summary>
        private readonly SSOInputFieldS idEntry;
        private readonly SSOInputFieldS passwdEntry;
        private readonly SSOButtonText signButton;
        private readonly SSOButtonText cancelButton;
        private readonly SSOButtonText resetButton;

        private readonly SigninModel viewModel;

        /// <summary>
        /// RenderTitle fills these two fields, which are also spoken in TTS on first ID focus and
        /// after returning from 2FA. They stay empty until RenderMainLayout has run.
        /// </summary>
        private string strTitle = string.Empty;
        private string strSubTitle = string.Empty;

        /// <summary>
        /// When true, the ID field's first focus also reads the OOBE steps, title and subtitle. It
        /// is cleared on that first read, so later focuses read only the field label.
        /// </summary>
        private bool firstShow = true;
        /// <summary>
        /// This is true when navigation came from ROOT_PAGE. ExitSigninPage then passes
        /// SigninPageBackHandler instead of triggering the refresh event.
        /// </summary>
        private bool isLaunchAloneInOOBE = false;

        /// <summary>
        /// Holds the login response from a successful OnLoginCB. The Later button of the Type_1_2_5
        /// popup can then finish sign-in with it through AfterSigninDone.
        /// </summary>
        private string loginResultResponse = string.Empty;

        /// <summary>
        /// Set from navigation Param1 in _RenderView and copied into the ID field by
        /// RenderContentLayout.
        /// </summary>
        private string strPrefillAccoutId = string.Empty;
        /// <summary>
        /// Set by the 2FA-back event and consumed once by SetResetFromBackTTsText on the next
        /// ShowView.
        /// </summary>
        private bool needResetTtsForBack = false;

        private readonly WidgetSize ButtonUnitSize = new WidgetSize(OSDDefines.COMMON_SMALL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H);
        /// <summary>
        /// Comes from navigation Param4. It selects KPIConst.SU over KPIConst.SI in every KPI log
        /// this page sends.
        /// </summary>
        private bool isForCreate = false;
        /// <summary>
        /// Counts failed logins that did not lead to 2FA. It is reported with SIGNINCOMPLETED and
        /// reset to 0 on every ShowView.
        /// </summary>
        private int trialCount = 0;
        /// <summary>
        /// The CMS agreement check calls back twice, in either order. These two flags let each
        /// callback see whether the other has already run, and both are cleared before every
        /// sign-in attempt.
        /// </summary>
        private bool bundleDataReceived = false;
        private bool methodResponseReceived = false;

        public SigninPage()
        {
            viewModel = new SigninModel(viewID);
            // These subscriptions are removed only in _DestroyView, so the page keeps reacting to
            // them until it is destroyed.
            EventMediator.On(SSOEvent.EVENT_CLEAR_ACCOUNT_AND_PASSWORD, OnClearAccountAndPassword);
            EventMediator.On(SSOEvent.EVENT_BACK_FROM_2FA_TO_SIGNIN, OnResetTtsForBackFrom2FA);

            // Starts disabled because both fields start empty. It is only enabled once
            // IsSigninButtonDisabled returns false.
            this.signButton = new SSOButtonText("C_ButtonBasicText_01", false)
            {
                Name = "signButton",
                Text = TextResources.Resources.COM_SID_ACCOUNT_CCNOV_SIGN_IN,
                WidgetSize = ButtonUnitSize,
                MaxWidgetSize = ButtonUnitSize,
                ClickAction = this.SigninButton_OnClickEvent,
                FocusAction = SetFocusGained,
                Disabled = true
            };

            this.cancelButton = new SSOButtonText("C_ButtonBasicText_01", false)
            {
                Name = "cancelButton",
                Text = TextResources.Resources.COM_TV_SID_CANCEL,
                WidgetSize = ButtonUnitSize,
                MaxWidgetSize = ButtonUnitSize,
                FocusAction = SetFocusGained,
                ClickAction = this.CancelButton_OnClickEvent
            };

            // Starts disabled. It is enabled as soon as the ID field holds any text, without
            // needing a password.
            this.resetButton = new SSOButtonText("C_ButtonBasicText_01", false)
            {
                Name = "resetButton",
                Text = TextResources.Resources.TV_SID_ACCOUNT_CDJAN_FORGOT_PASSWORD,
                WidgetSize = ButtonUnitSize,
                MaxWidgetSize = ButtonUnitSize,
                FocusAction = SetFocusGained,
                ClickAction = this.ResetButton_OnClickEvent,
                Disabled = true
            };

            // Email keyboard, up to 150 characters.
            this.idEntry = new SSOInputFieldS(new WidgetSize(95, 9), "", "", ImeType.Email)
            {
                StartPoint = new WidgetSize(62, 15),
                MaximumLengthOfText = 150,
                HintText = TextResources.Resources.TV_SID_ACCOUNT_EMAILE_ID,
                ImeTitle = TextResources.Resources.COM_SID_ENTER_EMAIL_ADDRESS_REQ,
                FocusAction = (obj) =>
                {
                    if (obj is SSOInputFieldS option)
                    {
                        string desc = string.Empty;
                        // Example: the first focus speaks "<steps><title>, <subtitle>, <email
                        // hint> ,  <text box>", and every later focus speaks only the hint and
                        // "text box".
                        if (firstShow)
                        {
                            desc = GetStepsTextInOOBE();
                            desc = desc + $"{strTitle}, {strSubTitle}, ";
                            firstShow = false;
                        }

                        desc = desc + TextResources.Resources.TV_SID_ACCOUNT_EMAILE_ID + " ,  " + TextResources.Resources.TV_SID_TEXT_BOX;
                        TtsReader(desc);
                        this.SetFocusGained(option);
                    }
                }
            };

            this.passwdEntry = new SSOInputFieldS(new WidgetSize(95, 9), "", "", ImeType.Password)
            {
                StartPoint = new WidgetSize(62, 25),
                HintText = TextResources.Resources.SID_PASSWORD,
                ImeTitle = TextResources.Resources.COM_SID_ENTER_PASSWORD,
                FocusAction = (obj) =>
                {
                    if (obj is SSOInputFieldS option)
                    {
                        TtsReader(TextResources.Resources.SID_PASSWORD + ", " + TextResources.Resources.TV_SID_TEXT_BOX);
                        this.SetFocusGained(option);

                        // The ID field's input-done handler sets NeedToShowIME, so moving from ID
                        // to password opens the password keyboard without another click.
                        if (option.NeedToShowIME)
                        {
                            SSOLogger.Info("Try to show Password IME");
                            option.ShowImeView();
                        }
                    }
                },
                MaximumLengthOfText = 50
            };

            // Both buttons are re-evaluated after password entry. Focus jumps to sign-in only if
            // it became enabled; a password failing ValidateQuavilorPassword leaves focus on the
            // password field.
            passwdEntry.OnInputDoneEvent += (o, ev) =>
            {
                resetButton.Disabled = IsResetButtonDisabled();
                signButton.Disabled = IsSigninButtonDisabled();

                if (!signButton.Disabled)
                {
                    SetFocusItem(signButton).EnableAndSetLastFocus();
                }
            };

            idEntry.OnInputDoneEvent += (o, ev) =>
            {
                // Acts only when the event reports the keyboard is no longer shown; a null event
                // is ignored. It then refreshes both buttons and moves focus to the password
                // field, flagged to open its keyboard.
                if (ev != null)
                {
                    if (!ev.IsIMEShow)
                    {
                        resetButton.Disabled = IsResetButtonDisabled();
                        signButton.Disabled = IsSigninButtonDisabled();

                        passwdEntry.NeedToShowIME = true;
                        SetFocusItem(passwdEntry).EnableAndSetLastFocus();
                    }
                }
            };

            // Down from ID goes to password, and Up from any button returns to password. Down from
            // password is wired later in RenderBottom, because its target depends on which buttons
            // are shown.
            FocusSet.SetWidgetFocusManual(idEntry, passwdEntry, View.FocusDirection.Down, true);
            FocusSet.SetWidgetFocusManual(signButton, passwdEntry, View.FocusDirection.Up);
            FocusSet.SetWidgetFocusManual(cancelButton, passwdEntry, View.FocusDirection.Up);
            FocusSet.SetWidgetFocusManual(resetButton, passwdEntry, View.FocusDirection.Up);
        }

        protected override void ExitKeyClickExtendHandler()
        {
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.BUTTON, KPIConst.EXIT);
            base.ExitKeyClickExtendHandler();
        }

        protected override void BackKeyEventHandler()
        {
            // The page is left first, then RETURN and the EX popup event are logged with SU or SI.
            this.ExitSigninPage();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.BUTTON, KPIConst.RETURN);

            SSOKPILog.Instance.SendEventLog(KPIEventCategory.SHOWPOPUP, KPIConst.EX, isForCreate ? KPIConst.SU : KPIConst.SI);
        }

        private bool IsSigninButtonDisabled()
        {
            SSOLogger.Start();
            // Sign-in needs a password that passes ValidateQuavilorPassword and a non-empty ID. An
            // ID alone is not enough.
            bool ret = !SSOUtil.ValidateQuavilorPassword(passwdEntry?.Text) || string.IsNullOrEmpty(idEntry?.Text);
            SSOLogger.Info($"SigninButton, isDisabled : {ret}");
            signButton.Disabled = ret;
            return ret;
        }

        private bool IsResetButtonDisabled()
        {
            bool isResetDisabled = string.IsNullOrEmpty(idEntry.Text);
            resetButton.Disabled = isResetDisabled;

            return isResetDisabled;
        }

        /// <summary>
        /// Clears both fields. ResetPasswordInput below keeps the ID and clears only the password.
        /// Both return focus to the ID field.
        /// </summary>
        private void ResetAccountIDPasswordInput()
        {
            SSOLogger.Start();
            idEntry.Text = string.Empty;
            passwdEntry.Text = string.Empty;
            signButton.Disabled = IsSigninButtonDisabled();
            resetButton.Disabled = IsResetButtonDisabled();

            SetFocusItem(idEntry).EnableAndSetLastFocus();
        }

        private void ResetPasswordInput()
        {
            SSOLogger.Start();
            passwdEntry.Text = string.Empty;
            signButton.Disabled = IsSigninButtonDisabled();
            resetButton.Disabled = IsResetButtonDisabled();

            SetFocusItem(idEntry).EnableAndSetLastFocus();
        }

        /// <summary>
        /// Handles the reset-password reply after stopping the loading view. A non-string result is
        /// ignored. The unknown-HTTP-error marker goes to errorHandler. Otherwise ResetResponse is
        /// checked: stat "ok" shows the link-sent popup, and any other stat routes its error code
        /// to errorHandler. With no code, nothing is shown.
        /// </summary>
        private void OnResetPasswdReadyWithAction(object obj, Action action)
        {
            SSOLogger.Start();
            StopLoading(false);
            if (!(obj is string strRet))
            {
                return;
            }

            if (strRet == Common_Data.HTTPREQUEST_UNKNOWERROR)
            {
                errorHandler.ErrorHandler(strRet, this);
            }
            else
            {
                PopupView popup;
                if (viewModel.ResetResponse?.Stat == "ok")
                {
                    popup = new PopupView(PopupLevel.Level_0);
                    popup.MessageText = string.Format(TextResources.Resources.COM_SID_MIX_THE_PASSWORD_RESET_LINK_HAS_BEEN_SENT_TO, idEntry.Text);
                    popup.ButtonText = new string[] { TextResources.Resources.SID_OK };
                    popup.PopupBackEvent = (backType, popupInfo) =>
                    {
                        // Runs from the popup's back event with no check on the back type. The
                        // caller's input reset therefore happens once the confirmation popup
                        // closes.
                        action?.Invoke();
                    };
                    popup.CreatePopup();
                }
                else
                {
                    string code = viewModel.ResetResponse?.Error?.Code;
                    if (code != null)
                    {
                        errorHandler.ErrorHandler(code, this);
                    }
                }
            }
        }

        /// <summary>
        /// Used by the error popups. After the confirmation, both ID and password are cleared,
        /// whereas ShowResetPwdConfirmPopup keeps the ID.
        /// </summary>
        private void OnResetPasswdReady(object obj)
        {
            SSOLogger.Start();
            OnResetPasswdReadyWithAction(obj, () =>
            {
                ResetAccountIDPasswordInput();
            });
        }

        /// <summary>
        /// Finishes a successful login only when ID, password and response text are all non-empty.
        /// Otherwise it returns silently with nothing saved. It stores the account with default
        /// auto-login and password auth, launches the SigninDone module, and logs the stored
        /// account count (0 when the list is null).
        /// </summary>
        private void AfterSigninDone(string xmlInfo)
        {
            SSOLogger.Start();
            if (string.IsNullOrEmpty(idEntry?.Text))
            {
                return;
            }

            if (string.IsNullOrEmpty(passwdEntry?.Text))
            {
                return;
            }

            if (string.IsNullOrEmpty(xmlInfo))
            {
                return;
            }

            SSOLogger.Info("Save login info to DAO and send KPI");
            RequestManager.AccountLoginInDAO(idEntry.Text, passwdEntry.Text, Common_Data.DefaultAutoLogin, LoginAuthType.PSWD, 0, xmlInfo);

            Modules.GetLauncher(ModuleLauncher.SigninDone)?.LauncherInner(null);

            var accountList = RequestManager.GetAccountListInDAO();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.ACCOUNTINFO, KPIConst.RCU, new KPIDataForEV001 { Method = Common_Data.SECURITY_LOW, Count = accountList == null ? 0 : accountList.Count, CheckedAuto = 0 });
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.SHOWPOPUP, KPIConst.SUC, isForCreate ? KPIConst.SU : KPIConst.SI);
        }


        /// <summary>
        /// For Type_1_2_4 popups, button 1 starts a password reset for the typed ID and keeps the
        /// loading view up until OnResetPasswdReady. Every other outcome, including the default
        /// branch, clears only the password.
        /// </summary>
        [ErrorPopupType(PopupType.Type_1_2_4)]
        public void ErrorActionOfConsecutiveLoginFailed(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start($"{t}");

            if (PopupBack.IsButton1Click(t))
            {
                SSOLogger.Info("Call to start reset password..");
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.YES);
                PlayLoading();
                viewModel.ResetPassword(idEntry.Text, OnResetPasswdReady);
            }
            else if (PopupBack.IsButton2Click(t) || PopupBack.IsBackKeyOrTimeout(t))
            {
                SSOLogger.Info("Cancel or Return..");
                ResetPasswordInput();
            }
            else
            {
                SSOLogger.Info("Default..");
                ResetPasswordInput();
            }
        }

        /// <summary>
        /// Any outcome of this popup just clears the password and keeps the ID.
        /// </summary>
        [ErrorPopupType(PopupType.Type_1_2_0)]
        public void ErrorActionOfWrongIDOrPassword(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start($"{t}");
            ResetPasswordInput();
        }

        /// <summary>
        /// Button 1 starts a password reset for both popup types. Button 2 depends on popType:
        /// Type_1_2_5 completes sign-in with the stored response, and TYPE_ALPHA_1_2_3 only
        /// restores focus. Timeout, back and exit are each logged separately, then focus is
        /// restored.
        /// </summary>
        [ErrorPopupType(PopupType.Type_1_2_5, PopupType.TYPE_ALPHA_1_2_3)]
        public void ErrorActionOfResetPasswordLogin(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start($"{t}");
            if (PopupBack.IsButton1Click(t))
            {
                SSOLogger.Info("Select Reset Password button..");
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.YES);
                PlayLoading();
                viewModel.ResetPassword(idEntry.Text, OnResetPasswdReady);
            }
            else if (PopupBack.IsButton2Click(t))
            {
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.NO);
                // If ext is not a SigninPage, button 2 does nothing further and focus is not
                // restored here.
                var obj = ext as SigninPage;
                if (obj != null)
                {
                    if (popType == PopupType.Type_1_2_5)
                    {
                        SSOLogger.Info("Select Later button..");
                        AfterSigninDone(obj.loginResultResponse);
                    }
                    else if (popType == PopupType.TYPE_ALPHA_1_2_3)
                    {
                        SSOLogger.Info("Select Close button..");
                        EnableAndSetLastFocus();
                    }
                }
            }
            else
            {
                if (PopupBack.IsTimeout(t))
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.TIMEOUT);
                }
                else if (PopupBack.IsBackKey(t))
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.RETURN_KEY);
                }
                else
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.EXIT_KEY);
                }

                EnableAndSetLastFocus();
            }
        }

        /// <summary>
        /// Both ID and password are cleared so the user starts the sign-in over.
        /// </summary>
        [ErrorPopupType(PopupType.TYPE_ALPHA_1_3_1, PopupType.TYPE_NEW_1_3_1)]
        public void ErrorActionOfReSignin(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start();
            ResetAccountIDPasswordInput();
        }

        /// <summary>
        /// Callback from the Terms module. A Terms result retries with AgreeTerms, using the same
        /// credentials and eventCode and routing the reply to OnLoginCB. Any other result re-raises
        /// the stored login error. Exceptions are logged and dropped.
        /// </summary>
        private void TermAgreeResult(string result, string eventCode, AppControlReceivedEventArgs appControl)
        {
            SSOLogger.Start($"{result}, {eventCode}");
            try
            {
                if (result == ExitType.Terms.ToString())
                {
                    PlayLoading();
                    viewModel?.AgreeTerms(idEntry.Text, passwdEntry.Text, eventCode, OnLoginCB);
                }
                else
                {
                    // The key is the error code text followed by the sub-code. Example: ErrorCode
                    // 42 with a null sub-code gives "42".
                    errorHandler.ErrorHandler($"{viewModel?.ErrorCode}" + viewModel?.LoginResponse?.Error?.SubCode, this);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
        }

        /// <summary>
        /// Button 1 takes focus away from this page and launches the Terms module. It passes the
        /// popup type's remark as Data, the current focus item as ExtInfo, and TermAgreeResult as
        /// the callback. Any other outcome restores focus.
        /// </summary>
        [ErrorPopupType(PopupType.Type_1_2_1, PopupType.Type_1_2_2, PopupType.Type_1_2_3)]
        public void ErrorActionTerms(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Info("ErrorActionTerms");
            if (PopupBack.IsButton1Click(t))
            {
                SSOLogger.Info("TermsErrorFunc");
                this.DisableFocus();
                string remark = RemarkAttribute.GetRemark(popType);
                Modules.GetLauncher(ModuleLauncher.Terms)?.LauncherInner(new ModuleLauncherInput
                {
                    Data = remark,
                    Page = ModulePages.REGISTERED_PAGE_URL,
                    AppControlArgs = appEventArgsInBaseView,
                    CB = this.TermAgreeResult,
                    ExtInfo = GetFocusItem()
                });
            }
            else
            {
                EnableAndSetLastFocus();
            }
        }

        /// <summary>
        /// Receives every login result. Loading stops first. On "ok" it logs completion with
        /// trialCount and keeps the response. If Updatedpw is "N", the fixed code goes to
        /// errorHandler instead of finishing, and the kept response is what the Type_1_2_5 Later
        /// button later hands to AfterSigninDone.
        /// </summary>
        private void OnLoginCB(string obj, string countryCode, string terms)
        {
            SSOLogger.Start();
            StopLoading(false);
            if (viewModel.Result == "ok")
            {
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.SIGNINCOMPLETED, isForCreate? KPIConst.SU: KPIConst.SI, trialCount);
                loginResultResponse = obj ?? string.Empty;

                if (viewModel.LoginResponse?.Updatedpw == "N")
                {
                    try
                    {
                        string code = "5555";
                        errorHandler.ErrorHandler(code, this);
                    }
                    catch (Exception e)
                    {
                        SSOLogger.Err(e.GetType()?.ToString() + " " + e.Message + "===> " + e.StackTrace);
                    }
                }
                else
                {
                    AfterSigninDone(obj);
                }
            }
            else
            {
                // Need 2FA
                if (viewModel.ErrorCode == 168 || viewModel.ErrorCode == 160)
                {
                    // Code 160 selects EMAIL with isMSISDN false, and 168 selects MOBILE with
                    // isMSISDN true. The typed password travels as Data, and this path returns
                    // without counting a failed trial.
                    var method = MethodOf2FA.EMAIL;
                    bool isMSISDN = false;
                    if (viewModel.ErrorCode == 168)
                    {
                        method = MethodOf2FA.MOBILE;
                        isMSISDN = true;
                    }

                    SSOLogger.Err("need 2FA");
                    Modules.GetLauncher(ModuleLauncher.SSO2FA)?.LauncherInner(new ModuleLauncherInput
                    {
                        AccountId = idEntry.Text,
                        Data = passwdEntry.Text,
                        Page = ModulePages.REGISTERED_PAGE_URL,
                        ExtInfo = new Tuple<bool, bool, MethodOf2FA, string, string>(false, isMSISDN, method, countryCode, terms)
                    });
                    return;
                }

                // Every failure other than 2FA counts as a trial. The error key is the code text
                // followed by the sub-code, for example 42 with sub-code "A" gives "42A".
                trialCount++;
                errorHandler.ErrorHandler($"{viewModel.ErrorCode}" + viewModel.LoginResponse?.Error?.SubCode, this);
            }
        }

        /// <summary>
        /// Acts only on Back: it hides and destroys this page, then launches MyAccount at ROOT_PAGE
        /// with ExtInfo false. Other exit types are ignored.
        /// </summary>
        private void SigninPageBackHandler(ExitType type, string value)
        {
            SSOLogger.Start();
            if (type == ExitType.Back)
            {
                HideView();
                DestroyView();

                Modules.GetLauncher(ModuleLauncher.MyAccount)?.LauncherInner(new ModuleLauncherInput
                {
                    Page = ModulePages.ROOT_PAGE,
                    ExtInfo = false
                });
            }
        }

        /// <summary>
        /// Sets the title and default subtitle, swaps the subtitle for country codes IN, KR and CN,
        /// and then renders them. The strings stay in fields for later TTS text.
        /// </summary>
        private void RenderTitle()
        {
            strTitle = TextResources.Resources.TV_SID_ACCOUNT_CBJUL_SIGN_IN_YOUR_REMOTE_CONTROL;
            strSubTitle = TextResources.Resources.TV_SID_ACCOUNT_CCMAR_FIND_ID_CREATE_ACCOUNT_CONTINEW_WITH_GOOGLE_QR;

            switch (DeviceInfo.CountryCode)
            {
                case "IN":
                case "KR":
                    strSubTitle = TextResources.Resources.TV_SID_ACCOUNT_CCMAR_NEED_FIND_ID_PHONE_NUM_CREATED_ACCOUNT_MSG;
                    break;
                case "CN":
                    strSubTitle = TextResources.Resources.TV_SID_ACCOUNT_CCMAR_NEED_FIND_ID_PHONE_NUM_SIGN_IN_QR;
                    break;
                default:
                    break;
            }

            this.RenderLogoTitleArea(strTitle, strSubTitle);
        }

        /// <summary>
        /// When launched alone in OOBE, BackToPrevPage gets SigninPageBackHandler and no refresh
        /// event fires. Otherwise the callback is null and EVENT_REMOGELOGIN_REFRESH is triggered
        /// after going back.
        /// </summary>
        private void ExitSigninPage()
        {
            Common_Util.PageManager.PageExitCB back = null;
            if (isLaunchAloneInOOBE)
            {
                back = SigninPageBackHandler;
            }

            BackToPrevPage(back, ExitType.Back);

            if (back == null)
            {
                EventMediator.Trigger(SSOEvent.EVENT_REMOGELOGIN_REFRESH);
            }
        }

        private void CancelButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();
            this.SetFocusItem(cancelButton);
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.BUTTON, KPIConst.BUTTON);

            SSOKPILog.Instance.SendEventLog(KPIEventCategory.SHOWPOPUP, KPIConst.CANCEL_U, isForCreate ? KPIConst.SU : KPIConst.SI);
            ExitSigninPage();
            // Fires on every cancel, including the OOBE-alone case where ExitSigninPage does not
            // trigger it.
            EventMediator.Trigger(SSOEvent.EVENT_REMOGELOGIN_REFRESH);
        }

        /// <summary>
        /// Re-checks the inputs, builds the credential body, clears both CMS flags and shows the
        /// loading view. Inside the SSO token callback it awaits the terms-mandatory request and
        /// then either reports an error, runs the CMS agreement check, or logs in directly.
        /// </summary>
        private void SigninButton_OnClickEvent(object sender)
        {
            if (IsSigninButtonDisabled())
            {
                return;
            }

            var body = new RequestManager.LoginInfoBody()
            {
                AccountId = idEntry.Text,
                Password = passwdEntry.Text,
            };
            SSOLogger.Info($"{body}");

            bundleDataReceived = false;
            methodResponseReceived = false;
            PlayLoading();
            DeviceInfo.RequestSSOAtoken(async () =>
            {
                string tnCResult = await RequestManager.RequestTnCMandatory(idEntry.Text, passwdEntry.Text);
                var tnCMandatoryResponse = ResponseBase<TnCMandatoryResponse>.GetResult(tnCResult);
                // Without a valid "ok" reply, loading stops and a server error code plus sub-code
                // goes to errorHandler. When no error object exists, a non-auto-hiding connection
                // popup with a fixed code is shown instead.
                if (tnCMandatoryResponse == null || tnCMandatoryResponse.Stat != "ok")
                {
                    SSOLogger.Info("tnCMandatoryResponse is invalid");
                    // The empty task's continuation runs on the UI task scheduler, so the loading
                    // and popup calls made after the await run there.
                    await Task.Run(() => { }).ContinueWith((task) =>
                    {
                        StopLoading(false);
                        if (tnCMandatoryResponse?.Error != null)
                        {
                            errorHandler.ErrorHandler(tnCMandatoryResponse.Error.Code + tnCMandatoryResponse.Error.SubCode, this);
                            return;
                        }

                        PopupView popup = new PopupView(PopupLevel.Level_2);
                        popup.MessageText = string.Format(TextResources.Resources.TV_SID_MIX_UNABLE_CONNECT_QUAVILOR_SERVER, "9999");
                        popup.ButtonText = new string[] { TextResources.Resources.SID_OK };
                        popup.NeedAutoHide = false;
                        popup.CreatePopup();
                    }, UITaskSchedulerService.GetUITaskScheduler());
                    return;
                }

                // With no response body the attempt ends here without any login request.
                if (tnCMandatoryResponse.Response == null)
                {
                    return;
                }

                // Starts as "0" and is overwritten by the bundle-data callback. The
                // method-response callback reads it when the bundle data arrived first.
                string agreeResult = "0";
                // Takes a method-response callback and a bundle-data callback that may arrive in
                // either order. The return value says whether the check started.
                bool checkStarted = CMSAPIWrapper.CheckAgreementForLogin(
                    tnCMandatoryResponse.Response.UserID,
                    tnCMandatoryResponse.SAHostUrl,
                    tnCMandatoryResponse.Response.AlphaCountryCode,
                    (res, data) =>
                    {
                        SSOLogger.Info($"{res} : bundleDataReceived : {bundleDataReceived}");
                        // Marks the method response as received. If bundle data has not come yet,
                        // a CMS success means the agreement web app will show, so the bundle
                        // callback decides. Any other result stops watching for the web app and
                        // logs in with the "all" terms value.
                        methodResponseReceived = true;
                        if (!bundleDataReceived)
                        {
                            Task.Run(() => { }).ContinueWith((task) =>
                            {
                                CMSActionResult cmsResult = CMSActionResult.GetResult(res);
                                if (cmsResult != null && (cmsResult.result?.result ?? false) && cmsResult.stat == CMSActionResult.SUCCESS)
                                {
                                    SSOLogger.Info("Wait for cms web app showing");
                                    return;
                                }

                                EventMediator.Remove(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
                                SSOLogger.Info("Not support CMS or response failed");
                                DeviceInfo.RequestSSOAtoken(() =>
                                {
                                    viewModel.Login(body.DefaultLoginInfoBody(), this.OnLoginCB, tnCMandatoryResponse.Response.UserContryCode, "all");
                                });
                            }, UITaskSchedulerService.GetUITaskScheduler());
                            return;
                        }

                        // Reached when bundle data came first. Login starts here only if no
                        // agreement value was stored and CMS explicitly reported result false;
                        // otherwise the bundle callback has already handled the outcome.
                        SSOLogger.Info("Receive bundle data firstly");
                        if (agreeResult == "0")
                        {
                            CMSActionResult cmsResult = CMSActionResult.GetResult(res);
                            if (cmsResult != null && cmsResult.result?.result == false)
                            {
                                SSOLogger.Info("Seems something wrong in cms daemon or not support CMS");
                                EventMediator.Remove(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
                                DeviceInfo.RequestSSOAtoken(() =>
                                {
                                    viewModel.Login(body.DefaultLoginInfoBody(), this.OnLoginCB, tnCMandatoryResponse.Response.UserContryCode, "all");
                                });
                            }
                        }
                    },
                    (res, agree, data) =>
                    {
                        // Stores the agreement value, marks bundle data received, and stops
                        // watching for the web-app launch. Agreement "1" with DONE logs in with
                        // the "all" terms value. Otherwise the attempt ends, with focus restored,
                        // only if the method response has already arrived; if not, that callback
                        // decides.
                        SSOLogger.Info(res + " :" + agree);
                        agreeResult = agree;
                        bundleDataReceived = true;
                        Task.Run(() => { }).ContinueWith((task) =>
                        {
                            EventMediator.Remove(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
                            if (agree == "1" && res == CMSAPIWrapper.DONE)
                            {
                                SSOLogger.Info("User Agree CMS");
                                PlayLoading();
                                DeviceInfo.RequestSSOAtoken(() =>
                                {
                                    viewModel.Login(body.DefaultLoginInfoBody(), this.OnLoginCB, tnCMandatoryResponse.Response.UserContryCode, "all");
                                });
                                return;
                            }

                            if (methodResponseReceived)
                            {
                                StopLoading(true);
                                SSOLogger.Info("User Not Agree CMS");
                                EnableAndSetLastFocus();
                            }
                        }, UITaskSchedulerService.GetUITaskScheduler());
                    },
                    this);

                // If the check did not start, login proceeds with empty country code and terms
                // values. If it started, the page listens for app launches so it can react when
                // the CMS web app appears.
                if (!checkStarted)
                {
                    SSOLogger.Info("Check failed");
                    await Task.Run(() => { }).ContinueWith((task) =>
                    {
                        DeviceInfo.RequestSSOAtoken(() =>
                        {
                            viewModel.Login(body.DefaultLoginInfoBody(), this.OnLoginCB, "", "");
                        });
                    }, UITaskSchedulerService.GetUITaskScheduler());
                }
                else
                {
                    EventMediator.On(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
                }
            });
        }

        /// <summary>
        /// Reacts only when the launched app is the CMS web app. It then swaps to watching for
        /// window focus loss; other apps leave the launch subscription in place.
        /// </summary>
        private void CMSWebAppLauncher(object obj)
        {
            SSOLogger.Start();
            var arg = obj as string;
            if (arg != null)
            {
                if (arg == Common_Data.CMSWEBAPP)
                {
                    EventMediator.On(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_LOST, WindowsFocusLost);
                    EventMediator.Remove(SSOEvent.EVENT_APPMANAGER_NEWAPP_LAUNCH, CMSWebAppLauncher);
                }
            }
        }

        /// <summary>
        /// Removes its own subscription first, so it runs once per web-app launch. It then waits
        /// one second off the UI thread before hiding the loading view on the UI scheduler.
        /// </summary>
        private void WindowsFocusLost(object obj)
        {
            SSOLogger.Start();
            EventMediator.Remove(SSOEvent.EVENT_WINDOW_INSTANCE_FOCUS_LOST, WindowsFocusLost);
            Task.Run(() => {
                // HideLoadingView will cause flux window activation, and it will get right of CMS webapp window activation.
                // so we make delay.
                System.Threading.Thread.Sleep(1000);
            }).ContinueWith((task) => {
                SSOLoading.HideLoadingView();
            }, UITaskSchedulerService.GetUITaskScheduler());
        }

        /// <summary>
        /// Yes sends reset instructions for the typed ID and, after the confirmation popup, clears
        /// only the password. Every other outcome logs its KPI and restores focus. The extra key
        /// action logs EXIT_KEY for the back key only when the page was not launched by SSOUG.
        /// </summary>
        private void ShowResetPwdConfirmPopup()
        {
            SSOLogger.Start();
            string desc = TextResources.Resources.COM_SID_MIX_GUIDE_TO_RESET_PASSWORD_SENT_MSG;
            desc = string.Format(desc, idEntry.Text);
            PopupView popup = new PopupView(PopupLevel.Level_0);
            popup.MessageText = desc;
            popup.ButtonText = new string[] { TextResources.Resources.SID_YES, TextResources.Resources.SID_NO };
            popup.ExtendKeyAction = (key) =>
            {
                if (key == PopupBackEventType.BackKey.ToString() &&
                    !SSOUtil.IsLaunchBySSOUG)
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.EXIT_KEY);
                }
            };
            popup.PopupBackEvent = (backType, popupInfo) => {
                SSOLogger.Info($"Button back: {backType}");
                if (PopupBack.IsButton1Click(backType))
                {
                    SSOLogger.Info($"Button1Click, sent reset password instructions");
                    PlayLoading();
                    viewModel.ResetPassword(idEntry.Text, (obj) =>
                    {
                        OnResetPasswdReadyWithAction(obj, () =>
                        {
                            ResetPasswordInput();
                        });
                    });

                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.YES);
                }
                else
                {
                    if (PopupBack.IsBackKey(backType))
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.RETURN_KEY);
                    }
                    else if (PopupBack.IsButton2Click(backType))
                    {
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.NO);
                    }
                    else
                    {
                        // Any outcome other than the back key or button 2 is logged as a timeout.
                        SSOKPILog.Instance.SendEventLog(KPIEventCategory.SELECT, KPIConst.TIMEOUT);
                    }

                    this.EnableAndSetLastFocus();
                    SSOLogger.Info($"Button2Click, do not sent reset password instructions");
                }
            };
            popup.CreatePopup();
        }

        private void ResetButton_OnClickEvent(object sender)
        {
            SSOLogger.Start();

            // Makes the clicked button the page's focus item before the confirmation popup opens.
            if (sender is SSOButtonText option)
            {
                this.SetFocusItem(option);
            }

            ShowResetPwdConfirmPopup();
        }


        /// <summary>
        /// Places the ID and password fields in the "1_3" sub-layout. A prefilled ID is written
        /// before the layout is added, and _RenderView then starts focus on the password field.
        /// </summary>
        private void RenderContentLayout()
        {
            SSOLayout textArea = new SSOLayout(SSOLayoutTypes.Position, SSOResizePolicy.Auto, SSOResizePolicy.Auto,
                SSOAlignType.MiddleCenter, 1)
            {
                Name = "layout1_3And4",
            };
            textArea["1_3"] = new SSOLayout(SSOLayoutTypes.Position, SSOResizePolicy.FillToParent, SSOResizePolicy.AddToSelf,
                SSOAlignType.TopCenter, 1, new SSOPadding { Top = 20 })
            {
                // The default and minimum heights evaluate to 100 - 0 - 33 = 67.
                WidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 100 - 0 - 33),
                MaxWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_L, 172),
                MinWidgetSize = new WidgetSize(FluxBaseView.MaxWidth_P, 100 - 0 - 33),
                ["idEntry"] = this.idEntry,
                ["passwdEntry"] = this.passwdEntry
            };

            if (!string.IsNullOrEmpty(strPrefillAccoutId))
            {
                SSOLogger.Info("Prefill account id: " + strPrefillAccoutId);
                idEntry.Text = strPrefillAccoutId;
            }

            this.AddLayoutToTemplateBody(textArea);
        }

        /// <summary>
        /// In wizard OOBE only sign-in and reset are shown, and Down from password goes to sign-in.
        /// Otherwise cancel is added and Down from password goes to cancel.
        /// </summary>
        private void RenderBottom()
        {
            if (bIsWizardOOBE == true)
            {
                this.AddButtonInTemplateButton(signButton, resetButton);
                FocusSet.SetWidgetFocusManual(passwdEntry, signButton, View.FocusDirection.Down, true);
            }
            else
            {
                this.AddButtonInTemplateButton(signButton, cancelButton, resetButton);
                FocusSet.SetWidgetFocusManual(passwdEntry, cancelButton, View.FocusDirection.Down, true);
            }
        }

        /// <summary>
        /// Runs once after the 2FA-back event. It builds the full TTS text (steps, title, subtitle,
        /// the ID label with the current ID, and the password label) and sets it as the focused
        /// item's PlayText only if that item is a button. The flag is cleared either way.
        /// </summary>
        private void SetResetFromBackTTsText()
        {
            SSOLogger.Start();
            if (needResetTtsForBack)
            {
                string desc = GetStepsTextInOOBE();
                desc = desc + strTitle + ", " + strSubTitle + ", ";
                needResetTtsForBack = false;

                if (GetFocusItem() is SSOButtonText button)
                {
                    desc = desc + TextResources.Resources.TV_SID_ACCOUNT_EMAILE_ID + " , " + idEntry?.Text + ", " + TextResources.Resources.TV_SID_TEXT_BOX;
                    desc = desc + TextResources.Resources.SID_PASSWORD + ", " + TextResources.Resources.TV_SID_TEXT_BOX;
                    button.PlayText = desc;
                }
            }
        }

        /// <summary>
        /// Same list as the right-key one except for the last entry: sign-in here, reset there.
        /// </summary>
        protected override List<View> ComponentLeftKeyHandleInOOBE()
        {
            return new List<View>
            {
                this.idEntry,
                this.passwdEntry,
                this.signButton
            };
        }

        protected override List<View> ComponentRightKeyHandleInOOBE()
        {
            return new List<View>
            {
                this.idEntry,
                this.passwdEntry,
                this.resetButton
            };
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Info();
            // A launch from ROOT_PAGE counts as launched alone in OOBE and changes how
            // ExitSigninPage goes back.
            isLaunchAloneInOOBE = navigateInfo?.FromViewID == ModulePages.ROOT_PAGE;

            var pageParams = navigateInfo?.PageParam;
            if (pageParams != null)
            {
                // A non-string Param1 yields null, which the IsNullOrEmpty checks treat as no
                // prefill. Param2 is only logged, and a non-bool Param4 leaves isForCreate
                // unchanged.
                strPrefillAccoutId = pageParams.Param1 as string;
                string bundleDeeplinkMenuType = pageParams.Param2 as string;
                if (pageParams?.Param4 is bool param4)
                {
                    isForCreate = param4;
                }
                SSOLogger.Info($"strPrefillAccoutId:{strPrefillAccoutId}, deeplinktype: {bundleDeeplinkMenuType}, isForCreate: {isForCreate}");
            }

            RenderMainLayout();

            // The ID field is non-empty only when a prefill was applied during RenderMainLayout.
            if (!string.IsNullOrEmpty(this.idEntry.Text))
            {
                this.SetFocusItem(this.passwdEntry).EnableAndSetLastFocus();
            }
            else
            {
                this.SetFocusItem(this.idEntry).EnableAndSetLastFocus();
            }
        }

        protected override void _DestroyView()
        {
            SSOLogger.Start();
            // Only the constructor's two subscriptions are removed here. The CMS launch and
            // focus-lost subscriptions are removed by their own callbacks.
            EventMediator.Remove(SSOEvent.EVENT_CLEAR_ACCOUNT_AND_PASSWORD, OnClearAccountAndPassword);
            EventMediator.Remove(SSOEvent.EVENT_BACK_FROM_2FA_TO_SIGNIN, OnResetTtsForBackFrom2FA);
        }

        public override void ShowView()
        {
            SSOLogger.Start();
            SSOUtil.SetSSOProcessVconf(ModuleLauncher.Signin.ToString());

            SetResetFromBackTTsText();

            // A disabled sign-in button can hold focus after inputs were cleared, for example when
            // returning from 2FA with BackToSignin. Focus then moves to the ID field and the reset
            // button state is refreshed.
            if (GetFocusItem() == signButton && IsSigninButtonDisabled())
            {
                IsResetButtonDisabled();
                SetFocusItem(idEntry);
            }

            // Each showing starts a fresh count of failed logins.
            trialCount = 0;
            EnableAndSetLastFocus();
            base.ShowView();
        }

        protected override void RenderMainLayout()
        {
            SSOLogger.Start();

            // RenderTitle must run before the fields get focus because their TTS text reads
            // strTitle and strSubTitle. RenderBottom completes the password field's Down focus
            // link.
            RenderTitle();
            RenderContentLayout();
            RenderBottom();

            renderComplete = true;
            SSOLogger.End();
        }

        /// <summary>
        /// Same effect as ResetAccountIDPasswordInput, triggered by
        /// EVENT_CLEAR_ACCOUNT_AND_PASSWORD.
        /// </summary>
        private void OnClearAccountAndPassword(object obj)
        {
            SSOLogger.Start();
            idEntry.Text = "";
            passwdEntry.Text = "";
            signButton.Disabled = IsSigninButtonDisabled();
            resetButton.Disabled = IsResetButtonDisabled();

            SetFocusItem(idEntry).EnableAndSetLastFocus();
        }

        private void OnResetTtsForBackFrom2FA(object obj)
        {
            SSOLogger.Start();
            // The flag is set before the cast, so the TTS reset still happens if obj is not a
            // TwoStepBackStatus. A failed cast is logged and dropped. Only BackToSignin clears the
            // fields, and button states are left for ShowView to reconcile.
            needResetTtsForBack = true;
            try
            {
                TwoStepBackStatus twoStepBackStatus = (TwoStepBackStatus)obj;
                if (twoStepBackStatus == TwoStepBackStatus.BackToSignin)
                {
                    SSOLogger.Info($"2FA back type: {twoStepBackStatus}, clear input id and password");
                    idEntry.Text = "";
                    passwdEntry.Text = "";
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType()?.ToString() + " " + e.Message + "===> " + e.StackTrace);
            }
        }

    }
}
