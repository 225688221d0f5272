/*
 * Wraps a Tizen TtsClient in screen-reader mode. The constructor starts Init on a thread-pool
 * task, which prepares the client and waits for the ready event. The event is set once the state
 * turns Ready or Unavailable. Play waits on the same event, then queues text and starts playback
 * if speech is not already playing. Errors are logged, never thrown to the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Uix.Tts;

namespace PhotoCommonLCC
{
    public class TTS
    {
        TtsClient client;
        ManualResetEvent ready = new ManualResetEvent(false);
        /// <summary>
        /// Milliseconds, so both Init and Play wait at most 10 seconds.
        /// </summary>
        readonly int timeout = 10000;
        public TTS()
        {
            Task.Run(() => {
                Init();
            });
        }
        void Init()
        {
            LOG.E("tts init");
            try
            {
                client = new TtsClient();
                client.StateChanged += (obj, arg) => {
                    LOG.E("tts state " + arg.Previous.ToString() + "->" + arg.Current.ToString());
                    // Unavailable also sets the event so waiters are released; Play then checks
                    // the state and refuses to speak.
                    if (arg.Current == State.Ready || arg.Current == State.Unavailable)
                    {
                        ready.Set();
                    }
                };
                client.CurrentMode = Mode.ScreenReader;
                client.Prepare();
                if (!ready.WaitOne(timeout))
                {
                    throw new Exception("tts init timeout!");
                }
                LOG.E("TTS initialize success");
            }
            catch (Exception e)
            {
                LOG.E("failed to init : " + e.Message.ToString());
            }
        }
        public void Play(string contents)
        {
            try
            {
                LOG.E(" contents : " + contents);
                // The event is manual-reset and stays set, so after the first readiness Play does
                // not block. If it was never set, every call waits the full 10 seconds and then
                // logs a timeout.
                if (!ready.WaitOne(timeout))
                {
                    throw new TimeoutException("timeout!!.");
                }
                LOG.E("curr state : " + client.CurrentState.ToString());
                if (client.CurrentState == State.Unavailable)
                {
                    throw new Exception("unuvailable!");
                }
                client.AddText(contents,null, 0, 0);
                // When speech is already playing, the added text is queued behind it rather than
                // restarting playback.
                if (client.CurrentState != State.Playing)
                {
                    client.Play();
                }
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
        }
    }
}
