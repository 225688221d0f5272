// Stand-in for the TV's usage log service (Tizen.TV.Logger.Logger): each event the app logs is
// sent out and printed as `kpi: <service> <event> <id> <description>`.
using StubHost;

namespace Tizen.TV.Logger
{
    public static class Logger
    {
        public static int AddEventLogSync(string serviceName, string eventName, string eventId, string description)
        {
            Host.Print("kpi", serviceName + " " + eventName + " " + eventId + " " + description);
            return 0;
        }
    }
}
