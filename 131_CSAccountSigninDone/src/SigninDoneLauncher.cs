/*
 * Shows the sign-in-done page after refreshing the signed-in account's name, personal
 * authorization and advertising consent from a user info request. LauncherInner starts Launch
 * unless a launch is still loading. Launch shows a loading view and sends the request, and its
 * callback ends in LaunchPage, which hides the view, resets the page stack and marks the launch
 * complete. If the server reports a photo URL but the image file is not on disk yet, a vconf watch
 * on a sync counter and a 60-second timer race, sharing loadingTimerForProfile, and whichever acts
 * first leads to LaunchPage.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using Tizen.Applications;
using CSAccount.Common_Util;
using CSAccount.Common_Util.Widget;
using static CSAccount.Common_Util.SSOOpenAPI;
using static CSAccount.Common_Util.SSOServerResponse;
using Tizen.TV.System;

namespace CSAccount.SigninDone
{
    [LauncherInfo(ModuleLauncher.SigninDone)]
    class SigninDoneLauncher : ModuleLauncherBase
    {
        /// <summary>
        /// Integer vconf key that is read before and after the wait for the profile image; a change
        /// in its value is taken as the sign that the image sync has finished.
        /// </summary>
        private const string KeyProfileSyncCount = "memory/sso/profile_sync_count";

        /// <summary>
        /// DEFAULT after a thrown error, LOADING while the user info request is pending, and
        /// COMPLETE once the page is shown.
        /// </summary>
        private ModuleLaunchStatus currentStatus;
        /// <summary>
        /// Holds whichever wait is current, first the 60-second timer and then the 2-second one, so
        /// the vconf callback can stop the first.
        /// </summary>
        private SSOTimer loadingTimerForProfile;

        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input = null)
        {
            // A second request while the module is starting is ignored, so only one launch and one
            // user info request run at a time; Launch marks it as starting once the request is sent.
            if (this.currentStatus != ModuleLaunchStatus.LOADING)
            {
                SSOLogger.Info("start SigninDone");
                this.Launch(null);
            }
            else
            {
                SSOLogger.Info("SigninDone is running, ignore");
            }
            // Launch sets the status before it returns, so this is LOADING once the request was
            // sent, or the earlier value if nothing was started.
            return this.currentStatus;
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            try
            {
                string userLoginId = AccountInfo.GetLoginId();
                // With no login id nothing is shown and the status is left unchanged.
                if (!string.IsNullOrEmpty(userLoginId))
                {
                    SSOLogger.Err("Get user info succeed");
                    var loginInfo = AccountInfo.GetCurrentAccountInfo(userLoginId, true, false);
                    // Returning here happens before the loading view is shown, so there is no view
                    // to hide.
                    if (loginInfo == null)
                    {
                        SSOLogger.Err("Cannot get account info from wrapper");
                        return;
                    }

                    // update userInfo from userinfo API
                    this.currentStatus = ModuleLaunchStatus.LOADING;
                    SSOLoading.ShowLoadingView();
                    // Every outcome of the request ends in LaunchPage, now or after a wait, with
                    // whatever fields were updated.
                    RequestManager.GetUserInfo(loginInfo, (ev, obj, r) =>
                    {
                        var resultInfo = obj;
                        try
                        {
                            var userInfoResponse = ResponseBase<UserInfoV4Response>.GetResult(resultInfo);
                            if (userInfoResponse != null)
                            {
                                if ("ok" == userInfoResponse.Stat)
                                {
                                    SSOLogger.Err("Get OK info from server");
                                    // Response status is ok
                                    loginInfo.FirstName = userInfoResponse.FirstName;
                                    loginInfo.LastName = userInfoResponse.LastName;
                                    loginInfo.PersonalAuth = userInfoResponse.PersonalAuth;
                                    loginInfo.AdvertiseAccepted = userInfoResponse.AdvertiseAccepted;

                                    if (!string.IsNullOrEmpty(userInfoResponse.PhotoUrl))
                                    {
                                        SSOLogger.Info("user photographImageFileURLText is not empty, try to check download image");
                                        // An image path that already exists on disk needs no wait,
                                        // so the page is shown at once.
                                        if (!string.IsNullOrEmpty(loginInfo.UserProfileImage) && File.Exists(loginInfo.UserProfileImage))
                                        {
                                            this.LaunchPage(loginInfo);
                                        }
                                        else
                                        {
                                            SSOLogger.Info("user UserProfileImage is not exit, maybe is downloading");
                                            int syncCountOld = 0;
                                            // Baseline for the timeout check: if it reads 3 and
                                            // still reads 3 after 60 seconds, the page is shown
                                            // without the image.
                                            Vconf.GetInt(KeyProfileSyncCount, out syncCountOld);
                                            // The login id is passed as an unmanaged ANSI string
                                            // in the user data and read back in
                                            // UserProfileSyncCountChgCB.
                                            Vconf.NotifyKeyChanged(KeyProfileSyncCount, UserProfileSyncCountChgCB, Marshal.StringToHGlobalAnsi(loginInfo.LoginId));
                                            this.loadingTimerForProfile = new SSOTimer()
                                            {
                                                ExpiredTime = 60,
                                                ActionInTimerExpire = (t) =>
                                                {
                                                    // The watch is removed first, so the change callback
                                                    // cannot start a second launch after the timeout.
                                                    Vconf.IgnoreKeyChanged(KeyProfileSyncCount, UserProfileSyncCountChgCB);
                                                    int syncCount = 0;
                                                    Vconf.GetInt(KeyProfileSyncCount, out syncCount);
                                                    if (syncCount == syncCountOld)
                                                    {
                                                        SSOLogger.Info("seems profile image is not download with 60 second");
                                                        this.LaunchPage(loginInfo);
                                                    }
                                                }
                                            }.StartTimer();
                                        }
                                        // Skips the LaunchPage call below; the timer or the change
                                        // callback shows the page instead.
                                        return;
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            SSOLogger.Err(ex.GetType().ToString());
                        }
                        // Reached when the response is null, its stat is not "ok", it has no photo
                        // URL, or an exception was caught.
                        this.LaunchPage(loginInfo);
                    });
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.GetType()?.ToString() + ex.Message);
                this.currentStatus = ModuleLaunchStatus.DEFAULT;
            }
        }

        /// <summary>
        /// Runs when the sync counter changes: it stops the 60-second timer, removes its own watch,
        /// then after 2 seconds reloads the account by login id and shows the page.
        /// </summary>
        private void UserProfileSyncCountChgCB(IntPtr node, IntPtr userData)
        {
            var loginId = Marshal.PtrToStringAnsi(userData) ?? "";

            this.loadingTimerForProfile?.StopTimer();
            SSOLogger.Start(loginId);
            int syncCount = 0;
            Vconf.GetInt(KeyProfileSyncCount, out syncCount);
            SSOLogger.Start($"syncCount changed and seems profile image downloaded : {syncCount}");
            Vconf.IgnoreKeyChanged(KeyProfileSyncCount, UserProfileSyncCountChgCB);
            this.loadingTimerForProfile = new SSOTimer()
            {
                ExpiredTime = 2,
                ActionInTimerExpire = (t) =>
                {
                    SSOLogger.Info("Show Signin Done page");
                    // The account is read again rather than reusing the earlier object, so the
                    // page gets the data stored after the sync.
                    var loginInfo = AccountInfo.GetCurrentAccountInfo(loginId, true, false);
                    this.LaunchPage(loginInfo);
                }
            }.StartTimer();            
        }

        private void LaunchPage(AccountInfo.Account loginInfo)
        {
            SSOLogger.Start();
            SSOLoading.HideLoadingView();
            PageParams param = new PageParams();
            param.Param1 = loginInfo;
            // The stack is cleared before the launch, so the SigninDone page does not sit on top
            // of earlier pages.
            PageManager.Instance.ClearStack(NavigateInfo.PageStackClean);
            PageManager.Instance.Launch(ModulePages.SigninDone, param, ModulePages.Account);
            // Leaving LOADING lets a later LauncherInner call start a new launch.
            currentStatus = ModuleLaunchStatus.COMPLETE;
        }
    }
}
