namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Service class for IServiceMgr interface
    /// </summary>
    internal class ServiceMgr : IServiceMgr
    {
        /// <summary>
        /// SmartThings API Service.
        /// </summary>
        public IStService Smartthings { get => stService_; }

        /// <summary>
        /// Infra ir Device API Service.
        /// </summary>
        public IIrService Ir { get => irService_; }

        /// <summary>
        /// Infra Bluetooth Device API Service.
        /// </summary>
        public IBTService BT { get => btService_; }

        /// <summary>
        /// Infra Bluetooth LE Device API Service.
        /// </summary>
        public IBleService Ble { get => bleService_; }

        /// <summary>
        /// Infra Wi-Fi Device API Service.
        /// </summary>
        public IWifiService Wifi { get => wifiService_; }

        /// <summary>
        /// Infra Source API Service.
        /// </summary>
        public ISourceService Source { get => sourceService_; }

        /// <summary>
        /// Infra Hub API Service.
        /// </summary>
        public IHubService Hub { get => hubService_; }


        /// <summary>
        /// StService
        /// </summary>
        private StService stService_ = new StService();

        /// <summary>
        /// IrService
        /// </summary>
        private IrService irService_ = new IrService();

        /// <summary>
        /// BtService
        /// </summary>
        private BtService btService_ = new BtService();

        /// <summary>
        /// BleService
        /// </summary>
        private BleService bleService_ = new BleService();

        /// <summary>
        /// WifiService
        /// </summary>
        private WifiService wifiService_ = new WifiService();

        /// <summary>
        /// SourceService
        /// </summary>
        private SourceService sourceService_ = new SourceService();

        /// <summary>
        /// HubService
        /// </summary>
        private HubService hubService_ = new HubService();

        /// <summary>
        /// ctor
        /// </summary>
        public ServiceMgr()
        {
            Logger.Info("ServiceMgr()");
        }

    }
}
