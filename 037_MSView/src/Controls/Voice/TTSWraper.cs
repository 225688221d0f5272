/*
 * Speaks text through a Tizen TtsClient in screen-reader mode, and only while the TTS on/off
 * setting is enabled. Play can take a text in two pieces: a Front or Back piece that arrives alone
 * is held until its partner comes, and the pair is then spoken as "front, back". A Back piece
 * arriving alone also starts a timer, and its tick speaks that piece by itself if no Front piece
 * shows up. The client is created lazily, after waiting for the session bus, and Run steers it to
 * Ready before adding text and playing.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;
using Tizen.Uix.Tts;
using static Tizen.TV.System.SysEvent.SysEvent;

namespace MSView.Controls.Voice
{
    public class TTSWraper : IDisposable
    {
        /// <summary>
        /// Reused once created. If the constructor throws, this stays null, and Run then finds no
        /// state and gives up after its wait.
        /// </summary>
        private TtsClient client = null;
        private Tizen.NUI.Timer waitFrontContentTimer = null;
        string frontContent = null;
        string backContent = null;

        public enum ContentPosition { Front, Back, Total }

        public TTSWraper()
        {
            // 500 ms is how long a lone Back piece waits for its Front partner before it is spoken
            // alone.
            waitFrontContentTimer = new Tizen.NUI.Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
        }

        ~TTSWraper()
        {
            FSLogger.Error($"Destruct TTSWraper");
            Dispose(false);
        }

        public void Dispose()
        {
            FSLogger.Error($"Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            FSLogger.Error($"Dispose TTSWraper disposing : {disposing}");
            if (disposing)
            {
                if (waitFrontContentTimer != null)
                {
                    waitFrontContentTimer.Tick -= WaitFrontContentTimerTick;
                    waitFrontContentTimer.Dispose();
                    waitFrontContentTimer = null;
                }

                if (client != null)
                {
                    // Unprepare is called only for a client that has moved past Created and is not
                    // Unavailable, while Dispose is called in every case.
                    if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                    {
                        FSLogger.Debug("client.CurrentState: " + client.CurrentState);
                        client.Unprepare();
                    }
                    client.Dispose();
                    client = null;
                }
            }
        }

        public bool FlagEnable()
        {
            FSConfigAdapter s_configFSAdapter = FSConfigAdapter.GetInstance();
            s_configFSAdapter.GetConfigBool(FSConfigAdapter.BoolKey.TtsOnOff, out bool ttsOn);
            return ttsOn;
        }

        /// <summary>
        /// Because this is async void, callers cannot await completion, and overlapping calls share
        /// the pending-piece fields and the client.
        /// </summary>
        public async void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            if (!FlagEnable() == true)
            {
                FSLogger.Debug($"ttsOn is false do nothing");
                return;
            }

            if (contents == null || contents == "")
            {
                // A null or empty text becomes a single space, so it can still serve as a Front or
                // Back piece, while a text that is exactly one space is not spoken later on. For
                // example, Front "" followed by Back "x" speaks " , x".
                contents = " ";
            }

            if (position == ContentPosition.Front)
            {
                // A Front piece with no Back waiting is stored, replacing any earlier stored
                // Front, and nothing is spoken yet.
                if (backContent == null)
                {
                    FSLogger.Debug($"Wait back content, current content is {contents}");
                    frontContent = contents;
                    return;
                }
                else
                {
                    contents = $"{contents}, {backContent}";
                }
            }
            else if (position == ContentPosition.Back)
            {
                // When a Back piece is already waiting, this new Back text falls through and is
                // spoken alone, and the reset below drops the stored one.
                if (backContent != null)
                {
                    // this Play call is for back policy, do nothing.
                }
                else if (frontContent == null)
                {
                    FSLogger.Debug($"Wait front content, current content is {contents}");
                    backContent = contents;
                    waitFrontContentTimer.Start();
                    return;
                }
                else
                {
                    // For example, Front "Volume" is stored, then Back "10" arrives, and "Volume,
                    // 10" is spoken.
                    contents = $"{frontContent}, {contents}";
                }
            }
            else
            {
                FSLogger.Debug($"Current call plays total content = {contents}");
            }
            frontContent = null;
            backContent = null;
            waitFrontContentTimer.Stop();

            if (client == null)
            {
                using (CheckTime ct = new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    int r = 1;
                    // Waits up to 10000 for the session bus, and only a return value of 1 counts
                    // as ready. Any other value is logged and the call returns without speaking.
                    if(SysEvent.WaitDbusReady(BusType.SESSION_BUS, 10000) != r )
                    {
                        FSLogger.Error($"SESSION_BUS is not ready");
                        return;
                    }
                }
                try
                {
                    client = new TtsClient();
                    client.CurrentMode = Mode.ScreenReader;
                    // Errors while creating or preparing the client are logged and not thrown. An
                    // AudioPolicyBlocked failure gets only a short log line.
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    if (e.Message == "AudioPolicyBlocked")
                    {
                        FSLogger.Error("AudioPolicyBlocked do nothing");
                    }
                    else
                    {
                        FSLogger.Exception(e);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            if (contents != " ")
            {
                await Run(contents);
            }
            else 
            {
                FSLogger.Debug($"Contents is Null");
            }
            return;
        }

        private async global::System.Threading.Tasks.Task Run(string contents)
        {
            try
            {
                FSLogger.Debug($"Contents : {contents}");
                FSLogger.Debug($"currentState: {client?.CurrentState}");

                State? state = client?.CurrentState;
                if (state != null)
                {
                    // A Created client is prepared. A Playing or Paused client is stopped, so the
                    // new text does not queue behind the current speech.
                    switch (state)
                    {
                        case State.Created:
                            {
                                client.Prepare();
                                break;
                            }

                        case State.Playing:
                        case State.Paused:
                            {
                                client.Stop();
                                break;
                            }
                        default:
                            break;
                    }
                }
                state = null;

                // If the client has not yet reached Ready after Prepare or Stop, poll for up to
                // about 10 seconds.
                if (this.client?.CurrentState != State.Ready)
                {
                    await WaitFlag(10);
                }

                // A null client yields null here, not false, so this check passes and the Ready
                // test below makes the decision.
                if (this.client?.IsScreenReaderOn == false)
                {
                    FSLogger.Debug("ScreenReaderOn is off");
                    return;
                }

                if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    FSLogger.Debug($"tts is not played current state: {client?.CurrentState}");
                }

            }
            catch (InvalidOperationException e)
            {
                if (e.Message == "AudioPolicyBlocked")
                {
                    FSLogger.Error("AudioPolicyBlocked do nothing");
                }
                else
                {
                    FSLogger.Exception(e);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private async global::System.Threading.Tasks.Task WaitFlag(int times)
        {
            // The state is checked only after each one-second delay, so even an already-Ready
            // client costs one second, and 10 tries cap the wait near 10 seconds.
            for (int count = 0; count < times; count++)
            {
              
                FSLogger.Debug($"Wait currentState: {client?.CurrentState} /count: {count}" );
                await global::System.Threading.Tasks.Task.Delay(1000);
                if (client?.CurrentState == State.Ready)
                    break;
                if (count + 1 == times)
                    FSLogger.Debug($"count : {times} " + $"  expired");
            }
        }

        bool WaitFrontContentTimerTick(object o, EventArgs args)
        {
            // Play with the default Total position speaks the held Back piece alone and clears the
            // pending state. Returning false stops the timer from firing again.
            Play(backContent);
            return false;
        }
    }
}
