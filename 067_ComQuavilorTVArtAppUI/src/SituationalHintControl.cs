/*
 * Drives voice-assistant hints through an UtteranceRecommender that is created on a background
 * task. The task keeps retrying until creation succeeds. Enable, Disable and ChangeState only
 * record the wanted state in volatile fields and rearm a one-second one-shot timer. OnTimer then
 * applies the latest recorded state, so quick successive calls collapse into one update.
 * ReportInnerState skips the timer and reports a status directly on a worker. The fields are
 * touched from callers, the init task and timer threads.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.UtteranceRecommender;

namespace Com.Quavilor.TV.ArtApp.UI
{
    ///<summary>
    /// Control Bixby Hint.
    ///</summary>
    internal sealed class SituationalHintControl
    {
        public static SituationalHintControl Instance { get; } = new SituationalHintControl();
        private UtteranceRecommender utteranceRecommender;
        /// <summary>
        /// None means no state to report. It has no entry in InnerStateMap and is never sent by
        /// OnTimer.
        /// </summary>
        public enum InnerMetaState
        {
            None = 0,
            State1 = 1,
            State2 = 2,
            State3 = 3,
            State4 = 4,
            State5 = 5,
            State6 = 6
        }

        /// <summary>
        /// Set once the recommender exists. Until then, StartTimer does nothing, and the requested
        /// state is only recorded in the reserved fields.
        /// </summary>
        private volatile bool ready;
        private volatile bool reservedEnableState;
        private volatile InnerMetaState reservedInnerState;
        /// <summary>
        /// The last enable state actually sent to the recommender. OnTimer compares it with
        /// reservedEnableState so Enable or Disable is sent only on change.
        /// </summary>
        private volatile bool currentEnableState;

        /// <summary>
        /// Ensure initialize(). Keep calling initialize until call success. It works on every 10 ms.
        /// </summary>
        private System.Threading.ManualResetEvent tryToInit = new System.Threading.ManualResetEvent(false);

        ///<summary>
        /// A constructor.
        ///</summary>
        private SituationalHintControl()
        {
            // The first attempt runs right after construction without waiting for Initialize.
            // Later attempts need the event to be signalled.
            System.Threading.Tasks.Task.Run(() =>
            {
                ArtLog.Error("start");
                while (true)
                {
                    tryToInit.Reset();
                    System.Threading.Tasks.Task.Delay(10).Wait();
                    try
                    {
                        ArtLog.Error("try to initialize");
                        utteranceRecommender = new UtteranceRecommender();
                        ArtLog.Error("initialized");

                        ready = true;
                        // Applies any state reserved through Enable, Disable or ChangeState before
                        // initialization finished, because their own StartTimer calls returned
                        // early.
                        StartTimer();
                        break; // no exception .. break;
                    }
                    catch (System.Exception ex)
                    {
                        ArtLog.Error(ex.ToString());
                    }

                    // After a failed attempt the loop waits indefinitely until Initialize signals
                    // the event (or has signalled it during the attempt), then tries again after a
                    // 10 ms delay.
                    tryToInit.WaitOne(-1);
                }
            });
        }

        /// <summary>
        /// Returns the recorded state, which may not have been sent yet.
        /// </summary>
        public InnerMetaState GetReservedInnerState()
        {
            return reservedInnerState;
        }

        /// <summary>
        /// Start initialize mechansim.
        /// </summary>
        public void Initialize()
        {
            // After success there is no retry loop left to wake, so the signal is skipped.
            if (ready)
            {
                ArtLog.Error("already initialized.");
                return;
            }

            // Wakes the retry loop in the constructor's task for one more attempt.
            tryToInit.Set();
        }

        /// <summary>
        /// Change to enable status.
        /// </summary>
        public void Enable()
        {
            ArtLog.Error("enable");
            // Only recorded here. The recommender is told in OnTimer about one second after the
            // last call.
            reservedEnableState = true;
            StartTimer();
        }

        /// <summary>
        /// Change to disable.
        /// </summary>
        public void Disable()
        {
            ArtLog.Error("disable");
            reservedEnableState = false;
            StartTimer();
        }

        /// <summary>
        /// Change inner state.
        /// </summary>
        public void ChangeState(InnerMetaState state)
        {
            ArtLog.Error("Change State to " + state.ToString());
            // Recorded state is reported by OnTimer only while enabled. Disabling clears it back
            // to None.
            reservedInnerState = state;
            StartTimer();
        }

        ///<summary>
        /// method for state report.
        ///</summary>
        public void ReportInnerState(InnerMetaState state)
        {
            string status;
            ArtLog.Info($"ReportInnerState : {state}");
            if (utteranceRecommender == null)
            {
                ArtLog.Info("utteranceRecommender is null");
                return;
            }

            // for zero latency, save the reserved status anyway..
            if (!reservedEnableState)
            {
                ArtLog.Info("Disabled");
                // While disabled, only the state is recorded. A later Enable then reports it
                // through OnTimer without another call to this method.
                reservedInnerState = state;
                return;
            }

            // InnerMetaState.None, or any value outside State1 to State6, is not in the map and is
            // not reported.
            if (!InnerStateMap.TryGetValue(state, out status))
            {
                ArtLog.Info("Invalid state");
                return;
            }

            // The status is handed to FSParallelThread with a 5000 argument. This method does not
            // update reservedInnerState when enabled.
            try
            {
                // not to block the caller (main/EO)
                FSParallelThread.Task(new WorkerTask((object o) => { FSLogger.Info($"######## Report!!! Enable [{reservedEnableState}] , status : [{status}]"); utteranceRecommender.ReportAppStatus(status); return null; }), null, false, 5000);
            }
            catch (System.Exception e)
            {
                ArtLog.Error(e.Message);
            }

        }

        private void StartTimer()
        {
            // Before initialization no timer is armed. The constructor's task calls StartTimer
            // once ready, and that applies what was reserved.
            if (!ready)
            {
                ArtLog.Info("not ready.");
                return;
            }

            lock (timerLock)
            {
                // Each call discards the pending timer and arms a new one. For example, Enable at
                // 0 ms and then ChangeState(State2) at 300 ms produce a single OnTimer at about
                // 1300 ms that enables the hints and reports State2.
                if (delayedTimer != null)
                {
                    ArtLog.Info("extend");
                    delayedTimer.Dispose();
                    delayedTimer = null;
                }

                // Fires once after 1000 ms. The -1 period disables repetition.
                delayedTimer = new System.Threading.Timer(OnTimer, null, 1000, -1);
            }
        }

        private System.Threading.Timer delayedTimer;
        private readonly object timerLock = new object();

        private void OnTimer(System.Object obj)
        {
            ArtLog.Error($"on timer resInnState {reservedInnerState} resEnState {reservedEnableState} curr {currentEnableState}");
            lock (timerLock)
            {
                // Releases the one-shot timer that just fired, under the same lock StartTimer uses
                // to replace it.
                if (delayedTimer != null)
                {
                    delayedTimer.Dispose();
                    delayedTimer = null;
                }
            }

            try
            {
                if (reservedEnableState)
                {
                    // Enable is sent only on a change from disabled, so repeated Enable calls do
                    // not resend it.
                    if (!currentEnableState)
                    {
                        ArtLog.Error("change to enable");
                        utteranceRecommender.ControlHints(Command.Enable, 0);
                        currentEnableState = true;
                    }

                    if (reservedInnerState != InnerMetaState.None)
                    {
                        ArtLog.Error($"set reserved state {reservedInnerState}");
                        // The enum name is sent as the status, and those names match the strings
                        // in InnerStateMap.
                        utteranceRecommender.ReportAppStatus(reservedInnerState.ToString());
                    }
                }
                else if (currentEnableState)
                {
                    ArtLog.Error("change to disable");
                    utteranceRecommender.ControlHints(Command.Disable, 0);
                    currentEnableState = false;
                    // Clearing the reserved state means a later Enable reports nothing until a new
                    // state is set.
                    reservedInnerState = InnerMetaState.None;
                }

            }
            catch (System.Exception e)
            {
                // A recommender failure is logged, and currentEnableState keeps its old value.
                ArtLog.Error($"failed {e}");
            }
        }

        /// <summary>
        /// Maps each reportable state to the status string ReportInnerState sends. Each string
        /// equals the enum member's name.
        /// </summary>
        private static readonly Dictionary<InnerMetaState, string> InnerStateMap = new Dictionary<InnerMetaState, string>
        {
            {InnerMetaState.State1, "State1"},
            {InnerMetaState.State2, "State2"},
            {InnerMetaState.State3, "State3"},
            {InnerMetaState.State4, "State4"},
            {InnerMetaState.State5, "State5"},
            {InnerMetaState.State6, "State6"}
        };
    }
}
