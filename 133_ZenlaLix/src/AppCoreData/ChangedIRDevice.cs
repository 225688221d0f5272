/*
 * Pairs an IR device with the way it changed, as one item of a change notification, and prints
 * both for logs.
 */
using System;

namespace ZenlaLix.AppCoreData
{
    public class ChangedIRDevice
    {
        public Enum.STElementChangeState ChangeState { get; set; }
        public IRDevice IRDevice { get; set; }
        public override string ToString()
        {
            return $"{{ChangeState:{ChangeState}, IRDevice:{IRDevice}}}";
        }
    }
}
