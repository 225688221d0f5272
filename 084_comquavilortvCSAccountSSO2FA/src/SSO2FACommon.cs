/*
 * Shared base for the two-step verification pages. It builds the code entry, the texts above and
 * below it, the verify and extend-time buttons, the skip checkbox and the buttons that switch
 * verification method. Subclasses place these controls through the virtual hooks that
 * RenderMainLayout calls. _RenderView reads the account id, password, auto-login flag and a (push
 * flag, country code, terms) tuple from the page params. PageBack reuses those values to relaunch
 * the flow with another method. Login results reach LoginResultHandler, which completes sign-in
 * through LoginInDAOAndNext, hands an error code to the shared error handler, or shows an on-page
 * error message.
 */
using System;
using System.Collections.Generic;

using CSAccount.Common_Util;
using static CSAccount.Common_Util.AccountInfo;
using static CSAccount.Common_Util.ActionHandler;
using static CSAccount.Common_Util.PageManager;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;

using MyAccountTextResources;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

using FocusHandler = CSAccount.Common_Util.ActionHandler.FocusHandler;
using Application = Tizen.Applications.Application;

namespace com.quavilor.tv.CSAccount.SSO2FA
{
    public class SSO2FACommon : FluxBaseView
    {
        /// <summary>
        /// Passed to expireTimer.Restart on every extend-time click, so an extension restarts the
        /// countdown with this full value rather than adding to the time left.
        /// </summary>
        public static readonly int CODEEXPIRE = 180;
        /// <summary>
        /// Becomes MaxClickAcount of extendTimeButton, which limits how many times the user can
        /// extend the code lifetime.
        /// </summary>
        public static readonly int EXTENDTIME = 2;

        protected string countryCode = string.Empty;
        protected string termsAgree = string.Empty;
        /// <summary>
        /// Static, so every 2FA page instance shares this value.
        /// </summary>
        protected static MethodOf2FA method;
        protected readonly SSOTextBox textAboveEntry;
        protected readonly SSOTextBox textBelowEntry;
        protected readonly SSOInputFieldS codeEntry;
        protected readonly SSOCheckBox skipVerifyCheck;
        protected readonly SSOButtonText extendTimeButton;
        protected readonly SSOTextBox otherwayLabel;
        protected readonly SSO2FAModel viewModel;
        protected readonly SSODivider dividerLine;
        protected readonly SSOButtonText verifyButton;
        /// <summary>
        /// Not created here; subclasses assign it, typically from CreateSSO2FATimer. Every use goes
        /// through ?. so a page without a timer still works.
        /// </summary>
        protected SSOTimer expireTimer;

        protected string accountId = string.Empty;
        protected string password = string.Empty;
        protected bool isAutoLogin;
        /// <summary>
        /// Reset to true in ShowView each time the page is shown.
        /// </summary>
        protected bool isFirstIn = true;
        protected bool hasPushMethod;
        /// <summary>
        /// Keeps the raw login response so the "Later" choice in the reset-password notice can
        /// still finish sign-in with it.
        /// </summary>
        private string loginResultResponse = string.Empty;

        /// <summary>
        /// Holds the exit type, label and icon file for one method-switch button built by
        /// ButtonFor2FAMethod.
        /// </summary>
        private class BtnAttr
        {
            public ExitType type;
            public string text;
            public string icon;
            public BtnAttr(ExitType type, string text, string icon)
            {
                this.text = text;
                this.type = type;
                this.icon = icon;
            }
        }

