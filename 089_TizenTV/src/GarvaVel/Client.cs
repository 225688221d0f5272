/*
 * Implements IClient as a thin front over shared singletons. Almost every public event only
 * forwards add and remove to Fsm.Instance, its DataManager or a static handler, so subscriptions
 * live on those shared objects, not on this instance. Init brings up Fsm, hooks the service-state
 * sources, and creates the native client through CapiWrapper under clientName. Unless the Limited
 * flag is set, it then loads plugins. Deinit runs the same steps in reverse. ServiceStateChanged
 * is the one event raised here, relaying state reported by Fsm and by the plugin manager.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel
{
    internal class Client : IClient
    {
        /// <summary>
        /// Each client creates its own service, location and plugin managers, while its events go
        /// to shared singletons.
        /// </summary>
        private ServiceMgr service = new ServiceMgr();
        private LocationMgr location = new LocationMgr();
        /// <summary>
        /// This manager's PluginLoaded event is relayed as ServiceStateChanged once
        /// RegisterEventHandlers has run.
        /// </summary>
        private PluginMgr pluginMgr = new PluginMgr();
        /// <summary>
        /// Empty until the constructor stores the caller's name, which InitClient later passes to
        /// ClientCreate.
        /// </summary>
        private string clientName = string.Empty;
        /// <summary>
        /// The only event with its own backing delegate in this class; OnServiceStateChanged raises
        /// it with this client as the sender.
        /// </summary>
        public event EventHandler<ServiceStateArgs> ServiceStateChanged;
        /// <summary>
        /// Adding or removing a handler goes straight to the shared DataManager. Two clients that
        /// subscribe therefore add two handlers to the same event. Removal needs an equal delegate,
        /// as with any multicast event.
        /// </summary>
        public event EventHandler<DeviceAddedArgs> DeviceAdded
        {
            add { Fsm.Instance.DataManager.DeviceAdded += value; }
            remove { Fsm.Instance.DataManager.DeviceAdded -= value; }
        }
        public event EventHandler<DeviceRemovedArgs> DeviceRemoved
        {
            add { Fsm.Instance.DataManager.DeviceRemoved += value; }
            remove { Fsm.Instance.DataManager.DeviceRemoved -= value; }
        }
        public event EventHandler<DeviceUpdatedArgs> DeviceUpdated
        {
            add { Fsm.Instance.DataManager.DeviceUpdated += value; }
            remove { Fsm.Instance.DataManager.DeviceUpdated -= value; }
        }
        public event EventHandler<ModeAddedArgs> ModeAdded
        {
            add { Fsm.Instance.DataManager.ModeAdded += value; }
            remove { Fsm.Instance.DataManager.ModeAdded -= value; }
        }
        public event EventHandler<ModeRemovedArgs> ModeRemoved
        {
            add { Fsm.Instance.DataManager.ModeRemoved += value; }
            remove { Fsm.Instance.DataManager.ModeRemoved -= value; }
        }
        public event EventHandler<ModeUpdatedArgs> ModeUpdated
        {
            add { Fsm.Instance.DataManager.ModeUpdated += value; }
            remove { Fsm.Instance.DataManager.ModeUpdated -= value; }
        }
        public event EventHandler<RoutineAddedArgs> RoutineAdded
        {
            add { Fsm.Instance.DataManager.RoutineAdded += value; }
            remove { Fsm.Instance.DataManager.RoutineAdded -= value; }
        }
        public event EventHandler<RoutineRemovedArgs> RoutineRemoved
        {
            add { Fsm.Instance.DataManager.RoutineRemoved += value; }
            remove { Fsm.Instance.DataManager.RoutineRemoved -= value; }
        }
        public event EventHandler<RoutineUpdatedArgs> RoutineUpdated
        {
            add { Fsm.Instance.DataManager.RoutineUpdated += value; }
            remove { Fsm.Instance.DataManager.RoutineUpdated -= value; }
        }
        public event EventHandler<FavoriteAddedArgs> FavoriteAdded
        {
            add { Fsm.Instance.DataManager.FavoriteAdded += value; }
            remove { Fsm.Instance.DataManager.FavoriteAdded -= value; }
        }
        public event EventHandler<FavoriteRemovedArgs> FavoriteRemoved
        {
            add { Fsm.Instance.DataManager.FavoriteRemoved += value; }
            remove { Fsm.Instance.DataManager.FavoriteRemoved -= value; }
        }
        public event EventHandler<FavoriteUpdatedArgs> FavoriteUpdated
        {
            add { Fsm.Instance.DataManager.FavoriteUpdated += value; }
            remove { Fsm.Instance.DataManager.FavoriteUpdated -= value; }
        }
        public event EventHandler<LocationAddedArgs> LocationAdded
        {
            add { Fsm.Instance.DataManager.LocationAdded += value; }
            remove { Fsm.Instance.DataManager.LocationAdded -= value; }
        }
        public event EventHandler<LocationRemovedArgs> LocationRemoved
        {
            add { Fsm.Instance.DataManager.LocationRemoved += value; }
            remove { Fsm.Instance.DataManager.LocationRemoved -= value; }
        }
        public event EventHandler<LocationUpdatedArgs> LocationUpdated
        {
            add { Fsm.Instance.DataManager.LocationUpdated += value; }
            remove { Fsm.Instance.DataManager.LocationUpdated -= value; }
        }
        public event EventHandler<RoomAddedArgs> RoomAdded
        {
            add { Fsm.Instance.DataManager.RoomAdded += value; }
            remove { Fsm.Instance.DataManager.RoomAdded -= value; }
        }
        public event EventHandler<RoomRemovedArgs> RoomRemoved
        {
            add { Fsm.Instance.DataManager.RoomRemoved += value; }
            remove { Fsm.Instance.DataManager.RoomRemoved -= value; }
        }
        public event EventHandler<RoomUpdatedArgs> RoomUpdated
        {
            add { Fsm.Instance.DataManager.RoomUpdated += value; }
            remove { Fsm.Instance.DataManager.RoomUpdated -= value; }
        }
        public event EventHandler<LifeAddedArgs> LifeAdded
        {
            add { Fsm.Instance.DataManager.LifeAdded += value; }
            remove { Fsm.Instance.DataManager.LifeAdded -= value; }
        }
        public event EventHandler<LifeRemovedArgs> LifeRemoved
        {
            add { Fsm.Instance.DataManager.LifeRemoved += value; }
            remove { Fsm.Instance.DataManager.LifeRemoved -= value; }
        }
        public event EventHandler<LifeUpdatedArgs> LifeUpdated
        {
            add { Fsm.Instance.DataManager.LifeUpdated += value; }
            remove { Fsm.Instance.DataManager.LifeUpdated -= value; }
        }
        /// <summary>
        /// Unlike the data events, this one is stored on Fsm.Instance itself, not on its
        /// DataManager.
        /// </summary>
        public event EventHandler<HubUpdatedArgs> HubUpdated
        {
            add { Fsm.Instance.HubUpdated += value; }
            remove { Fsm.Instance.HubUpdated -= value; }
        }
        public event EventHandler<DataReadyArgs> DataReady
        {
            add { Fsm.Instance.DataManager.DataReady += value; }
            remove { Fsm.Instance.DataManager.DataReady -= value; }
        }
        /// <summary>
        /// Forwards to a static event on ServiceNotificationHandler, so every client's subscribers
        /// share one invocation list.
        /// </summary>
        public event EventHandler<NotificationUpdatedArgs> NotificationUpdated
        {
            add { ServiceNotificationHandler.NotificationUpdated += value; }
            remove { ServiceNotificationHandler.NotificationUpdated -= value; }
        }
        public event EventHandler<BleDeviceFoundArgs> BleDeviceFound
        {
            add { Fsm.Instance.DataManager.BleDeviceFound += value; }
            remove { Fsm.Instance.DataManager.BleDeviceFound -= value; }
        }
        /// <summary>
        /// The public event is spelled BT, while the DataManager member it forwards to is spelled
        /// Bt; the same holds for BTDeviceUpdated.
        /// </summary>
        public event EventHandler<BTDeviceFoundArgs> BTDeviceFound
        {
            add { Fsm.Instance.DataManager.BtDeviceFound += value; }
            remove { Fsm.Instance.DataManager.BtDeviceFound -= value; }
        }
        public event EventHandler<BTDeviceUpdatedArgs> BTDeviceUpdated
        {
            add { Fsm.Instance.DataManager.BtDeviceUpdated += value; }
            remove { Fsm.Instance.DataManager.BtDeviceUpdated -= value; }
        }
        public event EventHandler<SourceFoundArgs> SourceFound
        {
            add { Fsm.Instance.DataManager.SourceFound += value; }
            remove { Fsm.Instance.DataManager.SourceFound -= value; }
        }
        public event EventHandler<SourceRemovedArgs> SourceRemoved
        {
            add { Fsm.Instance.DataManager.SourceRemoved += value; }
            remove { Fsm.Instance.DataManager.SourceRemoved -= value; }
        }
        public event EventHandler<SourceUpdatedArgs> SourceUpdated
        {
            add { Fsm.Instance.DataManager.SourceUpdated += value; }
            remove { Fsm.Instance.DataManager.SourceUpdated -= value; }
        }
        public event EventHandler<IrDeviceAddedArgs> IrDeviceAdded
        {
            add { Fsm.Instance.DataManager.IrDeviceAdded += value; }
            remove { Fsm.Instance.DataManager.IrDeviceAdded -= value; }
        }
        public event EventHandler<IrDeviceRemovedArgs> IrDeviceRemoved
        {
            add { Fsm.Instance.DataManager.IrDeviceRemoved += value; }
            remove { Fsm.Instance.DataManager.IrDeviceRemoved -= value; }
        }
        public event EventHandler<IrDeviceUpdatedArgs> IrDeviceUpdated
        {
            add { Fsm.Instance.DataManager.IrDeviceUpdated += value; }
            remove { Fsm.Instance.DataManager.IrDeviceUpdated -= value; }
        }
        /// <summary>
        /// Returns the manager created with this client; the getter itself does no setup.
        /// </summary>
        public IServiceMgr Service
        {
            get { return service; }
        }
        /// <summary>
        /// 90 s; callers give a Wi-Fi fetch 80 s less, the 10 s the Wi-Fi service takes by default.
        /// </summary>
        public uint ScanDurationSec => 90;
        public ILocationMgr Location
        {
            get { return location; }
        }
        /// <summary>
        /// Only stores the name. No native resource is touched until Init, which
        /// ClientFactory.Create calls right after construction.
        /// </summary>
        public Client(string clientName)
        {
            DetailLogger.Info($"Client({clientName})");
            this.clientName = clientName;
        }
        /// <summary>
        /// Both sources feed OnServiceStateChanged, so a plugin load reaches subscribers through
        /// the same ServiceStateChanged event as an Fsm state change.
        /// </summary>
        private void RegisterEventHandlers()
        {
            Fsm.Instance.ServiceStateChanged += OnServiceStateChanged;
            pluginMgr.PluginLoaded += OnServiceStateChanged;
        }
        /// <summary>
        /// Must remove exactly what RegisterEventHandlers added. Fsm is a singleton, so a handler
        /// left attached would keep this client reachable and keep relaying events after Deinit.
        /// </summary>
        private void DeregisterEventHandlers()
        {
            Fsm.Instance.ServiceStateChanged -= OnServiceStateChanged;
            pluginMgr.PluginLoaded -= OnServiceStateChanged;
        }
        /// <summary>
        /// ServiceTypes is tested with HasFlag, so combined values work. The Limited bit decides
        /// whether plugins load during Init or later, on demand.
        /// </summary>
        public void Init(ServiceTypes serviceFlag)
        {
            InitInternal(serviceFlag);
        }
        public void Deinit()
        {
            DetailLogger.Info("START");
            DeinitInternal();
            DetailLogger.Info("END");
        }
        /// <summary>
        /// Works whether or not Init loaded plugins. Under Limited, Init skipped LoadPlugins, so
        /// the SmartThings plugin is loaded here before the request is sent.
        /// </summary>
        public async Task<GetAccessTokenUidResult> GetAccessTokenUidAsync(ServiceTypes serviceType)
        {
            Logger.Info($"GetAccessTokenUid, serviceType: {serviceType}");
            if (serviceType.HasFlag(ServiceTypes.Limited))
            {
                //Load the plugin and get access token & uid
                var ret = await CapiWrapper.Instance.PluginLoadAsync(ServiceNames.SmartThings);
                // Any nonzero result counts as failure and returns an empty token and uid instead
                // of throwing.
                if ((int)ret != 0)
                {
                    Logger.Error($"plugin loading failed. failed to get access token and uid");
                    return new GetAccessTokenUidResult(string.Empty, string.Empty);
                }
                Logger.Info($"plugin loaded Successfully. try to request access token & uid");
            }
            // The request carries only the property name; the token and uid come back as
            // properties of the response list.
            PropertyList reqPropList = new PropertyList(SmartThingsPropertyName.GetAccessTokenUid);
            PropertyList respPropList = await CapiWrapper.Instance.ClientRequestServiceAsync(ServiceNames.SmartThings , reqPropList, 10u);

            // Both values start empty and are passed by ref, so a property that ReadProperty does
            // not assign comes back as an empty string.
            string accessToken = string.Empty;
            respPropList.ReadProperty(PropertyKey.AccessToken, ref accessToken);
            string uid = string.Empty;
            respPropList.ReadProperty(PropertyKey.Uid, ref uid);

            Logger.Info($"GetAccessTokenUidAsync() done. uid: {uid}");
            return new GetAccessTokenUidResult(accessToken, uid);
        }
        /// <summary>
        /// Order matters here. Handlers are attached before LoadPlugins, so a PluginLoaded event
        /// raised during loading is relayed to subscribers. With Limited set, the plugin step is
        /// skipped: ServiceTypes.Limited alone creates the native client but loads nothing.
        /// </summary>
        private void InitInternal(ServiceTypes serviceFlag)
        {
            InitSTFsm();
            RegisterEventHandlers();
            InitClient();
            if (!serviceFlag.HasFlag(ServiceTypes.Limited))
            {
                LoadPlugins(serviceFlag);
            }
        }
        /// <summary>
        /// Reverses Init. Handlers come off first, so no state change reaches subscribers
        /// mid-teardown. Plugins unload while the native client still exists, and Fsm and the
        /// wrapper go last.
        /// </summary>
        private void DeinitInternal()
        {
            DeregisterEventHandlers();
            UnloadPlugins();
            DeinitClient();
            DeinitSTFsm();
        }
        private void InitSTFsm()
        {
            Fsm.Instance.Init();
        }
        /// <summary>
        /// Initialize comes before Create; DeinitClient undoes them in the opposite order, Destroy
        /// then Finalize.
        /// </summary>
        private void InitClient()
        {
            DetailLogger.Info($"InitClient");
            CapiWrapper.Instance.ClientInitialize();
            CapiWrapper.Instance.ClientCreate(clientName);
        }
        /// <summary>
        /// The manager receives the flags through Init before LoadPlugins acts on them.
        /// </summary>
        private void LoadPlugins(ServiceTypes serviceFlag)
        {
            DetailLogger.Info($"LoadPlugins : serviceFlag : {serviceFlag}");
            pluginMgr.Init(serviceFlag);
            pluginMgr.LoadPlugins();
            DetailLogger.Info($"LoadPlugins Done Successfully");
        }
        private void DeinitSTFsm()
        {
            // The wrapper singleton is disposed here, after UnloadPlugins and DeinitClient have
            // used it.
            PiperLogger.Instance.Dispose();
            Fsm.Instance.Deinit();
            CapiWrapper.Instance.Dispose();
        }
        /// <summary>
        /// Runs whether or not LoadPlugins ran, so a plugin loaded on demand by
        /// GetAccessTokenUidAsync under Limited also goes through this call.
        /// </summary>
        private void UnloadPlugins()
        {
            DetailLogger.Info($"UnloadPlugins");
            CapiWrapper.Instance.PluginUnloadAll();
            DetailLogger.Info($"UnloadPlugins Done Successfully");
        }
        private void DeinitClient()
        {
            DetailLogger.Info($"DeinitClient");
            CapiWrapper.Instance.ClientDestroy();
            DetailLogger.Info($"ClientDestroy Done Successfully");
            CapiWrapper.Instance.ClientFinalize();
            DetailLogger.Info($"ClientFinalize Done Successfully");
        }
        /// <summary>
        /// Re-raises the change through a new args object, with this client as the sender. A
        /// SmartThings change is raised twice: once as is, then relabeled ServiceTypes.Hub with the
        /// same state. For example, one SmartThings state change yields two ServiceStateChanged
        /// events, first SmartThings, then Hub.
        /// </summary>
        private void OnServiceStateChanged(object sender, ServiceStateArgs args)
        {
            DetailLogger.Info($"serviceType: [{args.ServiceType}], serviceState: [{args.ServiceState}]");
            ServiceStateArgs serviceStateArgs = new ServiceStateArgs(args.ServiceType, args.ServiceState);
            ServiceStateChanged?.Invoke(this, serviceStateArgs);

            if (args.ServiceType == ServiceTypes.SmartThings)
            {
                ServiceStateArgs hubServiceStateArgs = new ServiceStateArgs(ServiceTypes.Hub, args.ServiceState);
                ServiceStateChanged?.Invoke(this, hubServiceStateArgs);
            }
        }
    }
}
