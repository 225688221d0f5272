/*
 * Runs account verification, either from an app-control launch through Launch or from another
 * module through LauncherInner. Launch reads the page, account id and action from the app
 * control's extra data. It routes SSO switch-account requests by the payload guid, and otherwise
 * offers the request to the PIN-code module before falling back to LauncherInner. LauncherInner
 * stores the reply callback and fetches user info asynchronously, and OnCheckUserInfoReady then
 * opens a password or passcode page or shows an error popup. Popups and pages get OnTerminate as
 * their exit callback, which maps the exit type to a result string for the saved callback.
 */
using System;
using Tizen.Applications;
using CSAccount.Common_Util;
using Tizen.NUI;
using Tizen.Security.SecureRepository;
using static CSAccount.Common_Util.PageManager;
using MyAccountTextResources.MyAccountTextResources;
using Tizen.Messaging.Push;
using CSAccount.Common_Util.Widget;
using Widget = CSAccount.Common_Util.Widget;

namespace com.quavilor.tv.CSAccount.Verification
{
    /// <summary>
    /// The callback, app control and launcher app are static fields, so a later launch overwrites
    /// what an earlier one stored.
    /// </summary>
    [LauncherInfo(ModuleLauncher.Verification)]
    public class VerificationLauncher : ModuleLauncherBase
    {
        /// <summary>
        /// Maps TYPE_EXIT to EXIT, TYPE_COMPLETE to COMPLETE and TYPE_LOGIN_DONE to LOGINDONE;
        /// STATUS_NETWORK_ERROR and any other type give ERROR, and a null res becomes empty.
        /// </summary>
        private void OnTerminate(ExitType type, string res = "")
        {
            SSOLogger.Info("exittype : " + type.ToString() + " res: " + res);
            string errorReason = Common_Data.ERROR;
            res = res == null ? "" : res;
            if (type == ExitType.TYPE_EXIT)
            {
                errorReason = Common_Data.EXIT;
            }
            else if (type == ExitType.STATUS_NETWORK_ERROR)
            {
                errorReason = Common_Data.ERROR;
            }
            else if (type == ExitType.TYPE_COMPLETE)
            {
                errorReason = Common_Data.COMPLETE;
            }
            else if (type == ExitType.TYPE_LOGIN_DONE)
            {
                errorReason = Common_Data.LOGINDONE;
            }

            // Nothing is reported if LauncherInner stored no callback; appControl lets
            // OnVerificationWithReplyCB answer the request that started the launch.
            verifyCBForLauncherInner?.Invoke(errorReason, res, appControl);
        }
        /// <summary>
        /// Perform SSO LauncherInner verification task
        /// </summary>
        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input)
        {
            SSOLogger.Start(string.Format("{0}", input));
            // A null input or an empty AccountId returns ERRORPARAM before any static state is
            // changed.
            if (input != null && !string.IsNullOrEmpty(input.AccountId))
            {
                // Stored before any branch so OnTerminate can report through it later; a null CB
                // replaces an earlier callback.
                verifyCBForLauncherInner = input.CB;
                string verifyType = input.Data;
                // A non-empty ExtInfo skips the user-info request: "Y" opens the password page and
                // anything else opens the passcode page, marked external, while strLauncherApp and
                // appControl keep their earlier values.
                if (input.ExtInfo is string extInfo && !string.IsNullOrEmpty(extInfo))
                {
                    LaunchVerificationMethod("Y" == extInfo, verifyType, true);
                    return ModuleLaunchStatus.COMPLETE;
                }
                string inputId = input.AccountId;
                SSOLogger.Start(verifyType + ", " + inputId);
                IsLaunchInternal = true;
                if (string.IsNullOrEmpty(inputId))
                {
                    SSOLogger.Err("Account id is empty : ");
                    return ModuleLaunchStatus.ERRORPARAM;
                }

                // Defaults to this app's name, which IsNeededToast treats as no-toast, unless a
                // caller id from the app control replaces it.
                strLauncherApp = Common_Data.CSACCOUNTAPPNAME;

                bool accountListPage = false;
                // For the three switch-account actions the account lookup gets false instead of
                // true as its second argument; only the API switch also sets checkToken.
                if (verifyType == Common_Data.KEY_SWITCHACCOUNT_ACCOUNTLIST || verifyType == Common_Data.KEY_SWITCHACCOUNT
                    || verifyType == Common_Data.KEY_SWITCHACCOUNT_BY_API)
                {
                    accountListPage = true;
                }

                bool checkToken = (verifyType == Common_Data.KEY_SWITCHACCOUNT_BY_API);

                AccountInfo.Account accountInfo = AccountInfo.GetCurrentAccountInfo(inputId, !accountListPage, checkToken);
                if (accountInfo == null)
                {
                    SSOLogger.Err("Cannot get account info from wrapper");
                    return ModuleLaunchStatus.ERRORPARAM;
                }
                // When present, the app control replaces the stored one and its caller id becomes
                // the launcher app; a null caller id keeps the default name.
                if (input.AppControlArgs != null)
                {
                    appControl = input.AppControlArgs;
                    strLauncherApp = input.AppControlArgs.ReceivedAppControl?.CallerApplicationId ?? Common_Data.CSACCOUNTAPPNAME;
                    SSOLogger.Info(" inputId: " + inputId + " verificationType: " + strLauncherApp);
                    PageManager.Instance.SetInputValue(input.AppControlArgs);
                }

                // OnCheckUserInfoReady hides this view on every branch except the network-error
                // one.
                Widget.SSOLoading.ShowLoadingView();
                RequestManager.GetUserInfo(accountInfo, (string v1, string responseStr, int v2) =>
                {
                    // Only the response string is used; errors are handled locally unless the
                    // caller is the account list page, where a server error goes straight to
                    // OnTerminate.
                    OnCheckUserInfoReady(responseStr, verifyType, input.Page != ModulePages.AccountList);
                }
                );
                // RUNNING tells the caller the result arrives later through the stored callback.
                return ModuleLaunchStatus.RUNNING;
            }
            return ModuleLaunchStatus.ERRORPARAM;
        }
        /// <summary>
        /// Launch verification according to appControl.
        /// </summary>
        /// <param name="e">appControl</param>
        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start("");
            IsLaunchInternal = false;
            appControl = e;

