/*
 * Coordinates a TV ambient content app with a companion browser app, chosen by Tizen version, over
 * a local message port named AmbientMessage. Launch extra data fills the font, launch-style,
 * cold-boot, version and user-data state, and background-music events are forwarded to the browser
 * app as play or stop status messages. After a launch, a one-shot timer polls until the launched
 * app reaches the foreground, then sends a prepared-launch message. Display-rotation callbacks
 * drive orientation notifications and, while paused, turn forced rendering on and off.
 * InitBackgroundMusic must run before any member that touches the music helper, and UIContext must
 * be set before CheckAmbientAppRunning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using TizenSystemInfo = Tizen.TV.System.Config.system_info;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.Ambient.Util;
using SerialLog = Tizen.TV.Service.Ambient.Util.SerialLog;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Payload raised through the app event handler; UpdateFontColor sets only eventType and leaves
    /// value null.
    /// </summary>
    public class ContentAppEventArgs : EventArgs
    {
        public EContentAppEvent eventType;
        public string value;
    }

    internal class ContentAppBaseControl
    {
        public delegate void ForcedRenderingHandler(bool rendering);
        public delegate void OrientationChangedHandler(string orientation);
        public delegate void CheckAmbientAppRunningHandler();
        internal event ForcedRenderingHandler ForcedRendering;
        internal event OrientationChangedHandler OrientationChanged;

        /// <summary>
        /// Listeners added by RegisterAppEventHandler and raised by InvokeAppEventHandler.
        /// </summary>
        private event EventHandler<ContentAppEventArgs> appEventHandler;
        /// <summary>
        /// Remembers the last message callback so SendMessageToAmbientApp can rebuild the port;
        /// FinishMessageHandling clears it so a deliberate shutdown is not undone.
        /// </summary>
        private event EventHandler<MessageReceivedEventArgs> onMessageHandler;

        /// <summary>
        /// Context that CheckAmbientAppRunning posts its callback to; it must be assigned before
        /// that method is called.
        /// </summary>
        internal SynchronizationContext UIContext;

        internal AppControlReceivedEventArgs CachedAppControlReceivedEventArgs;

        /// <summary>
        /// Forwards to the music helper, so reading or writing it before InitBackgroundMusic fails
        /// on a null reference.
        /// </summary>
        internal bool MusicFeasibility
        {
            get => musicUtil.MusicFeasibility;
            set => musicUtil.MusicFeasibility = value;
        }

        internal bool IsPaused { get; set; } = false;

        internal bool IsForcedRendering { get; set; } = false;

        internal EFontStyle FontColor = EFontStyle.E_INVALID_FONT;
        internal ELaunchStyle FirstRender = ELaunchStyle.E_LAUNCH_NORMAL;
        internal bool IsColdboot = false;

        internal string AmbientVersion = null;

        internal string UserData = null;

        /// <summary>
        /// Remote app that receives messages and is looked for among running apps; the constructor
        /// may replace it.
        /// </summary>
        internal string BrowserAppID = "org.tizen.ambientapp";
        internal bool IsSupportLifeStyleBrowser = false;

        private MessagePort msgPort;

        private Util.BGMusicUtil musicUtil;

        private global::System.Timers.Timer launchTimer;
        private readonly object launchTimerLockObj = new object();
        private CancellationTokenSource cts;

        private DisplayRotateManager rotateManager;

        private string currentAppId;

        public ContentAppBaseControl()
        {
            // The version string is parsed with the invariant culture so the decimal point is read
            // the same under any locale. For example "6.5" gives 6.5 and selects the newer browser
            // app, "6.0" keeps the default, and an unparsable string leaves version at 0.0 and the
            // default in place.
            var tizenVersion = TizenSystemInfo.GetString(Tizen.TV.System.Config.SystemInfoKeye.TizenVersion);

            var version = 0.0;
            if (double.TryParse(tizenVersion, NumberStyles.Any, CultureInfo.InvariantCulture, out version))
            {
                if (version >= 6.5)
                {
                    BrowserAppID = "org.tizen.art-app";
                    IsSupportLifeStyleBrowser = true;
                }
            }
            SerialLog.E($"Tizen Version string: {tizenVersion} , double : {version} , BrowserAppID : {BrowserAppID}");
        }

        /// <summary>
        /// Resets FontColor, FirstRender and music feasibility to defaults first, so a key missing
        /// from this launch does not carry over its value from an earlier one. IsPaused,
        /// IsColdboot, AmbientVersion and UserData are not reset and keep earlier values when their
        /// key is absent.
        /// </summary>
        internal void HandleAppControlReceivedEventArgs(AppControlReceivedEventArgs e)
        {
            CachedAppControlReceivedEventArgs = e;

            FontColor = EFontStyle.E_BLACK_FONT;
            FirstRender = ELaunchStyle.E_LAUNCH_NORMAL;

            musicUtil.MusicFeasibility = false;

            foreach (string key in e.ReceivedAppControl.ExtraData.GetKeys())
            {
                // Keys whose value cannot be read as a string are skipped.
                if (! e.ReceivedAppControl.ExtraData.TryGet(key, out string value))
                {
                    continue;
                }

                SerialLog.E($"{key} : {value}");

                switch (key)
                {
                    case "FontColor":
                        FontColor = CheckFontStyleUtil.ConverFontStyle(value);
                        break;
                    // Both FontColor and BackgroundImage write FontColor, so whichever key the
                    // bundle enumerates later decides the final value.
                    case "BackgroundImage":
                        FontColor = CheckFontStyleUtil.GetFontStyle(value);
                        break;
                    case "MusicFeasibility":
                        // Only the exact string "true" enables it; any other value, including
                        // "True", disables it.
                        musicUtil.MusicFeasibility = value == "true" ? true : false;
                        break;
                    case "LaunchStyle":
                        // Only FirstRenderPause changes state; any other launch style leaves the
                        // reset defaults and does not clear IsPaused.
                        if (value == "FirstRenderPause")
                        {
                            FirstRender = ELaunchStyle.E_LAUNCH_FIRST_RENDER_PAUSE;
                            IsPaused = true;
                        }
                        break;
                    case "isColdboot":
                        IsColdboot = value == "true" ? true : false;
                        break;
                    case "AmbientVersion":
                        AmbientVersion = value;
                        break;
                    case "userData":
                        UserData = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Must run before HandleAppControlReceivedEventArgs or any music call, since those
        /// dereference musicUtil. Helper events are routed through OnUtilEvent so music start and
        /// end reach the browser app.
        /// </summary>
        internal void InitBackgroundMusic(BGMusicUtil.MusicPlaybackCompleteHandler musicPlaybackCompleted)
        {
            musicUtil = new Util.BGMusicUtil();
            musicUtil.UtilEventHandler += new EventHandler<ContentAppEventArgs>(OnUtilEvent);
            musicUtil.MusicPlaybackCompleted += musicPlaybackCompleted;
        }

        internal void PlayMusic(string path, bool isLooping)
        {
            musicUtil.RequestAudioPlay(path, isLooping);
        }

        internal void PlayMusicWithVolumeIncrease()
        {
            musicUtil.PlayWithVolumeIncrease();
        }

        internal void StopMusic()
        {
            musicUtil.RequestAudioStop();
        }

        internal void StopMusicWithVolumeDecrease()
        {
            musicUtil.StopWithVolumeDecrease();
        }

        /// <summary>
        /// Closes any existing port first so a repeated call never leaves two ports listening.
        /// Failures are only logged, so afterwards the port may be null or not listening;
        /// SendMessageToAmbientApp checks for that.
        /// </summary>
        internal void InitMessageHandling(EventHandler<MessageReceivedEventArgs> onMessageReceived)
        {
            try
            {
                FinishMessageHandling(onMessageReceived);

                SerialLog.E("Message PortName : AmbientMessage");

                msgPort = new MessagePort("AmbientMessage", false);
                msgPort.MessageReceived += onMessageReceived;

                // Stored after subscribing so a later send can rebuild the port with the same
                // callback.
                onMessageHandler = onMessageReceived;

                msgPort.Listen();
            }
            catch (Exception e)
            {
                SerialLog.E($"error : {e.ToString()}");
            }
        }

        /// <summary>
        /// The finally block disposes and nulls the port even when unsubscribing or stopping
        /// throws, so a second call just logs and returns.
        /// </summary>
        internal void FinishMessageHandling(EventHandler<MessageReceivedEventArgs> onMessageReceived)
        {
            if (msgPort == null)
            {
                StandardLog.I("msgPort is already null");
                return;
            }

            StandardLog.I("FinishMessageHandling");

            try
            {
                onMessageHandler = null;

                msgPort.MessageReceived -= onMessageReceived;
                msgPort.StopListening();
            }
            catch(Exception e)
            {
                SerialLog.E($"error : {e.ToString()}");
            }
            finally
            {
                msgPort.Dispose();
                msgPort = null;
            }
        }

        /// <summary>
        /// Rebuilds the port when it is missing or not listening, but only if a callback was
        /// registered earlier. The bundle holds the mapped key and value for the message type, if
        /// any, plus the extra items, and is disposed once the send has been attempted.
        /// </summary>
        internal void SendMessageToAmbientApp(EMessageToAmbientApp messageType, Dictionary<string, string> additionalItem = null)
        {
            if (msgPort == null || msgPort.Listening != true)
            {
                if (onMessageHandler != null)
                {
                    SerialLog.E($"msgPort is null or isn't listening. Re-Initialize message handling !!!");

                    InitMessageHandling(onMessageHandler);
                }
            }

            using (Bundle data = new Bundle())
            {
                // A message type without an entry in the map still sends, carrying only the
                // additional items.
                if (Definitions.MessageMap.TryGetValue(messageType, out KeyValuePair<string, string> items))
                {
                    data.AddItem(items.Key, items.Value);
                }

                if(additionalItem != null)
                {
                    // An exception while adding stops adding the remaining items, but the message
                    // is still sent with what was added.
                    try
                    {
                        foreach (KeyValuePair<string, string> add in additionalItem)
                        {
                            data.AddItem(add.Key, add.Value);
                        }
                    }
                    catch(Exception e)
                    {
                        SerialLog.E($"{e.Message}");
                    }
                }

                SerialLog.E($"################## portName : [AmbientMessage] BrowserAppID : [{BrowserAppID}] Message Type : {messageType}");

                try
                {
                    // Sends to the port of the same name in the browser app. If the port is still
                    // null, for example because no callback was ever registered, the failing call
                    // is caught here and only logged.
                    msgPort.Send(data, BrowserAppID, "AmbientMessage");
                }
                catch(Exception e)
                {
                    SerialLog.E($"{e.ToString()}");
                }
            }
        }

        /// <summary>
        /// FontColor is updated before the event is raised so handlers read the new value.
        /// </summary>
        internal void UpdateFontColor(string fontColor)
        {
            FontColor = CheckFontStyleUtil.ConverFontStyle(fontColor);

            ContentAppEventArgs args = new ContentAppEventArgs();
            args.eventType = EContentAppEvent.E_EVENT_FONT_COLOR_CHANGED;
            InvokeAppEventHandler(this, args);

            SerialLog.E($"Font color. string : [{fontColor}], EFontStyle : [{FontColor}]");
        }

        internal void RegisterAppEventHandler(EventHandler<ContentAppEventArgs> handler)
        {
            appEventHandler += handler;
        }


        internal void InvokeAppEventHandler(object sender, ContentAppEventArgs args)
        {
            // The null-conditional call makes raising with no subscribers a no-op.
            appEventHandler?.Invoke(sender, args);
        }

        /// <summary>
        /// Matches the unhandled-exception event signature; the exception is only logged, not
        /// handled.
        /// </summary>
        internal void ExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception ex = (Exception)args.ExceptionObject;

            SerialLog.E($"Exception Handler caught : {ex.ToString()}");
        }

        /// <summary>
        /// Replaces any pending timer, so only the most recent app ID is polled. The 100 ms timer
        /// has AutoReset off, so it fires once.
        /// </summary>
        internal void StartLaunchTimer(string appId)
        {
            StopLaunchTimer();

            currentAppId = appId;

            SerialLog.E("Start launch timer. App ID : " + currentAppId);

            // The lock keeps this creation from racing with StopLaunchTimer running on the timer's
            // thread-pool thread.
            lock (launchTimerLockObj)
            {
                launchTimer = new global::System.Timers.Timer(100)
                {
                    AutoReset = false
                };

                launchTimer.Elapsed += OnLaunchTimerElapsed;

                launchTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It polls the app state up to 15 times with 100 ms delays,
        /// about 1.5 s at most, and sends the prepared-launch message either when the app reaches
        /// the foreground or after the last attempt. A CancelToken call makes
        /// ThrowIfCancellationRequested or Task.Delay throw; the outer catch then logs it and no
        /// message is sent.
        /// </summary>
        private async void OnLaunchTimerElapsed(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            SerialLog.E("Launch Timer Elapsed");

            // The timer is one-shot, so it is disposed here and StartLaunchTimer can create a
            // fresh one.
            StopLaunchTimer();

            if (string.IsNullOrEmpty(currentAppId))
            {
                SerialLog.E("Current app ID is null or empty.");
                return;
            }

            try
            {
                cts = new CancellationTokenSource();
                int cnt = 0;
                for (; cnt < 15; ++cnt)
                {
                    cts.Token.ThrowIfCancellationRequested();

                    try
                    {
                        ApplicationRunningContext appContext;

                        using (appContext = new ApplicationRunningContext(currentAppId))
                        {
                            if (appContext.State.Equals(ApplicationRunningContext.AppState.Foreground))
                            {
                                SerialLog.E($" app window show state ");
                                break;
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        // Errors while querying the app, such as the app not running yet, are
                        // logged and the loop retries after the delay.
                        SerialLog.E(err.ToString());
                    }

                    await Task.Delay(100, cts.Token).ConfigureAwait(false);
                }

                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH);
            }
            catch (Exception err)
            {
                SerialLog.E(err.ToString());
            }
            finally
            {
                // Disposed and cleared in every case, so a later CancelToken sees null and does
                // nothing.
                cts?.Dispose();
                cts = null;
                SerialLog.E($"-");
            }
        }

        /// <summary>
        /// Unsubscribes before disposing so a late Elapsed cannot re-enter the handler; calling it
        /// when no timer exists only logs.
        /// </summary>
        internal void StopLaunchTimer()
        {

            SerialLog.E("+++ StopLaunchTimer");

            lock (launchTimerLockObj)
            {
                if (launchTimer == null)
                {
                    SerialLog.E("launchTimer is already null.");
                    return;
                }

                launchTimer.Stop();
                launchTimer.Elapsed -= OnLaunchTimerElapsed;

                launchTimer.Dispose();
                launchTimer = null;

                SerialLog.E("--- StopLaunchTimer");
            }
        }

        /// <summary>
        /// Cancels an ongoing poll in OnLaunchTimerElapsed. The source may be disposed concurrently
        /// by that method's finally block; the resulting exception is caught and logged.
        /// </summary>
        internal void CancelToken()
        {
            SerialLog.E("Cancel cts");

            try
            {
                cts?.Cancel();
            }
            catch (Exception e)
            {
                SerialLog.E(e.Message);
            };
        }

        /// <summary>
        /// Only background-music start and end are forwarded as play and stop status messages;
        /// other event types are just logged.
        /// </summary>
        internal void OnUtilEvent(object sender, ContentAppEventArgs e)
        {
            SerialLog.E($" Event Type : {e.eventType.ToString()}");

            HWLog.H("[HW][TOMATO][ContentAppBase] OnEvent ");

            if (e.eventType == EContentAppEvent.E_EVENT_BG_MUSIC_START)
            {
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY);
            }
            else if (e.eventType == EContentAppEvent.E_EVENT_BG_MUSIC_END)
            {
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP);
            }
        }

        /// <summary>
        /// The running-app query runs off the calling thread, and the handler is posted to
        /// UIContext only when the browser app is not running; otherwise nothing is called.
        /// </summary>
        internal void CheckAmbientAppRunning(CheckAmbientAppRunningHandler handler)
        {
            SerialLog.E("CheckAmbientAppRunning");

            Task.Run(async () =>
            {
                var ret = await IsAmbientAppRunningAsync();

                if (!ret)
                {
                    UIContext.Post(o =>
                    {
                        handler();
                    }, null);
                }
            });
        }

        /// <summary>
        /// Returns false without sending for a null or empty string; otherwise the JSON is sent
        /// under the key Value and true is returned, whether or not the send succeeds.
        /// </summary>
        internal bool NotiConfigChanged(string json)
        {
            SerialLog.E($"JSON : {json}");

            if (string.IsNullOrEmpty(json))
            {
                return false;
            }

            SendMessageToAmbientApp(
                EMessageToAmbientApp.E_MESSAGE_CONFIG_CHANGED,
                new Dictionary<string, string>()
                {
                    { "Value" , json }
                });

            return true;
        }

        internal void CreateDisplayRotateManager()
        {
            StandardLog.I("Create DisplayRotateManager");

            rotateManager = new DisplayRotateManager();
            rotateManager.DisplayRotated += OnDisplayRotated;
        }

        /// <summary>
        /// Unsubscribes before disposing and nulls the field, so calling it again or without a
        /// prior create returns at once.
        /// </summary>
        internal void DestroyDisplayRotateManager()
        {
            if (rotateManager == null)
            {
                return;
            }

            StandardLog.I("Destroy DisplayRotateManager");

            rotateManager.DisplayRotated -= OnDisplayRotated;

            rotateManager.Dispose();
            rotateManager = null;
        }

        /// <summary>
        /// Maps 0, 90, 180 and 270 degrees to orientations; any other angle falls back to
        /// Landscape. The screen controller is disposed after the angle is read.
        /// </summary>
        internal string GetCurrentOrientationByAngle()
        {
            string orientation = Definitions.Orientaiotn.Landscape;

            using (var sc = ScreenController.Instance())
            {
                int angle = sc.GetCurrentAngle();

                switch (angle)
                {
                    case 0:
                        orientation = Definitions.Orientaiotn.Landscape;
                        break;
                    case 90:
                        orientation = Definitions.Orientaiotn.Portrait;
                        break;
                    case 180:
                        orientation = Definitions.Orientaiotn.LandscapeInverse;
                        break;
                    case 270:
                        orientation = Definitions.Orientaiotn.PortraitInverse;
                        break;
                }

                SerialLog.E($"Current angle : {angle} ---> {orientation}");
            }

            return orientation;
        }

        private void OnDisplayRotated(bool isRotating, RotationDirectionTypes rotationDirection, float angle)
        {
            // Reduces the angle to its position within a 90 degree step, for example 135 gives
            // (135 + 90) % 90 = 45, and 90 gives 0. The value equals 45 only at the midpoints 45,
            // 135, 225 and 315 degrees, and the exact float comparison below fires only there.
            float relativeAngle = (angle + 90.0f) % 90.0f;

            StandardLog.I($"Screen angle : {angle} , Relative angle : {relativeAngle} , Rotation direction : {rotationDirection}");

            if (relativeAngle == 45.0f)
            {
                CheckOrientationChange(rotationDirection, angle);
            }

            // Forced-rendering toggles apply only while paused; orientation notifications above
            // are sent regardless.
            if (!IsPaused)
            {
                return;
            }

            // Forced rendering starts at the first midpoint of a rotation and the flag stops it
            // from being raised again during the same rotation.
            if (isRotating && !IsForcedRendering)
            {
                if (relativeAngle == 45.0f)
                {
                    // Rotating
                    ForcedRendering?.Invoke(true);
                    IsForcedRendering = true;
                }
            }

            // Turned off as soon as a callback reports that rotation has ended.
            if(!isRotating && IsForcedRendering)
            {
                ForcedRendering?.Invoke(false);
                IsForcedRendering = false;
            }
        }

        private async Task<bool> IsAmbientAppRunningAsync()
        {
            Task<IEnumerable<ApplicationRunningContext>> runningApps = ApplicationManager.GetRunningApplicationsAsync();
            IEnumerable<ApplicationRunningContext> list = await runningApps;

            bool ret = false;

            // Case-sensitive match on the application ID; the loop stops at the first match.
            foreach (var appContext in list)
            {
                if (appContext.ApplicationId.Equals(BrowserAppID))
                {
                    SerialLog.E($"BrowserApp(" + appContext.ApplicationId + ") is running");
                    ret = true;
                    break;
                }
            }

            SerialLog.E($"Is [{BrowserAppID}] running ? {ret}");

            return ret;
        }

        /// <summary>
        /// Maps the rotation midpoint angle and direction to the orientation being entered, for
        /// example 135 degrees clockwise gives Portrait and 135 counterclockwise gives
        /// LandscapeInverse. An Invalid direction or an angle that is not exactly one of the four
        /// midpoints returns without raising OrientationChanged.
        /// </summary>
        private void CheckOrientationChange(RotationDirectionTypes rotationDirection, float angle)
        {
            if (rotationDirection == RotationDirectionTypes.Invalid)
            {
                return;
            }

            string orientation = Definitions.Orientaiotn.PortraitInverse;

            if (rotationDirection == RotationDirectionTypes.Clockwise)
            {
                switch (angle)
                {
                    case 45:
                        orientation = Definitions.Orientaiotn.Landscape;
                        break;
                    case 135:
                        orientation = Definitions.Orientaiotn.Portrait;
                        break;
                    case 225:
                        orientation = Definitions.Orientaiotn.LandscapeInverse;
                        break;
                    case 315:
                        orientation = Definitions.Orientaiotn.PortraitInverse;
                        break;
                    default:
                        return;
                }
            }
            else if (rotationDirection == RotationDirectionTypes.Counterclockwise)
            {
                switch (angle)
                {
                    case 45:
                        orientation = Definitions.Orientaiotn.Portrait;
                        break;
                    case 135:
                        orientation = Definitions.Orientaiotn.LandscapeInverse;
                        break;
                    case 225:
                        orientation = Definitions.Orientaiotn.PortraitInverse;
                        break;
                    case 315:
                        orientation = Definitions.Orientaiotn.Landscape;
                        break;
                    default:
                        return;
                }
            }

            OrientationChanged?.Invoke(orientation);
        }
    }
}
