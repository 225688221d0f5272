/*
 * Pairs a Bluetooth device with the way it changed, as one item of a change notification, and
 * prints both for logs.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedBTDevice
    {
        public STElementChangeState ChangeState { get; set; }
        public BTDevice BTDevice { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, BTDevice:{BTDevice}}}";
        }
    }
}
