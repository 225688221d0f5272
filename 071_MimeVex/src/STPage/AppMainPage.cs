/*
 * Builds the main screen of a Tizen NUI TV app and starts its view models once the PP helper
 * reports an outcome. The host must call InitLayout first, then InitSTHeader,
 * InitSTHeaderComponent and InitTab, because each step reads the rootLayout and stHeader fields
 * the earlier ones set. Bind waits for a single PP agreed or skipped event and then calls InitVM,
 * which subscribes to view model streams that hide the loading indicator. The Show methods open
 * camera, refrigerator and hub views on request. Dispose removes every window layer above the
 * first, hands the root's children to the dispose bag, then closes the view models and disposes
 * the bag.
 */
using System;
using System.Diagnostics;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MimeVex.BluetoothHandler;
using MimeVex.ExtraService;
using MimeVex.IRManager;
using MimeVex.STComponent;
using MimeVex.STComponent.Popups;
using MimeVex.STTemplate;
using MimeVex.Utility;
using MimeVex.Settings.SettingsComponent.Popup;
using RendaVan.Event;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.STViewModel;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using RendaVan.SettingsViewModel;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace MimeVex.STPage
{
    /// <summary>
    /// AppMainPage Layer
    /// Contain wake-up information popup and main screen.
    /// </summary>
    public class AppMainPage : IDisposable
    {
        #region const Valuable
        /// <summary>
        /// UI-thread context that the view-touching subscriptions are observed on, so their
        /// handlers can safely change views.
        /// </summary>
        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Collects subscriptions, helpers, view models and removed views so that Dispose(true) can
        /// release them all together at the end.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();

        private readonly PPGuideHelper helper;

        private STHeader stHeader;
        private STTab stTab;

        bool disposedValue;
        /// <summary>
        /// Lets InitVM run again on later calls, for example after a new login, without subscribing
        /// twice or creating a second set of handlers.
        /// </summary>
        private bool vmInitialized = false;

        private SmartThingsViewModel vm;
        private SettingsViewModel settingsVM;
        private IRDeviceHandler irDeviceHandler;
        private BluetoothConnectionHandler btConnectionHandler;
        private RootLayout rootLayout;
        /// <summary>
        /// Started by InitLayout and on login; stopped by the first matching view model event, by a
        /// PP skip or by a network failure.
        /// </summary>
        private InitLoading loading;

        /// <summary>
        /// Kept after the first multiview request so that later requests switch the camera on the
        /// same view instead of building a new one.
        /// </summary>
        private CameraFullView cameraFullView;
        #endregion

        #region Properties
        public bool IsDisposed => disposedValue;

        public STHeader STHeader => stHeader;

        public STTab STTab => stTab;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets pointing mode on the global UIConfig, so the setting affects the whole app, not
        /// only this page.
        /// </summary>
        public AppMainPage(TizenSynchronizationContext context)
        {
            this.context = context;
            helper = PPGuideHelper.GetInstance(context);
            loading = new InitLoading();
            UIConfig.SupportPointingMode = UIConfig.PointingMode.VIRTUAL_TOUCH;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Each subscription ends itself after its first event, so PP handling runs at most once
        /// per Bind call.
        /// </summary>
        public void Bind()
        {
            Logger.Start();

            var _scheduler = new NewThreadScheduler();

            disposeBag.Add(STCustomFocusAlgorithm.Instance);
            disposeBag.Add(helper);

            // Declared before assignment so the lambda can refer to its own subscription; the
            // null-conditional covers an event that arrives before the assignment finishes.
            IDisposable ppAgreedSubscriber = null;
            ppAgreedSubscriber = helper.PPAgreedEvent
                .ObserveOn(context)
                .Subscribe((e) =>
                {
                    Logger.Info("PP agreed.");
                    // Full mode: loading stays visible until one of the view model events
                    // subscribed in InitVM stops it.
                    this.InitVM();

                    ppAgreedSubscriber?.Dispose();
                });
            IDisposable ppSkipSubscriber = null;
            ppSkipSubscriber = helper.PPSkippedEvent
                .ObserveOn(context)
                .Subscribe((e) =>
                {
                    Logger.Info("PP skipped.");
                    // Limited mode does not run the view model, so none of its events will end
                    // loading; loading is stopped here directly.
                    this.InitVM(limited: true);
                    loading.Stop();
                    ppSkipSubscriber?.Dispose();
                });
        }

        /// <summary>
        /// Safe to call before InitVM, since both view model fields are accessed with
        /// null-conditionals.
        /// </summary>
        public void Close()
        {
            Logger.Start();

            settingsVM?.Dispose();
            vm?.Close();
            TtsService.Instance.Terminate();
        }

        public void Dispose()
        {
            Logger.Start();
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Builds the root layout only once. loading.Start still runs on every call, including the
        /// early return.
        /// </summary>
        public RootLayout InitLayout()
        {
            Logger.Start();
            var stopwatch = PerformanceChecker.Start();
            loading.Start();

            if (rootLayout != null)
            {
                Logger.Info("UI already Init. Break.");
                PerformanceChecker.End(stopwatch, "UI already Init. Break.");
                return rootLayout;
            }

            // Uses the window's default layer as the root; Dispose later removes all layers
            // stacked above it.
            Layer layer = Window.Instance.GetDefaultLayer();
            layer.Name = "defaultLayout";

            rootLayout = new RootLayout(layer, LayoutTypes.LINEAR_BOX_LAYOUT, true)
            {
                Name = "appMainRootLayout",
            };
            rootLayout.LayoutParam.type = LayoutTypes.LINEAR_BOX_LAYOUT;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.UpdateLayout();

            PerformanceChecker.End(stopwatch, "InitLayout End");
            return rootLayout;
        }

        /// <summary>
        /// Must run after InitLayout. The handlers attached to the root are the last fallback for
        /// touch and key events that no child consumed.
        /// </summary>
        public void InitSTHeader(RootLayout rootLayout)
        {
            Logger.Start();
            var stopwatch = PerformanceChecker.Start();

            if (rootLayout == null)
            {
                Logger.Error("rootLayout is null !!");
                return;
            }

            stHeader = new STHeader(context);
            rootLayout.Add(stHeader.MainHeader);
            rootLayout.UpdateLayout();

            rootLayout.TouchEvent += this.OnTouchEventFinalChecker;
            rootLayout.KeyEvent += this.OnLastKeyEvent;
            PerformanceChecker.End(stopwatch, "InitSTHeader End");
        }

        /// <summary>
        /// Requires InitSTHeader to have run first; otherwise stHeader is null.
        /// </summary>
        public void InitSTHeaderComponent()
        {
            Logger.Start();
            var stopwatch = PerformanceChecker.Start();

            stHeader.CreateSTHeaderComponent();

            PerformanceChecker.End(stopwatch, "InitSTHeaderComponent End");
        }

        /// <summary>
        /// Runs once and needs rootLayout and stHeader from the earlier init calls.
        /// </summary>
        public void InitTab()
        {
            Logger.Start();
            var stopwatch = PerformanceChecker.Start();

            if (stTab != null)
            {
                Logger.Info("Tab is exist! return!");
                return;
            }

            stTab = STTab.GetInstance(context, rootLayout);
            stTab.Tab.KeyEvent += this.OnKeyEvent;

            Layout tabLayout = new Layout(LayoutTypes.LINEAR_BOX_LAYOUT)
            {
                Name = "layout_1_1",
                UnitSize = Style.Layout.Layout_1_1_Size,
            };
            tabLayout.LayoutParam.WidthResizePolicy = Style.Layout.Layout_1_1_WidthResizePolicy;
            tabLayout.LayoutParam.HeightResizePolicy = Style.Layout.Layout_1_1_HeightResizePolicy;
            tabLayout.LayoutParam.ExpandWidthToUIArea = true;
            tabLayout.LayoutParam.ItemGap = 0;

            // A horizontal shadow line under the tab: it fills the parent width and keeps a fixed
            // height of 1 unit.
            var divider = new Divider("I_DividerH_Shadow")
            {
                UnitSize = new UnitSize(240, 1),
                LayoutParam = new FluxLayoutParam()
                {
                    WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                    HeightResizePolicy = ResizePolicyTypes.FIXED,
                }
            };

            tabLayout.Add(stTab.Tab);
            tabLayout.Add(divider);
            rootLayout.Add(tabLayout);
            // The header is raised, and after Layout_1_2 is added the tab is lowered below it, so
            // the header draws over the tab area.
            stHeader.MainHeader.RaiseToTop();
            rootLayout.Add(stTab.Layout_1_2);
            stTab.Tab.LowerBelow(stHeader.MainHeader);

            rootLayout.UpdateLayout();
            stTab.ShowAndFocusTab(TabTitle.MAIN, DeviceComponentType.None);

            // The current focus is recorded as the algorithm's last focus view before the
            // algorithm is installed, so it starts with a valid reference.
            STCustomFocusAlgorithm.Instance.SetLastFocusView(FocusManager.Instance.GetCurrentFocusView());

            disposeBag.Add(stHeader);
            disposeBag.Add(stTab);
            FocusManager.Instance.SetCustomAlgorithm(STCustomFocusAlgorithm.Instance);

            Logger.End();
            PerformanceChecker.End(stopwatch, "InitTab End");
        }

        public void Refresh()
        {
            stTab?.RefreshTab();
        }

        /// <summary>
        /// A Back key press (Down state only) opens an exit popup anchored to the focused view and
        /// consumes the event; key-up and all other keys pass through.
        /// </summary>
        private bool OnLastKeyEvent(object sender, View.KeyEventArgs e)
        {
            Logger.Start();
            Logger.Info("Key name : " + e.Key.KeyPressedName);
            Logger.Info($"Key State : {e.Key.State}");
            Logger.Info($"{FocusManager.Instance.GetCurrentFocusView()} Get focused.");
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                ExitPopup popup = new ExitPopup(FocusManager.Instance.GetCurrentFocusView());
                popup.Activate();

				return true;
            }

			return false;
        }

        /// <summary>
        /// In full mode vm.Run executes on every call. Subscriptions, settingsVM and the device
        /// handlers are created only on the first call.
        /// </summary>
        public void InitVM(bool limited = false)
        {
            Logger.Start();

            // Set PP Config data before init VM
            _ = PPConfig.Instance.Data.GetCurrentPPConfig();

            vm = SmartThingsViewModel.GetInstance(false);

            if (!limited)
            {
                vm.Run(context);
            }
            else
            {
                Logger.Info("Limited mode on.");
            }

            if (vmInitialized)
            {
                Logger.Info("VM has already been initailized");
                return;
            }

            // Any one of these four events ends loading: service available, a non-empty cached
            // device list, a registered BT device that is both bonded and connected, or a
            // registered visible IR device.
            disposeBag.Add(vm.STPluginServiceAvailable.ObserveOn(context).Subscribe(_ =>
            {
                loading.Stop();
            }));
            disposeBag.Add(vm.DeviceCacheListLoaded
                .ObserveOn(context)
                .Select(tuple => tuple.Item2)
                .Filter(devices => !devices.IsNullOrEmpty())
                .Subscribe(_ =>
                {
                    loading.Stop();
                }));
            disposeBag.Add(vm.BTDeviceRegistrationStateChanged
                .ObserveOn(context)
                .Filter(changed => changed.ChangeState == STElementChangeState.REGISTER && changed.BTDevice.IsBonded && changed.BTDevice.IsConnected)
                .Subscribe(_ =>
                {
                    loading.Stop();
                }));
            disposeBag.Add(vm.IRRegistrationStateChanged
                .ObserveOn(context)
                .Filter(changed => changed.ChangeState == STElementChangeState.REGISTER && changed.IRDevice.Visible)
                .Subscribe(_ =>
                {
                    loading.Stop();
                }));
            disposeBag.Add(vm.STPluginServiceUnavailable.ObserveOn(context)
                .Subscribe(IsSTPluginServiceUnavailable));

            // Subscribed without ObserveOn, so UserAccountChangedAsync runs on whatever thread the
            // stream emits on.
            disposeBag.Add(vm.UserAccountStateChanged.Subscribe(UserAccountChangedAsync));

            settingsVM = SettingsViewModel.GetInstance();
            settingsVM.Run(context);

            irDeviceHandler = new IRDeviceHandler(context);
            btConnectionHandler = BluetoothConnectionHandler.GetInstance();

            vmInitialized = true;

            // Added last so that the bag disposes the view model and handlers along with
            // everything else during Dispose.
            disposeBag.Add(vm);
            disposeBag.Add(btConnectionHandler);
            disposeBag.Add(irDeviceHandler);
        }

        /// <summary>
        /// Wraps the helper's PP agreement check with timing measurement.
        /// </summary>
        public async Task CheckPPAgreeStateAsync()
        {
            Logger.Start();
            var watch = PerformanceChecker.Start();

            await helper.CheckPPAgreeStateAsync();

            PerformanceChecker.End(watch, "CheckPPAgreeStateAsync End");
        }

        /// <summary>
        /// Falls back to the last selected location id from config when the current selection's id
        /// is empty. The view is created only for its side effects, so the reference is discarded.
        /// </summary>
        internal void ShowHomeCCTVCameras()
        {
            Logger.Start();

            Location location = SmartThingsViewModel.GetInstance(false).CurrentSelectedLocation;
            if (location.LocationId.IsNullOrEmpty())
            {
                Logger.Warn("location id is empty. Set Last selected location id.");
                location = new Location(AppConfig.Instance.Data.GetCurrentConfig().LastSelectedLocationId);
            }

            _ = new ViewAllCameras(FocusManager.Instance.GetCurrentFocusView(),
                    context: context,
                    currentLocation: location,
                    selectedDevice: null,
                    fromLoaded: LaunchMode.VOICE);
        }

        /// <summary>
        /// The camera name and id come from AppConfig's multiview data in both branches.
        /// </summary>
        internal void ShowMultiviewCamera()
        {
            Logger.Start();

            if (cameraFullView == null)
            {
                cameraFullView = new CameraFullView(null,
                        new Device()
                        {
                            Name = AppConfig.Instance.Data.MultiviewData.CameraName,
                            DeviceId = AppConfig.Instance.Data.MultiviewData.CameraId
                        }, context,
                        fromLoaded: LaunchMode.MultiView);
            }
            else
            {
                cameraFullView.ChangeMultiviewCamera(new Device()
                {
                    Name = AppConfig.Instance.Data.MultiviewData.CameraName,
                    DeviceId = AppConfig.Instance.Data.MultiviewData.CameraId
                });
            }
        }

        /// <summary>
        /// The view opens only when STPluginServiceAvailable emits, not immediately. An empty id
        /// logs an error instead of opening a view.
        /// </summary>
        internal void ShowRefrigeratorInside(string refrigeratorId)
        {
            Logger.Start();

            Logger.Info("refrigeratorId : " + refrigeratorId);

            if (vm == null)
            {
                vm = SmartThingsViewModel.GetInstance(false);
            }
            // Each call adds another subscription to the bag, and it stays active until Dispose.
            disposeBag.Add(vm.STPluginServiceAvailable.ObserveOn(context).Subscribe(_ =>
            {
                Logger.Info("STPluginServiceAvailable emitted. Launch RefrigeratorInnerView.");

                if (!refrigeratorId.IsNullOrEmpty())
                {
                    Logger.Info("refrigeratorId : " + refrigeratorId);
                    new RefrigeratorInnerView(FocusManager.Instance.GetCurrentFocusView(), refrigeratorId, context);
                }
                else
                {
                    Logger.Error("refrigeratorId is empty.");
                }
            }));
        }

        /// <summary>
        /// Does nothing when there are more than two layers and the top one is named
        /// popupBaseLayout. If the runtime is not ready, the popup is deferred until the app
        /// resumes.
        /// </summary>
        internal void ShowHubOnboarding()
        {
            Logger.Start();

            if (Window.Instance.LayerCount > 2 &&
                Window.Instance.GetLayer(Window.Instance.LayerCount - 1).Name.Equals("popupBaseLayout"))
            {
                Logger.Error("Already Popup is top visible");
                return;
            }

            // The login id is read now, so a deferred popup uses the value from the time of the
            // request.
            var loginID = Settings.Utility.SettingsUtil.GetCurrentLoginIDFromSSO();

            if (RuntimeConfig.Instance.IsReadyToProcess)
            {
                if (IsPPAgreed())
                {
                    ShowUsingHubPopup(loginID);
                }
            }
            else
            {
                var app = Tizen.Applications.Application.Current as FluxApplication;
                if (app != null)
                {
                    EventHandler onResumed = null;
                    // One-shot handler: it posts the PP check and popup to the UI context, then
                    // unsubscribes itself, so later resumes show nothing.
                    onResumed = (s, e) => {
                        Logger.Info("Resumed Event");
                        context.Post((_) => {
                            Logger.Info("POST");
                            if (!IsPPAgreed()) {
                                return;
                            }

                            ShowUsingHubPopup(loginID);
                        }, null);
                        app.Resumed -= onResumed;
                    };
                    app.Resumed += onResumed;
                }
                else
                {
                    // Without a FluxApplication there is no Resumed event to wait on, so the popup
                    // is never shown in this case.
                    Logger.Error("casting failed.");
                }
            }
        }
        #endregion

        #region Methods(Event)
        /// <summary>
        /// On a touch Up, an open sidebar shrinks. The handler always returns true, so it consumes
        /// every touch that reaches the root.
        /// </summary>
        private bool OnTouchEventFinalChecker(object source, View.TouchEventArgs e)
        {
            Logger.Start();
            Logger.Info($"Event : [{e.Touch}]");
            Logger.Info($"GetHitView : [{e.Touch.GetHitView(0)}]");
            Logger.Info($"GetLocalPosition : [{e.Touch.GetLocalPosition(0).X}, {e.Touch.GetLocalPosition(0).Y}]");
            Logger.Info($"GetScreenPosition : [{e.Touch.GetScreenPosition(0).X}, {e.Touch.GetScreenPosition(0).Y}]");
            Logger.Info($"GetState : [{e.Touch.GetState(0)}]");

            if (e.Touch.GetState(0) == PointStateType.Up
                && stTab.Sidebar != null
                && stTab.Sidebar.IsOpened == true)
            {
                stTab.Sidebar.Shrink();
            }

            // dispose the event if the event is not consumed.
            return true;
        }

        /// <summary>
        /// Reacts only when the network is down: it shows a network error popup and ends loading.
        /// When the network is up, no action is taken.
        /// </summary>
        private void IsSTPluginServiceUnavailable(Event c)
        {
            Logger.Start();
            if (!CommonUtility.IsNetworkAvailable())
            {
                Logger.Error("Network is not available.");
                var popup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.NetworkFail);
                popup.Activate();

                loading.Stop();
            }
        }

        /// <summary>
        /// A non-empty login id counts as a login: the PP config is dropped, loading restarts and
        /// the PP state is checked again. An empty id means logout and only logs.
        /// </summary>
        private async void UserAccountChangedAsync(UserAccount account)
        {
            Logger.Start();
            if (!account.LoginId.IsNullOrEmpty())
            {
                PPConfig.Dispose();
                loading.Start();
                await this.CheckPPAgreeStateAsync();
            }
            else
            {
                Logger.Info("Logout case.");
            }
        }

        /// <summary>
        /// Attached to the tab: an Up key press moves focus to the header's top buttons and
        /// consumes the event.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            Logger.Start();
            var keyState = e.Key.State;
            var keyCmd = EnumExtension.GetKeyCommand(e.Key.KeyPressedName);
            if (keyState == Key.StateType.Down && keyCmd == KeyCommand.UP)
            {
                stHeader.SetFocusForTopButtons();
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Runs its body only once. disposedValue is set even when disposing is false, in which
        /// case no managed cleanup happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    try
                    {
                        // Removes the topmost layer each pass until only the layer at index 0
                        // remains. For example, with 3 layers, index 2 is removed and then index
                        // 1.
                        while (Window.Instance.LayerCount > 1)
                        {
                            Logger.Info($"Try to remove layer until root layer : {Window.Instance.LayerCount - 1}, name : {Window.Instance.GetLayer(Window.Instance.LayerCount - 1).Name}");
                            Window.Instance.RemoveLayer(Window.Instance.GetLayer(Window.Instance.LayerCount - 1));
                        }

                        Logger.Info($"Try to remove layer until root layer : {Window.Instance.LayerCount - 1}, name : {Window.Instance.GetLayer(Window.Instance.LayerCount - 1).Name}");

                        // Children are copied to a list first, because removing them while
                        // iterating rootLayout.Children would change the collection during the
                        // loop.
                        List<View> views = new List<View>();
                        views.AddRange(rootLayout.Children);
                        views?.ForEach(view =>
                        {
                            // Removed views go into the bag, so they are disposed later by
                            // disposeBag.Dispose rather than here.
                            disposeBag.Add(view);
                            rootLayout.Remove(view);
                        });
                        rootLayout.TouchEvent -= this.OnTouchEventFinalChecker;
                        rootLayout.KeyEvent -= this.OnLastKeyEvent;
                        rootLayout.Dispose();
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Message : " + e.Message);
                        Logger.Error("Message : " + e.StackTrace);
                    }

                    this.Close();
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Static and tied to the current focus view, so the ShowHubOnboarding callback can use it
        /// from the resume path.
        /// </summary>
        internal static void ShowUsingHubPopup(string loginId)
        {
            var popup = new UsingHubPopup(FocusManager.Instance.GetCurrentFocusView());
            popup.LoginID = loginId;
            popup.UpdateDescription();
            popup.Activate();
        }

        /// <summary>
        /// Checks the disclaimer first, then SSO login, and shows a popup for the first failure.
        /// For example, if the disclaimer is agreed but the user is not signed in, a SignIn error
        /// popup appears and the result is false.
        /// </summary>
        internal static bool IsPPAgreed()
        {
            if (!CommonUtility.IsDisclaimerAgree())
            {
                Logger.Error("Disclaimer not agreed.");

                // When enhanced accounts are supported, a system nudge popup is launched instead
                // of the app's TermsAndCondition error popup.
                if (CommonUtility.IsEnhancedAccountSupported())
                {
                    Logger.Info("Enhanced account usage over 2003-1006");
                    CommonUtility.LaunchNudgeSyspopup();
                }
                else
                {
                    var error = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.TermsAndCondition);
                    error.Activate();
                }

                return false;
            }

            if (!CommonUtility.IsSSOLogin())
            {
                Logger.Info("Not Logined");

                var error = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.SignIn); 
                error.Activate();

                return false;
            }

            return true;
        }
    }
}
