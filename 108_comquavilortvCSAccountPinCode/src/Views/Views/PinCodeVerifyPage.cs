/*
 * Checks the account PIN in a partial page and then branches on the popup's exit type. _RenderView
 * keeps the account and app-control args in fields and calls ShowPINVerifyPopup. That method links
 * the popup to PinCodeManager, which checks the PIN and counts mismatches, and it installs the
 * ActionAfterPinVerify handler. The handler can open PINCodeSetupPage, jump to the account list,
 * show the too-many-attempts popup followed by setup or password verification, or just leave the
 * page. In most branches it ends by calling the opener's callback. PauseView treats losing focus
 * like the back key.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.Applications;
using MyAccountTextResources;
using System;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.AccountInfo;
using static CSAccount.Common_Util.PageManager;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using com.quavilor.tv.CSAccount.PinCode.Common;

namespace com.quavilor.tv.CSAccount.PinCode.Views.Views
{
    /// <summary>
    /// Partial page that checks the account PIN. Depending on the method type and result, it moves
    /// on to PIN setup, password verification or the account list, and reports to the opener.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.ePinVerify, ModuleLauncher.PinCode, PageTemplateType.Partial)]
    class PinCodeVerifyPage : FluxPartialView
    {
        private CSAPinCodeVerify pinVerifyPopup = null;
        /// <summary>
        /// Replaced only when Param3 is an Account, so a later render without one keeps the earlier
        /// account.
        /// </summary>
        private Account loginAccount = null;
        /// <summary>
        /// Passed on to PINCodeSetupPage and to password verification.
        /// </summary>
        private AppControlReceivedEventArgs appControl = null;
        private PageExitCB pageExitCB = null;

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start($"{navigateInfo}");

            PageParams param = navigateInfo?.PageParam;
            if (param != null)
            {
                string methodType = param.Param1 as string;
                Account account = param.Param3 as Account;
                if (account != null)
                {
                    this.loginAccount = account;
                }

                AppControlReceivedEventArgs _appControl = param.Param4 as AppControlReceivedEventArgs;
                if (_appControl != null)
                {
                    this.appControl = _appControl;
                }

                // The popup is shown before pageExitCB is stored, but the popup handler uses the
                // callback passed here, not the field.
                ShowPINVerifyPopup(param?.ParamCB, methodType, this.loginAccount);

                this.pageExitCB = param.ParamCB;
            }

            SSOLogger.Start("ShowPIN");
        }
        protected override void _DestroyView()
        {
            SSOLogger.Start();
            // The popup is hidden, not disposed.
            this.pinVerifyPopup?.HidePinEnter();
        }

        public void LaunchAccountListPage()
        {
            SSOLogger.Start();
            try
            {
                SSOLogger.Info("Back to Account list");
                // A null loginAccount throws here; the catch below only logs it, so no navigation
                // happens.
                global::CSAccount.Common_Util.EventMediator.Trigger(SSOEvent.EVENT_SHOW_ACCOUNTLIST, this.loginAccount.LoginId);

                // When GotoSpecialPage cannot reach the account list, the page goes back and then
                // starts the AccountList launcher from the Back callback.
                if (!PageManager.Instance.GotoSpecialPage(ModulePages.AccountListPage))
                {
                    PageManager.Instance.Back(
                        (ev, r) =>
                        {
                            Modules.GetLauncher(ModuleLauncher.AccountList)?.LauncherInner();
                        }, ExitType.SwitchToA);
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message);
            }
            SSOLogger.End();
        }
      
         private void ShowPinSetupPopup(PageExitCB PINCodeReplyEventH, string methodType, Account acc, bool needVerify)
        {
            SSOLogger.Start();
     
            // needVerify becomes Param2 of the setup page, which then runs password verification
            // first. ParamCB is passed along, so the setup page reports straight to this page's
            // opener.
            PageManager.Instance.Launch(ModulePages.PINCodeSetupPage, new PageParams()
            {
                Param1 = methodType,
                Param2 = needVerify,
                Param3 = acc,
                Param4 = this.appControl,
                ParamCB = PINCodeReplyEventH,
            });
        }

        /// <summary>
        /// COMPLETE or LOGINDONE is reported as SwitchToB and any other result as SwitchToC. A
        /// launch that does not return COMPLETE is also reported as SwitchToC. acc is used without
        /// a null check.
        /// </summary>
        private static void LaunchVerification(PageExitCB PINCodeReplyEventH, string methodType, Account acc, AppControlReceivedEventArgs appControl)
        {
            if (ModuleLaunchStatus.COMPLETE != Modules.GetLauncher(ModuleLauncher.Verification)?.LauncherInner(new ModuleLauncherInput()
            {
                AccountId = acc.LoginId,
                AppControlArgs = appControl,
                ExtInfo = acc.PasswordYN,
                Data = methodType,
                Page = ModulePages.VerificationPinPassword,
                CB = (string result, string info, AppControlReceivedEventArgs appC) =>
                {
                    if (result == Common_Data.COMPLETE || result == Common_Data.LOGINDONE)
                    {
                        PINCodeReplyEventH?.Invoke(ExitType.SwitchToB, "");
                    }
                    else
                    {
                        PINCodeReplyEventH?.Invoke(ExitType.SwitchToC, "");
                    }
                },
            }))
            {
                PINCodeReplyEventH?.Invoke(ExitType.SwitchToC, "");
            }
        }

        /// <summary>
        /// Returns false only for the two NACCOUNT_E method types; every other value, null
        /// included, returns true.
        /// </summary>
        private bool IsChangeAccountVisible(string methodType)
        {
            // workflow: from my account setting page
            if (methodType == Common_Data.SSO_PIN_METHOD_SETUP_NACCOUNT_E ||
                methodType == Common_Data.SSO_PIN_METHOD_VERIFY_NACCOUNT_E)
                return false;
            else return true;
        }

        private void ShowPINVerifyPopup(PageExitCB PINCodeReplyEventH, string methodType, Account acc)
        {
            SSOLogger.Start("ShowPINVerifyPopup");

            // A second call returns early and keeps the first popup and its handler.
            if (this.pinVerifyPopup != null)
            {
                SSOLogger.Err("EnterPin Popup already existed");
                return;
            }

            this.pinVerifyPopup = new CSAPinCodeVerify()
            {
                PinInputValied = (pin) =>
                {
                    // Checking the PIN goes to ValidatePinAndResetCount for this login id.
                    return PinCodeManager.ValidatePinAndResetCount(acc.LoginId, pin);
                },

                CurrentPinInputCount = () =>
                {
                    // Every call raises the mismatch count first and then returns the count read
                    // afterwards, so the popup sees a value that includes this attempt.
                    PinCodeManager.IncreasePinMismatchCount(acc?.LoginId);
                    return PinCodeManager.GetPinCodeCheckCount(acc?.LoginId);
                },
            };
            this.Partial_RootLayout?.Add(this.pinVerifyPopup);
            // The first flag comes from the my-account check and the second controls the
            // change-account option.
            this.pinVerifyPopup.ShowPinCodeEnter(PinCodeViewManager.IsValidPINType4MyAccount(methodType), IsChangeAccountVisible(methodType), acc?.FirstName);

            this.pinVerifyPopup.ActionAfterPinVerify = (exitType, res) =>
            {
                SSOLogger.Info($"PINVerifyEventH CB call, event: {exitType}");

                // In my-account or setup flows a correct PIN leads to the setup page without a
                // password step. The handler returns without calling the opener, because the setup
                // page reports through the same callback.
                if (PinCodeViewManager.IsValidPINType4MyAccount(methodType) ||
                    PinCodeViewManager.IsValidPINType4Setup(methodType))
                {
                    if (exitType == ExitType.SwitchToB)
                    {
                        SSOLogger.Info("PIN action from my account or PIN setup, show PIN Setup");
                        PageManager.Instance.Back((ev, r) =>
                        {
                            this.ShowPinSetupPopup(PINCodeReplyEventH, methodType, acc, false);
                        }, ExitType.SwitchToA);
                        return;
                    }
                }

                SSOLogger.Info("should back from PinCodeVerify page");
                // Change account goes to the account list and does not notify the opener.
                if (exitType == ExitType.ChangeAccount)
                {
                    SSOLogger.Info("Invoke for ChangeAccount");
                    this.LaunchAccountListPage();
                    return;
                }

                // Once the maximum failures is reached, the page goes back and then shows the
                // too-many-attempts popup. PINCheckOK leads to setup with password verification in
                // my-account or setup flows, and to plain password verification otherwise; any
                // other result is passed to the opener.
                if (exitType == ExitType.PINCheckFailOnMaxCount)
                {
                    // workflow: from confirmation pin and reset pin
                    // workflow: from setup PIN workflow, PIN existing check.
                    PageManager.Instance.Back(
                        (eType, re) =>
                        {
                            PinCodeViewManager.ShowMoreThanSevenPopup(
                                (ev, r) =>
                                {
                                    if (ev == ExitType.PINCheckOK)
                                    {
                                        if (PinCodeViewManager.IsValidPINType4MyAccount(methodType) ||
                                        PinCodeViewManager.IsValidPINType4Setup(methodType))
                                        {
                                            SSOLogger.Info("PIN action from my account or PIN setup, show PIN Setup with password verificaiotn");
                                            this.ShowPinSetupPopup(PINCodeReplyEventH, methodType, acc, true);
                                            return;
                                        }

                                        SSOLogger.Info("Max PIN Verify failed, then start password verification");
                                        LaunchVerification(PINCodeReplyEventH, methodType, acc, this.appControl);
                                    }
                                    else 
                                    {
                                        PINCodeReplyEventH?.Invoke(ev, "");
                                    }
                                });
                        }, ExitType.SwitchToA);
                    return;
                }
                else if (exitType == ExitType.KEYBACK
                    && PinCodeViewManager.IsValidPINType4MyAccount(methodType))
                {
                    // workflow: from my account PIN menu
                    PageManager.Instance.ClearStack(NavigateInfo.PartialLevel);
                }
                else
                {
                    PageManager.Instance.Back(null, ExitType.SwitchToA);
                }

                // Reached only by exit types that were not handled and returned from above.
                PINCodeReplyEventH?.Invoke(exitType, "");
            };

            this.Partial_RootLayout?.UpdateLayout();
            SSOLogger.End();
        }

        public override void PauseView()
        {
            SSOLogger.Start("PINVerify popup focus lost ");
            // A KPI event is logged before navigating back.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.CUSTOMER_NOT_VERIFIED, "button_name=NA");

            PageManager.Instance.Back(
                (ev, re) =>
                {
                    SSOLogger.Info("PINVerify Popup Back");
                }, ExitType.KEYBACK);

            // The opener hears KEYBACK after the Back request has been made.
            this.pageExitCB?.Invoke(ExitType.KEYBACK, "");
            SSOLogger.End();
        }
    }
}
