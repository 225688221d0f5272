/*
 * Do-nothing implementation of IModuleLauncher for launchers to override: Launch and Dispose are
 * empty, LauncherInner reports RUNNING, and LauncherInnerSync returns null instead of a task.
 */
using System.Threading.Tasks;

using Tizen.Applications;
using Tizen.TV.Service.Sso;
using Tizen.NUI;

namespace CSAccount.Common_Util
{
    public class ModuleLauncherBase : IModuleLauncher
    {
        public virtual void Launch(AppControlReceivedEventArgs e)
        {
        }

        public virtual void Dispose(OnLauncherCB cb)
        {
        }

        public virtual ModuleLaunchStatus LauncherInner(ModuleLauncherInput input = null)
        {
            return ModuleLaunchStatus.RUNNING;
        }

        public virtual Task<ModuleLaunchStatus> LauncherInnerSync(ModuleLauncherInput input = null)
        {
            return null;
        }
    }
}
