/*
 * Serves the lifestyle IPC connection: once connected, it registers a single function,
 * NotifyContentDBUpdated, whose handler reloads the home data JSON through
 * LifestyleHomeDataManager. Listener registration calls are accepted but ignored, and termination
 * disposes the base service.
 */
using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common.CustomIPC.Stub;
using Tizen.TV.Service.CoBA.Components.LifeStyle.Data;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    internal class LifestyleService : ServiceBase
    {
        public override void OnConnected()
        {
            FSLogger.ErrorC("Connected");
            RegisterFunction();
        }
        public override void OnTerminate()
        {
            FSLogger.ErrorC("Terminated");
            base.Dispose();
        }

        public override void RegisterListener(IPCListener listener)
        {
        }
        public override void UnregisterListener(IPCListener listener)
        {
        }

        protected override void RegisterFunction()
        {
            // functionList maps the function name to its handler, so this string is the key that
            // requests must use.
            functionList.Add("NotifyContentDBUpdated", DelegateNotifyContentDBUpdated);
        }

        private Bundle DelegateNotifyContentDBUpdated(Bundle bundle)
        {
            FSLogger.Error("######### ContentDB updated");
            // Notify data update, So Reload home data.
            Singleton<LifestyleHomeDataManager>.GetInstance().ReloadHomeDataJson();
            // No reply bundle is returned.
            return null;
        }
    }
}
