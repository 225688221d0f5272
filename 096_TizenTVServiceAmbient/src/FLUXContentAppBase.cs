/*
 * Provides an abstract base for ambient-screen content apps built on FluxApplication, and hands
 * almost all state and work to one ContentAppBaseControl. OnCreate sets up the window, background
 * music, the event handler, a key grab and, depending on application metadata, rotation support.
 * OnAppControlReceived passes launch data to the control and, unless the launch is a reset or
 * standalone, starts message handling, key handling and the launch timer. Messages from the
 * ambient app enter through OnMessage and ReceivedEventMessage, which call protected virtual hooks
 * or raise ContentAppEventArgs through the control. The public Noti methods send messages back,
 * and OnTerminate undoes what creation registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Ambient.Util;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Subclasses customize behaviour by overriding the protected virtual hooks. Apart from
    /// OnIconified and OnEvent's pass-through, the defaults here only hand their arguments to
    /// SerialLog.E.
    /// </summary>
    public abstract class FLUXContentAppBase : FluxApplication
    {
        /// <summary>
        /// Created in the constructor and never reassigned here. Every property and most methods
        /// read through it, so nothing in the class works before construction finishes.
        /// </summary>
        private ContentAppBaseControl baseControl;

        public ELaunchStyle FirstRender
        {
            get
            {
                return baseControl.FirstRender;
            }
            set
            {
                baseControl.FirstRender = value;
            }
        }

        public bool IsColdboot
        {
            get
            {
                return baseControl.IsColdboot;
            }

            private set
            {
                baseControl.IsColdboot = value;
            }
        }

        public string AmbientVersion
        {
            get
            {
                return baseControl.AmbientVersion;
            }

            private set
            {
                baseControl.AmbientVersion = value;
            }
        }

        public string UserData
        {
            get
            {
                return baseControl.UserData;
            }

            private set
            {
                baseControl.UserData = value;
            }
        }

        /// <summary>
        /// Read-only from outside. In this class it changes only when a "MusicFeasibility" message
        /// arrives with the exact text "true" or "false".
        /// </summary>
        public bool MusicFeasibility
        {
            get
            {
                return baseControl.MusicFeasibility;
            }
        }

        public FLUXContentAppBase(NUIApplication.WindowMode windowMode = NUIApplication.WindowMode.Transparent, bool isPlayMusic = false) : base(windowMode)
        {
            baseControl = new ContentAppBaseControl();
            // Stores the synchronization context of the thread that constructs the app. On a
            // thread without one, the stored value is null.
            baseControl.UIContext = global::System.Threading.SynchronizationContext.Current;
        }

        public override void Run(string[] args)
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] Run Template App ");
            SerialLog.E(" run run run ");
            // base.Run starts the application loop, and lifecycle callbacks such as OnCreate are
            // driven from it. The static must therefore be set before that call.
            CurrentInfo = this;
            base.Run(args);
        }

        /// <summary>
        /// Holds the instance whose Run was called most recently, and stays null until some
        /// instance runs.
        /// </summary>
        public static FLUXContentAppBase CurrentInfo { get; private set; } = null;

        public void PlayAudio(string path, bool isLooping)
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] PlayAudio ");
            baseControl.PlayMusic(path, isLooping);
        }

        public void StopAudio()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] StopAudio ");
            baseControl.StopMusic();
        }

        public EFontStyle GetFontColor()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] GetFontColor ");
            return baseControl.FontColor;
        }

        public void NotiFirstRenderFinished()
        {
            SerialLog.E("NotiFirstRenderFinished");
            // Carries no payload; the message type alone tells the ambient app that the first
            // frame is done.
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH, null);
        }

        public void NotiSettingModeFinished(bool isCompleted)
        {
            SerialLog.E("NotiFirstRenderFinished : " + isCompleted);
            // Maps true to SETTING_MODE_ON and false to SETTING_MODE_OFF.
            var message = isCompleted ? EMessageToAmbientApp.E_MESSAGE_SETTING_MODE_ON : EMessageToAmbientApp.E_MESSAGE_SETTING_MODE_OFF;
            baseControl.SendMessageToAmbientApp(message, null);
        }

        public void NotiContentsPrepare()
        {
            SerialLog.E("NotiContentsPrepare");
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_WANT_TO_SHOW_CONTENT, null);
        }

        public void NotiDownloadState(EDownloadType downloadType)
        {
            SerialLog.E("NotiDownloadState : " + downloadType);

            // Each handled download state maps one-to-one onto a message of the same name. Any
            // other EDownloadType value sends nothing.
            switch (downloadType)
            {
                case EDownloadType.E_MESSAGE_NEED_DOWNLOAD:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_NEED_DOWNLOAD, null);
                    break;
                case EDownloadType.E_MESSAGE_DOWNLOAD_SUCCESS:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_SUCCESS, null);
                    break;
                case EDownloadType.E_MESSAGE_DOWNLOAD_FAIL:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_FAIL, null);
                    break;
            }
        }

        public bool NotiConfigChanged(string json)
        {
            return baseControl.NotiConfigChanged(json);
        }

        protected override void OnCreate()
        {
            // Runs before base.OnCreate. Its counterpart, ComponentEntry.CleanUp, is the first
            // step of OnTerminate.
            ComponentEntry.Initialize();

            base.OnCreate();
            SerialLog.E("[TOMATO] OnCreate ");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnCreate ");
            // Gives the control ContentAppExitHandler, the same exit path that
            // TerminateOtherAppHandler takes when the browser app ends.
            baseControl.CheckAmbientAppRunning(ContentAppExitHandler);

            // A transparent background plus these auxiliary hints, passed as plain strings to the
            // window manager, set the compositing effect and window type before the window is
            // shown.
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "1");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.style", "fade_slow");
            Window.Instance.AddAuxiliaryHint("wm.hwc.window", "2");

            // The registered frame id 1 comes back to PresentedCallback.
            Window.Instance.AddFramePresentedCallback(PresentedCallback, 1);

            // The window is lowered first and then shown, so it becomes visible without coming to
            // the top. OnIconified and OnTerminate lower it again.
            Window.Instance.Lower();

            Window.Instance.Show();

            // Playback completion is turned into a synthetic config update by
            // OnMusicPlaybackCompleted.
            baseControl.InitBackgroundMusic(OnMusicPlaybackCompleted);

            // Registers the virtual OnEvent with the control, so an override receives whatever the
            // control dispatches to that handler.
            baseControl.RegisterAppEventHandler(OnEvent);

            SerialLog.E("SET osdp top");
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // Sends unhandled exceptions from anywhere in the current domain to the control's
            // ExceptionHandler.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(baseControl.ExceptionHandler);

            // The key grabbed here is released in OnTerminate with the same key name and mode
            // flags.
            RegisterUnusedDefaultKey();

            // Lets the app exit when the browser app it depends on terminates. The subscription is
            // removed in OnTerminate.
            ApplicationManager.ApplicationTerminated += TerminateOtherAppHandler;

            SerialLog.E("Get Metadata(http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation) +++");
            // Value starts empty and is reused by the second metadata lookup. The ?. and ?? false
            // pair makes a missing metadata dictionary behave like a missing key.
            string Value = string.Empty;
            if (Tizen.Applications.Application.Current.ApplicationInfo.Metadata?.TryGetValue("http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation", out Value) ?? false)
            {
                SerialLog.E("http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation : " + Value);
                // "true" or "rotation_all" allows all four orientations and reacts to resizes and
                // forced rendering. "rotation_only_fx" turns off the window transform and only
                // reports orientation changes as config updates. Any other value changes nothing.
                if (Value == "true" || Value == "rotation_all")
                {
                    SerialLog.E("AddAvailableOrientation");
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);

                    // After a resize, WindowResized replays the cached app-control arguments.
                    Window.Instance.Resized += WindowResized;
                    baseControl.CreateDisplayRotateManager();

                    // ForcedRenderingHandler turns the control's rendering flag into OnResume or
                    // OnPause calls.
                    baseControl.ForcedRendering += ForcedRenderingHandler;

                }
                else if (Value == "rotation_only_fx")
                {
                    SerialLog.E("AddAuxiliaryHint (wm.policy.win.screencontrol.transform, disable)");
                    Window.Instance.AddAuxiliaryHint("wm.policy.win.screencontrol.transform", "disable");
                    baseControl.CreateDisplayRotateManager();
                    // OrientationChangedHandler wraps each new orientation into a JSON config
                    // update for subclasses.
                    baseControl.OrientationChanged += OrientationChangedHandler;
                }
            }
            SerialLog.E("Get Metadata(http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation) ---");

            // The && short-circuits, so the dim effect hint is added only when the key exists and
            // its value is exactly "true".
            if ((Tizen.Applications.Application.Current.ApplicationInfo.Metadata?.TryGetValue("http://developer.quavilor.com/tizen/metadata/need-ambient-rotation-effect", out Value) ?? false)
                && Value == "true")
            {
                SerialLog.E("Add window hint : wm.screencontroller.rotation.effect , dim");
                Window.Instance.AddAuxiliaryHint("wm.screencontroller.rotation.effect", "dim");
            }

            HWLog.H("[HW]End OnCreate");
        }

        protected override void OnTerminate()
        {
            SerialLog.E("OnTerminate");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnTerminate ");
            ComponentEntry.CleanUp();

            // All three handlers are removed no matter which metadata branch in OnCreate added
            // them.
            Window.Instance.Resized -= WindowResized;
            baseControl.ForcedRendering -= ForcedRenderingHandler;
            baseControl.OrientationChanged -= OrientationChangedHandler;

            baseControl.DestroyDisplayRotateManager();

            // The same stop-and-cancel pair that OnIconified runs.
            baseControl.StopLaunchTimer();
            baseControl.CancelToken();

            baseControl.StopMusic();
            // Pairs with InitMessageHandling(OnMessage) in OnAppControlReceived.
            baseControl.FinishMessageHandling(OnMessage);

            Window.Instance.Lower();

            UnRegisterUnusedDefaultKey();

            ApplicationManager.ApplicationTerminated -= TerminateOtherAppHandler;

            base.OnTerminate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            // WindowResized replays the cached arguments tagged with this reason. The base
            // implementation returns here, so the launch sequence does not run again, but a
            // subclass override of OnAppControlReceived still receives the call and can read
            // LaunchReason.
            if (e.ReceivedAppControl.ExtraData.TryGet("LaunchReason", out string launchReason) && launchReason == "WindowResized")
            {
                SerialLog.E("Window Resized, not Normal Launch");
                return;
            }

            base.OnAppControlReceived(e);
            SerialLog.E("[TOMATO] OnAppControlReceived ");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnAppControlReceived ");
            // A RESET command stops after base.OnAppControlReceived. No orientation is added and
            // no message handling or launch timer starts.
            if (e.ReceivedAppControl.ExtraData.TryGet("command", out string commandValue) && commandValue == "RESET") //// This case is for Reset Command
            {
                SerialLog.E(" Reset Case, not Normal Launch");
                // Do nothing
            }
            else
            {
                // The current orientation is added before the arguments reach the control.
                // WindowResized adds the same key when it replays.
                e.ReceivedAppControl.ExtraData.Add("WindowOrientation", baseControl.GetCurrentOrientationByAngle());
                baseControl.HandleAppControlReceivedEventArgs(e);
                HWLog.H("[HW][TOMATO][ContentAppBase] Check StandAlone");

                // A launch with StandAlone set to "true" skips message handling, key handling and
                // the launch timer. Any other value, or no key at all, takes the normal path.
                if (e.ReceivedAppControl.ExtraData.TryGet("StandAlone", out string standAlone) && standAlone == "true")
                {
                }
                else
                {
                    SerialLog.E(" normal mode ");
                    // The template app-type hint is added only when the control reports no
                    // lifestyle browser support.
                    if (!baseControl.IsSupportLifeStyleBrowser)
                    {
                        Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "template");
                    }

                    HWLog.H("[HW][TOMATO][ContentAppBase] Init Message ");
                    // Normal App
                    baseControl.InitMessageHandling(OnMessage);
                    HWLog.H("[HW][TOMATO][ContentAppBase] Init Key Handling");
                    // Makes the window refuse focus and ignore key events. Any failure is caught
                    // inside InitKeyHandling.
                    InitKeyHandling();

                    //Launch timer must start after Init Message
                    try
                    {
                        // Exceptions from reading the application id or starting the timer are
                        // caught and printed, so a timer failure does not abort the launch.
                        HWLog.H("[HW][TOMATO][ContentAppBase] Start Launch Timer");
                        string appInfo = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
                        baseControl.StartLaunchTimer(appInfo);
                    }
                    catch (Exception ex)
                    {
                        SerialLog.E(ex.ToString());
                    }
                }
                HWLog.H("[HW][TOMATO][ContentAppBase] End OnAppControlReceived ");
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            SerialLog.E("OnResume");
        }

        protected override void OnPause()
        {
            base.OnPause();
            SerialLog.E("OnPause");
        }

        /// <summary>
        /// Called from ReceivedEventMessage only for a "HighContrast" message whose Value is
        /// exactly "On" or "Off".
        /// </summary>
        protected virtual void OnHighContrastChanged(bool isHighContrast)
        {
            SerialLog.E(" High contrast changed : " + isHighContrast);
        }

        protected virtual void OnWallMotionSensorChanged(bool isUseWallMotionSensor)
        {
            SerialLog.E(" Wall Motion Sensor changed : " + isUseWallMotionSensor);
        }

        /// <summary>
        /// Called when a "ConfigUpdate" message arrives without a Value item.
        /// </summary>
        protected virtual void OnConfigUpdated()
        {
            SerialLog.E(" OnConfigUpdated");
        }

        /// <summary>
        /// Receives the raw Value of a "ConfigUpdate" message. It also receives synthetic JSON from
        /// OnMusicPlaybackCompleted and OrientationChangedHandler, which overrides can tell apart
        /// by config_id.
        /// </summary>
        protected virtual void OnConfigUpdated(string json)
        {
            SerialLog.E("OnConfigUpdated : " + json);
        }

        /// <summary>
        /// Besides the trace, this stops the launch timer, cancels the control's token and lowers
        /// the window. An override that skips base leaves all three undone.
        /// </summary>
        protected virtual void OnIconified()
        {
            SerialLog.E(" OnIconified");
            baseControl.StopLaunchTimer();
            baseControl.CancelToken();
            Window.Instance.Lower();
        }

        /// <summary>
        /// Triggered by the "finishtransition" event message.
        /// </summary>
        protected virtual void OnWindowTransitionEnd()
        {
            SerialLog.E(" On Window Transiton End");
        }

        protected virtual void OnEvent(object sender, ContentAppEventArgs e)
        {
            SerialLog.E(string.Format(" Event Type : {0} , value : {1}", e.eventType, e.value));
            HWLog.H("[HW][TOMATO][ContentAppBase] OnEvent ");
        }

        /// <summary>
        /// Receives E_EVENT_ENTERED_TTS for "OnEnteredTTS" and E_EVENT_RESUME_TTS for
        /// "OnResumeTTS".
        /// </summary>
        protected virtual void OnTTS(ETTSType type)
        {
            SerialLog.E(" TTS TYPE : " + type);
        }

        [Obsolete("This method is supported on '19 JalvidexApp Only. Please do NOT use this method on other content apps.", false)]
        protected virtual void OnSettingMode(bool isOn)
        {
            SerialLog.E(" Setting Mode isOn : " + isOn);
        }

        /// <summary>
        /// Called only for an "OnContentSetting" message whose Value is exactly "On" or "Off".
        /// </summary>
        protected virtual void OnContentSettingMode(bool isOn)
        {
            SerialLog.E(" Content Setting Mode isOn : " + isOn);
        }

        /// <summary>
        /// Receives the two halves of an "OnSettingChanged" Value split at '?'.
        /// </summary>
        protected virtual void OnSettingChanged(string type, string value)
        {
            SerialLog.E(" Setting changed type : " + type + " value : " + value);
        }

        protected virtual void OnShow()
        {
            SerialLog.E("OnShow");
        }

        /// <summary>
        /// Called when a message carries Status "Exit" and no Event item.
        /// </summary>
        protected virtual void OnPreTerminate()
        {
            SerialLog.E(" On Pre Terminate ");
        }

        /// <summary>
        /// Each known result sends its own message to the ambient app. Any other enum value throws
        /// after the trace.
        /// </summary>
        protected void NotiChangingIntensityResult(IntensityResultTypes resultType)
        {
            SerialLog.E("NotiChangingIntensityResult : " + resultType);

            switch (resultType)
            {
                case IntensityResultTypes.Success:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_SUCCEED_CHANGING_INTENSITY, null);
                    break;
                case IntensityResultTypes.FailMax:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MAX, null);
                    break;
                case IntensityResultTypes.FailMin:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MIN, null);
                    break;
                default:
                    throw new Exception("Invalid intensity result type.");
            }
        }

        protected void NotiMusicStatusChanged(bool isPlayed)
        {
            // Unlike the message-driven events, this goes through OnUtilEvent rather than
            // InvokeAppEventHandler, and leaves the event's value unset.
            var contentAppEvent = isPlayed ? EContentAppEvent.E_EVENT_MUSIC_PLAY : EContentAppEvent.E_EVENT_MUSIC_STOP;
            SerialLog.E(string.Format("Music status : {0} , event : {1}", isPlayed, contentAppEvent));

            var contentAppEventArgs = new ContentAppEventArgs();
            contentAppEventArgs.eventType = contentAppEvent;
            baseControl.OnUtilEvent(this, contentAppEventArgs);
        }

        protected void NotiContentPlayError(EContentPlayErrorType type = EContentPlayErrorType.E_UNKNOWN)
        {
            SerialLog.E("NotiDownloadState : " + type);
            // Sends E_MESSAGE_UNKNOWN with no payload.
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_UNKNOWN, null);
        }

        [Obsolete("This method is obsolete. Please do NOT use it.", false)]
        protected string GetAppConfigPath()
        {
            // The path is built from the running application's id and is only returned; nothing
            // here checks that it exists.
            string path = "/home/owner/share/AmbientConfigs/" + Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId + "/Configfile.json";
            Console.WriteLine(" Config Path : " + path);
            HWLog.H("[HW][TOMATO][ContentAppBase] GetAppConfigPath ");
            return path;
        }

        private void OnMessage(object sender, Applications.Messages.MessageReceivedEventArgs e)
        {
            SerialLog.E("Message Get");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnMessage ");
            // A null args object, message or key collection stops processing before any lookup.
            if (e == null || e.Message == null || e.Message.Keys == null)
            {
                SerialLog.E("wrong parameter.");
                return;
            }

            // for debug
            foreach (String key in e.Message.Keys)
            {
                SerialLog.E(key + " : " + e.Message.GetItem(key)?.ToString());
            }

            // Event takes precedence. A message carrying both Event and Status is handled only as
            // an event.
            if (e.Message.TryGetItem("Event", out string ev))
            {
                ReceivedEventMessage(ev, e);
            }
            else if (e.Message.TryGetItem("Status", out string status))
            {
                SerialLog.E("Event : " + status);
                switch (status)
                {
                    // Only "Exit" leads to a hook; other status strings are ignored.
                    case "Exit":
                        OnPreTerminate();
                        break;
                    default:
                        break;
                }
            }
        }

        private void ReceivedEventMessage(string evt, Applications.Messages.MessageReceivedEventArgs e)
        {
            switch (evt)
            {
                case "ConfigUpdate":
                    if (e.Message.TryGetItem("Value", out string value))
                    {
                        OnConfigUpdated(value);
                    }
                    else
                    {
                        OnConfigUpdated();
                    }

                    break;
                case "BgImageUpdate":
                    // The TryGetItem result is not checked. When fontValue is absent, the out
                    // variable is null and that null is passed to UpdateFontColor.
                    e.Message.TryGetItem("fontValue", out string fontValue);
                    SerialLog.E("Font color : " + fontValue);
                    baseControl.UpdateFontColor(fontValue);
                    break;
                case "HighContrast":
                    if (e.Message.TryGetItem("Value", out string isOn))
                    {
                        SerialLog.E("Value : " + isOn);
                        if (isOn == "On")
                        {
                            OnHighContrastChanged(true);
                        }
                        else if (isOn == "Off")
                        {
                            OnHighContrastChanged(false);
                        }
                    }
                    break;
                case "MusicStatus":
                    if (e.Message.TryGetItem("Value", out string Value))
                    {
                        SerialLog.E("Value : " + Value);
                        // The control starts or stops the music with a volume ramp first. A
                        // request event is raised afterwards so handlers see the state after the
                        // change. Other values are ignored.
                        if (Value == "RequestPlay")
                        {
                            baseControl.PlayMusicWithVolumeIncrease();

                            ContentAppEventArgs contentAppEventArgs = new ContentAppEventArgs();
                            contentAppEventArgs.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_PLAY;
                            baseControl.InvokeAppEventHandler(this, contentAppEventArgs);
                        }
                        else if (Value == "RequestStop")
                        {
                            baseControl.StopMusicWithVolumeDecrease();

                            ContentAppEventArgs contentAppEventArgs = new ContentAppEventArgs();
                            contentAppEventArgs.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_STOP;
                            baseControl.InvokeAppEventHandler(this, contentAppEventArgs);
                        }
                    }
                    break;
                case "TemplateAppKey":
                    if (e.Message.TryGetItem("Value", out string key))
                    {
                        SerialLog.E("Value : " + key);
                        ContentAppEventArgs contentAppEventArgs = new ContentAppEventArgs();
                        contentAppEventArgs.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                        contentAppEventArgs.value = key;
                        baseControl.InvokeAppEventHandler(this, contentAppEventArgs);
                    }
                    break;
                case "MusicFeasibility":
                    if (e.Message.TryGetItem("Value", out string feasiblity))
                    {
                        SerialLog.E("Value : " + feasiblity);
                        // Anything other than exactly "true" or "false" leaves the current flag
                        // unchanged.
                        if (feasiblity == "true")
                        {
                            baseControl.MusicFeasibility = true;
                        }
                        else if (feasiblity == "false")
                        {
                            baseControl.MusicFeasibility = false;
                        }
                    }
                    break;
                case "finishtransition":
                    OnWindowTransitionEnd();
                    break;
                case "OnPause":
                    SerialLog.E("Message : OnPause");
                    // The hook runs before IsPaused is set, so an OnPause override still sees the
                    // previous flag.
                    OnPause();
                    baseControl.IsPaused = true;
                    break;
                case "OnResume":
                    SerialLog.E("Message : OnResume");
                    // Resuming also clears IsForcedRendering, after OnResume has run.
                    OnResume();
                    baseControl.IsPaused = false;
                    baseControl.IsForcedRendering = false;
                    break;
                case "OnIconified":
                    SerialLog.E("Message : OnIconified");
                    OnIconified();
                    break;
                case "OnEnteredTTS":
                    SerialLog.E("Message : OnEnteredTTS");
                    OnTTS(ETTSType.E_EVENT_ENTERED_TTS);
                    break;
                case "OnResumeTTS":
                    SerialLog.E("Message : OnResumeTTS");
                    OnTTS(ETTSType.E_EVENT_RESUME_TTS);
                    break;
                case "OnContentSetting":
                    SerialLog.E("Message : OnContentSetting");
                    if (e.Message.TryGetItem("Value", out string settingValue))
                    {
                        SerialLog.E("Value : " + settingValue);
                        if (settingValue == "On")
                        {
                            OnContentSettingMode(true);
                        }
                        else if (settingValue == "Off")
                        {
                            OnContentSettingMode(false);
                        }
                    }
                    break;
                case "OnSettingChanged":
                    if (e.Message.TryGetItem("Value", out string sValue))
                    {
                        SerialLog.E(" value param : " + sValue);
                        // A value of "type?value" becomes ("type", "value"). A value with no '?'
                        // (one part) or with two '?' (three parts) is dropped silently.
                        string[] result = sValue.Split('?');
                        if (result.Length == 2)
                        {
                            OnSettingChanged(result[0], result[1]);
                        }
                    }
                    break;
                case "OnShow":
                    SerialLog.E("Message : " + evt);
                    OnShow();
                    break;
                case "OnIntensityChanged":
                    // The intensity is passed on as the raw string, without parsing.
                    if (e.Message.TryGetItem("Value", out string intensityValue))
                    {
                        var contentAppEventArgs = new ContentAppEventArgs();
                        contentAppEventArgs.eventType = EContentAppEvent.E_EVENT_INTENSITY_CHANGED;
                        contentAppEventArgs.value = intensityValue;
                        baseControl.InvokeAppEventHandler(this, contentAppEventArgs);
                    }
                    break;
                default:
                    break;
            }
        }

        private void OnKeyEventReceived(object sender, Window.KeyEventArgs e)
        {
            SerialLog.E("");

            // Only key-down raises an event; key-up and other states are ignored.
            if (e.Key.State == Key.StateType.Down)
            {
                SerialLog.E("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
                ContentAppEventArgs contentAppEventArgs = new ContentAppEventArgs();
                contentAppEventArgs.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                contentAppEventArgs.value = e.Key.KeyPressedName;
                baseControl.InvokeAppEventHandler(this, contentAppEventArgs);
            }
        }

        private void InitKeyHandling()
        {
            try {
                Window.Instance.SetAcceptFocus(false);
                TVWindow.IgnoreKeyEvent(Window.Instance);
            }
            catch(Exception e)
            {
                SerialLog.E(e.ToString());
            }
        }

        private void RegisterUnusedDefaultKey()
        {
            SerialLog.E("+++ RegisterUnusedDefaultKey +++");
            try
            {
                // The mode flags are combined with bitwise OR, and UnRegisterUnusedDefaultKey must
                // pass the same combination.
                TVWindow.GrabKey(Window.Instance, "XF863XSpeed", TVKeyGrabModes.TopmostPositionGrab | TVKeyGrabModes.SharedGrab);
            }
            catch (Exception e)
            {
                SerialLog.E(e.ToString());
            }
            SerialLog.E("--- RegisterUnusedDefaultKey ---");
        }

        private void UnRegisterUnusedDefaultKey()
        {
            try
            {
                TVWindow.UnGrabKey(Window.Instance, "XF863XSpeed", TVKeyGrabModes.TopmostPositionGrab | TVKeyGrabModes.SharedGrab);
            }
            catch (Exception e)
            {
                SerialLog.E(e.ToString());
            }
        }

        private void TerminateOtherAppHandler(object sender, ApplicationTerminatedEventArgs e)
        {
            SerialLog.E("Terminated app : " + e.ApplicationRunningContext.ApplicationId + " , BrowserAppID : " + baseControl.BrowserAppID);

            // Only the termination of the app whose id matches BrowserAppID closes this app; every
            // other termination is ignored.
            if (e.ApplicationRunningContext.ApplicationId.Equals(baseControl.BrowserAppID))
            {
                ContentAppExitHandler();
            }
        }

        private void ContentAppExitHandler()
        {
            SerialLog.E("EXIT content app");
            Exit();
        }

        private void WindowResized(object sender, Window.ResizedEventArgs e)
        {
            SerialLog.E($"Window resized. Width : {e.WindowSize.Width} , Height  : {e.WindowSize.Height}");

            // Without cached arguments from an earlier launch there is nothing to replay, so the
            // resize is ignored.
            if (baseControl.CachedAppControlReceivedEventArgs == null)
            {
                return;
            }

            try
            {
                // The keys are copied into a list first, so the extra data is not changed while
                // its keys are being enumerated.
                List<string> keys = baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.GetKeys().ToList();
                foreach (var key in keys)
                {
                    baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Remove(key);
                }

                // After clearing, the replayed arguments hold only LaunchReason and
                // WindowOrientation. The base OnAppControlReceived returns at its LaunchReason
                // check.
                baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Add("LaunchReason", "WindowResized");
                string launchValue = baseControl.GetCurrentOrientationByAngle();
                baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Add("WindowOrientation", launchValue);
                SerialLog.E("Call OnAppControlReceived!!! launch value : " + launchValue);
                OnAppControlReceived(baseControl.CachedAppControlReceivedEventArgs);
            }
            catch (Exception ex)
            {
                SerialLog.E(ex.Message);
            }
        }

        private void OnMusicPlaybackCompleted()
        {
            SerialLog.E("Music playback completed");
            // Sends a config update whose config_id is music_playback_completed and whose datas is
            // null, so subclasses handle playback completion through OnConfigUpdated.
            OnConfigUpdated("{\"config_id\":\"music_playback_completed\",\"datas\":null}");
        }

        private void ForcedRenderingHandler(bool rendering)
        {
            SerialLog.E(string.Format("Rendering ? {0}", rendering));
            // true maps to OnResume and false to OnPause. Unlike the message path, IsPaused is not
            // changed here.
            if (rendering)
            {
                OnResume();
            }
            else
            {
                OnPause();
            }
        }

        private void OrientationChangedHandler(string orientation)
        {
            SerialLog.E("Orientation changed to [" + orientation + "]");
            // For example, an orientation of "landscape" gives
            // {"config_id":"orientation_changed","datas":{"orientation":"landscape"}}.
            string configJsonString = "{\"config_id\":\"orientation_changed\",\"datas\":{\"orientation\":\"" + orientation + "\"}}";
            OnConfigUpdated(configJsonString);
        }

        private void PresentedCallback(int frameId)
        {
            // Receives the frame id registered in OnCreate.
            SerialLog.E("[PERF] ######## " + frameId);
        }
    }
}
