/*
 * Callback signatures for state changes: they receive the source and destination states, the phase
 * reached and the request behind it.
 */
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.StateMachine
{
    public delegate void OnChangeStatus(State src, State dest, Status status, RequestInfo requestInfo);
    public delegate void OnCompleteStatus(State src, State dest, Status status, RequestInfo requestInfo);
    public delegate void OnRequestPrepareState(State state);
}
