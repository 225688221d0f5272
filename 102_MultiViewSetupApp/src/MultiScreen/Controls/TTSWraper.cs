/*
 * Speaks UI text through the platform text-to-speech engine when the TTS setting is on, and can
 * join a Front part and a Back part into one utterance. Play checks the setting and stores a lone
 * part in frontContent or backContent. When a Back part arrives with no Front waiting, it starts a
 * 500 ms timer whose tick speaks that Back alone. On the first utterance Play waits for the
 * session bus, then creates and prepares the client and passes the text to Run. Run stops any
 * current speech and uses WaitFlag to poll until the client is Ready, then adds and plays the
 * text.
 */
using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.Uix.Tts;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;

namespace MultiScreen.Controls
{
    public class TTSWraper : Singleton<TTSWraper>
    {
        /// <summary>
        /// Front and Back are halves joined as "front, back"; Total, the default, is spoken at once
        /// and by itself.
        /// </summary>
        public enum ContentPosition
        {
            Front = 0,
            Back = 1,
            Total = 2,
        };

        /// <summary>
        /// Created by the first Play that gets past the bus wait; it stays null if the constructor
        /// throws, and Run then only logs.
        /// </summary>
        TtsClient client = null;

        private Timer waitFrontContentTimer = null;
        /// <summary>
        /// Front is stored only while backContent is null, and Back only while frontContent is
        /// null, so at most one part is ever pending.
        /// </summary>
        private string frontContent = null;
        private string backContent = null;

        public TTSWraper() : base()
        {
            // The timer is started only when a Back part arrives with no Front pending, and it is
            // stopped whenever text is spoken.
            waitFrontContentTimer = new Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
        }

        ~TTSWraper()
        {
            FSLogger.Error("Destruct TTSWraper");
            Dispose(false);
        }

        public void Dispose()
        {
            FSLogger.Error("Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only disposing true releases anything; called from the finalizer it just logs. Unprepare
        /// is skipped in Created and Unavailable, where the client is not prepared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            FSLogger.Error($"Dispose TTSWraper disposing : {disposing}");
            if (disposing)
            {
                // Free other state (managed objects).
                if (waitFrontContentTimer != null)
                {
                    waitFrontContentTimer.Tick -= WaitFrontContentTimerTick;
                    waitFrontContentTimer.Dispose();
                    waitFrontContentTimer = null;
                }

                if (client != null)
                {
                    if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                    {
                        FSLogger.Debug("client.CurrentState: " + client.CurrentState.ToString());
                        client.Unprepare();
                    }
                    client.Dispose();
                    client = null;
                }
            }
        }

        public bool FlagEnable()
        {
            // The setting is read on every call, so a change takes effect on the next Play.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TTS, out var ttsOn);
            return ttsOn;
        }

        /// <summary>
        /// Async void, so callers cannot await it; a bus timeout is logged and the call returns
        /// without speaking. Front and Back parts are joined as "front, back"
        /// and spoken once; a lone Back is spoken after 500 ms if no Front arrives.
        /// </summary>
        public async void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            if (FlagEnable() == false)
            {
                FSLogger.Debug("ttsOn is false do nothing");
                return;
            }

            if (contents == null || contents == "")
            {
                // Null or empty text is replaced by one space and is still spoken.
                contents = " ";
            }

            if (position == ContentPosition.Front)
            {
                // A Front with no Back waiting is only stored. For example, Play("Volume", Front)
                // followed by Play("10", Back) speaks "Volume, 10".
                if (backContent == null)
                {
                    FSLogger.Debug($"Wait back content, current content is {contents}");
                    frontContent = contents;
                    return;
                }
                contents = $"{contents}, {backContent}";
            }
            else if (position == ContentPosition.Back)
            {
                // If a Back is already waiting, this block is skipped and the new Back is spoken
                // alone; the older Back is dropped.
                if (backContent == null)
                {
                    if (frontContent == null)
                    {
                        FSLogger.Debug($"Wait front content, current content is {contents}");
                        backContent = contents;
                        // If no Front arrives within 500 ms, the tick speaks this Back alone.
                        waitFrontContentTimer.Start();
                        return;
                    }
                    else
                    {
                        contents = $"{frontContent}, {contents}";
                    }
                }
            }
            else
            {
                FSLogger.Debug($"Current call plays total content = {contents}");
            }

            // Every path that reaches speech clears both pending parts and stops the timer, so a
            // queued Back is not spoken a second time.
            frontContent = null;
            backContent = null;
            waitFrontContentTimer.Stop();

            if (client == null)
            {
                using (var ct = new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    // The engine is created only after the session bus reports ready within 10000
                    // ms; any other result is logged and Play returns.
                    if (await Task.Run(() => SysEvent.WaitDbusReady(SysEvent.BusType.SESSION_BUS, 10000)) != 1)
                    {
                        FSLogger.Error("SESSION_BUS is not ready");
                        return;
                    }
                }

                try
                {
                    // Checked again because Play is async void and calls can overlap, so another
                    // call may have created the client during the bus wait.
                    if (client == null)
                    {
                        client = new TtsClient();
                        client.CurrentMode = Mode.ScreenReader;
                        client.Prepare();
                    }
                }
                catch (InvalidOperationException ie)
                {
                    // Either way Run still follows, and it finds the client null or not Ready.
                    if (ie.Message == "AudioPolicyBlocked")
                    {
                        FSLogger.Error("AudioPolicyBlocked do nothing");
                    }
                    else
                    {
                        FSLogger.Exception(ie);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            await Run(contents);
        }

        private async Task Run(string contents)
        {
            try
            {
                FSLogger.Debug("Contents : " + contents);
                FSLogger.Debug("currentState: " + client?.CurrentState.ToString());
                State? currentState = client?.CurrentState;
                // A Created client is prepared here. A Playing or Paused client is stopped, so new
                // text interrupts the current utterance instead of queuing behind it.
                if (currentState == State.Created)
                {
                    client.Prepare();
                }
                else if (currentState == State.Playing || currentState == State.Paused)
                {
                    client.Stop();
                }

                // If the client is not Ready yet, WaitFlag polls for up to ten seconds. The text
                // is added only in Ready; in any other state it is dropped with a log line.
                if (client?.CurrentState != State.Ready)
                {
                    await WaitFlag(10);
                }

                if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    FSLogger.Debug("tts is not played current state: " + client?.CurrentState.ToString());
                }
            }
            catch (InvalidOperationException ie)
            {
                if (ie.Message == "AudioPolicyBlocked")
                {
                    FSLogger.Error("AudioPolicyBlocked do nothing");
                }
                else
                {
                    FSLogger.Exception(ie);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// It waits one second before each check, so every call takes at least one second. It ends
        /// on Ready or when count reaches times, which means at most times seconds when times is
        /// positive.
        /// </summary>
        private async Task WaitFlag(int times)
        {
            int count = 0;
            while (true)
            {
                FSLogger.Debug("Wait currentState: " + client?.CurrentState.ToString() + " /count: " + count.ToString());
                await Task.Delay(1000);
                count++;
                if (client?.CurrentState == State.Ready)
                {
                    break;
                }
                if (count == times)
                {
                    FSLogger.Debug("count : " + times.ToString() + "   expired");
                    break;
                }
            }
        }

        private bool WaitFrontContentTimerTick(System.Object o, System.EventArgs args)
        {
            // Called with the default Total position, Play speaks the waiting Back alone and
            // clears it. Returning false keeps the NUI timer from ticking again.
            Play(backContent);
            return false;
        }
    }
}
