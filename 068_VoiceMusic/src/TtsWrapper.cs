/*
 * Speaks text through the platform TTS engine using a single shared instance, and only when the
 * system voice-guide setting is on. Play creates and prepares the TtsClient on first use, then
 * hands off to Run. Run steers the client toward Ready by preparing or stopping it, polls through
 * WaitFlag until Ready or a timeout, then queues and plays the text. The event handlers only log,
 * and the finalizer unprepares and disposes the client.
 */
using System;
using System.Threading.Tasks;
using Tizen;
using Tizen.Applications;
using Tizen.TV.System.Information;
using Tizen.Uix.Tts;

namespace VoiceMusic
{
    public class TtsWrapper
    {
        private const string LOG_TAG = "VOICEMUSIC";

        /// <summary>
        /// Created eagerly when the type is first used, and the private constructor keeps it the
        /// only instance, so the client field below is shared by every caller of GetInstance.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();

        /// <summary>
        /// Stays null until the first Play with voice guide on, is reused afterwards, and is
        /// released only by the finalizer.
        /// </summary>
        private TtsClient client;

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        private TtsWrapper()
        {
        }

        /// <summary>
        /// Unprepare is skipped in Created and Unavailable, while Dispose runs whenever a client
        /// exists.
        /// </summary>
        ~TtsWrapper()
        {
            if (null != client)
            {
                if (client.CurrentState!= State.Created && client.CurrentState!=Tizen.Uix.Tts.State.Unavailable)
                {
                    Log.Info(LOG_TAG, "client.CurrentState:" + client.CurrentState.ToString());
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }

        public static bool IsVoiceGuide()
        {
            // Play returns early when this setting is false, so no client is created while it
            // stays off.
            SystemSettings.GetValueBool(SystemSettingsKey.UsageVoiceGuide, out bool ttsOn);
            return ttsOn;
        }
        /// <summary>
        /// Declared async void, so callers cannot await it or see when the speaking sequence
        /// finishes.
        /// </summary>
        async public void Play(string contents)
        {

            if (!IsVoiceGuide())
            {
                Log.Info(LOG_TAG, "ttsOn is false do nothing");
                return;
            }

            // If construction or Prepare throws, the warning is logged and execution still reaches
            // Run. There the null client matches no case and never reads Ready, so Run waits out
            // the full WaitFlag timeout and logs that nothing was played.
            if (null == client)
            {
                try
                {
                    client = new TtsClient();
                    client.ErrorOccurred += ErrorOccuredHandler;
                    client.UtteranceCompleted += UtteranceCompletedHandler;
                    client.UtteranceStarted += UtteranceStartedHandler;
                    client.StateChanged += StateChangedHandler;
                    client.CurrentMode = Mode.ScreenReader;
                    client.Prepare();
                }
                catch (Exception e)
                {
                    Log.Warn(LOG_TAG, "exception:" + e);
                }
            }
            // Null or empty text becomes a single space, so AddText always receives at least one
            // character.
            if (null == contents || contents == "")
                contents = " ";

            await Run(contents);
        }

        async private Task Run(string contents)
        {
            try
            {
                Log.Debug(LOG_TAG, "Contents:" + contents);
                Log.Debug(LOG_TAG, "currentState:" + client?.CurrentState);
                // Prepare moves a Created client on, and Stop moves a Playing or Paused client on;
                // a client already in Ready is left alone so the text is queued at once.
                switch (client?.CurrentState)
                {
                    case State.Created:
                        client.Prepare();
                        break;
                    case State.Playing:
                    case State.Paused:
                        client.Stop();
                        break;
                }

                // Prepare and Stop may not reach Ready immediately, so the state is polled, and
                // AddText is attempted only in Ready.
                if (client?.CurrentState!=State.Ready)
                {
                    await WaitFlag(10);
                }

                if (client?.CurrentState == State.Ready)
                {
                    // A null language and zero voice type and speed leave those choices to the
                    // engine's defaults.
                    client.AddText(contents, null, 0, 0); 
                    Log.Debug(LOG_TAG, "state ready request Play");

                    client.Play();


                    Log.Debug(LOG_TAG, "after Play");
                }
                else
                {
                    Log.Debug(LOG_TAG, "tts is not played current state:" + client?.CurrentState);
                }

            }
            catch (Exception e)
            {
                Log.Warn(LOG_TAG, "exception:" + e);
            }

        }

        /// <summary>
        /// Checks the state once per second and stops early on Ready. With times = 10 it waits at
        /// most about 10 seconds, and i equals times only when all ten checks missed Ready, which
        /// triggers the expiry log.
        /// </summary>
        async private Task WaitFlag(int times)
        {
            int i;
            for (i = 0; i < times; ++i)
            {
                Log.Debug(LOG_TAG, "Wait currentState:" + client?.CurrentState+"  count:"+i);
                await Task.Delay(1000);
                if (client?.CurrentState == State.Ready)
                {
                    break;
                }
            }
            if(i==times)
                Log.Debug(LOG_TAG, "count:" + times.ToString()+"   expired");
        }

        /// <summary>
        /// The handlers below only log and change no state, so Run depends on polling CurrentState
        /// rather than on StateChanged.
        /// </summary>
        private void ErrorOccuredHandler(Object sender, ErrorOccurredEventArgs ea)
        {
            Log.Info(LOG_TAG, "UtteranceId:" + ea.UtteranceId.ToString() + "   ErrorValue:"+ ea.ErrorValue.ToString()+"   ErrorMessage:"+ea.ErrorMessage);
        }

        private void UtteranceCompletedHandler(Object sender, UtteranceEventArgs ea)
        {
            Log.Info(LOG_TAG, "UtteranceId:" + ea.UtteranceId.ToString());
            
        }

        private void UtteranceStartedHandler(Object sender, UtteranceEventArgs ea)
        {
            Log.Info(LOG_TAG, "UtteranceId:" + ea.UtteranceId.ToString());
            
        }

        private void StateChangedHandler(Object sender, StateChangedEventArgs ea)
        {
            Log.Info(LOG_TAG, "Previous:" + ea.Previous.ToString() + "   Current:" + ea.Current.ToString());
           
        }

    }
}
