/*
 * Opens the account list page in one of two ways: from another module with optional extra info, or
 * from an app control request, which ends the app if the page cannot open.
 */
using Tizen.Applications;
using CSAccount.Common_Util;

namespace CSAccount.AccountList
{
    [LauncherInfo(ModuleLauncher.AccountList)]
    internal class AccountListLauncher : ModuleLauncherBase
    {
        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input = null)
        {
            // When input is null, Param1 is null too.
            PageParams param = new PageParams
            {
                Param1 = input?.ExtInfo
            };

            PageManager.Instance.Launch(ModulePages.ID_PAGE_ACCOUNT_LIST, param);
            // RUNNING is reported whatever PageManager.Launch returns.
            return ModuleLaunchStatus.RUNNING;
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            bool ret = PageManager.Instance.Launch(ModulePages.ID_PAGE_ACCOUNT_LIST);

            if (!ret)
            {
                SSOLogger.Err("Fail to launch Verification");
                // The page is launched without parameters here, and a failed launch calls
                // SSOUtil.AppExit.
                SSOUtil.AppExit();
            }
        }
    }
}
