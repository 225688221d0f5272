/*
 * Holds the small data types that the state machine passes around. State is a named state.
 * RequestInfo is what a caller hands in with a change request. Its WaitList names the phases after
 * which the machine pauses until StatusDone is called. The internal WaitingInfo records a pause:
 * the target state name, the phase reached and the phase to resume with.
 */
using System.Collections.Generic;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.StateMachine
{
    public class State
    {
        public string Name;

        public State(string name) { this.Name = name; }

        public override string ToString()
        {
            // A null Name prints as an empty string.
            return this.Name ?? "";
        }
    }

    public class RequestInfo
    {
        public List<Status> WaitList { get; private set; }
        public RequestReason Reason { get; private set; }
        public string Action { get; private set; }
        /// <summary>
        /// ReturnState is the only property that may be changed after construction.
        /// </summary>
        public State ReturnState { get; set; }
        public bool WithAnimation { get; private set; }
        public List<MVScreenPosition> Order { get; private set; }
        public MVScreenPosition ChangeFocus { get; private set; }

        public RequestInfo(RequestReason reason, List<Status> list, string action = "", bool withAnimation = false, State returnState = null, List<MVScreenPosition> order = null, MVScreenPosition changeFocus = MVScreenPosition.Invalid)
        {
            Reason = reason;
            WaitList = list;
            Action = action;
            WithAnimation = withAnimation;
            ReturnState = returnState;
            Order = order;
            ChangeFocus = changeFocus;
        }
    }

    internal class WaitingInfo
    {
        public string StateName;
        public Status CurStatus;
        public Status NextStatus;

        public WaitingInfo(string name, Status cur, Status next)
        {
            StateName = name;
            CurStatus = cur;
            NextStatus = next;
        }
    }
}
