/*
 * Drives screen-reader speech through one shared TtsClient, gated by the accessibility TTS setting
 * read from vconf. The constructor creates the client and subscribes to changes of that setting.
 * Init is called directly or from the change callback once the setting turns on; it sets
 * screen-reader mode, hooks the state and error events and prepares the client. Play checks the
 * setting and the init flag, then Run speaks the text at once when the client is Ready, appends it
 * to ongoing speech, or parks it until TtsStateChanged sees Ready. Deinitialize unhooks everything
 * and disposes the client.
 */
using System;
using Tizen.Uix.Tts;
using Tizen.TV.System;

namespace Tizen.TV.Service.Flux.SAF
{
    /// <summary>
    /// Class to init&play&destory tts function.
    /// </summary>
    public class TtsWrapper
    {
        private static readonly TtsWrapper instance = new TtsWrapper();

        /// <summary>
        /// create instance of the class.
        /// </summary>
        /// <returns>class instance</returns>
        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        private TtsClient client = null;
        private string strNeedRead = null;
        /// <summary>
        /// The starting cap on characters per AddText call. getMaxText replaces it once with the
        /// client's own MaxTextSize, the first time it sees the client Ready while this value is
        /// still the initial one.
        /// </summary>
        private uint maxTextSize = 1900;
        /// <summary>
        /// Set once Init has prepared the client. Play and Stop do nothing until it is true, and
        /// Init does nothing once it is.
        /// </summary>
        private bool bTtsInit = false;

        /// <summary>
        /// create instance of TtsClient.
        /// register VconfCallBack for tts changed.
        /// </summary>
        public TtsWrapper()
        {
            SAFLogger.Log("new TtsClient start");
            try
            {
                client = new TtsClient();
                //don't call init here .
                //delay init to the first place that need read
                //because it will block json load
            }
            catch (Exception e)
            {
                SAFLogger.Log("new TtsClient error" + e);
            }
            SAFLogger.Log("new TtsClient end");

            // Subscribed even when the client could not be created; Deinitialize removes this
            // subscription.
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack, IntPtr.Zero);
        }

        /// <summary>
        /// get client max text size.
        /// </summary>
        /// <returns>max text size</returns>
        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }


        /// <summary>
        /// init tts client.
        /// </summary>
        public void Init()
        {
            SAFLogger.Log("@jdoe, init in~");
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }

            // Returns early when the setting is off or Init has already run, so the event handlers
            // are never attached twice.
            if (!isTtsOn() || bTtsInit)
            {
                SAFLogger.Log("Tts is off");
                return;
            }

            client.CurrentMode = Mode.ScreenReader;

            // Handlers are attached before Prepare so that the change to Ready reaches
            // TtsStateChanged, which plays any parked text.
            client.StateChanged += TtsStateChanged;
            client.ErrorOccurred += ErrorOccuredChanged;
            client.Prepare();
            bTtsInit = true;
            SAFLogger.Log("init out");
        }


        /// <summary>
        /// Runs on each change of the TTS setting. Only a switch to on before the first Init starts
        /// initialization; a switch to off is not acted on here but is checked on each Play and
        /// Stop.
        /// </summary>
        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        {
            SAFLogger.Log("tts value changed");
            bool status;
            Vconf.GetBool("db/setting/accessibility/tts", out status);
            if (status && !bTtsInit)
            {
                Init();
                bTtsInit = true;
            }
        }


        /// <summary>
        /// Cuts the text to at most maxTextSize characters. With a limit of 1900, a 2500-character
        /// string keeps its first 1900 characters and the rest is dropped. Returns an empty string
        /// when the client is null.
        /// </summary>
        private string getMaxText(string srcStr)
        {
            SAFLogger.Log("");
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return "";
            }
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
            }

            //小v 限制了字符串的大小，一次playString,超过这个大小会出现问题
            //超过这个字符数，自动截取这个字符数. 然后继续play
            if (srcStr.Length > maxTextSize)
            {
                srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
            }
            SAFLogger.Log("src string length = " + srcStr.Length);
            return srcStr;
        }


        /// <summary>
        /// method to deinit tts client.
        /// unregistrt tts changed callback.
        /// </summary>
        public void Deinitialize()
        {
            SAFLogger.Log("Deinitialize func in");
            Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack);
            // The vconf subscription above is removed in every case, but the client is released
            // only when the setting is on and Init has run.
            if (!isTtsOn() || !bTtsInit)
            {
                SAFLogger.Log("Tts is off");
                return;
            }
            if (client != null)
            {
                client.StateChanged -= TtsStateChanged;
                client.ErrorOccurred -= ErrorOccuredChanged;
                // Stop returns Playing or Paused speech to Ready so Unprepare can run; after that
                // the state is Created, so the Ready branch below is skipped.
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
                // Once the field is null, every later call stops at its null-client guard.
                client = null;
            }
        }

        private bool isTtsOn()
        {
            bool status = false;
            Vconf.GetBool("db/setting/accessibility/tts", out status);
            return status;
        }

        /// <summary>
        /// method to stop play tts.
        /// </summary>
        public void Stop()
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }
            if (!isTtsOn() || !bTtsInit)
            {
                SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            //用户切换回来(语音开-->关闭)之后要清空语音，如"更改音量为30%, 快退，上一项"等，变长
            //这里需要播放端提供当前播放的stop方法，就不需要我们维护我们的播放的sting了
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

        /// <summary>
        /// method to play tts.
        /// </summary>
        /// <param name="contents">The text to play.</param>
        /// <param name="ifContinue">Whether to continue play string after the previous string</param>
        public void Play(string contents,bool ifContinue=false)
        {
            if (string.IsNullOrEmpty(contents))
            {
                SAFLogger.Log("tts text is null or empty, return");
                return;
            }
            SAFLogger.Log(" contents.length:" + contents.Length);

            // Needs both the setting on and a completed Init; Play never calls Init itself.
            if (!isTtsOn() || !bTtsInit)
            {
                SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            Run(contents,ifContinue);
        }



        private void Run(string contents, bool ifContinue = false)
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }
            SAFLogger.Log("Contents.length : " + contents.Length + ",Contents : " + contents);
            SAFLogger.Log("currentState: " + client.CurrentState.ToString());
            // Prepare moves the client from Created toward Ready; if it is not yet Ready at the
            // check below, the text is parked instead of played.
            if (client.CurrentState == State.Created)
            {
                client.Prepare();
            }
            else if (client.CurrentState == State.Playing)
            {
                SAFLogger.Log("ifContinue22222:" + ifContinue.ToString());
                // Without ifContinue the current speech is cut off and the new text plays in its
                // place. With it, the text is queued after the current utterance and the method
                // returns without calling Play again.
                if (!ifContinue)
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
            }
            else if (client.CurrentState == State.Paused)
            {
                client.Stop();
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
                // Only one pending text is kept, so a later call made before Ready overwrites it.
                strNeedRead = contents;
            }
        }

        void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }
            SAFLogger.Log("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);
            // Plays and clears the parked text when the client reaches Ready, whether that comes
            // after Prepare or after a Stop.
            if (client.CurrentState == State.Ready)
            {
                if (!string.IsNullOrEmpty(strNeedRead))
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

        void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            SAFLogger.Log("error occurred, and error=" + e.ErrorMessage);
        }



    }
}
