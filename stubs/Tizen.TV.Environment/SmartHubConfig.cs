// Stand-in for the TV's Smart Hub configuration (Tizen.TV.Environment.SmartHubConfig and its
// Tizen.TV.SmartHubConfig.ServerType): the server the TV's services talk to, from the run's setting
// smarthub.server=<OPERATION|EXTERNAL> (default OPERATION).
using System;

namespace Tizen.TV
{
    public static class SmartHubConfig
    {
        public enum ServerType
        {
            OPERATION,
            EXTERNAL,
        }
    }
}

namespace Tizen.TV.Environment
{
    public static class SmartHubConfig
    {
        public static Tizen.TV.SmartHubConfig.ServerType Server
        {
            get
            {
                return Enum.TryParse(StubHost.Host.Setting("smarthub.server", "OPERATION"), true, out Tizen.TV.SmartHubConfig.ServerType type)
                    ? type : Tizen.TV.SmartHubConfig.ServerType.OPERATION;
            }
        }
    }
}
