// Stand-in for the app store's launcher (Tizen.TV.DownloadableApplications.AppLaunch): it starts a
// downloaded (e.g. Android) app with the app control, printed as the platform launcher prints it
// (`launch: <appid> <operation> k=v ...`).
using Tizen.Applications;

namespace Tizen.TV.DownloadableApplications
{
    public class AppLaunch
    {
        public void SendLaunchRequest(AppControl launchRequest)
        {
            AppControl.SendLaunchRequest(launchRequest);
        }
    }
}
