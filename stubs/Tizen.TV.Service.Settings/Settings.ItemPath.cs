// Stand-in for the TV's settings service (Tizen.TV.Service.Settings.Settings): whether the service
// is up and whether a menu item path can be used. The run's settings give them:
//   settings.ready=0|1                        (FlagServiceReady; default 1)
//   settings.item.<path>.pathenable=0|1       (GetItemPathEnable; default 1)
using StubHost;

namespace Tizen.TV.Service.Settings
{
    public static partial class Settings
    {
        public static bool FlagServiceReady() => (Host.Setting("settings.ready") ?? "1") == "1";

        public static bool GetItemPathEnable(string path, out bool enabled)
        {
            enabled = Flag(path, "pathenable", true);
            return true;
        }
    }
}
