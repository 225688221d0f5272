/*
 * Runs the PIN setup step of the PIN code module inside a partial page. When Param2 is true, it
 * first has the Verification launcher check the password. _RenderView unpacks the method type, the
 * verify flag, the account and the app-control args, then shows the popup either at once or from
 * the verification callback. The popup's ActionAfterPinSetup goes to PINEventInvokeAndHide, which
 * stores the PIN on SwitchToB, leaves the page and passes the exit type on to the opener.
 * PauseView treats losing focus like the back key.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.Applications;
using MyAccountTextResources;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.PageManager;
using CSAccount.Common_Util.Views;
using CSAccount.Common_Util.Widget;
using static CSAccount.Common_Util.AccountInfo;

using com.quavilor.tv.CSAccount.PinCode.Common;

namespace com.quavilor.tv.CSAccount.PinCode.Views.Views
{
    /// <summary>
    /// Partial page that shows the PIN setup popup, first asking for the password when Param2 is
    /// true, and reports the outcome to the opener through the page's ParamCB.
    /// </summary>
    // Registers the page for PageManager.Launch (pages are found by this attribute).
    [PageInfo(ModulePages.ePinSetup, ModuleLauncher.PinCode, PageTemplateType.Partial)]
    class PinCodeSetupPage : FluxPartialView
    {
        /// <summary>
        /// Created only in ShowSetupPopup, so it stays null when the page leaves before the popup
        /// is shown; _DestroyView disposes it.
        /// </summary>
        private CSAPinCodeSetUp pinSetUpPopup = null;
        /// <summary>
        /// Copied from ParamCB at the end of _RenderView; PauseView and PINEventInvokeAndHide use
        /// it to report to the opener.
        /// </summary>
        private PageExitCB pageExitCB = null;

        /// <summary>
        /// Decides whether the skip button is shown and whether KEYBACK clears the partial stack.
        /// </summary>
        private string methodType = null;
        private Account loginAccount = null;

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            SSOLogger.Start($"{navigateInfo}");
            bool isVerify = false;
            AppControlReceivedEventArgs appControl = null;

            // With no PageParam, no popup is shown and pageExitCB stays null.
            var param = navigateInfo?.PageParam;
            if (param != null)
            {
                this.methodType = param.Param1 as string;

                // Param2 counts only when it is a boxed bool; any other value leaves isVerify
                // false.
                if (param.Param2 is bool)
                {
                    isVerify = (bool)param.Param2;
                }

                if (param.Param3 is Account)
                {
                    this.loginAccount = param.Param3 as Account;
                }

                if (param.Param4 is AppControlReceivedEventArgs)
                {
                    appControl = param.Param4 as AppControlReceivedEventArgs;
                }

                if (isVerify)
                {
                    // Password verification runs with the account's PasswordYN as ExtInfo. If the
                    // launch status is not COMPLETE, only an error is logged: no popup is shown
                    // and the opener gets no callback.
                    if (ModuleLaunchStatus.COMPLETE != Modules.GetLauncher(ModuleLauncher.Verification)?.LauncherInner(new ModuleLauncherInput()
                    {
                        AccountId = this.loginAccount?.LoginId,
                        Page = ModulePages.PINCodeSetupPage,
                        AppControlArgs = appControl,
                        ExtInfo = this.loginAccount?.PasswordYN,
                        Data = methodType,
                        CB =
                        (res, info, appC) =>
                        {
                            // The popup appears only after verification returns COMPLETE; any
                            // other result leaves the page and reports SwitchToA to the opener.
                            if (res == Common_Data.COMPLETE)
                            {
                                this.ShowSetupPopup(methodType, param.ParamCB);
                            }
                            else
                            {
                                SSOLogger.Info("Verification failed, then exit PinCodeSetupPage");
                                // Add back to pass PageExitCB to the Back target when back to target page
                                PageManager.Instance.Back(null, ExitType.SwitchToA);
                                // The lambda captured param, so it calls ParamCB directly instead
                                // of the pageExitCB field.
                                param.ParamCB?.Invoke(ExitType.SwitchToA, "");
                            }
                        },
                    }))
                    {
                        SSOLogger.Err("launch failed");
                    }
                }
                else
                {
                    this.ShowSetupPopup(methodType, param.ParamCB);
                }

                this.pageExitCB = param.ParamCB;
            }

            SSOLogger.Start("ShowPIN");
        }

        protected override void _DestroyView()
        {
            SSOLogger.Start();
            this.pinSetUpPopup?.Dispose();
        }

        private void ShowSetupPopup(string methodType, PageExitCB pageExitCB)
        {
            SSOLogger.Start();

            // The skip button shows only when methodType passes neither IsValidPINType4MyAccount
            // nor IsValidPINType4Setup.
            this.pinSetUpPopup = new CSAPinCodeSetUp()
            {
                IsSkipBtnVisible = (!PinCodeViewManager.IsValidPINType4MyAccount(methodType)) && (!PinCodeViewManager.IsValidPINType4Setup(methodType)),
                ActionAfterPinSetup = PINEventInvokeAndHide,
            };
            // The popup is added to the partial layout before it is shown, so it appears inside
            // this page.
            this.Partial_RootLayout?.Add(this.pinSetUpPopup);
            this.pinSetUpPopup.ShowPinSetUpPopup(this.loginAccount?.FirstName);

            this.Partial_RootLayout?.UpdateLayout();
        }

        public override void PauseView()
        {
            SSOLogger.Start("PINSetup popup focus lost ");

            // A KPI event is logged before navigating back.
            SSOKPILog.Instance.SendEventLog(KPIEventCategory.CUSTOMER_NOT_FIND, "button_name=NA");

            PageManager.Instance.Back(
                (ev, re) =>
                {
                    SSOLogger.Info("PINSetup Popup Back");
                }, ExitType.KEYBACK);

            // The opener hears KEYBACK after the Back request has been made.
            this.pageExitCB?.Invoke(ExitType.KEYBACK, "");
            SSOLogger.End();
        }

        private void PINEventInvokeAndHide(ExitType eventType, string res)
        {
            SSOLogger.Start();

            // Only a SwitchToB result stores anything: res goes with the login id to
            // InitializePIN.
            if (eventType == ExitType.SwitchToB)
            {
                PinCodeManager.InitializePIN(this.loginAccount?.LoginId, res);
            }

            // Back key in a my-account flow clears the whole partial level; every other case goes
            // back one page with SwitchToA.
            if (eventType == ExitType.KEYBACK && PinCodeViewManager.IsValidPINType4MyAccount(methodType))
            {
                PageManager.Instance.ClearStack(NavigateInfo.PartialLevel);
            }
            else
            {
                PageManager.Instance.Back(null, ExitType.SwitchToA);
            }

            // The opener gets the event type with an empty string; res is never passed on.
            this.pageExitCB?.Invoke(eventType, "");
        }
    }
}
