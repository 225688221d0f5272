/*
 * Speaks text through a Tizen TTS client in screen-reader mode, and only while the talkback
 * setting is on. A single eagerly created instance listens for talkback changes and caches the
 * setting; if no change has arrived, it reads the setting from configuration on first use. Play
 * creates and prepares the client lazily once the session bus is up. Run then stops any current
 * speech, waits up to about ten seconds for the Ready state, and queues and plays the new text.
 * The finalizer releases the client and the listener registration.
 */
using System;
using System.Threading.Tasks;
using Tizen.Uix.Tts;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class TtsWrapper : IConfigBoolListener
    {
        private static readonly TtsWrapper instance = new TtsWrapper();
        private TtsClient client;
        /// <summary>
        /// Null until the talkback value is known. OnChange or the first FlagEnable call fills it,
        /// and later reads use the cached value.
        /// </summary>
        private bool? ttsOn;

        public static TtsWrapper GetInstance() { return instance; }

        private TtsWrapper()
        {
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.TALKBACK, this);
        }

        ~TtsWrapper()
        {
            if (client != null)
            {
                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                {
                    FSLogger.DebugC("VPLifestyleLog client.CurrentState: %s1", FSLogger.GetEnumName(client.CurrentState));
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.TALKBACK, this);
        }

        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            if (key == FSConfigAdapter.BoolKey.TALKBACK)
            {
                ttsOn = changedValue;
            }
        }

        private bool FlagEnable()
        {
            if (!ttsOn.HasValue)
            {
                bool v;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TALKBACK, out v);
                ttsOn = v;
            }
            return ttsOn.Value;
        }

        /// <summary>
        /// async void, so callers cannot await it. When the session bus is not ready, the failure is
        /// logged and nothing is played.
        /// </summary>
        public async void Play(string contents)
        {
            if (!FlagEnable())
            {
                FSLogger.DebugC("VPLifestyleLog ttsOn is false do nothing");
                return;
            }
            if (contents == null || contents == "")
            {
                // Null or empty text becomes a single space, so the call still goes through the
                // stop-and-play steps in Run.
                contents = " ";
            }
            FSLogger.DebugC("VPLifestyleLog Current call plays total content = {%s1})", contents);
            if (client == null)
            {
                using (new CheckTime("CT:Wait SESSION_BUS ready"))
                {
                    // A zero result means the bus isn't ready. Play then returns with client still
                    // null, so the next call waits for the bus again.
                    if(SysEvent.WaitDbusReady(SysEvent.BusType.SESSION_BUS, 10000) == 0)
                    {
                        FSLogger.ErrorC("VPLifestyleLog SESSION_BUS is not ready");
                        return;
                    }
                }
                try
                {
                    client = new TtsClient();
                    client.CurrentMode = Mode.ScreenReader;
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    if (e.Message == "AudioPolicyBlocked")
                    {
                        FSLogger.ErrorC(" VPLifestyleLog AudioPolicyBlocked do nothing! ");
                    }
                    else
                    {
                        FSLogger.Exception(e);
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
            await Run(contents);
        }

        private async Task Run(string contents)
        {
            try
            {
                FSLogger.DebugC("VPLifestyleLog Contents : %s1 CurrentState : %s2", contents, client == null? "NULL" : FSLogger.GetEnumName(client.CurrentState));
                State? state = client?.CurrentState;
                if (state.HasValue)
                {
                    switch (state.GetValueOrDefault())
                    {
                        case State.Created:
                            client.Prepare();
                            break;
                        case State.Playing:
                        // Stopping the current speech lets the new text play at once instead of
                        // waiting behind it.
                        case State.Paused:
                            client.Stop();
                            break;
                    }
                }

                if (client?.CurrentState != State.Ready)
                {
                    // With a null client this waits the full ten seconds and then skips playing.
                    await WaitFlag(10);
                }

                if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
            }
            catch (InvalidOperationException e)
            {
                if (e.Message == "AudioPolicyBlocked")
                {
                    FSLogger.ErrorC("VPLifestyleLog AudioPolicyBlocked do nothing");
                }
                else
                {
                    FSLogger.Exception(e);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Waits in one-second steps until the client is Ready or the count runs out, and always
        /// delays at least once. Example with times 10: if Ready never comes, i reaches 10 after
        /// the tenth delay and the expiry is logged. If Ready appears after the third delay, the
        /// loop stops with i at 2 and nothing is logged.
        /// </summary>
        private async Task WaitFlag(int times)
        {
            int i = 0;
            do
            {
                FSLogger.DebugC("VPLifestyleLog Wait currentState: %s1  Count: %d1", client == null ? "NULL" : FSLogger.GetEnumName(client.CurrentState), i);
                await Task.Delay(1000);
            }
            while (client?.CurrentState != State.Ready && ++i != times);
            if (i == times)
            {
                FSLogger.DebugC("VPLifestyleLog count %d1  expired", times);
            }
        }
    }
}