        /// <summary>
        /// Uses `is` checks against subclasses to size controls. These work inside the base
        /// constructor because the object's runtime type is already the subclass.
        /// </summary>
        public SSO2FACommon()
        {
            // Shown only in landscape and hidden otherwise, in both ShowView and UpdateView.
            this.dividerLine = new SSODivider("I_DividerV") { WidgetSize = new WidgetSize(1, 32) };
            SSOLogger.Start(GetType()?.Name ?? "");
            // Entry width is 95 by default, 71 on the SMS page and 52 on the device page. The same
            // size is applied as widget, max and min size, so the entry cannot grow or shrink.
            WidgetSize codeInputEntrySize = new WidgetSize(95, 9);
            if (this is SSO2FASMSPage)
            {
                codeInputEntrySize = new WidgetSize(71, 9);
            }
            else if (this is SSO2FADevice)
            {
                codeInputEntrySize = new WidgetSize(52, 9);
            }

            // Number IME plus DigitOnly keeps input numeric, capped at 50 characters.
            this.codeEntry = new SSOInputFieldS(codeInputEntrySize, "", "", ImeType.Number, "C_InputFieldS_01")
            {
                WidgetSize = codeInputEntrySize,
                MaxWidgetSize = codeInputEntrySize,
                MinWidgetSize = codeInputEntrySize,
                MaximumLengthOfText = 50,
                HintText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_ENTER_CODE,
                DigitOnly = true,
                SelectToInputOnly = true
            };

            // Both text boxes are 114 wide on the SMS page and 95 on every other page.
            WidgetSize textboxsize = new WidgetSize(95, 5);
            if (this is SSO2FASMSPage)
            {
                textboxsize = new WidgetSize(114, 5);
            }

            // Starts with the backup-code label on SSO2FABackCode pages and the verification-code
            // label elsewhere. The timer's running callback later replaces it with a countdown
            // text.
            this.textAboveEntry = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                WidgetSize = textboxsize,
                Text = this is SSO2FABackCode ? MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_BACKUP_CODE :
                    MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_MIX_CAJUL_ACCOUNT_VERIFICATION_CODE,
                TextColorChip = OSDDefines.WHITE180,
                PointSize = 24,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400
            };

            // Starts empty and is filled by the UpdateText* helpers with send, error or expiry
            // notes.
            this.textBelowEntry = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                WidgetSize = textboxsize,
                Text = "",
                TextColorChip = OSDDefines.WHITE180,
                PointSize = 20,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500
            };

            // Its Checked state is reported as "Y" or "N" by SendKPIForExitPage.
            this.skipVerifyCheck = new SSOCheckBox(new WidgetSize(86 + 10, 10),
                MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_SKIP_TWO_STEP_VERIFY_ON_THIS,
                false, "C_TextTileSingleLine_02")
            {
                FocusAction = SetFocusGained
            };

