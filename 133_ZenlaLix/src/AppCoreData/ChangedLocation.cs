/*
 * Pairs a location with the way it changed, as one item of a change notification, and prints both
 * for logs.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedLocation
    {
        public STElementChangeState ChangeState { get; set; }
        public Location Location { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, Location:{Location}}}";
        }
    }
}
