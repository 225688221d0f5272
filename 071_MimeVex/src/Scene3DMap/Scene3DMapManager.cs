/*
 * Runs a single map scene that shows devices on a 2D top view or a 3D perspective view and keeps
 * it in step with location map updates. Work is marshalled onto the captured synchronization
 * context. The constructor posts UIInit and Bind there. Bind subscribes to the view model's
 * ChangedMap stream and dispatches each event by ChangeState to map builds, device adds, removals,
 * repositioning, icon, status, energy or favorite updates. Three stores keyed by device id are
 * filled together when items are built and emptied together in Clear3DMapView: devices (built
 * items, including per-room 'more' items), allDevicesInfo (geometry) and lottieInfo (2D
 * animations). Unplaced devices are grouped under a room 'more' item whose popup MoreDeviceManager
 * handles, and focus, touch and key handlers drive tooltips, focus effects and device actions
 * under the current filter.
 */
using System;
using Tizen.Applications;
using Tizen.TV.FLUX;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Linq;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;
using RendaVan.STViewModel;
using System.IO;
using System.Threading.Tasks;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Scene3D;
using MimeVex.Scene3DMap.MapComponent;
using MimeVex.Utility;
using ZenlaLix.MapData;
using RendaVan.Config;
using RendaVan.Common;
using MimeVex.STComponent.Popups;
using RendaVan.STMapModel;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using TextResources = SmartThingsAppResources.TextResources.Resources;

namespace MimeVex.Scene3DMap
{
    /// <summary>
    /// The constructor is private, so instances come only from GetInstance. All UI building is
    /// posted to the context given at creation.
    /// </summary>
    internal class Scene3DMapManager : IDisposable
    {
        /// <summary>
        /// Limit for enabling 3D models. AddedDevice compares the batch size against it: a batch of
        /// 399 devices can get 3D models, a batch of 400 gets 2D icons only.
        /// UpdatePositionDeviceItem and UpdateDeviceItemIcon compare the count of allDevicesInfo
        /// instead.
        /// </summary>
        static readonly int maxDevicesToSupport3DObjects = 400;

        #region Singleton
        /// <summary>
        /// Passed unchanged to the camera control in SceneViewInit as its zoom levels.
        /// </summary>
        private int[] zoomLevels = new int[] { 90, 110, 120 };
        /// <summary>
        /// Lazy holder, so the constructor runs on the first Value read. GetInstance replaces it
        /// once the held instance reports itself disposed.
        /// </summary>
        private static Lazy<Scene3DMapManager> instance;

        private ContainerComponent containerComponent;
        private FluxView fluxView;
        private View mapView;
        /// <summary>
        /// Created by FocusGainedForDevice when the handle tests false, and disposed by
        /// FocusLostForDevice after each top-view focus loss, so each top-view focus builds a fresh
        /// one. Every created instance is also added to disposeBag.
        /// </summary>
        private LottieAnimationView focusedEffect2D;
        /// <summary>
        /// Created in RedrawAll or RedrawAllDevices when the handle tests false. It is attached to
        /// an item on focus gain in perspective view and removed on focus loss.
        /// </summary>
        private LottieAnimationView focusedEffect3D;
        private MimeVex.Scene3DMap.MapComponent.SceneComponent sceneComponent; //Component with utility functions
        private SceneControl sceneControl; //Initiate and manage 3D map view
        private CameraControl cameraControl; //Camera control
        /// <summary>
        /// Set by ResetMapInfo. RelocateNoRoomIcon and MoreDeviceIconClick treat the item whose id
        /// equals this value as the no-room item.
        /// </summary>
        private string currentLocationId = null;
        /// <summary>
        /// File path that Build3DMap reads. ResetMapInfo sets it before each build.
        /// </summary>
        private string mapPath = null;
        /// <summary>
        /// Set in FocusGainedForDevice. It is cleared on focus loss, on clearing, on removal of
        /// that item, and when that device stops being a favorite.
        /// </summary>
        private DeviceItemInfo focusedModel = null;
        /// <summary>
        /// Unlike focusedModel, this survives focus loss and is handed to pages opened from a
        /// device. Filter changes, redraws and removal of the focused item reset it.
        /// </summary>
        private DeviceItemInfo lastFocusedModel = null;
        /// <summary>
        /// One shared object reused for every click and long press. DeviceIconClickAsync overwrites
        /// only DeviceId, and StateText for refrigerators, so its other fields keep whatever an
        /// earlier long press stored.
        /// </summary>
        private Device clickedDevice = new Device();
        private MapFilterOption currentMapFilterOption = MapFilterOption.AllDevices;
        /// <summary>
        /// When this equals DeviceList, Build3DMap selects the top camera before showing a map.
        /// </summary>
        private DeviceComponentType currentSelectedViewType;
        /// <summary>
        /// Built items, both placed devices and room 'more' items. IsDeviceIdOnDeviceItemInfo and
        /// TouchEventHandler scan it in insertion order.
        /// </summary>
        private List<DeviceItemInfo> devices = new List<DeviceItemInfo>();
        private MoreDeviceManager moreDeviceManager;
        /// <summary>
        /// Cleared in ShowView when a camera transition starts and set again in
        /// OnCameraTransitionFinished. While it is false, CheckDrawingPossibility refuses view
        /// requests.
        /// </summary>
        private bool isMapFocusable = true;
        /// <summary>
        /// A view request that arrived when drawing was not possible. Only RedrawAll replays it,
        /// after devices are added, and then resets it to NoRequest.
        /// </summary>
        private RequestedMapViewType unhandledShowRequest = RequestedMapViewType.NoRequest;
        /// <summary>
        /// Given every incoming ChangedMap before dispatch. RelocateNoRoomIcon asks it for the
        /// no-room position for the camera's aspect ratio.
        /// </summary>
        private NoRoomLocator noRoomLocator = new NoRoomLocator();
        /// <summary>
        /// Geometry per id. It holds placed devices, unplaced devices under their own ids, and
        /// synthetic 'more' entries under room ids. Filters, tooltips and click routing read it,
        /// and several handlers index it directly, so an id must be present there.
        /// </summary>
        private Dictionary<string, DeviceGeometry> allDevicesInfo = new Dictionary<string, DeviceGeometry>();
        /// <summary>
        /// 2D Lottie view per id, used when a state animation is played on the 2D icon.
        /// </summary>
        private Dictionary<string, LottieAnimationView> lottieInfo = new Dictionary<string, LottieAnimationView>();
        /// <summary>
        /// Holds posted subscriptions and the focus effect views. It is disposed only in
        /// Dispose(bool).
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Used only to subscribe to the location map stream. Results are observed back on context.
        /// </summary>
        private readonly NewThreadScheduler scheduler = new NewThreadScheduler();
        private TizenSynchronizationContext context;
        /// <summary>
        /// Set once by Dispose(bool). GetInstance reads it to decide whether a new instance is
        /// needed.
        /// </summary>
        private bool disposedValue;
        /// <summary>
        /// Orientation last seen. OnSceneViewUpdated compares against it to detect rotation.
        /// </summary>
        private Window.WindowOrientation currentOrientation;
        private Layout layout;
        #endregion Singleton

        #region Public Interface
        /// <summary>
        /// Returns the layout object.
        /// </summary>
        public Layout Layout
        {
            get
            {
                return layout;
            }
        }

        public ContainerComponent ContainerComponent
        {
            get
            {
                return containerComponent;
            }
        }

        /// <summary>
        /// Kept after focus moves away, so pages opened from a device receive the item focused
        /// before them.
        /// </summary>
        public DeviceItemInfo LastFocusedModel
        {
            get
            {
                return lastFocusedModel;
            }
        }

        /// <summary>
        /// False while a camera transition is in progress.
        /// </summary>
        public bool IsMapFocusable
        {
            get
            {
                return isMapFocusable;
            }
        }

        public MapFilterOption CurrentMapFilterOption
        {
            get
            {
                return currentMapFilterOption;
            }
        }

        /// <summary>
        /// Raised when the map has been loaded and its appear animation has started.
        /// </summary>
        public event EventHandler<EventArgs> DrawingFinished;

        /// <summary>
        /// This method returns Scene3DMapManager as Singleton object.
        /// </summary>
        /// <param name="context">Context to be used as a main thread context.</param>
        /// <returns>The singleton Scene3DMapManager.</returns>
        public static Scene3DMapManager GetInstance(TizenSynchronizationContext context)
        {
            // A new Lazy is created when there is none or the held instance is disposed. The
            // context argument is only used when a new instance is built, so later calls ignore it
            // while an instance is alive.
            if (instance == null || instance.Value.disposedValue)
            {
                Logger.Info("Scene3DMapManager is disposed. Create new Scene3DMapManager..");
                instance = new Lazy<Scene3DMapManager>(() =>
                {
                    return new Scene3DMapManager(context);
                });
            }

            return instance.Value;
        }

        public static Scene3DMapManager GetInstance()
        {
            // Returns null before any call with a context. No disposal check is made here.
            return instance?.Value;
        }

        public void ShowTopView()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // Any open 'more' popup is closed before the view request is posted. The camera change
            // itself runs later on context.
            CloseMorePopup();
            ShowView(RequestedMapViewType.TopView);
        }