            // Starts disabled and unfocusable. SetVerifyBtnDisable always changes both flags
            // together.
            this.verifyButton = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                WidgetSize = new WidgetSize(46, 9),
                MaxWidgetSize = new WidgetSize(46, 9),
                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_VERIFY,
                Focusable = false,
                Disabled = true
            };

            this.otherwayLabel = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_2018ACCOUNT_CBMAR_OTHER_WAY_VERIFY,
                PointSize = 24,
                TextColorChip = OSDDefines.WHITE180,
                WidgetSize = new WidgetSize(45, 10),
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Bottom,
                MultiLine = true,
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400
            };

            // Starts disabled until SetEntryAndExtendTimeBtnDisable(false) enables it together
            // with the code entry.
            this.extendTimeButton = new SSOButtonText("C_ButtonBasicText_01", false, false)
            {
                WidgetSize = new WidgetSize(39, 9),
                Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_EXTEND_TIME,
                Disabled = true,
                Focusable = false,
                HasMaxClickCount = true,
                MaxClickAcount = EXTENDTIME,
                FocusAction = SetFocusGained,
                ClickAction = (o) =>
                {
                    SSOLogger.Start();
                    SetFocusItem(o);
                    expireTimer?.Restart(CODEEXPIRE);
                    // After a click the button can report Disabled. When it does, focus moves to
                    // the first enabled control among code entry, verify button and skip checkbox,
                    // so it does not stay on an inactive button.
                    if (o is SSOButtonText button && button.Disabled)
                    {
                        if (!this.codeEntry.Disabled)
                        {
                            SetFocusItem(codeEntry);
                        }
                        else if (!this.verifyButton.Disabled)
                        {
                            SetFocusItem(this.verifyButton);
                        }
                        else
                        {
                            SetFocusItem(skipVerifyCheck);
                        }
                        EnableAndSetLastFocus();
                    }
                }
            };

            this.viewModel = new SSO2FAModel(viewID);
        }

        /// <summary>
        /// Uses the "protect" title only when the page is launched by the wizard and Is23RC is
        /// false, and the two-step verification title in every other case.
        /// </summary>
        protected static string Get2FATitle()
        {
            string title = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_TWO_STEP_VERIFICATION;
            if (!SSOUtil.Is23RC() && SSOUtil.IsLaunchByWizard())
            {
                title = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_TWO_STEP_PROTECT;
            }

            return title;
        }

        /// <summary>
        /// Ignores anything that is not an SSOButtonText. With needTitle, the "other way to verify"
        /// label text is handed to the button's SetPlayText before it takes focus.
        /// </summary>
        protected void SetBtnFocusGained(object button, bool needTitle)
        {
            if (button is SSOButtonText btn)
            {
                if (needTitle)
                {
                    btn.SetPlayText(otherwayLabel.Text);
                }
                SetFocusItem(btn);
            }
        }

        /// <summary>
        /// Returns a new timer without starting or storing it; the caller keeps it, usually in
        /// expireTimer. On expiry the callback disables the entry and extend button (which clears
        /// the typed code), shows the expired texts in red and disables verify. Only then does it
        /// call expireAction.
        /// </summary>
        public SSOTimer CreateSSO2FATimer(ActionInTimer expireAction)
        {
            SSOLogger.Start();
            SSOTimer timer = new SSOTimer();
            timer.ActionInTimerRunning = (o) =>
            {
                // Ticks with a null argument leave the countdown text untouched.
                if (o != null)
                {
                    string expTimeText = SSOUtil.GetExpireTextString(timer.ExpiredTime, out _);
                    string text = string.Format(MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_MIX_CAJUL_ACCOUNT_VERIFICATION_CODE_A, expTimeText);
                    UpdateTextContentColor(this.textAboveEntry, text, "");
                }
            };

            timer.ActionInTimerExpire = (o) =>
            {
                SSOLogger.Info("ActionInTimerExpire.");
                this.SetEntryAndExtendTimeBtnDisable(true);
                this.UpdateTextForCodeExpire();
                this.SetVerifyBtnDisable(true);
                expireAction?.Invoke(o);
            };
            return timer;
        }

        /// <summary>
        /// An empty text or color chip leaves that property as it is. For example, ("", RED5100)
        /// recolors the current text without replacing it. A null text box is ignored.
        /// </summary>
        private static void UpdateTextContentColor(SSOTextBox textBox, string text = "", string colorchip = "")
        {
            SSOLogger.Start();
            if (textBox != null)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    textBox.Text = text;
                }
                if (!string.IsNullOrEmpty(colorchip))
                {
                    textBox.TextColorChip = colorchip;
                }
                textBox.UpdateLayout();
            }
        }

        /// <summary>
        /// An empty note falls back to the "code sent" message. The text above keeps its wording
        /// and only turns back to WHITE180. A null note is not replaced and leaves the text below
        /// unchanged.
        /// </summary>
        protected void UpdateTextWhenSendCode(string codeNote = "")
        {
            if (codeNote == "")
            {
                codeNote = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_TO_VERIFY_CODE_SENT;
            }

            UpdateTextContentColor(textAboveEntry, "", OSDDefines.WHITE180);
            UpdateTextContentColor(textBelowEntry, codeNote, OSDDefines.WHITE180);
        }

        /// <summary>
        /// Same pattern as UpdateTextWhenSendCode but in red, with the "six numbers" message as the
        /// default note.
        /// </summary>
        protected void UpdateTextWhenWrongCodeNum(string codeNote = "")
        {
            if (codeNote == "")
            {
                codeNote = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_VERIFY_CODE_CONTAIN_SIX_NUMBERS;
            }
            UpdateTextContentColor(textAboveEntry, "", OSDDefines.RED5100);
            UpdateTextContentColor(textBelowEntry, codeNote, OSDDefines.RED5100);
        }

        /// <summary>
        /// Replaces both texts, unlike the other helpers. This also overwrites any countdown text
        /// above the entry.
        /// </summary>
        protected void UpdateTextForCodeExpire()
        {
            UpdateTextContentColor(textAboveEntry, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_MIX_CAJUL_ACCOUNT_VERIFICATION_CODE, OSDDefines.RED5100);
            UpdateTextContentColor(textBelowEntry, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_UR_CODE_EXPIRED, OSDDefines.RED5100);
        }

        /// <summary>
        /// Keeps the text above and shows the incorrect-code note in red. An empty argument selects
        /// the default message.
        /// </summary>
        protected void UpdateTextIncorrectCode(string noteText = "")
        {
            if (noteText == "")
            {
                noteText = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_INCORRECT_CODE;
            }
            UpdateTextContentColor(textAboveEntry, "", OSDDefines.RED5100);
            UpdateTextContentColor(textBelowEntry, noteText, OSDDefines.RED5100);
        }

        /// <summary>
        /// Does nothing unless both controls exist. The extend button's focusability follows its
        /// enabled state, and disabling the entry also empties any code typed so far.
        /// </summary>
        protected void SetEntryAndExtendTimeBtnDisable(bool isDisable)
        {
            SSOLogger.Start($"isDisable: {isDisable}");
            if (this.codeEntry != null && this.extendTimeButton != null)
            {
                this.codeEntry.Disabled = isDisable;
                SSOLogger.Info($"codeEntry: Focusable/{codeEntry.Focusable}, Selected/{codeEntry.Selected}, Disabled/{codeEntry.Disabled}");
                this.extendTimeButton.Focusable = !isDisable;
                this.extendTimeButton.Disabled = isDisable;
                if (this.codeEntry.Disabled)
                {
                    this.codeEntry.Text = "";
                }
                this.codeEntry.UpdateLayout();
                this.extendTimeButton.UpdateLayout();
            }
        }

        /// <summary>
        /// Keeps Focusable and Disabled opposite, so a disabled verify button can never take focus.
        /// </summary>
        protected void SetVerifyBtnDisable(bool isDisable)
        {
            if (this.verifyButton != null)
            {
                this.verifyButton.Focusable = !isDisable;
                this.verifyButton.Disabled = isDisable;
                this.verifyButton.UpdateLayout();
            }
        }

        /// <summary>
        /// Handles the popup of type BackToSignInPage2FA. The stored account and password are
        /// cleared whichever button closed it. Button 1 returns to the previous page; any other
        /// outcome restores the last focus and stays on this page.
        /// </summary>
        [ErrorPopupType(PopupType.BackToSignInPage2FA)]
        public void ErrorAction162(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start("back from popup UseAnotherAccount2FA");
            EventMediator.Trigger(SSOEvent.EVENT_CLEAR_ACCOUNT_AND_PASSWORD, null);
            if (PopupBack.IsButton1Click(t))
            {
                SSOLogger.Info("UseAnotherAccount2FA change to sign in page");
                BackToPrevPage();
            }
            else
            {
                EnableAndSetLastFocus();
            }
        }
        /// <summary>
        /// Error 163 and error 118 stay on the page with a red message and restored focus. Error
        /// 162 and every unlisted code go to the shared error handler. Case 118 sets the color
        /// chips and text directly instead of using UpdateTextContentColor.
        /// </summary>
        protected void Handler2FACommonError(int error)
        {
            SSOLogger.Info($"error : {error}");
            switch (error)
            {
                case 162:
                    errorHandler.ErrorHandler(error.ToString(), this);
                    break;
                case 163:
                    UpdateTextIncorrectCode("");
                    EnableAndSetLastFocus();
                    break;
                case 118:
                    textBelowEntry.TextColorChip = OSDDefines.RED5100;
                    textAboveEntry.TextColorChip = OSDDefines.RED5100;
                    textBelowEntry.Text = MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_INCORRECT_BACKUP_CODE;
                    EnableAndSetLastFocus();
                    break;
                default:
                    errorHandler.ErrorHandler(error.ToString(), this);
                    break;
            }
        }

        /// <summary>
        /// Called after BackToPrevPage with the chosen exit type. The ActionWhenExitCurrentPage
        /// hook runs first for every type. LoginSuccess then launches sign-in done, and the three
        /// method types relaunch the 2FA flow with the stored credentials and params. Every other
        /// type stops after the hook.
        /// </summary>
        private void PageBack(ExitType type, string value)
        {
            SSOLogger.Info($"{type} : {value}");
            ActionWhenExitCurrentPage(type);
            switch (type)
            {
                case ExitType.LoginSuccess:
                    Modules.GetLauncher(ModuleLauncher.SigninDone)?.LauncherInner();
                    break;
                case ExitType.ByMessage:
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.TWO_STEP_METHOD_PAGE_MESSAGE, "");
                    SSO2FALauncher.Launcher(accountId, password, isAutoLogin, hasPushMethod, MethodOf2FA.SMS, countryCode, termsAgree);
                    break;
                case ExitType.ByBackupCode:
                    SSO2FALauncher.Launcher(accountId, password, isAutoLogin, hasPushMethod, MethodOf2FA.BackupCode, countryCode, termsAgree);
                    break;
                case ExitType.ByPP:
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.TWO_STEP_METHOD_PAGE_GALAXY_DEVICE, "");
                    SSO2FALauncher.Launcher(accountId, password, isAutoLogin, hasPushMethod, MethodOf2FA.Device, countryCode, termsAgree);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The attribute array is indexed by the integer value of m. So m must be 0, 1 or 2, in the
        /// order backup code, text message, device; any other value throws
        /// IndexOutOfRangeException. A click goes back and hands the entry's exit type to PageBack,
        /// which relaunches the flow with that method.
        /// </summary>
        public SSOButtonText ButtonFor2FAMethod(MethodOf2FA m)
        {
            int PP_WIDTH = 45;
            BtnAttr[] btns = { new BtnAttr(ExitType.ByBackupCode, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_OOBE_CAJUL_ACCOUNT_BACKUP_CODE, "account_icon_verify_bakcup.svg"),
                new BtnAttr(ExitType.ByMessage, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_2018ACCOUNT_CBMAR_TEXT_MESSAGE, "account_icon_verify_message.svg"),
                new BtnAttr(ExitType.ByPP, MyAccountTextResources.MyAccountTextResources.Resources.TV_SID_2018ACCOUNT_CBMAR_GALAXY_DEVICE, "account_icon_verify_galaxy.svg")};
            SSOButtonText btn = new SSOButtonText("C_ButtonBasicText_02", true, false)
            {
                WidgetSize = new WidgetSize(PP_WIDTH, 9),
                Text = btns[(int)m].text,
                IconUrl = SSOUtil.GetImageUrlInSSOResource(btns[(int)m].icon),
                MaxWidgetSize = new WidgetSize(PP_WIDTH, 9),
                ClickAction = (o) =>
                {
                    BackToPrevPage(PageBack, btns[(int)m].type, "");
                }
            };
            return btn;
        }
        /// <summary>
        /// Stores the login in the DAO and reports a KPI with the number of saved accounts (0 when
        /// the list is null). Next it runs the ActionAfterLoginFinish hook, stops the timer and
        /// removes the IME view, and finally launches sign-in done.
        /// </summary>
        private void LoginInDAOAndNext(string obj)
        {
            SSOLogger.Start();
            RequestManager.AccountLoginInDAO(accountId, password, Common_Data.DefaultAutoLogin, LoginAuthType.Pw_success, 0, obj);
            List<Account> preAccountList = RequestManager.GetAccountListInDAO();
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.LOGIN_RESULT_EV001,
                KPIConst.RCU,
                new KPIDataForEV001() { Method = Common_Data.SECURITY_LOW, Count = preAccountList == null ? 0 : preAccountList.Count, CheckedAuto = 0 });
            ActionAfterLoginFinish();
            expireTimer?.StopTimer();
            codeEntry?.DestroyImeView();
            Modules.GetLauncher(ModuleLauncher.SigninDone)?.LauncherInner();
        }
        /// <summary>
        /// Decides from viewModel state, not from obj; obj is only saved for a later
        /// LoginInDAOAndNext. An "ok" result with Updatedpw "N" sends error "5555" to the error
        /// handler instead of completing login. Any exception is logged and swallowed, and End is
        /// logged in every case.
        /// </summary>
        protected void LoginResultHandler(string obj)
        {
            SSOLogger.Start();
            try
            {
                loginResultResponse = obj;
                if (viewModel.Result == "ok")
                {
                    if (viewModel.LoginResponse?.Updatedpw == "N")
                    {
                        string error = "5555";
                        errorHandler.ErrorHandler(error, this);
                    }
                    else
                    {
                        LoginInDAOAndNext(obj);
                    }

                }
                else
                {
                    Handler2FACommonError(viewModel.ErrorCode);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.GetType() + " " + e.Message + "===> " + e.StackTrace);
            }
            SSOLogger.End();
        }

        /// <summary>
        /// Handles the AccountLoggedResetPwdNotice popup. Button 1 starts a password reset behind a
        /// loading indicator. Button 2 completes login with the response saved on the page passed
        /// as ext; if ext is not an SSO2FACommon, nothing further happens. Any other outcome logs a
        /// timeout, back-key or exit-key KPI and restores the last focus.
        /// </summary>
        [ErrorPopupType(PopupType.AccountLoggedResetPwdNotice)]
        public void ErrorActionOfResetPasswordLogin(PopupBackEventType t, PopupType popType, object ext)
        {
            SSOLogger.Start($"{t}");
            if (PopupBack.IsButton1Click(t))
            {
                SSOLogger.Info("Select Reset Password button..");
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.RESET_NOTICE, KPIConst.YES);
                PlayLoading();
                viewModel.ResetPassword(accountId, OnResetPasswdReady);
            }
            else if (PopupBack.IsButton2Click(t))
            {
                SSOKPILog.Instance.SendEventLog(KPIEventCategory.RESET_NOTICE, KPIConst.NO);
                if (ext is SSO2FACommon viewAfterLogin)
                {
                    SSOLogger.Info("Select Later button..");
                    LoginInDAOAndNext(viewAfterLogin.loginResultResponse);
                }
            }
            else
            {
                SSOLogger.Info("By Default..");
                if (PopupBack.IsTimeout(t))
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.RESET_NOTICE, KPIConst.TIMEOUT);
                }
                else if (PopupBack.IsBackKey(t))
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.RESET_NOTICE, KPIConst.RETURN_KEY);
                }
                else
                {
                    SSOKPILog.Instance.SendEventLog(KPIEventCategory.RESET_NOTICE, KPIConst.EXIT_KEY);
                }
                EnableAndSetLastFocus();
            }
            SSOLogger.End();
        }

        /// <summary>
        /// Stops the loading indicator first. Results that are not strings are ignored beyond that.
        /// An unknown HTTP error goes to the error handler. Otherwise a Stat of "ok" shows a "reset
        /// link sent" popup, and any other reset result reports its error code, or "-1" when none
        /// exists.
        /// </summary>
        private void OnResetPasswdReady(object obj)
        {
            SSOLogger.Start();
            StopLoading(false);
            if (obj is string error)
            {
                if (error == Common_Data.HTTPREQUEST_UNKNOWERROR)
                {
                    errorHandler.ErrorHandler(error, this);
                }
                else
                {
                    if ("ok" == viewModel.ResetResponse?.Stat)
                    {
                        PopupView popupView = new PopupView(PopupLevel.MAJOR)
                        {
                            MessageText =
                            string.Format(MyAccountTextResources.MyAccountTextResources.Resources.COM_SID_MIX_THE_PASSWORD_RESET_LINK_HAS_BEEN_SENT_TO, accountId),
                            ButtonText = new string[] { MyAccountTextResources.MyAccountTextResources.Resources.SID_OK },
                            PopupBackEvent = (PopupBackEventType backType, PopupView popupInfo) =>
                            {
                                SSOLogger.Info($"Reset PWD Has been sent popup cb, type : {backType}");
                                // Whatever closed the popup, sign-in is told the user left to
                                // reset the password before the page goes back.
                                EventMediator.Trigger(SSOEvent.EVENT_BACK_FROM_2FA_TO_SIGNIN, TwoStepBackStatus.Resetpwd);
                                BackToPrevPage();
                            }
                        };
                        popupView.CreatePopup();
                    }
                    else
                    {

                        string errorCode = viewModel.ResetResponse?.Error?.Code ?? "-1";
                        errorHandler.ErrorHandler(errorCode, this);
                    }
                }
            }
            SSOLogger.End();
        }

        /// <summary>
        /// Notifies sign-in of a plain back, runs the exit hook with ByKeyboardBack, then lets the
        /// base class navigate.
        /// </summary>
        protected override void BackKeyEventHandler()
        {
            SSOLogger.Start();
            EventMediator.Trigger(SSOEvent.EVENT_BACK_FROM_2FA_TO_SIGNIN, TwoStepBackStatus.Backpage);
            ActionWhenExitCurrentPage(ExitType.ByKeyboardBack);
            base.BackKeyEventHandler();
        }

        /// <summary>
        /// Sends the checkbox state and a one-letter exit code. For example, ByMessage with the box
        /// checked gives ("Y", "T"), and an unmapped type such as LoginSuccess gives ("Y" or "N",
        /// "O").
        /// </summary>
        protected void SendKPIForExitPage(KPIEventCategory ev, ExitType type)
        {
            string check = this.skipVerifyCheck.Checked ? "Y" : "N";
            string status = "O";
            Dictionary<ExitType, string> map = new Dictionary<ExitType, string>() {
                { ExitType.ByKeyboardBack, "C" },
                { ExitType.ByPP,"N" },
                { ExitType.ByMessage, "T" },
                { ExitType.ByBackupCode,"B" },
                { ExitType.SelectVerifyOther, "S" },
                { ExitType.ByWebpage, "P" },
            };
            if (!map.TryGetValue(type, out status))
            {
                // TryGetValue sets status to null on a miss, so the "O" default has to be assigned
                // again here.
                status = "O";
            }
            SSOKPILog.Instance.SendEventLog(ev, check, status);
        }
        /// <summary>
        /// Param1 and Param2 fall back to "" when they are missing or not strings. Param3, when
        /// present, must be a boxed bool. Param4 is used only when it is exactly Tuple&lt;bool,
        /// string, string&gt;, otherwise the push flag, country code and terms keep their current
        /// values. Layout is rendered only after these fields are set, so the hooks see them.
        /// </summary>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Info("");
            PageParams pa = navigateInfo?.PageParam;
            if (pa != null)
            {
                accountId = pa.Param1 as string ?? "";
                password = pa.Param2 as string ?? "";
                if (pa.Param3 != null)
                    isAutoLogin = (bool)pa.Param3;
                if (pa.Param4 is Tuple<bool, string, string> gl)
                {
                    hasPushMethod = gl.Item1;
                    this.countryCode = gl.Item2;
                    this.termsAgree = gl.Item3;
                }
            }
            RenderMainLayout();
            ActionWhenRenderView();
        }

        /// <summary>
        /// Stops the countdown and removes the IME view so neither outlives the page.
        /// </summary>
        protected override void _DestroyView()
        {
            SSOLogger.Start();
            expireTimer?.StopTimer();
            codeEntry?.DestroyImeView();
        }

        /// <summary>
        /// Marks the page as newly entered and records the SSO2FA module name via
        /// SetSSOProcessVconf. It does not restart the timer that HideView stopped.
        /// </summary>
        public override void ShowView()
        {
            SSOLogger.Start();
            this.isFirstIn = true;
            SSOUtil.SetSSOProcessVconf(ModuleLauncher.SSO2FA.ToString());
            if (this.bIsLandscape)
            {
                this.dividerLine?.Show();
            }
            else
            {
                this.dividerLine?.Hide();
            }
        }

        /// <summary>
        /// Only stops the countdown; restarting it is left to subclasses.
        /// </summary>
        public override void HideView()
        {
            SSOLogger.Start();
            this.expireTimer?.StopTimer();
        }

        /// <summary>
        /// Order matters: subclasses build the title and content, then UpdateComponent adjusts the
        /// created controls. The verify button is added to the template buttons after that,
        /// renderComplete is set, and the spoken texts are initialized last.
        /// </summary>
        protected override void RenderMainLayout()
        {
            SSOLogger.Start();
            RenderTitle();
            RenderContentLayout();
            UpdateComponent();
            AddButtonInTemplateButton(verifyButton);
            this.renderComplete = true;
            InitTTSText();
            SSOLogger.End();
        }

        /// <summary>
        /// Re-applies the landscape-only divider rule before the base update.
        /// </summary>
        protected override void UpdateView(NavigateInfo navigateInfo = null)
        {
            SSOLogger.Start();
            if (this.bIsLandscape)
            {
                this.dividerLine?.Show();

            }
            else
            {
                this.dividerLine?.Hide();
            }
            base.UpdateView(navigateInfo);
        }

        /// <summary>
        /// Default only logs; subclasses override it to set their spoken texts.
        /// </summary>
        protected virtual void InitTTSText()
        {
            SSOLogger.Info($"{this.GetType()}, do nothing...");
        }

        /// <summary>
        /// Empty hooks; each subclass fills in the ones its page needs.
        /// </summary>
        protected virtual void RenderTitle() { }
        protected virtual void RenderContentLayout() { }
        protected virtual void ActionWhenRenderView() { }
        protected virtual void UpdateComponent() { }
        protected virtual void ActionAfterLoginFinish() { }
        protected virtual void ActionWhenExitCurrentPage(ExitType type) { }
    }
}
