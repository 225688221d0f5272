/*
 * Pairs a routine with the way it changed, as one item of a change notification, and prints both
 * for logs.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedRoutine
    {
        public STElementChangeState ChangeState { get; set; }
        public Routine Routine { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, Routine:{Routine}}}";
        }
    }
}