        public void ShowPerspectiveView()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            CloseMorePopup();
            ShowView(RequestedMapViewType.PerspectiveView);
        }

        private RequestedMapViewType currentView
        {
            get
            {
                // Read from the camera each time rather than stored. Any camera that is not the
                // top view counts as perspective.
                return cameraControl.IsTopViewCamera() ? RequestedMapViewType.TopView : RequestedMapViewType.PerspectiveView;
            }
        }

        /// <summary>
        /// Checks whether the map is loaded and no camera transition is in progress.
        /// </summary>
        /// <returns>true if drawing is possible, false otherwise.</returns>
        private bool CheckDrawingPossibility(RequestedMapViewType viewType)
        {
            // mapView is assigned only in Build3DMap, so requests before the first successful
            // build fail here.
            if (mapView == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "!!! MAP has not been LOADED");
                return false;
            }

            if (!isMapFocusable)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "transition in progress");
                return false;
            }

            return true;
        }

        /// <summary>
        /// change camera view according to selected viewtype via camera control.
        /// If it's not possible to draw (the map is not ready yet or screen is transitioning), the request is just kept as unhandledShowRequest.
        /// </summary>
        private void ShowView(RequestedMapViewType viewType)
        {
            Logger.InfoTag(Scene3DOption.LogTag, $"Change View to {viewType}");
            // The work is posted with Observable.Return(...).ObserveOn(context), so it runs on the
            // context thread after this method returns. Example: ShowTopView while perspective is
            // shown and no transition runs sets isMapFocusable to false, hides tooltips and starts
            // the top camera; OnCameraTransitionFinished later restores the flag and re-shows
            // devices. A refused request is stored in unhandledShowRequest.
            disposeBag.Add(Observable.Return(viewType).ObserveOn(context).Subscribe(
                (mapViewType) =>
                {
                    if (viewType.Equals(RequestedMapViewType.NoRequest))
                    {
                        Logger.ErrorTag(Scene3DOption.LogTag, $"Invalid DrawDevice Request: {viewType}");
                        return;
                    }

                    if (CheckDrawingPossibility(mapViewType))
                    {
                        // The target view is already shown, so no camera move happens.
                        // isMapFocusable stays true and the items are only re-shown with
                        // animation.
                        if (currentView == mapViewType)
                        {
                            Logger.InfoTag(Scene3DOption.LogTag, $"Skip for transition - from {currentView} to {viewType} but redraw all devices");
                            ShowDevices(true);
                        }
                        else
                        {
                            // Set before the camera call so further view requests are refused
                            // until OnCameraTransitionFinished sets it back.
                            isMapFocusable = false;
                            // Tooltips are hidden for every item. ShowDevices after the transition
                            // re-creates the Energy tooltips where the filter calls for them.
                            MapFluxComponent.HideTooltips(devices);
                            Logger.InfoTag(Scene3DOption.LogTag, $"Map Transition is ongoing...isMapFocusable : {isMapFocusable}");

                            if (mapViewType == RequestedMapViewType.TopView)
                            {
                                cameraControl.ShowTopViewCamera();
                            }
                            else
                            {
                                cameraControl.ShowPerspViewCamera();
                            }
                        }
                    }
                    else
                    {
                        //HomeView를 선택 했을 때, 맵이 로드가 되지 않은 상황임.
                        unhandledShowRequest = viewType;
                    }
                }));
        }
        #endregion

        private Scene3DMapManager(TizenSynchronizationContext context)
        {
            this.context = context;
            // Captured here so the first scene update only relocates the no-room icon after a real
            // rotation.
            currentOrientation = Window.Instance.GetCurrentOrientation();
            moreDeviceManager = new MoreDeviceManager(context);
            // UIInit and Bind run later on context, in this order. Bind attaches handlers to
            // fluxView, sceneControl and cameraControl, which UIInit creates, so they cannot be
            // swapped. The instance is returned before any view exists.
            disposeBag.Add(Observable.Return(true).ObserveOn(context).Subscribe(
                    (isDraw) =>
                    {
                        Logger.Info("Start Scene Init!!");
                        // 3D MAP UI parts Initialize
                        UIInit();
                        //Fluxview binding
                        Bind();
                    }));
            // Set synchronously, before the posted initialisation runs.
            disposedValue = false;
        }

        /// <summary>
        /// Works in two passes. First, each built item has its tooltip hidden and is then shown or
        /// hidden by the filter. Second, each unplaced geometry that passes the filter shows the
        /// item found under its RoomId, without animation. That is how a room's 'more' item appears
        /// when any of its unplaced devices passes the filter.
        /// </summary>
        private void ShowDevices(bool withAnimation)
        {
            foreach (DeviceItemInfo device in devices)
            {
                MapFluxComponent.HideTooltip(device);

                DeviceGeometry deviceGeo = null;
                // The out value comes from allDevicesInfo and is null for an unknown id. A null
                // geometry makes ShowDeviceOnMap skip the animation and hide the tooltip.
                bool needShow = IsFilterIn(device.DeviceId, out deviceGeo);
                if (needShow)
                {
                    Logger.DebugTag(Scene3DOption.LogTag, $"DeviceItemInfo: {device} and deviceGeo: {deviceGeo}");
                    ShowDeviceOnMap(device, deviceGeo, true);
                }
                else
                {
                    device.Hide();
                }
            }

            allDevicesInfo?.ForEach((dev) =>
            {
                DeviceGeometry deviceGeo = null;
                bool needShow = IsFilterIn(dev.Value.DeviceId, out deviceGeo);

                if (needShow && !dev.Value.Placed)
                {
                    // roomDevice is null when no item is built for that room id. ShowDeviceOnMap
                    // then logs and returns.
                    var roomDevice = devices?.Find((item) => item.DeviceId.Equals(dev.Value.RoomId));
                    if (roomDevice != null)
                    {
                        MapFluxComponent.HideTooltip(roomDevice);
                    }
                    ShowDeviceOnMap(roomDevice, deviceGeo, false);
                }
            });
        }

        /// <summary>
        /// The form shown depends on the camera at call time: 2D in top view, 3D otherwise. The
        /// state animation plays on the Lottie view, or on the 3D model in perspective when one
        /// exists. lottieInfo must contain deviceGeo.DeviceId whenever an animation runs on the 2D
        /// icon.
        /// </summary>
        private void ShowDeviceOnMap(DeviceItemInfo device, DeviceGeometry deviceGeo, bool withAnimation)
        {
            Logger.Info("[STAPP_PERFORMANCE] 3D ShowDeviceOnMap() Start", Logger.LogColor.Green, Logger.LogColor.Underline);

            if (device == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "device is null");
                return;
            }

            if (cameraControl.IsTopViewCamera())
            {
                device.Show2D();
                if (withAnimation && deviceGeo != null)
                {
                    sceneComponent.PlayDeviceAnimation(deviceGeo, lottieInfo[deviceGeo.DeviceId]);
                }
            }
            else
            {
                device.Show3D();
                if (withAnimation && deviceGeo != null)
                {
                    if (device?.Icon3D != null)
                    {
                        sceneComponent.PlayDeviceAnimation(deviceGeo, device.Icon3D as Model);
                    }
                    else
                    {
                        sceneComponent.PlayDeviceAnimation(deviceGeo, lottieInfo[deviceGeo.DeviceId]);
                    }
                }
            }

            // The room id comparison keeps an item whose id is its geometry's room id from getting
            // an Energy tooltip. In ShowDevices' second pass the room item is paired with an
            // unplaced device's geometry, so it matches and has its tooltip hidden.
            if (currentMapFilterOption == MapFilterOption.Energy && deviceGeo != null && !device.DeviceId.Equals(deviceGeo.RoomId))
            {
                MapFluxComponent.CreateAndShowTooltip(device, deviceGeo, false, false, currentMapFilterOption);
            }
            else
            {
                MapFluxComponent.HideTooltip(device);
            }
        }

        private void ShowDevicesRequest(MapFilterOption option)
        {
            CloseMorePopup();
            // The filter change and redraw are posted, so currentMapFilterOption still holds the
            // old value when the public Set method returns.
            disposeBag.Add(Observable.Return(option).ObserveOn(context).Subscribe((filterOption) =>
            {
                currentMapFilterOption = filterOption;
                ShowDevices(true);
            }));
        }

        public void SetCurrentSelectedViewType(DeviceComponentType selectedViewType)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            currentSelectedViewType = selectedViewType;
            Logger.InfoTag(Scene3DOption.LogTag, $"currentSelectedViewType : {currentSelectedViewType}");
        }

        /// <summary>
        /// lastFocusedModel is cleared at once, before the posted filter change runs. The other
        /// three filter setters follow the same pattern.
        /// </summary>
        public void SetFilterAllDevices()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            ShowDevicesRequest(MapFilterOption.AllDevices);
            lastFocusedModel = null;
        }

        public void SetFilterFavorites()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            ShowDevicesRequest(MapFilterOption.Favorites);
            lastFocusedModel = null;
        }

        public void SetFilterEnergy()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            ShowDevicesRequest(MapFilterOption.Energy);
            lastFocusedModel = null;
        }

        public void SetFilterLights()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            ShowDevicesRequest(MapFilterOption.Lights);
            lastFocusedModel = null;
        }

        public void StopDeviceAnimation()
        {
            Logger.Start();
            // Hands the whole lottieInfo map to the scene component, which stops the animations on
            // the map.
            sceneComponent.StopAllAnimationOn3DMap(lottieInfo);
        }

        /// <summary>
        /// Looks the geometry up first, so the caller receives it even under AllDevices. Under any
        /// other filter, a missing id means hidden. Example: with Lights selected, an id absent
        /// from allDevicesInfo returns false and leaves deviceGeo null.
        /// </summary>
        public bool IsFilterIn(string deviceId, out DeviceGeometry deviceGeo)
        {
            allDevicesInfo.TryGetValue(deviceId, out deviceGeo);

            if (currentMapFilterOption == MapFilterOption.AllDevices)
            {
                return true;
            }

            if (deviceGeo != null)
            {
                return IsFilterIn(deviceGeo);
            }
            else
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"Can't find {deviceId} in allDevicesInfo");
                return false;
            }
        }

        /// <summary>
        /// The caller must pass a non-null geometry. Lights matches one exact device type string,
        /// Favorites reads IsFavorite, and Energy reads IsSupportEnergy. An unknown option is
        /// logged and lets the device through.
        /// </summary>
        private bool IsFilterIn(DeviceGeometry deviceGeo)
        {
            switch (currentMapFilterOption)
            {
                case (MapFilterOption.AllDevices):
                    return true;
                case (MapFilterOption.Lights):
                    return deviceGeo.DeviceType == "oic.d.light";
                case (MapFilterOption.Favorites):
                    return deviceGeo.IsFavorite;
                case (MapFilterOption.Energy):
                    Logger.DebugTag(Scene3DOption.LogTag, $"Energy: {deviceGeo.Name}: {deviceGeo.ConsumedEnergy}, Saving Mode:{deviceGeo.EnergySavingMode}");
                    return deviceGeo.IsSupportEnergy;
                default:
                    Logger.ErrorTag(Scene3DOption.LogTag, $"Unsupported Filter Option: {currentMapFilterOption}");
                    return true;
            }
        }

        private void Bind()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            var viewModel = SmartThingsViewModel.GetInstance();
            // Subscribed on the new-thread scheduler and observed on context, so every case below
            // runs on the UI thread, one event at a time and in arrival order.
            disposeBag.Add(viewModel.LocationMapUpdated
                .SubscribeOn(scheduler)
                .ObserveOn(context)
                .Subscribe((updatedLocationMap) =>
                {
                    Logger.Info($"### Event received : {updatedLocationMap.ChangeState}: devices:{updatedLocationMap.Devices?.Count}", Logger.LogColor.Yellow);
                    // The locator is updated before dispatch, so a redraw in the same event
                    // already uses the new no-room data.
                    noRoomLocator.Set(updatedLocationMap);
                    switch (updatedLocationMap.ChangeState)
                    {
                        case MapChangeState.RedrawAll:
                            RedrawAll(updatedLocationMap);
                            break;
                        case MapChangeState.JustDrawMap:
                            JustDrawMap(updatedLocationMap);
                            break;
                        case MapChangeState.RedrawAllDevices:
                            // RedrawAllDevices needs an existing map view. Without one, the full
                            // map is built first.
                            if (mapView == null)
                            {
                                RedrawAll(updatedLocationMap);
                            }
                            else
                            {
                                RedrawAllDevices(updatedLocationMap);
                            }
                            break;
                        case MapChangeState.AddedDevice:
                            AddedDevice(updatedLocationMap.Devices);
                            break;
                        case MapChangeState.UpdatedDevicePosition:
                            UpdatedDevicePosition(updatedLocationMap.Devices);
                            break;
                        case MapChangeState.UpdatedDeviceIcon:
                            UpdatedDeviceIcon(updatedLocationMap.Devices);
                            break;
                        case MapChangeState.RemovedDevice:
                            RemovedDevice(updatedLocationMap.Devices);
                            break;
                        case MapChangeState.UpdatedDeviceStatus:
                            UpdatedDeviceStatus(updatedLocationMap.Devices);
                            break;
                        case MapChangeState.UpdatedDeviceLifeInformation:
                            UpdatedDeviceLifeInformation(updatedLocationMap.Devices);
                            break;
                        case MapChangeState.UpdatedFavorites:
                            UpdatedFavorites(updatedLocationMap.Devices);
                            break;
                        case MapChangeState.UpdatedMapImage:
                            // A new map image drops all items and disposes the map view without
                            // rebuilding anything.
                            ClearAllMapView();
                            break;
                        default:
                            break;
                    }
                }));

            // Handlers are attached after the subscription. They reference the controls that
            // UIInit has already created on the same posted action.
            SetEventHandler();
        }

        /// <summary>
        /// Creates the transparent flux view filling its parent and wraps it in the container
        /// component. It then builds the scene and camera controls on that view and tries to draw a
        /// cached map. SceneViewInit must come before DrawInitailly, which uses sceneControl and
        /// sceneComponent.
        /// </summary>
        private void UIInit()
        {
            var timer = PerformanceChecker.Start();
            Logger.Info("[STAPP_PERFORMANCE] 3D UIInit() Start", Logger.LogColor.Green, Logger.LogColor.Underline);
            Logger.StartTag(Scene3DOption.LogTag);

            fluxView = new FluxView()
            {
                Name = "fluxview",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                BackgroundColor = Color.Transparent
            };

            containerComponent = new ContainerComponent(fluxView)
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent
            };
            containerComponent.UpdateLayout();

            SceneViewInit();
            DrawInitailly();
            PerformanceChecker.End(timer, "3D UIInit End");
        }

        /// <summary>
        /// Draws only the cached map of the last selected location, with an empty device list and
        /// the cached room properties, so a map can appear before live data. It returns early when
        /// there is no stored location id or no cached path for it.
        /// </summary>
        private void DrawInitailly()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            string lastLocationId = AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId;
            if (string.IsNullOrEmpty(lastLocationId))
            {
                Logger.InfoTag(Scene3DOption.LogTag, "No cached location");
                return;
            }

            var mapDataHandler = new SimpleMapDataHandler(lastLocationId);
            string cachedMapPath = mapDataHandler.MapPath(lastLocationId);
            if (string.IsNullOrEmpty(cachedMapPath))
            {
                Logger.InfoTag(Scene3DOption.LogTag, "No cached map for " + lastLocationId);
                return;
            }

            var changedMap = new ChangedMap()
            {
                ChangeState = MapChangeState.JustDrawMap,
                LocationId = lastLocationId,
                Devices = new List<DeviceGeometry>(),
                Rooms = mapDataHandler.GetAdditionalPropertyList(lastLocationId),
                MapPath = cachedMapPath
            };
            JustDrawMap(changedMap);
        }

        private void SceneViewInit()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            Scene3DOption.AppDirectory = Tizen.Applications.Application.Current.DirectoryInfo;
            // Scene and camera controls are bound to fluxView. cameraControl comes from
            // sceneControl, so it must be read after sceneControl is created.
            sceneControl = new SceneControl(fluxView);
            cameraControl = sceneControl.GetCameraControl();
            cameraControl.SetZoomLevels(zoomLevels);
            sceneComponent = new MimeVex.Scene3DMap.MapComponent.SceneComponent();
        }

        /// <summary>
        /// Paired with RemoveEventHandler, which detaches the same five handlers in Dispose. The
        /// focus manager is a shared instance, so its handler stays attached until that removal.
        /// </summary>
        private void SetEventHandler()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            FocusManager.Instance.FocusChanged += OnFocusChanged;
            sceneControl.OnMapLoaded += OnMapLoaded;
            cameraControl.OnTransitionFinished += OnCameraTransitionFinished;
            cameraControl.OnSceneUpdated += OnSceneViewUpdated;
            fluxView.TouchEvent += TouchEventHandler;
        }

        /// <summary>
        /// The null checks let Dispose run even if the posted UIInit has not created the controls.
        /// </summary>
        private void RemoveEventHandler()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            FocusManager.Instance.FocusChanged -= OnFocusChanged;
            if (sceneControl != null)
            {
                sceneControl.OnMapLoaded -= OnMapLoaded;
            }

            if (cameraControl != null)
            {
                cameraControl.OnTransitionFinished -= OnCameraTransitionFinished;
                cameraControl.OnSceneUpdated -= OnSceneViewUpdated;
            }

            if (fluxView != null)
            {
                fluxView.TouchEvent -= TouchEventHandler;
            }
        }

        #region Event Handling From Flux View
        private void OnFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            Logger.InfoTag(Scene3DOption.LogTag, $"{sender} from {e.Previous?.GetType()}:{e.Previous?.Name}:{e.Previous?.ID} to {e.Current?.Name}:{e.Current?.ID}");
            // Switches the focus manager's custom algorithm when focus crosses between device
            // items and other views. Device, or nothing, to a non-device installs the custom
            // algorithm; a non-device, or nothing, to a device installs the scene algorithm. With
            // Previous null exactly one of the two applies, chosen by Current, and moves between
            // two devices or two non-devices change nothing.
            if (e.Previous == null
                || e.Previous is DeviceItemInfo)
            {
                if (!(e.Current is DeviceItemInfo))
                {
                    // Previous Device -> Non Device
                    Logger.InfoTag(Scene3DOption.LogTag, "enable custom focus algorithm");
                    // enable custom focus algorithm
                    FocusManager.Instance.SetCustomAlgorithm(STCustomFocusAlgorithm.Instance);
                }
            }

            if (e.Previous == null
                || !(e.Previous is DeviceItemInfo))
            {
                if (e.Current is DeviceItemInfo)
                {
                    // Previous Non Device -> Device
                    Logger.InfoTag(Scene3DOption.LogTag, "enable scene3d algorithm");
                    Logger.InfoTag(Scene3DOption.LogTag, " - lastFocusedModel = " + (lastFocusedModel?.DeviceId ?? "no lastFocusedModel id") + ", " + (lastFocusedModel?.Name ?? "no lastFocusedModel name") + ")");
                    // enable scene3d focus algorithm.
                    FocusManager.Instance.SetCustomAlgorithm(Scene3DFocusAlgorithm.Instance);
                }
            }
        }

        /// <summary>
        /// This method is the event handler of PositionChanged in DeviceItemInfo.
        /// </summary>
        /// <param name="sender">DeviceItemInfo which is sender of PositionChanged event.</param>
        /// <param name="e">EventArgs of PositionChanged event if device is focused. This method will make Tooltip update.</param>
        private void OnUpdated(object sender, EventArgs e)
        {
            // Implement tooltip update
            DeviceItemInfo deviceItem = sender as DeviceItemInfo;
            Logger.DebugTag(Scene3DOption.LogTag, deviceItem?.Name ?? "");
            // Attached to PositionChanged only while an item is focused, so it re-shows the
            // focused item's tooltip after the item moves. The sender is used only for logging.
            if (focusedModel != null
                && focusedModel.Tooltip is Tooltip)
            {
                Logger.DebugTag(Scene3DOption.LogTag, $"Show Tooltip of {focusedModel.Name} by OnUpdated");
                (focusedModel.Tooltip as Tooltip).Show();
            }
        }

        /// <summary>
        /// Event handler that called when the camera view changes and the transition is completed.
        /// </summary>
        /// <param name="sender">CameraController that changes camera transition.</param>
        /// <param name="e">Event args.</param>
        private void OnCameraTransitionFinished(object sender, EventArgs e)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // Very important logic. Attention.
            isMapFocusable = true;
            Logger.InfoTag(Scene3DOption.LogTag, $"OnCameraTransitionFinished isMapFocusable = {isMapFocusable}", Logger.LogColor.Yellow);

            // Items are re-shown in the form of the new camera, because ShowDeviceOnMap picks 2D
            // or 3D from the camera at this moment. A view request refused during the transition
            // is not retried here.
            ShowDevices(true);
        }

        private void OnSceneViewUpdated(object sender, EventArgs e)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            Window.WindowOrientation orientation = Window.Instance.GetCurrentOrientation();
            // Only a real orientation change moves the no-room icon. Every update closes the
            // 'more' popup and re-shows all items with animation.
            if (currentOrientation != orientation)
            {
                Logger.Info($"Orientation has been changed!! from {currentOrientation} to {orientation}");
                currentOrientation = orientation;
                RelocateNoRoomIcon();
            }

            CloseMorePopup();
            ShowDevices(true);
        }

        private void RelocateNoRoomIcon()
        {
            // The no-room item is the built item whose id equals currentLocationId. Its position
            // is replaced only when x or y differs from the locator's answer, and z is kept on the
            // device layer.
            if (IsDeviceIdOnDeviceItemInfo(currentLocationId, out DeviceItemInfo deviceInfo) && deviceInfo != null)
            {
                int[] noRoomLocatorPosition = noRoomLocator.Position(cameraControl.AspectRatio);
                if (noRoomLocatorPosition != null && deviceInfo.Position != null)
                {
                    Logger.DebugTag(Scene3DOption.LogTag, $"noRoomPos = ({noRoomLocatorPosition[0]}, {noRoomLocatorPosition[1]})");
                    if (deviceInfo.Position[0] != noRoomLocatorPosition[0]
                        || deviceInfo.Position[1] != noRoomLocatorPosition[1])
                    {
                        deviceInfo.Position = new Position(noRoomLocatorPosition[0], noRoomLocatorPosition[1], PositionZProperty.Device);
                    }
                }
            }
        }

        private void CloseMorePopup()
        {
            Logger.DebugTag(Scene3DOption.LogTag, "Close More Popup");
            // Close More Device Popup
            if (moreDeviceManager.IsThereFocusedPopup())
            {
                disposeBag.Add(Observable.Return("close more popup").ObserveOn(context).Subscribe((location) =>
                {
                    if (moreDeviceManager.IsThereFocusedPopup(out string deviceId))
                    {
                        Logger.DebugTag(Scene3DOption.LogTag, $"Real Close More Popup for {deviceId}");
                        if (!deviceId.IsNullOrEmpty())
                        {
                            moreDeviceManager.ClosePopup(deviceId);
                        }
                    }
                }));
            }
        }
        #endregion Event Handler

        #region Control Device
        private bool TouchEventHandler(object sender, Tizen.NUI.BaseComponents.View.TouchEventArgs args)
        {
            // Only a touch-down is handled. Visible items are hit-tested in list order and the
            // first hit consumes the event. A tap on the focused item executes it, while a tap on
            // another item only focuses it, so acting on an unfocused device needs two taps.
            // Misses and other touch states return false.
            if (args.Touch.GetState(0) == PointStateType.Down)
            {
                CloseMorePopup();
                Vector2 pointerPosition = args.Touch.GetLocalPosition(0);
                foreach (DeviceItemInfo device in devices)
                {
                    if (device.Visibility && device.IsInRect(pointerPosition.X, pointerPosition.Y))
                    {
                        var focusedDevice = FocusManager.Instance.GetCurrentFocusView() as DeviceItemInfo;
                        if (device == focusedDevice)
                        {
                            ExecuteDevice(device.DeviceId);
                        }
                        else
                        {
                            SetDeviceFocus(device.DeviceId);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        private void SetDeviceFocus(string deviceId)
        {
            Logger.DebugTag(Scene3DOption.LogTag, $"Focus to {deviceId}");
            // The id is looked up again on context, so an item removed before the posted action
            // runs is skipped.
            disposeBag.Add(Observable.Return(deviceId).ObserveOn(context).Subscribe((id) =>
            {
                if (IsDeviceIdOnDeviceItemInfo(deviceId, out DeviceItemInfo device))
                {
                    FocusManager.Instance.SetCurrentFocusView(device);
                }
            }));
        }

        private void ExecuteDevice(string deviceId)
        {
            Logger.DebugTag(Scene3DOption.LogTag, $"Execute {deviceId}");
            // The network is checked synchronously. Without it a toast is shown and nothing is
            // posted.
            if (!CommonUtility.IsNetworkAvailable())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "Network is not available.");
                STComponent.Popups.ToastPopup.Instance.Show(TextResources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            disposeBag.Add(Observable.Return(deviceId).ObserveOn(context).Subscribe(async (id) =>
            {
                if (IsDeviceIdOnDeviceItemInfo(deviceId, out DeviceItemInfo device))
                {
                    // Items of the 'more' type open their room popup. Every other item goes
                    // through the device click routing.
                    if (device.DeviceType.Equals(moreDeviceIconType))
                    {
                        MoreDeviceIconClick(device);
                    }
                    else
                    {
                        await DeviceIconClickAsync(device);
                    }
                }
            }));
        }
        #endregion Control Device

        /// <summary>
        /// Keeps the map view but rebuilds every item. Focus is moved off the focused item to the
        /// left focusable UI first, because Clear3DMapView disposes all items. An empty or null
        /// list disposes the map view and stops. Unlike RedrawAll, no pending view request is
        /// replayed.
        /// </summary>
        private void RedrawAllDevices(ChangedMap changedMapInfo)
        {
            var timer = PerformanceChecker.Start();
            Logger.Info("[STAPP_PERFORMANCE] 3D RedrawAllDevices() Start", Logger.LogColor.Green, Logger.LogColor.Underline);
            Logger.StartTag(Scene3DOption.LogTag);

            // @brief PreInit previous focus instance when current device count is 0 OR tooltip won  move focus if device move to location.
            if (focusedModel)
            {
                FocusManager.Instance.SetCurrentFocusView(Scene3DFocusAlgorithm.Instance.LeftFocusableUI);

                focusedModel = null;
                lastFocusedModel = null;
            }

            Clear3DMapView();

            if (changedMapInfo.Devices.IsNullOrEmpty())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "## No Device Info !! - Skip to build 3D MAP");
                sceneControl.DisposeMapView();
                PerformanceChecker.End(timer, "RedrawAllDevices End");
                return;
            }

            // @brief Initialize focus effect object if it doesn't exist.
            if (!focusedEffect3D)
            {
                focusedEffect3D = sceneComponent?.FocusedEffect3D();
                disposeBag.Add(focusedEffect3D);
            }

            // @brief Draw Devices
            AddedDevice(changedMapInfo.Devices);
            PerformanceChecker.End(timer, "RedrawAllDevices End");
        }

        /// <summary>
        /// Full rebuild in a fixed order: clear items, store the new location and path, build the
        /// map, add room labels, ensure the 3D focus effect, add devices, then replay a deferred
        /// view request. A failed build returns after the clearing, leaving no items and the
        /// request still pending.
        /// </summary>
        private void RedrawAll(ChangedMap changedMapInfo)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            Clear3DMapView();
            ResetMapInfo(changedMapInfo);
            if (!Build3DMap(mapPath))
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "## Failed to build 3d MAP");
                return;
            }

            // Rooms must not be null. Each room gets a name label added to the newly created map
            // view.
            changedMapInfo.Rooms.ForEach((r) =>
            {
                var roomNameTextLabel = sceneComponent.AddRoomName(r);
                mapView?.Add(roomNameTextLabel);
            });

            // @brief Initialize focus effect object if it doesn't exist.
            if (!focusedEffect3D)
            {
                focusedEffect3D = sceneComponent?.FocusedEffect3D();
                disposeBag.Add(focusedEffect3D);
            }

            // @brief Draw Devices
            AddedDevice(changedMapInfo.Devices);

            // @brief Process pending requests
            if (!unhandledShowRequest.Equals(RequestedMapViewType.NoRequest))
            {
                // Replayed only after devices exist, so the posted ShowView has items to show or
                // transition. It is reset right after posting, because the posted action runs
                // later.
                Logger.InfoTag(Scene3DOption.LogTag, $"There is an unhandledShowRequest: {unhandledShowRequest}");
                ShowView(unhandledShowRequest);
                unhandledShowRequest = RequestedMapViewType.NoRequest;
            }
        }

        /// <summary>
        /// Does the first half of RedrawAll only: the map and room labels are built, but no devices
        /// are added and no pending request is replayed. It serves both the cached startup map and
        /// JustDrawMap events.
        /// </summary>
        private void JustDrawMap(ChangedMap changedMapInfo)
        {
            var timer = PerformanceChecker.Start();
            Logger.Info("[STAPP_PERFORMANCE] 3D JustDrawMap() Start", Logger.LogColor.Green, Logger.LogColor.Underline);
            Logger.StartTag(Scene3DOption.LogTag);
            Clear3DMapView();
            ResetMapInfo(changedMapInfo);
            if (!Build3DMap(mapPath))
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "## Failed to build 3d MAP");
                PerformanceChecker.End(timer, "JustDrawMap End");
                return;
            }

            changedMapInfo.Rooms.ForEach((r) =>
            {
                var roomNameTextLabel = sceneComponent.AddRoomName(r);
                mapView?.Add(roomNameTextLabel);
            });

            PerformanceChecker.End(timer, "JustDrawMap End");
        }

        private void AddedDevice(List<DeviceGeometry> addedDeviceItem)
        {
            Logger.Info("[STAPP_PERFORMANCE] 3D AddedDevice() Start", Logger.LogColor.Green, Logger.LogColor.Underline);
            Logger.StartTag(Scene3DOption.LogTag);
            // One decision for the whole batch, based on its size rather than on items already on
            // the map. Example: 12 devices may get 3D models where a model path exists, while 400
            // or more all get 2D icons only.
            bool allow3D = addedDeviceItem.Count < maxDevicesToSupport3DObjects;
            foreach (DeviceGeometry deviceItem in addedDeviceItem)
            {
                AddDeviceItem(deviceItem, allow3D);
            }
        }

        private void UpdatedDevicePosition(List<DeviceGeometry> updatedDeviceItem)
        {
            // Each device is removed and re-added, so its item is rebuilt with fresh handlers at
            // the new position.
            foreach (DeviceGeometry deviceItem in updatedDeviceItem)
            {
                UpdatePositionDeviceItem(deviceItem);
            }
        }

        private void UpdatedDeviceIcon(List<DeviceGeometry> updatedDeviceItem)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            foreach (DeviceGeometry deviceItem in updatedDeviceItem)
            {
                UpdateDeviceItemIcon(deviceItem);
            }
        }

        private void UpdatedFavorites(List<DeviceGeometry> updatedDeviceItem)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // Only the stored IsFavorite flag changes here; items are not re-shown. For an id
            // missing from allDevicesInfo the lookup gives null, and null compared with false is
            // false, so the focus references are left alone.
            foreach (DeviceGeometry deviceInfo in updatedDeviceItem)
            {
                allDevicesInfo.TryGetValue(deviceInfo.DeviceId, out var existingDevice);
                if (existingDevice != null)
                {
                    existingDevice.IsFavorite = deviceInfo.IsFavorite;
                }

                if (existingDevice?.IsFavorite == false)
                {
                    // When a device stops being a favorite, lastFocusedModel and focusedModel are
                    // cleared if they point at its item.
                    if (IsDeviceIdOnDeviceItemInfo(existingDevice?.DeviceId, out DeviceItemInfo deviceitem))
                    {
                        if (deviceitem == lastFocusedModel)
                        {
                            lastFocusedModel = null;
                            Logger.InfoTag(Scene3DOption.LogTag, $"[UpdatedFavorites - lastFocusedModel] {existingDevice.Name}, {existingDevice.IsFavorite}");
                        }

                        if (deviceitem == focusedModel)
                        {
                            focusedModel = null;
                            Logger.InfoTag(Scene3DOption.LogTag, $"[UpdatedFavorites - focusedModel] {existingDevice.Name}, {existingDevice.IsFavorite}");
                        }
                    }
                }
            }
        }

        private void UpdatedDeviceStatus(List<DeviceGeometry> updatedDeviceItem)
        {
            Logger.Info("[STAPP_PERFORMANCE] 3D UpdatedDeviceStatus() Start", Logger.LogColor.Green, Logger.LogColor.Underline);
            Logger.StartTag(Scene3DOption.LogTag);
            foreach (DeviceGeometry deviceItem in updatedDeviceItem)
            {
                UpdateDeviceStatus(deviceItem);
            }
        }

        private void UpdatedDeviceLifeInformation(List<DeviceGeometry> updatedDeviceItem)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // Copies the energy data into the stored geometry.
            updatedDeviceItem.ForEach((device) =>
            {
                allDevicesInfo.TryGetValue(device.DeviceId, out DeviceGeometry deviceGeo);
                if (deviceGeo != null)
                {
                    deviceGeo.EnergyData = device.EnergyData;
                }

                // Under the Energy filter, with no focused 'more' popup, the item is re-shown
                // without animation so its Energy tooltip reflects the new data. Because &&
                // short-circuits, the item lookup runs only when the first two conditions hold.
                if (currentMapFilterOption == MapFilterOption.Energy &&
                    !moreDeviceManager.IsThereFocusedPopup() &&
                    IsDeviceIdOnDeviceItemInfo(device.DeviceId, out DeviceItemInfo deviceItem))
                {
                    ShowDeviceOnMap(deviceItem, deviceGeo, false);
                }
            });
        }

        private void RemovedDevice(List<DeviceGeometry> removedDeviceItem)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            Logger.InfoTag(Scene3DOption.LogTag, "@@ Received RemovedDevice");
            // Each removal may also remove a room's 'more' item, as decided in RemoveDeviceItem.
            foreach (DeviceGeometry deviceItem in removedDeviceItem)
            {
                RemoveDeviceItem(deviceItem);
            }
        }

        // Event : "UpdatedMapImage"
        private void ClearAllMapView()
        {
            Logger.StartTag(Scene3DOption.LogTag);
            Clear3DMapView();
            // Items are cleared before the map view is disposed. Nothing is rebuilt here.
            sceneControl.DisposeMapView();
        }

        private void Clear3DMapView()
        {
            // Moves focus off a focused item to the left focusable UI, empties the three id-keyed
            // stores, resets the popup manager and disposes every built item. mapView itself is
            // kept.
            Logger.StartTag(Scene3DOption.LogTag);
            try
            {
                if (focusedModel)
                {
                    FocusManager.Instance.SetCurrentFocusView(Scene3DFocusAlgorithm.Instance.LeftFocusableUI);
                    focusedModel = null;
                    lastFocusedModel = null;
                }
                lottieInfo?.Clear();
                allDevicesInfo?.Clear();
                moreDeviceManager.Reset();
                foreach (var device in devices)
                {
                    device.DisposeAll();
                }

                devices?.Clear();
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, so a failure part-way can leave later
                // collections unemptied.
                Logger.ErrorTag(Scene3DOption.LogTag, e.ToString());
            }
        }

        private bool Build3DMap(string mapPath)
        {
            // Reads the whole map file as text and has sceneControl create the view from it. The
            // focus algorithm's parent view is moved to the new map. A null or unreadable path
            // throws inside the try and yields false.
            Logger.StartTag(Scene3DOption.LogTag);
            try
            {
                Logger.InfoTag(Scene3DOption.LogTag, "## [Redraw Map] location id : " + currentLocationId + " / map path : " + (mapPath ?? "no fmap !!") + " ##");
                var stringdata = File.ReadAllText(mapPath);
                mapView = sceneControl.CreateMapView(stringdata);
                Scene3DFocusAlgorithm.Instance.ParentView = mapView;

                // The no-room map path hides the map. Any other path shows it, after selecting the
                // top camera when the DeviceList view type was set.
                if (mapPath?.Equals(ResourceProvider.GetNoRoomMapPath()) == true)
                {
                    Logger.InfoTag(Scene3DOption.LogTag, "Hide Map");
                    sceneControl.HideMap();
                }
                else
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"Show Map : {currentSelectedViewType}");

                    if (currentSelectedViewType.Equals(DeviceComponentType.DeviceList))
                    {
                        Logger.InfoTag(Scene3DOption.LogTag, "Top View Selected => Show Map");
                        cameraControl.SelectTopCamera();
                    }

                    sceneControl.ShowMap();
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, e.ToString());
                return false;
            }
        }

        private void ResetMapInfo(ChangedMap changedMapInfo)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // A null change sets both fields to null, and the next Build3DMap then fails on the
            // null path.
            currentLocationId = changedMapInfo?.LocationId;
            mapPath = changedMapInfo?.MapPath;
            Logger.InfoTag(Scene3DOption.LogTag, "New Map Info = location id : " + currentLocationId + " / map path : " + mapPath);
        }

        private bool IsDeviceIdOnDeviceItemInfo(string deviceId, out DeviceItemInfo deviceInfo)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // Linear scan returning the first item with a matching id. A room's 'more' item is
            // found by the room id. deviceId must not be null, since Equals is called on it.
            bool isFind = false;
            foreach (DeviceItemInfo d in devices)
            {
                if (deviceId.Equals(d.DeviceId))
                {
                    Logger.InfoTag(Scene3DOption.LogTag, "[Found] deviceId in devices : " + deviceId + " / deviceId in current allDevicesInfo : " + d.DeviceId);
                    isFind = true;
                    deviceInfo = d;
                    return isFind;
                }
            }

            // @brief assign default value(default = null) after failing to find any result.
            deviceInfo = null;
            return isFind;
        }

        private void UpdateDeviceStatus(DeviceGeometry deviceItem)
        {
            if (deviceItem == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "deviceItem is null");
                return;
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"Name:{deviceItem.Name}, ActiveState:{deviceItem.ActiveState}, State Text:{deviceItem.StateText}, DeviceControlType:{deviceItem.DeviceControlType}");
            // If a 'more' popup owns the device, the manager updates it and only an existing
            // geometry entry is replaced. Otherwise the built item must exist.
            string deviceId = deviceItem?.DeviceId ?? string.Empty;

            // More Device Update
            if (moreDeviceManager.UpdateDeviceStatus(deviceItem))
            {
                if (allDevicesInfo.ContainsKey(deviceId))
                {
                    allDevicesInfo[deviceId] = deviceItem;
                }

                return;
            }

            if (deviceId.IsNullOrEmpty() || !IsDeviceIdOnDeviceItemInfo(deviceItem.DeviceId, out DeviceItemInfo device))
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"[Not Found] deviceId in devices : {deviceId} - skip to update item");
                return;
            }

            // Later filter checks, tooltips and clicks read this replaced geometry.
            allDevicesInfo[deviceId] = deviceItem;


            // Plays on the Lottie view in top view or when there is no 3D model, and on the model
            // in perspective. lottieInfo must hold the id.
            if (currentView == RequestedMapViewType.TopView || device.Icon3D == null)
            {
                sceneComponent.PlayDeviceAnimation(allDevicesInfo[deviceId], lottieInfo[deviceId]);
            }
            else if (currentView == RequestedMapViewType.PerspectiveView && device.Icon3D != null)
            {
                sceneComponent.PlayDeviceAnimation(allDevicesInfo[deviceId], device.Icon3D as Model);
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"StateText Updated : {allDevicesInfo[deviceId]?.StateText ?? "no stateText"}");

            // The name label is rebuilt from the new name. In top view an unfocused item's label
            // is hidden and shown again, while the focused item keeps its label hidden.
            device.Text = sceneComponent.AddDeviceNameText(deviceItem.Name);
            if (currentView == RequestedMapViewType.TopView && device != focusedModel)
            {
                device.HideText();
                device.ShowText();
            }

            // Only the focused item gets a refreshed tooltip, and not under the Energy filter,
            // whose tooltips ShowDeviceOnMap handles.
            if (focusedModel?.DeviceId == deviceId && currentMapFilterOption != MapFilterOption.Energy)
            {
                Logger.DebugTag(Scene3DOption.LogTag, $"Create and Show {allDevicesInfo[deviceId].StateText} as a Tooltip of {device.Name}");
                MapFluxComponent.CreateAndShowTooltip(device, deviceItem, false, true, currentMapFilterOption);
            }

            // IR devices get the IR badge assigned again on each status update.
            if (deviceItem.IsIR)
            {
                Logger.InfoTag(Scene3DOption.LogTag, $"Add IR IconBadge {deviceItem.Name}, {deviceItem.IsIR}");
                // Badge
                device.Icon2DBadge = new ImageView(GUIProperty.irIconBadge)
                {
                    ParentOrigin = ParentOrigin.BottomLeft,
                    PivotPoint = PivotPoint.BottomLeft
                };
            }
        }

        /// <summary>
        /// Unplaced devices get no item of their own. When the manager reports no popup for the
        /// device, BuildMoreDeviceItem builds the room's 'more' item; otherwise the device joins
        /// the existing group. Each unplaced device is stored under its own id. Example: three
        /// unplaced devices in one room give one 'more' item, one room entry and three device
        /// entries. Placed devices get a full item.
        /// </summary>
        private void AddDeviceItem(DeviceGeometry deviceItem, bool enable3DObject)
        {
            if (deviceItem == null)
            {
                Logger.Error(Scene3DOption.LogTag, "deviceItem is null");
                return;
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"Add Device: {deviceItem?.Name}, {deviceItem?.StateText}, placed: {deviceItem?.Placed}");

            if (deviceItem.DeviceId.IsNullOrEmpty())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"No device ID - skip to add item");
                return;
            }

            if (!deviceItem.Placed)
            {
                Logger.InfoTag(Scene3DOption.LogTag, $"Placed of {deviceItem.Name} is {deviceItem.Placed}");
                if (!moreDeviceManager.IsPopupCreated(deviceItem))
                {
                    BuildMoreDeviceItem(deviceItem, enable3DObject);
                }
                else
                {
                    moreDeviceManager.AddDevice(deviceItem);
                }

                allDevicesInfo[deviceItem.DeviceId] = deviceItem;
            }
            else
            {
                BuildDeviceItem(deviceItem, enable3DObject);
            }
        }

        private void RemoveDeviceItem(DeviceGeometry deviceItem)
        {
            Logger.InfoTag(Scene3DOption.LogTag, $"Remove Device Item: {deviceItem?.Name}");

            if (deviceItem == null)
            {
                Logger.InfoTag(Scene3DOption.LogTag, "device Item is null");
                return;
            }

            string deviceId = deviceItem.DeviceId;
            // When the popup manager owns the device, its entries and any item under its id are
            // removed here. An empty room id from the manager ends the call. A non-empty one also
            // removes that room's 'more' item through the id overload.
            if (moreDeviceManager.RemoveDevice(deviceItem, out string roomId))
            {
                lottieInfo?.Remove(deviceId);
                allDevicesInfo?.Remove(deviceId);

                if (IsDeviceIdOnDeviceItemInfo(deviceItem.DeviceId, out DeviceItemInfo deviceInfo))
                {
                    devices?.Remove(deviceInfo);
                    mapView?.Remove(deviceInfo);
                    deviceInfo?.DisposeAll();
                }

                Logger.DebugTag(Scene3DOption.LogTag, $"Find device:{deviceItem.DeviceId}, room:{deviceItem.RoomId}");
                if (roomId.IsNullOrEmpty())
                {
                    Logger.DebugTag(Scene3DOption.LogTag, $"More Popup for {roomId} is NOT empty");
                    return;
                }
                else
                {
                    Logger.InfoTag(Scene3DOption.LogTag, "Remove More Device Item");
                    deviceId = roomId;
                }
            }

            // Reached either for a device the manager does not own, or with deviceId replaced by
            // the room id.
            RemoveDeviceItem(deviceId);
        }

        private void RemoveDeviceItem(string deviceId)
        {
            // A null or empty id, or one with no built item, is logged and ignored.
            if (deviceId.IsNullOrEmpty() || !IsDeviceIdOnDeviceItemInfo(deviceId, out DeviceItemInfo deviceInfo))
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"[Not Found] deviceId in devices : {deviceId} - skip to remove item");
                return;
            }

            // 포커싱하는 item dispose될 때 focus 넘겨야 함
            if (focusedModel?.DeviceId == deviceId)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"focused model is disposed!");
                lastFocusedModel = null;

                // Removing the last item moves focus to the up focusable UI. Otherwise focus goes
                // to the left focusable UI, and it is moved before the item is disposed.
                if (devices.IsNullOrEmpty() || devices.Count <= 1)
                {
                    // 마지막 하나 남은 것을 지우는 경우, focus가 테두리를 넘어가지 않도록 이동.
                    Logger.ErrorTag(Scene3DOption.LogTag, " No device Case !!");
                    FocusManager.Instance.SetCurrentFocusView(Scene3DFocusAlgorithm.Instance.UpFocusableUI);
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(Scene3DFocusAlgorithm.Instance.LeftFocusableUI);
                }
            }

            // The item is dropped from all three stores and from the map view, then disposed.
            lottieInfo?.Remove(deviceId);
            allDevicesInfo?.Remove(deviceId);
            devices?.Remove(deviceInfo);
            mapView?.Remove(deviceInfo);
            deviceInfo?.DisposeAll();
        }

        private void UpdatePositionDeviceItem(DeviceGeometry deviceItem)
        {
            Logger.InfoTag(Scene3DOption.LogTag, "Update Position: " + deviceItem?.Name);

            RemoveDeviceItem(deviceItem);
            // The 3D limit here uses the entry count after removal. Example: with 400 entries,
            // removing one leaves 399, so the re-added item can get a 3D model.
            AddDeviceItem(deviceItem, allDevicesInfo?.Count < maxDevicesToSupport3DObjects);
        }

        private void UpdateDeviceItemIcon(DeviceGeometry deviceItem)
        {
            if (deviceItem == null)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "deviceItem is null");
                return;
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"update {deviceItem.Name} icon");
            string deviceId = deviceItem.DeviceId ?? string.Empty;
            // For devices in a 'more' popup only the stored icon info is replaced. A built item is
            // removed and rebuilt, so the new 2D icon and 3D model are loaded.
            if (moreDeviceManager.UpdateDeviceIcon(deviceItem))
            {
                if (allDevicesInfo.ContainsKey(deviceId))
                {
                    allDevicesInfo[deviceId].IconInfo = deviceItem?.IconInfo;
                }

                return;
            }

            if (deviceId.IsNullOrEmpty() || !IsDeviceIdOnDeviceItemInfo(deviceItem.DeviceId, out DeviceItemInfo device))
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"[Not Found] deviceId in devices : {deviceId} - skip to update item");
                return;
            }

            RemoveDeviceItem(deviceId);
            AddDeviceItem(deviceItem, allDevicesInfo?.Count < maxDevicesToSupport3DObjects);
        }

        // Map loaded callback, raises "DrawingFinished"
        private void OnMapLoaded(object sender, EventArgs e)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            Logger.Info("[STAPP_PERFORMANCE] 3D OnMapLoaded() Start", Logger.LogColor.Green);

            // Application is deferred to rs_utility animation decision policy. Just apply around mapview as PresentationComponent does.
            var animation = new Animation(MotionProperty.AppearMapDuration);
            // Animates mapView's parent, scaling it from 0.9 to 1.0 and fading it from 0 to 1 over
            // the shared appear duration. mapView must already be set by Build3DMap.
            var component = mapView.GetParent() as View;
            var keyFrames = new KeyFrames();

            keyFrames.Add(0, new Vector3(0.9f, 0.9f, 0.9f));
            keyFrames.Add(1, new Vector3(1.0f, 1.0f, 1.0f));
            animation.AnimateBetween(component, "Scale", keyFrames, Animation.Interpolation.Linear, MotionProperty.AppearMapFunction);

            keyFrames = new KeyFrames();
            keyFrames.Add(0, 0f);
            keyFrames.Add(1, 1f);
            animation.AnimateBetween(component, "Opacity", keyFrames, Animation.Interpolation.Linear, MotionProperty.AppearMapFunction);
            animation.Play();

            // Raised right after Play, so listeners run while the appear animation is still in
            // progress.
            DrawingFinished.Invoke(this, new EventArgs());
        }

        #region Methods for event handling of Flux Tooltip

        private bool OnDeviceKeyEvent(object source, View.KeyEventArgs e)
        {
            // Call when any key event
            // There is no Focus in boundary View
            // This function won't be called with the state of "XF86Back" by the default policy : PopUpStack
            Logger.InfoTag(Scene3DOption.LogTag, $"3D/2D KEY EVENT, {e.Key.State},{e.Key.KeyPressedName}");

            // there is no focused view when user try to move focus to right with 3D. you would be better to consider what policy we should use for Context-Key-events.
            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName == "Return"))
            {
                // Looks up the focused device in allDevicesInfo. Nothing is launched when
                // focusedModel is null or its id is not a key, which can happen after a favorites
                // update clears focusedModel.
                if (focusedModel != null
                 && allDevicesInfo.TryGetValue(focusedModel.DeviceId, out DeviceGeometry focusedGeo)
                 && !(focusedGeo.ServerDpUri.IsNullOrEmpty())
                 && (CommonUtility.IsAppInstalled(CommonUtility.PluginAppId)))
                {
                    // The id sent is focusedModel's, which the condition above has checked for
                    // null.
                    CommonUtility.LaunchPluginApp(new Dictionary<string, string>() {
                            { "cmd_type", "longpressed" },
                            { "deviceId", focusedModel?.DeviceId},
                            { "type", "Device" } });
                }

                return true;
            }

            // Long press on back key should be handled with KeyboardView in PopUpStack.
            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName == "XF86Back"))
            {
                ExitPopup popup = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
                popup.Activate();
                return true;
            }

            return false;
        }

        private void OnReturnLongPressEvent(object sender, EventArgs e)
        {
            // Opens the option list for the item at its screen position, unless the network is
            // down or the item is this screen's own logged-in device.
            if (!CommonUtility.IsNetworkAvailable())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "Network is not available.");
                STComponent.Popups.ToastPopup.Instance.Show(TextResources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            var deviceItem = sender as DeviceItemInfo;
            if (deviceItem != null)
            {
                string selfDeviceId = VconfTool.GetLoginedScreenDeviceId();
                if (deviceItem.DeviceId.Equals(selfDeviceId))
                {
                    Logger.ErrorTag(Scene3DOption.LogTag, $"This is Self TV {deviceItem.DeviceId}/{selfDeviceId} - skip to OptionList");
                    return;
                }

                //Prepare Clicked Device
                clickedDevice.DeviceId = deviceItem.DeviceId;
                clickedDevice.Name = deviceItem.Name;
                clickedDevice.CloudDeviceStatus = deviceItem.CloudDeviceStatus;
                clickedDevice.SubDeviceType = deviceItem.DeviceType;
                // Indexed directly, so the item's id must be in allDevicesInfo. The shared
                // clickedDevice keeps these values for later clicks.
                clickedDevice.RoomId = allDevicesInfo[clickedDevice.DeviceId].RoomId;
                clickedDevice.ServerDpUri = allDevicesInfo[clickedDevice.DeviceId].ServerDpUri;
                Logger.InfoTag(Scene3DOption.LogTag, $"{clickedDevice.DeviceId}, {clickedDevice.Name}, {clickedDevice.ServerDpUri}");

                // IsFavorite is passed as false whatever the stored flag is.
                var item = new STComponent.Popups.DeviceCardOptionList.DeviceCardOptionListItem()
                {
                    IsFavorite = false,
                    Device = clickedDevice,
                    ViewType = OptionListViewType.Map3DTopView
                };

                var optionListView = new STComponent.Popups.DeviceCardOptionList(item, FocusManager.Instance.GetCurrentFocusView());
                var component = new Tizen.TV.FLUX.Component.Component()
                {
                    Position = new Position(deviceItem.ScreenPosition.X, deviceItem.ScreenPosition.Y, 0),
                };
                optionListView.Activate(component);
            }
        }

        private async void OnReturnPressEventAsync(object sender, EventArgs e)
        {
            // Declared async void, as an event handler. After the network check it may launch the
            // plugin app and then still runs the click routing for the same item, so both can
            // happen on one press.
            if (!CommonUtility.IsNetworkAvailable())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "Network is not available.");
                STComponent.Popups.ToastPopup.Instance.Show(TextResources.TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            if (sender is DeviceItemInfo pressedDevice)
            {
                Logger.InfoTag(Scene3DOption.LogTag, "return event");

                // The decision and the launch both use the device that raised the press.
                if (allDevicesInfo.TryGetValue(pressedDevice.DeviceId, out DeviceGeometry pressedGeo)
                 && !pressedGeo.ServerDpUri.IsNullOrEmpty()
                 && (CommonUtility.IsAppInstalled(CommonUtility.PluginAppId)))
                {
                    CommonUtility.LaunchPluginApp(new Dictionary<string, string>() {
                            { "cmd_type",  "longpressed" },
                            { "deviceId", pressedDevice.DeviceId},
                            { "type",  "Device" } });
                }

                await DeviceIconClickAsync(pressedDevice);
            }
        }

        private bool OnMoreDeviceKeyEvent(object source, View.KeyEventArgs e)
        {
            // Call when any key event
            // There is no Focus in boundary View
            // This function won't be called with the state of "XF86Back" by the default policy : PopUpStack
            Logger.InfoTag(Scene3DOption.LogTag, $"{e.Key.State}:{e.Key.KeyPressedName}");

            // Used for 'more' items. A Return key-down opens the room popup, and a Back key-down
            // opens the exit popup; both consume the key. Anything else, including every key-up,
            // returns false.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    if (source is DeviceItemInfo moreDevice)
                    {
                        MoreDeviceIconClick(moreDevice);
                    }

                    return true;
                }

                // Long press on return should be handled with KeyboardView in PopUpStack.
                if ((e.Key.KeyPressedName == "XF86Back"))
                {
                    ExitPopup popup = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
                    popup.Activate();

                    return true;
                }
            }

            return false;
        }
        #endregion Methods for event handling of Flux Tooltip

        private async Task DeviceIconClickAsync(DeviceItemInfo deviceItem)
        {
            Logger.StartTag(Scene3DOption.LogTag);

            // Routes a click in a fixed order: camera, refrigerator with inner view, IR device,
            // then a skip for no usable control type or cloud status Off. Only the remaining
            // devices get the main action request. allDevicesInfo is indexed directly, so the id
            // must be present. Example: an IR camera takes the camera branch because that test
            // comes first.
            if (deviceItem.DeviceId.IsNullOrEmpty())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"No device ID - skip to DeviceIconClick");
                return;
            }

            // Only DeviceId of the shared clickedDevice is set before the camera page receives it.
            clickedDevice.DeviceId = deviceItem.DeviceId;
            Logger.InfoTag(Scene3DOption.LogTag, $"Clicked Device Info [DeviceId = {clickedDevice.DeviceId}, Name = {allDevicesInfo[deviceItem.DeviceId].Name}, " +
                $"DeviceType = {allDevicesInfo[deviceItem.DeviceId].DeviceType}, CloudStatus = {allDevicesInfo[deviceItem.DeviceId].CloudStatus}, DeviceControlType = {allDevicesInfo[deviceItem.DeviceId].DeviceControlType}, " +
                $"IsIR = {allDevicesInfo[deviceItem.DeviceId].IsIR}]", Logger.LogColor.Yellow);

            // The screen's own logged-in device is never acted on.
            if (deviceItem.DeviceId.Equals(VconfTool.GetLoginedScreenDeviceId()))
            {
                Logger.ErrorTag(Scene3DOption.LogTag, "This is Self TV - skip to DeviceIconClick");
                return;
            }

            // Device control log
            PiperLogger.SendDeviceControlLog(currentView == RequestedMapViewType.TopView ? PiperLogger.ControlPath.DeviceCardView2DMap : PiperLogger.ControlPath.DeviceCardView3DMap, deviceItem.DeviceId, deviceItem.DeviceType);

            if (CommonUtility.IsDeviceTypeCamera(deviceItem.DeviceType))
            {
                // (Device is Camera case) : Go to Camera Full View
                if (allDevicesInfo[deviceItem.DeviceId].CloudStatus == CloudDeviceStatus.Normal)
                {
                    new STPage.CameraFullView(LastFocusedModel, clickedDevice, context, LaunchMode.DefaultView);
                    return;
                }
                else
                {
                    STComponent.Popups.ToastPopup.Instance.Show(TextResources.COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN?.Replace("{0}",allDevicesInfo[deviceItem.DeviceId].Name));
                    return;
                }
            }
            else if (CommonUtility.IsDeviceTypeRefrigerator(deviceItem.DeviceType) && allDevicesInfo[deviceItem.DeviceId].InnerViewSupport)
            {
                // (Device is Refrigerator case) : Go to Inner View
                clickedDevice.StateText = allDevicesInfo[deviceItem.DeviceId].StateText;
                // The refrigerator branch is taken only when inner view is supported. Otherwise
                // the device continues to the later checks.
                if (allDevicesInfo[deviceItem.DeviceId].CloudStatus == CloudDeviceStatus.Normal)
                {
                    new STPage.RefrigeratorInnerView(LastFocusedModel, clickedDevice.DeviceId, context);
                    return;
                }
                else
                {
                    STComponent.Popups.ToastPopup.Instance.Show(TextResources.COM_TV_SID_MIX_UNABLE_CONNECT_TO_TRY_AGAIN?.Replace("{0}",allDevicesInfo[deviceItem.DeviceId].Name));
                    return;
                }
            }
            else if (allDevicesInfo[deviceItem.DeviceId].IsIR)
            {
                //(Item is IR case) : Launch IR Plug-in
                MapUtility.LaunchPartialAppforIRPlugin(deviceItem.DeviceId, currentLocationId, allDevicesInfo[deviceItem.DeviceId].RoomId);
                return;
            }
            else if (allDevicesInfo[deviceItem.DeviceId].DeviceControlType == DeviceControlType.None ||
                     allDevicesInfo[deviceItem.DeviceId].DeviceControlType == DeviceControlType.Unknown ||
                     allDevicesInfo[deviceItem.DeviceId].CloudStatus == CloudDeviceStatus.Off)
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"DeviceControlType = {allDevicesInfo[deviceItem.DeviceId].DeviceControlType}, CloudStatus = {allDevicesInfo[deviceItem.DeviceId].CloudStatus} - skip to DeviceIconClick");
                return;
            }

            // The focus effect for the current view plays during the request and is switched back
            // afterwards, even when the request reports failure. currentView is read again after
            // the await, so a view change during the request switches the other effect.
            MapFluxComponent.HideTooltip(deviceItem);

            sceneComponent?.PlayFocusEffectAnimation(currentView == RequestedMapViewType.TopView ? focusedEffect2D : focusedEffect3D, true);

            if (!await SmartThingsViewModel.GetInstance().DeviceMainActionRequestAsync(deviceItem.DeviceId))
            {
                Logger.Error("Device main action is failed.");
            }

            sceneComponent?.PlayFocusEffectAnimation(currentView == RequestedMapViewType.TopView ? focusedEffect2D : focusedEffect3D, false);
        }

        private void MoreDeviceIconClick(DeviceItemInfo deviceItem)
        {
            Logger.StartTag(Scene3DOption.LogTag);
            // Creates the room popup on first use and caches it on the item. It places the popup 4
            // units above the item's top center and moves focus into it.
            if (deviceItem.DeviceId.IsNullOrEmpty())
            {
                Logger.ErrorTag(Scene3DOption.LogTag, $"No device ID - skip to DeviceIconClick");
                return;
            }

            if (deviceItem.MorePopup == null)
            {
                Logger.InfoTag(Scene3DOption.LogTag, "Create new more device popup");
                deviceItem.MorePopup = moreDeviceManager.CreatePopup(deviceItem.DeviceId);
            }
            else
            {
                Logger.InfoTag(Scene3DOption.LogTag, "More device popup of this room is already created");
            }

            Logger.InfoTag(Scene3DOption.LogTag, $"More device popup Position: {deviceItem.TopCenter.X}, {deviceItem.TopCenter.Y}");
            // The no-room item's popup is shifted left by its width plus 80. Example: TopCenter.X
            // 500 and width 300 give x = 500 - 300 - 80 = 120.
            if (deviceItem.DeviceId == currentLocationId)
            {
                // Move out the popup from top left resize 'area'
                var moreDevicePopupWidth = deviceItem.MorePopup.UnitSizeWidth;

                Logger.InfoTag(Scene3DOption.LogTag, $"More Popup Width: {moreDevicePopupWidth} and x:{deviceItem.TopCenter.X - moreDevicePopupWidth - 80f} TopCenter.X: {deviceItem.TopCenter.X}");
                deviceItem.MorePopup.Position = new Position(deviceItem.TopCenter.X - moreDevicePopupWidth - 80f, deviceItem.TopCenter.Y - 4f, deviceItem.TopCenter.Z);
            }
            else
            {
                deviceItem.MorePopup.Position = new Position(deviceItem.TopCenter.X, deviceItem.TopCenter.Y - 4f, deviceItem.TopCenter.Z);
            }

            deviceItem.MorePopup.Show();

            Logger.InfoTag(Scene3DOption.LogTag, "Clicked device : More Device Icon => Set Focus on More Device Popup");

            moreDeviceManager.SetFocus(deviceItem.DeviceId);
        }

        /// <summary>
        /// Device type given to synthetic 'more' geometries. ExecuteDevice compares against it to
        /// route a click to the popup.
        /// </summary>
        private static readonly string moreDeviceIconType = "More Device Icon Type";

        private DeviceItemInfo CreateDeviceItem(DeviceGeometry deviceGeo, LottieAnimationView view, View model)
        {
            // Position values are turned into floats by multiplying by 1f, and z comes from the
            // device layer constant. Size takes the first two geometry values with depth 0.
            var deviceItem = new DeviceItemInfo(deviceGeo.DeviceId, view, model)
            {
                Name = deviceGeo.Name,
                Position = new Position(deviceGeo.Position[0] * 1f, deviceGeo.Position[1] * 1f, PositionZProperty.Device),
                Size = new Size(deviceGeo.Size[0], deviceGeo.Size[1], 0),
                DeviceId = deviceGeo.DeviceId,
                DeviceType = deviceGeo.DeviceType,
                CloudDeviceStatus = deviceGeo.CloudStatus,
            };

            // Without a 3D model, a 3D background chosen by device type is added, and the icon
            // type is Tag for tag devices and Default otherwise.
            if (model == null)
            {
                // No 3D model. Just use icon.
                string icon3DBackground = GlobalImageResourceManager.GetIconBackground3DPath(deviceGeo.DeviceType);
                deviceItem.Background3D = new Model(icon3DBackground);
                deviceItem.IconType = CommonUtility.IsDeviceTypeTag(deviceGeo.DeviceType) ? DeviceItemType.Tag : DeviceItemType.Default;
            }

            // The IR badge is added only when the geometry's id differs from its room id.
            if (deviceGeo.IsIR && deviceGeo.DeviceId != deviceGeo.RoomId)
            {
                // Badge
                deviceItem.Icon2DBadge = new ImageView(GUIProperty.irIconBadge)
                {
                    ParentOrigin = ParentOrigin.BottomLeft,
                    PivotPoint = PivotPoint.BottomLeft
                };
            }

            return deviceItem;
        }

        private void FocusGainedForDevice(DeviceItemInfo deviceItem, DeviceGeometry deviceGeo, bool supportTooltip)
        {
            Logger.InfoTag(Scene3DOption.LogTag, "FocusGainedForDevice");

            try
            {
                // Null arguments are logged and ignored, as is any exception thrown below.
                if (deviceGeo == null || deviceItem == null)
                {
                    Logger.ErrorTag(Scene3DOption.LogTag, "deviceGeo/deviceItem is null");
                    return;
                }

                // Prefers the stored geometry for the id over the one captured when the item was
                // built, so status updates are seen.
                var deviceInfo = allDevicesInfo.ContainsKey(deviceGeo?.DeviceId) ? allDevicesInfo[deviceGeo?.DeviceId] : deviceGeo;
                Logger.InfoTag(Scene3DOption.LogTag, $"Focus Gained Device : {deviceInfo?.Name}, Placed: {deviceInfo?.Placed}, IsIR: {deviceInfo?.IsIR}");

                // The Energy filter forces the non-tooltip path. That path recreates the tooltip
                // with different flags unless the item's id equals its room id.
                supportTooltip = currentMapFilterOption == MapFilterOption.Energy ? false : supportTooltip;

                // Camera Work
                cameraControl.MovePivot(deviceItem.PositionX, deviceItem.PositionY);

                focusedModel = deviceItem;
                lastFocusedModel = focusedModel;
                // Detached in FocusLostForDevice. While attached, OnUpdated re-shows the tooltip
                // whenever the item moves.
                deviceItem.PositionChanged += OnUpdated;

                if (supportTooltip)
                {
                    MapFluxComponent.CreateAndShowTooltip(deviceItem, deviceInfo, false, true, currentMapFilterOption);
                }
                else if (!deviceItem.DeviceId.Equals(deviceInfo?.RoomId))
                {
                    MapFluxComponent.HideTooltip(deviceItem);
                    MapFluxComponent.CreateAndShowTooltip(deviceItem, deviceInfo, true, true, currentMapFilterOption);
                }

                // Effect otherwise Animation
                if (cameraControl.IsTopViewCamera())
                {
                    deviceItem.HideText();
                    if (deviceItem.Icon2D is LottieAnimationView)
                    {
                        // Undone by the division in FocusLostForDevice, so gain and loss must stay
                        // paired: a scale of 1.0 becomes 1.2 and returns to 1.0.
                        deviceItem.Scale *= 1.2f; // Scale 120%.
                    }
                    deviceItem.Background2D.Hide();

                    // Rebuilt when absent or when the handle tests false, as happens after
                    // FocusLostForDevice disposes it.
                    if (!focusedEffect2D)
                    {
                        focusedEffect2D = sceneComponent?.FocusedEffect2D();
                        disposeBag.Add(focusedEffect2D);
                    }

                    deviceItem.Icon2D.Add(focusedEffect2D);
                    sceneComponent?.PlayFocusEffectAnimation(focusedEffect2D, false);
                }
                else
                {
                    // Perspective view attaches the shared 3D effect instead of the 2D one.
                    deviceItem.Add(focusedEffect3D);
                    sceneComponent?.PlayFocusEffectAnimation(focusedEffect3D, false);
                }
            }
            catch (Exception e)
            {
                Logger.Error(Scene3DOption.LogTag, e.ToString());
            }
        }

        private void FocusLostForDevice(DeviceItemInfo deviceItem, DeviceGeometry deviceGeo, bool supportTooltip)
        {
            Logger.InfoTag(Scene3DOption.LogTag, "FocusLostForDevice");

            try
            {
                // Undoes FocusGainedForDevice, but uses the geometry captured at build time rather
                // than the stored one.
                supportTooltip = currentMapFilterOption == MapFilterOption.Energy ? false : supportTooltip;
                deviceItem.PositionChanged -= OnUpdated;

                if (supportTooltip)
                {
                    MapFluxComponent.HideTooltip(deviceItem);
                }
                else if (!deviceItem.DeviceId.Equals(deviceGeo.RoomId))
                {
                    MapFluxComponent.HideTooltip(deviceItem);
                    MapFluxComponent.CreateAndShowTooltip(deviceItem, deviceGeo, false, false, currentMapFilterOption);
                }

                focusedModel = null;
                if (cameraControl.IsTopViewCamera())
                {
                    Logger.InfoTag(Scene3DOption.LogTag, "IsTopViewCamera");
                    deviceItem.ShowText();
                    if (deviceItem.Icon2D is LottieAnimationView)
                    {
                        deviceItem.Scale /= 1.2f;
                    }
                    deviceItem.Icon2D.Remove(focusedEffect2D);
                    // Disposing the effect here makes the next top-view focus gain create a new
                    // one.
                    focusedEffect2D?.Dispose(); // To avoid repeating animation

                    // Background color restored on focus loss. High-contrast mode uses the second
                    // of two fixed colors.
                    Color bgColor = new Color("#A6B7BE");
                    if (Tizen.TV.UIFW.UIConfig.ResourceUtility.IsHighContrast)
                    {
                        bgColor = new Color("#232323");
                    }
                    deviceItem.Background2D.BackgroundColor = bgColor;
                    deviceItem.Background2D.Show();
                }
                else
                {
                    // In perspective view the shared 3D effect is only detached, not disposed.
                    deviceItem.Remove(focusedEffect3D);
                }
            }
            catch (Exception e)
            {
                Logger.Error(Scene3DOption.LogTag, e.ToString());
            }
        }

        private void BuildDeviceItem(DeviceGeometry deviceGeo, bool enable3DObject)
        {
            try
            {
                Logger.Info("[STAPP_PERFORMANCE] 3D BuildDeviceItem() Start", Logger.LogColor.Green, Logger.LogColor.Underline);
                Logger.InfoTag(Scene3DOption.LogTag, "## Device id " + deviceGeo.DeviceId + ": Name:" + deviceGeo.Name + ", StateText:" + deviceGeo.StateText +
                    "iconPath " + deviceGeo.IconInfo?.Icons?.AnimationIcon + ", DeviceType " + deviceGeo.DeviceType + ", IconUrlInUIMeta " + deviceGeo.IconUrlInUIMeta);

                // The icon key selects the 3D model path for the placement state. The model is
                // loaded only when a path exists and 3D is enabled; otherwise the item gets a 3D
                // background in CreateDeviceItem.
                string key = deviceGeo.IconInfo?.Icons?.IconKey;
                string normalIcon3DPath = GlobalImageResourceManager.GetIcon3DPath(key, deviceGeo.Placed);
                Logger.InfoTag(Scene3DOption.LogTag, "normalIcon3DPath " + normalIcon3DPath);
                // A geometry without an animation icon falls back to the default icon.
                var deviceItem = CreateDeviceItem(
                        deviceGeo,
                        sceneComponent.AddLottieAnimation(null, deviceGeo.IconInfo?.Icons?.AnimationIcon ?? GUIProperty.defaultIcon),
                        string.IsNullOrEmpty(normalIcon3DPath) || !enable3DObject ? null : sceneComponent.GetModel(normalIcon3DPath));

                deviceItem.Text = sceneComponent.AddDeviceNameText(deviceGeo.Name);

                // The closures capture the geometry passed here. FocusLostForDevice keeps using it
                // even after UpdateDeviceStatus replaces the stored entry.
                deviceItem.FocusGained += (object e, EventArgs s) =>
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"focused {deviceItem.Name} model screen position : {deviceItem.ScreenPosition.X}, {deviceItem.ScreenPosition.Y}");
                    FocusGainedForDevice(deviceItem, deviceGeo, true);
                };

                deviceItem.FocusLost += (object e, EventArgs s) =>
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"focus lost {deviceItem.Name} model screen position : {deviceItem.ScreenPosition.X}, {deviceItem.ScreenPosition.Y}");
                    FocusLostForDevice(deviceItem, deviceGeo, true);
                };

                // there is no focused 2D menu item in upfocusableUI case. 2D menu item in upfocusableUI need context_key_view event too.
                deviceItem.KeyEvent += OnDeviceKeyEvent;
                // Long press opens the option list, and short press may launch the plugin before
                // the click routing.
                deviceItem.LongReturnPress += OnReturnLongPressEvent;
                deviceItem.ReturnPress += OnReturnPressEventAsync;

                // Put each device info on the device maintainers.
                devices?.Add(deviceItem);
                // Registered in devices and on the map before the dictionaries. Dictionary.Add
                // throws for an id already present; the catch logs it, with the item already added
                // to the list and the map.
                mapView?.Add(deviceItem);

                // Lottie apply
                lottieInfo?.Add(deviceGeo.DeviceId, deviceItem.Icon2D as LottieAnimationView);
                // Device info Add.
                allDevicesInfo?.Add(deviceGeo.DeviceId, deviceGeo);

                // When a 3D model is still loading, showing waits for its ResourcesLoaded event.
                // Otherwise the item is shown at once with animation.
                if (IsFilterIn(deviceGeo))
                {
                    if (deviceItem.Icon3D?.IsResourceReady() == false)
                    {
                        deviceItem.Icon3D.ResourcesLoaded += (object sender, EventArgs e) =>
                        {
                            ShowDeviceOnMap(deviceItem, deviceGeo, true);
                        };
                    }
                    else
                    {
                        ShowDeviceOnMap(deviceItem, deviceGeo, true);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(Scene3DOption.LogTag, e.ToString());
            }
        }

        private void BuildMoreDeviceItem(DeviceGeometry deviceGeo, bool enable3DObject)
        {
            try
            {
                Logger.InfoTag(Scene3DOption.LogTag, $"Build More device item {deviceGeo.DeviceId}");

                string normalIcon3DPath = GlobalImageResourceManager.GetIcon3DPath(null, deviceGeo.Placed);

                // The room's 'more' geometry is a copy of the first unplaced device's geometry,
                // with the room id as its id, the 'more' type, and both size values set to 1.
                DeviceGeometry moreDeviceGeo = new DeviceGeometry(deviceGeo)
                {
                    DeviceId = deviceGeo.RoomId,
                    DeviceType = moreDeviceIconType,
                };

                if (moreDeviceGeo.Size != null)
                {
                    moreDeviceGeo.Size[0] = 1;
                    moreDeviceGeo.Size[1] = 1;
                }

                var deviceItem = CreateDeviceItem(
                        moreDeviceGeo,
                        sceneComponent.AddLottieAnimation(null, GUIProperty.moreIcon),
                        string.IsNullOrEmpty(normalIcon3DPath) || !enable3DObject ? null : sceneComponent.GetModel(normalIcon3DPath));

                // The 'more' item is stored under the room id, while the original device goes into
                // the popup manager's group.
                devices?.Add(deviceItem);
                mapView?.Add(deviceItem);
                moreDeviceManager.AddDevice(deviceGeo);
                allDevicesInfo?.Add(moreDeviceGeo.DeviceId, moreDeviceGeo);
                lottieInfo?.Add(moreDeviceGeo.DeviceId, deviceItem.Icon2D as LottieAnimationView);

                // Visibility follows the filter result of the unplaced device, not of the room
                // entry, and the item is shown without animation.
                if (IsFilterIn(deviceGeo))
                {
                    ShowDeviceOnMap(deviceItem, deviceGeo, false);
                }

                // The 'more' item gets focus handlers and the 'more' key handler, but no return or
                // long-return handlers.
                deviceItem.FocusGained += (object e, EventArgs s) =>
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"focused {deviceItem.Name} model screen position : {deviceItem.ScreenPosition.X}, {deviceItem.ScreenPosition.Y}");
                    FocusGainedForDevice(deviceItem, moreDeviceGeo, true);
                };

                deviceItem.FocusLost += (object e, EventArgs s) =>
                {
                    Logger.InfoTag(Scene3DOption.LogTag, $"focus lost {deviceItem.Name} model screen position : {deviceItem.ScreenPosition.X}, {deviceItem.ScreenPosition.Y}");
                    FocusLostForDevice(deviceItem, moreDeviceGeo, true);
                };

                // there is no focused 2D menu item in upfocusableUI case. 2D menu item in upfocusableUI need context_key_view event too.
                deviceItem.KeyEvent += OnMoreDeviceKeyEvent;
            }
            catch (Exception e)
            {
                Logger.Error(Scene3DOption.LogTag, e.ToString());
            }
        }

        /// <summary>
        /// To avoid destroying objects inside used in screen, Should not directly call Dispose in Mapview directly.
        /// disposeBag system is used.
        /// To simulate destructor, call Dispose method explicitly.
        /// Scene3DMapManager holds Singleton object, only one Scene3DMapManager object is alive.
        /// If you don't use this object any more, call Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Clears items and detaches handlers before disposing the scene control and the bag.
            // After this, GetInstance builds a new instance. A second call repeats the clearing
            // and handler removal, while Dispose(bool) runs its body only once.
            Logger.StartTag(Scene3DOption.LogTag);
            Clear3DMapView();
            RemoveEventHandler();
            sceneControl?.Dispose();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes the bag dispose once. With disposing false, only the flag is set.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposes the posted subscriptions and the focus effect views added to the
                    // bag.
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }
    }
}
