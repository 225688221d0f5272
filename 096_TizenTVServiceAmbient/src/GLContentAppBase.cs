/*
 * Base class for a GL-rendered ambient content app on Tizen TV, where nearly all state and
 * services (music, font color, rotation, launch timer, messages to the ambient app) are held by
 * one ContentAppBaseControl and reached through it. OnCreate sets window hints and registers
 * music, app events, exception logging, key grabs and, depending on app metadata, rotation
 * support. OnAppControlReceived hands the launch request to the control, then starts message
 * handling, focus policy and the launch timer. OnMessage routes incoming "Event" and "Status"
 * messages to protected virtual hooks, and the Noti* methods send results back the other way. A
 * window resize rebuilds the cached launch request and re-enters OnAppControlReceived, and
 * OnTerminate undoes what OnCreate and OnAppControlReceived set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.Multimedia;
using Tizen.TV.NUI;
using Tizen.TV.System;
using Tizen.TV.Service.Ambient.Util;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Subclasses override the protected virtual hooks further down; the default bodies only log,
    /// except OnIconified, which also stops the launch timer, cancels the token and lowers the
    /// window.
    /// </summary>
    public abstract class GLContentAppBase : TVGLApplication
    {
        /// <summary>
        /// Created in the constructor and never reassigned, so every property, Noti* method and
        /// lifecycle callback below reads through this same instance.
        /// </summary>
        ContentAppBaseControl baseControl;

        #region Properties
        public ELaunchStyle FirstRender
        {
            // Read and written straight through to the control; this class keeps no copy of its
            // own.
            get => baseControl.FirstRender;
            set => baseControl.FirstRender = value;
        }

        public bool IsColdboot
        {
            // Only this class may set it, but the stored value lives in the control.
            get => baseControl.IsColdboot;
            private set => baseControl.IsColdboot = value;
        }

        public string AmbientVersion
        {
            get => baseControl.AmbientVersion;
            private set => baseControl.AmbientVersion = value;
        }

        public String UserData
        {
            get => baseControl.UserData;
            private set => baseControl.UserData = value;
        }

        /// <summary>
        /// No setter here; the value changes only when a "MusicFeasibility" message arrives in
        /// ReceivedEventMessage.
        /// </summary>
        public bool MusicFeasibility
        {
            get => baseControl.MusicFeasibility;            
        }

        #endregion
        public GLContentAppBase(int width = 1920,
                                 int height = 1080,
                                 bool isTransparent = true,
                                 string windowTitle = "GLContentApp",
                                 string windowClassName = "GLContentAppClass",
                                 int nSample = 1) : base(width, height, isTransparent, windowTitle, windowClassName, nSample)
        {
            baseControl = new ContentAppBaseControl();

            // Captures the synchronization context of the thread that constructs the app. If that
            // thread has no context installed, this is null.
            baseControl.UIContext = SynchronizationContext.Current;
        }

        /// <summary>As above, for a GL context of the given version (the window takes one sample).</summary>
        public GLContentAppBase(int width, int height, bool isTransparent, string windowTitle, string windowClassName, CONTENT_GL_VERSION glVersion)
            : this(width, height, isTransparent, windowTitle, windowClassName)
        {
        }

        public void PlayAudio(string path, bool isLooping)
        {
            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] PlayAudio ");

            // Playback, looping included, is done entirely by the control. When a track ends,
            // OnMusicPlaybackCompleted is called, because it was registered in OnCreate.
            baseControl.PlayMusic(path, isLooping);
        }

        public void StopAudio()
        {
            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] StopAudio ");

            baseControl.StopMusic();
        }

        public EFontStyle GetFontColor()
        {
            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] GetFontColor ");

            // Returns the font style the control currently holds. The "BgImageUpdate" message
            // passes a new font value to the control through UpdateFontColor.
            return baseControl.FontColor;
        }

        public void NotiFirstRenderFinished()
        {
            SerialLog.E.Invoke("NotiFirstRenderFinished");

            // A subclass calls this once its first frame is drawn, so the ambient app learns that
            // rendering has started.
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH);
        }

        public void NotiSettingModeFinished(bool isCompleted)
        {
            SerialLog.E.Invoke("NotiSettingModeFinished : " + isCompleted.ToString());

            // Maps the flag to one of two messages: true sends the succeed message and false sends
            // the fail message.
            var mainMessage = isCompleted ? EMessageToAmbientApp.E_MESSAGE_SUCCEED_CONTENT_SETTING : EMessageToAmbientApp.E_MESSAGE_FAIL_CONTENT_SETTING;

            baseControl.SendMessageToAmbientApp(mainMessage);
        }

        public void NotiDownloadState(EDownloadType downloadType)
        {
            SerialLog.E.Invoke("NotiDownloadState : " + downloadType.ToString());

            // Only the three listed download types send anything; any other enum value falls to
            // default and is ignored without error.
            switch (downloadType)
            {
                case EDownloadType.E_MESSAGE_NEED_DOWNLOAD:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_NEED_DOWNLOAD);
                    break;

                case EDownloadType.E_MESSAGE_DOWNLOAD_SUCCESS:

                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_SUCCESS);
                    break;

                case EDownloadType.E_MESSAGE_DOWNLOAD_FAIL:

                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_FAIL);
                    break;

                default:
                    break;
            }
        }

        public bool NotiConfigChanged(string json)
        {
            // Passes the JSON through and returns whatever result the control reports.
            return baseControl.NotiConfigChanged(json);
        }
        /// <summary>
        /// This function runs when application starts.  
        /// Initialize app
        /// </summary>
        protected override void OnCreate()
        {
            // The base call runs before any GetTVGLWindow use below.
            base.OnCreate();

            SerialLog.E.Invoke("[TOMATO] OnCreate ");

            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] OnCreate ");

            // Hands the control the same exit path that TerminateOtherAppHandler uses, so either
            // route ends in Exit().
            baseControl.CheckAmbientAppRunning(ContentAppExitHandler);

            // This is transition effect to application substitute for original launch effect
            GetTVGLWindow().AddAuxiliaryHint("wm.hwc.window","2");

            //Set this window transition effect getting start earlier 
            GetTVGLWindow().AddAuxiliaryHint("wm.comp.win.effect.enable", "1");
            GetTVGLWindow().AddAuxiliaryHint("wm.comp.win.effect.style", "fade_slow");

            // The window is lowered in the stacking order before it is shown. OnIconified lowers
            // it again later.
            GetTVGLWindow().Lower();
            
            GetTVGLWindow().Show();

            SerialLog.E.Invoke(" Create API");
            // When a track finishes, the content sees an OnConfigUpdated call carrying the
            // music_playback_completed JSON, not a separate hook.
            baseControl.InitBackgroundMusic(OnMusicPlaybackCompleted);

            // Registers OnEvent with the control. Key, music-request and intensity messages are
            // later passed to the control's InvokeAppEventHandler.
            baseControl.RegisterAppEventHandler(OnEvent);

            AppDomain currentDomain = AppDomain.CurrentDomain;

            // To avoid application force close, log this exception when it occured 
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(baseControl.ExceptionHandler);

            // Register won't use default keys in template app.
            RegisterUnusedDefaultKey();

            // Watches every app termination so the app can close when the browser app named by the
            // control ends; OnTerminate removes this handler.
            ApplicationManager.ApplicationTerminated += TerminateOtherAppHandler;

            // Check metadata : support_ambient_screen_rotation
            string metadataValue = string.Empty;

            // When metadata is null or the key is absent, the `?.` and `?? false` make the whole
            // check false and no rotation support is added. metadataValue is reused by the second
            // lookup below.
            if (Tizen.Applications.Application.Current.ApplicationInfo.Metadata?.TryGetValue("http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation", out metadataValue) ?? false)
            {
                // Support 360 degree
                if (metadataValue == "true"
                    || metadataValue == "rotation_all") // for backward compatible
                {
                    // Both "true" and the older "rotation_all" enable all four landscape
                    // orientations. A rotation then reaches the app as a window resize, which is
                    // handled by WindowResized, and the control can raise forced rendering.
                    SerialLog.E.Invoke("AddAvailableOrientation");
                    GetTVGLWindow().AddAvailableOrientation(TVGLWindow.WindowOrientation.RightAngleLandScape);
                    GetTVGLWindow().AddAvailableOrientation(TVGLWindow.WindowOrientation.LandScape);
                    GetTVGLWindow().AddAvailableOrientation(TVGLWindow.WindowOrientation.LeftAngleLandScape);
                    GetTVGLWindow().AddAvailableOrientation(TVGLWindow.WindowOrientation.ReverseLandScape);

                    GetTVGLWindow().Resized += WindowResized;
                    baseControl.CreateDisplayRotateManager();
                    baseControl.ForcedRendering += ForcedRenderingHandler;
                }
                else if (metadataValue == "rotation_only_fx")
                {
                    // With "rotation_only_fx" the screen-control transform is disabled by hint,
                    // and the content learns of rotation only through OrientationChangedHandler as
                    // an orientation_changed config JSON. Any other metadata value adds nothing.
                    GetTVGLWindow().AddAuxiliaryHint("wm.policy.win.screencontrol.transform", "disable");
                    baseControl.CreateDisplayRotateManager();
                    baseControl.OrientationChanged += OrientationChangedHandler;
                }
            }

            // Check metadata : need_ambient_rotation_effect
            if (Tizen.Applications.Application.Current.ApplicationInfo.Metadata?.TryGetValue("http://developer.quavilor.com/tizen/metadata/need-ambient-rotation-effect", out metadataValue) ?? false)
            {
                // Only the exact string "true" adds the dim effect hint.
                if (metadataValue == "true")
                {
                    SerialLog.E.Invoke("Add window hint : wm.screencontroller.rotation.effect , dim");
                    GetTVGLWindow().AddAuxiliaryHint("wm.screencontroller.rotation.effect", "dim");
                }
            }
        }

        /// <summary>
        /// This function runs when application is terminated.
        /// Release or terminate things that occupy system resources. Ex, NUI, GE, Ecore, Timer
        /// </summary>
        protected override void OnTerminate()
        {
            SerialLog.E.Invoke("OnTerminate");
            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] OnTerminate ");

            // These handlers are removed whether or not the metadata branch in OnCreate ever added
            // them.
            GetTVGLWindow().Resized -= WindowResized;
            baseControl.ForcedRendering -= ForcedRenderingHandler;
            baseControl.OrientationChanged -= OrientationChangedHandler;

            // Rotation, launch timer, token, music and messaging are all shut down through the
            // control before base.OnTerminate runs.
            baseControl.DestroyDisplayRotateManager();
            baseControl.StopLaunchTimer();
            baseControl.CancelToken();

            baseControl.StopMusic();

            // Pairs with InitMessageHandling in OnAppControlReceived, detaching the same OnMessage
            // handler.
            baseControl.FinishMessageHandling(OnMessage);

            UnRegisterUnusedDefaultKey();

            ApplicationManager.ApplicationTerminated -= TerminateOtherAppHandler;

            base.OnTerminate();
        }

        /// <summary>
        /// "Window resized event" is the case, related with "main function !!!"
        /// </summary>
        /// <param name="e"></param>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            string reason;
            // WindowResized re-enters this method with LaunchReason set to "WindowResized". A
            // subclass override that runs code before calling base still sees the new
            // WindowOrientation, but this body stops here so a resize is not treated as a new
            // launch.
            if(e.ReceivedAppControl.ExtraData.TryGet("LaunchReason", out reason) && reason == "WindowResized")
            {
                SerialLog.E.Invoke("Window Resized, not Normal Launch");
                return;
            }

            base.OnAppControlReceived(e);
            SerialLog.E.Invoke("[TOMATO] OnAppControlReceived ");
            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] OnAppControlReceived ");

            string cmd;
            // A RESET command still reaches base.OnAppControlReceived but skips orientation,
            // caching, message handling and the launch timer.
            if(e.ReceivedAppControl.ExtraData.TryGet("command", out cmd) && cmd == "RESET")
            {
                SerialLog.E.Invoke(" Reset Case, not Normal Launch");
                return;
            }

            // Append Orientation to AppControl
            e.ReceivedAppControl.ExtraData.Add("WindowOrientation", baseControl.GetCurrentOrientationByAngle());
            // WindowResized later reads CachedAppControlReceivedEventArgs from the control. Until
            // a launch has reached this line, resizes are ignored.
            baseControl.HandleAppControlReceivedEventArgs(e);

            // If preload or background mode, return.
            if(e.ReceivedAppControl.ExtraData.TryGet("StandAlone", out string standAlone) && standAlone == "true")
            {
                // A standalone launch (preload or background) stops before message handling, key
                // handling and the launch timer. Since InitMessageHandling is called only below,
                // OnMessage receives nothing in that mode.
                return;
            }

            // add ambient app type
            if (!baseControl.IsSupportLifeStyleBrowser)
            {
                // The template app-type hint is added only when the control reports no lifestyle
                // browser support.
                GetTVGLWindow().AddAuxiliaryHint("wm.ambient.app.type", "template");
            }

            // From here on, ambient app messages arrive at OnMessage. FinishMessageHandling in
            // OnTerminate is its counterpart.
            baseControl.InitMessageHandling(OnMessage);
            
            // This only makes the window refuse focus.
            InitKeyHandling();

            // Notify launch event to service extension (launch timer closing)
            try
            {
                string appId = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
                // A failure reading the app id or starting the timer is logged, and the launch
                // still completes.
                baseControl.StartLaunchTimer(appId);
            }
            catch (Exception ex)
            {
                SerialLog.E.Invoke(ex.ToString());
            }
        }

        protected override void OnResume()
        {
            // Only logs after the base call. The "OnResume" message and ForcedRenderingHandler
            // call base.OnResume directly, so they skip this override and any subclass override.
            base.OnResume();

            SerialLog.E.Invoke("OnResume");
        }

        protected override void OnPause()
        {
            // As with OnResume, the "OnPause" message and ForcedRenderingHandler call base.OnPause
            // directly, not this override.
            base.OnPause();

            SerialLog.E.Invoke("OnPause");
        }

        /// <summary>
        /// These functions will call when event that contains the meaning of "function" is received.
        /// </summary>
        /// <param name="isHighContrast"></param>
        protected virtual void OnHighContrastChanged(bool isHighContrast)
        {
            SerialLog.E.Invoke(" High contrast changed : " + isHighContrast.ToString());
        }

        protected virtual void OnConfigUpdated()
        {
            SerialLog.E.Invoke(" OnConfigUpdated");
        }

        /// <summary>
        /// The JSON overload is used for ConfigUpdate messages that carry a Value, for music
        /// playback completion, and for orientation changes.
        /// </summary>
        protected virtual void OnConfigUpdated(string json)
        {
            SerialLog.E.Invoke("OnConfigUpdated : " + json);
        }

        protected virtual void OnIconified()
        {
            // A subclass override that does not call base skips the timer stop, token cancel and
            // window lowering below.
            SerialLog.E.Invoke(" OnIconified");

            // This is for releasing Child window capture doned by service extension when main window is closed.
            baseControl.StopLaunchTimer();
            baseControl.CancelToken();

            GetTVGLWindow().Lower();
        }

        /// <summary>
        /// This event is key notification, click event etc for ambient app.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnEvent(object sender, ContentAppEventArgs e)
        {
            // Called for events that reach the handler registered with the control in OnCreate;
            // the default only logs type and value.
            SerialLog.E.Invoke(string.Format("Event Type : {0}, value : {1}", e.eventType, e.value));

            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] OnEvent ");
        }

        protected virtual void OnWindowTransitionEnd()
        {
            SerialLog.E.Invoke(" On Window Transiton End");
        }

        protected virtual void OnTTS(ETTSType type)
        {
            SerialLog.E.Invoke(" TTS TYPE : " + type.ToString());
        }

        /// <summary>
        /// These is the event from voice assistant
        /// </summary>
        /// <param name="isOn"></param>
        protected virtual void OnContentSettingMode(bool isOn)
        {
            SerialLog.E.Invoke(" Content Setting Mode isOn : " + isOn.ToString());
        }

        protected virtual void OnSettingChanged(string type, string value)
        {
            SerialLog.E.Invoke(" Setting changed type : " + type + " value : " + value);
        }

        protected virtual void OnPreTerminate()
        {
            SerialLog.E.Invoke(" OnPreTerminate ");
        }

        /// <summary>
        /// This function is called by other apps, not Template app
        /// </summary>
        /// <param name="resultType"></param>
        protected void NotiChangingIntensityResult(IntensityResultTypes resultType)
        {
            // Unlike NotiDownloadState, an unrecognised result type here throws instead of being
            // ignored.
            SerialLog.E.Invoke("NotiChangingIntensityResult : " + resultType.ToString());

            switch (resultType)
            {
                case IntensityResultTypes.Success:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_SUCCEED_CHANGING_INTENSITY);
                    break;

                case IntensityResultTypes.FailMax:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MAX);
                    break;

                case IntensityResultTypes.FailMin:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MIN);
                    break;

                default:
                    throw new Exception("Invalid intensity result type.");
            }
        }

        protected void NotiMusicStatusChanged(bool isPlayed)
        {
            // Maps the flag to played or stopped. The event goes to the control's OnUtilEvent with
            // no value set, not to SendMessageToAmbientApp.
            EContentAppEvent eventValue = isPlayed ? EContentAppEvent.E_EVENT_MUSIC_STATUS_PLAYED : EContentAppEvent.E_EVENT_MUSIC_STATUS_STOPPED;

            SerialLog.E.Invoke(string.Format("Music status : {0} , event : {1}", isPlayed, eventValue));

            ContentAppEventArgs args = new ContentAppEventArgs();
            args.eventType = eventValue;

            baseControl.OnUtilEvent(this, args);
        }

        protected void NotiContentPlayError(EContentPlayErrorType type = EContentPlayErrorType.E_UNKNOWN)
        {
            SerialLog.E.Invoke("NotiDownloadState : " + type.ToString());

            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_UNKNOWN);
        }

        [Obsolete("This method is obsolete. Please do NOT use it.")]
        protected string GetAppConfigPath()
        {
            // The path is built from the app id alone: app id "a.b" yields a path ending in
            // "AmbientConfigs/a.b/Configfile.json".
            string appId = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
            string config_path = "/home/owner/share/AmbientConfigs/" + appId + "/Configfile.json";

            Console.WriteLine(" Config Path : " + config_path);

            HWLog.H.Invoke("[HW][TOMATO][TemplateAppBase] GetAppConfigPath ");

            return config_path;
        }

        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            SerialLog.E.Invoke(" Message Get");
            HWLog.H.Invoke("[HW][TOMATO][ContentAppBase] OnMessage ");
            // A missing message or key collection is logged and dropped before any key is read.
            if(e == null || e.Message == null || e.Message.Keys == null)
            {
                SerialLog.E.Invoke("wrong parameter.");
                return;
            }

            // Logs every key with its item. GetItem may yield null, hence the `?.`.
            foreach(var msg in e.Message.Keys)
            {
                SerialLog.E.Invoke(msg + " : " + e.Message.GetItem(msg)?.ToString());
            }

            // "Event" takes precedence: a message carrying both Event and Status is handled as an
            // event only.
            if(e.Message.TryGetItem("Event", out string value))
            {
                ReceivedEventMessage(value, e);
            }
            else if(e.Message.TryGetItem("Status", out string status))
            {
                SerialLog.E.Invoke("Event : " + status);

                // Only "Exit" is acted on, by calling OnPreTerminate; other status values are just
                // logged.
                switch (status)
                {
                    // terminate by main window closing.
                    case "Exit":
                        OnPreTerminate();
                        break;
                }
            }
        }

        private void ReceivedEventMessage(string evt, MessageReceivedEventArgs e)
        {

            // Event names with no case here fall through without effect. Cases that need a "Value"
            // item do nothing when it is absent.
            switch (evt)
            {
                // 1. AmbientService is terminated.
                // 2. Ambient service changed mode with config change.
                // 3. Ambient service changed contents
                case "ConfigUpdate":
                    {
                        // With a Value item the JSON overload runs; without one, the parameterless
                        // OnConfigUpdated runs.
                        if(e.Message.TryGetItem("Value", out string json_str))
                        {
                            OnConfigUpdated(json_str);
                        }
                        else
                        {
                            OnConfigUpdated();
                        }
                    }
                    break;

                case "BgImageUpdate":
                    {
                        // Font color should be styled before onConfigUpdated who's mean to be handled on content side.
                        e.Message.TryGetItem("fontValue", out string fontValue);
                        SerialLog.E.Invoke("Font color : " + fontValue);

                        baseControl.UpdateFontColor(fontValue);
                    }
                    break;

                case "HighContrast":
                    {
                        if(e.Message.TryGetItem("Value", out string value))
                        {
                            SerialLog.E.Invoke("Value : " + value);

                            // Matching is exact and case-sensitive; a value other than "On" or
                            // "Off" is logged and otherwise ignored.
                            if (value == "On")
                            {
                                OnHighContrastChanged(true);
                            }
                            else if (value == "Off")
                            {
                                OnHighContrastChanged(false);
                            }
                        }
                    }
                    break;

                case "MusicStatus":
                    {
                        if(e.Message.TryGetItem("Value", out string value))
                        {
                            if(value== "RequestPlay")
                            {
                                // The control starts music with a volume ramp up, then the
                                // request-play event goes to the app event handler with no value.
                                baseControl.PlayMusicWithVolumeIncrease();

                                ContentAppEventArgs arg = new ContentAppEventArgs();
                                arg.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_PLAY;
                                baseControl.InvokeAppEventHandler(this, arg);
                            }
                            else if (value == "RequestStop")
                            {
                                // Mirrors RequestPlay: the volume ramps down, then the
                                // request-stop event is raised.
                                baseControl.StopMusicWithVolumeDecrease();

                                ContentAppEventArgs arg = new ContentAppEventArgs();
                                arg.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_STOP;
                                baseControl.InvokeAppEventHandler(this, arg);
                            }
                        }
                    }
                    break;

                case "TemplateAppKey":
                    {
                        if(e.Message.TryGetItem("Value", out string value))
                        {
                            SerialLog.E.Invoke("Value : " + value);

                            ContentAppEventArgs arg = new ContentAppEventArgs();
                            arg.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                            arg.value = value;

                            // The key name is passed on unchanged as the event value.
                            baseControl.InvokeAppEventHandler(this, arg);
                        }
                    }
                    break;

                case "MusicFeasibility":
                    {
                        if (e.Message.TryGetItem("Value", out string value))
                        {
                            SerialLog.E.Invoke("Value : " + value);

                            // Only the exact strings "true" and "false" change the flag; anything
                            // else leaves the previous value.
                            if (value == "true")
                            {
                                baseControl.MusicFeasibility = true;
                            }
                            else if (value == "false")
                            {
                                baseControl.MusicFeasibility = false;
                            }
                        }
                    }
                    break;

                case "finishtransition":
                    {
                        OnWindowTransitionEnd();
                    }
                    break;

                case "OnPause":
                    {
                        SerialLog.E.Invoke("Message : OnPause");

                        // This calls TVGLApplication.OnPause directly, bypassing this class's and
                        // any subclass's OnPause. IsPaused records the state in the control.
                        base.OnPause();

                        baseControl.IsPaused = true;
                    }
                    break;

                case "OnResume":
                    {
                        SerialLog.E.Invoke("Message : OnResume");

                        base.OnResume();
                        baseControl.IsPaused = false;
                        // Resuming also clears the forced-rendering flag held by the control.
                        baseControl.IsForcedRendering = false;
                    }
                    break;

                case "OnIconified":
                    {
                        SerialLog.E.Invoke("Message : OnIconified");

                        OnIconified();
                    }
                    break;

                case "OnEnteredTTS":
                    {
                        SerialLog.E.Invoke("Message : OnEnteredTTS");

                        OnTTS(ETTSType.E_EVENT_ENTERED_TTS);
                    }
                    break;

                case "OnResumeTTS":
                    {
                        SerialLog.E.Invoke("Message : OnResumeTTS");

                        OnTTS(ETTSType.E_EVENT_RESUME_TTS);
                    }
                    break;

                case "OnContentSetting":
                    {
                        SerialLog.E.Invoke("Message : OnContentSetting");

                        if (e.Message.TryGetItem("Value", out string value))
                        {
                            SerialLog.E.Invoke("Value : " + value);

                            if (value == "On")
                            {
                                OnContentSettingMode(true);
                            }
                            else if (value == "Off")
                            {
                                OnContentSettingMode(false);
                            }
                        }
                    }
                    break;

                case "OnSettingChanged":
                    {
                        if(e.Message.TryGetItem("Value", out string value))
                        {
                            SerialLog.E.Invoke(" value param : " + value);

                            // For "mode?dark" the hook gets type "mode" and value "dark". A value
                            // with no '?' gives one part, and "a?b?c" gives three, so both are
                            // dropped.
                            string[] values = value.Split(new char[] { '?' });

                            if(values.Length == 2)
                            {
                                OnSettingChanged(values[0], values[1]);
                            }
                        }
                    }
                    break;

                case "OnIntensityChanged":
                    {
                        if(e.Message.TryGetItem("Value", out string value))
                        {
                            ContentAppEventArgs arg = new ContentAppEventArgs();
                            arg.eventType = EContentAppEvent.E_EVENT_INTENSITY_CHANGED;
                            // The intensity is passed on as the raw string from the message.
                            arg.value = value;

                            baseControl.InvokeAppEventHandler(this, arg);
                        }
                    }
                    break;
            }
        }

        private void InitKeyHandling()
        {
            // Refusing focus is the only key handling done here.
            GetTVGLWindow().SetAcceptFocus(false);
        }

        private void RegisterUnusedDefaultKey()
        {
            try
            {
                SerialLog.E.Invoke(" Register unused Key 3xSpeed");
                // Grabs the key in shared-and-top mode. A failure is logged so OnCreate carries
                // on.
                GetTVGLWindow().GrabKey("XF863XSpeed", TVGLWindow.TVKeyGrabModes.with_shared_and_top);
            }
            catch (Exception e)
            {
                SerialLog.E.Invoke(e.ToString());
            }
        }

        private void UnRegisterUnusedDefaultKey()
        {
            try
            {
                // Releases the grab made in RegisterUnusedDefaultKey; errors are logged, not
                // thrown, so OnTerminate continues.
                GetTVGLWindow().UnGrabKey("XF863XSpeed", TVGLWindow.TVKeyGrabModes.with_shared_and_top);
            }
            catch (Exception e)
            {
                SerialLog.E.Invoke(e.ToString());
            }
        }

        /// <summary>
        /// This function monitors app terminate event.
        /// If browser is terminated, current ambient app is closed too.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TerminateOtherAppHandler(object sender, ApplicationTerminatedEventArgs e)
        {
            SerialLog.E.Invoke("Terminated app : " + e.ApplicationRunningContext.ApplicationId + " , BrowserAppID : " + baseControl.BrowserAppID);

            // Only the browser app id held by the control triggers exit; every other terminated
            // app is just logged.
            if (e.ApplicationRunningContext.ApplicationId.Equals(baseControl.BrowserAppID))
            {
                ContentAppExitHandler();
            }
        }

        private void ContentAppExitHandler()
        {
            SerialLog.E.Invoke("EXIT content app");
            Exit();
        }

        private void WindowResized(object sender, TVGLWindow.ResizedEventArgs e)
        {
            SerialLog.E.Invoke(string.Format("Window resized. Width : {0} , Height  : {1}", e.WindowSize.Width, e.WindowSize.Height));

            // No launch has been handed to the control yet, so there is nothing to replay.
            if (baseControl.CachedAppControlReceivedEventArgs == null)
            {
                return;
            }

            try
            {
                // ToList snapshots the keys first, so removing them does not alter the sequence
                // being looped over.
                var ExtraKeys = baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.GetKeys().ToList();

                foreach (var key in ExtraKeys)
                {
                    baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Remove(key);
                }

                // The cached request now holds only LaunchReason and WindowOrientation and goes
                // back through the overridable OnAppControlReceived, whose base body returns at
                // its first check.
                baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Add("LaunchReason", "WindowResized");

                string orientationValue = baseControl.GetCurrentOrientationByAngle();
                baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Add("WindowOrientation", orientationValue);
                SerialLog.E.Invoke("Call OnAppControlReceived!!! launch value : " + orientationValue);

                OnAppControlReceived(baseControl.CachedAppControlReceivedEventArgs);
            }
            catch(Exception ex)
            {
                // Only the exception message is logged, and the resize is otherwise dropped.
                SerialLog.E.Invoke(ex.Message);
            }
        }

        private void OnMusicPlaybackCompleted()
        {
            // Completion surfaces to the content as a config update, so it needs no separate hook.
            SerialLog.E.Invoke("Music playback completed");

            // this json string means playback complete in content side.
            OnConfigUpdated("{\"config_id\":\"music_playback_completed\",\"datas\":null}");
        }

        private void ForcedRenderingHandler(bool rendering)
        {
            SerialLog.E.Invoke($"Rendering ? {rendering}");

            // true calls base.OnResume and false calls base.OnPause, both on TVGLApplication
            // directly, so the overrides in this class are not run.
            if (rendering)
            {
                base.OnResume();
            }
            else
            {
                base.OnPause();
            }
        }

        private void OrientationChangedHandler(string orientation)
        {
            SerialLog.E.Invoke("Orientation changed to [" + orientation + "]");
            // An orientation "X" gives
            // {"config_id":"orientation_changed","datas":{"orientation":"X"}}, built by plain
            // string joining.
            string json_str = "{\"config_id\":\"orientation_changed\",\"datas\":{\"orientation\":\"" + orientation + "\"}}";

            OnConfigUpdated(json_str);
        }
    }
}
