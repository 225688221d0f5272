/*
 * Polls once per second until the voice app has supplied Bixby terms, so a loading state can be
 * shown in the meantime. StartTimer stores the caller's handler and starts a shared one-second
 * timer. Each tick asks the voice app whether terms are fetched. On the first positive answer it
 * requests revised or onboarding terms, then waits for TermsUtil to report them received. The tick
 * reports FETCH_BIXBY_TERMS_SUCCESS or FETCH_BIXBY_TIME_OUT through the handler and stops.
 * DestroyTimer releases the timer so the next StartTimer builds a new one.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;

namespace com.quavilor.tv.VoiceInstant.Widget
{
    // Timer use to show loading before Bixby's Terms is ready.
    internal class LoadBixbyTermsTimer
    {
        // 프라퍼티에서 로그를 남기지 말 것...
        private static readonly LoadBixbyTermsTimer _loadBixbyTermsTimer = new LoadBixbyTermsTimer();

        private Timer loadingTimer;
        private int retryCount;
        /// <summary>
        /// Stays true once set and is not reset by StartTimer, so a later run skips the fetch query
        /// and waits only for received terms.
        /// </summary>
        private bool isFetchedBixbyTerms = false;

        private event EventHandler<ELoadTimerEventArgs> LoadingEventHandler;

        private LoadBixbyTermsTimer()
        {
        }

        public static LoadBixbyTermsTimer Instance
        {
            get { return _loadBixbyTermsTimer; }
        }

        public void StartTimer(EventHandler<ELoadTimerEventArgs> evtHandler)
        {
            VoiceInstantLogger.E();
            retryCount = 0;
            // Assignment replaces any handler from an earlier run instead of adding to it.
            LoadingEventHandler = evtHandler;

            if (loadingTimer == null)
            {
                VoiceInstantLogger.E("loadingTimer is null.");
                loadingTimer = new Timer(1000);
                loadingTimer.Tick += OnLoadingTimeout;
            }

            loadingTimer.Start();
        }

        public void DestroyTimer()
        {
            VoiceInstantLogger.E();
            CommonFunc.TimerDestroy(loadingTimer, OnLoadingTimeout);
            loadingTimer = null;
        }

        /// <summary>
        /// Returning true keeps the timer ticking; returning false stops it.
        /// </summary>
        private bool OnLoadingTimeout(object source, Timer.TickEventArgs e)
        {
            VoiceInstantLogger.E();

            if (!(isFetchedBixbyTerms) )
            {
                MessagePortControl.Instance.SendMsgToVoiceApp("IsFetchedBixbyTerms", "");                
            }

            if ( Common.TermsUtil.IsFetchedBixbyTerms() && !(isFetchedBixbyTerms) )
            {
                VoiceInstantLogger.E("Fetched Bixby Terms Success.");
                isFetchedBixbyTerms = true;
                // Resetting the count gives the wait for received terms its own full retry budget.
                retryCount = 0;
                // Cleared so only terms received after this request count as success.
                Common.TermsUtil.IsReceiveBixbyTerms = false;
                if( CommonFunc.IsTermsRevised) // if Terms Revised, then send request to get ReviserdTerms
                {
                    VoiceInstantLogger.E("Terms Revised.");
                    MessagePortControl.Instance.SendMsgToVoiceApp("GetRevisedTerms", "");
                }
                else
                {
                    MessagePortControl.Instance.SendMsgToVoiceApp("GetOnboardingTerms", "");
                }
                loadingTimer.Interval = 1000;
                return true;
            }

            // Checked before incrementing: with the count starting at 0, ticks 1 to 31 raise it to
            // 31, and the 32nd tick without progress times out.
            if (retryCount > (30))
            {
                VoiceInstantLogger.E("Terms are still NOT ready after 30s, cancel show onboarding");

                retryCount = 0;

                ELoadTimerEventArgs evt = new ELoadTimerEventArgs();
                evt.evtID = ELoadTimerEventID.FETCH_BIXBY_TIME_OUT;
                LoadingEventHandler?.Invoke(this, evt);
                return false;
            }

            if (Common.TermsUtil.IsReceiveBixbyTerms)
            {
                VoiceInstantLogger.E("Receive Bixby Terms Success.");

                ELoadTimerEventArgs args = new ELoadTimerEventArgs();
                args.evtID = ELoadTimerEventID.FETCH_BIXBY_TERMS_SUCCESS;

                LoadingEventHandler?.Invoke(this, args);
                return false;
            }
            else
            {
                //터미 회신까지 기다림...
                VoiceInstantLogger.E("Terms are NOT ready, retry " + retryCount);
                retryCount++;
                loadingTimer.Interval = 1000;
                return true;
            }
        }
    }
}
