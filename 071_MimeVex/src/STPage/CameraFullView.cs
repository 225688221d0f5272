/*
 * Shows a full-screen live view for one camera device on the TV window. The constructor subscribes
 * to view-model streams, builds the root layout, shows a spinner and a video canvas, and asks for
 * a streaming URL when the plugin service is already available. The URL result either starts the
 * player, shows a no-thumbnail image when data is missing, or hands off to ViewAllCameras when
 * two-way talk is unsupported outside MultiView. Canvas events then hide the spinner and may add
 * mic and close buttons. Back key or the close button restores focus, removes the layout and
 * disposes every view and subscription.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Scene3DMap;
using MimeVex.STComponent.CustomCard;
using MimeVex.Utility;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Event;
using RendaVan.STViewModel;

using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;

using static Tizen.NUI.BaseComponents.View;

using Logger = ZenlaLix.Common.Logger;


namespace MimeVex.STPage
{
    /// <summary>
    /// Every child view created here is disposed in DestroyPage. The root layout must be taken off
    /// the default layer before DestroyPage runs, and both close paths do this.
    /// </summary>
    internal class CameraFullView
    {
        /// <summary>
        /// Button names double as state: the mic button's Name flips between the off and on names,
        /// and OnButtonClicked dispatches on Name, so these three strings must stay distinct.
        /// </summary>
        private readonly string closeBtnName = "closeButton";
        private readonly string micOffBtnName = "micOffButton";
        private readonly string micOnBtnName = "micOnButton";

        /// <summary>
        /// Holds the view-model subscriptions made in Bind and is disposed only in DestroyPage.
        /// After that, no URL results or service events reach this page.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// Focus target restored on close for every launch mode except Camera, and passed on to
        /// ViewAllCameras on hand-off.
        /// </summary>
        private View focusBackToLastView;

        private Layout layout;

        private Layout loadingArea;
        private Loading loading;

        private Layout noThumbnailArea;
        private ImageBox noThumbnail;

        private Layout playArea;
        private CustomVideoCanvas video;

        private Layout buttonArea;
        private ButtonBasicIcon micButton;
        private ButtonBasicIcon closeButton;

        /// <summary>
        /// Stays null until the first usable URL result arrives, and a non-null value makes later
        /// results be ignored. ChangeMultiviewCamera resets it to null so the new camera's result
        /// is accepted.
        /// </summary>
        private CameraStreamingUrlInfo cameraStreamingUrl;
        /// <summary>
        /// Subject taken from the view model; pushing an Interaction on it asks for the URL, which
        /// comes back through CameraStreamingUrlLoaded.
        /// </summary>
        private ISubject<Interaction<ICommonDevice>> cameraStreamingUrlRequested;

        private Device camera;
        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Launch mode decides whether the URL is re-requested when the service appears, whether
        /// the page hands off to ViewAllCameras, whether buttons appear, and where focus goes on
        /// close.
        /// </summary>
        private readonly LaunchMode fromLoaded;

        public CameraFullView(View currentFocusedView, Device camera, TizenSynchronizationContext context, LaunchMode fromLoaded = LaunchMode.Click)
        {
            this.context = context;
            this.camera = camera;
            this.fromLoaded = fromLoaded;

            focusBackToLastView = currentFocusedView;
            this.cameraStreamingUrl = null;

            // Bind runs first so the request subject is set and the result subscription exists
            // before any request. UIInit must precede ShowLoading and CreateVideoCanvas because
            // both add to the root layout, and CreateVideoCanvas touches loadingArea, so
            // ShowLoading must come before it.
            this.Bind();
            this.UIInit();
            this.ShowLoading();
            this.CreateVideoCanvas();

            Window.Instance.Resized += this.OnWindowResized;

            // When the service is not yet available, no request is sent here; STPluginIsAvailable
            // sends it later, but only for MultiView and QuickPanel launches.
            if (SmartThingsViewModel.GetInstance().IsSTPluginServiceAvailable)
            {
                this.cameraStreamingUrlRequested.OnNext(new Interaction<ICommonDevice>(camera));
            }
        }

        private void Bind()
        {
            Logger.Start();

            var viewModel = SmartThingsViewModel.GetInstance();
            this.cameraStreamingUrlRequested = viewModel.CameraStreamingUrlRequested;

            // ObserveOn with the given synchronization context makes every handler below run
            // there, so they can touch NUI views.
            this.disposeBag.Add(viewModel.STPluginServiceAvailable.ObserveOn(this.context).Subscribe(this.STPluginIsAvailable));

            this.disposeBag.Add(viewModel.CameraStreamingUrlLoaded.ObserveOn(this.context).Subscribe(streamingUrlInfo =>
            {
                Logger.Info($"Streaming Info : {streamingUrlInfo}");

                // A null result replaces the spinner with the no-thumbnail image. The canvas is
                // left in place and cameraStreamingUrl stays null, so a later result can still
                // start playback.
                if (streamingUrlInfo == null)
                {
                    Logger.Error("Streaming Info is null.");

                    this.HideLoading();
                    this.ShowNoThumbNail();
                    return;
                }

                // check web rtc supported
                if (streamingUrlInfo.IsWebRTCSupported)
                {
                    Logger.Info($"WebRTC Supported case. WebRTC status : {streamingUrlInfo.WebRTCStatus}");
                    // A WebRTC-capable result without a status gets the same failure display as a
                    // null result.
                    if (streamingUrlInfo.WebRTCStatus == null)
                    {
                        Logger.Error("WebRTCStatusItem is null.");
                        this.HideLoading();
                        this.ShowNoThumbNail();
                        return;
                    }
                }

                // Without two-way talk, this page gives way to the all-cameras view, except under
                // Multiview. It removes itself and disposes at once. The resize handler is
                // unsubscribed first.
                if (!streamingUrlInfo.Is2WayTalkSupported && this.fromLoaded != LaunchMode.MultiView)
                {
                    // Falls back to the location id from the last saved config when the view
                    // model's current location has no id.
                    Location lastSelectedLocation = SmartThingsViewModel.GetInstance().CurrentSelectedLocation;
                    if (lastSelectedLocation.LocationId.IsNullOrEmpty())
                    {
                        Logger.Warn("location id is empty. Set Last selected location id.");
                        lastSelectedLocation = new Location(AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId);
                    }

                    // ViewAllCameras is constructed for its effects; the instance is not kept
                    // here.
                    new ViewAllCameras(this.focusBackToLastView, this.context, lastSelectedLocation, this.camera, this.fromLoaded);

                    Window.Instance.Resized -= this.OnWindowResized;
                    Window.Instance.GetDefaultLayer().Remove(this.layout);
                    this.DestroyPage();
                    return;
                }

                // Only the first accepted result starts the player: CreateIoTPlayaer then
                // StartAsync. The null checks cover a canvas already destroyed by a playback
                // error. Playing or ErrorOccurred then drives the UI.
                if (this.cameraStreamingUrl == null)
                {
                    this.cameraStreamingUrl = streamingUrlInfo;
                    this.video?.CreateIoTPlayaer(this.cameraStreamingUrl);
                    this.video?.StartAsync();
                    return;
                }

                Logger.Info("Already requested to prepare iot player");
            }));
        }

        /// <summary>
        /// Runs on each service-available emission. Only MultiView and QuickPanel launches request
        /// the URL here, so other launches depend on the constructor's request.
        /// </summary>
        private void STPluginIsAvailable(Event c)
        {
            Logger.Start();

            if (this.fromLoaded == LaunchMode.MultiView || this.fromLoaded == LaunchMode.QuickPanel)
            {
                Logger.Info($"Launch mode is {this.fromLoaded}. Request camera streaming url.");
                Logger.Info($"Device : {this.camera}");

                this.cameraStreamingUrlRequested.OnNext(new Interaction<ICommonDevice>(this.camera));
            }
        }

        /// <summary>
        /// Switches the stream to another device while keeping the root layout, subscriptions and
        /// key handling. It tears down the canvas and no-thumbnail views, shows a fresh spinner and
        /// canvas, then updates camera and clears the cached URL before requesting.
        /// </summary>
        public void ChangeMultiviewCamera(Device camera)
        {
            Logger.Start();

            // DestroyVideoCanvas nulls video, so CreateVideoCanvas builds a new canvas with its
            // own Playing and ErrorOccurred handlers.
            this.DestroyVideoCanvas();
            this.noThumbnail?.Dispose();
            this.noThumbnail = null;
            this.noThumbnailArea?.Dispose();
            this.noThumbnailArea = null;
            this.ShowLoading();
            this.CreateVideoCanvas();

            this.camera = camera;
            this.cameraStreamingUrl = null;

            if (SmartThingsViewModel.GetInstance().IsSTPluginServiceAvailable)
            {
                Logger.Info("Request URL for [" + camera.Name + " - " + camera.DeviceId + "]");
                this.cameraStreamingUrlRequested.OnNext(new Interaction<ICommonDevice>(camera));
                return;
            }

            // The request then waits for STPluginIsAvailable, which reads the camera field already
            // updated above.
            Logger.Info("Just wait for ServiceAvailable...right?");
        }

        /// <summary>
        /// Disposes child views, detaches the Back key handler and ends all subscriptions. It
        /// neither removes the root layout from the window nor unsubscribes the resize handler, so
        /// both callers do those first. Fields other than the views are left as they are.
        /// </summary>
        public void DestroyPage()
        {
            Logger.Start();

            this.loading?.Dispose();
            this.loadingArea?.Dispose();
            this.noThumbnail?.Dispose();
            this.noThumbnailArea?.Dispose();
            this.micButton?.Dispose();
            this.closeButton?.Dispose();
            this.buttonArea?.Dispose();
            this.video?.Dispose();
            this.playArea?.Dispose();

            this.layout.KeyEvent -= this.OnKeyEvent;

            this.loadingArea?.Dispose();

            // From here on, no URL results or service-available events are handled by this page.
            this.disposeBag.Dispose();
        }

        private void UIInit()
        {
            Logger.Start();

            // Root layout sized to the window's unit size. Focusable lets it take focus and
            // receive the key events that OnKeyEvent handles.
            this.layout = new Layout(LayoutTypes.Box)
            {
                Name = "CameraFullViewPage",
                UnitSize = new UnitSize(TVWindow.GetWindowUnitSize(Window.Instance).Width, TVWindow.GetWindowUnitSize(Window.Instance).Height),
                BackgroundImage = "usr/apps/com.quavilor.tv.theme-resource/shared/res/PRINCIPLE/FLUX/i_img_2020bg_tile.webp",
                Focusable = true,

                LayoutParam =
                {
                    Align = Aligns.Center,
                    ExpandWidthToUIArea = true,
                }
            };

            this.layout.KeyEvent += this.OnKeyEvent;

            Window.Instance.GetDefaultLayer().Add(this.layout);
            // Moving focus onto the page routes the Back key to OnKeyEvent; the earlier focus is
            // kept in focusBackToLastView.
            FocusManager.Instance.SetCurrentFocusView(this.layout);
        }

        private void ShowLoading()
        {
            Logger.Start();

            // Clearing first means repeated calls, as from ChangeMultiviewCamera, leave only one
            // spinner.
            this.HideLoading();
            this.loadingArea = new Layout(LayoutTypes.Absolute)
            {
                Name = "loadingArea"
            };
            this.loadingArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.VstToHst;
            this.loadingArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.VstToHst;
            this.loadingArea.LayoutParam.Align = Aligns.Center;

            this.loading = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(30, 30),
            };
            this.loadingArea.Add(this.loading);

            this.layout.Add(this.loadingArea);
            this.layout.UpdateLayout();

            this.loading.Show();
            this.loading.RaiseToTop();
        }

        /// <summary>
        /// Every step is null-conditional, so calling it with no spinner shown does nothing.
        /// Nulling the fields lets ShowLoading and DestroyPage see that no spinner exists.
        /// </summary>
        private void HideLoading()
        {
            Logger.Start();

            this.loading?.Hide();
            this.loading?.Unparent();
            this.loading?.Dispose();
            this.loading = null;

            this.loadingArea?.Dispose();
            this.loadingArea = null;
        }

        /// <summary>
        /// Recomputes sizes when the window resizes. This handler stays attached until the page
        /// closes or hands off to ViewAllCameras.
        /// </summary>
        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start();
            Logger.Info($"{"WindowResized,, width=" + e.WindowSize.Width + ", height=" + e.WindowSize.Height}");

            this.UpdateUnitSize();
        }

        private void UpdateUnitSize()
        {
            // The root layout always follows the window; only the play area and canvas depend on
            // the checks below.
            this.layout.UnitSize = TVWindow.GetWindowUnitSize(Window.Instance);
            // Landscape windows get a 240x135 area (16:9), and portrait windows get 135x76. This
            // is skipped when the canvas was destroyed after a playback error.
            if (this.playArea != null && this.video != null)
            {
                this.playArea.UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width> TVWindow.GetWindowUnitSize(Window.Instance).Height? new UnitSize(240, 135) : new UnitSize(135, 76);
                this.video.UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width>TVWindow.GetWindowUnitSize(Window.Instance).Height?new UnitSize(240, 135) : new UnitSize(135, 76);
            }

            this.layout.UpdateLayout();
            this.playArea?.UpdateLayout();
        }

        /// <summary>
        /// Builds a new play area on each call, but reuses an existing canvas. The canvas is null
        /// only at first use or after DestroyVideoCanvas, and event handlers are attached only when
        /// a canvas is created, so they are never added twice.
        /// </summary>
        private void CreateVideoCanvas()
        {
            Logger.Start();

            // The comparison is strict, so a window whose unit width equals its height takes the
            // portrait 135x76 size.
            this.playArea = new Layout(LayoutTypes.Absolute)
            {
                Name = "playArea",
                UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width > TVWindow.GetWindowUnitSize(Window.Instance).Height ? new UnitSize(240, 135) : new UnitSize(135, 76)
            };
            this.playArea.LayoutParam.Align = Aligns.Center;
            this.playArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.playArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            // Needs loadingArea to be non-null, which is why both callers run ShowLoading just
            // before this.
            this.loadingArea.LayoutParam.Align = Aligns.Center;

            if (this.video == null)
            {
                this.video = new CustomVideoCanvas(this.context)
                {
                    Name = "video",
                    UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width > TVWindow.GetWindowUnitSize(Window.Instance).Height ? new UnitSize(240, 135) : new UnitSize(135, 76)
                };
                this.video.Playing += this.OnVideoPlaying;
                this.video.ErrorOccurred += this.OnVideoErrorOccurred;
            }

            this.playArea.Add(this.video);
            this.layout.Add(this.playArea);
            this.layout.UpdateLayout();
        }

        /// <summary>
        /// Called from OnVideoPlaying. The mic button starts in the off state and sits left of the
        /// close button, and the caller then focuses it.
        /// </summary>
        private void ShowButtons()
        {
            Logger.Start();

            this.buttonArea = new Layout(LayoutTypes.Horizontal)
            {
                Name = "buttonArea"
            };
            this.buttonArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.VstToHst;
            this.buttonArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            this.buttonArea.LayoutParam.Align = Aligns.BottomCenter;
            this.buttonArea.LayoutParam.Padding = new Padding()
            {
                Top = 7,
            };
            this.buttonArea.LayoutParam.ItemGap = 10;

            this.micButton = this.CreateButton(this.micOffBtnName, "st_doorbell_mic_off.svg");
            this.buttonArea.Add(this.micButton);

            this.closeButton = this.CreateButton(this.closeBtnName, "st_doorbell_close.svg");
            this.buttonArea.Add(this.closeButton);

            this.buttonArea.UpdateLayout();

            this.layout.Add(this.buttonArea);
            this.layout.UpdateLayout();
        }

        /// <summary>
        /// All buttons share OnButtonClicked through KeyEvent, and the handler tells them apart
        /// only by the Name set here.
        /// </summary>
        private ButtonBasicIcon CreateButton(string name, string path)
        {
            var button = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = name,
                UnitSize = new UnitSize(9, 9),
                Focusable = true,
                IconResourceURL = GlobalImageResourceManager.GetImageResourcePath(path)
            };

            button.KeyEvent += this.OnButtonClicked;
            return button;
        }

        /// <summary>
        /// Acts only on release of the Return key; other keys and key-down return false so they
        /// propagate. Any ButtonBasicIcon source on Return release is consumed, even with a name
        /// that matches no branch.
        /// </summary>
        private bool OnButtonClicked(object source, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Up && e.Key.KeyPressedName == "Return")
            {
                if (source is ButtonBasicIcon button)
                {
                    Logger.Info("clicked button : " + button.Name);

                    if (button.Name.Equals(this.closeBtnName))
                    {
                        this.CloseCameraFullViewPage();
                    }
                    else if (button.Name.Equals(this.micOffBtnName))
                    {
                        // Swapping the Name records the new mic state, so the next press takes the
                        // opposite branch and the canvas's microphone follows it.
                        button.Name = this.micOnBtnName;
                        button.IconResourceURL = GlobalImageResourceManager.GetImageResourcePath("st_doorbell_mic_on.svg");
                        this.buttonArea.UpdateLayout();
                        this.video.ChangeMicState(true);
                    }
                    else if (button.Name.Equals(this.micOnBtnName))
                    {
                        button.Name = this.micOffBtnName;
                        button.IconResourceURL = GlobalImageResourceManager.GetImageResourcePath("st_doorbell_mic_off.svg");
                        this.buttonArea.UpdateLayout();
                        this.video.ChangeMicState(false);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Disposes the canvas and its play area and clears both fields. UpdateUnitSize, the URL
        /// handler and DestroyPage check these fields for null afterwards.
        /// </summary>
        private void DestroyVideoCanvas()
        {
            this.video?.Dispose();
            this.video = null;

            this.playArea?.Remove(this.video);
            this.playArea?.Dispose();
            this.playArea = null;
        }

        /// <summary>
        /// Shown for a null result, a missing WebRTC status, or a playback error;
        /// ChangeMultiviewCamera and DestroyPage dispose it.
        /// </summary>
        private void ShowNoThumbNail()
        {
            this.noThumbnailArea = new Layout(LayoutTypes.Absolute)
            {
                Name = "noThumbnailArea"
            };
            this.noThumbnailArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.VstToHst;
            this.noThumbnailArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.VstToHst;
            this.noThumbnailArea.LayoutParam.Align = Aligns.Center;

            this.noThumbnail = new ImageBox()
            {
                Name = "noThumbnail",
                UnitSize = new UnitSize(30, 30),
                ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_camera_nothumbnail.svg")
            };
            this.noThumbnailArea.Add(this.noThumbnail);

            this.layout.Add(this.noThumbnailArea);
            this.layout.UpdateLayout();
        }

        /// <summary>
        /// Only hides the image; its area stays in the layout until disposed.
        /// </summary>
        private void HideNoThumbNail()
        {
            this.noThumbnail?.Hide();
            this.layout.UpdateLayout();
        }

        /// <summary>
        /// Closes on key-down of the hardware Back key and returns true to consume it. Other keys
        /// return false.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            Logger.Start();

            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KEY PRESSED - " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Logger.Info("Deactive! Close CameraFullView Page");
                    this.CloseCameraFullViewPage();
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Order: the resize handler is detached, focus is restored, then the layout leaves the
        /// window before its views are disposed.
        /// </summary>
        private void CloseCameraFullViewPage()
        {
            Logger.Start();

            Window.Instance.Resized -= this.OnWindowResized;

            this.SetFocusBack();
            Window.Instance.GetDefaultLayer().Remove(this.layout);
            this.DestroyPage();
        }

        /// <summary>
        /// For Camera launches, focus returns to the 3D map. If the map remembers a focused model,
        /// that model becomes the right neighbour of the current focus and takes focus. Otherwise
        /// the next device to the right is computed and set as the neighbour, and the current focus
        /// view is kept. Every other mode returns focus to the view stored at construction.
        /// </summary>
        private void SetFocusBack()
        {
            Logger.Start();

            Logger.Info($"From loaded : {this.fromLoaded}");

            if (this.fromLoaded == LaunchMode.Camera)
            {
                var mapManager = Scene3DMapManager.GetInstance(this.context);
                var currentFocusView = FocusManager.Instance.GetCurrentFocusView();

                if (mapManager.LastFocusedModel == null)
                {
                    var device = Scene3DFocusAlgorithm.Instance.GetNextFocusableDevice(currentFocusView, View.FocusDirection.Right);
                    currentFocusView.RightFocusableView = device;
                    FocusManager.Instance.SetCurrentFocusView(currentFocusView);
                }
                else
                {
                    currentFocusView.RightFocusableView = mapManager.LastFocusedModel;
                    FocusManager.Instance.SetCurrentFocusView(currentFocusView.RightFocusableView);
                }

                return;
            }

            FocusManager.Instance.SetCurrentFocusView(this.focusBackToLastView);
        }

        /// <summary>
        /// cameraStreamingUrl stays set, so later results for the same camera are ignored until
        /// ChangeMultiviewCamera clears it.
        /// </summary>
        private void OnVideoErrorOccurred()
        {
            Logger.Start();

            this.HideLoading();

            this.DestroyVideoCanvas();
            this.ShowNoThumbNail();
        }

        /// <summary>
        /// Relies on cameraStreamingUrl being non-null; it is set before StartAsync, which leads to
        /// this event.
        /// </summary>
        private void OnVideoPlaying()
        {
            Logger.Start();

            this.HideLoading();

            // Buttons appear only on voice-capable models, for streams with two-way talk, and
            // never under MultiView. Otherwise focus stays where it is.
            if (this.IsVoiceSupportModel() && this.cameraStreamingUrl.Is2WayTalkSupported && this.fromLoaded != LaunchMode.MultiView)
            {
                this.ShowButtons();
                FocusManager.Instance.SetCurrentFocusView(this.micButton);
            }
            this.layout.UpdateLayout();
        }

        private bool IsVoiceSupportModel()
        {
            var isVoiceSupportModel = CommonUtility.IsVoiceAssistantSupported();
            Logger.Info($"Voice Support Model ? {isVoiceSupportModel}");
            return isVoiceSupportModel;
        }
    }
}
