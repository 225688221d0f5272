/*
 * Opens the My Account page for one account, either from another module through LauncherInner or
 * from an external app control request through Launch. Both paths store the account id in
 * MyAccountViewModel's static state and call CreateMyAccount. CreateMyAccount reads the account's
 * login method: a high-security account is first passed to the Verification launcher with a
 * callback, and any other level opens the page at once. The static isLaunchLocal flag decides
 * whether a failure also ends the application.
 */
using System;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using Tizen.Applications;
using com.quavilor.tv.CSAccount.MyAccount.My_Account_View;
using com.quavilor.tv.CSAccount.MyAccount.My_Account_ViewModel;

namespace com.quavilor.tv.CSAccount.MyAccount
{
    [LauncherInfo(ModuleLauncher.MyAccount, ModuleLauncher.My_Account)]
    internal class MyAccountLauncher : ModuleLauncherBase
    {
        private AppControlReceivedEventArgs appControlReceivedEvnet = null;
        private readonly MyAccountPage my_Account = null;
        /// <summary>
        /// Static so that the static CreateMyAccount can read it; it holds whatever the most recent
        /// LauncherInner or Launch call set.
        /// </summary>
        private static bool isLaunchLocal = false;

        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input)
        {
            SSOLogger.Start($"{input}");
            // This is set before the input is checked, so even an ERRORPARAM return leaves the
            // view model marked as a local launch.
            MyAccountViewModel.IsLaunchInAccountListLocal = true;

            if (input != null && !String.IsNullOrEmpty(input.AccountId))
            {
                isLaunchLocal = true;

                MyAccountViewModel.LoginAccountId = input.AccountId;
                // The wrapper forwards every verification result to the caller's callback first,
                // and opens the page itself only when the result is COMPLETE.
                CreateMyAccount(input.AccountId, (string o, string v, AppControlReceivedEventArgs e) =>
                {
                    SSOLogger.Info("High Security Verification cb : result " + o);
                    SSOLogger.Info("Account id : " + input.AccountId);

                    input.CB?.Invoke(o, v, e);

                    if (o == Common_Data.COMPLETE)
                    {
                        ShowAccountPage(input.AccountId);
                    }
                }, input.AppControlArgs);

                // RUNNING is returned once CreateMyAccount has been called; the verification
                // outcome arrives later through the callback.
                return ModuleLaunchStatus.RUNNING;
            }

            // Reached for a null input or an empty AccountId.
            return ModuleLaunchStatus.ERRORPARAM;
        }

        public override void Dispose(OnLauncherCB cb)
        {
            SSOLogger.Start("");

            my_Account?.Dispose_All();

            appControlReceivedEvnet = null;

            base.Dispose(cb);

            SSOLogger.End("");
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start("");

            // The loading view is hidden again by ShowAccountPage.
            SSOLoading.ShowLoadingView();

            isLaunchLocal = false;
            appControlReceivedEvnet = e;

            MyAccountViewModel.eSsoApp = e;
            MyAccountViewModel.IsLaunchInAccountListLocal = false;

            string _accountId = string.Empty;
            // If ExtraData or any link before it is null, the call is skipped and _accountId stays
            // empty; IsNullOrEmpty below also covers a null left by TryGet.
            appControlReceivedEvnet?.ReceivedAppControl?.ExtraData?.TryGet(Common_Data.KEY_ACCOUNT_ID, out _accountId);

            if (String.IsNullOrEmpty(_accountId))
            {
                SSOLogger.Err("Account ID is empty");

                MyAccountViewModel.ReplyMyAccountExitType(Common_Data.NO_ACCOUNT_ERROR, "Return");

                SSOLogger.End("");

                // Launch cleared isLaunchLocal above, so on this path the application always
                // exits.
                if (!isLaunchLocal)
                {
                    SSOUtil.AppExit();
                }

                return;
            }

            MyAccountViewModel.LoginAccountId = _accountId;

            CreateMyAccount(_accountId, OnMyAccountVerificationCB, e);

            SSOLogger.End("");
        }

        private static void CreateMyAccount(string accountId, OnLauncherCB cb, AppControlReceivedEventArgs appControlArg)
        {
            SSOLogger.Start("");

            // Stays high when no account info is found, so an unknown account still goes through
            // verification.
            int securityLevel = Common_Data.SECURITY_HIGH;
            MyAccountViewModel.LoginAccountInfo = AccountInfo.GetCurrentAccountInfo(accountId, true);

            if (MyAccountViewModel.LoginAccountInfo != null)
            {
                securityLevel = MyAccountViewModel.LoginAccountInfo.LoginMethod;
            }

            SSOLogger.Info("current account to MyAccount " + accountId);

            if (securityLevel == Common_Data.SECURITY_HIGH)
            {
                SSOLogger.Info("High Security");

                // The Verification launcher's status is compared as an integer with 2; any other
                // status, or a missing launcher giving null, counts as failure.
                int RESULT_SUCCESS = 2;

                ModuleLaunchStatus? response = Modules.GetLauncher(ModuleLauncher.Verification)?.LauncherInner(new ModuleLauncherInput()
                {
                    AccountId = accountId,
                    CB = cb,
                    AppControlArgs = appControlArg,
                    Data = Common_Data.KEY_ACCESS_MYACCOUNT
                });

                if (response == null || RESULT_SUCCESS != (int)response.Value)
                {
                    SSOLogger.Err("Fail to launch Verification");

                    MyAccountViewModel.ReplyMyAccountExitType(Common_Data.VERIFY_ERROR, "Return");

                    SSOLogger.End("");

                    if (!isLaunchLocal)
                    {
                        SSOUtil.AppExit();
                    }
                    return;
                }
            }
            else
            {
                SSOLogger.Info("Low Security, start show My Account Page");
                ShowAccountPage(accountId);
            }

            SSOLogger.End("");
        }

        private static async void ShowAccountPage(string accountId)
        {
            SSOLogger.Start("");

            // The account id travels to the page as Param1.
            PageManager.Instance.Launch(ModulePages.MyAccount, new PageParams()
            {
                Param1 = accountId
            }, ModulePages.None);

            SSOLoading.HideLoadingView();
        }

        /// <summary>
        /// Handles the verification result for the external Launch path. EXIT replies NONE with
        /// "XF86Back", any other result except COMPLETE replies VERIFY_ERROR with "Return", and
        /// both return without showing the page.
        /// </summary>
        private void OnMyAccountVerificationCB(string result, string response, AppControlReceivedEventArgs e)
        {
            SSOLogger.Start("");

            if (Common_Data.EXIT.Equals(result))
            {
                SSOLogger.Err("Program Exit");

                MyAccountViewModel.ReplyMyAccountExitType(Common_Data.NONE, "XF86Back");

                if (!isLaunchLocal)
                {
                    SSOUtil.AppExit();
                }
                return;
            }

            if (result != Common_Data.COMPLETE)
            {
                SSOLogger.Err("Verification not completed : " + result);

                MyAccountViewModel.ReplyMyAccountExitType(Common_Data.VERIFY_ERROR, "Return");

                SSOLogger.End("");

                if (!isLaunchLocal)
                {
                    SSOUtil.AppExit();
                }
                return;
            }

            // Uses the id that Launch stored in the view model, because this callback signature
            // carries no account id.
            ShowAccountPage(MyAccountViewModel.LoginAccountId);

            SSOLogger.End("");
        }
    }
}
