/*
 * Starts the sign-in module by opening the sign-in landing page. Construction prefetches the
 * recommended email list in the background when none is held yet. LauncherInner passes the
 * caller's input to the page, while Launch, the app-control entry point, exits the app if the page
 * fails to open.
 */
using CSAccount.Common_Util;
using System.Threading.Tasks;
using Tizen.Applications;

namespace com.quavilor.tv.CSAccount.Signin
{
    [LauncherInfo(ModuleLauncher.Signin)]
    class SigninLauncher : ModuleLauncherBase
    {
        public SigninLauncher()
        {
            // A null list and an empty list both start the fetch. Task.Run keeps the constructor
            // from waiting on the request.
            if (SSOUtil.RecommendEmailList == null || SSOUtil.RecommendEmailList.Count == 0)
            {
                Task.Run(() =>
                {
                    RequestManager.GetRecommendEmailList();
                });
            }
        }

        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input = null)
        {
            // Without input, the page opens with no parameters and None as its previous page.
            ModulePages preIndex = ModulePages.None;
            PageParams args = null;
            if (input != null)
            {
                preIndex = input.Page;
                args = new PageParams
                {
                    Param1 = input.AccountId,
                    Param2 = input.Data,
                    Param3 = input.Page,
                    Param4 = input.ExtInfo
                };
            }
            PageManager.Instance.Launch(ModulePages.SignInLanding, args, preIndex);
            return ModuleLaunchStatus.RUNNING;
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            // A false result from PageManager.Launch ends the app.
            if (PageManager.Instance.Launch(ModulePages.SignInLanding, null, ModulePages.None) == false)
            {
                SSOUtil.AppExit();
            }
        }
    }
}
