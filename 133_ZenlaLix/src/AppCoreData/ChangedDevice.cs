/*
 * Reports a change to a device and keeps the room and location ids it had before the change. Both
 * ids default to empty strings rather than null, so comparisons and log output need no null
 * checks.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedDevice
    {
        public STElementChangeState ChangeState { get; set; }
        public string RoomIDBeforeChanged { get; set; } = string.Empty;
        public string LocationIDBeforeChanged { get; set; } = string.Empty;
        public Device Device { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, LocationIDBeforeChanged:{LocationIDBeforeChanged}, RoomIDBeforeChanged:{RoomIDBeforeChanged}, Device:{Device}}}";
        }
    }
}
