// Stand-in for the TV's home service plug-in host information (Tizen.TV.Service.Plugin): the
// shared resource folder of the app that hosts the plug-ins (the running app's package,
// package.<id>.sharedres in the settings), with a closing slash.
using StubHost;
using Tizen.Applications;

namespace Tizen.TV.Service.Plugin
{
    public static class HomeServiceApplications
    {
        public static string SharedResource => new ApplicationInfo(Host.AppId).SharedResourcePath;
    }
}
