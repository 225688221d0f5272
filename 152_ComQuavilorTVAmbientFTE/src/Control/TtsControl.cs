/*
 * Speaks short texts through one TTS client in screen-reader mode, gated by a vconf setting read
 * on every Play. Play creates the client on first use. Run then gets the client to Ready: it
 * prepares it from Created or stops an utterance in progress. It polls up to ten times, one second
 * apart, and adds and plays the text only once the client is Ready. A shared cancellation source
 * lets a newer Run cancel an older wait. When an utterance finishes, the client is stopped and
 * UtteranceCompletedHandler listeners are notified.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Tizen.Uix.Tts;
using Tizen.TV.Service.CoBA.Common;
using Com.Quavilor.TV.AmbientFTE.Common;
using Tizen.TV.System;

namespace Com.Quavilor.TV.AmbientFTE.Control
{
    /// <summary>
    /// Static class to Control TTS function
    /// </summary>
    class TtsControl
    {
        /// <summary>
        /// Raised from OnUtteranceCompleted with the TTS client's sender and EventArgs.Empty.
        /// </summary>
        public event EventHandler UtteranceCompletedHandler;

        public static TtsControl Instance { get; } = new TtsControl();
        private TtsClient client;
        private CancellationTokenSource cts;
        /// <summary>
        /// Read from vconf on each access, so a change to the setting takes effect on the next Play
        /// without any notification.
        /// </summary>
        private bool TtsEnable
        {
            get
            {
                Vconf.GetBool(ElementAttributes.TTS.DB_KEY, out bool isUsing);
                return isUsing;
            }
        }
        private TtsControl()
        {
        }

        ~TtsControl()
        {
            // The state is checked again after the Playing branch, so a client in Ready is
            // unprepared once and a Playing client is stopped and unprepared once.
            if (this.client != null)
            {
                if (client.CurrentState == State.Playing)
                {
                    client.Stop();
                    client.Unprepare();
                }
                if (client.CurrentState == State.Ready)
                {
                    client.Unprepare();
                }

                client.UtteranceCompleted -= OnUtteranceCompleted;
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Play TTS
        /// </summary>
        /// <param name="contents">Data for Play</param>
        public async void Play(string contents)
        {
            if (!TtsEnable)
            {
                FSLogger.Info("TTS is off. Do nothing");
                return;
            }

            // If the TtsClient constructor throws inside Initialize, client stays null and
            // creation is tried again on the next Play.
            if (this.client == null)
                Initialize(); // just once at first.

            if (String.IsNullOrEmpty(contents))
                contents = " "; // fake string for Completed event

            FSLogger.Error($" Contents : {contents}");
            // Play is async void, so callers cannot await it; Run catches its own exceptions so
            // none escape here.
            await Run(contents);
        }

        /// <summary>
        /// Stop TTS Play
        /// </summary>
        public async void Stop()
        {
            try
            {
                // With no client the state is null, which falls to the default case, so Stop
                // before the first Play does nothing.
                switch (client?.CurrentState)
                {
                    case State.Playing:
                    case State.Paused:
                        client.Stop();
                        break;
                    default:
                        FSLogger.Info("default case");
                        break;
                }
            }
            catch (InvalidOperationException ioe)
            {
                FSLogger.Info(ioe.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Info(e.ToString());
            }
        }

        /// <summary>
        /// Run TTS after waiting for the ready state when needed.
        /// </summary>
        /// <param name="contents">Data for Play</param>
        /// <returns></returns>
        private async Task Run(string contents)
        {
            try
            {
                switch (client?.CurrentState)
                {
                    case State.Created:
                        // Instead of assuming Prepare reaches Ready at once, Run polls for Ready
                        // below.
                        client.Prepare();
                        break;
                    case State.Playing:
                    case State.Paused:
                        client.Stop();
                        break;
                    default:
                        FSLogger.Info("default case");
                        break;
                }
                FSLogger.Error(" tts state : " + client?.CurrentState);
                //tempo hack fix may remain app--> daemon tts
                if (client?.CurrentState != State.Ready)
                {
                    // Cancelling the previous source ends an older Run's WaitFlag with a
                    // cancellation exception, which that Run catches and logs; it then rechecks
                    // the state and plays only if the client is Ready.
                    cts?.Cancel();
                    CancellationTokenSource source = new CancellationTokenSource();
                    try
                    {
                        cts = source;
                        CancellationToken ct = cts.Token;
                        ct.ThrowIfCancellationRequested();


                        await WaitFlag(10, cts.Token);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e.Message);
                    }
                    finally
                    {
                        source.Dispose();
                        // The identity check keeps an older Run's finally block from clearing the
                        // source that a newer Run has stored in cts.
                        if (cts == source)
                            cts = null;
                    }
                }

                // The state is read again after waiting. If ten polls pass without Ready, the text
                // is dropped and only logged.
                if (client?.CurrentState == State.Ready)
                {
                    // A null language and zero voice type and speed leave those choices to the
                    // engine defaults.
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    FSLogger.Info($"tts isn't played current state : {client?.CurrentState}");
                }
            }
            catch (InvalidOperationException ioe)
            {
                FSLogger.Error(ioe.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// after stop TTS, do not call play soon. check UtteranceCompleted event, before re-playing
        /// </summary>
        /// <param name="sender">sender instance</param>
        /// <param name="e">UtteranceEventArgs instance</param>
        private void OnUtteranceCompleted(object sender, UtteranceEventArgs e)
        {
            FSLogger.Error("OnUtteranceCompleted");

            // Stopping here moves the client out of Playing, so the next Run does not have to stop
            // it first.
            client?.Stop();
            UtteranceCompletedHandler?.Invoke(sender, EventArgs.Empty);
        }

        public State GetCurrentState()
        {
            // Unavailable is reported until the first Play made while TTS is enabled has created
            // the client.
            if (this.client == null)
            {
                FSLogger.Error("CLIENT NULL: UNAVAILABLE");
                return State.Unavailable;
            }

            FSLogger.Error($"Current State : {this.client.CurrentState}");
            return client.CurrentState;
        }

        private void Initialize()
        {
            try
            {
                this.client = new TtsClient();

                client.CurrentMode = Mode.ScreenReader;
                client.Prepare();

                // The completion handler is attached after Prepare, so if Prepare throws, the
                // client exists but has no handler.
                client.UtteranceCompleted += OnUtteranceCompleted;
            }
            catch (InvalidOperationException ioe)
            {
                FSLogger.Error(ioe.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Each pass waits one second, then counts and checks the state. With times = 10 and no
        /// Ready, the loop exits when lpCount reaches 10, after about ten seconds. If Ready appears
        /// during the third delay, it exits after three seconds.
        /// </summary>
        private async Task WaitFlag(uint times, CancellationToken ct)
        {
            int lpCount = 0;
            while (lpCount < times)
            {
                FSLogger.Info($"Current state : {client?.CurrentState} , count : {lpCount}");
                await Task.Delay(1000, ct);
                if (++lpCount == times || client?.CurrentState == State.Ready) break;
            }
        }
    }
}
