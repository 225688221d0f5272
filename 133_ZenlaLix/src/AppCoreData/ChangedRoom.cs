/*
 * Pairs a room with the way it changed, as one item of a change notification, and prints both for
 * logs.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedRoom
    {
        public STElementChangeState ChangeState { get; set; }
        public Room Room { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, Room:{Room}}}";
        }
    }
}
