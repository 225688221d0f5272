/*
 * Wraps one TtsClient in a process-wide singleton that speaks text only while the accessibility
 * TTS vconf key is on. The constructor creates the client and watches that key. Init runs directly
 * or from the key callback once the key turns on; it sets the mode, hooks the state and error
 * events and prepares the client, and bTtsInit then gates Play and Stop. Play hands text to Run,
 * which drives the client by its state, and text that arrives before the client is Ready waits in
 * strNeedRead until TtsStateChanged speaks it. Long text is either cut by getMaxText or split by
 * getSplitStringArray, and both size their output from maxTextSize.
 */
using System;
using System.Collections.Generic;


using System.Linq;
using System.Text;

using Tizen.Uix.Tts;
using Tizen.TV.System;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace NudgeService.Common
{
    public class TtsWrapper
    {
        public static TtsWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// This instance is built when the class is first used, so the client creation and key
        /// watch in the constructor happen once for the singleton.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();
        
        private TtsClient client = null;
        /// <summary>
        /// Holds text waiting for the client to reach Ready. Only the latest waiting text is kept,
        /// and TtsStateChanged clears it after speaking it.
        /// </summary>
        private string strNeedRead = null;
        /// <summary>
        /// This is the starting size limit. While it still equals 1900 and the client is Ready,
        /// getSplitStringArray and getMaxText replace it with the client's MaxTextSize, so the
        /// value 1900 also marks that the real limit hasn't been read yet.
        /// </summary>
        private uint maxTextSize = 1900;

        /// <summary>
        /// Init sets this after Prepare, and the key callback sets it too. Play and Stop do nothing
        /// until it is true, and it keeps Init from running twice.
        /// </summary>
        private Boolean bTtsInit = false;

        public TtsWrapper()
        {
            Logger.Info("new TtsClient start");
            // If creating the client throws, client stays null, and Init, Stop and Run then log
            // and return early.
            try
            {
                client = new TtsClient();
            }
            catch (Exception ex)
            {
                Logger.Info("new TtsClient error" + ex);
            }
            Logger.Info("new TtsClient end");
            // Watching the TTS setting lets the client be initialized later if TTS is turned on
            // after this object was created.
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack, IntPtr.Zero);
            
        }


        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }

        //init
        public void Init()
        {
            // Returns without effect when the client is missing, TTS is off, or Init already ran.
            // Otherwise it sets the accessibility mode and subscribes the state and error handlers
            // before Prepare, so the change to Ready reaches TtsStateChanged, and then prepares
            // the client.
            Logger.Info("@suqi, init in~");
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }
            //1, get tts status
            if (!isTtsOn() || bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }
            //2, set mode
            client.CurrentMode = Mode.Accessibility_Struct;

            //3,
            client.StateChanged += new System.EventHandler<Tizen.Uix.Tts.StateChangedEventArgs>(TtsStateChanged);
            client.ErrorOccurred += new System.EventHandler<Tizen.Uix.Tts.ErrorOccurredEventArgs>(ErrorOccuredChanged);
            //4, prepare
            client.Prepare();
            bTtsInit = true;
            Logger.Info("init out");

        }

        /// <summary>
        /// tts status changed callback
        /// </summary>
        /// <param name="node"></param>
        /// <param name="userData"></param>
        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        {
            Logger.Info("tts value changed");
            //1, get current tts
            bool ttsOn = false;
            // Reads the key's new value. Only a switch to on with no earlier Init does anything,
            // and turning TTS off here leaves the client prepared.
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            if (ttsOn && !bTtsInit)
            {
                Init();
                bTtsInit = true;
            }
        }

        //split long string
        private bool getSplitStringArray(string longString, out IEnumerable<string> stringEnumable)
        {
            Logger.Info("");
            // Returns false with a null sequence only when the client is missing. Otherwise the
            // sequence is built lazily, so the Substring calls run as the caller iterates over it.
            stringEnumable = null;
            if (client == null)
            {
                Logger.Err("tts client null");
                return false;
            }
            
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                //get max text size
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }

            // Chunks are counted in UTF-16 chars, not bytes, with 100 held back from the limit, so
            // with the starting 1900 each chunk is at most 1800 chars.
            int chunkSize = (int)maxTextSize - 100;//100 buffer for multi byte string

            // The chunk count is a rounded-up division: a 4000-char text with 1800-char chunks
            // gives (4000+1799)/1800 = 3 chunks of 1800, 1800 and 400 chars, and an empty text
            // gives no chunks.
            stringEnumable = Enumerable.Range(0, (longString.Length + chunkSize - 1) / chunkSize)
                                          .Select(i => longString.Substring(i * chunkSize, Math.Min(chunkSize, longString.Length - i * chunkSize)));
            
            return true;
        }
        //get max text to speech
        private string getMaxText(string srcStr)
        {
            Logger.Info("getMaxText!");
            // With no client an empty string is returned, so nothing would be spoken.
            if (client == null)
            {
                Logger.Info("tts client null");
                return "";
            }
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                //get max text size
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }
            
            // Text longer than the limit in UTF-8 bytes is cut to fit it; the rest is
            // not spoken.
            if (Encoding.UTF8.GetByteCount(srcStr) > maxTextSize)
            {
                Logger.Info("contents length is too long");
                // Each char gives at least one UTF-8 byte, so keeping at most maxTextSize chars is
                // only a first cut. The loop then drops one char at a time until the bytes fit and
                // the last char is not the high half of a surrogate pair, so no pair is split. For
                // example, with 1000 three-byte chars (3000 bytes) and a 1900 limit, the cut keeps
                // all 1000 and the loop trims to 633 chars, which is 1899 bytes.
                srcStr = srcStr.Substring(0, Math.Min(srcStr.Length, Convert.ToInt32(maxTextSize)));
                while (srcStr.Length > 0 && (Encoding.UTF8.GetByteCount(srcStr) > maxTextSize || char.IsHighSurrogate(srcStr[srcStr.Length - 1])))
                {
                    srcStr = srcStr.Substring(0, srcStr.Length - 1);
                }
                Logger.Info("convert contents size is : " + srcStr.Length);
            }

            Logger.Info("src string length = " + srcStr.Length);
            return srcStr;
        }

        //deinit
        public void Deinitialize()
        {
            Logger.Info("Deinitialize func in");
            // The key watch is removed before any check, so after this call turning TTS on no
            // longer triggers Init.
            Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack);
            // The client is released only while TTS is on and Init has run; otherwise the method
            // stops after removing the key watch.
            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }
            //1,remove event listener
            if (client != null)
            {
                // Handlers are removed with new delegate objects; delegate removal matches on
                // target and method, so the ones added in Init are detached.
                client.StateChanged -= new System.EventHandler<Tizen.Uix.Tts.StateChangedEventArgs>(TtsStateChanged);
                client.ErrorOccurred -= new System.EventHandler<Tizen.Uix.Tts.ErrorOccurredEventArgs>(ErrorOccuredChanged);
                //2,if need stop player
                if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                {
                    client.Stop();
                    client.Unprepare();
                }
                // This is checked after the branch above, so a client that was only Ready still
                // gets Unprepare before Dispose.
                if (client.CurrentState == State.Ready)
                {
                    client.Unprepare();
                }
                // The client is disposed and set to null whatever state it ended in, so Stop and
                // Run log and return afterwards.
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Reads the vconf key on every call, so the current setting is used rather than a stored
        /// one.
        /// </summary>
        private bool isTtsOn()
        {
            bool ttsOn = false;
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            Logger.Info("ttsOn is : " + ttsOn);
            return ttsOn;
        }
        /// <summary>
        /// stop tts
        /// </summary>
        public void Stop()
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }
            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            // Only a Playing client is stopped; a Paused one is left as it is.
            if (client.CurrentState == State.Playing)
            {
                Logger.Info("stop playing tts");
                client.Stop();
                Logger.Info("current state = "+client.CurrentState);
            }
            else
            {
                Logger.Info("tts is not playing");
                return;
            }
        }

        /// <summary>
        /// play tts
        /// </summary>
        /// <param name="contents"></param>
        /// <param name="flagHandleLongText"></param>
        public void Play(string contents, bool flagHandleLongText = false, bool ifContinue = false)
        {
            //check params
            if (string.IsNullOrEmpty(contents))
            {
                Logger.Info("tts text is null or empty, return");
                return;
            }

            Logger.Info(" contents.length:" + contents.Length);
            // Empty text, and text sent while the setting is off or Init hasn't run, are dropped
            // rather than queued, so nothing is spoken for them later.
            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            Run(contents, flagHandleLongText, ifContinue);

        }

        /// <summary>
        /// Moves the client toward Ready according to its current state, then adds the text and
        /// plays it. flagHandlLongText chooses splitting over truncation, and ifContinue appends to
        /// speech already playing instead of restarting it.
        /// </summary>
        private void Run(string contents, bool flagHandlLongText = false, bool ifContinue = false)
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }
            Logger.Info("Contents.length : " + contents.Length + ",Contents : " + contents);
            Logger.Info("currentState: " + client.CurrentState);
            //check state
            switch (client.CurrentState)
            {
                case State.Created:
                    // Prepare moves the client on from Created. If it hasn't reached Ready by the
                    // check below, the text is held for TtsStateChanged to speak.
                    client.Prepare();
                    break;
                case State.Playing:
                    Logger.Info("ifContinue22222:" + ifContinue);
                    // With ifContinue the text is queued behind what is already being spoken, and
                    // the method returns without calling Play because playback is running.
                    if (ifContinue)
                    {
                        Logger.Info("[AddtextinPlaying]");
                        if (flagHandlLongText)
                        {
                            Logger.Info("flagHandlLongText TRUE");
                            getSplitStringArray(contents, out IEnumerable<string> splitString);
                            if (splitString != null)
                            {
                                foreach (string chunk in splitString)
                                {
                                    Logger.Info("---CHUNK[" + chunk + "]CHUNK---");
                                    client.AddText(chunk, null, 0, 0);
                                }
                            }
                            else
                            {
                                Logger.Err("splitString is null");
                            }
                        }
                        else
                        {
                            contents = getMaxText(contents);
                            client.AddText(contents, null, 0, 0);
                        }
                        return;
                    }
                    else
                    {
                        // Without ifContinue the current speech is cut off, and the new text is
                        // played by the check below once the client reports Ready.
                        client.Stop();
                    }
                    break;
                case State.Paused:
                    // A paused client is stopped too, so new text never resumes old speech.
                    client.Stop();
                    break;
                default:
                    break;
            }
            
            Logger.Info("current state = " + client.CurrentState);
            // Any exception from AddText or Play is logged and swallowed, and the caller is not
            // told.
            try {
                if (client.CurrentState == State.Ready)
                {
                    if (flagHandlLongText)
                    {
                        getSplitStringArray(contents, out IEnumerable<string> splitString);
                        foreach (string chunk in splitString)
                        {
                            Logger.Info("---CHUNK[" + chunk + "]CHUNK---");
                            client.AddText(chunk, null, 0, 0);
                        }
                    }
                    else
                    {
                        contents = getMaxText(contents);
                        client.AddText(contents, null, 0, 0);
                    }
                    client.Play();
                }
                else
                {
                    Logger.Info("CurrentState is not ready, need to wait state==ready");
                    // Held text keeps its full length and replaces any text held earlier. When it
                    // is spoken it goes through getMaxText, so long text is cut rather than split.
                    strNeedRead = contents;
                }

            }
            catch (Exception e)
            {
                Logger.Info(e.Message);
            }
            
        }

        /// <summary>
        /// tts state changed cb
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TtsStateChanged(object sender, Tizen.Uix.Tts.StateChangedEventArgs e)
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }
            Logger.Info("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);
            // Tests the client's live state rather than e.Current. On Ready, held text is cut to
            // fit, cleared before Play and then spoken, so it plays at most once.
            if (client.CurrentState == State.Ready)
            {
                if (!string.IsNullOrEmpty(strNeedRead))
                {
                    try
                    {
                        strNeedRead = getMaxText(strNeedRead);
                        client.AddText(strNeedRead, null, 0, 0);
                        strNeedRead = null;
                        client.Play();
                    }
                    catch (Exception ex)
                    {
                        Logger.Info(ex.Message);
                    }
                }
            }
            else
            {
                Logger.Info("");
            }
        }
        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            // Errors are only logged; no state or held text is reset.
            Logger.Info("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
