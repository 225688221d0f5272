/*
 * Pairs a Life item with the way it changed, for a change notification, and prints both for logs.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedLife
    {
        public STElementChangeState ChangeState { get; set; }
        public Life Life { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, Life:{Life}}}";
        }
    }
}