            // Without extra data nothing is launched and the app is not exited here.
            if (e == null || e.ReceivedAppControl == null || e.ReceivedAppControl.ExtraData == null)
            {
                return;
            }

            string strValuePage = string.Empty;
            bool hasPage = e.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_PAGE, out strValuePage);

            // A launch from any app other than the SSO app makes the window non-opaque.
            if (e.ReceivedAppControl.CallerApplicationId != Common_Data.SSOAPPNAME) {
                Window.Instance.SetOpaqueState(false);
            }

            // The SSO account-switch page carries the account in a payload instead of an account
            // id; a missing payload, or one with no guid, exits the app.
            if (hasPage && strValuePage == Common_Data.SSO_ACCOUNT_SWITCH_PAGE_E)
            {
                SSOLogger.Info("launched by sso API : page: " + strValuePage);
                string strValuePayload = string.Empty;
                if (e.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_DATA, out strValuePayload) && !string.IsNullOrEmpty(strValuePayload))
                {
                    if (!LauncherForAPISwitchAccount(e, strValuePayload, OnVerificationWithReplyCB))
                    {
                        SSOLogger.Err("Fail to LauncherForAPISwitchAccount");
                        SSOUtil.AppExit(false);
                    }
                }
                else
                {
                    SSOLogger.Err("no payload when switch account by SSO_ACCOUNT_SWITCH_PAGE_E");
                    SSOUtil.AppExit(false);
                }
            }
            else
            {
                string inputId = string.Empty;
                e?.ReceivedAppControl?.ExtraData.TryGet(Common_Data.KEY_ACCOUNT_ID, out inputId);
                if (!string.IsNullOrEmpty(inputId))
                {
                    string verifyType = string.Empty;
                    e?.ReceivedAppControl?.ExtraData.TryGet(Common_Data.KEY_ACTION, out verifyType);

                    SSOLogger.Info("verificationAction: " + verifyType);
                    SSOLogger.Info("PinCodeLauncher: verificationAction: " + verifyType);

                    // The PIN-code module sees the request first: SKIP means normal verification
                    // runs, ERRORPARAM exits, and any other status leaves the flow to that module.
                    IModuleLauncher launcher = Modules.GetLauncher(ModuleLauncher.PinCode);
                    if (launcher != null)
                    {
                        ModuleLaunchStatus launchStatus = launcher.LauncherInner(new ModuleLauncherInput { AccountId = inputId, Data = verifyType, Page = ModulePages.Verification, AppControlArgs = e });
                        if (launchStatus == ModuleLaunchStatus.SKIP)
                        {
                            // Any action other than a plain account switch is cleared, so
                            // LauncherInner treats it as normal verification;
                            // KEY_SWITCHACCOUNT_ACCOUNTLIST, for example, becomes empty here.
                            if (verifyType != (Common_Data.KEY_SWITCHACCOUNT))
                            {
                                verifyType = string.Empty;
                            }
                            if (!Launcher(e, inputId, OnVerificationWithReplyCB, verifyType))
                            {
                                SSOLogger.Err("Fail to launch Verification");
                                SSOUtil.AppExit(false);
                            }
                        }
                        else if (launchStatus == ModuleLaunchStatus.ERRORPARAM)
                        {
                            SSOLogger.Err("Fail to launcher of PIN Code verify");
                            SSOUtil.AppExit(false);
                        }
                    }
                    else
                    {
                        // Same fallback as the SKIP case, used when GetLauncher returns null.
                        if (verifyType != (Common_Data.KEY_SWITCHACCOUNT))
                        {
                            verifyType = string.Empty;
                        }
                        if (!Launcher(e, inputId, OnVerificationWithReplyCB, verifyType))
                        {
                            SSOLogger.Err("Fail to launch Verification");
                            SSOUtil.AppExit(false);
                        }
                    }
                }
                else
                {
                    SSOLogger.Err("Account ID is empty");
                    SSOUtil.AppExit(false);
                }
            }
        }
        /// <summary>
        /// Replies with result and response in extra data, always as Succeeded, then exits; an
        /// empty response is replaced by the result, so result R with response "" sends R under
        /// both keys.
        /// </summary>
        private void OnVerificationWithReplyCB(string result, string response, AppControlReceivedEventArgs e)
        {
            SSOLogger.Start(" result: [" + result + "] response: [" + response + "]");
            var reply = new AppControl();
            var replyResult = AppControlReplyResult.Succeeded;

            if (string.IsNullOrEmpty(response))
            {
                response = result;
            }

            reply.ExtraData.Add(Common_Data.RESULT, result);
            reply.ExtraData.Add(Common_Data.RESPONSE, response);
            SSOLogger.Info(string.Format("ExtraData {0}", reply.ExtraData));

            // A null app control skips the reply, but the app still exits below.
            e?.ReceivedAppControl?.ReplyToLaunchRequest(reply, replyResult);
            SSOLogger.End("");
            SSOUtil.AppExit(false);
        }

        private bool LauncherForAPISwitchAccount(AppControlReceivedEventArgs e, string payload, OnLauncherCB cb)
        {
            SSOLogger.Start(payload ?? "");
            // The parsed request's guid serves as the account id with the API switch action; a
            // null parse result or empty guid returns false, so Launch exits.
            SSORequest ssoRequestPayload = SSORequest.GetResult(payload);
            if (string.IsNullOrEmpty(ssoRequestPayload?.guid))
            {
                return false;
            }
            return Launcher(e, ssoRequestPayload.guid, cb, Common_Data.KEY_SWITCHACCOUNT_BY_API);
        }

        /// <summary>
        /// Returns false only when LauncherInner reports ERRORPARAM, so the caller can exit on that
        /// failure.
        /// </summary>
        private bool Launcher(AppControlReceivedEventArgs e, string inputId, OnLauncherCB cb, string verificationType = "")
        {
            SSOLogger.Start("");

            // The callback travels in the input so OnTerminate can reply later; RUNNING and
            // COMPLETE both count as success.
            ModuleLaunchStatus status = LauncherInner(new ModuleLauncherInput { AccountId = inputId, Data = verificationType, CB = cb, AppControlArgs = e });

            return status != ModuleLaunchStatus.ERRORPARAM;
        }

        public static bool IsLaunchInternal = false;
        /// <summary>
        /// Caller app id of the current launch, read by IsNeededToast when a verification page
        /// opens.
        /// </summary>
        private static string strLauncherApp = string.Empty;
        private static AppControlReceivedEventArgs appControl = null;
        /// <summary>
        /// Set by LauncherInner and invoked by OnTerminate with the mapped result.
        /// </summary>
        private static OnLauncherCB verifyCBForLauncherInner = null;

        /// <summary>
        /// Returns false when the launcher is the SSO app, this app or the PIN application, or the
        /// action is a my-account or switch-account one other than the API switch; an internal
        /// launch keeps strLauncherApp at this app's name and so gets no toast.
        /// </summary>
        private static bool IsNeededToast(string launcherApp, string verifyType)
        {
            bool bNeedToast = true;
            if (Common_Data.SSOAPPNAME == launcherApp || Common_Data.CSACCOUNTAPPNAME == launcherApp
                || Common_Data.SSO_PIN_METHOD_MYACCOUNT_E == verifyType || Common_Data.KEY_ACCESS_MYACCOUNT == verifyType
                || Common_Data.KEY_SWITCHACCOUNT == verifyType || Common_Data.KEY_SWITCHACCOUNT_ACCOUNTLIST == verifyType
                || Common_Data.SSO_PIN_METHOD_INTER_MYACCOUNT_E == verifyType || Common_Data.SSO_ACCOUNT_PIN_APPLICATION_ID == launcherApp)
            {
                SSOLogger.Info("No need show toast after verification.");
                bNeedToast = false;
            }

            return bNeedToast;
        }
        private void LaunchVerificationMethod(bool isPassword, string verifyType, bool isExternal = false)
        {
            SSOLogger.Start("");
            // The page gets the toast flag, action, external flag and stored app control, with
            // OnTerminate as its exit callback.
            var verificationPageParameters = new PageParams
            {
                Param1 = IsNeededToast(strLauncherApp, verifyType),
                Param2 = verifyType,
                Param3 = isExternal,
                Param4 = appControl,
                ParamCB = new PageExitCB(OnTerminate)
            };

            if (isPassword)
            {
                PageManager.Instance.Launch(ModulePages.Verification, verificationPageParameters);
            }
            else
            {
                PageManager.Instance.Launch(ModulePages.PasscodeVerification, verificationPageParameters);
            }
            SSOLogger.End("");
        }

        /// <summary>
        /// Parse errors and server failures set errMessage for the popup at the end; a network
        /// error shows its own popup and returns, and an ok status opens the verification page.
        /// </summary>
        private void OnCheckUserInfoReady(string response, string verifyType, bool handleErrorLocal = true)
        {
            SSOLogger.Start(response + " " + verifyType);
            string errMessage = string.Empty;
            SSOLogger.Info(response);
            if (Common_Data.ACCOUNTINFO_PARSEERROR == response)
            {
                Widget.SSOLoading.HideLoadingView();
                SSOLogger.Err("No Account Signin from SSO Wrapper");
                // The fixed code 8888 fills the placeholder of the server-error message.
                errMessage = string.Format(Resources.TV_SID_MIX_UNABLE_CONNECT_QUAVILOR_SERVER, string.Format("{0}", 8888));
            }
            else if (Common_Data.HTTPREQUEST_NETWORKERROR == response)
            {
                // Closing the network popup exits with TYPE_EXIT; the loading view is not hidden
                // on this branch.
                Widget.SSOPopupUtil.HandleNetworkError(null, (PopupBackEventType backType, PopupView popupInfo) =>
                {
                    OnTerminate(ExitType.TYPE_EXIT);
                });
                return;
            }
            else
            {
                Widget.SSOLoading.HideLoadingView();

                try
                {
                    SSOServerResponse.UserInfoV4Response userInfoResult = SSOServerResponse.ResponseBase<SSOServerResponse.UserInfoV4Response>.GetResult(response);

                    if (userInfoResult != null)
                    {
                        if ("ok" == userInfoResult.Stat)
                        {
                            SSOLogger.Err("Get OK info from server");
                            // PasswordYN "Y" picks the password page; any other value, including
                            // null, picks the passcode page.
                            LaunchVerificationMethod("Y" == userInfoResult.PasswordYN, verifyType, false);
                            return;
                        }
                        else
                        {
                            if (!handleErrorLocal)
                            {
                                // For the account list page, the server error code becomes the
                                // response and OnTerminate reports ERROR without a popup.
                                OnTerminate(ExitType.STATUS_NETWORK_ERROR, userInfoResult.Error?.Code ?? "");
                                return;
                            }
                            else
                            {
                                SSOLogger.Err("Get error info from server : " + userInfoResult.Error?.Msg);

                                errMessage = string.Format(Resources.TV_SID_MIX_UNABLE_CONNECT_QUAVILOR_SERVER, userInfoResult.Error?.Code);

                                // Code 116 with an empty DeviceInfo.Atoken gets a different
                                // message from the coded one.
                                if (userInfoResult.Error?.Code == "116" && string.IsNullOrEmpty(DeviceInfo.Atoken))
                                {
                                    errMessage = Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH;
                                }
                            }
                        }
                    }
                    else
                    {
                        SSOLogger.Err("Get null result from server");
                        errMessage = Resources.TV_UNABLE_CONNECT_SERVER_TRY_MSG;
                    }
                }
                catch (Exception e)
                {
                    // A parse exception is logged by type only and shows the generic retry
                    // message.
                    SSOLogger.Err(e.GetType().ToString());
                    errMessage = Resources.TV_UNABLE_CONNECT_SERVER_TRY_MSG;
                }
            }

            // Closing the error popup exits with TYPE_EXIT, which reports EXIT rather than ERROR
            // to the callback; an empty message exits at once.
            if (errMessage != string.Empty)
            {
                Widget.PopupView popup = new Widget.PopupView(PopupLevel.Level2);
                popup.MessageText = errMessage;
                popup.ButtonText = new string[] { Resources.COM_SID_CLOSE };
                popup.NeedAutoHide = false;
                popup.PopupBackEvent = new Widget.PopupAction((PopupBackEventType backType, PopupView popupInfo) =>
                {
                    SSOLogger.Info("PopupBackEventType.XF86Back");
                    OnTerminate(ExitType.TYPE_EXIT);
                });
                popup.CreatePopup();
            }
            else
            {
                OnTerminate(ExitType.TYPE_EXIT);
            }
        }
    }
}
