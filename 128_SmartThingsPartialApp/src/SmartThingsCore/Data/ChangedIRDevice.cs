/*
 * Pairs an IR device with the kind of change applied to it, and renders both as one brace-wrapped
 * string for logging.
 */
#region Using directives

using System;

#endregion

namespace SmartThingsPartialApp.SmartThingsCore.Data
{
    public class ChangedIRDevice
    {
        public STElementChangeState ChangeState { get; set; }

        public IRDevice IRDevice { get; set; }

        public override string ToString()
        {
            return String.Format("{{ChangeState:{0}, IRDevice:{1}}}", ChangeState, IRDevice);
        }
    }
}
