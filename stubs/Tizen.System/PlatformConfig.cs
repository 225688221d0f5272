// Stand-in for the platform's path configuration (Tizen.System.PlatformConfig, the TZ_* variables
// such as TZ_USER_SHARE): a variable's path comes from the setting `tzplatform.<NAME>`, else it is
// a folder of the run's root named after it (`<root>/tzplatform/<NAME>`), so that nothing is
// written outside the run.
using StubHost;

namespace Tizen.System
{
    public static class PlatformConfig
    {
        public static string GetEnv(string name)
        {
            return Host.Setting("tzplatform." + name) ?? global::System.IO.Path.Combine(Host.EnsureRoot(), "tzplatform", name);
        }
    }
}
