// Stand-in for the app store's launcher (Tizen.TV.DownloadableApplications.AppLaunch): it starts a
// downloaded (e.g. Android) app with the app control, printed as the platform launcher prints it
// (`launch: <appid> <operation> k=v ...`); ending one prints `terminate: <appid>`.
using StubHost;
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public class AppLaunch
    {
        public void SendLaunchRequest(AppControl launchRequest)
        {
            AppControl.SendLaunchRequest(launchRequest);
        }

        /// <summary>The launch with the caller's reply data (kept by the platform; nothing answers here).</summary>
        public void SendLaunchRequest(AppControl launchRequest, global::System.IntPtr userData)
        {
            AppControl.SendLaunchRequest(launchRequest);
        }

        public void TerminateApp(string appId)
        {
            Host.Print("terminate", appId);
        }

        /// <summary>Ends the app, which the store keeps preloaded for its next launch.</summary>
        public void TerminateAppWithPreload(string appId)
        {
            Host.Print("terminate", appId);
        }
    }
}
