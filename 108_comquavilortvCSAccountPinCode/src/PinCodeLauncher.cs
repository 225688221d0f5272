/*
 * Routes PIN-code requests to the PIN setup and verify pages, either from an in-app module call
 * (LauncherInner) or from another app's app-control launch (Launch). For a verification action,
 * Launcher fetches the user's info asynchronously. PerformLauncher then maps the action to a PIN
 * method type, and LaunchPIN chooses setup, verify or the lockout popup from the stored PIN and
 * its fail count. Static fields share the caller's app control, the method type and the launch
 * state across these static calls. Results go through OnReceivedAppExitReply, which replies to the
 * caller, disposes this launcher and exits the app.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using com.quavilor.tv.CSAccount.PinCode.Common;
using System;
using System.Linq;
using Tizen.Applications;

using static CSAccount.Common_Util.Common_Data;
using static CSAccount.Common_Util.SSOServerResponse;
using static CSAccount.Common_Util.SSOOpenAPI;
using static CSAccount.Common_Util.Widget.SSOLoading;


namespace com.quavilor.tv.CSAccount.PinCode
{
    [LauncherInfo(ModuleLauncher.PinCode)]
    public class PinCodeLauncher : ModuleLauncherBase
    {
        /// <summary>
        /// Set to Processing once Launcher has sent the user-info request and to Launched when
        /// LaunchPIN runs. Every reply and Dispose return it to Idle, and Dispose reads it to
        /// decide whether a cancel reply is still owed.
        /// </summary>
        public static PINLaunchSate eLaunchSate; //0-Idle, 1-Processing, 2-Launched
        public static ExitType emPINCodeBackEvent;
        /// <summary>
        /// The app control of the request being served. Launch and the InputPinPopup path set it,
        /// and every OnReceivedAppExitReply call replies through it.
        /// </summary>
        private static AppControlReceivedEventArgs appControl = null;
        /// <summary>
        /// Written by PerformLauncher just before it is passed to LaunchPIN.
        /// </summary>
        private static string PINMethodType;
        /// <summary>
        /// Holds the caller application id taken from the app control; the shown code only logs it.
        /// </summary>
        private static string LauncherAppId;

        #region Launcher public functions

        //This function is public because other modules need to call it to terminate CSAccount app.
        //If you change it, please ensure you've made right changes
        public static void OnTerminate(ExitType type, string res = "")
        {
            SSOLogger.Info("exittype : " + type.ToString() + " res: " + res);

            // res is only logged. Every termination answers the caller with the default cancel
            // response, then disposes and exits through OnReceivedAppExitReply.
            PINDefaultCancelReply();
        }
        #endregion

        #region Required functions by interface
        public PinCodeLauncher()
        {
            SSOLogger.Start("construct");
        }

        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input)
        {
            SSOLogger.Start(input?.ToString());

            // A null input or an empty AccountId skips every branch and reaches the final COMPLETE
            // without showing a page.
            if (input != null && !String.IsNullOrEmpty(input.AccountId))
            {
                if (input.Page == ModulePages.PinCodeSetup)
                {
                    AccountInfo.Account account = input.ExtInfo as AccountInfo.Account;
                    if (account != null)
                    {
                        // If the account already has a usable PIN, it must be verified before a
                        // new one is set. Otherwise setup opens directly with Param2 true.
                        bool existPincodeAndAvailable = PinCodeManager.CheckUserInfoPinSetup(account);
                        SSOLogger.Info(string.Format("Launch PIN for My Account PIN setting. isExistPincodeAndAvailable : {0}", existPincodeAndAvailable));

                        if (existPincodeAndAvailable)
                        { // If existPincode is true, need to verify Pin.
                            PageManager.Instance.Launch(ModulePages.PinCodeVerify, new PageParams { Param1 = SSO_PIN_METHOD_INTER_MYACCOUNT_E, Param3 = account });
                        }
                        else
                        {
                            PageManager.Instance.Launch(ModulePages.PinCodeSetupV4, new PageParams { Param1 = SSO_PIN_METHOD_INTER_MYACCOUNT_E, Param2 = true, Param3 = account });
                        }

                        return ModuleLaunchStatus.COMPLETE;
                    }
                    else
                    {
                        return ModuleLaunchStatus.ERRORPARAM;
                    }

                }
                else if (input.Page == ModulePages.SignInDonePin)
                {
                    AccountInfo.Account account = input.ExtInfo as AccountInfo.Account;
                    if (account != null)
                    {
                        SSOLogger.Info("Launch PIN Setup for SigninDone");
                        // After sign-in, any stored PIN and fail count are cleared so that setup
                        // starts fresh. The page result is forwarded to the caller's CB as a
                        // string, with a null app control.
                        PinCodeManager.ResetPinAndCount(account.LoginId);
                        PageManager.Instance.Launch(ModulePages.PinCodeSetupV4, new PageParams
                        {
                            Param1 = SSO_PIN_METHOD_INTER_SIGNINDONE_E,
                            Param2 = false,
                            Param3 = account,
                            ParamCB =(e,v)=>input.CB?.Invoke(e.ToString(), v, null)
                        });

                        return ModuleLaunchStatus.COMPLETE;
                    }
                    else
                    {
                        return ModuleLaunchStatus.ERRORPARAM;
                    }
                }
                else if (input.Page == ModulePages.InputPinPopup)
                {
                    SSOLogger.Info("Launch for other app verification by API");
                    // Stored before validation so that later replies from the PIN pages reach the
                    // requesting app.
                    appControl = input.AppControlArgs;

                    // An unrecognised action returns SKIP rather than ERRORPARAM.
                    if (!PinCodeViewManager.IsValidVerificationAction(input.Data))
                    {
                        return ModuleLaunchStatus.SKIP;
                    }

                    // Launcher repeats this lookup, but failing here returns ERRORPARAM before any
                    // loading view is shown.
                    AccountInfo.Account currentAccount = AccountInfo.GetCurrentAccountInfo(input.AccountId, true);
                    if (currentAccount == null)
                    {
                        return ModuleLaunchStatus.ERRORPARAM;
                    }
                    // True only means the user-info request was sent. The page is chosen later in
                    // its callback, and no callback is passed along.
                    if (!Launcher(input.Data, input.AccountId, null))
                    {
                        return ModuleLaunchStatus.ERRORPARAM;
                    }

                }
            }
            // Also returned for pages this launcher does not handle.
            return ModuleLaunchStatus.COMPLETE;
        }

        public override void Dispose(OnLauncherCB cb)
        {
            SSOLogger.Start("Dispose");

            // A dispose while the user-info request is still pending would otherwise leave the
            // caller without any reply.
            if (eLaunchSate == PINLaunchSate.Processing)
            {
                PINDefaultCancelReply();
            }

            if (IsLoadingShow)
            {
                HideLoadingView();
            }

            // Clears PIN state and sets Idle, so a later launch starts from a clean state.
            PinCodeManager.ResetAll();

            eLaunchSate = PINLaunchSate.Idle;

            base.Dispose(cb);

            SSOLogger.End();
        }

        #endregion

        public static void AppErrorExit(string strMessage)
        {
            SSOLogger.Err(strMessage);
            // Exits the app without sending any reply to the caller.
            SSOUtil.AppExit();
        }

        //For internal call
        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start("PIN Launch and Window.Instance.SetOpaqueState(false)");
            // Makes the window non-opaque, so the PIN UI is drawn over whatever lies beneath it.
            Tizen.NUI.Window.Instance.SetOpaqueState(false);
            appControl = e;

            PageManager.Instance.SetInputValue(e);

            if (e != null)
            {
                // The account comes from the current login, not from the app-control data.
                string currentAccountId = AccountInfo.GetLoginId();

                // A KEY_ACTION extra selects the verification flow. Without it, KEY_PAGE names a
                // page to open directly with no account.
                if (e.ReceivedAppControl?.ExtraData.TryGet(KEY_ACTION, out string strVERIFYAction) == true)
                {
                    // Recorded only for logging.
                    LauncherAppId = e?.ReceivedAppControl?.CallerApplicationId;
                    SSOLogger.Info("LauncherApp name: " + LauncherAppId);
                    if (!PinCodeViewManager.IsValidVerificationAction(strVERIFYAction))
                    {
                        AppErrorExit("Failed to launch PIN");
                    }


                    if (!Launcher(strVERIFYAction, currentAccountId))
                    {
                        AppErrorExit("Failed to launch PIN");
                        return;
                    }
                }
                else
                {
                    string strBundlePageValue = string.Empty;
                    // Any value other than the two page names below opens nothing and sends no
                    // reply.
                    e.ReceivedAppControl?.ExtraData.TryGet(KEY_PAGE, out strBundlePageValue);
                    SSOLogger.Info("Debug page " + strBundlePageValue);

                    // Compared with nameof, so the extra must equal the enum member name exactly,
                    // e.g. "PinCodeSetupV4".
                    if (strBundlePageValue == nameof(ModulePages.PinCodeSetupV4))
                    {
                        PageManager.Instance.Launch(ModulePages.PinCodeSetupV4, new PageParams { Param1 = SSO_PIN_METHOD_SETUP_E, Param2 = false, Param3 = null,
                            ParamCB = (ev, res) => OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ev), appControl)});
                    }
                    else if (strBundlePageValue == nameof(ModulePages.PinCodeVerify))
                    {
                        PageManager.Instance.Launch(ModulePages.PinCodeVerify, 
                            new PageParams { Param1 = SSO_PIN_METHOD_SETUP_NACCOUNT_E, Param3 = null,
                            ParamCB = (ev, res) => OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ev), appControl)});
                    }
                }
            }
        }

        /// <summary>
        /// Checks the id, seeds a display name, shows the loading view and requests user info. The
        /// PIN page is chosen inside the request callback, so the return value only reports whether
        /// the request was sent.
        /// </summary>
        private static bool Launcher(string verifyAction, string accountId, OnLauncherCB callback = null)
        {
            SSOLogger.Start();

            if (String.IsNullOrEmpty(accountId))
            {
                SSOLogger.Err("PINLauncher, account id is empty");
                return false;
            }

            var currentAccount = AccountInfo.GetCurrentAccountInfo(accountId, true);
            if (currentAccount == null)
            {
                /* Can not go through */
                SSOLogger.Err("Cannot get account info from wrapper");
                return false;
            }

            //default givenName
            string[] emailArray = accountId.Split("@");
            // Default name is the text before the first "@"; an id with no "@" is used whole.
            currentAccount.FirstName = emailArray[0];
            SSOLogger.Info("default givenName : " + currentAccount.FirstName);

            ShowLoadingView();

            RequestManager.GetUserInfo(currentAccount, (cb, obj, ret) =>
            {
                var adduserinfoRes = obj;
                var userInfo = string.Empty;

                SSOLogger.Info(adduserinfoRes);

                // Transport-level failures show the network error popup. Closing it terminates
                // with NetworkErrorPageFlagExit, and PerformLauncher is not reached.
                if (HTTPREQUEST_NETWORKERROR == adduserinfoRes || HTTPREQUEST_INVALIDOPERATION == adduserinfoRes || HTTPREQUEST_ARGUMENTNULL == adduserinfoRes)
                {
                    SSOPopupUtil.HandleNetworkError(null, (backType, popupInfo) => OnTerminate(ExitType.NetworkErrorPageFlagExit));
                    return;
                }

                HideLoadingView();

                // Server values replace the defaults only when the response parses and Stat is
                // "ok". If the server's FirstName is empty, the name taken from the id is kept.
                var userInfoReponse = UserInfoV4Response.GetResult(adduserinfoRes);
                if (ACCOUNTINFO_PARSEERROR != adduserinfoRes && userInfoReponse != null)
                {
                    //check stat and result code
                    if (userInfoReponse.Stat == "ok")
                    {
                        currentAccount.PasswordYN = userInfoReponse.PasswordYN;
                        if (!string.IsNullOrEmpty(userInfoReponse.FirstName))
                        {
                            currentAccount.FirstName = userInfoReponse.FirstName;
                            SSOLogger.Err("givenName is set to " + currentAccount.FirstName);
                        }
                    }
                };

                // Reached even when parsing failed, so the PIN flow continues with default account
                // data.
                PerformLauncher(verifyAction, currentAccount);
            });

            // Set after the request is sent, while the callback is still pending.
            eLaunchSate = PINLaunchSate.Processing;

            return true;
        }

        /// <summary>
        /// Returns true only when the action is valid, maps to a valid PIN type other than reset,
        /// and LaunchPIN has run. The reset action clears the PIN and fail count and returns false.
        /// On false, the last message stored in errorReason is logged.
        /// </summary>
        public static bool PerformLauncher(string strVERIFYAction, AccountInfo.Account currentAccount)
        {
            SSOLogger.Start();

            bool result = false;
            string errorReason = string.Empty;
            string strPINMethodType = string.Empty;

            errorReason = "PIN_TYPE value is empty";

            errorReason = string.Format("LAUNCH_TYPE: Verification, ACTION: [{0}].", strVERIFYAction);

            // errorReason is rewritten at each step, so the log names the last stage reached
            // before failing.
            if (!string.IsNullOrEmpty(strVERIFYAction) && PinCodeViewManager.IsValidVerificationAction(strVERIFYAction))
            {
                strPINMethodType = PinCodeViewManager.ActionType2PinType(strVERIFYAction);

                string accountId = AccountInfo.GetLoginId();
                errorReason = string.Format("Input accountId not match loginedId: {0}.", accountId);


                PINMethodType = strPINMethodType;

                SSOLogger.Info(string.Format("PinCodeType: {0}", strPINMethodType));

                if (strPINMethodType.Equals(SSO_PIN_METHOD_RESET_E))
                {
                    errorReason = string.Format("Pin Code Reset");
                    // A reset only clears stored data and opens no page.
                    PinCodeManager.ResetPinAndCount(currentAccount.LoginId);

                }
                else
                {
                    errorReason = string.Format("Pin Code Action is wrong type, {0}", strPINMethodType);
                    if (PinCodeViewManager.IsValidPINType(strPINMethodType))
                    {
                        result = LaunchPIN(PINMethodType, currentAccount);
                    }
                }
            }

            if (!result)
            {
                SSOLogger.Err(errorReason);
            }

            return result;
        }

        private static void LaunchPinSetup(string methodType, AccountInfo.Account currentAccount, bool forceVerify)
        {
            // Param2 carries forceVerify. Whatever the page returns is sent back to the caller as
            // the RESPONSE text.
            PageManager.Instance.Launch(ModulePages.PinCodeSetupV4,
                new PageParams
                {
                    Param1 = methodType,
                    Param2 = forceVerify,
                    Param3 = currentAccount,
                    ParamCB = (ev, res) => OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ev), appControl)
                });
        }

        private static void LaunchPinVerify(string methodType, AccountInfo.Account currentAccount)
        {
            // Verify pages carry no Param2; the page's exit type becomes the caller's RESPONSE.
            PageManager.Instance.Launch(ModulePages.PinCodeVerify,
                new PageParams
                {
                    Param1 = methodType,
                    Param3 = currentAccount,
                    ParamCB = (ev, res) => OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ev), appControl)
                });
        }

        /// <summary>
        /// Decision table: a usable PIN with a fail count below PINCODE_CHECK_7_TIMES is verified.
        /// A PIN whose fail count has reached that threshold gets the lockout popup on verify
        /// types. No PIN means setup. Always returns true, even when methodType matches no branch
        /// and nothing is shown.
        /// </summary>
        public static bool LaunchPIN(string methodType, AccountInfo.Account currentAccount)
        {
            SSOLogger.Start($"methodType : {methodType}, accountId : {currentAccount},");
            eLaunchSate = PINLaunchSate.Launched;

            var failCount = PinCodeManager.GetPinCodeCheckCount(currentAccount.LoginId);
            var isHasPincode = PinCodeManager.IsSsoHasPincode(currentAccount.LoginId);

            // Example: with a PIN stored and a fail count equal to the threshold,
            // existPincodeAndAvailable is false and isMoreThanSeven is true.
            bool existPincodeAndAvailable = isHasPincode && PINCODE_CHECK_7_TIMES > failCount;
            bool isMoreThanSeven = PINCODE_CHECK_7_TIMES <= failCount;

            /* New PIN Setup*/
            if (methodType == SSO_PIN_METHOD_SSO_RESET_SETUP_E)
            {
                // An SSO reset setup always opens plain setup without forced verification.
                LaunchPinSetup(methodType, currentAccount, false);
            }
            else if (methodType == SSO_PIN_METHOD_SETUP_E || methodType == SSO_PIN_METHOD_SETUP_NACCOUNT_E)
            {
                // Setup types verify an existing usable PIN first. A missing or locked PIN falls
                // to setup with forceVerify true.
                if (existPincodeAndAvailable)
                {
                    LaunchPinVerify(methodType, currentAccount);
                }
                else
                {
                    LaunchPinSetup(methodType, currentAccount, true);
                }
            }
            else if (methodType == SSO_PIN_METHOD_SETUP_HIGH_E)
            {
                // High-level setup always opens setup with forceVerify true, whatever PIN state
                // exists.
                LaunchPinSetup(methodType, currentAccount, true);
            }
            else if (PinCodeViewManager.IsValidPINType4Verify(methodType))
            {
                if (existPincodeAndAvailable)
                {
                    LaunchPinVerify(methodType, currentAccount);
                }
                else if (isHasPincode && isMoreThanSeven)
                {
                    // A stored PIN that reached the fail threshold cannot be verified, so the user
                    // must choose an alternative in the popup.
                    PinCodeViewManager.ShowMoreThanSevenPopup((ev, res) =>
                    {
                        if (ev == ExitType.NoPasswordPagePin)
                        {
                            SSOLogger.Info("Launch password verification");
                            // Hands off to the Verification module, passing PasswordYN as ExtInfo
                            // and the PIN method type as Data.
                            if (Modules.GetLauncher(ModuleLauncher.Verification)?.LauncherInner(new ModuleLauncherInput
                            {
                                AccountId = currentAccount.LoginId,
                                AppControlArgs = appControl,
                                ExtInfo = currentAccount.PasswordYN,
                                Data = methodType,
                                CB = (result, info, appC) =>
                                {
                                    // Password verification ending in COMPLETE or LOGINDONE is
                                    // reported as EmailVerficationDone. Any other result is
                                    // reported as ResponseCodeFail.
                                    if (result == COMPLETE || result == LOGINDONE)
                                    {
                                        OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ExitType.EmailVerficationDone), appControl);
                                    }
                                    else
                                    {
                                        OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ExitType.ResponseCodeFail), appControl);
                                    }
                                }
                            }) != ModuleLaunchStatus.COMPLETE)
                            {
                                // A missing Verification launcher yields null, which is also not
                                // COMPLETE, so the caller still gets ResponseCodeFail.
                                OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ExitType.ResponseCodeFail), appControl);
                            }
                        }
                        else
                        {
                            // Any other popup exit type is passed back to the caller unchanged.
                            OnReceivedAppExitReply(PIN_COMPLETE, string.Format("{0}", ev), appControl);
                        }
                    });
                }
                else
                {
                    // Only reached when no PIN is stored, because a stored PIN below the threshold
                    // takes the first branch.
                    LaunchPinSetup(methodType, currentAccount, true);
                }
            }
            return true;
        }


        /* Launcher Internal functions */
        private static void PINDefaultCancelReply()
        {
            SSOLogger.Start();

            // Cancellation always reports EmailVerficationError as the response.
            string strLastPinCodeMovedMenu = string.Format("{0}", ExitType.EmailVerficationError);
            SSOLogger.Info(string.Format("PIN Code response string {0}", strLastPinCodeMovedMenu));

            OnReceivedAppExitReply(PIN_COMPLETE, strLastPinCodeMovedMenu, appControl);
        }

        private static void OnReceivedAppExitReply(string result, string response, AppControlReceivedEventArgs evArg)
        {
            SSOLogger.Start(" result : " + result + ", response : " + response);
            // Set before Dispose is called below, so Dispose sees Idle and does not send a second
            // cancel reply through this same method.
            eLaunchSate = PINLaunchSate.Idle;
            try
            {
                AppControl reply = new AppControl();
                // The reply always uses Succeeded; success or failure is carried in the RESPONSE
                // text.
                AppControlReplyResult replyRes = AppControlReplyResult.Succeeded; // 0

                reply.ExtraData.Add(RESULT, result);
                reply.ExtraData.Add(RESPONSE, response);

                SSOLogger.Info(string.Format("ExtraData {0}", reply.ExtraData));

                // A null evArg throws here and is caught below, so disposal and exit still run
                // without a reply.
                evArg.ReceivedAppControl?.ReplyToLaunchRequest(reply, replyRes);
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message);
                SSOLogger.Err(ex.StackTrace);
            }

            // Tears down launcher state before the process exits, whether or not the reply was
            // sent.
            Modules.GetLauncher(ModuleLauncher.PinCode)?.Dispose(null);
            SSOUtil.AppExit();
            SSOLogger.End();

        }

    }
}
