/*
 * Implements the client surface that callers get as IClient. ClientFactory builds a Client, runs
 * its Init and returns it, and Destroy runs the matching Deinit. Init sets up the shared Fsm and
 * hooks its state changes. It then creates the native client under the given name through
 * CapiWrapper and finally loads plugins for the chosen service types. Deinit performs the same
 * steps in reverse order. Client stores no data events of its own: their add and remove accessors
 * forward subscriptions to Fsm.Instance.DataManager, with two going to ServiceNotificationHandler.
 * ServiceStateChanged is the one event Client raises itself, re-publishing changes from Fsm and
 * PluginMgr.
 */
using System;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    ///  internal class for Client.
    /// </summary>
    internal class Client : IClient
    {
        // Event handling for Service
        public event EventHandler<ServiceStateArgs> ServiceStateChanged;

        /// <summary>
        /// Returns the ServiceMgr created by the field initializer, so it exists from construction
        /// and does not depend on Init or Deinit.
        /// </summary>
        public IServiceMgr Service => this.service;

        // Event handling for Location
        public event EventHandler<DeviceAddedArgs> DeviceAdded
        {
            add
            {
                // The subscription lives on whatever Fsm.Instance.DataManager returns, looked up
                // afresh on each add and remove. Client keeps no list of its own, and its Deinit
                // does not remove these handlers.
                Fsm.Instance.DataManager.DeviceAdded += value;
            }

            remove
            {
                // Removal has an effect only if DataManager is the same object the handler was
                // added to and the same delegate is passed; otherwise -= does nothing.
                Fsm.Instance.DataManager.DeviceAdded -= value;
            }
        }

        public event EventHandler<DeviceRemovedArgs> DeviceRemoved
        {
            add
            {
                Fsm.Instance.DataManager.DeviceRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.DeviceRemoved -= value;
            }
        }

        public event EventHandler<DeviceUpdatedArgs> DeviceUpdated
        {
            add
            {
                Fsm.Instance.DataManager.DeviceUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.DeviceUpdated -= value;
            }
        }

        public event EventHandler<ModeAddedArgs> ModeAdded
        {
            add
            {
                Fsm.Instance.DataManager.ModeAdded += value;
            }

            remove
            {
                Fsm.Instance.DataManager.ModeAdded -= value;
            }
        }

        public event EventHandler<ModeRemovedArgs> ModeRemoved
        {
            add
            {
                Fsm.Instance.DataManager.ModeRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.ModeRemoved -= value;
            }
        }

        public event EventHandler<ModeUpdatedArgs> ModeUpdated
        {
            add
            {
                Fsm.Instance.DataManager.ModeUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.ModeUpdated -= value;
            }
        }

        public event EventHandler<RoutineAddedArgs> RoutineAdded
        {
            add
            {
                Fsm.Instance.DataManager.RoutineAdded += value;
            }

            remove
            {
                Fsm.Instance.DataManager.RoutineAdded -= value;
            }
        }

        public event EventHandler<RoutineRemovedArgs> RoutineRemoved
        {
            add
            {
                Fsm.Instance.DataManager.RoutineRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.RoutineRemoved -= value;
            }
        }

        public event EventHandler<RoutineUpdatedArgs> RoutineUpdated
        {
            add
            {
                Fsm.Instance.DataManager.RoutineUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.RoutineUpdated -= value;
            }
        }

        public event EventHandler<FavoriteAddedArgs> FavoriteAdded
        {
            add
            {
                Fsm.Instance.DataManager.FavoriteAdded += value;
            }

            remove
            {
                Fsm.Instance.DataManager.FavoriteAdded -= value;
            }
        }

        public event EventHandler<FavoriteRemovedArgs> FavoriteRemoved
        {
            add
            {
                Fsm.Instance.DataManager.FavoriteRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.FavoriteRemoved -= value;
            }
        }

        public event EventHandler<FavoriteUpdatedArgs> FavoriteUpdated
        {
            add
            {
                Fsm.Instance.DataManager.FavoriteUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.FavoriteUpdated -= value;
            }
        }

        public event EventHandler<LocationAddedArgs> LocationAdded
        {
            add
            {
                Fsm.Instance.DataManager.LocationAdded += value;
            }

            remove
            {
                Fsm.Instance.DataManager.LocationAdded -= value;
            }
        }

        public event EventHandler<LocationRemovedArgs> LocationRemoved
        {
            add
            {
                Fsm.Instance.DataManager.LocationRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.LocationRemoved -= value;
            }
        }

        public event EventHandler<LocationUpdatedArgs> LocationUpdated
        {
            add
            {
                Fsm.Instance.DataManager.LocationUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.LocationUpdated -= value;
            }
        }

        public event EventHandler<RoomAddedArgs> RoomAdded
        {
            add
            {
                Fsm.Instance.DataManager.RoomAdded += value;
            }

            remove
            {
                Fsm.Instance.DataManager.RoomAdded -= value;
            }
        }

        public event EventHandler<RoomRemovedArgs> RoomRemoved
        {
            add
            {
                Fsm.Instance.DataManager.RoomRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.RoomRemoved -= value;
            }
        }

        public event EventHandler<RoomUpdatedArgs> RoomUpdated
        {
            add
            {
                Fsm.Instance.DataManager.RoomUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.RoomUpdated -= value;
            }
        }

        public event EventHandler<LifeAddedArgs> LifeAdded
        {
            add
            {
                Fsm.Instance.DataManager.LifeAdded += value;
            }

            remove
            {
                Fsm.Instance.DataManager.LifeAdded -= value;
            }
        }

        public event EventHandler<LifeRemovedArgs> LifeRemoved
        {
            add
            {
                Fsm.Instance.DataManager.LifeRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.LifeRemoved -= value;
            }
        }

        public event EventHandler<LifeUpdatedArgs> LifeUpdated
        {
            add
            {
                Fsm.Instance.DataManager.LifeUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.LifeUpdated -= value;
            }
        }

        public event EventHandler<HubUpdatedArgs> HubUpdated
        {
            add
            {
                // HubUpdated is the exception to DataManager forwarding. It goes to the static
                // ServiceNotificationHandler event, as NotificationUpdated does below.
                ServiceNotificationHandler.HubUpdated += value;
            }

            remove
            {
                ServiceNotificationHandler.HubUpdated -= value;
            }
        }

        public event EventHandler<DataReadyArgs> DataReady
        {
            add
            {
                Fsm.Instance.DataManager.DataReady += value;
            }

            remove
            {
                Fsm.Instance.DataManager.DataReady -= value;
            }
        }

        public event EventHandler<NotificationUpdatedArgs> NotificationUpdated
        {
            add
            {
                ServiceNotificationHandler.NotificationUpdated += value;
            }

            remove
            {
                ServiceNotificationHandler.NotificationUpdated -= value;
            }
        }

        public event EventHandler<BleDeviceFoundArgs> BleDeviceFound
        {
            add
            {
                Fsm.Instance.DataManager.BleDeviceFound += value;
            }

            remove
            {
                Fsm.Instance.DataManager.BleDeviceFound -= value;
            }
        }

        public event EventHandler<BTDeviceFoundArgs> BTDeviceFound
        {
            add
            {
                // The public event spells BT in capitals while the DataManager event is
                // BtDeviceFound. BTDeviceUpdated maps to BtDeviceUpdated the same way.
                Fsm.Instance.DataManager.BtDeviceFound += value;
            }

            remove
            {
                Fsm.Instance.DataManager.BtDeviceFound -= value;
            }
        }

        public event EventHandler<BTDeviceUpdatedArgs> BTDeviceUpdated
        {
            add
            {
                Fsm.Instance.DataManager.BtDeviceUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.BtDeviceUpdated -= value;
            }
        }

        public event EventHandler<SourceFoundArgs> SourceFound
        {
            add
            {
                Fsm.Instance.DataManager.SourceFound += value;
            }

            remove
            {
                Fsm.Instance.DataManager.SourceFound -= value;
            }
        }

        public event EventHandler<SourceRemovedArgs> SourceRemoved
        {
            add
            {
                Fsm.Instance.DataManager.SourceRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.SourceRemoved -= value;
            }
        }

        public event EventHandler<SourceUpdatedArgs> SourceUpdated
        {
            add
            {
                Fsm.Instance.DataManager.SourceUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.SourceUpdated -= value;
            }
        }

        public event EventHandler<IrDeviceAddedArgs> IrDeviceAdded
        {
            add
            {
                Fsm.Instance.DataManager.IrDeviceAdded += value;
            }

            remove
            {
                Fsm.Instance.DataManager.IrDeviceAdded -= value;
            }
        }

        public event EventHandler<IrDeviceRemovedArgs> IrDeviceRemoved
        {
            add
            {
                Fsm.Instance.DataManager.IrDeviceRemoved += value;
            }

            remove
            {
                Fsm.Instance.DataManager.IrDeviceRemoved -= value;
            }
        }

        public event EventHandler<IrDeviceUpdatedArgs> IrDeviceUpdated
        {
            add
            {
                Fsm.Instance.DataManager.IrDeviceUpdated += value;
            }

            remove
            {
                Fsm.Instance.DataManager.IrDeviceUpdated -= value;
            }
        }

        public ILocationMgr Location => this.location;

        /// <summary>
        /// The three managers are built by field initializers, so they exist before the constructor
        /// body runs and before Init. plugin is not exposed; it is reached only through LoadPlugins
        /// and the PluginLoaded subscription.
        /// </summary>
        private ServiceMgr service = new ServiceMgr();
        private LocationMgr location = new LocationMgr();
        private PluginMgr plugin = new PluginMgr();
        /// <summary>
        /// Starts empty, but the constructor overwrites it with its argument, which may be null.
        /// Init passes that value unchanged to ClientCreate.
        /// </summary>
        private string clientName = string.Empty;

        /// <summary>
        ///  Constructor for Client.
        /// </summary>
        /// <param name="clientName">client name</param>
        public Client(string clientName)
        {
            DetailLogger.Info($"Client({clientName})");
            this.clientName = clientName;
        }

        /// <summary>
        /// Both sources route into the same OnServiceStateChanged, so a plugin load reaches callers
        /// the same way as an Fsm state change. This runs after Fsm.Init and before plugins load,
        /// so changes raised during LoadPlugins are forwarded. A second Init without Deinit would
        /// add each handler again and report every change twice.
        /// </summary>
        private void RegisterEventHandlers()
        {
            Fsm.Instance.ServiceStateChanged += OnServiceStateChanged;
            plugin.PluginLoaded += OnServiceStateChanged;
        }

        /// <summary>
        /// Removes exactly the delegates added in RegisterEventHandlers. If they were never added,
        /// each removal does nothing.
        /// </summary>
        private void DeregisterEventHandlers()
        {
            Fsm.Instance.ServiceStateChanged -= OnServiceStateChanged;
            plugin.PluginLoaded -= OnServiceStateChanged;
        }

        /// <summary>
        /// Initialize SmartThings API with ServiceTypes. This method will occur I/O operations.
        /// </summary>
        /// <param name="serviceFlag">ServiceTypes.</param>
        public void Init(ServiceTypes serviceFlag)
        {
            // Nothing catches exceptions here: if a step inside InitInternal throws, the later
            // steps do not run and the earlier ones are not undone.
            InitInternal(serviceFlag);
        }

        /// <summary>
        /// Deinitialize SmartThings API. This method will occur I/O operations and User Callback.
        /// </summary>
        public void Deinit()
        {
            DetailLogger.Info("START");
            DeinitInternal();
            DetailLogger.Info("END");
        }

        /// <summary>
        /// The order matters: the Fsm is initialized before handlers attach to it, and the native
        /// client exists before plugins load. DeinitInternal performs the same four steps in exact
        /// reverse.
        /// </summary>
        private void InitInternal(ServiceTypes serviceFlag)
        {
            InitSTFsm();
            RegisterEventHandlers();
            InitClient();
            LoadPlugins(serviceFlag);
        }

        private void DeinitInternal()
        {
            // Handlers come off first, so state changes raised while plugins, the native client
            // and the Fsm shut down are no longer forwarded to ServiceStateChanged subscribers.
            DeregisterEventHandlers();
            UnloadPlugins();
            DeinitClient();
            // This runs last because it disposes CapiWrapper, which UnloadPlugins and DeinitClient
            // still call.
            DeinitSTFsm();
        }

        private void InitSTFsm()
        {
            Fsm.Instance.Init();
        }

        private void InitClient()
        {
            DetailLogger.Info("InitClient");
            // ClientInitialize runs before ClientCreate. DeinitClient calls the counterparts in
            // reverse order: ClientDestroy, then ClientFinalize.
            CapiWrapper.Instance.ClientInitialize();
            CapiWrapper.Instance.ClientCreate(this.clientName);
        }

        private void LoadPlugins(ServiceTypes serviceFlag)
        {
            DetailLogger.Info($"LoadPlugins : serviceFlag : {serviceFlag}");
            // The flags reach PluginMgr only through Init, since LoadPlugins takes no arguments,
            // so Init has to come first.
            plugin.Init(serviceFlag);
            plugin.LoadPlugins();
            DetailLogger.Info("LoadPlugins Done Successfully");
        }

        private void DeinitSTFsm()
        {
            // Disposal order is the logger, then the Fsm, then CapiWrapper. The closing
            // DetailLogger line in Deinit still runs after this.
            PiperLogger.Instance.Dispose();
            Fsm.Instance.Deinit();
            CapiWrapper.Instance.Dispose();
        }

        private void UnloadPlugins()
        {
            DetailLogger.Info("UnloadPlugins");
            // Unloading bypasses PluginMgr and goes straight to CapiWrapper.PluginUnloadAll,
            // whereas loading went through plugin.Init and plugin.LoadPlugins.
            CapiWrapper.Instance.PluginUnloadAll();
            DetailLogger.Info("UnloadPlugins Done Successfully");
        }

        private void DeinitClient()
        {
            DetailLogger.Info("DeinitClient");
            CapiWrapper.Instance.ClientDestroy();
            DetailLogger.Info("ClientDestroy Done Successfully");
            CapiWrapper.Instance.ClientFinalize();
            DetailLogger.Info("ClientFinalize Done Successfully");
        }

        /// <summary>
        /// Receives changes from both Fsm and PluginMgr. It raises ServiceStateChanged with this
        /// Client as sender and a fresh ServiceStateArgs copied from the incoming one, so
        /// subscribers never get the source's args object.
        /// </summary>
        private void OnServiceStateChanged(object sender, ServiceStateArgs args)
        {
            DetailLogger.Info($"serviceType: [{args.ServiceType}], serviceState: [{args.ServiceState}]");
            ServiceStateArgs serviceStateArgs = new ServiceStateArgs(args.ServiceType, args.ServiceState);
            // The null-conditional Invoke skips the raise when nobody has subscribed.
            ServiceStateChanged?.Invoke(this, serviceStateArgs);
            
            // SmartThings triggering Hub, too
            if (args.ServiceType == ServiceTypes.SmartThings) {
                // Example: an incoming (SmartThings, S) produces two raises, first (SmartThings,
                // S) and then (Hub, S). Any other service type produces only the first raise.
                ServiceStateArgs hubServiceStateArgs = new ServiceStateArgs(ServiceTypes.Hub, args.ServiceState);
                ServiceStateChanged?.Invoke(this, hubServiceStateArgs);
            }
        }
    }

    /// <summary>
    ///  Factory class for Client.
    /// </summary>
    public class ClientFactory
    {
        /// <summary>
        /// Create SmartThings API with default service flag.
        /// This method will occur I/O operations like loading SmartThings service and plugins.
        /// </summary>
        /// <param name="clientName">client name</param>
        /// <param name="serviceFlag">ServiceTypes</param>
        public static IClient Create(string clientName, ServiceTypes serviceFlag = ServiceTypes.All)
        {
            Logger.Info($"Create() Start");
            var client = new Client(clientName);
            // Init runs inside Create, so an exception from any Init step propagates out of Create
            // and no client is returned. When omitted, serviceFlag is ServiceTypes.All.
            client?.Init(serviceFlag);
            Logger.Info($"Create() End");
            return client;
        }

        /// <summary>
        /// Destroy SmartThings API created by Create().
        /// This method will occur I/O operations like unloading SmartThings service and plugins.
        /// </summary>
        /// <param name="iClient">IClient</param>
        public static void Destroy(IClient iClient)
        {
            Logger.Info($"Destroy() Start");
            
            // Only instances of the internal Client type are accepted. Null or any other IClient
            // implementation is logged as an error and ignored, so nothing is deinitialized.
            Client client = iClient as Client;
            if (client == null) {
                Logger.Error("client null!");
                return;
            }
            
            client?.Deinit();
            Logger.Info($"Destroy() End");
        }
    }
}
