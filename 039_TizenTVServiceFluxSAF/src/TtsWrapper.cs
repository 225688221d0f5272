/*
 * Wraps one shared TtsClient in screen-reader mode and speaks only while the accessibility TTS
 * setting read through Vconf is on. The constructor creates the client, leaving it null if
 * creation throws, and watches the setting so that switching it on later runs Init, which
 * subscribes the state and error handlers and prepares the client. Play checks the setting and
 * initialization, then Run appends text to current speech, stops and restarts, or parks the text
 * in strNeedRead until TtsStateChanged sees Ready. Text is cut to maxTextSize characters.
 * Deinitialize stops watching the setting, then stops, unprepares and disposes the client.
 */
using System;
using Tizen.Uix.Tts;
using Tizen.TV.System;

namespace Tizen.TV.Service.Flux.SAF
{
    public class TtsWrapper
    {
        private TtsClient client = null;
        private string strNeedRead = null;
        private static readonly TtsWrapper instance = new TtsWrapper();

        public static TtsWrapper GetInstance()
        {
            return instance;
        }
        public TtsWrapper()
        {
            SAFLogger.Log("new TtsClient start");
            try
            {
                client = new TtsClient();
            }
            catch(Exception e)
            {
                SAFLogger.Log("new TtsClient error" + e);
            }
            SAFLogger.Log("new TtsClient end");

            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack, IntPtr.Zero);
        }

        /// <summary>
        /// Starting limit that getMaxText replaces with the client's MaxTextSize the first time it
        /// runs in the Ready state.
        /// </summary>
        private uint maxTextSize = 1900;
        /// <summary>
        /// Set only after Prepare returns in Init; Play and Stop do nothing while it is false.
        /// </summary>
        private bool bTtsInit = false;

        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }
        public void Init()
        {
            SAFLogger.Log("2022-04-19, init in~");
            try
            {
                if (client == null)
                {
                    SAFLogger.Log("tts client null");
                    return;
                }

                // One early return covers both the setting being off and a finished Init, so a
                // second call after success adds no duplicate handlers. Any exception is logged
                // and swallowed.
                if (false == isTtsOn() || true == bTtsInit)
                {
                    SAFLogger.Log("Tts is off");
                    return;
                }

                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged += TtsStateChanged;
                client.ErrorOccurred += ErrorOccuredChanged;
                client.Prepare();
                bTtsInit = true;
            }
            catch (Exception e)
            {
                SAFLogger.Log("new TtsClient error" + e.Message);
            }

            SAFLogger.Log("init out");
        }

        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        {
            SAFLogger.Log("tts value changed");
            bool ifOn;
            Vconf.GetBool("db/setting/accessibility/tts",out ifOn);
            // Only the off-to-on change matters here. Switching the setting off leaves the client
            // prepared, and Play then refuses because isTtsOn returns false.
            if(ifOn == true && false == bTtsInit)
            {
                Init();
                bTtsInit = true;
            }
        }

        private string getMaxText(string srcStr)
        {
            SAFLogger.Log("");
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return "";
            }

            // The value 1900 means the client's limit has not been read yet. It is read only in
            // Ready, and once replaced by a different value it is not read again.
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
            }

            // Cuts by UTF-16 char count: with a limit of 1900, a 2500-char string keeps its first
            // 1900 chars, and shorter strings pass through unchanged.
            if(srcStr.Length > maxTextSize)
            {
                srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
            }
            SAFLogger.Log("src string length = " + srcStr.Length);
            
            return srcStr;
        }

        public void Deinitialize()
        {
            SAFLogger.Log("Deinitialize func in");
            // Unsubscribed before the early return, so even when TTS is off or was never
            // initialized, the setting no longer triggers Init; the client is then left as it is.
            Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack);
            if (false == isTtsOn() || false == bTtsInit)
            {
                SAFLogger.Log("Tts is off");
                return;
            }

            if (client != null)
            {
                client.StateChanged -= TtsStateChanged;
                client.ErrorOccurred -= ErrorOccuredChanged;
                // A Playing or Paused client is stopped before Unprepare. The Ready check below
                // re-reads the state, so a client that was only Ready is unprepared there.
                if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                {
                    client.Stop();
                    client.Unprepare();
                }
                if (client.CurrentState == State.Ready)
                {
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }

        private bool isTtsOn()
        {
            bool ifOn = false;
            Vconf.GetBool("db/setting/accessibility/tts", out ifOn);
            return ifOn;
        }

        public void Stop()
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }

            if (false == isTtsOn() || false == bTtsInit)
            {
                SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            if (client.CurrentState == State.Playing)
            {
                SAFLogger.Log("stop playing tts");
                client.Stop();
                SAFLogger.Log("current state = " + client.CurrentState);
            }
            else
            {
                SAFLogger.Log("tts is not playing");
            }
        }

        public void Play(String contents, bool ifContinue = false)
        {
            if(null == contents || 0 == contents.Length )
            {
                SAFLogger.Log("tts text is null or empty, return");
                return;
            }
            SAFLogger.Log(" contents.length:"+contents.Length);

            if(false == isTtsOn() || false == bTtsInit)
            {
                SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            
            Run(contents, ifContinue);
        }

        private void Run(string contents, bool ifContinue = false)
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }

            SAFLogger.Log("Contents.length : " + contents.Length + ",Contents : " + contents);
            SAFLogger.Log("currentState: "+ client.CurrentState.ToString());
            // Example: in Playing with ifContinue true, the text is appended to the running speech
            // and Run returns without calling Play. With ifContinue false, speech is stopped, and
            // the text is added and played if the state is then Ready. Created only starts
            // Prepare, and Paused is stopped.
            switch (client.CurrentState)
            {
                case State.Created:
                    client.Prepare();
                    break;

                case State.Playing:
                    SAFLogger.Log("ifContinue22222:" + ifContinue.ToString());
                    if (ifContinue == false)
                    {
                        client.Stop();
                    }
                    else
                    {
                        SAFLogger.Log("");
                        contents = getMaxText(contents);
                        client.AddText(contents, null, 0, 0);
                        return;
                    }
                    break;

                case State.Paused:
                    client.Stop();
                    break;
            }
            SAFLogger.Log("current state = " + client.CurrentState);

            if (client.CurrentState == State.Ready)
            {
                contents = getMaxText(contents);
                client.AddText(contents, null, 0, 0);
                client.Play();
            }
            else
            {
                SAFLogger.Log("CurrentState is not ready, need to wait state==ready");
                // Only the latest text is kept: a second Run before Ready overwrites strNeedRead,
                // and TtsStateChanged plays it once the state becomes Ready.
                strNeedRead = contents;
            }
        }

        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }

            SAFLogger.Log("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);
            // Checks the client's current state rather than e.Current. The parked text is cleared
            // before Play so it is spoken only once.
            if (client.CurrentState == State.Ready)
            {
                if (null != strNeedRead && 0 != strNeedRead.Length)
                {
                    strNeedRead = getMaxText(strNeedRead);
                    client.AddText(strNeedRead, null, 0, 0);
                    strNeedRead = null;
                    client.Play();
                }
            }
            else
            {
                SAFLogger.Log("");
            }
        }
        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            SAFLogger.Log("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
