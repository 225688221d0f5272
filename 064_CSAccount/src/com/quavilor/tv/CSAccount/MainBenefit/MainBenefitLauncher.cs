/*
 * Opens the main benefit page, either as a module launch forwarding an optional page or as a
 * normal app launch.
 */
using CSAccount.Common_Util;
using Tizen.Applications;

namespace com.quavilor.tv.CSAccount.MainBenefit
{
    [LauncherInfo(ModuleLauncher.MainBenefit)]
    class MainBenefitLauncher : ModuleLauncherBase
    {
        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input = null)
        {
            // A null input leaves Param1 null, so the page opens without a requested page.
            PageManager.Instance.Launch(ModulePages.MAIN_BENEFIT, new PageParams() { Param1 = input?.Page });
            return ModuleLaunchStatus.RUNNING;
        }

        //Normal Launch case
        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            // Logging starts first; if the page fails to open, the app exits.
            if (!PageManager.Instance.Launch(ModulePages.MAIN_BENEFIT))
                SSOUtil.AppExit();
        }
    }
}
