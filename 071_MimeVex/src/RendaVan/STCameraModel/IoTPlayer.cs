/*
 * Wraps a platform IoT camera player so that one camera stream can be created, prepared,
 * connected, played, captured and torn down. CreatePlayer must run first; it picks WebRTC or RTSP
 * and optional two-way audio from the streaming info. StartAsync then prepares the player, and the
 * player's state callbacks drive the rest: the RTSP path connects once the player is prepared, and
 * playback starts once it is connected. The WebRTC path instead sends an SDP offer through
 * WebRtcEvent and waits for ConnectWebRTC. The last reported state and mic status are kept in
 * fields and read later by capture and DestroyAsync.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.TV.Service.IoTPlayer;
using Tizen.TV.System;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;

namespace RendaVan.STCameraModel
{
    /// <summary>
    /// IoTPlayer class.
    /// </summary>
    internal class IoTPlayer : IIoTPlayerListener, IIoTPlayerAudioTalkbackListener, IIoTPlayerWebRtcListener
    {
        #region Fields

        /// <summary>
        /// Used to post UI-facing work (events, window key grabs) from player callback threads to
        /// the context's thread.
        /// </summary>
        private readonly TizenSynchronizationContext context;

        // An instance of IoTPlayerInterface
        private IIoTPlayer player = null;

        /// <summary>
        /// Streaming information of the camera.
        /// </summary>
        private readonly CameraStreamingUrlInfo playInfo;

        // Represents current IoTPlayer's state
        private IoTPlayerState playerState = IoTPlayerState.None;

        // Represents current IoTPlayerAudioTalkback's microphone state
        private IoTPlayerAudioTalkbackMicStatus micState;

        // BT voice moudle use the exclusive mode. device need to set the key as submit.
        private readonly string BTVoiceKey = "XF86BTVoice";

        // Vconf to check whether None ( = previous far-field) mode is enabled, or not
        private readonly string vconfDefaultVoiceAppId = "db/multi-assistant/default_assistant_appid";
        /// <summary>
        /// Holds a JSON object keyed by assistant app id; IsFarfield treats the value "on" for the
        /// current default app id as far-field enabled.
        /// </summary>
        private readonly string vconfFarfieldAssistant = "db/menu/voice/assistant_farfield";

        // App-Id of default VA
        private readonly string vconfAppIdAlexa = "com.quavilor.tv.alexa-client";
        /// <summary>
        /// Only these two app ids are checked in IsFarfield; any other default assistant means the
        /// default mic type.
        /// </summary>
        private readonly string vconfAppIdBixby = "org.tizen.voice-app";

        // An instance of Subject to notify whether IoTPlayerEventCapture is succeeded or not
        private readonly Subject<bool> captureImageSubject = new Subject<bool>();

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only stores its arguments; no player exists until CreatePlayer is called, and most other
        /// members dereference the player.
        /// </summary>
        public IoTPlayer(TizenSynchronizationContext context, CameraStreamingUrlInfo info)
        {
            this.context = context;
            this.playInfo = info;
        }

        #endregion Constructors

        #region Public Method Members

        /// <summary>
        /// Audio starts muted. Any exception from creation or setup is logged and reported through
        /// ErrorOccurred instead of being thrown, and player may already be assigned when that
        /// happens.
        /// </summary>
        public void CreatePlayer()
        {
            try
            {
                player = IoTPlayerFactory.Create();
                player.SetListener(this);

                player.SetAudioMute(true);
                if (playInfo.IsWebRTCSupported)
                {
                    Logger.Info("CreatePlayer " + playInfo.DeviceId + " => WebRTC");
                    player.SetWebRtc(
                        playInfo.WebRTCStatus.SupportedFeatures,
                        playInfo.WebRTCStatus.StunUrl,
                        playInfo.DeviceId,
                        playInfo.Is2WayTalkSupported);
                    player.SetWebRtcListener(this);
                }
                else
                {
                    Logger.Info("CreatePlayer " + playInfo.DeviceId + " => Rtsp");
                    player.SetRtspLowerTransport(IoTPlayerRtspLowerTransport.Auto);
                }

                // Runs after the transport is chosen; it returns at once when two-way talk is not
                // supported.
                PrepareAudioTalkback();
            }
            catch (Exception ex)
            {
                Logger.Error("CreatePlayer Failed => " + ex.Message);
                this.ErrorOccurred?.Invoke(ex.Message);
            }
        }

        private void PrepareAudioTalkback()
        {
            if (!playInfo.Is2WayTalkSupported)
            {
                Logger.Info("AudioTalkback NotSupport");
                return;
            }

            player.SetAudioTalkbackSupport(IoTPlayerAudioTalkbackSupportType.Support);
            Logger.Info("AudioTalkback Support");

            IoTPlayerAudioTalkbackMicType micType = IoTPlayerAudioTalkbackMicType.Default;
            if (IsFarfield())
            {
                micType = IoTPlayerAudioTalkbackMicType.Farfield;
            }
            player.SetAudioTalkbackMicType(micType);
            Logger.Info(string.Format("AudioTalkbackMicType = {0}", micType));

            // The talkback listener is registered only here, which is why DestroyAsync unsets it
            // only when two-way talk is supported.
            player.SetAudioTalkbackListener(this);
        }

        // Returns "true" if FarField is the current setting
        private bool IsFarfield()
        {
            string appId = Vconf.GetString(vconfDefaultVoiceAppId);
            string farfieldConfigs = Vconf.GetString(vconfFarfieldAssistant);

            // Example: if the default app id is one of the two listed ids and the far-field JSON
            // maps that id to "on", the result is true and talkback uses the far-field mic.
            if (appId.Equals(vconfAppIdBixby) || appId.Equals(vconfAppIdAlexa))
            {
                try
                {
                    // When the id has no entry, the indexer yields null and ToString throws; the
                    // catch below turns that, and any parse error, into false.
                    if (JObject.Parse(farfieldConfigs)[appId].ToString().Equals("on"))
                    {
                        return true;
                    }
                }
                catch (Exception e)
                {
                    Logger.Error("Exception: " + e.Message);
                    return false;
                }
            }

            return false;
        }

        public async Task StartAsync(CancellationToken ct, bool isFull)
        {
            Logger.Start();
            try
            {
                // The blocking Prepare runs on a worker task. Passing ct means a token cancelled
                // before the task starts also ends in OperationCanceledException, and the catch
                // below swallows it.
                await Task.Factory.StartNew(() =>
                {
                    Logger.Start("in Task");

                    if (player == null)
                    {
                        return;
                    }

                    // Precedence is Full over Conference over Viewer. For example, two-way talk
                    // with isFull false gives Conference, and isFull true always gives Full.
                    IoTPlayerMode playerMode = IoTPlayerMode.Viewer;
                    if (playInfo.Is2WayTalkSupported)
                    {
                        playerMode = IoTPlayerMode.Conference;
                    }

                    if (isFull)
                    {
                        playerMode = IoTPlayerMode.Full;
                    }
                    Logger.Info(string.Format("Start Prepare => {0}", playerMode));

                    player.Prepare(playerMode);
                    // Cancellation is checked only after Prepare returns, so a prepare already
                    // under way is not interrupted.
                    ct.ThrowIfCancellationRequested();
                }, ct);
            }
            catch (OperationCanceledException)
            {
                Logger.Error("Canceled");
            }
        }

        public IVideoWindowControl GetVideoWindowControl()
        {
            return player?.GetVideoWindowControl();
        }

        public void UpdatePosition(RotationType rotationType)
        {
            // The rotation starts at Angle0, so an unlisted RotationType falls back to no
            // rotation. Note that RotateType90 maps to 270 and RotateType270 to 90.
            IoTPlayerDisplayRotationAngle ioTPlayerRotationAngle = IoTPlayerDisplayRotationAngle.Angle0;
            switch (rotationType)
            {
                case RotationType.None:
                    ioTPlayerRotationAngle = IoTPlayerDisplayRotationAngle.Angle0;
                    break;
                case RotationType.RotateType270:
                    ioTPlayerRotationAngle = IoTPlayerDisplayRotationAngle.Angle90;
                    break;
                case RotationType.RotateType90:
                    ioTPlayerRotationAngle = IoTPlayerDisplayRotationAngle.Angle270;
                    break;
                case RotationType.RotateType180:
                    ioTPlayerRotationAngle = IoTPlayerDisplayRotationAngle.Angle180;
                    break;
            }

            // Needs a created player; the call is made even when the angle stays at Angle0.
            player.SetDisplayRotation(ioTPlayerRotationAngle);
            Logger.Error(string.Format("ioTPlayer.SetDisplayRotation : {0}", ioTPlayerRotationAngle));
        }

        /// <summary>
        /// Declared async void, so callers cannot await teardown or observe its exceptions. The
        /// work runs on a worker task.
        /// </summary>
        public async void DestroyAsync()
        {
            await Task.Factory.StartNew(() =>
             {
                 Logger.Info("Player DestroyAsync");
                 if (player == null)
                 {
                     return;
                 }
                 if (playInfo.IsWebRTCSupported == true)
                 {
                     // Signals the end of the WebRTC session using the uuid of the last SDP offer,
                     // which may be null if no offer was ever made.
                     WebRtcEvent?.Invoke(WebRtcEventType.End, playInfo.DeviceId, SdpOfferUuid);
                 }

                 // Releases the voice key only if the last reported mic status was Enabled,
                 // undoing the grab made in ProcessMicStatusEvent.
                 if (micState == IoTPlayerAudioTalkbackMicStatus.Enabled)
                 {
                     context.Post((object noParameter) =>
                     {
                         Logger.Info("Voice Key Exclusive => Set to UnGrab");
                         TVWindow.UnGrabKey(Window.Instance, BTVoiceKey, TVKeyGrabModes.Exclusive);
                     }, null);
                 }

                 if (playInfo.Is2WayTalkSupported)
                 {
                     player.UnsetAudioTalkbackListener();
                 }
                 // Listeners are removed before disconnecting, so teardown does not raise further
                 // state callbacks into this object.
                 player.UnsetListener();

                 // Uses the last state stored by ProcessStateEvent: connected, playing or error
                 // states need both Disconnect and Unprepare, prepared or ready states need only
                 // Unprepare, and any other state goes straight to Dispose.
                 switch (playerState)
                 {
                     case IoTPlayerState.Connected:
                     case IoTPlayerState.Playing:
                     case IoTPlayerState.Error:
                         player.Disconnect();
                         player.Unprepare();
                         break;
                     case IoTPlayerState.Prepared:
                     case IoTPlayerState.Ready:
                         player.Unprepare();
                         break;
                 }

                 player.Dispose();
                 player = null;
             });
        }

        #endregion Public Method Members

        #region Protected, Private Method Members

        #region Methods from the IIoTPlayerListener

        // The IoTPlayer's state has been changed.
        public void ProcessStateEvent(IIoTPlayer player, IoTPlayerState state, IoTPlayerError error)
        {
            Logger.Info(string.Format("state : {0} error : {1} (ThreadNum : {2})",
                state, error, Thread.CurrentThread.ManagedThreadId));
            // The state is stored before the error check, so an error state is still recorded for
            // DestroyAsync and the capture checks.
            this.playerState = state;

            // Check error
            if (error != IoTPlayerError.None)
            {
                // Errors are reported on the callback thread, not posted to the context, and stop
                // the state dispatch below.
                this.ErrorOccurred?.Invoke(error.ToString());
                return;
            }

            switch (state)
            {
                case IoTPlayerState.None:
                case IoTPlayerState.Null:
                    Logger.Info("None/Null");
                    break;
                case IoTPlayerState.Prepared:
                    // Each successful stage leads into the next: Prepared connects (RTSP),
                    // Connected starts playback, and Playing raises the Playing event.
                    OnPrepared(player, error);
                    break;
                case IoTPlayerState.Connected:
                    OnConnected(player, error);
                    break;
                case IoTPlayerState.Playing:
                    OnPlaying(player, error);
                    break;
                default:
                    break;
            }
        }

        // IoTPlayer.Prepare() called.
        private void OnPrepared(IIoTPlayer player, IoTPlayerError error)
        {
            Logger.Debug("Prepare done.");
            try
            {
                // On the WebRTC path nothing happens here; the connection is made later in
                // ConnectWebRTC.
                if (playInfo.IsWebRTCSupported == false)
                {
                    // Insert 'AccessToken' to connect url.
                    string connectionUrl = playInfo?.StreamingUrl;
                    if (connectionUrl.IsNullOrEmpty())
                    {
                        throw new Exception("StreamingUrl is null");
                    }

                    if (!playInfo.AccessToken.IsNullOrEmpty())
                    {
                        string searchString = "://";
                        int pos = playInfo.StreamingUrl.IndexOf(searchString);
                        if (pos != -1)
                        {
                            pos += searchString.Length;
                            connectionUrl = playInfo.StreamingUrl.Insert(pos, "ignored:" + playInfo.AccessToken + "@");
                        }
                    }

                    Logger.Info("Request Connect using this uri : " + playInfo.StreamingUrl);
                    player.Connect(connectionUrl);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                // On failure the player is unprepared, and the error is posted to the context
                // rather than raised on the callback thread.
                player.Unprepare();

                context.Post((object d) =>
                {
                    ErrorOccurred?.Invoke(error.ToString());
                }, null);
            }
        }

        // IoTPlayer.Connect() called.
        private void OnConnected(IIoTPlayer player, IoTPlayerError error)
        {
            Logger.Debug("Connect done.");

            // Connected is raised before Start on the context thread, so handlers can set up the
            // screen before playback begins. A Start failure is only logged.
            context.Post((object noParameter) =>
            {
                Connected?.Invoke();

                // Command to start. (After setting screen size)
                try
                {
                    player.Start();
                }
                catch (Exception e)
                {
                    Logger.Error(string.Format("Failed to start : {0}", e));
                }
            }, null);
        }

        // IoTPlayer is playing.
        private void OnPlaying(IIoTPlayer player, IoTPlayerError error)
        {
            context.Post((object noParameter) =>
            {
                Playing?.Invoke();
            }, null);
        }

        // An event reported by the IoTPlayer player
        public void ProcessEvent(IIoTPlayer player, IoTPlayerEvent ev)
        {
            Logger.Info(string.Format("IoTPlayerEvent : {0}", ev));

            // Call Rx
            if (ev == IoTPlayerEvent.CAPTURE)
            {
                // Completes the wait set up by CaptureImageAsync; the Subject keeps no history, so
                // only subscribers already waiting receive it.
                captureImageSubject.OnNext(true);
            }
        }

        // Whether the mic is enable or not.
        public void ChangeMicState(bool isMicEnable)
        {
            Logger.Info(string.Format("AudioTalkback : Mic = {0}", isMicEnable));
            // Needs a created player with talkback prepared; the resulting mic status is expected
            // back through ProcessMicStatusEvent.
            player.EnableAudioTalkback(isMicEnable ? IoTPlayerAudioTalkbackEnableType.Enable : IoTPlayerAudioTalkbackEnableType.Disable);
        }

        // Notify the status of the mic to Explicit Key
        public void ProcessMicStatusEvent(IIoTPlayer player, IoTPlayerAudioTalkbackMicStatus micStatus)
        {
            // Stored for DestroyAsync, which must ungrab the key if the mic is still enabled at
            // teardown.
            this.micState = micStatus;
            Logger.Info(string.Format("micStatus = {0}", micState));

            switch (micState)
            {

                case IoTPlayerAudioTalkbackMicStatus.Enabled:
                    // While the mic is on, the voice key is grabbed exclusively. The grab is
                    // posted to the context so it runs on that thread rather than the player
                    // callback thread.
                    context.Post((object noParameter) =>
                    {
                        Logger.Info("Voice Key Grab : Exclusive");
                        TVWindow.GrabKey(Window.Instance, BTVoiceKey, TVKeyGrabModes.Exclusive);
                    }, null);
                    break;

                case IoTPlayerAudioTalkbackMicStatus.Invalid:
                case IoTPlayerAudioTalkbackMicStatus.Disabled:
                    context.Post((object noParameter) =>
                    {
                        Logger.Info("Voice Key UnGrab : Exclusive");
                        TVWindow.UnGrabKey(Window.Instance, BTVoiceKey, TVKeyGrabModes.Exclusive);
                    }, null);
                    break;

                default:
                    // Other statuses change neither the stored state nor the key grab beyond the
                    // assignment above.
                    return;
            }
        }

        #endregion Methods from the IIoTPlayerListener

        #region Methods from the IIoTPlayerWebRtcListener

        public string SdpOfferUuid { get; set; }

        public void ProcessWebRtcSdpOfferEvent(IIoTPlayer player, string id, string sdpOffer)
        {
            Logger.Info("Name [" + playInfo.DeviceId + "]");
            Logger.Info(", sdpOffer [" + sdpOffer + "]");
            // A fresh uuid is made for each offer; ConnectWebRTC accepts only an answer carrying
            // this id.
            SdpOfferUuid = Guid.NewGuid().ToString();
            Logger.Info(", sdpOffer [" + SdpOfferUuid + "]");

            // Sent as "uuid,sdp". For example, uuid "u1" and offer "v=0..." give "u1,v=0...", so
            // the receiver splits at the first comma.
            string dataset = SdpOfferUuid + "," + sdpOffer;
            WebRtcEvent?.Invoke(WebRtcEventType.SdpOffer, playInfo.DeviceId, dataset);
        }

        public void ProcessWebRtcEndEvent(IIoTPlayer player, string id)
        {
            Logger.Info("EndWebRtc : id [" + id + "]");
        }

        public void ConnectWebRTC(string result)
        {
            Logger.Start();
            var sdpAnswer = string.Empty;
            try
            {
                var sdpJSon = JObject.Parse(result);
                // Expects JSON shaped as {"value":{"id":...,"sdp":...}}. Only JSON reader errors
                // are caught, so a missing value or id key throws out of this method.
                if (sdpJSon["value"]["id"].ToString() == SdpOfferUuid)
                {
                    sdpAnswer = sdpJSon["value"]["sdp"].ToString();
                    Logger.Info("_SdpAnswer: " + sdpAnswer);
                }
            }
            catch (Newtonsoft.Json.JsonReaderException e)
            {
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
            }

            // When the id does not match or parsing fails, sdpAnswer stays empty, and that empty
            // string is what is passed to both calls.
            player.SetWebRtcSdpAnswer(sdpAnswer);
            player.Connect(sdpAnswer);
        }
        #endregion Methods from the IIoTPlayerWebRtcListener

        #endregion Protected, Private Method Members

        #region Events

        public event Action Connected;
        public event Action Playing;
        /// <summary>
        /// Carries either an exception message or an IoTPlayerError name, depending on where the
        /// failure arose.
        /// </summary>
        public event Action<string> ErrorOccurred;
        /// <summary>
        /// Arguments are the event type, the device id, and a payload: the "uuid,sdp" text for
        /// SdpOffer or the offer uuid for End.
        /// </summary>
        public event Action<WebRtcEventType, string, string> WebRtcEvent;

        #endregion Events

        #region Properties

        public IntPtr Handle
        {
            // Reads the live player, so it is only valid between CreatePlayer and the end of
            // DestroyAsync.
            get { return player.Handle; }
        }

        public Type Type
        {
            get { return player.GetType(); }
        }

        #endregion Properties

        public enum WebRtcEventType
        {
            SdpOffer,
            End
        }

        /// <summary>
        /// Returns (false, empty) at once unless the last reported state is Playing.
        /// </summary>
        public async Task<(bool, string)> CaptureImageAsync(string filename)
        {
            if (playerState != IoTPlayerState.Playing)
            {
                return (false, string.Empty);
            }

            // Subscribes before CaptureImage is called, because the Subject is hot and a capture
            // event raised during the call would otherwise be missed; ToTask starts the
            // subscription here.
            var imageResult = captureImageSubject.Select(result =>
            {
                if (result == true)
                {
                    Logger.Info("CaptureAsync Success");
                    // The returned path adds ".jpg" to the name passed to the player. For example,
                    // "snap" is captured as "/tmp/snap" and reported as "/tmp/snap.jpg".
                    return (true, "/tmp/" + filename + ".jpg");
                }
                else
                {
                    Logger.Error("CaptureAsync Failed");
                    return (false, string.Empty);
                }
            }).FirstAsync().ToTask();

            try
            {
                // On rejection or an exception, the pending capture task is left waiting and is
                // not awaited.
                if (player.CaptureImage("/tmp/" + filename) == false)
                {
                    Logger.Error("CaptureAsync Failed");
                    return (false, string.Empty);
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
                return (false, string.Empty);
            }

            Logger.Info("CaptureAsync the image");
            return await imageResult;
        }

        /// <summary>
        /// Fire-and-forget variant: it names the file after the device id and does not wait for the
        /// capture event, which still reaches the Subject through ProcessEvent.
        /// </summary>
        public void CaptureImage()
        {
            if (playerState != IoTPlayerState.Playing)
            {
                return;
            }

            try
            {
                if (player.CaptureImage("/tmp/" + playInfo.DeviceId) == false)
                {
                    Logger.Info("CaptureAsync Failed");
                }
                else
                {
                    Logger.Info("CaptureAsync the image");
                }
            }
            catch (Exception e)
            {
                Logger.Fatal(e.Message);
            }
        }
    }
}
