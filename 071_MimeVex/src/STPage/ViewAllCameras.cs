/*
 * Builds a full-screen page that shows every IP camera of the current location as items of a
 * looping banner, and plays a live stream only in the focused item. The constructor first collects
 * the cameras, with the preselected one moved to the front, and subscribes to streaming URL
 * results. It then builds parallel per-camera arrays of layouts and text, plus one video canvas
 * placed in the focused item. A focus change moves the video and the loading spinner to the new
 * item, turns the old item into a snapshot or error guide, and requests a new stream URL. Keys
 * handle closing (Back), retry after an error (Return) and rebuilding the stream after the app
 * resumes (Home).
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
using MimeVex.STComponent;
using MimeVex.STComponent.CustomCard;
using RendaVan.Common;
using RendaVan.Event;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources.TextResources;
using MimeVex.Scene3DMap;
using MimeVex.Utility;
using ZenlaLix.Enum.Things;

namespace MimeVex.STPage
{
    /// <summary>
    /// Owns views, a window Resized handler and a subscription, all of which are released in
    /// DestroyPage.
    /// </summary>
    internal class ViewAllCameras
    {
        /// <summary>
        /// Holds the CameraStreamingUrlLoaded subscription made in Bind, so DestroyPage can end it.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        /// <summary>
        /// View that had focus when the page opened; SetFocusBack returns focus to it unless the
        /// page was launched from the device group view.
        /// </summary>
        private View focusBackToLastView;
        private readonly TizenSynchronizationContext context;

        // 전체 레이아웃
        private Layout layout;

        // 카메라 배너
        // 배너에 담길 아이템 ( 구성 : 선택되지 않았을 때 BG / BG + Layout + Image )
        private Layout[] bannerItemLayouts;
        // 1. 방 이름 + 카메라 이름 + 카메라 화면 또는 에러 가이드 화면 (~ *.webp) load 완료 되기 전 feed 대체 이미지를 담는 layout
        // 배너의 비디오 갯수만큼 해당 항목 생성됨
        private Layout[] thumbnailBaseLayouts;

        // 2. 방 이름과 카메라 이름을 담는 base layout (우측 하단)
        private Layout[] textBaseLayouts;

        // 3. 방 이름만을 담는 layout
        private Layout[] roomNameLayouts;

        // 3. "AAA" 방 이름만이 들어갈 TextBox[] 배열
        private TextBox[] roomNames;

        // "BBB" 카메라 이름만이 들어갈 TextBox[] 배열
        private TextBox[] cameraNames;

        // 1. 에러 화면이 load 될 수 있는 ImageBox[] 배열
        private ImageBox[] thumbnailImages;

        // 1. 카메라 스트림이 load 될 수 없으면 나오는 에러 화면이 load 될 수 있는 textBox[] 배열
        private TextBox[] errorGuides;


        // loading 항목 + loading image 항목 (1, 2, 3, 4, 5, 6, ..... 로딩)
        private Layout loadingLayout;
        /// <summary>
        /// Recreated on every ShowLoading and disposed and nulled by HideLoading, so at most one
        /// spinner is tracked at a time.
        /// </summary>
        private Loading loading;

        // 배너
        private Banner banner;
        /// <summary>
        /// Inner element of the banner that takes key focus once the page is shown.
        /// </summary>
        private ComponentBase bannerView;

        /// <summary>
        /// The single playback canvas; it is disposed and recreated in the newly focused item
        /// rather than moved between items.
        /// </summary>
        private CustomVideoCanvas video;
        /// <summary>
        /// Index i here matches banner item i and index i of every per-item array below.
        /// </summary>
        private readonly List<Camera> cameras = new List<Camera>();
        /// <summary>
        /// Pushing an Interaction here asks the view model for a stream URL; the answer arrives
        /// through CameraStreamingUrlLoaded in Bind.
        /// </summary>
        private ISubject<Interaction<ICommonDevice>> cameraStreamingUrlRequested;

        // Device 정보
        private Location currentLocation;
        /// <summary>
        /// Optional; when it matches a camera, that camera is placed at index 0 of the list.
        /// </summary>
        private Device selectedDevice;

        // CameraStream URL
        private CameraStreamingUrlInfo cameraStreamingUrl;

        /// <summary>
        /// Index of the item that last held the video; BannerFocusChanged reads it before updating
        /// it, and the Home-key resume handler rebuilds the stream there.
        /// </summary>
        private int prevFocusedIndex;

        // 새로고침 확인용 flag
        private bool isPossibleRefresh;

        // 기기 그룹 통합뷰의 카메라 From LOADED 여부 확인
        private readonly LaunchMode fromLoaded;

        /// <summary>
        /// Bind runs before UIInit because UIInit sizes every array from the camera list, and the
        /// URL subscription must exist before the first request is sent.
        /// </summary>
        public ViewAllCameras(View currentFocusedView, TizenSynchronizationContext context, Location currentLocation,
            Device selectedDevice = null, LaunchMode fromLoaded = LaunchMode.HOME)
        {
            this.context = context;
            this.currentLocation = currentLocation;
            this.selectedDevice = selectedDevice;
            this.fromLoaded = fromLoaded;

            focusBackToLastView = currentFocusedView;

            Bind();
            UIInit();

            // Removed again in DestroyPage.
            Window.Instance.Resized += OnWindowResized;
        }

        private void Bind()
        {
            Logger.Start();

            var viewModel = SmartThingsViewModel.GetInstance(false);

            var allDevices = viewModel.GetAllDevices();

            Logger.Info($"currentLocation = {currentLocation}");

            // The device map is keyed by location, then by room, with each room holding its
            // devices.
            if (allDevices.TryGetValue(currentLocation, out var devices))
            {
                foreach (var room in devices.Keys)
                {
                    foreach (var device in devices[room])
                    {
                        if (device.DeviceType == DeviceType.IpCamera)
                        {
                            Logger.Info("Add to camera list => " + room.Name + " : " + device.Name);
                            var camera = new Camera(room, device);

                            // For example, if the selected camera is found third, it ends up at
                            // index 0 and the other two keep their traversal order after it.
                            if (selectedDevice != null && selectedDevice.DeviceId == device.DeviceId)
                            {
                                Logger.Info("selectedCamera => " + room.Name + " : " + device.Name);
                                cameras.Insert(0, camera);
                                // continue skips the Add below so the selected camera is not
                                // listed twice.
                                continue;
                            }
                            cameras.Add(camera);
                        }
                    }
                }
                Logger.Info($"Camera Count = {cameras.Count}");
            }
            else
            {
                Logger.Error($"There are no devices for location({currentLocation}).");
            }

            cameraStreamingUrlRequested = viewModel.CameraStreamingUrlRequested;
            // ObserveOn(context) runs the handler on the UI synchronization context, where the
            // video canvas may be touched.
            disposeBag.Add(viewModel.CameraStreamingUrlLoaded
                .ObserveOn(context)
                .Subscribe(streamingUrlInfo =>
                {
                    Logger.Info($"Streaming Info: {streamingUrlInfo}");
                    if (streamingUrlInfo == null)
                    {
                        Logger.Error("Streaming Info is null.");
                        return;
                    }

                    // Only the first result after a request is used; every new request path clears
                    // cameraStreamingUrl beforehand, so later results for the same request are
                    // only logged.
                    if (cameraStreamingUrl == null)
                    {
                        // 지연됐던 RTSP 요청을 받는 부분
                        cameraStreamingUrl = streamingUrlInfo;
                        // The null-conditional calls do nothing while no canvas exists, but the
                        // URL is still kept.
                        video?.CreateIoTPlayaer(cameraStreamingUrl);
                        video?.StartAsync(true);
                    }
                    else
                    {
                        Logger.Info("Already requested to prepare iot player");
                    }
                }));
        }

        private void UIInit()
        {
            Logger.Start();

            // Page 전체 레이아웃 설정
            layout = new Layout(LayoutTypes.Absolute)
            {
                UnitSize = TVWindow.GetWindowUnitSize(Window.Instance),
                BackgroundImage = "usr/apps/com.quavilor.tv.theme-resource/shared/res/PRINCIPLE/FLUX/i_img_2020bg_tile.webp",
                Focusable = true,
                LayoutParam = { Align = Aligns.Center, HeightResizePolicy = ResizePolicyTypes.Fill, WidthResizePolicy = ResizePolicyTypes.Fill, ExpandWidthToUIArea = true }
            };

            // The page lives on the window's default layer until the Back key removes it.
            Window.Instance.GetDefaultLayer().Add(layout);

            // 배너 초기화 - 배너에 들어갈 객체(layout, text, video)를 초기화하는 과정
            banner = new Banner("P_Banner_01")
            {
                Name = "ViewAllCameras",
                ItemGap = 1,
                Focusable = true,
                EnableLoopScroll = true,
                UnitSize = new UnitSize(190, 102),
                MaximumUnitSize = new UnitSize(190, 102),
                MinimumUnitSize = new UnitSize(120, 102),
            };

            banner.KeyEvent += BannerOnKeyEvent;
            banner.FocusChangedEvent += BannerFocusChanged;

            // 배너 Layout, Text, Camera, Canvas 초기화 함수 실행
            CreateLayoutInsideBanner();
            // Depends on the bannerItemLayouts, textBaseLayouts and roomNameLayouts arrays
            // allocated by CreateLayoutInsideBanner, so the order of these two calls matters.
            CreateItemInsideBanner();

            // 카메라 수에 맞춰서 배너 내부 배열의 유닛사이즈를 수정하는 함수 실행
            UpdateUnitSize();


            layout.Add(banner);
            layout.UpdateLayout();

            // The banner's inner view is fetched only after the layout is added and updated.
            bannerView = banner.GetElement("BannerView");
            bannerView.Focusable = true;
            FocusManager.Instance.SetCurrentFocusView(bannerView);

            // Requires at least one camera: with an empty list this indexing throws, as does
            // roomNameLayouts[0] earlier.
            Logger.Info("Request CameraStreamungUrl => " + cameras[(int)banner.FocusedItemIndex].Device.Name);
            // 선택된 카메라에서 스피너 생성 및 streamingUrl 요청
            ShowLoading();
            RequestCameraStreamingUrl(cameras[(int)banner.FocusedItemIndex].Device);
        }

        // 배너 아이템 내부의 레이아웃들 초기화 함수
        private void CreateLayoutInsideBanner()
        {
            // Each array gets one slot per camera, so slot i always belongs to cameras[i].
            bannerItemLayouts = new Layout[cameras.Count];
            thumbnailBaseLayouts = new Layout[cameras.Count];
            textBaseLayouts = new Layout[cameras.Count];
            roomNameLayouts = new Layout[cameras.Count];
            // An exception is only logged, which can leave later slots null for the calls that
            // follow.
            try
            {
                for (var i = 0; i < cameras.Count; i++)
                {
                    // Item root with a 40% black background, holding the thumbnail area and the
                    // text area.
                    bannerItemLayouts[i] = new Layout(LayoutTypes.Flex)
                    {
                        Name = "bannerItemLayouts",
                        BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.4f)
                    };

                    // Holds whatever replaces the live feed: the no-snapshot background or /tmp
                    // snapshot, the placeholder icon and the error guide.
                    thumbnailBaseLayouts[i] = new Layout(LayoutTypes.Absolute)
                    {
                        Name = "thumbnailBaseLayouts",
                        LayoutParam = new FluxLayoutParam()
                        {
                            HeightResizePolicy = ResizePolicyTypes.AllDimension,
                            WidthResizePolicy = ResizePolicyTypes.AllDimension,
                            Align = Aligns.Center,
                            ItemGap = 1
                        }
                    };

                    bannerItemLayouts[i].Add(thumbnailBaseLayouts[i]);

                    // Text area anchored bottom-right, raised above the video or thumbnail
                    // whenever those change.
                    textBaseLayouts[i] = new Layout(LayoutTypes.Absolute)
                    {
                        Name = "textBaseLayouts",
                        LayoutParam = new FluxLayoutParam()
                        {
                            HeightResizePolicy = ResizePolicyTypes.FillParent,
                            WidthResizePolicy = ResizePolicyTypes.FillParent,
                            Align = Aligns.BottomRight,
                            ItemGap = 0
                        }
                    };

                    bannerItemLayouts[i].Add(textBaseLayouts[i]);
                }
            }
            catch (Exception e)
            {
                Logger.Error($"{e}");
            }
        }

        // 배너 내부의 구성요소들의 레이아웃을 초기화하는 부분
        private void CreateItemInsideBanner()
        {
            roomNames = new TextBox[cameras.Count];
            cameraNames = new TextBox[cameras.Count];
            thumbnailImages = new ImageBox[cameras.Count];
            errorGuides = new TextBox[cameras.Count];

            // Builds one room-name row and one camera-name row per camera and adds the finished
            // item to the banner.
            for (var i = 0; i < cameras.Count; i++)
            {
                // 텍스트 레이아웃
                roomNameLayouts[i] = new Layout()
                {
                    Name = "textLayout",
                    BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.35f),
                    LayoutParam = new FluxLayoutParam()
                    {
                        HeightResizePolicy = ResizePolicyTypes.FillParent,
                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                        Padding = new Padding()
                        {
                            Left = 5
                        }
                    }
                };

                // Kept only as a local, because only the room-name row is hidden or shown per
                // focus; the camera name stays visible on every item.
                var cameraNameLayouts = new Layout()
                {
                    Name = "textLayout",
                    BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.35f),
                    LayoutParam = new FluxLayoutParam()
                    {
                        HeightResizePolicy = ResizePolicyTypes.FillParent,
                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                        Padding = new Padding()
                        {
                            Left = 5
                        }
                    }
                };

                // A null room or device name shows as an empty string.
                roomNames[i] = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(164, 7),
                    BackgroundColor = Color.Transparent,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_400",
                    OverflowOption = 2,
                    Text = cameras[i].Room.Name ?? ""
                };

                cameraNames[i] = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(164, 8),
                    BackgroundColor = Color.Transparent,
                    PointSize = Constant.T24,
                    TextWeight = "QuavilorOneUI_400",
                    OverflowOption = 2,
                    Text = cameras[i].Device.Name ?? ""
                };

                textBaseLayouts[i].Add(cameraNameLayouts);
                textBaseLayouts[i].Add(roomNameLayouts[i]);
                roomNameLayouts[i].Add(roomNames[i]);

                cameraNameLayouts.Add(cameraNames[i]);
                bannerItemLayouts[i].UpdateLayout();

                // Room names start hidden on every item; only the focused item shows its room
                // name.
                roomNameLayouts[i].Hide();

                banner.AddItem(bannerItemLayouts[i]);
            }

            // Item 0 starts with its room name shown, which matches the camera moved to the front
            // in Bind.
            roomNameLayouts[0].Show();
            // video 생성
            CreateVideoCanvas();

            bannerItemLayouts[(int)banner.FocusedItemIndex].UpdateLayout();
        }

        // video 생성하는 함수
        private void CreateVideoCanvas()
        {
            // An existing canvas is reused, so the Playing and ErrorOccurred handlers are attached
            // once per canvas instance.
            if (video == null)
            {
                video = new CustomVideoCanvas(context)
                {
                    Name = "video",
                    UnitSize = new UnitSize(169, 95)
                };
                video.Playing += OnVideoPlaying;
                video.ErrorOccurred += OnVideoErrorOccurred;
            }

            // The canvas is always placed in the item the banner currently focuses.
            bannerItemLayouts[(int)banner.FocusedItemIndex].Add(video);
        }

        private void ShowLoading()
        {
            Logger.Start();
            // Clearing the flag stops Return from starting a second refresh while a stream is
            // loading.
            isPossibleRefresh = false;
            loadingLayout = new Layout(LayoutTypes.Absolute)
            {
                Name = "loadingLayout",
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.AllDimension, HeightResizePolicy = ResizePolicyTypes.AllDimension, Align = Aligns.Center }
            };

            loading = new Loading("C_Loading_01")
            {
                UnitSize = new UnitSize(16, 16)
            };

            loadingLayout.Add(loading);
            bannerItemLayouts[(int)banner.FocusedItemIndex].Add(loadingLayout);

            // The error guide slot stays null until ShowErrorGuide first runs for that item, hence
            // the null-conditional.
            errorGuides[(int)banner.FocusedItemIndex]?.Hide();

            bannerItemLayouts[(int)banner.FocusedItemIndex].UpdateLayout();
            loading.Show();
            loading.RaiseToTop();
        }

        /// <summary>
        /// Does nothing when no spinner exists, so error, playing, offline and focus paths can all
        /// call it.
        /// </summary>
        private void HideLoading()
        {
            loading?.Hide();
            loading?.Unparent();
            loading?.Dispose();
            loading = null;

            loadingLayout?.Dispose();
            loadingLayout = null;
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            Logger.Start();
            Logger.Info($"WindowResized, width={e.WindowSize.Width}, height={e.WindowSize.Height}");
            UpdateUnitSize();
        }

        // 윈도우 크기 변경에 따른 유닛사이즈 업데이트 함수
        private void UpdateUnitSize()
        {
            layout.UnitSize = TVWindow.GetWindowUnitSize(Window.Instance);

            for (var i = 0; i < cameras.Count; i++)
            {
                roomNames[i].UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width < TVWindow.GetWindowUnitSize(Window.Instance).Height
                    ? new UnitSize(114, 7) : new UnitSize(164, 7);

                cameraNames[i].UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width < TVWindow.GetWindowUnitSize(Window.Instance).Height
                    ? new UnitSize(114, 8) : new UnitSize(164, 8);

                // The handle's bool conversion skips slots not yet created; the placeholder icons
                // are 16 wide, so the width check leaves them at 16x16.
                if ((bool)thumbnailImages[i] && thumbnailImages[i].UnitSizeWidth > 16)
                {
                    thumbnailImages[i].UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width < TVWindow.GetWindowUnitSize(Window.Instance).Height
                            ? new UnitSize(119, 94) : new UnitSize(169, 94);
                }
                if (errorGuides[i])
                {
                    errorGuides[i].UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width < TVWindow.GetWindowUnitSize(Window.Instance).Height
                        ? new UnitSize(119, 10) : new UnitSize(169, 10);
                }
            }

            if (video != null) video.UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width < TVWindow.GetWindowUnitSize(Window.Instance).Height
                    ? new UnitSize(94, 95) : new UnitSize(169, 95);

            layout?.UpdateLayout();
        }

        /// <summary>
        /// Playback failed: the spinner is removed and the focused item falls back to its snapshot
        /// or the error guide.
        /// </summary>
        private void OnVideoErrorOccurred()
        {
            Logger.Start();
            HideLoading();
            ShowThumbnail((int)banner.FocusedItemIndex);
        }

        /// <summary>
        /// Once playback starts, the spinner goes away and the text area is raised so the names
        /// stay above the video.
        /// </summary>
        private void OnVideoPlaying()
        {
            Logger.Start();
            Logger.Info($"Video Area Size : [{video.UnitSize.Width}:{video.UnitSize.Height}]");
            HideLoading();
            bannerItemLayouts[(int)banner.FocusedItemIndex].UpdateLayout();
            textBaseLayouts[(int)banner.FocusedItemIndex].RaiseToTop();
        }

        private void RequestCameraStreamingUrl(Device device)
        {
            Logger.Info($"Cloud Status = {device.CloudDeviceStatus}");
            // Only online devices get a URL request; any other status skips the request and shows
            // the thumbnail or error guide at once.
            if (device.CloudDeviceStatus == CloudDeviceStatus.Online)
            {
                cameraStreamingUrlRequested.OnNext(new Interaction<ICommonDevice>(device));
            }
            else
            {
                video?.Dispose();
                cameraStreamingUrl = null;
                HideLoading();
                ShowThumbnail((int)banner.FocusedItemIndex);
            }
        }

        /// <summary>
        /// Sets the no-snapshot background, adds the placeholder icon once per item, then replaces
        /// the background with /tmp/&lt;DeviceId&gt;.jpg if that file exists; with no file it shows
        /// the refresh error guide.
        /// </summary>
        private void ShowThumbnail(int index)
        {
            thumbnailBaseLayouts[index].BackgroundImage = GlobalImageResourceManager.GetImageResourcePath("no_snapshot.jpg");

            if (thumbnailImages[index] == null)
            {
                thumbnailImages[index] = new ImageBox()
                {
                    UnitSize = new UnitSize(16, 16),
                    ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_card_camera_nothumbnail.svg")
                };

                thumbnailBaseLayouts[index].Add(thumbnailImages[index]);
            }

            // For a DeviceId of "abc" the path checked is /tmp/abc.jpg.
            if (System.IO.File.Exists("/tmp/" + cameras[index].Device.DeviceId + ".jpg"))
            {
                thumbnailBaseLayouts[index].BackgroundImage = @"/tmp/" + cameras[index].Device.DeviceId + ".jpg";
                bannerItemLayouts[index].UpdateLayout();
                textBaseLayouts[index].RaiseToTop();
            }
            else
            {
                ShowErrorGuide(index);
            }
        }

        /// <summary>
        /// Enables the Return-key refresh and shows the refresh guide, creating it on first use for
        /// this item and reusing it afterwards.
        /// </summary>
        private void ShowErrorGuide(int index)
        {
            isPossibleRefresh = true;
            if (errorGuides[index] == null)
            {
                errorGuides[index] = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = TVWindow.GetWindowUnitSize(Window.Instance).Width < TVWindow.GetWindowUnitSize(Window.Instance).Height ? new UnitSize(119, 10) : new UnitSize(169, 10),
                    BackgroundColor = Color.Transparent,
                    PointSize = Constant.T28,
                    TextWeight = "QuavilorOneUI_400",
                    OverflowOption = 2,
                    Text = SmartThingsAppResources.TextResources.Resources.TV_SID_IOTTHINGS_PRESS_SELECT_BUTTON_REFRESH,
                    VerticalAlign = VerticalAlignment.Center,
                    HorizontalAlign = HorizontalAlignment.Center
                };

                thumbnailBaseLayouts[index].Add(errorGuides[index]);
                bannerItemLayouts[index].UpdateLayout();
            }
            else
            {
                errorGuides[index].Show();
            }

            textBaseLayouts[index].RaiseToTop();
        }

        /// <summary>
        /// The previous item reverts to its snapshot, cameraStreamingUrl is cleared so the next
        /// result is accepted, and the canvas is recreated in the focused item before the new URL
        /// request; prevFocusedIndex is updated last because ShowThumbnail needs its old value.
        /// </summary>
        private void BannerFocusChanged(object sender, int e)
        {
            Logger.Info($"FocusItemIndex - {e}");

            roomNameLayouts[prevFocusedIndex].Hide();
            roomNameLayouts[e].Show();

            HideLoading();
            ShowThumbnail(prevFocusedIndex);
            cameraStreamingUrl = null;
            video?.Dispose();
            video = null;
            ShowLoading();
            CreateVideoCanvas();
            bannerItemLayouts[e].UpdateLayout();

            RequestCameraStreamingUrl(cameras[e].Device);
            prevFocusedIndex = e;
        }

        /// <summary>
        /// Handled keys return true to consume the event; other keys and key releases return false.
        /// </summary>
        private bool BannerOnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KEY PRESSED - " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    // Focus is restored before the layout is removed and the page destroyed, so
                    // focus never rests on a view being torn down.
                    case "XF86Back":
                        Logger.Info("Deactive! Close CameraFullView Page");
                        SetFocusBack();
                        Window.Instance.GetDefaultLayer().Remove(layout);
                        DestroyPage();
                        return true;

                    // Left moves the index up and wraps; with 3 cameras, index 2 becomes 0.
                    case "Left":
                        Logger.Info("Move To Left");

                        // Rotate
                        if (banner.FocusedItemIndex >= (cameras.Count - 1))
                            banner.FocusedItemIndex = 0;
                        else
                            banner.FocusedItemIndex++;


                        return true;

                    // Right moves the index down and wraps; with 3 cameras, index 0 becomes 2.
                    case "Right":
                        Logger.Info("Move To Right");

                        // Rotate
                        if (banner.FocusedItemIndex <= 0)
                            banner.FocusedItemIndex = (uint)(cameras.Count - 1);
                        else
                            banner.FocusedItemIndex--;

                        return true;

                    case "Return":
                        // Only true after ShowErrorGuide ran; the refresh recreates the spinner,
                        // canvas and URL request for the focused camera.
                        if (isPossibleRefresh)
                        {
                            Logger.Info("Refresh to play camera");
                            ShowLoading();
                            video?.Dispose();
                            video = null;
                            cameraStreamingUrl = null;
                            CreateVideoCanvas();
                            RequestCameraStreamingUrl(cameras[(int)banner.FocusedItemIndex].Device);
                        }
                        return true;

                    // The stream is released while the app is in the background and rebuilt on
                    // resume for the item at prevFocusedIndex.
                    case "XF86Home":
                        video?.Dispose();
                        video = null;
                        cameraStreamingUrl = null;

                        var app = Tizen.Applications.Application.Current as FluxApplication;
                        if (app != null)
                        {
                            // Declared first and assigned after, so the lambda can remove itself
                            // and run only on the first Resumed event.
                            EventHandler handler = null;
                            handler = (s, eventArgs) =>
                            {
                                Logger.Info("Resumed Event");
                                // Posting to the context moves the rebuild onto the UI
                                // synchronization context.
                                context.Post(_ =>
                                {
                                    Logger.Info("POST");
                                    ShowLoading();
                                    CreateVideoCanvas();
                                    bannerItemLayouts[prevFocusedIndex].UpdateLayout();
                                    roomNameLayouts[prevFocusedIndex].Show();
                                    RequestCameraStreamingUrl(cameras[prevFocusedIndex].Device);
                                }, null);

                                app.Resumed -= handler;
                            };

                            app.Resumed += handler;
                        }
                        else
                        {
                            Logger.Error("casting failed.");
                        }

                        return true;
                }
            }

            return false;
        }

        private void SetFocusBack()
        {
            Logger.Start();
            Logger.Info($"From loaded : {fromLoaded}");
            // From the device group view: with no remembered model, the next focusable device to
            // the right becomes the right neighbour and focus stays put; otherwise focus moves to
            // the remembered model.
            if (fromLoaded == LaunchMode.HOMEPAGE_DEVICE_GROUP)
            {
                var manager = Scene3DMapManager.GetInstance(context);
                var focusedView = FocusManager.Instance.GetCurrentFocusView();

                if (manager.LastFocusedModel == null)
                {
                    var nextFocus = Scene3DFocusAlgorithm.Instance.GetNextFocusableDevice(
                        focusedView, View.FocusDirection.Right, true);
                    focusedView.RightFocusableView = nextFocus;
                    FocusManager.Instance.SetCurrentFocusView(focusedView);
                }
                else
                {
                    focusedView.RightFocusableView = manager.LastFocusedModel;
                    FocusManager.Instance.SetCurrentFocusView(focusedView.RightFocusableView);
                }
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(focusBackToLastView);
            }
        }

        /// <summary>
        /// Detaches the window and banner handlers before disposing the views, and disposes the bag
        /// last, ending the URL subscription.
        /// </summary>
        public void DestroyPage()
        {
            Logger.Start();

            Window.Instance.Resized -= OnWindowResized;

            banner.KeyEvent -= BannerOnKeyEvent;
            banner.FocusChangedEvent -= BannerFocusChanged;
            banner?.Dispose();
            banner = null;

            layout?.Dispose();
            layout = null;

            cameraStreamingUrl = null;
            video?.Dispose();
            video = null;
            disposeBag.Dispose();
        }

        /// <summary>
        /// Pairs a device with its room so each banner item can show both names.
        /// </summary>
        private struct Camera
        {
            public Room Room { get; set; }
            public Device Device { get; set; }

            public Camera(Room room, Device device)
            {
                Room = room;
                Device = device;
            }
        }
    }
}
