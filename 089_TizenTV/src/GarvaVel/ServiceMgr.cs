/*
 * Holds one instance of each device service, created together with the manager and exposed through
 * interface-typed properties, so every caller of a given property shares the same object and its
 * state for the manager's lifetime.
 */
namespace Tizen.TV.GarvaVel
{
    internal class ServiceMgr : IServiceMgr
    {
        /// <summary>
        /// Field initializers run before the constructor body, so each service is built, and
        /// SourceService logs its own creation, before ServiceMgr() is logged.
        /// </summary>
        private StService stService_ = new StService();
        private IrService irService_ = new IrService();
        private BtService btService_ = new BtService();
        private BleService bleService_ = new BleService();
        private WifiService wifiService_ = new WifiService();
        private SourceService sourceService_ = new SourceService();
        private HubService hubService_ = new HubService();

        /// <summary>
        /// Returns the stored instance; no new service is created per call.
        /// </summary>
        public IStService Smartthings
        {
            get
            {
                return stService_;
            }
        }

        public IIrService Ir
        {
            get
            {
                return irService_;
            }
        }

        public IBTService BT
        {
            get
            {
                return btService_;
            }
        }

        public IBleService Ble
        {
            get
            {
                return bleService_;
            }
        }

        public IWifiService Wifi
        {
            get
            {
                return wifiService_;
            }
        }

        public ISourceService Source
        {
            get
            {
                return sourceService_;
            }
        }

        public IHubService Hub
        {
            get
            {
                return hubService_;
            }
        }

        public ServiceMgr()
        {
            Logger.Info("ServiceMgr()");
        }
    }
}
