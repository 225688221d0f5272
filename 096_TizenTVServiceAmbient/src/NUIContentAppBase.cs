using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.Service.Ambient.Util;
using static Tizen.TV.Service.Ambient.Util.BGMusicUtil;
using System;
using Tizen.Applications.Messages;
using Tizen.TV.Application.Window;
using Tizen.TV.NUI;
using System.IO;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    ///     <para>This is a base class for Ambient content app that uses the Tizen.NUI API.</para>
    ///     <para>You have to make a derived class from <see cref="Tizen.TV.Service.Ambient.NUIContentAppBase"/> for develop your Ambient Content App.</para>
    /// </summary>
    public abstract class NUIContentAppBase : TVUIApplication
    {       
        /// <summary>
        /// Current content app base instance.
        /// </summary>
        public static NUIContentAppBase CurrentInfo { get; private set; }

        /// <summary>
        /// Launch Style : Cold boot or hot boot. This can be check by <see cref="NUIContentAppBase.IsColdboot"/>.
        /// This is valid only in the first launch (means at the time of <see cref="NUIContentAppBase.OnCreate()"/>.)
        /// If not first, this means previous value.
        /// </summary>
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

        /// <summary>
        /// Coldboot or not.
        /// </summary>
        public bool IsColdboot
        {
            get
            {
                return this.baseControl.IsColdboot;
            }
            private set
            {
                this.baseControl.IsColdboot = value;
            }
        }

        /// <summary>
        /// Get a version of ambient application.<para>You can get a string like this :  "Ambient_TV_v1.5M1".</para>
        /// </summary>
        public string AmbientVersion
        {
            get
            {
                return this.baseControl.AmbientVersion;
            }
            private set
            {
                this.baseControl.AmbientVersion = value;
            }
        }

        /// <summary>
        /// Get userData. This variable is an immutable string, if failed, then get "none" string.
        /// </summary>
        public string UserData
        {
            get
            {
                return this.baseControl.UserData;
            }
            private set
            {
                this.baseControl.UserData = value;
            }
        }

        /// <summary>
        /// If you use music of this content app, then set this variable true, otherwise your content can not use music function.
        /// </summary>
        public bool MusicFeasibility
        {
            get
            {
                return baseControl.MusicFeasibility;
            }
        }

        private ContentAppBaseControl baseControl;

        /// <summary>
        /// Need to set the `HostRunning` option when exit() called
        /// </summary>
        /// <since_tizen>6</since_tizen>
        /// <param name="windowMode">window mode for NUIApplication</param>
        /// <param name="isPlayMusic">To play music, set this parameter as true.</param>
        public NUIContentAppBase(WindowMode windowMode = WindowMode.Transparent, bool isPlayMusic = false) : base(windowMode)
        {
            baseControl = new ContentAppBaseControl();
            // This captures the synchronization context of the thread that constructs the app.
            // Construct on the UI thread so that later callbacks have a context to post to.
            baseControl.UIContext = SynchronizationContext.Current;
        }

        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// <para>This function is the entry point of NUIContentAppBase application.</para>
        /// <para>You should call this function in order to run program.</para>
        /// </summary>
        /// <param name="args">The array of arguments.</param>
        public override void Run(string[] args)
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] Run Template App ");
            SerialLog.E(" run run run ");
            // CurrentInfo has to be set before base.Run, because Run enters the main loop and
            // calls OnCreate from inside it.
            CurrentInfo = this;
            base.Run(args);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// Play music, this function can be called between  <see cref="NUIContentAppBase.OnAppControlReceived(AppControlReceivedEventArgs)"/> and <see cref="NUIContentAppBase.OnTerminate()"/>.
        /// </summary>
        public void PlayAudio(string path, bool isLooping)
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] PlayAudio ");
            baseControl.PlayMusic(path, isLooping);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// Stop music, this function can be called between <see cref="NUIContentAppBase.OnAppControlReceived(AppControlReceivedEventArgs)"/> and <see cref="NUIContentAppBase.OnTerminate()"/>.
        /// </summary>
        public void StopAudio()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] StopAudio ");
            baseControl.StopMusic();
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// Get font color.
        /// </summary>
        /// <returns>EFontStyle</returns>
        public EFontStyle GetFontColor()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] GetFontColor ");
            return baseControl.FontColor;
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// Inform <see cref="NUIContentAppBase.FirstRender"/> API.<para>In the <see cref="NUIContentAppBase.OnCreate()"/>, you have to call this function for show layout effect which means like fade-in effect.</para>
        /// <para>Max running time is 8 second, so you have to use <see cref="NUIContentAppBase.NotiFirstRenderFinished"/> between 0 ~ 8 second.</para>
        /// <para>In <see cref="NUIContentAppBase.OnCreate()"/>, finishing of your content layout, touch or pointer, and event this function.(If your finish is too late, FirstRender value will be cold boot(This means you long time start app)). </para>
        /// <para>__Caution!__ If you use <see cref="NUIContentAppBase.NotiFirstRenderFinished"/>, then content app will be appear with layout effect. </para>
        /// </summary>
        public void NotiFirstRenderFinished()
        {
            SerialLog.E("NotiFirstRenderFinished");
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// Inform Setting mode <see cref="NUIContentAppBase.OnSettingMode(bool)"/>API.<para>If your setting mode is ended, you have to call this function with true parameter, otherwise false.</para>
        /// <para>Ambient framework wait your this event finish during max 3 seconds. If not called until this time, the content app can be killed.</para>
        /// <para>__Caution!__ If you call this function, ambient itself will call <see cref="NUIContentAppBase.OnConfigUpdated(string)"/> for initialization content app.</para>
        /// </summary>
        /// <param name="isCompleted"></param>
        public void NotiSettingModeFinished(bool isCompleted)
        {
            SerialLog.E("NotiFirstRenderFinished : " + isCompleted);
            EMessageToAmbientApp tmpValue = (isCompleted ? EMessageToAmbientApp.E_MESSAGE_SUCCEED_SET : EMessageToAmbientApp.E_MESSAGE_FAIL_SET);
            baseControl.SendMessageToAmbientApp(tmpValue);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// Inform the content will be appear to user. 
        /// <para>Content app will hide and wait <see cref="NUIContentAppBase.NotiContentsPrepare"/> call. So if you need to show content, you have to call this function instead of win.show().</para>
        /// </summary>
        public void NotiContentsPrepare()
        {
            SerialLog.E("NotiContentsPrepare");
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_WANT_TO_SHOW_CONTENT);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// <para>Inform content app status paramter "Value" appears with these reason, when Ambient wants to get content from server.</para>
        /// <para>1) Content app will not be play with current Ambient version, so need to update Ambient itself.</para>
        /// <para>2) Content app need to update new content. Like video, or image.</para>
        /// <para>3) Need to download from server in advance before it is displayed.</para>
        /// </summary>
        /// <param name="downloadType"></param>
        public void NotiDownloadState(EDownloadType downloadType)
        {
            SerialLog.E("NotiDownloadState : " + downloadType);
            // Only the three listed types send a message. Any other EDownloadType value sends
            // nothing.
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
            }
        }

        public bool NotiConfigChanged(string json)
        {
            return baseControl.NotiConfigChanged(json);
        }

        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// Inform content play error occurred. <para>Ambient framework will handle received error code.</para>
        /// </summary>
        /// <param name="type">Type of error.</param>
        public void NotiContentPlayError(EContentPlayErrorType type = EContentPlayErrorType.E_UNKNOWN)
        {
            SerialLog.E("NotiDownloadState : " + type);
            switch (type)
            {
                case EContentPlayErrorType.E_UNIPICTURE_PLAY_FAIL:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_UNIPICTURE_PLAY_FAIL);
                    break;
                case EContentPlayErrorType.E_ARTCRYPTO_FAIL:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_ARTCRYPTO_FAIL);
                    break;
                case EContentPlayErrorType.E_PRISM_PLAY_FAIL:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PRISM_PLAY_FAIL);
                    break;
                // E_UNKNOWN, the default argument, and any unlisted type are reported to the host
                // as an invalid parameter.
                default:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INVALID_PARAMETER);
                    break;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            SerialLog.E("[TOMATO] OnCreate ");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnCreate ");

            //Check Ambient App PID is running
            baseControl.CheckAmbientAppRunning(ContentAppExitHandler);

            //Set window background
            Window.Instance.BackgroundColor = Color.Transparent;

            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "1");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.style", "fade_slow");
            Window.Instance.AddAuxiliaryHint("wm.hwc.window", "2");
            // Each presented frame with id 1 is logged as a performance marker.
            Window.Instance.AddFramePresentedCallback(PresentedCallback, 1);
            //Move window to bottom
            Window.Instance.Lower();
            Window.Instance.Show();
            baseControl.InitBackgroundMusic(OnMusicPlaybackCompleted);

            baseControl.RegisterAppEventHandler(OnEvent);
            SerialLog.E("SET osdp top");

            AppDomain currentDomain = AppDomain.CurrentDomain;
            // A lambda is subscribed here, so it cannot be removed in OnTerminate. It stays
            // attached for the life of the process.
            currentDomain.UnhandledException += (sender, e) =>
                baseControl.ExceptionHandler(sender, e);

            RegisterUnusedDefaultKey();

            ApplicationManager.ApplicationTerminated += TerminateOtherAppHandler;

            SerialLog.E("Get Metadata(http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation) +++");
            string metaData = string.Empty;
            // Metadata can be null. The ?? false treats that the same as an absent key.
            if (Tizen.Applications.Application.Current.ApplicationInfo.Metadata?.TryGetValue("http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation",
                out metaData) ?? false)
            {
                SerialLog.E("http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation : " + metaData);
                // "true" and "rotation_all" let the window rotate to all four orientations and
                // re-render on resize. "rotation_only_fx" keeps the window untransformed and
                // reports orientation as config updates. Any other value enables no rotation.
                if (metaData == "true" || metaData == "rotation_all")
                {
                    SerialLog.E("AddAvailableOrientation");
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);
                    Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
                    Window.Instance.Resized += WindowResized;

                    baseControl.CreateDisplayRotateManager();
                    baseControl.ForcedRendering += ForcedRenderingHandler;
                }
                else if (metaData == "rotation_only_fx")
                {
                    SerialLog.E("AddAuxiliaryHint (wm.policy.win.screencontrol.transform, disable)");
                    Window.Instance.AddAuxiliaryHint("wm.policy.win.screencontrol.transform", "disable");
                    baseControl.CreateDisplayRotateManager();
                    baseControl.OrientationChanged += OrientationChangedHandler;
                }
            }
            SerialLog.E("Get Metadata(http://developer.quavilor.com/tizen/metadata/support-ambient-screen-rotation) ---");

            // This reuses metaData from the check above. TryGetValue overwrites it, so a leftover
            // value cannot count as "true".
            if ((Tizen.Applications.Application.Current.ApplicationInfo.Metadata?.TryGetValue("http://developer.quavilor.com/tizen/metadata/need-ambient-rotation-effect",
                out metaData) ?? false) && metaData=="true")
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

            // Removing a handler that was never added is a no-op in C#. That makes these
            // unsubscriptions valid for every rotation metadata value.
            Window.Instance.Resized -= WindowResized;
            baseControl.ForcedRendering -= ForcedRenderingHandler;
            baseControl.OrientationChanged -= OrientationChangedHandler;
            baseControl.DestroyDisplayRotateManager();
            baseControl.StopLaunchTimer();
            baseControl.CancelToken();
            baseControl.StopMusic();

            // Terminate may called from confirm87 or other applicatoin. Thus need to finish message process.
            baseControl.FinishMessageHandling(OnMessage);

            //Move window to bottom
            Window.Instance.Lower();
            // The key grab from OnCreate is released with the same key name and modes, so the
            // release matches the grab.
            UnRegisterUnusedDefaultKey();

            ApplicationManager.ApplicationTerminated -= TerminateOtherAppHandler;

            base.OnTerminate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
                            // A resize re-enters this method with cached args whose extra data
                            // holds only LaunchReason and WindowOrientation. Returning before
                            // base.OnAppControlReceived keeps a resize from repeating launch
                            // handling: message setup, key setup and the launch timer.
                            if (e.ReceivedAppControl.ExtraData.TryGet("LaunchReason", out string value) &&
                    (value == "WindowResized"))
                {
                    SerialLog.E("Window Resized, not Normal Launch");
                    return;
                }
            base.OnAppControlReceived(e);
            SerialLog.E("[TOMATO] OnAppControlReceived ");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnAppControlReceived ");
            // A RESET command stops after the base handling. It skips the orientation, message
            // setup and the launch timer.
            if (e.ReceivedAppControl.ExtraData.TryGet("command", out string valueRestartAsNormal) && (valueRestartAsNormal == "RESET"))
            {
                SerialLog.E(" Reset Case, not Normal Launch");
                return;
            }
            // This must be added before HandleAppControlReceivedEventArgs so the control and the
            // derived app see the orientation in the same bundle.
            e.ReceivedAppControl.ExtraData.Add("WindowOrientation", baseControl.GetCurrentOrientationByAngle());
            baseControl.HandleAppControlReceivedEventArgs(e);
            HWLog.H("[HW][TOMATO][ContentAppBase] Check StandAlone");
            // Only the exact string "true" counts as stand-alone. A missing key or any other value
            // takes the normal path, which talks to the ambient host app.
            if (!(e.ReceivedAppControl.ExtraData.TryGet("StandAlone", out string value1) && value1 == "true"))
            {
                SerialLog.E(" normal mode ");
                
                // The template window-type hint is set only when the lifestyle browser is not
                // supported.
                if (!baseControl.IsSupportLifeStyleBrowser)
                {
                    Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "template");
                }

                HWLog.H("[HW][TOMATO][ContentAppBase] Init Message ");
                baseControl.InitMessageHandling(OnMessage);
                
                HWLog.H("[HW][TOMATO][ContentAppBase] Init Key Handling");
                InitKeyHandling();

                // A failure to start the launch timer is only logged, so the launch continues
                // without the timeout guard.
                try
                {
                    HWLog.H("[HW][TOMATO][ContentAppBase] Start Launch Timer");
                    //Check timer handler is getting callback, if timeout this handler will exit this application as faulty.
                    string appID = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
                    baseControl.StartLaunchTimer(appID);
                }
                catch (Exception e1)
                {
                    SerialLog.E(e1.ToString());
                }
            }
            HWLog.H("[HW][TOMATO][ContentAppBase] End OnAppControlReceived ");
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

        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when user changed accessability settings.
        /// </summary>
        /// <param name="isHighContrast">If tts mode is entered in the device accessablity setting, then the value is true.</param>
        protected virtual void OnHighContrastChanged(bool isHighContrast)
        {
            SerialLog.E(" High contrast changed : " + isHighContrast);
        }

        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when user changed wall motion sensor setting.
        /// </summary>
        /// <param name="isUseWallMotionSensor">User setting wall motion sensor to on or off.</param>
        protected virtual void OnWallMotionSensorChanged(bool isUseWallMotionSensor)
        {
            SerialLog.E(" Wall Motion Sensor changed : " + isUseWallMotionSensor);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when received update signal.
        /// </summary>
        protected virtual void OnConfigUpdated()
        {
            SerialLog.E(" OnConfigUpdated");
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when received update signal, parameter is made by Ambient Framework. 
        /// </summary>
        /// <param name="json"></param>
        protected virtual void OnConfigUpdated(string json)
        {
            SerialLog.E("OnConfigUpdated : " + json);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when app is exited like home key.
        /// </summary>
        protected virtual void OnIconified()
        {
            SerialLog.E(" OnIconified");
            // Iconify stops the launch timer and pending work before lowering. Overrides should
            // call the base method to keep this.
            baseControl.StopLaunchTimer();
            baseControl.CancelToken();
            Window.Instance.Lower();
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when window transition is end. 
        /// </summary>
        protected virtual void OnWindowTransitionEnd()
        {
            SerialLog.E(" On Window Transiton End");
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when content received an utility event. <br/>
        /// If you use this function, please refer to <see cref="ContentAppEventArgs"/>.
        /// </summary>
        protected virtual void OnEvent(object sender, ContentAppEventArgs e)
        {
            SerialLog.E($" Event Type : {e.eventType} , value : {e.value}");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnEvent ");
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when TTS information.<para>This function can replace E_EVENT_SETTING_MODE.</para>
        /// </summary>
        /// <param name="type">
        /// Type of TTS information.
        /// </param>
        protected virtual void OnTTS(ETTSType type)
        {
            SerialLog.E(" TTS TYPE : " + type);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when user launches content setting via accessability.
        /// </summary>
        /// <param name="isOn">Setting mode is true, otherwise false.</param>
        [Obsolete("This method is supported on '19 GalleryDesignApp Only. Please do NOT use this method on other content apps.")]
        protected virtual void OnSettingMode(bool isOn)
        {
            SerialLog.E(" Setting Mode isOn : " + isOn);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when user launches content setting via accessability.
        /// </summary>
        /// <param name="isOn">Setting mode is true, otherwise false.</param>
        protected virtual void OnContentSettingMode(bool isOn)
        {
            SerialLog.E(" Content Setting Mode isOn : " + isOn);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when user changed ambient setting under setting mode.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        protected virtual void OnSettingChanged(string type, string value)
        {
            SerialLog.E(" Setting changed type : " + type + " value : " + value);
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when Ambient get finished.
        /// </summary>
        protected virtual void OnShow()
        {
            SerialLog.E("OnShow");
        }
        /// <since_tizen> 3 </since_tizen>
        /// <summary>
        /// This function will be called when the end of app is entered.<para>If you handle error what is finished App</para>
        /// </summary>
        protected virtual void OnPreTerminate()
        {
            SerialLog.E($" On Pre Terminate ");
        }

        protected void NotiChangingIntensityResult(IntensityResultTypes resultType)
        {
            SerialLog.E($"NotiChangingIntensityResult : {resultType.ToString()}");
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
                    // Unlike the other notifications, an unknown result throws instead of sending
                    // a message.
                    throw new Exception("Invalid intensity result type.");
            }
        }

        protected void NotiMusicStatusChanged(bool isPlayed)
        {
            // true maps to MUSIC_WILL_PLAY and false to MUSIC_WILL_STOP. The event goes through
            // OnUtilEvent and not InvokeAppEventHandler.
            EContentAppEvent eventType = (isPlayed ? EContentAppEvent.E_EVENT_MUSIC_WILL_PLAY : EContentAppEvent.E_EVENT_MUSIC_WILL_STOP);
            SerialLog.E($"Music status : {isPlayed} , event : {eventType}");
            
            ContentAppEventArgs eAEventArgs = new ContentAppEventArgs();
            eAEventArgs.eventType = eventType;
            baseControl.OnUtilEvent(this, eAEventArgs);
        }
        [Obsolete("This method is obsolete. Please do NOT use it.")]
        protected string GetAppConfigPath()
        {
            // For an application id such as "a.b", this yields
            // "/home/owner/share/AmbientConfigs/a.b/Configfile.json".
            string configPath = "/home/owner/share/AmbientConfigs/" + Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId + "/Configfile.json";
            Console.WriteLine(" Config Path : " + configPath);
            HWLog.H("[HW][TOMATO][ContentAppBase] GetAppConfigPath ");
            return configPath;
        }

        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            SerialLog.E("Message Get");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnMessage ");

            // Messages without keys are rejected here, so the handlers below can call TryGetItem
            // on e.Message without further null checks.
            if (e == null || e.Message == null || e.Message.Keys == null)
            {
                SerialLog.E("wrong parameter.");
                return;
            }

            foreach (string key in e.Message.Keys)
            {
                SerialLog.E(key + " : " + e.Message.GetItem(key)?.ToString());
            }
            // When a message carries both keys, Event wins and Status is never read.
            if (e.Message.TryGetItem("Event", out string value))
            {
                ReceivedEventMessage(value, e);
            }
            else if (e.Message.TryGetItem("Status", out string value1))
            {
                SerialLog.E("Event : " + value1);
                switch (value1)
                {
                    case "Exit":
                        OnPreTerminate();
                        break;
                    default:
                        break;
                }
            }
        }

        private void ReceivedEventMessage(string evt, MessageReceivedEventArgs e)
        {
            switch (evt)
            {
                case "ConfigUpdate":
                    if (e.Message.TryGetItem("Value", out string contentInfo))
                    {
                        OnConfigUpdated(contentInfo);
                    }
                    else
                    {
                        OnConfigUpdated();
                    }
                    break;
                case "BgImageUpdate":
                    // The TryGetItem result is not checked. When fontValue is absent, fontColor is
                    // null and is still passed to UpdateFontColor.
                    e.Message.TryGetItem("fontValue", out string fontColor);
                    SerialLog.E("Font color : " + fontColor);
                    baseControl.UpdateFontColor(fontColor);
                    break;
                case "HighContrast":
                    if (e.Message.TryGetItem("Value", out string contrastValue))
                    {
                        SerialLog.E("Value : " + contrastValue);
                        // Only "On" and "Off" are acted on. Any other value is logged and ignored.
                        // OnContentSetting and MusicFeasibility follow the same rule.
                        if (contrastValue == "On")
                        {
                            OnHighContrastChanged(true);
                        }
                        else if (contrastValue == "Off")
                        {
                            OnHighContrastChanged(false);
                        }
                    }
                    break;
                case "MusicStatus":
                    if (e.Message.TryGetItem("Value", out string musicValue))
                    {
                        SerialLog.E("Value : " + musicValue);
                        if (musicValue == "RequestPlay")
                        {
                            baseControl.PlayMusicWithVolumeIncrease();

                            ContentAppEventArgs args = new ContentAppEventArgs();
                            args.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_PLAY;
                            baseControl.InvokeAppEventHandler(this, args);
                        }
                        else if (musicValue == "RequestStop")
                        {
                            baseControl.StopMusicWithVolumeDecrease();

                            ContentAppEventArgs args = new ContentAppEventArgs();
                            args.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_STOP;
                            baseControl.InvokeAppEventHandler(this, args);
                        }
                    }
                    break;
                case "TemplateAppKey":
                    if (e.Message.TryGetItem("Value", out string keyValue))
                    {
                        SerialLog.E("Value : " + keyValue);
                        var args = new ContentAppEventArgs();
                        args.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                        args.value = keyValue;
                        baseControl.InvokeAppEventHandler(this, args);
                    }
                    break;
                case "MusicFeasibility":
                    if (e.Message.TryGetItem("Value", out string musicUsable))
                    {
                        SerialLog.E("Value : " + musicUsable);
                        if (musicUsable == "true")
                        {
                            baseControl.MusicFeasibility = true;
                        }
                        else if (musicUsable == "false")
                        {
                            baseControl.MusicFeasibility = false;
                        }
                    }
                    break;
                case "finishtransition": //Message sent from ambient framework when the OSD ends with transit-in.
                    OnWindowTransitionEnd();
                    break;
                case "OnPause":
                    SerialLog.E("Message : OnPause");
                    OnPause();
                    baseControl.IsPaused = true;
                    break;
                case "OnResume":
                    SerialLog.E("Message : OnResume");
                    // This calls the virtual OnResume, like OnPause, so overrides in a derived app
                    // run.
                    OnResume();
                    baseControl.IsPaused = false;
                    // A host resume ends any forced rendering that ForcedRenderingHandler started.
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
                    if (e.Message.TryGetItem("Value", out string valueContentSetting))
                    {
                        SerialLog.E("Value : " + valueContentSetting);
                        if (valueContentSetting == "On")
                        {
                            OnContentSettingMode(true);
                        }
                        else if (valueContentSetting == "Off")
                        {
                            OnContentSettingMode(false);
                        }
                    }                  
                    break;

                case "OnSettingChanged":
                    if (e.Message.TryGetItem("Value", out string valueSetting))
                    {
                        SerialLog.E(" value param : " + valueSetting);
                        // The value must be "type?value" with exactly one '?'. Input such as
                        // "a?b?c" or "a" is dropped without calling OnSettingChanged.
                        string[] messageStrings = valueSetting.Split('?');
                        if (messageStrings.Length == 2)
                        {
                            OnSettingChanged(messageStrings[0], messageStrings[1]);
                        }
                    }
                    break;
                case "OnShow":
                    SerialLog.E("Message : " + evt);
                    OnShow();
                    break;
                case "OnIntensityChanged":
                    if (e.Message.TryGetItem("Value", out string valueIntensity))
                    {
                        ContentAppEventArgs eAEventArgs = new ContentAppEventArgs();
                        eAEventArgs.eventType = EContentAppEvent.E_EVENT_INTENSITY_CHANGED;
                        eAEventArgs.value = valueIntensity;
                        baseControl.InvokeAppEventHandler(this, eAEventArgs);
                    }
                    break;
            }
        }

        private void OnKeyEventReceived(object sender, Window.KeyEventArgs e)
        {
            SerialLog.E("");

            // Only key-down is forwarded, so each press yields exactly one E_EVENT_KEY_RECEIVED.
            if (e.Key.State == Key.StateType.Down)
            {
                SerialLog.E("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
                
                var args = new ContentAppEventArgs();
                args.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                args.value = e.Key.KeyPressedName;
                baseControl.InvokeAppEventHandler(this, args);
            }
        }

        private void InitKeyHandling()
        {
            try
            {
                // The window refuses focus and ignores key events, so keys reach the content
                // through TemplateAppKey messages from the host.
                Window.Instance.SetAcceptFocus(false);
                TVWindow.IgnoreKeyEvent(Window.Instance);
            }
            catch (Exception e)
            {
                SerialLog.E(e.ToString());
            }
        }

        private void RegisterUnusedDefaultKey()
        {
            SerialLog.E("+++ RegisterUnusedDefaultKey +++");
            try
            {
                // Exceptions are only logged, so a failed grab does not stop OnCreate.
                TVWindow.GrabKey(Window.Instance, "XF863XSpeed", TVKeyGrabModes.TopAndGet | TVKeyGrabModes.SharedExclusive | TVKeyGrabModes.OverridePreGrab);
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
                TVWindow.UnGrabKey(Window.Instance, "XF863XSpeed", TVKeyGrabModes.TopAndGet | TVKeyGrabModes.SharedExclusive | TVKeyGrabModes.OverridePreGrab);
            }
            catch (Exception e)
            {
                SerialLog.E(e.ToString());
            }
        }

        private void TerminateOtherAppHandler(object sender, ApplicationTerminatedEventArgs e)
        {
            SerialLog.E($"Terminated app : {e.ApplicationRunningContext.ApplicationId} , BrowserAppID : {baseControl.BrowserAppID}");

            // A null BrowserAppID never matches, so no exit happens before it is known.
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
            
            // A null cache means no app control has been handled yet. The resize is dropped
            // because the first OnAppControlReceived still runs afterwards and already carries the
            // current orientation.
            if (baseControl.CachedAppControlReceivedEventArgs == null)
            {
                // if AppControlReceivedEvent is not come,
                // OnAppControlReceived is handled after this Wndow resized event is completed.
                // So cancel the OnAppControlReceived, because of another OnAppControlReceived caller.
                return;
            }

            try
            {
                // The keys are copied into a list first, so the loop does not enumerate the bundle
                // while removing entries from it.
                List<string> tempKeys = baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.GetKeys().ToList();
                foreach (string tempKey in tempKeys)
                {
                    baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Remove(tempKey);
                }
                // After the clear, LaunchReason is the first key written. OnAppControlReceived
                // checks it before anything else, so this call only reaches the early return.
                baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Add("LaunchReason", "WindowResized");
                string windowOrientation = baseControl.GetCurrentOrientationByAngle();
                // The orientation is stored in the cached args, so they hold the latest angle for
                // the next resize.
                baseControl.CachedAppControlReceivedEventArgs.ReceivedAppControl.ExtraData.Add("WindowOrientation", windowOrientation);

                SerialLog.E($"Call OnAppControlReceived!!! launch value : {windowOrientation}");
                OnAppControlReceived(baseControl.CachedAppControlReceivedEventArgs);
            }
            catch (Exception eAppControlReceivedMethod)
            {
                SerialLog.E(eAppControlReceivedMethod.Message);
            }
        }

        private void OnMusicPlaybackCompleted()
        {
            SerialLog.E("Music playback completed");
            // A playback end reaches the app as a config update, for example
            // {"config_id":"music_playback_completed","datas":null}.
            OnConfigUpdated("{\"config_id\":\"music_playback_completed\",\"datas\":null}");
        }

        private void ForcedRenderingHandler(bool rendering)
        {
            SerialLog.E($"Rendering ? {rendering}");
            if (rendering)
            {
                // Forced rendering resumes through the virtual OnResume, like the forced pause
                // below, so overrides in a derived app run.
                OnResume();
            }
            else
            {
                OnPause();
            }
        }

        private void OrientationChangedHandler(string orientation)
        {
            SerialLog.E($"Orientation changed to [{orientation}]");
            // The doubled braces are literal braces in the interpolated string. For "portrait"
            // this gives {"config_id":"orientation_changed","datas":{"orientation":"portrait"}}.
            string json = $"{{\"config_id\":\"orientation_changed\",\"datas\":{{\"orientation\":\"{orientation}\"}}}}";
            OnConfigUpdated(json);
        }
        private void PresentedCallback(int frameId )
        {
            SerialLog.E($"[PERF] ######## {frameId}" );
        }
    }
}
