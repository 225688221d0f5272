/*
 * Pairs a source device with the way it changed, for a change notification; ToString labels it
 * Source.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedSourceDevice
    {
        public STElementChangeState ChangeState { get; set; }
        public SourceDevice SourceDevice { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, Source:{SourceDevice}}}";
        }
    }
}
