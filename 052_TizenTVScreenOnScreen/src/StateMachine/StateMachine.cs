/*
 * Runs one state change at a time as a chain of phases. RequestChangeState starts a change.
 * ChangeCondition enters a phase and raises OnChangeStatus. Process then raises OnCompleteStatus
 * and either calls back into ChangeCondition for the next entry in Phases or pauses. It pauses
 * when the request's WaitList names the current phase; it then stores a WaitingInfo and the chain
 * waits for a matching StatusDone call. The current state is swapped for the target only at
 * PostCondition.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.StateMachine
{
    /// <summary>
    /// Steps a change through PreCondition, Ready, the presentation phases (Phases), Done and
    /// PostCondition. Each phase raises OnChangeStatus and then OnCompleteStatus.
    /// </summary>
    public class StateMachine : Singleton<StateMachine>
    {
        /// <summary>
        /// During a change, CurState is still the old state and NextState is the target. The three
        /// are shifted only at PostCondition.
        /// </summary>
        public State PrevState { get; private set; } = null;
        public State CurState { get; private set; } = null;
        public State NextState { get; private set; } = null;
        public Status CurStatus { get; private set; } = Status.Init;
        public RequestInfo ChangeRequestInfo { get; private set; } = null;
        public List<string> StateList { get; private set; } = null;
        /// <summary>
        /// True from PreCondition until PostCondition finishes, including while paused on a wait.
        /// </summary>
        public bool IsChangingStatus { get; private set; } = false;

        /// <summary>
        /// Non-null only while a change is paused on a phase listed in the WaitList.
        /// </summary>
        private WaitingInfo waitingInfo = null;

        /// <summary>
        /// The phases of a change in order, with the ones MSView's controllers act in between Ready
        /// and Done: the apps are arranged on the virtual screens, the window manager's screens are
        /// set, the focus is arranged, the UI is drawn and presented with its effect.
        /// </summary>
        private static readonly List<Status> Phases = new List<Status>
        {
            Status.Init,
            Status.PreCondition,
            Status.Ready,
            Status.StateArrangement,
            Status.SetVirtualScreen,
            Status.FocusArrangement,
            Status.UiDrawing,
            Status.UpdatePresentation,
            Status.Effect,
            Status.PostHandling,
            Status.Done,
            Status.PostCondition,
        };

        public StateMachine()
        {
            Init();
        }

        private void Init()
        {
            StateList = new List<string>();
        }

        /// <summary>
        /// When no phase waits, the whole chain recurses on the caller's stack, so every handler
        /// runs nested inside RequestChangeState.
        /// </summary>
        private bool ChangeCondition(State to, Status status)
        {
            switch (status)
            {
                case Status.Init:
                    status = Status.PreCondition;
                    CurStatus = status;
                    NextState = to;
                    break;
                case Status.PreCondition:
                    CurStatus = Status.PreCondition;
                    NextState = to;
                    IsChangingStatus = true;
                    break;
                case Status.Ready:
                    CurStatus = Status.Ready;
                    break;
                case Status.Done:
                    CurStatus = Status.Done;
                    break;
                case Status.PostCondition:
                    CurStatus = Status.PostCondition;
                    break;
                default:
                    CurStatus = status;
                    break;
            }

            // With no initial state set, the first change uses the target as the current state, so
            // handlers see from and to as the same state.
            if (CurState == null)
                CurState = to;

            FSLogger.Error("[ChangeCondition] " + CurState.ToString() + " ==> " + to.ToString() + ", status:" + CurStatus.ToString());

            OnChangeStatus(CurState, to, CurStatus, ChangeRequestInfo);
            
            // The swap happens after OnChangeStatus. Handlers of that event still see the old
            // state as from, while the closing OnCompleteStatus sees the new one.
            if (status == Status.PostCondition)
            {
                PrevState = CurState;
                CurState = to;
                NextState = null;
            }

            switch (CurStatus)
            {
                case Status.PostCondition:
                    IsChangingStatus = false;
                    OnCompleteStatus(CurState, to, CurStatus, ChangeRequestInfo);
                    break;
                default:
                    // Init has index 0 and an unlisted status has -1, so both stop the chain with
                    // a log. PostCondition, the last entry, is handled above, so phase + 1 stays
                    // in range. Example: Ready, at index 2, moves on to StateArrangement.
                    int phase = Phases.IndexOf(CurStatus);
                    if (phase > 0)
                    {
                        Process(to, Phases[phase + 1]);
                    }
                    else
                    {
                        FSLogger.Error("Invalid Status " + CurStatus.ToString());
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// OnCompleteStatus for the current phase fires in both branches; only the branch without a
        /// wait advances.
        /// </summary>
        private void Process(State to, Status next)
        {
            FSLogger.Error($"Process cur:{CurStatus.ToString()}|next:{next}");

            if (CheckWaitRequest())
            {
                // The wait is recorded before OnCompleteStatus is raised. A handler that calls
                // StatusDone synchronously therefore already finds it and resumes the chain.
                waitingInfo = new WaitingInfo(to.Name, CurStatus, next);
                FSLogger.Info("Waiting " + CurStatus.ToString() + " StatusDone call.....");
                OnCompleteStatus(CurState, to, CurStatus, ChangeRequestInfo);
            }
            else
            {
                OnCompleteStatus(CurState, to, CurStatus, ChangeRequestInfo);
                ChangeCondition(to, next);
            }
        }

        private bool CheckWaitRequest()
        {
            // ChangeRequestInfo must be set by this point; a null WaitList means no phase waits.
            if (ChangeRequestInfo.WaitList?.Contains(CurStatus) == true)
            {
                FSLogger.Error("this " + CurStatus.ToString() + " requested Waiting");
                return true;
            }
            return false;
        }

        public void SetInitialState(State state)
        {
            // Only the first call takes effect; later calls are logged and ignored.
            if (CurState == null)
            {
                FSLogger.Error("SetInitialState state:[" + state.Name + "]");
                CurState = state;
            }
            else
            {
                FSLogger.Error("InitialState is already set.");
            }
        }

        public bool AddState(State state)
        {
            // States are identified by Name alone, so a second State with an existing name is
            // rejected.
            if (StateList.Contains(state.Name))
            {
                FSLogger.Info("State" + state.ToString() + " is already included");
                return false;
            }
            StateList.Add(state.Name);
            return true;
        }

        public bool RequestChangeState(State dest, RequestInfo requestinfo)
        {
            if (dest == null)
            {
                FSLogger.Info("state is null");
                return false;
            }

            if (!StateList.Contains(dest.Name))
            {
                FSLogger.Info("state is invalid state, you need to add state first");
                return false;
            }

            FSLogger.Error($"RequestChangeState START stateName:{dest.Name}|reason:{requestinfo?.Reason}");
            bool ret = false;
            // A change starts only when the machine is idle (Init) or the last change has finished
            // (PostCondition). A request made mid-change, including while paused, is refused and
            // returns false.
            switch (CurStatus)
            {
                case Status.Init:
                case Status.PostCondition:
                    {
                        ChangeRequestInfo = requestinfo;
                        ret = ChangeCondition(dest, Status.PreCondition);
                    }
                    break;
                default:
                    FSLogger.Info($"Invalid status {CurStatus}");
                    break;
            }
            FSLogger.Error($"RequestChangeState END [{ret}] {dest}");
            return ret;
        }

        public void StatusDone(State to, Status status)
        {
            FSLogger.Error($"StatusDone [{to.Name}] {status}");

            if (waitingInfo == null)
            {
                FSLogger.Error("waitingInfo is null. Invalid StatusDone call");
                return;
            }

            // Both the state name and the paused phase must match; otherwise the call is logged
            // and the machine stays paused.
            if (waitingInfo.StateName == to.Name)
            {
                if (waitingInfo.CurStatus == status)
                {
                    Status curstatus = waitingInfo.NextStatus;
                    // Cleared before resuming, because ChangeCondition may pause again at a later
                    // phase and store a new WaitingInfo that must survive.
                    waitingInfo = null;
                    ChangeCondition(to, curstatus);
                }
                else
                {
                    FSLogger.Error($"Not matched.  waiting:{waitingInfo.CurStatus}|donecall:{status} Invalid StatusDone call");
                }
            }
            else
            {
                FSLogger.Error("Not matched.  waiting:" + waitingInfo.StateName + "|donecall:" + to.Name + " Invalid StatusDone call");
            }
        }

        /// <summary>
        /// Only raises OnRequestPrepare; the status and the states stay unchanged.
        /// </summary>
        public void RequestPrepareStateChange(State state)
        {
            FSLogger.Error($"RequestPrepareStateChange : {state}");
            OnRequestPrepare(state);
        }

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event OnChangeStatus OnChangeStatus = new OnChangeStatus((from, to, status, info) => { });
        public event OnCompleteStatus OnCompleteStatus = new OnCompleteStatus((from, to, status, info) => { });
        public event OnRequestPrepareState OnRequestPrepare = new OnRequestPrepareState((state) => { });
    }
}
