/*
 * Handles leaving multiview: it takes an exit request, and when the state machine is busy it hands
 * the request to DelayJobControl instead of acting on it. Otherwise it records the off reason,
 * sends the KPI, asks the state machine for the full-screen layout, and quits the application if a
 * real exit is asked for or preloading is off. Initialize subscribes to
 * DelayJobControl.OnRequestExit so that deferred requests come back into RequestExit, and
 * Terminate unsubscribes. The alreayExit flag is shared across calls and is reset only by
 * Initialize.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.StateMachine;
using MSView.Controls.Effector;
using MSView.Controls.Common;
using MSView.Controls.KPI;
using MSView.Controls.MVLayout;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using MSView.Controls.StateChange;
using MSView.Models.Multiview;
using MSView.TextResource;

namespace MSView.Controls.StateChange
{
    class Exiter : Singleton<Exiter>
    {
        public delegate void onRequestExit();
        public event onRequestExit OnRequestExit;

        MultiViewOffReason offReason = MultiViewOffReason.NONE;
        /// <summary>
        /// Stays null until SupportPreloading is first read, then caches that result for the life
        /// of the instance.
        /// </summary>
        private bool? isSupportPreloading = null;
        /// <summary>
        /// Set once an exit has gone through so that later requests return early; cleared by
        /// Initialize.
        /// </summary>
        private bool alreayExit = false;

        Exiter()
        {
            // Reads SupportPreloading on a parallel task at construction so the cached value is
            // usually ready before an exit needs it.
            FSParallelThread.Task((Object p) =>
            {
                var value = SupportPreloading;
                FSLogger.Error($"{value}");

                return null;
            }, null, false, 5000);
        }

        public void Initialize()
        {
            FSLogger.Info();
            alreayExit = false;
            offReason = MultiViewOffReason.NONE;
            // Deferred RequestExit jobs reach OnRequestExitByDelayJob only while this subscription
            // is active.
            Singleton<DelayJobControl>.GetInstance().OnRequestExit += OnRequestExitByDelayJob;
        }

        public void Terminate()
        {
            FSLogger.Info();
            Singleton<DelayJobControl>.GetInstance().OnRequestExit -= OnRequestExitByDelayJob;
        }

        ~Exiter()
        {
        }

        private void SendKPI(MultiViewOffReason offReason)
        {
            KPIManager.API.ExitMultiview(offReason);
        }

        public MultiViewOffReason GetOffReason()
        {
            return offReason;
        }

        public void RequestExit(MultiViewOffReason offReason, bool realExit = false)
        {
            FSLogger.Error($"RequestExit START offReason : {offReason}");

            MVState targetInfo;
            List<Status> allowStatusList;

            // While in PostCondition with a delay job still running, the reason is stored on
            // DelayJobControl as a pending exit rather than queued as a new job.
            if(Singleton<StateMachineControl>.GetInstance().GetCurStatus() == Status.PostCondition
                && Singleton<DelayJobControl>.GetInstance().IsProcessingDelayJob() ) {

                FSLogger.Error("Cannot be terminated because DelayJob is processing");
                Singleton<DelayJobControl>.GetInstance().SetNeedToExitWhileProcessing(offReason);
                return;
            }

            // In any status other than PostCondition or Init, the request is queued as a
            // RequestExit delay job and nothing else happens now.
            if (Singleton<StateMachineControl>.GetInstance().GetCurStatus() != Status.PostCondition
                   && Singleton<StateMachineControl>.GetInstance().GetCurStatus() != Status.Init) {

               FSLogger.Error("********************************************************************");
               FSLogger.Error("Current[" + Singleton<StateMachineControl>.GetInstance().GetCurStatus() + "] " +
                   "it is not PostCondition or Init. Delay this request");
               FSLogger.Error("********************************************************************");
               Singleton<DelayJobControl>.GetInstance().AddDelayJob(DelayJobControl.DelayJobType.RequestExit, null, null, offReason);
               return;
           }

            // A realExit call skips this guard, so it repeats the whole sequence even after an
            // earlier exit.
            if (alreayExit && !realExit) {
                FSLogger.Info($"Alreay Exit");
                return;
            }

            // The reason is stored before the layout change starts because OnRemoveWind reads it
            // back through GetOffReason.
            this.offReason = offReason;
            SendKPI(offReason);
            alreayExit = true;

            Singleton<DelayJobControl>.GetInstance().SetFlagOfFinalizeMultiview(true);

            MVState curInfo = Singleton<StateMachineControl>.GetInstance().GetCurMVState();
            // The target is the full-screen layout, and HIDE_MULTI_VIEW is the only status this
            // request permits.
            targetInfo = new MVState(MVLayoutFactory.LayoutDataManager.GetMVFullScreenLayout());
            allowStatusList = new List<Status> { Status.HIDE_MULTI_VIEW, };

            Singleton<StateMachineControl>.GetInstance().RequestChange(
                targetInfo,
                new RequestInfo(RequestReason.ExitMV, allowStatusList));

            // The handler removes itself after it runs, so each accepted exit attaches it once.
            Singleton<EffectorManager>.GetInstance().OnRemoveWind += OnRemoveWind;

            // if exist Caller, MSView tells Exit to Caller otherwise does not tell.
            OnRequestExit?.Invoke();

            // Without a real exit and with preloading supported, the process keeps running after
            // multiview is hidden.
            if (realExit == true || !SupportPreloading)  {
                FSLogger.Info("It is real Exit");
                Tizen.Applications.Application.Current.Exit();
            }

            FSLogger.Error("RequestExit END");
        }

        private void OnRemoveWind()
        {
            MultiViewOffReason offReason = Singleton<Exiter>.GetInstance().GetOffReason();

            // Only NOT_SUPPORTED_2HDMI shows a toast; every other reason closes silently.
            switch (offReason) {
                case MultiViewOffReason.NOT_SUPPORTED_2HDMI:
                    Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(
                    string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CANOV_EXIT_SERVICE_SLK_EXIT,
                    TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE)
                    , 3); // MultiView can only be used with the TV remote.
                    break;
                default:
                    break;
            }

            Singleton<EffectorManager>.GetInstance().OnRemoveWind -= OnRemoveWind;
        }

        /// <summary>
        /// Passes no realExit, so a deferred request is dropped if an exit has already gone
        /// through.
        /// </summary>
        private void OnRequestExitByDelayJob(MultiViewOffReason offReason)
        {
            FSLogger.Error($"OnRequestExitByDelayJob offReason:[{offReason}]");
            RequestExit(offReason);
        }

        private bool SupportPreloading
        {
            get
            {
                // The marker file's presence turns preloading off; if it is absent or the check
                // throws, preloading counts as supported. For example, a failed Exists call sets
                // true.
                if (!isSupportPreloading.HasValue)
                {
                    try
                    {
                        if(global::System.IO.File.Exists("/home/owner/apps_rw/com.quavilor.tv.multiscreen/data/disable_preloading"))
                        {
                            FSLogger.Error("MultiView preloading do not support");
                            isSupportPreloading = false;
                        }
                        else
                        {
                            FSLogger.Error("MultiView preloading support");
                            isSupportPreloading = true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to get multiview preloading support file tag. error {e.Message}");
                        isSupportPreloading = true;
                    }
                }

                return isSupportPreloading.Value;
            }
        }

    }
}
