/*
 * Speaks text for the on-screen remote through one shared Tizen TTS client in screen-reader mode,
 * building the text from the current view, the focused button, layout or XML data and localized
 * resources. Most public Play methods check launch mode, the TTS setting and a one-shot skip flag,
 * then hand the text to Run, which stops or prepares the lazily created client, waits for the
 * Ready state and plays the text. PlayLayoutVoiceGuide can instead start a timer whose tick checks
 * a vconf key: if the system voice guide is still talking, the reading is marked pending and
 * replayed by the vconf change callback. Utterance-completed events then restart ExitTimer or
 * raise an exit event, depending on the view and on which button was read.
 */
namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    using global::System;
    using Tizen.NUI;
    using Tizen.TV.System;
    using Tizen.Uix.Tts;
    using Tizen.TV.Logger;
    using Tizen.TV.Service.CoBA.BPI;
    using VirtualRemoteTextResources;
    using Newtonsoft.Json;

    /// <summary>
    /// This TTSHelper class provides TTS service
    /// </summary>
    internal class TTSHelper
    {
        /// <summary>
        /// Instance of TTSHelper
        /// </summary>
        private static TTSHelper instance = new TTSHelper();
        /// <summary>
        /// Backing field for Client. It stays null until Client is first read, and OnTerminate and
        /// the finalizer set it back to null so that the next read builds a fresh client.
        /// </summary>
        private Tizen.Uix.Tts.TtsClient client = null;
        /// <summary>
        /// Gets the TtsClient object in screen reader mode.
        /// The client is created, subscribed to its events and prepared on first use.
        /// </summary>
        /// <returns> TtsClient object </returns>
        private Tizen.Uix.Tts.TtsClient Client
        {
            // Builds the client on first read. If the constructor or the CurrentMode setter
            // throws, the object initializer never assigns client, so it stays null and the next
            // read tries again. If Prepare throws, client is already assigned and stays
            // unprepared; Run then sees Unavailable and calls Prepare again.
            get
            {
                if (client == null)
                {
                    // The warning is only logged, and the client is still created when the setting
                    // is off.
                    if (!EnviromentCheck.IsTtsOn())
                    {
                        CommLogger.Warn("the VoiceGuide option is not enabled.");
                    }

                    try
                    {
                        client = new Tizen.Uix.Tts.TtsClient
                        {
                            CurrentMode = Tizen.Uix.Tts.Mode.ScreenReader
                        };
                        // Handlers are attached before Prepare so that the state changes Prepare
                        // causes already reach OnVoiceGuideStateChanged.
                        client.StateChanged += OnVoiceGuideStateChanged;
                        client.UtteranceStarted += OnUtteranceStarted;
                        client.UtteranceCompleted += OnUtteranceCompleted;
                        client.Prepare();
                        CommLogger.Error("New Client!!");
                    }
                    catch (Exception e)
                    {
                        CommLogger.Error(e.Message);
                    }
                }

                // Can return null when creation failed. Run's calls on it then throw, and Run's
                // own catch logs the exception.
                return client;
            }

            // Swaps only the reference. The old client is neither unsubscribed nor disposed here.
            set => client = value;
        }

        /// <summary>
        /// Gets the instance of TTSHelper.
        /// </summary>
        internal static TTSHelper Instance { get => instance; }
        /// <summary>
        /// Gets or set the pending value for ContextAware
        /// </summary>
        private bool isPending = false;
        /// <summary>
        /// Gets or set the skip TTS value for ContextAware
        /// </summary>
        public string TTSSkip { get; set; }
        /// <summary>
        /// Get or set the flag to control whether the color pad buttons are read
        /// </summary>
        private bool isReadColorPadBtns = false;
        /// <summary>
        /// Get or set the current reading button name
        /// </summary>
        private string CurrentFocusReadBtn = "";
        /// <summary>
        /// Holds at most one deferral timer. OnStartTimer creates it, and OnEndTimer stops it,
        /// disposes it and clears it.
        /// </summary>
        private Tizen.NUI.Timer VoiceGuideTimer = null;
        /// <summary>
        /// Last Previous value reported by StateChanged.
        /// </summary>
        private Tizen.Uix.Tts.State previousState;
        /// <summary>
        /// Set to true by UtteranceStarted and back to false by UtteranceCompleted.
        /// </summary>
        private bool isUttPlaying = false;

        /// <summary>
        /// Initializes a new instance of the TTSHelper class
        /// </summary>
        private TTSHelper()
        {
            // Runs once, when the static instance field is initialized before the first use of the
            // class. From then on the vconf callback is registered for the singleton's lifetime.
            CommLogger.Error("------ <<TTSHelper>> ------");
            setVoiceGuidePlayingDoneCB();
        }

        /// <summary>
        /// Finalizes an instance of the TTSHelper class.
        /// </summary>
        ~TTSHelper()
        {
            // An exception escaping a finalizer ends the process, so the whole teardown is wrapped
            // and errors are only logged.
            CommLogger.Info("------ << ~TTSHelper >> ---------");
            unsetVoiceGuidePlayingDoneCB();
            try
            {
                if (client != null)
                {
                    // Unprepare is skipped while the client is Unavailable or Synthesizing.
                    // Dispose still runs whenever a client exists.
                    if (client.CurrentState != Tizen.Uix.Tts.State.Unavailable && client.CurrentState != Tizen.Uix.Tts.State.Synthesizing)
                    {
                        CommLogger.Debug("client.CurrentState: " + client.CurrentState);
                        client.Unprepare();
                    }

                    client.Dispose();
                    client = null;
                }
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Called when the VoiceGuidePlayingDone state is changed.
        /// </summary>
        /// <param name="node"> Configuration information </param>
        /// <param name="userData"> User data </param>
        private async void VoiceGuidePlayingDoneCB(IntPtr node, IntPtr userData)
        {
            // Runs on every change of the voice-guide-playing key, not only when playback ends. It
            // does something only after the timer tick has set isPending. The default text is the
            // layout's Tts, and in number, option and channel views it is replaced by the focus
            // text from GetCurrentTTS, the same way the timer tick builds it.
            string toSpeak = XmlParse.Instance.Tts;

            // Only the timer tick sets isPending, so key changes without a deferred reading are
            // ignored.
            if (!Instance.isPending)
            {
                return;
            }

            // Cleared before speaking so that a second key change does not read the same text
            // again.
            Instance.isPending = false;
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION
                || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL)
            {
                // With no highlight nothing is spoken and the exit timer is not restarted, but the
                // pending reading has already been consumed.
                if (XmlParse.Instance.HighLight == null)
                {
                    CommLogger.Error("Focus is error, Please check your xml file!");
                    return;
                }

                toSpeak = this.GetCurrentTTS();
                CommLogger.Error(toSpeak ?? "");
            }

            // The exit timer restarts with the TTS timeout before speech starts, so the app does
            // not close during the reading.
            ExitTimer.Instance.OnStartTimer(ResourceDef.TTSExitSeconds, ExitTimer.TimerExitType.NORMAL_EXIT);
            try
            {
                await Run(toSpeak);
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Checks the VoiceGuidePlayingDone state change.
        /// </summary>
        public void setVoiceGuidePlayingDoneCB()
        {
            // The key is watched for changes with no user data. The same key path is used by
            // unsetVoiceGuidePlayingDoneCB and by the timer tick.
            Tizen.TV.System.Vconf.NotifyKeyChanged("memory/tts/engine/voice-guide-playing", this.VoiceGuidePlayingDoneCB, IntPtr.Zero);
        }

        /// <summary>
        /// Unsets the VoiceGuidePlayingDone state changed.
        /// </summary>
        public void unsetVoiceGuidePlayingDoneCB()
        {
            Tizen.TV.System.Vconf.IgnoreKeyChanged("memory/tts/engine/voice-guide-playing", this.VoiceGuidePlayingDoneCB);
        }

        /// <summary>
        /// One-shot deferral check. A return code of 0 with a true value means the system voice
        /// guide is still talking, so the reading is postponed until the key changes. A failed read
        /// counts as "not playing" and the text is spoken right away. Either way OnEndTimer
        /// disposes the timer, so even though the handler returns true it ticks only once.
        /// </summary>
        private bool OnVoiceGuideTimerEvent(object sender, Timer.TickEventArgs exception)
        {
            bool isPlaying = false;
            CommLogger.Error("voice guide timer expired");
            int ret = Tizen.TV.System.Vconf.GetBool("memory/tts/engine/voice-guide-playing", out isPlaying);
            if (ret == 0 && isPlaying)
            {
                CommLogger.Error("voice guide is working, pending");
                // Consumes any pending skip request, so the next Play call is not skipped, and
                // leaves the actual reading to VoiceGuidePlayingDoneCB.
                Instance.TTSSkip = null;
                Instance.isPending = true;
            }
            else
            {
                string toSpeak = XmlParse.Instance.Tts;
                if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION
                    || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL)
                {
                    if (XmlParse.Instance.HighLight == null)
                    {
                        CommLogger.Error("Focus is error, Please check your xml file!");
                        // Returning false stops the NUI timer, but OnEndTimer is not reached, so
                        // the stopped timer stays in VoiceGuideTimer until OnEndTimer or
                        // OnStartTimer replaces it.
                        return false;
                    }

                    toSpeak = this.GetCurrentTTS();
                    CommLogger.Error(toSpeak ?? "");
                }

                ExitTimer.Instance.OnStartTimer(ResourceDef.TTSExitSeconds, ExitTimer.TimerExitType.NORMAL_EXIT);
                try
                {
                    // Not awaited, because the tick handler is synchronous. The handler returns
                    // while Run keeps preparing and playing in the background.
                    Run(toSpeak);
                }
                catch (Exception e)
                {
                    CommLogger.Error(e.Message ?? "");
                }
            }

            OnEndTimer();
            return true;
        }

        /// <summary>
        /// Does nothing when no timer exists, so it can be called repeatedly. The handler is
        /// detached before Stop and Dispose so that a disposed timer cannot tick back into this
        /// class.
        /// </summary>
        public void OnEndTimer()
        {
            if (VoiceGuideTimer != null)
            {
                CommLogger.Error("End Voice Guide Timer");
                VoiceGuideTimer.Tick -= OnVoiceGuideTimerEvent;
                VoiceGuideTimer.Stop();
                VoiceGuideTimer.Dispose();
                VoiceGuideTimer = null;
            }
        }
        /// <summary>
        /// Replaces any running timer, so only the latest request is checked. For example,
        /// PlayLayoutVoiceGuide passes 2000, so the voice-guide check happens about two seconds
        /// later.
        /// </summary>
        public void OnStartTimer(uint ms)
        {
            if (VoiceGuideTimer != null)
            {
                OnEndTimer();
            }

            CommLogger.Error($"Start Voice Guide Timer: {ms}ms");
            VoiceGuideTimer = new Timer(ms);
            VoiceGuideTimer.Tick += OnVoiceGuideTimerEvent;
            VoiceGuideTimer.Start();
        }

        /// <summary>
        /// Same teardown as the finalizer, except that it also calls Stop and leaves the vconf
        /// callback registered. Because client is set to null, a later Play call builds a new
        /// client through Client.
        /// </summary>
        public void OnTerminate()
        {
            CommLogger.Info("------ << OnTerminate >> ---------");
            try
            {
                if (client != null)
                {
                    if (client.CurrentState != Tizen.Uix.Tts.State.Unavailable && client.CurrentState != Tizen.Uix.Tts.State.Synthesizing)
                    {
                        CommLogger.Debug("client.CurrentState: " + client.CurrentState);
                        client.Unprepare();
                    }

                    client.Stop();
                    client.Dispose();
                    client = null;
                }
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Marks that speech has actually started on the device.
        /// </summary>
        private void OnUtteranceStarted(object sender, UtteranceEventArgs e)
        {
            isUttPlaying = true;
            CommLogger.Info("Start");
        }

        /// <summary>
        /// EventMgr is notified of every completion first. After that, unless the app is already
        /// exiting, the branches run in order: channel view with channel input restarts the
        /// input-exit timer, the Done button in the number view starts no timer, a normal reading
        /// restarts the standard exit timer, and a color pad button reading triggers an exit.
        /// </summary>
        private void OnUtteranceCompleted(object sender, UtteranceEventArgs e)
        {
            CommLogger.Info("Completed");
            isUttPlaying = false;

            EventMgr.Instance.OnTtsReadCompleteEvent();
            if (CheckApi.IsExit)
            {
                CommLogger.Info("already exit");
                return;
            }

            // Checked first, so in the channel view with channel input this branch wins even when
            // isReadColorPadBtns is set.
            if ((ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL) && CheckApi.IsChannelInput)
            {
                ExitTimer.Instance.OnStartTimer(ResourceDef.InputSeconds, ExitTimer.TimerExitType.MBR_INPUT_EXIT);
            }
            else if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER && CurrentFocusReadBtn == ResourceDef.BtnDone)
            {
                // No exit timer is started after the Done button is read in the number view.
                CommLogger.Error("Current reading is Done button!");
            }
            else if (!isReadColorPadBtns)
            {
                ExitTimer.Instance.OnStartTimer(ResourceDef.ExitSeconds, ExitTimer.TimerExitType.NORMAL_EXIT);
            }
            else
            {
                // A finished color-button reading ends the session. The pad-shown vconf is set to
                // 0, and the flag is reset so the next completion takes the normal path.
                EventMgr.Instance.OnPlayExitEvent(ResourceDef.EXIT_REASON_ETC);
                CheckApi.SetPadShowVconf(0);
                isReadColorPadBtns = false;
            }
        }

        /// <summary>
        /// Only logs transitions and records the previous state. Ready after Playing is logged as a
        /// cancel.
        /// </summary>
        private void OnVoiceGuideStateChanged(object sender, Tizen.Uix.Tts.StateChangedEventArgs e)
        {
            CommLogger.Info($"Current : {e.Current} Prev : {e.Previous}");
            previousState = e.Previous;

            if (e.Current == Tizen.Uix.Tts.State.Playing)
            {
                CommLogger.Info("VoiceGuide was Playing");
            }
            else if (e.Current == Tizen.Uix.Tts.State.Ready && e.Previous == Tizen.Uix.Tts.State.Playing)
            {
                CommLogger.Info("VoiceGuide was canceled");
            }
        }

        /// <summary>
        /// The guards run in order: preloading, TTS off, skip flag, empty text. Because the skip
        /// check comes before the empty check, an empty call still consumes a pending skip. The
        /// method is async void, so callers cannot await it; errors are only logged.
        /// </summary>
        public async void PlayVoiceGuide(string toSpeak)
        {
            if (EntryParameters.launch_mode == "init")
            {
                CommLogger.Error("app is preloading, do not read string");
                return;
            }

            if (!EnviromentCheck.IsTtsOn())
            {
                CommLogger.Error("tts On is false do nothing");
                return;
            }

            if (Instance.TTSSkip == ResourceDef.SKIP_TTS)
            {
                CommLogger.Error("tts skip no need to reading");
                Instance.TTSSkip = null;
                return;
            }

            if (toSpeak == null || toSpeak == "")
            {
                CommLogger.Error("tts On is false do nothing");
                return;
            }

            try
            {
                await Run(toSpeak);
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Builds "prefix + focused item" text. For downloadable layouts the prefix is the
        /// option-pad resource string plus a space, and the item is the button's Tts from
        /// LayoutInfomation. Otherwise the prefix is the XML layout's Tts, and the item is the
        /// focused element's Tts, Title or Text, in that order. A focus saved in KeyMemory is used
        /// only when its pad type equals realPadType; otherwise the default or current highlight is
        /// used.
        /// </summary>
        private string GetCurrentTTS()
        {
            string toSpeak, type, highlight;
            XmlParse.CXmlElment info = null;
            string bottomTTs;

            if (KeyPadCheck.IsSupportDownloadAble)
            {
                toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_CONTROL_CBSEP_ON_SCREEN_OPTION_PAD", VirtualRemoteTextResources.Resources.Culture);
                toSpeak += " ";
                ButtonInfo btnInfo = null;
                var epgType = CheckApi.GetFileType(ViewTypes.viewType);
                // GetMemory reports through its return value whether a focus is saved for this
                // file type, and fills type and highlight through out parameters.
                if (Lib.KeyMemory.GetMemory(epgType, out type, out highlight))
                {
                    // A saved focus from another pad type is ignored, so a highlight name from a
                    // different layout is never looked up here.
                    if (type != null && highlight != null && ViewTypes.realPadType == type)
                    {
                        btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(highlight);
                    }
                    else
                    {
                        btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(LayoutInfomation.Instance.DefaultFocus);
                    }
                }
                else
                {
                    btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(LayoutInfomation.Instance.DefaultFocus);
                }

                if (btnInfo == null)
                {
                    CommLogger.Error("Error Button Info " + LayoutInfomation.Instance.DefaultFocus + "!!");
                    // With no button info, only the prefix and its trailing space are spoken.
                    return toSpeak;
                }

                toSpeak += btnInfo.Tts;
                CommLogger.Error(toSpeak + ", " + btnInfo.Tts);
                return toSpeak;
            }
            else
            {
                var epgType = CheckApi.GetFileType(ViewTypes.viewType);
                // When the saved focus matches but its name is not in ElmentDictionary, info stays
                // null and the method falls back to the layout Tts. It does not fall back to the
                // current HighLight.
                if (Lib.KeyMemory.GetMemory(epgType, out type, out highlight) && type != null && highlight != null && ViewTypes.realPadType == type)
                {
                    if (highlight != null && XmlParse.Instance.ElmentDictionary.ContainsKey(highlight))
                    {
                        info = XmlParse.Instance.ElmentDictionary[highlight];
                    }
                }
                else
                {
                    CommLogger.Error("Focus: " + XmlParse.Instance.HighLight);
                    // Every caller checks HighLight for null before reaching this non-downloadable
                    // branch.
                    if (XmlParse.Instance.ElmentDictionary.ContainsKey(XmlParse.Instance.HighLight))
                    {
                        info = XmlParse.Instance.ElmentDictionary[XmlParse.Instance.HighLight];
                    }
                }

                if (info == null)
                {
                    CommLogger.Error("Focus is error, Please check your xml file!");
                    // Falls back to the layout text alone, without any focus part.
                    return XmlParse.Instance.Tts;
                }

                string tmp = null;
                // Text sources are tried in order: Tts, then Title, then Text.
                if (info.Tts != null)
                {
                    tmp = info.Tts;
                }
                else if (info.Title != null)
                {
                    tmp = info.Title;
                }
                else
                {
                    tmp = info.Text;
                }

                CommLogger.Error(XmlParse.Instance.Tts + " " + tmp);
                // For example, a layout Tts of "Number pad" and a focused element titled "5" give
                // "Number pad 5".
                toSpeak = XmlParse.Instance.Tts + " " + tmp;
                return toSpeak;
            }
        }

        /// <summary>
        /// Reads the whole pad when a layout is shown. The settings view is left out. A null layout
        /// Tts blocks reading only for XML layouts, because downloadable layouts take their text
        /// from resources. A skip request, or one of the four numeric entry pad types, postpones
        /// the reading through the two-second voice-guide timer instead of speaking now.
        /// </summary>
        public async void PlayLayoutVoiceGuide()
        {
            CommLogger.Error("");
            if (EntryParameters.launch_mode == "init")
            {
                CommLogger.Error("app is preloading, do not read string");
                return;
            }

            if (!EnviromentCheck.IsTtsOn())
            {
                CommLogger.Error("tts On is false do nothing");
                return;
            }

            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_SETTING)
            {
                CommLogger.Error("not read here!");
                return;
            }

            if (XmlParse.Instance.Tts == null && !KeyPadCheck.IsSupportDownloadAble)
            {
                CommLogger.Error("tts content null!!");
                return;
            }

            if (Instance.TTSSkip == ResourceDef.SKIP_TTS
                 || ViewTypes.realPadType == "NUM_PIN" || ViewTypes.realPadType == "NUM_IP" || ViewTypes.realPadType == "NUM_SPIN"
                 || ViewTypes.realPadType == "NUM_ZIP")
            {
                // TTSSkip is not cleared here. The timer tick clears it only when it has to defer
                // to the running voice guide.
                this.OnStartTimer(2000);
                return;
            }

            // The base text is used as is for views other than number, option and channel, with a
            // hint added only in the playback view.
            string toSpeak = "";
            if (!KeyPadCheck.IsSupportDownloadAble)
            {
                toSpeak = XmlParse.Instance.Tts;
            }
            else
            {
                toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_CONTROL_CBSEP_ON_SCREEN_OPTION_PAD", VirtualRemoteTextResources.Resources.Culture);
            }

            // In these views the base text is replaced by GetCurrentTTS, which already has its own
            // prefix. A comma and navigation hints are then appended: the number view gets
            // "button" plus switch-up and switch-down hints, the option view gets "button" plus
            // the switch-to-numeric hint, and the channel view gets only the comma.
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION
                || ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL)
            {
                // A missing highlight matters only for XML layouts, because GetCurrentTTS uses
                // DefaultFocus for downloadable ones.
                if (XmlParse.Instance.HighLight == null && !KeyPadCheck.IsSupportDownloadAble)
                {
                    CommLogger.Error("Focus is error, Please check your xml file!");
                    return;
                }

                toSpeak = this.GetCurrentTTS();

                toSpeak += ",";
                if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER)
                {
                    toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_BUTTON", VirtualRemoteTextResources.Resources.Culture);
                    toSpeak += ". ";
                    toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_CONTROL_CBNOV_TO_SWITCH_SETTING_PAD_UP", VirtualRemoteTextResources.Resources.Culture) + " ";
                    toSpeak += ". ";
                    toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_CONTROL_CBNOV_SWITCH_OPTION_PAD_DOWN", VirtualRemoteTextResources.Resources.Culture) + ". ";
                }
                else if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_OPTION)
                {
                    toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_BUTTON", VirtualRemoteTextResources.Resources.Culture);
                    toSpeak += ". ";
                    toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_CONTROL_CBNOV_TO_SWITCH_NUMERIC_PAD_UP", VirtualRemoteTextResources.Resources.Culture);
                }

                // The color-pad hint template has its {0} replaced by the number-color setting
                // name plus a space, and the result is appended after a leading space.
                if (CheckApi.isSupportDefaultColorMode)
                {
                    string tmp = " ";
                    tmp += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_SID_CONTROLUI_MIX_CCOCT_CHANGE_TO_CLOR_PAD_PRESS_BUTTON", VirtualRemoteTextResources.Resources.Culture);
                    string tmp1 = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_SID_CONTROLUI_CCOCT_SETTING_NUMBER_COLOR", VirtualRemoteTextResources.Resources.Culture) + " ";
                    if (tmp != null && tmp1 != null)
                    {
                        tmp = tmp.Replace("{0}", tmp1);
                        toSpeak += tmp;
                    }
                }

                CommLogger.Error(toSpeak ?? "");
            }
            else if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_PLAYBACK)
            {
                // {0} in the press-and-hold hint is replaced by the localized name of the Return
                // key.
                string tmp = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_TEHSERO_MIX_PRESS_HOLD_EXIT_CURRENT_SCREEN", VirtualRemoteTextResources.Resources.Culture);
                tmp = tmp.Replace("{0}", VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_RETURN", VirtualRemoteTextResources.Resources.Culture));
                toSpeak += tmp;
            }

            // The exit timer restarts with the TTS timeout before speaking, as in the deferred
            // paths.
            ExitTimer.Instance.OnStartTimer(ResourceDef.TTSExitSeconds, ExitTimer.TimerExitType.NORMAL_EXIT);
            try
            {
                await Run(toSpeak);
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Acts only in the color view. The flag is set before speaking so that
        /// OnUtteranceCompleted takes the exit branch once this reading ends, and the input-exit
        /// timer is restarted. C_MORE_INFO_BTN and unknown names leave the color word empty, so
        /// only " " plus the button word is passed on.
        /// </summary>
        public void PlayColorVoiceGuide(string name)
        {
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_COLOR)
            {
                if (!EnviromentCheck.IsTtsOn())
                {
                    CommLogger.Error("tts On is false do nothing");
                }
                else if (name == null || name == "")
                {
                    CommLogger.Error("tts content null!!");
                }
                else if (Instance.TTSSkip == ResourceDef.SKIP_TTS)
                {
                    CommLogger.Error("tts skip no need to reading!!");
                    Instance.TTSSkip = null;
                }
                else
                {
                    this.isReadColorPadBtns = true;
                    ExitTimer.Instance.OnStartTimer(ResourceDef.InputSeconds, ExitTimer.TimerExitType.MBR_INPUT_EXIT);
                    string toSpeak = "";
                    switch (name)
                    {
                        case "C_MORE_INFO_BTN":
                            break;
                        case "C_COLOR_RED_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_VOICE_RED", VirtualRemoteTextResources.Resources.Culture);
                            break;
                        case "C_COLOR_YELLOW_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_VOICE_YELLOW", VirtualRemoteTextResources.Resources.Culture);
                            break;
                        case "C_COLOR_GREEN_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_VOICE_GREEN", VirtualRemoteTextResources.Resources.Culture);
                            break;
                        case "C_COLOR_BLUE_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_VOICE_BLUE", VirtualRemoteTextResources.Resources.Culture);
                            break;
                    }

                    // For example, C_COLOR_RED_BTN gives the red string, a space and the localized
                    // "button".
                    toSpeak += " ";
                    toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_BUTTON", VirtualRemoteTextResources.Resources.Culture);
                    PlayVoiceGuide(toSpeak);
                }
            }
        }

        /// <summary>
        /// Acts only in the playback view. It maps each playback button name to its localized
        /// action word and appends " " plus "button". C_RETURN_BTN and unknown names produce only
        /// that suffix. Unlike the color variant, it sets no flag and restarts no timer.
        /// </summary>
        public void PlayPlayBackVoiceGuide(string name)
        {
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_PLAYBACK)
            {
                if (!EnviromentCheck.IsTtsOn())
                {
                    CommLogger.Error("tts On is false do nothing");
                }
                else if (name == null || name == "")
                {
                    CommLogger.Error("tts content null!!");
                }
                else if (Instance.TTSSkip == ResourceDef.SKIP_TTS)
                {
                    CommLogger.Error("tts skip no need to reading!!");
                    Instance.TTSSkip = null;
                }
                else
                {
                    string toSpeak = "";
                    switch (name)
                    {
                        case "C_FAST_REWIND_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_VOICE_REWIND", VirtualRemoteTextResources.Resources.Culture);
                            break;
                        case "C_FAST_FORWARD_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_VOICE_FAST_FORWARD", VirtualRemoteTextResources.Resources.Culture);
                            break;
                        case "C_PREV_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_SID_PREVIOUS", VirtualRemoteTextResources.Resources.Culture);
                            break;
                        case "C_NEXT_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_SID_NEXT", VirtualRemoteTextResources.Resources.Culture);
                            break;

                        case "C_RETURN_BTN":
                            break;
                        case "PLAY_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_PLAY", VirtualRemoteTextResources.Resources.Culture);
                            break;
                        case "PAUSE_BTN":
                            toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("SID_PAUSE", VirtualRemoteTextResources.Resources.Culture);
                            break;
                    }

                    toSpeak += " ";
                    toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_BUTTON", VirtualRemoteTextResources.Resources.Culture);
                    PlayVoiceGuide(toSpeak);
                }
            }
        }

        /// <summary>
        /// Maps NUM0_BTN through NUM9_BTN to spoken digit words, followed by a comma and "button".
        /// There is no view check, and an unknown name is spoken as just the comma and "button".
        /// </summary>
        public void PlaySecretVoiceGuide(string name)
        {
            CommLogger.Error("");
            if (!EnviromentCheck.IsTtsOn())
            {
                CommLogger.Error("tts On is false do nothing");
            }
            else if (name == null || name == "")
            {
                CommLogger.Error("tts content null!!");
            }
            else if (Instance.TTSSkip == ResourceDef.SKIP_TTS)
            {
                CommLogger.Error("tts skip no need to reading!!");
                Instance.TTSSkip = null;
            }
            else
            {
                string toSpeak = "";
                switch (name)
                {
                    case "NUM0_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_TTS_ZERO", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM1_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_POPUP_INDEX_ONE", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM2_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_POPUP_INDEX_TWO", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM3_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_POPUP_INDEX_THREE", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM4_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_POPUP_INDEX_FOUR", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM5_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_POPUP_INDEX_FIVE", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM6_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_MAPP_SID_REMOTE_SIX", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM7_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_MAPP_SID_REMOTE_SEVEN", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM8_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_MAPP_SID_REMOTE_EIGHT", VirtualRemoteTextResources.Resources.Culture);
                        break;
                    case "NUM9_BTN":
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_MAPP_SID_REMOTE_NINE", VirtualRemoteTextResources.Resources.Culture);
                        break;
                }

                toSpeak += ",";
                toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_BUTTON", VirtualRemoteTextResources.Resources.Culture);
                // PlayVoiceGuide re-runs the preload and skip checks, but the skip flag has
                // already been consumed above.
                PlayVoiceGuide(toSpeak);
            }
        }

        /// <summary>
        /// Builds "title, subtitle, item. N of M. " for an enabled entry, or "title, subtitle,
        /// disabled." for a disabled one, and returns it. It speaks the text only when play is
        /// true. It returns an empty string when TTS is off or the entry has no current data.
        /// playTitle false drops the title and its comma.
        /// </summary>
        public string PlaySettingElementsGuide(in EntityData ItemData, bool disabled = false, bool play = false, bool playTitle = true)
        {
            if (!EnviromentCheck.IsTtsOn())
            {
                return "";
            }

            if (ItemData.currentData == null)
            {
                CommLogger.Error("Current Data is null!");
                return "";
            }

            string toSpeak = "";
            if (playTitle)
            {
                toSpeak += (ItemData.currentData.title == null) ? "" : ItemData.currentData.title;
                toSpeak += ", ";
            }

            // The list-edit entity reads a fixed "list edit" string instead of a subtitle.
            if (ItemData.entity.ID == ResourceDef.ListEditEntityId)
            {
                toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_HOME_CBAUG_LIST_EIDT", VirtualRemoteTextResources.Resources.Culture);
            }
            else
            {
                // With support_marker set, the subtitle_tts value from the extension JSON is read
                // instead of the plain subtitle.
                var isSupportMarket = ItemData.currentData.extension.Value<bool>("support_marker");
                CommLogger.Error($"isSupportMarket: {ItemData?.entity?.ID}, {isSupportMarket} ");
                if (!isSupportMarket)
                {
                    toSpeak += (ItemData.currentData.subtitle == null) ? "" : ItemData.currentData.subtitle;
                }
                else
                {
                    string subTitle = ItemData.currentData.extension.Value<string>("subtitle_tts");
                    toSpeak += (subTitle == null) ? "" : subTitle;
                }
            }

            if (!disabled)
            {
                toSpeak += ", ";
                toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_ITEM", VirtualRemoteTextResources.Resources.Culture) + ". ";
                // IndexOf is zero-based, so 1 is added. For example, the third of five elements
                // gives "3" for {0} and "5" for {1}. An element that is not in the array gives -1
                // + 1 = 0.
                var curcnt = Array.IndexOf(ItemData.entity.Elements, ItemData.entity.CurrentElement) + 1; // user make like a human being
                int totalcnt = ItemData.entity.Elements.Length;
                var ofForm = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_MIX_OF", VirtualRemoteTextResources.Resources.Culture);
                ofForm = ofForm.Replace("{0}", $"{curcnt}");
                ofForm = ofForm.Replace("{1}", $"{totalcnt}");
                toSpeak += ofForm + ". ";
            }
            else
            {
                toSpeak += ", ";
                toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_DISABLED", VirtualRemoteTextResources.Resources.Culture) + ".";
            }

            if (play)
            {
                // Goes through PlayVoiceGuide, so the skip, preload and empty-text guards still
                // apply even though the text is returned.
                PlayVoiceGuide(toSpeak);
            }

            return toSpeak;
        }

        /// <summary>
        /// Reads the newly focused button. The name is stored before the text is built, so
        /// OnUtteranceCompleted can tell when the Done button was read. The color-toggle button
        /// gets a pad-switch message chosen by view and region. Downloadable buttons use their
        /// layout Tts alone, and XML elements use Tts, Title or Text followed by ", button".
        /// </summary>
        public async void PlayFocusVoiceGuide(string name)
        {
            if (EntryParameters.launch_mode == "init")
            {
                CommLogger.Error("app is preloading, do not read string");
                return;
            }

            if (!EnviromentCheck.IsTtsOn())
            {
                CommLogger.Error("tts On is false do nothing");
                return;
            }

            if (name == null || name == "")
            {
                CommLogger.Error("tts content null!!");
                return;
            }

            if (Instance.TTSSkip == ResourceDef.SKIP_TTS)
            {
                CommLogger.Error("tts skip no need to reading!!");
                Instance.TTSSkip = null;
                return;
            }

            // Stored even when no text is produced afterwards, so the last focused name is kept
            // even if nothing is spoken.
            this.CurrentFocusReadBtn = name;
            string toSpeak = null;
            if (name == ResourceDef.BtnToggleColor)
            {
                if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_NUMBER)
                {
                    if (EnviromentCheck.IsEuropeanModel())
                    {
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_VIRTUALKEY_CHANGE_TO_ONSCREEN_COLORPAD_PRESS_MSG", VirtualRemoteTextResources.Resources.Culture);
                    }
                    else
                    {
                        toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_VIRTUALKEY_CHANGE_TO_ONSCREEN_KEYPAD_PRESS_MSG", VirtualRemoteTextResources.Resources.Culture);
                    }
                }
                else
                {
                    toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("TV_SID_VIRTUALKEY_CHANGE_TO_ONSCREEN_NUMBERPAD_PRESS_MSG", VirtualRemoteTextResources.Resources.Culture);
                }
            }
            else
            {
                if (KeyPadCheck.IsSupportDownloadAble)
                {
                    ButtonInfo btnInfo = LayoutInfomation.Instance.ButtonDictionary.GetBtnInfo(name);
                    if (btnInfo == null)
                    {
                        CommLogger.Error("Error Button Info " + name + "!!");
                        return;
                    }

                    toSpeak = btnInfo.Tts;
                }
                else
                {
                    XmlParse.CXmlElment elm = null;
                    CommLogger.Error(name ?? "");
                    try
                    {
                        // The indexer throws for an unknown name. The catch leaves toSpeak null,
                        // so nothing is spoken for that focus.
                        elm = XmlParse.Instance.ElmentDictionary[name];
                        if (elm.Tts != null)
                        {
                            toSpeak = elm.Tts;
                        }
                        else if (elm.Title != null)
                        {
                            toSpeak = elm.Title;
                        }
                        else
                        {
                            toSpeak = elm.Text;
                        }

                        toSpeak += ",";
                        toSpeak += VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_TV_SID_BUTTON", VirtualRemoteTextResources.Resources.Culture);
                    }
                    catch (Exception e)
                    {
                        CommLogger.Error(e.Message ?? "");
                    }
                }
            }

            // Applied after either lookup, so in the channel view the Done button always reads the
            // enter-number prompt, even when the XML lookup failed.
            if (ViewTypes.viewType == ViewTypes.ViewType.E_VIEW_CHANNEL && name == ResourceDef.BtnDone)
            {
                toSpeak = VirtualRemoteTextResources.Resources.ResourceManager.GetString("COM_SID_SIGANGE_ENTER_NUMBER", VirtualRemoteTextResources.Resources.Culture);
            }

            CommLogger.Error("TTS: " + toSpeak);
            if (toSpeak == null)
            {
                CommLogger.Error("TTS error null read, Please check xml file Or resource file!");
                return;
            }

            try
            {
                await Run(toSpeak);
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Prepare the Ttsclient asynchronously and start to play.
        /// </summary>
        /// <param name="contents">a voice string to play</param>
        private async global::System.Threading.Tasks.Task Run(string contents)
        {
            // Any running or paused speech is stopped first, so the new text replaces it instead
            // of queuing behind it. An Unavailable client is prepared again. If the state is not
            // Ready afterwards, the method polls for up to ten seconds, and the text is dropped,
            // with only a log line, if Ready never comes. Every exception, including one from a
            // null client, is caught here, so callers' catch blocks around await Run see none.
            try
            {
                CommLogger.Info(contents);
                CommLogger.Info("currentState: " + this.Client.CurrentState.ToString());
                switch (this.Client.CurrentState)
                {
                    case Tizen.Uix.Tts.State.Unavailable:
                        {
                            this.Client.Prepare();
                        }

                        break;
                    case Tizen.Uix.Tts.State.Paused:
                    case Tizen.Uix.Tts.State.Playing:
                        {
                            this.Client.Stop();
                        }

                        break;
                    default:
                        {
                            this.Client.Stop();
                        }

                        break;
                }

                if (this.Client.CurrentState != Tizen.Uix.Tts.State.Ready)
                {
                    await this.WaitFlag(10);
                }

                if (this.Client.CurrentState == Tizen.Uix.Tts.State.Ready)
                {
                    // A null language and zero voice type and speed make the Tizen TTS API use its
                    // defaults.
                    this.Client.AddText(contents, null, 0, 0);
                    this.Client.Play();
                }
                else
                {
                    CommLogger.Debug("tts is not played in current state: " + this.Client.CurrentState.ToString());
                }
            }
            catch (Exception e)
            {
                CommLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Polls the client state once per second until it is Ready or times polls have passed. The
        /// first check comes only after a one-second delay, so it always waits at least a second;
        /// with times 10 it waits at most about ten seconds. With times at or below zero, count
        /// never equals times, and only Ready ends the loop.
        /// </summary>
        private async global::System.Threading.Tasks.Task WaitFlag(int times)
        {
            int count = 0;
            while (true)
            {
                CommLogger.Debug("Wait currentState: " + this.Client.CurrentState.ToString() + " /count: " + count.ToString());
                await global::System.Threading.Tasks.Task.Delay(1000);
                count++;

                if (this.Client.CurrentState == Tizen.Uix.Tts.State.Ready)
                {
                    break;
                }

                if (count == times)
                {
                    CommLogger.Debug("count : " + times.ToString() + "   expired");
                    break;
                }
            }
        }
    }
}
