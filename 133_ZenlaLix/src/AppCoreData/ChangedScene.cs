/*
 * Pairs a scene with the way it changed, as one item of a change notification, and prints both for
 * logs.
 */
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    public class ChangedScene
    {
        public STElementChangeState ChangeState { get; set; }
        public Scene Scene { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, Scene:{Scene}}}";
        }
    }
}
