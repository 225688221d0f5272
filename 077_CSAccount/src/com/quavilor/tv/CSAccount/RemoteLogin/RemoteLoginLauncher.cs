/*
 * Routes entry into the remote login pages from two places. LauncherInner handles in-app module
 * launches and always opens the vertical page, with the caller's page as the page before it.
 * Launch handles app-control requests and chooses the web or vertical page from the launch-type
 * extra. Each path passes the create-or-sign-in flag as Param1. Dispose turns off BLE remote-login
 * advertising, at most once per process.
 */
using CSAccount.Common_Util;
using System;
using Tizen.Applications;

namespace com.quavilor.tv.CSAccount.RemoteLogin
{
    [LauncherInfo(ModuleLauncher.RemoteLoginQR_Create, ModuleLauncher.RemoteLoginQR_Signin, ModuleLauncher.RemoteLoginWeb_Create, ModuleLauncher.RemoteLoginWeb_Signin)]
    class RemoteLoginLauncher : ModuleLauncherBase
    {
        /// <summary>
        /// Static, so the once-only guard is shared by every instance; nothing shown resets it.
        /// </summary>
        private static bool isDisposed = false;

        public override void Dispose(OnLauncherCB cb)
        {
            if (!isDisposed)
            {
                SSOBLEAdvSet.TurnOff();
                isDisposed = true;
                base.Dispose(cb);
            }
        }
        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input)
        {
            SSOLogger.Start();
            // With null input, the previous page defaults to Protrait_Hub and the flow is sign-in.
            // A non-bool ExtInfo makes the cast throw InvalidCastException.
            ModulePages pages = ModulePages.Protrait_Hub;
            bool isForCreate = false;
            if (input != null)
            {
                pages = input.Page;
                if (input.ExtInfo != null)
                {
                    isForCreate = (bool)input.ExtInfo;
                }
            }

            PageManager.Instance.Launch(ModulePages.Portrait_RemoteLoginVerticalPage, new PageParams { Param1 = isForCreate },
                    pages);
            return ModuleLaunchStatus.COMPLETE;
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            ModulePages p = ModulePages.Portrait_RemoteLoginVerticalPage;
            bool isForCreate = false;
            string action = string.Empty;
            // If any link in the chain is null or the key is absent, action stays empty and the
            // defaults are kept.
            e?.ReceivedAppControl?.ExtraData?.TryGet(Common_Data.Launch_Type, out action);
            if (!string.IsNullOrEmpty(action))
            {
                // For example, "RemoteLoginWeb_Create" opens the web page with isForCreate true,
                // while "RemoteLoginQR_Signin" opens the vertical page with isForCreate false,
                // because the flag comes from a "Create" substring check.
                p = (action == ModuleLauncher.RemoteLoginWeb_Signin.ToString() || action == ModuleLauncher.RemoteLoginWeb_Create.ToString()) ? ModulePages.Portrait_RemoteLoginWebPage : ModulePages.Portrait_RemoteLoginVerticalPage;
                isForCreate = action.Contains("Create");
            }

            // If the page cannot be launched, the app exits, but the nudge reply below is still
            // attempted.
            if (!PageManager.Instance.Launch(p, new PageParams { Param1 = isForCreate }))
            {
                // App control launch
                SSOUtil.AppExit(false);
            }
            SendResponseToNudge(e);
        }
        /// <summary>
        /// Replies only when the caller's application ID matches the nudge app, returning COMPLETE
        /// with Succeeded.
        /// </summary>
        private static void SendResponseToNudge(AppControlReceivedEventArgs e)
        {

            if (e?.ReceivedAppControl != null && e.ReceivedAppControl.CallerApplicationId == Common_Data.ACCOUNTNUDGEAPPNAME)
            {
                SSOLogger.Info("Send response to Nudge Service");
                AppControl result = new AppControl();
                result.ExtraData.Add(Common_Data.RESULT, Common_Data.COMPLETE);
                e.ReceivedAppControl.ReplyToLaunchRequest(result, AppControlReplyResult.Succeeded);
            }
        }
        /// <summary>
        /// Opens the web page above the vertical page and returns whether the launch succeeded.
        /// </summary>
        public static bool LauncherWeb(bool isForCreate)
        {
            SSOLogger.Start();
            var p = new PageParams()
            {
                Param1 = isForCreate
            };
            return PageManager.Instance.Launch(ModulePages.Portrait_RemoteLoginWebPage, p, ModulePages.Portrait_RemoteLoginVerticalPage);
        }
    }
}

namespace CSAccount.RemoteLogin
{
    /// <summary>
    /// Default is 0, Prev_Page is 1 and Next_Page is 2. Values of this type are passed to
    /// ActionWhenExitCurrentPage.
    /// </summary>
    public enum PageCode
    {
        Default,
        Prev_Page,
        Next_Page,

        // The same values under the other names the account app uses.
        Normal_Page = Default,
    }
}
