// Stand-in for the TV's usage log service (Tizen.TV.Logger.Logger): each event the app logs is
// sent out and printed as `kpi: <service> <event> <id> <description>`.
using System;
using StubHost;

namespace Tizen.TV.Logger
{
    /// <summary>The results the usage log service gives a sent event.</summary>
    public enum KPIErrorType
    {
        Success = 0,
        InvalidParameter = -1,
        NotConnected = -2,
    }

    public static class Logger
    {
        public static int AddEventLogSync(string serviceName, string eventName, string eventId, string description)
        {
            Host.Print("kpi", serviceName + " " + eventName + " " + eventId + " " + description);
            return 0;
        }

        /// <summary>As AddEventLogSync; the result is left to the service (the callback is kept, not called).</summary>
        public static int AddEventLogAsync(string serviceName, string eventName, string eventId, string description, NativeCallback callback, IntPtr userData)
        {
            return AddEventLogSync(serviceName, eventName, eventId, description);
        }
    }
}
