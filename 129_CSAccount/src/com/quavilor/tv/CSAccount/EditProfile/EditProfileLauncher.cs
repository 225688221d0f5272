/*
 * Opens the profile-edit flow for one account, started either by an awaited module call or by an
 * app-control launch. Both entry points pass an account ID to Launcher, which looks up the
 * account, fetches its user info from the server behind a loading view, copies the profile fields
 * onto the logged-in account, and opens the edit page. Launcher returns RUNNING only once that
 * page is open. The app-control path exits the app on any other outcome.
 */
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using System;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Applications;

namespace com.quavilor.tv.CSAccount.EditProfile
{
    [LauncherInfo(ModuleLauncher.EditProfile)]
    class EditProfileLauncher : ModuleLauncherBase
    {
        /// <summary>
        /// A null input or an empty AccountId returns ERRORPARAM without a server call; exceptions
        /// from Launcher reach the caller here, unlike in Launch.
        /// </summary>
        public async override Task<ModuleLaunchStatus> LauncherInnerSync(ModuleLauncherInput input)
        {
            if (!string.IsNullOrEmpty(input?.AccountId))
            {
                return await Launcher(input.AccountId);
            }
            return ModuleLaunchStatus.ERRORPARAM;
        }

        /// <summary>
        /// Callers cannot await this async void method, so Launcher failures are caught inside it.
        /// When ExtraData is null, only the start and end are logged and the app keeps running.
        /// </summary>
        public async override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            if (e?.ReceivedAppControl?.ExtraData != null)
            {
                var accountId = "";
                // A missing key leaves accountId null or empty, and both cases take the else
                // branch below.
                e.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_ACCOUNT_ID, out accountId);

                if (!string.IsNullOrEmpty(accountId))
                {
                    // The app exits unless the edit page has taken over.
                    ModuleLaunchStatus status = ModuleLaunchStatus.ERRORPARAM;
                    // If Launcher throws, status stays ERRORPARAM, so the exit below still runs.
                    try
                    {
                        status = await Launcher(accountId);
                    }
                    catch (Exception ex)
                    {
                        SSOLogger.Err($"{ex.GetType()} : {ex.Message}");
                    }
                    if (ModuleLaunchStatus.RUNNING != status)
                        SSOUtil.AppExit();
                }
                else
                {
                    SSOLogger.Err("Account ID is empty");
                    SSOUtil.AppExit();
                }
            }
            SSOLogger.End();
        }

        private async static Task<ModuleLaunchStatus> Launcher(string accountId)
        {
            ModuleLaunchStatus launchStatus = ModuleLaunchStatus.COMPLETE;
            SSOLogger.Start();

            // A null account returns before the loading view is shown, so no hide call is needed
            // on that path.
            AccountInfo.Account account = AccountInfo.GetCurrentAccountInfo(accountId, true);
            if (account != null)
                SSOLoading.ShowLoadingView();
            else
                return ModuleLaunchStatus.ERRORPARAM;

            string responseMsg = await RequestManager.GetUserInfoSync(account);

            SSOLogger.Info("response from server : " + responseMsg);

            SSOLoading.HideLoadingView();

            // A network failure comes back as a sentinel string, not an exception.
            if (Common_Data.HTTPREQUEST_NETWORKERROR == responseMsg)
                return ModuleLaunchStatus.NETWORKERROR;

            try
            {
                SSOServerResponse.UserInfoV4Response response = SSOServerResponse.ResponseBase<SSOServerResponse.UserInfoV4Response>.GetResult(responseMsg);

                if (null != response)
                {
                    // A "fail" stat or a missing login account falls through to ERRORPARAM without
                    // opening the page.
                    if ("fail" != response.Stat && null != AccountInfo.LoginAccount)
                    {
                        AccountInfo.LoginAccount.FirstName = response.FirstName;
                        AccountInfo.LoginAccount.LastName = response.LastName;
                        AccountInfo.LoginAccount.Birthday = response.Birthday;
                        AccountInfo.LoginAccount.EmailReceiveYNFlag = response.EmailReceiveYNFlag;
                        AccountInfo.LoginAccount.PersonalAuth = response.PersonalAuth;

                        PageParams pageParams = new PageParams() { Param1 = accountId };
                        PageManager.Instance.Launch(ModulePages.EDITPROFILEPAGE, pageParams);
                        // RUNNING here means the edit page has taken over.
                        return ModuleLaunchStatus.RUNNING;
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors are logged, and the method then returns ERRORPARAM.
                SSOLogger.Err($"{ex.GetType()} : {ex.Message}");
            }
            return ModuleLaunchStatus.ERRORPARAM;
        }

    }
}
