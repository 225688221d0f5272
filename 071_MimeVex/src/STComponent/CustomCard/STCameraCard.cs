/*
 * Implements a camera device card for a dynamic list that mirrors a bound device view model into
 * named child elements and switches between a live video canvas and a captured thumbnail as focus
 * moves. On focus gain, for an online device with network available, it asks the view model for
 * streaming, creates a video canvas and shows a loading spinner. A later CameraStreamingUrl change
 * handled in OnPropertyChanged builds the player on that canvas and starts it. On focus loss it
 * captures a frame on a new thread, handles the result on the stored synchronization context and,
 * if focus went elsewhere, disposes the canvas and shows the captured file. Video, captureRequest
 * and dataContext are the shared state these handlers coordinate through.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using System.IO;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Collections.Generic;
using Tizen.NUI.Scene3D;
using System.Reactive;
using ZenlaLix.Common;
using MimeVex.Utility;
using MimeVex.ExtraService;
using ZenlaLix.Enum.Things;
using MimeVex.STComponent.DynamicList.Card;
using System.ComponentModel;
using MimeVex.STComponent.DynamicList.ViewModel;
using AppCoreData = ZenlaLix.AppCoreData;

namespace MimeVex.STComponent.CustomCard
{
    /// <summary>
    /// The class of camera card that shows the device's name, state and icon,
    /// plays the camera streaming while focused and shows a captured thumbnail otherwise.
    /// </summary>
    /// <seealso cref="SmartThingsApp.STComponent.DynamicList.Card.IDynamicCard"/>
    internal class STCameraCard : STRoundedCard, IDynamicCard
    {
        /// <summary>
        /// Video canvas that plays the streaming of the camera device.
        /// </summary>
        public CustomVideoCanvas Video;

        /// <summary>
        /// Device data bound to this card.
        /// </summary>
        private IDynamicItemViewModel dataContext;

        /// <summary>
        /// Set at the end of the constructor; the RoomName setter writes text only when this is
        /// true.
        /// </summary>
        private bool isFavorite;

        /// <summary>
        /// Passed to each new video canvas and used as the ObserveOn target so capture results are
        /// handled through it.
        /// </summary>
        private TizenSynchronizationContext context;
        /// <summary>
        /// Subscription for the pending thumbnail capture. It is disposed before a new capture
        /// starts, after a result is handled, and in Dispose, so at most one capture result is
        /// acted on.
        /// </summary>
        private IDisposable captureRequest;
        /// <summary>
        /// Gets or sets room name text.
        /// </summary>
        public string RoomName
        {
            get
            {
                return (this.GetElement("roomName") as TextBox)?.Text ?? string.Empty;
            }

            set
            {
                // Non-favorite cards ignore the value; the getter still returns whatever text the
                // element holds.
                if (isFavorite == true)
                {
                    if (this.GetElement("roomName") is TextBox textbox)
                    {
                        textbox.Text = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets device name text.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return (this.GetElement("deviceName") as TextBox)?.Text ?? string.Empty;
            }

            set
            {
                if (this.GetElement("deviceName") is TextBox textbox)
                {
                    textbox.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets device state text.
        /// </summary>
        public string DeviceState
        {
            get
            {
                return (this.GetElement("deviceStatus") as TextBox)?.Text ?? string.Empty;
            }

            set
            {
                if (this.GetElement("deviceStatus") is TextBox textbox)
                {
                    // The displayed text is the value passed through TextTool.UpdateStateText, so
                    // the getter returns that converted text rather than the raw value set.
                    textbox.Text = TextTool.UpdateStateText(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets device state text color
        /// </summary>
        public string DeviceStateColorPreset
        {
            get
            {
                // Reads the preset of the TextColor theme entry; returns an empty string when no
                // TextBox named deviceStatus is found.
                return (this.GetElement("deviceStatus") as TextBox)?.ThemeColor["TextColor"].ColorPreset ?? string.Empty;
            }

            set
            {
                if (this.GetElement("deviceStatus") is TextBox textbox)
                {
                    textbox.ThemeColor["TextColor"].ColorPreset = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets device icon resource URL Path.
        /// </summary>
        public string DeviceIconUrl
        {
            get
            {
                // The Lottie view is a child named deviceAnimation inside the deviceIcon element;
                // if either lookup fails the getter returns an empty string.
                return ((this.GetElement("deviceIcon")?.FindChildByName("deviceAnimation") as LottieAnimationView)?.ResourceUrl) ?? string.Empty;
            }

            set
            {
                if (this.GetElement("deviceIcon")?.FindChildByName("deviceAnimation") is LottieAnimationView view)
                {
                    view.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets error icon resource URL Path.
        /// </summary>
        public string ErrorIconUrl
        {
            get
            {
                return (this.GetElement("errorIcon") as ImageBox)?.ResourceUrl ?? string.Empty;
            }

            set
            {
                if (this.GetElement("errorIcon") is ImageBox imageBox)
                {
                    imageBox.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// Each of these accessors looks the element up by name on every access and yields null
        /// when it is absent or of another type.
        /// </summary>
        public ImageBox ErrorIcon => this.GetElement("errorIcon") as ImageBox;
        private Loading LoadingIcon => this.GetElement("loading") as Loading;
        private ImageBox NoThumbnail => this.GetElement("noThumbnail") as ImageBox;
        private LottieAnimationView IconAnimation => this.GetElement("deviceIcon").FindChildByName("deviceAnimation") as LottieAnimationView;
        private Layout InfoArea => this.GetElement("InfoArea") as Layout;
        private Layout VideoArea => this.GetElement("VideoArea") as Layout;
        /// <summary>
        /// Setting goes through BindData so PropertyChanged handlers move from the old view model
        /// to the new one; the getter returns the stored field.
        /// </summary>
        public IDynamicItemViewModel DataContext { get => dataContext; set => this.BindData(value); }

        static STCameraCard()
        {
            // Registers the preset under the name the instance constructor passes to its base, and
            // runs before the first instance is built.
            PresetManager.RegisterPreset("C_STCard_Camera", typeof(Presets.STCameraCardPreset));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="STCameraCard"/> custom card class.
        /// </summary>
        public STCameraCard(TizenSynchronizationContext context, bool isFavorite = false) : base("C_STCard_Camera", STRoundedCard.RoundedGroup.SvcCard)
        {
            // Stored before any call that could create a video canvas, because both the canvas and
            // the capture callback use it.
            this.context = context;

            base.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_SmartThings_PlaneCard";
            this.UnitSize = Style.BigCard.Size;
            this.Focusable = true;

            // A new card starts with the loading spinner, error icon and no-thumbnail placeholder
            // all hidden.
            this.HideLoading();
            this.HideDisconnectedIcon();
            this.HideNoThumbNail();

            this.FocusGained += this.OnFocusGained;
            this.FocusLost += this.OnFocusLost;

            this.UpdateLayout();

            this.isFavorite = isFavorite;
        }

        /// <summary>
        /// Runs when the canvas reports playback; the live video replaces the thumbnail and the
        /// info overlay.
        /// </summary>
        private void OnVideoPlaying()
        {
            Logger.Start();

            this.HideThumbNail();
            this.HideLoading();
            this.HideInfo();
            this.UpdateLayout();
        }

        /// <summary>
        /// Restores info and the placeholder and destroys the canvas, so that Video becomes null
        /// and the next focus gain builds a new one.
        /// </summary>
        private void OnVideoErrorOccurred()
        {
            Logger.Start();

            this.HideLoading();
            this.ShowInfo();
            this.ShowNoThumbNail();
            this.DestroyVideoCanvas();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();
            // With no network the handler returns at once, skipping the streaming setup and the
            // TTS announcement at the end.
            if (RendaVan.Common.CommonUtility.IsNetworkAvailable() == false)
            {
                Logger.Error("Network is not available.");
                return;
            }
            if (DataContext is ViewModels.Items.CommonDeviceViewModel vm)
            {
                this.RaiseComponentLayoutToTop();
                // Only an online device starts streaming; other devices still get the TTS
                // announcement below.
                if (vm.Data is AppCoreData.Device device && device.CloudDeviceStatus == CloudDeviceStatus.Online)
                {
                    // Streaming starts only once OnPropertyChanged sees a CameraStreamingUrl
                    // change; it calls the player through Video?., so the canvas created below
                    // must still exist at that point.
                    vm.RequestCameraStreaming();
                    this.HideNoThumbNail();

                    // The loading spinner is not shown while the error icon is visible.
                    if (this.ErrorIcon.Visibility == false)
                    {
                        this.ShowLoading();
                    }

                    // Reuses a canvas that RemoveVideo detached but kept, and builds a new one
                    // only when Video is null.
                    CreateVideoCanvas();
                    Logger.Debug("Added Video");
                    this.VideoArea?.Add(this.Video);
                    this.UpdateLayout();
                }
            }

            // Announces the name and state separated by two spaces, whether or not streaming was
            // started.
            TtsService.Instance.Play(DeviceName + "  " + DeviceState);
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            Logger.Start();
            if (RendaVan.Common.CommonUtility.IsNetworkAvailable() == false)
            {
                Logger.Error("Network is not available.");
                return;
            }
            if (DataContext is ViewModels.Items.CommonDeviceViewModel vm)
            {
                this.HideLoading();
                this.ShowInfo();

                // With no canvas there is nothing to capture, so only the info area is restored.
                if (this.Video == null)
                {
                    Logger.Info("No video area is attached");
                    return;
                }

                // Kept in a local so the callback disposes the canvas this capture ran on, even if
                // Video is replaced before it completes.
                CustomVideoCanvas currentVideo = this.Video;

                // Cancels an earlier capture still in flight so only the most recent focus loss
                // produces a thumbnail.
                this.captureRequest?.Dispose();
                // The result tuple carries a success flag in Item1 and the captured file path in
                // Item2; the capture is subscribed on a new thread and observed on the stored
                // context.
                this.captureRequest = currentVideo.CaptureAsync(vm.Data.DeviceId)
                    .ToObservable()
                    .SubscribeOn(new System.Reactive.Concurrency.NewThreadScheduler())
                    .ObserveOn(context)
                    .Subscribe((c) =>
                        {
                            // If focus has come back to this card before the capture finishes, the
                            // canvas is kept and no thumbnail is applied.
                            if (FocusManager.Instance.GetCurrentFocusView() != this)
                            {
                                Logger.Info("CurrentFocus was changed");
                                this.DestroyVideoCanvas();

                                currentVideo.Dispose();
                                currentVideo = null;

                                Logger.Info($"Thumbnail image capture: [{c.Item1}] [{c.Item2}]");
                                // On failure the current thumbnail or placeholder is left as it
                                // is; a reported path that does not exist shows the placeholder
                                // instead.
                                if (!c.Item1)
                                {
                                    Logger.Debug("Failed to capture");
                                }
                                else if (File.Exists(c.Item2))
                                {
                                    Logger.Debug("File exist: [" + c.Item2 + "]");
                                    this.SetThumbNail(c.Item2);
                                }
                                else
                                {
                                    Logger.Debug("File not exist: [" + c.Item2 + "]");
                                    this.ShowNoThumbNail();
                                }
                            }
                            else
                            {
                                Logger.Info("CurrentFocus is this -> No need to show thumbnail");
                            }

                            // The subscription clears itself after handling one result, so Dispose
                            // and the next focus loss find nothing pending.
                            this.captureRequest?.Dispose();
                            this.captureRequest = null;
                        });

                // Detaches the canvas from VideoArea right after the capture starts but keeps the
                // Video reference; the capture callback disposes the canvas later if focus has
                // moved away.
                this.RemoveVideo();
            }
        }
        /// <summary>
        /// Idempotent: event handlers are attached only when a new canvas is built, so they are
        /// never subscribed twice to the same canvas.
        /// </summary>
        private void CreateVideoCanvas()
        {
            Logger.Start();
            if (this.Video == null)
            {
                this.Video = new CustomVideoCanvas(context)
                {
                    Name = "video",
                };

                this.Video.Playing += this.OnVideoPlaying;
                this.Video.ErrorOccurred += this.OnVideoErrorOccurred;
            }
        }

        /// <summary>
        /// Detaches, disposes and clears Video; after this CreateVideoCanvas will build a fresh
        /// canvas.
        /// </summary>
        public void DestroyVideoCanvas()
        {
            Logger.Start();
            if (this.Video != null)
            {
                this.VideoArea?.Remove(this.Video);
                this.Video.Dispose();
                this.Video = null;
            }
        }

        /// <summary>
        /// Unlike DestroyVideoCanvas, this keeps Video alive and referenced so a later focus gain
        /// can re-add the same canvas.
        /// </summary>
        private void RemoveVideo()
        {
            Logger.Start();
            if (this.Video != null)
            {
                this.VideoArea?.Remove(this.Video);
            }
        }

        /// <summary>
        /// Each show and hide helper toggles one named element and then calls UpdateLayout so the
        /// card's layout follows the new visibility.
        /// </summary>
        private void ShowLoading()
        {
            this.LoadingIcon.Show();
            this.UpdateLayout();
        }

        public void HideLoading()
        {
            this.LoadingIcon.Hide();
            this.UpdateLayout();
        }

        private void ShowDisconnectedIcon()
        {
            this.ErrorIcon.Show();
            this.UpdateLayout();
        }

        private void HideDisconnectedIcon()
        {
            this.ErrorIcon.Hide();
            this.UpdateLayout();
        }

        private void ShowInfo()
        {
            this.InfoArea.Show();
            this.UpdateLayout();
        }

        private void HideInfo()
        {
            this.InfoArea.Hide();
            this.UpdateLayout();
        }

        private void ShowNoThumbNail()
        {
            this.NoThumbnail.Show();
            this.UpdateLayout();
        }

        private void HideNoThumbNail()
        {
            this.NoThumbnail.Hide();
            this.UpdateLayout();
        }

        private void SetThumbNail(string thumbnailPath)
        {
            this.PlaneImageResourceURL = string.Empty; // force reload

            // A null path becomes an empty string, which leaves the plane image cleared.
            this.PlaneImageResourceURL = thumbnailPath ?? string.Empty;
            this.UpdateLayout();
        }

        private void HideThumbNail()
        {
            this.PlaneImageResourceURL = string.Empty;
            this.UpdateLayout();
        }

        /// <summary>
        /// Deletes the file only when it exists; a null path is turned into an empty string, for
        /// which File.Exists returns false.
        /// </summary>
        private void DeleteThumbnailFile(string path)
        {
            if (File.Exists(path ?? string.Empty))
            {
                File.Delete(path ?? string.Empty);
            }
        }

        /// <summary>
        /// Detaches the previous view model first so its property changes no longer update this
        /// card, then attaches the new one; a null context leaves the card unbound.
        /// </summary>
        private void BindData(IDynamicItemViewModel newDataContext)
        {
            if (this.dataContext != null)
            {
                this.dataContext.PropertyChanged -= this.OnPropertyChanged;
            }

            this.dataContext = newDataContext;

            if (this.dataContext != null)
            {
                this.dataContext.PropertyChanged += this.OnPropertyChanged;
            }

            if (newDataContext is ViewModels.Items.CommonDeviceViewModel vm)
            {
                if (vm.Data is AppCoreData.Device device)
                {
                    Logger.Info("Data binded [" + device.DeviceId + "]");

                    // UpdateData sets DeviceIconUrl before PlayDeviceAnimation checks the Lottie
                    // view's ResourceUrl, so this order matters.
                    this.UpdateData(device, vm);
                    // The cached thumbnail path is built from the device id; for id "abc" it is
                    // "/tmp/abc.jpg". Without that file the image is cleared and the placeholder
                    // shown.
                    if (File.Exists("/tmp/" + vm.Data.DeviceId + ".jpg") == true)
                    {
                        this.SetThumbNail("/tmp/" + vm.Data.DeviceId + ".jpg");
                    }
                    else
                    {
                        this.SetThumbNail(string.Empty);
                        this.ShowNoThumbNail();
                    }
                    this.PlayDeviceAnimation(device);
                    this.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Every property change refreshes the text, icon animation and layout; only a
        /// CameraStreamingUrl change also feeds the player.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is ViewModels.Items.CommonDeviceViewModel vm))
            {
                Logger.Error("Unknown binded type [" + sender.GetType().Name + "]");
                return;
            }

            if (!(vm.Data is AppCoreData.Device device))
            {
                Logger.Error("vm.Data is not valid");
                return;
            }

            Logger.Info($"Data binded [{device}]");

            this.UpdateData(device, vm);
            this.PlayDeviceAnimation(device);
            this.UpdateLayout();

            if (e.PropertyName == nameof(vm.CameraStreamingUrl))
            {
                // A null URL object, or an empty StreamingUrl without WebRTC support, takes the
                // error path; when WebRTC is supported an empty StreamingUrl is accepted.
                if (vm.CameraStreamingUrl == null)
                {
                    Logger.Error("deviceItemViewModel.CameraStreamingUrl is not valid");
                    this.OnVideoErrorOccurred();
                    return;
                }
                else if (vm.CameraStreamingUrl.StreamingUrl.IsNullOrEmpty() == true && vm.CameraStreamingUrl.IsWebRTCSupported == false)
                {
                    OnVideoErrorOccurred();
                    return;
                }

                Logger.Debug($"Is Video Created : {this.Video != null}");
                // If the canvas was already destroyed, for example after focus moved away, the URL
                // is ignored; StartAsync is started without being awaited.
                this.Video?.CreateIoTPlayaer(vm.CameraStreamingUrl);
                this.Video?.StartAsync(false);
            }
        }

        private void UpdateData(AppCoreData.Device device, ViewModels.Items.CommonDeviceViewModel vm)
        {
            Logger.Start();

            Logger.Debug("CameraCard => Name : " + device.Name + " / StateText : " + device.StateText + " / RoomName : " + device.RoomName + " / DeviceId : " + device.DeviceId + " / RoomId : " + device.RoomId);

            this.DeviceName = device.Name;
            this.DeviceState = device.StateText;
            this.RoomName = device.RoomName;
            this.DeviceStateColorPreset = vm.StateTextColorPreset;
            base.ThemeColor["PlaneColorInternal"].ColorPreset = vm.PlaneThemeColorPreset;
            // Offline shows the placeholder, online with a cached /tmp/<DeviceId>.jpg hides it,
            // and any other case leaves it unchanged.
            if (device.CloudDeviceStatus == CloudDeviceStatus.Offline)
            {
                this.ShowNoThumbNail();
            }
            else if (File.Exists("/tmp/" + device.DeviceId + ".jpg"))
            {
                this.HideNoThumbNail();
            }
            // Gets an empty path while icons are not yet downloaded, which makes
            // PlayDeviceAnimation return early.
            this.DeviceIconUrl = this.GetDeviceAnimationPath(device);
        }

        /// <summary>
        /// Returns the downloaded animation icon path, or an empty string when the device has no
        /// icon list yet.
        /// </summary>
        private string GetDeviceAnimationPath(AppCoreData.Device device)
        {
            string path = string.Empty;

            var icons = device.IconInfo?.Icons;
            if (icons == null)
            {
                Logger.Info("Icon is not downloaded yet.");
                return path;
            }

            // animation icon path
            path = icons.AnimationIcon;
            Logger.Info("downloaded icon animation path : " + path);
            return path;
        }

        private void PlayDeviceAnimation(AppCoreData.Device device)
        {
            Logger.Start();

            // A missing Lottie view and an empty resource URL both skip playback.
            if (this.IconAnimation?.ResourceUrl.IsNullOrEmpty() ?? true)
            {
                Logger.Error("Icon resource is null or empty.");
                return;
            }

            // Only Active and InactiveUnreachable start an animation; any other state leaves the
            // current animation as it is.
            switch (device.ActiveState)
            {
                case ActiveState.Active:
                    this.PlayActiveIcon();
                    break;

                case ActiveState.InactiveUnreachable:
                    this.PlayInActiveIcon();
                    break;
            }
        }

        private void PlayActiveIcon()
        {
            Logger.Start();
            if (this.IconAnimation == null)
            {
                Logger.Error("No IconAnimation assigned");
                return;
            }

            // When the file has a running segment it loops forever with LoopCount -1; otherwise
            // the activate segment plays once.
            if (LottieTool.IsMarkerExist(this.IconAnimation.ResourceUrl, "running:end"))
            {
                this.IconAnimation.SetMinMaxFrameByMarker("running:start", "running:end");
                this.IconAnimation.LoopCount = -1;
            }
            else
            {
                this.IconAnimation.SetMinMaxFrameByMarker("activate:start", "activate:end");
                this.IconAnimation.LoopCount = 1;
            }

            this.IconAnimation.Play();
        }

        private void PlayInActiveIcon()
        {
            Logger.Start();
            if (this.IconAnimation == null)
            {
                Logger.Error("No IconAnimation assigned");
                return;
            }

            // Plays the inactivate segment once between its start and end markers.
            this.IconAnimation.SetMinMaxFrameByMarker("inactivate:start", "inactivate:end");
            this.IconAnimation.LoopCount = 1;
            this.IconAnimation.Play();
        }

        /// <summary>
        /// Cancels a pending capture so its callback does not run against a disposed card, and
        /// detaches from the view model before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.captureRequest?.Dispose();
                this.captureRequest = null;

                if (this.dataContext != null)
                {
                    this.dataContext.PropertyChanged -= this.OnPropertyChanged;
                }
            }

            base.Dispose(disposing);
        }
    }
}
