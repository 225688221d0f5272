// Stand-in for the TV's system event helper (Tizen.TV.System.SysEvent): the message bus is always
// ready here.
namespace Tizen.TV.System.SysEvent
{
    public static class SysEvent
    {
        public enum BusType
        {
            SystemBus = 0,
            SessionBus = 1,
            Media = 2,
            SYSTEM_BUS = SystemBus,
            SESSION_BUS = SessionBus,
            // names the art UI (067) uses
            User = 3,
        }

        /// <summary>1: the bus is ready (always, here).</summary>
        public static int IsDbusReady(BusType type)
        {
            return 1;
        }

        /// <summary>1 when the bus is ready within the timeout (milliseconds), 0 when it is not.</summary>
        public static int WaitDbusReady(BusType type) => WaitDbusReady(type, -1);

        public static int WaitDbusReady(BusType type, int timeout)
        {
            return 1;
        }
    }
}
