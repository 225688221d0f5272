/*
 * Shows a camera stream from an IoTPlayer inside a mask layout that fills its parent.
 * CreateIoTPlayaer builds the player and hooks its events, and StartAsync then binds the player to
 * the app window and starts playback. When the player connects, a hidden VideoCanvasView is added,
 * and it is shown once playback begins, with Playing raised on the context. For WebRTC streams,
 * the player's SDP offer and end events are sent as commands through the SmartThings view model,
 * and an SDP answer is passed back to the player. Dispose unhooks the window resize handler, tears
 * down the player and view, and ends any pending command subscriptions.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using VideoCanvasView = Tizen.TV.NUI.VideoCanvasView;
using Tizen.TV.FLUX.Component;
using RendaVan.STCameraModel;
using RendaVan.STViewModel;
using RendaVan.Common;
using Tizen.TV.Service.CoBA.Common;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using static Tizen.NUI.Window;

namespace MimeVex.STComponent.CustomCard
{
    public class CustomVideoCanvas : Layout, IDisposable
    {
        /// <summary>
        /// Context that Playing, ErrorOccurred and WebRTC command results are delivered on.
        /// </summary>
        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Holds the WebRTC command subscriptions so that Dispose(true) ends any that are still
        /// pending.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        private bool disposedValue;
        private IoTPlayer player;
        /// <summary>
        /// Created anew on each StartAsync and cancelled and disposed in RemovePlayer.
        /// </summary>
        private CancellationTokenSource playCts;
        private View videoView;
        public event Action Playing;
        public event Action ErrorOccurred;
        public CustomVideoCanvas(TizenSynchronizationContext context) : base(LayoutTypes.MaskLayout)
        {
            this.context = context;
            UnitSize = new UnitSize(96, 56);
            HeightResizePolicy = ResizePolicyType.FillToParent;
            WidthResizePolicy = ResizePolicyType.FillToParent;
            // Unsubscribed in Dispose.
            Window.Instance.Resized += OnWindowResized;
        }

        private void OnWindowResized(object sender, ResizedEventArgs e)
        {
            Logger.Start();
            Logger.Info($"WindowResized, width={e.WindowSize.Width}, height={e.WindowSize.Height}");
            // Reapplies the rotation for the current orientation after a resize, and does nothing
            // before a player exists.
            player?.UpdatePosition(ConvertRotationType(Window.Instance.GetCurrentOrientation()));
        }

        /// <summary>
        /// Must run before StartAsync, ChangeMicState or capture, which read player. The WebRTC
        /// handler is attached only when the stream info reports WebRTC support.
        /// </summary>
        public void CreateIoTPlayaer(CameraStreamingUrlInfo info)
        {
            Logger.Info("CreateIoTPlayaer");
            player = new IoTPlayer(context, info);

            player.Connected += OnPlayerConnected;
            player.Playing += OnPlayerPlaying;
            player.ErrorOccurred += OnPlayerErrorOccurred;
            if (info.IsWebRTCSupported)
            {
                player.WebRtcEvent += OnPlayerWebRtcEvent;
            }

            player.CreatePlayer();
        }

        private void OnPlayerWebRtcEvent(IoTPlayer.WebRtcEventType eventType, string cameraId, string data)
        {
            // Event types other than SdpOffer and End leave the command empty, so the result
            // handler matches neither branch and only logs.
            string command = string.Empty;
            switch (eventType)
            {
                case IoTPlayer.WebRtcEventType.SdpOffer:
                    command = "sdpOffer";
                    break;
                case IoTPlayer.WebRtcEventType.End:
                    command = "end";
                    break;
                default:
                    break;
            }

            ExecuteWebRTCCommand(command, cameraId, data);
            return;
        }

        private void ExecuteWebRTCCommand(string command, string cameraId, string data)
        {
            // The task is wrapped as an observable and observed on the context, so the handler
            // runs there. For sdpOffer, Item1 marks success and Item2 is the payload handed to
            // ConnectWebRTC, while a failure raises ErrorOccurred instead.
            disposeBag.Add(SmartThingsViewModel.GetInstance(false).ExecuteWebRTCCommandAsync(cameraId, command, data)
                .ToObservable()
                .ObserveOn(context)
                .Subscribe(
                    result =>
                    {
                        Logger.Info($"command: {command}, result: {result}");

                        if (command.Equals("sdpOffer"))
                        {
                            if (result.Item1)
                            {
                                player?.ConnectWebRTC(result.Item2);
                            }
                            else
                            {
                                ErrorOccurred?.Invoke();
                            }
                        }
                        else if (command.Equals("end"))
                        {
                            Logger.Info($"result: {result}");
                        }
                    }));
        }


        /// <summary>
        /// The disposedValue flag makes repeated calls dispose the bag only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Resize is unhooked before the player is removed, so a late resize cannot reach a
            // player that is being torn down.
            Window.Instance.Resized -= OnWindowResized;
            RemovePlayer();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task<(bool, string)> CaptureAsync(string imagename)
        {
            Logger.Info("CaptureAsync Start");
            // With no player, capture reports (false, empty string) rather than throwing.
            if (player == null)
                return await Task.FromResult((false, string.Empty));

            return await player.CaptureImageAsync(imagename);
        }

        private void OnPlayerErrorOccurred(string reason)
        {
            Logger.Info("Play Failed => " + reason);
            // Posted so that subscribers run on the context, not on the player's callback thread.
            context.Post(d => ErrorOccurred?.Invoke(), null);
        }

        public async void StartAsync(bool isFull = true)
        {
            Logger.Error("Start");
            // Returns early when the player has no video window control yet, leaving playback
            // unstarted.
            if (player.GetVideoWindowControl() == null)
            {
                return;
            }
            await Task.Factory.StartNew(() =>
            {
                // On a task-pool thread, the video window is bound to this app window's handle and
                // the rotation is set before playback starts with a fresh token. The player's
                // start is not awaited inside the task.
                player?.GetVideoWindowControl().SetEcoreWindowHandle(TVWindow.GetWindowHandle(Window.Instance));
                player?.UpdatePosition(ConvertRotationType(Window.Instance.GetCurrentOrientation()));
                playCts = new CancellationTokenSource();
                player?.StartAsync(playCts.Token, isFull).ConfigureAwait(false);
            });
        }

        private RotationType ConvertRotationType(WindowOrientation orientation)
        {
            // For example, Portrait maps to RotateType90 and PortraitInverse to RotateType270,
            // while Landscape and any unlisted value map to None.
            switch (orientation)
            {
                case WindowOrientation.Portrait:
                    return RotationType.RotateType90;
                case WindowOrientation.LandscapeInverse:
                    return RotationType.RotateType180;
                case WindowOrientation.PortraitInverse:
                    return RotationType.RotateType270;
                case WindowOrientation.Landscape: // default
                default:
                    return RotationType.None;
            }
        }

        private void OnPlayerConnected()
        {
            Logger.Start();
            // The canvas is added hidden on connect, so nothing appears until OnPlayerPlaying
            // shows it.
            var canvasView = new VideoCanvasView();
            canvasView.SetPlayer(player?.GetVideoWindowControl());
            videoView = canvasView;
            videoView.WidthResizePolicy = ResizePolicyType.FillToParent;
            videoView.HeightResizePolicy = ResizePolicyType.FillToParent;
            videoView.Hide();
            Add(videoView);
        }

        private void OnPlayerPlaying()
        {
            context.Post(d => Playing?.Invoke(), null);

            // Re-adds the view if it has been unparented since connect.
            if (videoView?.GetParent() == null)
            {
                Add(videoView);
            }

            videoView?.Show();
        }

        public void ChangeMicState(bool isMicEnable)
        {
            player.ChangeMicState(isMicEnable);
        }

        /// <summary>
        /// Cancels the play token and frees the view first, then detaches the player's handlers
        /// before DestroyAsync, so later player events no longer reach this instance.
        /// </summary>
        private void RemovePlayer()
        {
            Logger.Info("Destroy Player");
            playCts?.Cancel();
            playCts?.Dispose();
            playCts = null;
            videoView?.Unparent();
            videoView?.Dispose();
            videoView = null;
            if (player != null)
            {
                player.Connected -= OnPlayerConnected;
                player.Playing -= OnPlayerPlaying;
                player.ErrorOccurred -= OnPlayerErrorOccurred;
                player.DestroyAsync();
                player = null;
            }
        }
    }
}
