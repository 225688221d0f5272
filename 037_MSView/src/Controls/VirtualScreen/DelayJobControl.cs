/*
 * Queues deferred multiview work (window show, resize, zone count changes, size-change requests,
 * rotation, alpha changes, screen removal) and replays it in arrival order when ProcessDelayJob is
 * called, raising one event per job. An exit request is not queued: it sets a flag that blocks
 * further jobs, and the exit event is raised once on the next processing pass. A state change
 * recorded by SetStateChangeInfo is raised only after the queue drains. An exit requested mid-pass
 * through SetNeedToExitWhileProcessing stops the loop after the current job, and the exit event is
 * raised in place of the state change. Per-screen counters collapse repeated zone count changes so
 * that only the last one processed for a screen raises its event. Calls are expected on the thread
 * that built the instance; calls from other threads are only logged.
 */
using StateMachine = Tizen.TV.ScreenOnScreen.StateMachine;
using MSView.Controls.Screen;
using MSView.Models.Layout;
using MSView.Models.Multiview;
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.ScreenOnScreen;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.VirtualScreen;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.VirtualScreen
{
    internal class DelayJobControl : Singleton<DelayJobControl>
    {
        #region Attribute
        /// <summary>
        /// Set when a RequestExit job is added. From then on AddDelayJob drops every job, and
        /// ProcessDelayJob raises the exit in place of running the queue; only Terminate clears it.
        /// </summary>
        private bool isExit = false;
        /// <summary>
        /// Keeps the exit event from being raised more than once through ProcessDelayJob, and makes
        /// AddDelayJob drop new jobs.
        /// </summary>
        private bool isAlreadyExit = false;
        /// <summary>
        /// True only while the ProcessDelayJob loop is running, as reported by
        /// IsProcessingDelayJob.
        /// </summary>
        private bool isProcessingDelayJob = false;
        /// <summary>
        /// When set during a pass, the loop stops after the current job, the pending state change
        /// is skipped, and the exit is raised once the loop ends.
        /// </summary>
        private bool needToExitWhileProcessing = false;
        /// <summary>
        /// While true, both AddDelayJob and ProcessDelayJob return at once; Initialize clears it
        /// and Terminate leaves it as is.
        /// </summary>
        private bool isFinalizeMultiview = false;

        /// <summary>
        /// Thread ID captured in the constructor and compared by CheckIfMainThread.
        /// </summary>
        private int mainThreadID = 0;

        /// <summary>
        /// FIFO queue: jobs are appended at the end and taken from index 0.
        /// </summary>
        private List<DelayJob> jobList;
        /// <summary>
        /// Holds a single pending state change, so a later SetStateChangeInfo overwrites an earlier
        /// one and only the latest is raised.
        /// </summary>
        private StateChangeInfo scInfo;
        /// <summary>
        /// Number of queued ZoneCntChange jobs per screen, with one entry for every EnumVSName
        /// value, created in the constructor.
        /// </summary>
        private Dictionary<EnumVSName, int> zoneCntChangeCBCount;

        /// <summary>
        /// Reason handed to OnRequestExit; the latest RequestExit or SetNeedToExitWhileProcessing
        /// overwrites it.
        /// </summary>
        private MultiViewOffReason offReason = MultiViewOffReason.OTHERS;

        public enum DelayJobType
        {
            None,
            /// <summary>
            /// Never placed in jobList; AddDelayJob only sets isExit and offReason.
            /// </summary>
            RequestExit, //MSView Exit Manually.
            WindowShowDelay,
            WindowResize,
            ZoneCntChange,
            /// <summary>
            /// The job's Sender carries the target MVState.
            /// </summary>
            RequestSizeChange, //Call OnRequeset Function Delayed
            DeviceRotate,
            ChangeAlpha,
            /// <summary>
            /// The job's Sender carries the MVScreenPosition to remove.
            /// </summary>
            RemoveScreen,
        }

        /// <summary>
        /// Record of one queued job; Sender and Arg are passed unchanged to the matching event.
        /// </summary>
        internal class DelayJob
        {
            public DelayJobType Type { get; set; } = DelayJobType.None;
            public object Sender { get; set; } = null;
            public EventArgs Arg { get; set; } = null;

            public DelayJob(DelayJobType type, object sender, EventArgs arg)
            {
                Type = type;
                Sender = sender;
                Arg = arg;
            }
        }

        internal class StateChangeInfo
        {
            public bool NeedStateChange { get; set; } = false;
            public MVState State { get; set; } = null;
            public StateMachine.RequestInfo Info { get; set; } = null;
            public void ResetAllInfo()
            {
                NeedStateChange = false;
                State = null;
                Info = null;
            }
        }
        #endregion

        #region Events
        public delegate void NotifyOnShowDelay(object sender, EventArgs args);
        /// <summary>
        /// Each event starts with an empty delegate, so Invoke is safe to call with no subscribers.
        /// </summary>
        public event NotifyOnShowDelay OnShowDelay = delegate { };

        public delegate void NotifyOnResize(object sender, EventArgs args);
        public event NotifyOnResize OnResize = delegate { };

        public delegate void NotifyOnZoneCntChange(object sender, EventArgs args);
        public event NotifyOnZoneCntChange OnZoneCntChange = delegate { };

        public delegate void NotifyRequestExit(MultiViewOffReason offReason);
        public event NotifyRequestExit OnRequestExit = delegate { };

        public delegate void NotifyOnRequestStateChange(MVState dest);
        public event NotifyOnRequestStateChange OnRequestStateChange = delegate { };

        public delegate void NotifyOnRemoveScreen(MVScreenPosition screenPosition);
        public event NotifyOnRemoveScreen OnRemoveScreen = delegate { };

        public delegate void NotifyOnRequestChange(StateMachine.State dest, StateMachine.RequestInfo requestinfo);
        public event NotifyOnRequestChange OnRequestChange = delegate { };

        public delegate void NotifyOnRotation();
        public event NotifyOnRotation OnRotation = delegate { };

        public delegate void NotifyOnChangeAlpha(object sender, EventArgs args);
        public event NotifyOnChangeAlpha OnChangeAlpha = delegate { };

        #endregion

        #region private methods
        /// <summary>
        /// Private, so instances come from the Singleton base; whichever thread runs this becomes
        /// the expected thread.
        /// </summary>
        private DelayJobControl()
        {
            FSLogger.Info("Constructor DelayJobControl");
            jobList = new List<DelayJob>();
            scInfo = new StateChangeInfo();
            zoneCntChangeCBCount = new Dictionary<EnumVSName, int>();
            InitializeZoneCntChangeCBCount();
            CheckMainThreadID();
        }

        ~DelayJobControl()
        {

        }

        /// <summary>
        /// Resets only the pending state change and the finalize flag; the queue, exit flags and
        /// counters are reset by Terminate.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info();

            scInfo.ResetAllInfo();
            isFinalizeMultiview = false;
        }

        public void Terminate()
        {
            FSLogger.Info();

            // Returns every flag, counter and the queue to its starting state so a new session
            // begins clean.
            offReason = MultiViewOffReason.OTHERS;
            isProcessingDelayJob = false;
            needToExitWhileProcessing = false;

            isExit = false;
            isAlreadyExit = false;
            ResetZoneCntChangeCBCount();
            jobList.Clear();
        }

        /// <summary>
        /// Uses Dictionary.Add, which throws on a duplicate key, so this must run only once, from
        /// the constructor.
        /// </summary>
        private void InitializeZoneCntChangeCBCount()
        {
            FSLogger.Error();

            foreach (EnumVSName vsname in Enum.GetValues(typeof(EnumVSName)))
            {
                zoneCntChangeCBCount.Add(vsname, 0);
            }
        }

        private void ResetZoneCntChangeCBCount()
        {
            FSLogger.Error();

            foreach (EnumVSName vsname in Enum.GetValues(typeof(EnumVSName)))
            {
                zoneCntChangeCBCount[vsname] = 0;
            }
        }

        /// <summary>
        /// Counts only jobs whose arg is an AppCntEventArgs; ZoneCntChange jobs with any other arg
        /// are queued but not counted.
        /// </summary>
        private void UpdateZoneCntChangeCBCount(EventArgs arg)
        {
            FSLogger.Error();

            AppCntEventArgs eventArg = arg as AppCntEventArgs;

            if (eventArg != null)
            {
                EnumVSName vsname = ScreenManager.GetInstance().GetVSName(eventArg.json.clientlist.vsid);
                zoneCntChangeCBCount[vsname] += 1;

                FSLogger.Error($"Add ZoneCntChange VSName:[{vsname}], Count:[{zoneCntChangeCBCount[vsname]}]");
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Checks run in order: finalized or already exited, then a pending exit, then the job is
        /// queued. A RequestExit replaces no queued jobs but makes ProcessDelayJob skip them.
        /// </summary>
        public void AddDelayJob(DelayJobType type, object sender = null, EventArgs arg = null, MultiViewOffReason offReason = MultiViewOffReason.OTHERS)
        {
            FSLogger.Error("AddDelayJob Type:[" + type.ToString() + "]");

            CheckIfMainThread();

            // Dropped silently: after finalize or exit, no job can be queued.
            if (isAlreadyExit || isFinalizeMultiview)
            {
                FSLogger.Error("Multiview already finalize or exit");
                return; //Nothing to do!
            }

            if (isExit)
            {
                FSLogger.Error("Exit job already exists. Skip add job.");
                return;
            }

            if (type == DelayJobType.RequestExit)
            {
                FSLogger.Error("Add ReqeustExit job.");
                isExit = true;
                this.offReason = offReason;
            }
            else
            {
                // The counter is bumped at queue time so ProcessZoneCntChange can tell how many
                // later jobs for the same screen are still waiting.
                if (type == DelayJobType.ZoneCntChange)
                {
                    UpdateZoneCntChangeCBCount(arg);
                }

                DelayJob job = new DelayJob(type, sender, arg);
                jobList.Add(job);
            }
        }

        /// <summary>
        /// Removes and returns the head of the queue; on an empty queue it returns false with job
        /// set to null.
        /// </summary>
        public bool TryGetFirstDelayJob(out DelayJob job)
        {
            bool isSuccess;

            if (jobList.Count <= 0)
            {
                FSLogger.Error("JobList is empty.");
                isSuccess = false;
                job = null;
            }
            else
            {
                isSuccess = true;
                job = jobList[0];
                jobList.RemoveAt(0);
            }

            return isSuccess;
        }

        /// <summary>
        /// With an exit pending, it raises the exit at most once and leaves queued jobs untouched.
        /// Otherwise it drains the queue in order, then raises either the stored state change or a
        /// deferred exit, never both.
        /// </summary>
        public void ProcessDelayJob()
        {
            FSLogger.Error();

            CheckIfMainThread();

            if (isFinalizeMultiview)
            {
                FSLogger.Error("Multiview is already finalized.");
                return;
            }

            if (isExit) //RequestExit
            {
                // The exit is raised before isAlreadyExit is set, so a re-entrant call from an
                // exit handler would raise it a second time.
                if (!isAlreadyExit)
                {
                    ProcessRequestExit(offReason);
                    isAlreadyExit = true;
                }
            }
            else if (jobList.Count == 0)
            {
                FSLogger.Error("DelayJob is empty.");
            }
            else
            {
                FSLogger.Error("[DelayJob] START");

                isProcessingDelayJob = true;

                // The count is read again on each pass, so jobs that handlers add during the loop
                // run in the same pass.
                while (jobList.Count > 0)
                {
                    if (TryGetFirstDelayJob(out DelayJob job))
                    {
                        if (job != null)
                        {
                            switch (job.Type)
                            {
                                case DelayJobType.WindowShowDelay:
                                    ProcessShowDelay(job.Sender, job.Arg);
                                    break;

                                case DelayJobType.WindowResize:
                                    ProcessResize(job.Sender, job.Arg);
                                    break;

                                case DelayJobType.ZoneCntChange:
                                    ProcessZoneCntChange(job.Sender, job.Arg);
                                    break;

                                case DelayJobType.RequestSizeChange:
                                    ProcessRequestSizeChange(job.Sender);
                                    break;

                                case DelayJobType.DeviceRotate:
                                    ProcessRotate();
                                    break;

                                case DelayJobType.ChangeAlpha:
                                    ProcessChangeAlpha(job.Sender, job.Arg);
                                    break;

                                case DelayJobType.RemoveScreen:
                                    ProcessRemoveScreen(job.Sender);
                                    break;

                                default:
                                    FSLogger.Error("Job type is invalid");
                                    break;
                            }

                            // Checked after each job, so the current job always finishes before
                            // the loop stops.
                            if (needToExitWhileProcessing)
                            {
                                FSLogger.Error("Need to Exit while processing DelayJob");
                                break; //Exit while loop
                            }
                        }
                    }
                }

                isProcessingDelayJob = false;
                // Counters and any jobs left behind by an early break are discarded, so the next
                // pass starts fresh.
                ResetZoneCntChangeCBCount();
                jobList.Clear();

                FSLogger.Error("[DelayJob] END");

                //To reduce of CPU load, ChangeState is executed after each delayjobs.
                if (scInfo.NeedStateChange && !needToExitWhileProcessing)
                {
                    FSLogger.Error("Need to change state");

                    // Raised once per pass even if several changes were recorded; only the last
                    // recorded one is delivered.
                    OnRequestChange.Invoke(scInfo.State, scInfo.Info);
                    scInfo.ResetAllInfo();
                }

                // The flag is cleared before the exit is raised, so the next pass runs normally.
                if (needToExitWhileProcessing)
                {
                    needToExitWhileProcessing = false;
                    ProcessRequestExit(offReason);
                }
            }
        }

        /// <summary>
        /// Lets callers decide whether to defer their own work, or to use
        /// SetNeedToExitWhileProcessing in place of an immediate exit.
        /// </summary>
        public bool IsProcessingDelayJob()
        {
            FSLogger.Error($"IsProcessingDelayJob isProcessingDelayJob:[{isProcessingDelayJob}]");
            return isProcessingDelayJob;
        }

        /// <summary>
        /// Takes effect only while the ProcessDelayJob loop is running; if set outside it, the flag
        /// stays until the next pass that has jobs.
        /// </summary>
        public void SetNeedToExitWhileProcessing(MultiViewOffReason offReason)
        {
            FSLogger.Error($"SetNeedToExitWhileProcessing offReason:[{offReason}]");
            needToExitWhileProcessing = true;
            this.offReason = offReason;
        }

        /// <summary>
        /// Does not raise the change immediately; it is held until the end of the next
        /// ProcessDelayJob pass that has jobs.
        /// </summary>
        public void SetStateChangeInfo(MVState dest, StateMachine.RequestInfo info)
        {
            FSLogger.Error("SetStateChangeInfo State:[" + dest.Name + "]");

            scInfo.NeedStateChange = true;
            scInfo.State = dest;
            scInfo.Info = info;
        }

        /// <summary>
        /// When true, AddDelayJob and ProcessDelayJob become no-ops.
        /// </summary>
        public void SetFlagOfFinalizeMultiview(bool isFinalize)
        {
            FSLogger.Error($"SetFlagOfFinalizeMultiview isFinalize:[{isFinalize}]");
            isFinalizeMultiview = isFinalize;
        }
        #endregion

        #region Process DelayJob

        /// <summary>
        /// Process job DelayJobType.RequestExit
        /// </summary>
        private void ProcessRequestExit(MultiViewOffReason offReason)
        {
            // Invoked both for a queued exit and for an exit deferred during processing.
            FSLogger.Error();
            OnRequestExit.Invoke(offReason);
        }

        /// <summary>
        /// Process job DelayJobType.WindowShowDelay
        /// </summary>
        private void ProcessShowDelay(object sender, EventArgs arg)
        {
            FSLogger.Error();
            OnShowDelay.Invoke(sender, arg);
        }

        private void ProcessResize(object sender, EventArgs arg)
        {
            FSLogger.Error();
            OnResize.Invoke(sender, arg);
        }

        /// <summary>
        /// Process job DelayJobType.DeviceRotate
        /// </summary>
        private void ProcessRotate()
        {
            FSLogger.Error();
            OnRotation.Invoke();
        }

        private void ProcessChangeAlpha(object sender, EventArgs arg)
        {
            FSLogger.Error();
            OnChangeAlpha.Invoke(sender, arg);
        }

        /// <summary>
        /// A Sender that is not an MVScreenPosition is ignored without an event.
        /// </summary>
        private void ProcessRemoveScreen(object screenPosition)
        {
            FSLogger.Error();

            if (screenPosition is MVScreenPosition)
            {
                OnRemoveScreen.Invoke((MVScreenPosition)screenPosition);
            }
        }

        /// <summary>
        /// Process job DelayJobType.ZoneCntChange
        /// </summary>
        private void ProcessZoneCntChange(object sender, EventArgs arg)
        {
            // Example: three jobs queued for one screen set its count to 3. The first is skipped
            // and leaves 2, the second leaves 1, and the third sees 1, resets it to 0 and raises
            // the event. A count of 0 raises nothing.
            FSLogger.Error();
            AppCntEventArgs eventArg = arg as AppCntEventArgs;

            if (eventArg != null)
            {
                EnumVSName vsname = ScreenManager.GetInstance().GetVSName(eventArg.json.clientlist.vsid);

                if (zoneCntChangeCBCount[vsname] == 1)
                {
                    zoneCntChangeCBCount[vsname] = 0;
                    OnZoneCntChange.Invoke(sender, arg);
                }
                else if (zoneCntChangeCBCount[vsname] > 1)
                {
                    zoneCntChangeCBCount[vsname] -= 1;
                    FSLogger.Error($"Skip [{vsname}] ZoneCntChange. count:[{zoneCntChangeCBCount[vsname]}]");
                }
            }
        }

        /// <summary>
        /// Uses the job's Sender as the next MVState; a null or non-MVState Sender is logged and no
        /// event is raised.
        /// </summary>
        private void ProcessRequestSizeChange(object nextMVState)
        {
            if (nextMVState as MVState == null)
            {
                FSLogger.Error("NextMVState is null.");
            }
            else
            {
                FSLogger.Error("ProcessRequestSizeChange nextMVState:[" + (nextMVState as MVState).Name + "]");
                OnRequestStateChange.Invoke(nextMVState as MVState);
            }
        }

        private void CheckMainThreadID()
        {
            mainThreadID = Thread.CurrentThread.ManagedThreadId;
            FSLogger.Error($"MainThread ID: {mainThreadID}");
        }

        /// <summary>
        /// A call from another thread is only logged through an exception object; execution
        /// continues without any guard.
        /// </summary>
        private void CheckIfMainThread()
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;

            if (mainThreadID != threadId)
            {
                FSLogger.Exception(new Exception($"Current thread is not Main thread. Thread:[{threadId}]"));
            }
        }
        #endregion
    }
}
