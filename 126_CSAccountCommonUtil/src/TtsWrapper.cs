/*
 * Wraps one Tizen TtsClient in screen-reader mode so callers can speak text while the TV's
 * accessibility TTS setting is on. The shared instance creates the client and registers for
 * changes to that setting; Init prepares the client once, and the settings callback calls Init
 * when the setting is switched on later. Play checks the setting and the init flag, then Run
 * queues text according to the client's state, holding it in a field when the client is not Ready
 * so that TtsStateChanged can speak it once Ready is reached. Long text is either cut to the
 * client's maximum size or split into chunks. Deinitialize removes the callback, detaches the
 * handlers, stops, unprepares and disposes the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Uix.Tts;
using Tizen.TV.System.Information;

namespace CSAccount.Common_Util
{
    public class TtsWrapper
    {
        /// <summary>
        /// Built eagerly when the type is first used; GetInstance hands out this object, so its
        /// constructor's client creation and callback registration happen once through that path.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();

        /// <summary>
        /// Created in the constructor and disposed by Deinitialize; being readonly, it is never
        /// replaced, so after disposal the same object is still referenced.
        /// </summary>
        private readonly TtsClient client;
        /// <summary>
        /// Set by Init after Prepare and by the settings callback; Play, Stop and Deinitialize do
        /// nothing while it is false, and no code in this class sets it back to false.
        /// </summary>
        private bool bTtsInit;
        public static bool IsTTsOpen
        {
            get
            {
                // Read from system settings on every access, so the answer follows the user's
                // current setting rather than a cached value.
                SystemSettings.GetValueBool(SystemSettingsKey.AccessibilityTtsEnable, out bool enabled);
                return enabled;
            }
        }

        /// <summary>
        /// Text that Run could not queue because the client was not Ready; TtsStateChanged speaks
        /// and clears it, and a later unqueued call overwrites it, so only the last such text is
        /// kept.
        /// </summary>
        private string strNeedRead = string.Empty;
        /// <summary>
        /// The value 1900 doubles as a marker: while it is unchanged and the client is Ready,
        /// GetSplitStringArray and GetMaxText replace it with the client's own MaxTextSize.
        /// </summary>
        private uint maxTextSize = 1900;

        /// <summary>
        /// TtsWrapper Constructor
        /// </summary>
        public TtsWrapper()
        {
            SSOLogger.Info("new TtsClient start");
            client = new TtsClient();
            SSOLogger.Info("new TtsClient end");

            //here register a reaction to set turn on/off tts
            SystemSettings.SetChangedCb(SystemSettingsKey.AccessibilityTtsEnable, TtsChangedCallBack, IntPtr.Zero);
        }

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        public uint GetMaxTextSize()
        {
            return maxTextSize;
        }

        /// <summary>
        /// Must succeed before Play does anything, because bTtsInit is only set here or in the
        /// settings callback.
        /// </summary>
        public void Init()
        {
            SSOLogger.Start("@devuser, init in~");
            try
            {
                if (client == null)
                {
                    SSOLogger.Info("tts client null");
                    return;
                }

                // Returns both when the setting is off and when already initialised, so a repeated
                // call never attaches the handlers twice.
                if (!IsTTsOpen || bTtsInit)
                {
                    SSOLogger.Info("Tts is initilizated");
                    return;
                }

                client.CurrentMode = Mode.ScreenReader;
                // Handlers are attached before Prepare so the state change toward Ready reaches
                // TtsStateChanged, which is where held text gets played.
                client.StateChanged += TtsStateChanged;
                client.ErrorOccurred += ErrorOccurredChanged;
                client.Prepare();

                bTtsInit = true;
                SSOLogger.Info("init out");
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        private void TtsChangedCallBack(SystemSettingsKey key, IntPtr userData)
        {
            SSOLogger.Info("tts value changed");
            // Only the off-to-on case matters; turning TTS off leaves the client prepared.
            if (IsTTsOpen && !bTtsInit)
            {
                Init();
                // Marks the wrapper initialised even when Init returned early on a null client or
                // caught an exception.
                bTtsInit = true;
            }
        }

        /// <summary>
        /// Returns false with a null sequence only when the client is null; otherwise the chunks
        /// come from a lazy query evaluated when the caller enumerates it.
        /// </summary>
        private bool GetSplitStringArray(string longString, out IEnumerable<string> stringEnumable)
        {
            SSOLogger.Info("");

            stringEnumable = null;
            if (client == null)
            {
                SSOLogger.Err("tts client null");
                return false;
            }

            // Picks up the client's real limit the first time this runs in Ready.
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                SSOLogger.Info("maxTextSize is : " + maxTextSize);
            }

            // Each chunk is 100 characters under the limit; with 1900 the chunk size is 1800, so a
            // 4000-character string gives (4000+1799)/1800 = 3 chunks of 1800, 1800 and 400
            // characters, and an empty string gives none.
            int chunkSize = (int)maxTextSize - 100;
            stringEnumable = Enumerable.Range(0, (longString.Length + chunkSize - 1) / chunkSize).
                Select(i => longString.Substring(i * chunkSize, Math.Min(chunkSize, longString.Length - i * chunkSize)));

            return true;
        }

        /// <summary>
        /// Truncates rather than splits: with a limit of 1900, a 2500-character string comes back
        /// as its first 1900 characters; a null client yields an empty string.
        /// </summary>
        private string GetMaxText(string srcStr)
        {
            SSOLogger.Info("getMaxText!");

            if (client == null)
            {
                SSOLogger.Info("tts client null");
                return "";
            }

            // Same one-time refresh of the limit as in GetSplitStringArray.
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                SSOLogger.Info("maxTextSize is : " + maxTextSize);
            }

            if (srcStr.Length > maxTextSize)
            {
                SSOLogger.Info("contents length is too long");
                srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
                SSOLogger.Info("convert contents size is : " + srcStr.Length);
            }
            SSOLogger.Info("src string length = " + srcStr.Length);
            return srcStr;
        }

        public void Deinitialize()
        {
            SSOLogger.Info("Deinitialize func in");

            // The settings callback is removed first and unconditionally, so it is gone even when
            // the method returns early below.
            SystemSettings.UnsetChangedCb(SystemSettingsKey.AccessibilityTtsEnable);

            // When TTS is off or was never initialised, the client is left undisposed.
            if (!IsTTsOpen || !bTtsInit)
            {
                SSOLogger.Info("Tts is off");
                return;
            }

            try
            {
                if (client != null)
                {
                    client.StateChanged -= TtsStateChanged;
                    client.ErrorOccurred -= ErrorOccurredChanged;

                    // A playing or paused client is stopped before Unprepare; the Ready check
                    // below covers a client that was prepared but idle.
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
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        /// <summary>
        /// If it has initial Tts and Tts is playing - before showing mypopup is through
        /// </summary>
        public void Stop()
        {
            if (client == null)
            {
                SSOLogger.Info("tts client null");
                return;
            }
            try
            {
                if (!IsTTsOpen || !bTtsInit)
                {
                    SSOLogger.Info("ttsOn is turn off, do not play tts voice, return");
                    return;
                }

                // Only the Playing state is stopped; a paused client is left paused.
                if (client.CurrentState == State.Playing)
                {
                    SSOLogger.Info("stop playing tts");
                    client.Stop();
                    SSOLogger.Info("current state = " + client.CurrentState);
                }
                else
                {
                    SSOLogger.Info("tts is not playing");
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }

        }

        /// <summary>
        /// Attention Please: must keep that you have invoke the "initialize" before calls the function "Run"
        /// </summary>
        /// <param name="contents"></param>
        /// <param name="ifContinue"></param>
        public void Play(string contents, bool flagHandleLongText = false, bool ifContinue = false)
        {
            // Empty input is dropped before the setting check, so nothing is held or queued for
            // it.
            if (string.IsNullOrEmpty(contents))
            {
                SSOLogger.Info("tts text is null or empty, return");
                return;
            }

            if (!IsTTsOpen || !bTtsInit)
            {
                SSOLogger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            // Run assumes the checks above; it only guards against a null client.
            Run(contents, flagHandleLongText, ifContinue);
        }

        private void Run(string contents, bool flagHandlLongText = false, bool ifContinue = false)
        {
            if (client == null)
            {
                SSOLogger.Info("tts client null");
                return;
            }

            try
            {
                SSOLogger.Info($"Contents.length : {contents.Length} , Contents : {contents} ifContinue : {ifContinue}");
                SSOLogger.Info($"currentState: {client.CurrentState}");

                // Created prepares the client, Playing either stops or appends, and Paused stops;
                // after the switch, text is queued and played only if the client reports Ready,
                // otherwise it is held.
                switch (client.CurrentState)
                {
                    case State.Created:
                        // After Prepare the state may not yet be Ready, in which case the text
                        // falls through to the holding branch and TtsStateChanged plays it later.
                        client.Prepare();
                        break;
                    case State.Playing:
                        SSOLogger.Info("ifContinue22222:" + ifContinue);

                        /*
                        To avoid restart when it has finished,
                        you can set the parameter 'ifContinue' to bool.TRUE. 
                        */
                        if (ifContinue == false)
                        {
                            /**
                            need to do stop and play again.
                            when use Ttswrapper reading login page info, 
                            the Ttswrapper invoke only one time in most cases but invokes twice in one case:
                            TV->SourceList->Myaccount->LoginPage, are invoked once by pressing the info button,
                            another being invoked when selecting overlay.
                            the second invocation is not necessary. it will be eliminate.
                            */
                            SSOLogger.Info("Stop tts and try play again");
                            // Stopping lets the Ready check below replace the current speech with
                            // the new text; if the client is not Ready by then, the text is held
                            // instead.
                            client.Stop();
                        }
                        else
                        {
                            /* 
                             * If the 'param_continue' is TRUE, just add the next string after last 
                             * AddText() and the tts will play each strings seriatim when the tts is play state. 
                             */
                            SSOLogger.Info("");
                            if (flagHandlLongText)
                            {
                                SSOLogger.Info("flagHandlLongText TRUE");
                                IEnumerable<string> splitString;
                                GetSplitStringArray(contents, out splitString);
                                // Null here would need a null client, which Run has already ruled
                                // out.
                                if (null != splitString)
                                {
                                    foreach (string chunk in splitString)
                                    {
                                        // please verify that all chunks must not be played when current tts state is pause.
                                        SSOLogger.Info("---CHUNK[" + chunk + "]CHUNK---");
                                        client.AddText(chunk, null, 0, 0);
                                    }
                                }
                                else
                                {
                                    SSOLogger.Err("splitString is null");
                                }

                            }
                            else
                            {
                                contents = GetMaxText(contents);
                                client.AddText(contents, null, 0, 0);
                            }
                            // Appended text plays after the current speech without a new Play
                            // call, so the Ready path below must not run.
                            return;
                        }
                        break;
                    case State.Paused:
                        // A paused client is stopped so new text can be queued from Ready instead
                        // of resuming the old speech.
                        client.Stop();
                        break;
                }

                SSOLogger.Info("current state = " + client.CurrentState);

                if (client.CurrentState == State.Ready)
                {
                    // Chunks are all added before a single Play, so they are spoken in order; the
                    // non-chunked path cuts the text to maxTextSize instead.
                    if (flagHandlLongText)
                    {
                        IEnumerable<string> splitString;
                        GetSplitStringArray(contents, out splitString);
                        if (null != splitString)
                        {
                            foreach (string chunk in splitString)
                            {
                                // please verify that all chunks must not be played when current tts state is pause.
                                SSOLogger.Info("---CHUNK[" + chunk + "]CHUNK---");
                                client.AddText(chunk, null, 0, 0);
                            }
                        }

                    }
                    else
                    {
                        contents = GetMaxText(contents);
                        client.AddText(contents, null, 0, 0);
                    }

                    client.Play();
                }
                else
                {
                    /**
                     * 
                     * it is very Important that TTS_Play will return TTS_ERROR_INVALID_STATE when current state is not READY.
                     * we should invoke 'TTS_AddText' when tts state is READY.
                     * 
                     * when current state is not "ready", we save the text and will invoke it when tts state is ready.
                     * */
                    SSOLogger.Info("CurrentState is not ready, need to wait state==ready");
                    // The long-text flag is not stored, so TtsStateChanged later cuts this text to
                    // maxTextSize rather than splitting it.
                    strNeedRead = contents;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
                // An audio-policy block is only logged; the text is neither held nor retried.
                if (e.Message == "AudioPolicyBlocked")
                {
                    SSOLogger.Err("AudioPolicyBlocked do nothing");
                }
            }
        }

        /// <summary>
        /// TtsStateChanged Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            SSOLogger.Start();

            try
            {
                if (client == null)
                {
                    SSOLogger.Info("tts client null");
                    return;
                }
                SSOLogger.Info($"State Changed, Previous State: {e.Previous.ToString()} /Current State: {e.Current.ToString()}");
                
                // Uses the client's current state rather than e.Current, and only acts when text
                // is waiting, so ordinary transitions to Ready do nothing.
                if (client.CurrentState == State.Ready && !string.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = GetMaxText(strNeedRead);
                    client.AddText(strNeedRead, null, 0, 0);
                    // Cleared before Play so a further Ready transition does not speak the same
                    // text twice.
                    strNeedRead = string.Empty;
                    client.Play();
                }
            }
            catch (Exception e2)
            {
                SSOLogger.Err(e2.Message + " : " + e2.StackTrace);
                if (e2.Message == "AudioPolicyBlocked")
                {
                    SSOLogger.Err("AudioPolicyBlocked do nothing");
                }
            }
        }

        /// <summary>
        /// Errors are only logged; no state, flag or held text is reset here.
        /// </summary>
        private void ErrorOccurredChanged(object sender, ErrorOccurredEventArgs e)
        {
            SSOLogger.Info("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
