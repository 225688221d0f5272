/*
 * Shows one network status tile in the settings layer and keeps its icon and enable state in step
 * with the device's connection. The constructor sets visibility, fills the status-to-UI map and
 * builds the first elements. Run subscribes to connection, Wi-Fi, config, vconf and BPI events,
 * and OnExit removes them. Most triggers end in UpdateCurrentItemInformation, which derives a
 * UIType through GetResourceType and rebuilds Elements and CurrentElement, or in
 * UpdateEnableStatus, which works out the enable flag on a worker task. flagOnline holds the last
 * async online result, and m_bIsConnectingState works with a timer to show Disconnected as
 * Checking while a connection attempt is pending.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Component = Tizen.TV.Service.CoBA.Core.Component;
using ConfigKey = Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey;
using Tizen.TV.System;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.CoBA.BPI.Library;
using System;
using Tizen.TV.Service.Settings;
/// <summary>
/// This namespace has the Network settings component.
/// Network status all range elements have to cover
/// 
/// Wi-Fi Disabled :             view wifi module 1st range (i,b,g,n)
/// Wi-Fi Not Connected:         view wifi module 1st range (i,b,g,n)
///
/// Wi-Fi Connected and internet no Access  : view wifi 2nd range               
/// Wi-Fi Connected and internet accessable : Display the proper signal strength accordingly.
/// 
/// Ethernet Cable Unplugged: view has Disconnect
/// Ethernet Connection Connected and Internet Not Accessable: View has Wired.
/// </summary>
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    using UIType = ResourceNetwork.UIType;
    using EStatus = NSNetworkUtil.EStatus;

    /// <summary>
    /// This class is the root component of the Network settings.
    /// </summary>
    public sealed class CompSettingNetwork : Component, IConfigIntListener, OnBPIListener, ITimer
    {
        /// <summary>
        /// Passed to the base constructor as the class id and returned as the instance type by the
        /// static Alloc factory.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.network";
        /// <summary>
        /// Delay handed to GetTimer for the connecting wait; the trailing note reads it as 10
        /// seconds.
        /// </summary>
        private static readonly uint TIMER_DELAY = 10000; //10 secs

        /// <summary>
        /// Filled once by InitializeNetworkUiData. Dictionary.Add throws on a duplicate key, so
        /// filling it a second time would fail. A status missing from the map falls back to
        /// INITIALIZING in GetResourceType.
        /// </summary>
        Dictionary<NSNetworkUtil.EStatus, UIType> networkUiData = new Dictionary<NSNetworkUtil.EStatus, UIType>();
        /// <summary>
        /// Starts true, so statuses are computed as online until the first async result arrives.
        /// Only OnGetOnlineState changes it.
        /// </summary>
        bool flagOnline = true;
        FSPowerManager powerManager = new FSPowerManager();
        /// <summary>
        /// Created lazily on the first start and set back to null on stop, so null means no wait is
        /// running.
        /// </summary>
        private CSTimer m_bConnectingWaitTimer = null;
        /// <summary>
        /// True from SetConnectingUIState(true) until the timer expires, GetResourceType sees a
        /// status other than Disconnected, or OnExit runs.
        /// </summary>
        private bool m_bIsConnectingState = false;

        /// <summary>
        /// Constructor of network component
        /// </summary>
        /// <param name="parent"> parent component. </param>
        /// <param name="instanceId"> Instance id. </param>
        public CompSettingNetwork(Component parent, string instanceId)
        : base(parent, CLASS_ID, instanceId)
        {
            // The map must be filled before the elements are built, because GetResourceType looks
            // statuses up in it; with an empty map every status would show as INITIALIZING.
            SetVisibility();
            InitializeNetworkUiData();
            UpdateElementsAndCurrentElement();
        }

        ~CompSettingNetwork()
        {
            FSLogger.Error("[CobaNS]CompSearchLayer Destructor");
        }

        private void SetVisibility()
        {
            bool isB2BOptionSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean    ("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            bool isSmartMonitorSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean ("com.quavilor/featureconf/product.smart_monitor_feature_support");

            // The tile is hidden only when the first feature flag is set and the second is not;
            // both true, or the first false, leaves it visible.
            if (isB2BOptionSupported && !isSmartMonitorSupported) Visible = false;
            else Visible = true;

            FSLogger.Debug(string.Format(" [CobaNS] -------- Values :: isB2BOptionSupported = {0} & isSmartMonitorSupported = {1} & Visible = {2}", isB2BOptionSupported, isSmartMonitorSupported, Visible));
            FSLogger.Error(string.Format(" [CobaNS] -------- Values :: isB2BOptionSupported = {0} & isSmartMonitorSupported = {1} & Visible = {2}" , isB2BOptionSupported , isSmartMonitorSupported , Visible));
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Quick Settings";
        }

        /// <summary>
        /// OnExit method UnRegisters all the handlers.
        /// </summary>
        public override void OnExit()
        {
            FSLogger.Error("[CobaNS]CompSettingNetwork OnExit");
            // Clearing the connecting state also stops the timer and drops it, so OnTimer cannot
            // fire after exit.
            SetConnectingUIState(false);
            // Removes the same key and callback pair that Run registered.
            Vconf.IgnoreKeyChanged( "memory/menu/network/screenmirroring/play_status" , OnLuxoVconfCallback ) ;
            BPIFactory.GetInstance().UnregisterEvent(this);
            base.OnExit();

            UnregisterUpdateHandler();
            NetworkCommon.DeInitializeOnExit();

            // Drops the online-state subscription that OnBPIEvent or the recheck path may have
            // added.
            NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
        }

        /// <summary>
        /// Component's OnBPIevent.
        /// </summary>
        /// <param name="e"> Event enum. </param>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Error("[CobaNS]CompSettingNetwork OnBPIEvent");
            // Only GUI_SHOW_FINISH subscribes to the online result. Removing first keeps a single
            // subscription, because removing a delegate that is not attached does nothing. Every
            // BPI event, of any kind, rechecks the enable state.
            if (e == BPIEvent.GUI_SHOW_FINISH)
            {
                FSLogger.Error("[CobaNS]GUI ShowFinished");
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;
            }
            UpdateEnableStatus();
        }


        public override void Run(int syncCount = 0)
        {
            FSLogger.Error("[CobaNS] Run=>");
            base.Run(syncCount);
            // Run and OnExit form a pair: everything registered here is removed there.
            RegisterUpdateHandler();

            BPIFactory.GetInstance().RegisterEvent(this);
            // A change to this vconf key only triggers an enable-state recheck through
            // OnLuxoVconfCallback.
            Vconf.NotifyKeyChanged( "memory/menu/network/screenmirroring/play_status" , OnLuxoVconfCallback , global::System.IntPtr.Zero ) ;
        }

        /// <summary>
        /// The signature matches the vconf callback. Both pointer arguments are ignored.
        /// </summary>
        void OnLuxoVconfCallback( global::System.IntPtr node , global::System.IntPtr userData )
        {
            FSLogger.Debug("");
            
            UpdateEnableStatus();
        }

        /// <summary>
        /// On start, a timer is created once with this component as handler; an existing timer is
        /// stopped and then started again. On stop, the timer is stopped and nulled, so the next
        /// start creates a fresh one. Two starts three seconds apart therefore leave a single
        /// running timer, started by the second call.
        /// </summary>
        public void StartStopConnectingTimer(bool bStart)
        {
            if (bStart)
            {
                if (m_bConnectingWaitTimer == null)
                {
                    m_bConnectingWaitTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    m_bConnectingWaitTimer.SetHandler(this);
                }
                else
                {
                    m_bConnectingWaitTimer.Stop(true);
                }
                m_bConnectingWaitTimer.Start();
            }
            else
            {
                if (m_bConnectingWaitTimer != null)
                {
                    m_bConnectingWaitTimer.Stop(true);
                    m_bConnectingWaitTimer = null;
                }
            }
        }

        /// <summary>
        /// Returns false whatever path is taken.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Error("[CobaNS] OnTimer event expired");

            // Does nothing if GetResourceType has already ended the connecting state because a
            // real status arrived.
            if (m_bIsConnectingState == true)
            {
                // The flag is cleared before the refresh so that GetResourceType stops mapping
                // Disconnected to Checking and shows the real status.
                SetConnectingUIState(false);
                UpdateCurrentItemInformation();

                bool result = NetworkCommon.IsWirelessNetwork();
                if (result)
                {
                    // This second GetResourceType call runs with connecting already false. The
                    // error popup appears only on a wireless network whose type is DISCONNECTED;
                    // WIFI_OFF and every other type skip it.
                    UIType type = GetResourceType();
                    if (type == UIType.DISCONNECTED)
                    {
                        NetworkCommon.ShowNetworkErrorPopup();
                    }   
                }
            }
            
            return false;
        }

        public void SetConnectingUIState(bool bStart)
        {
            // The flag and the timer always change together: true starts or restarts the wait,
            // false stops it.
            m_bIsConnectingState = bStart;

            if (m_bIsConnectingState == true)
            {
                StartStopConnectingTimer(true);
            }
            else
            {
                StartStopConnectingTimer(false);
            }
        }

        private void OnGetOnlineState(object sender, IsOnlineAsyncStateChangedEventArgs e)
        {
            // Only a Result of 0 counts as online; any other value, such as 5, sets tempFlagOnline
            // to false.
            bool tempFlagOnline = e.Result == 0;
            FSLogger.Error($"[CobaNS]OnGetOnlinState: {e.Result}, 0 is online");

            // The UI and enable state are refreshed only when the online flag actually flips, for
            // example from true to false. A repeated value is ignored.
            if (flagOnline != tempFlagOnline)
            {
                flagOnline = tempFlagOnline;
                UpdateCurrentItemInformation();
                UpdateEnableStatus();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingNetwork(parent, instanceId);
        }

        public override bool WantToMaintainLastFocus()
        {
            string callerAppid = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Error("[CobaNS]CallerAppId: " + callerAppid);

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.Debug("[CobaNS]AppControlData: " + appControlData);

            // Keeps the last focus when the caller is the menu and NetworkCommon allows it for
            // "networkstatus", or when the caller is the network setting app with no payload. Any
            // other caller, null included, gets false.
            if (callerAppid == "org.tizen.menu")
            {
                return NetworkCommon.CheckMenuReturnType("networkstatus");
            }
            else if (callerAppid == "org.tizen.NetworkSetting-Tizen")
            {
                // Null, empty and "{}" are all treated as no app control data.
                if( ( appControlData == null || appControlData == "" ) || appControlData == "{}") 
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Overridden method of base component.this method handle the 
        /// On Selected part for Network Setting component
        /// </summary>
        /// <param name="element"> Element Object of BPI. </param>
        public override void OnSelected(Element element)
        {
            FSLogger.Error("[CobaNS] Inside CompSettingNetwork On Selected");
            UIType resourceType = GetResourceType();
            // Wired, no-access and cellular states only refresh the tile. Base selection, the
            // disable-information check and the KPI send are all skipped.
            if (resourceType == UIType.PLUG
            || resourceType == UIType.NOACCESS
            || resourceType == UIType.CELLULAR)
            {
                UpdateCurrentItemInformation();
                return;
            }

            base.OnSelected(element);

            // Base selection has already run. If disable information is shown, the element action
            // and the KPI are skipped.
            if (NetworkCommon.ShowDisableInfomation())
            {
                return;
            }

            // The cast assumes that every element built by UpdateElementsAndCurrentElement,
            // WiFiElement included, is a NetworkElement.
            NetworkElement networkElement = (NetworkElement)CurrentElement;
            networkElement.OnSelected();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Uses the connection flag from NSNetworkUtil, not flagOnline, so a connection without
            // internet still reports NW_Connected.
            if (NSNetworkUtil.FlagNetworkConnected())
            {
                return "NW_Connected";
            }
            else
            {
                return "NW_Disconnected";
            }
        }

        /// <summary>
        /// Initialize the Network UI data. network status mapped to respective icon and network status
        /// </summary>
        void InitializeNetworkUiData()
        {
            // Each EStatus maps to exactly one UIType. Wi-Fi connected and Wi-Fi no-access
            // statuses of the same strength map to different UI types, and lookups use these pairs
            // as written.
            networkUiData.Add(EStatus.Checking, UIType.INITIALIZING);
            networkUiData.Add(EStatus.WireConnected, UIType.PLUG);
            networkUiData.Add(EStatus.WireConnectedNoAccess, UIType.NOACCESS);
            networkUiData.Add(EStatus.CellularConnected, UIType.CELLULAR);
            networkUiData.Add(EStatus.Disconnected, UIType.DISCONNECTED);
            networkUiData.Add(EStatus.WifiVeryWeakConnected, UIType.WEAK_DISCONNECT);
            networkUiData.Add(EStatus.WifiWeakConnected, UIType.WEAK_CONNECT);
            networkUiData.Add(EStatus.WifiMediumConnected, UIType.MID_DISCONNECT);
            networkUiData.Add(EStatus.WifiStrongConnected, UIType.HIGH_DISCONNECT);
            networkUiData.Add(EStatus.WifiVeryStrongConnected, UIType.STRONG_DISCONNECT);
            networkUiData.Add(EStatus.WifiNoSignal, UIType.ERROR);
            networkUiData.Add(EStatus.WifiVeryWeakNoAccess, UIType.VERY_WEAK_CONNECT);
            networkUiData.Add(EStatus.WifiWeakNoAccess, UIType.WEAK_CONNECT_NOPING);
            networkUiData.Add(EStatus.WifiMediumNoAccess, UIType.MID_CONNECT);
            networkUiData.Add(EStatus.WifiStrongNoAccess, UIType.HIGH_CONNECT);
            networkUiData.Add(EStatus.WifiVeryStrongNoAccess, UIType.STRONG_CONNECT);
        }


        /// <summary>
        /// Method will return whether the power state is standby or standby start mode.
        /// </summary>
        /// <returns> Power state. </returns>
        bool IsStandByMode()
        {
            FSLogger.Debug(string.Format("[CobaNS]Power State: {0}", powerManager?.PowerState()));
            // Only the Standby state counts. If powerManager were null, the null-conditional
            // comparison would yield false, so the tile would still update.
            if(powerManager?.PowerState() == FSPowerManager.State.Standby)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Getting an resource type based on constraint
        /// </summary>
        /// <returns> resource type </returns>
        UIType GetResourceType()
        {
            //Wi-Fi network with Wi-Fi disabled --> WIFI_OFF
            if (NetworkCommon.IsWirelessNetwork() && !NetworkCommon.IsWiFiON())
            {
                // WIFI_OFF takes precedence over every computed status and over the connecting
                // override.
                return UIType.WIFI_OFF;
            }

            EStatus status = NSNetworkUtil.CurrentNetworkStatus(flagOnline);
            FSLogger.Error("[CobaNS]Network Mode: " + status.ToString());

            // Calling this method can change state. While connecting, Disconnected is shown as
            // Checking (INITIALIZING). Any other status ends the connecting wait and sends the
            // reconnection KPI.
            if (m_bIsConnectingState)
            {
                if (status == EStatus.Disconnected)
                {
                    FSLogger.Error("[CobaNS]In connecting state,set disconnected as checking");
                    status = EStatus.Checking;
                }
                else
                {
                    FSLogger.Error("[CobaNS] Set Connecting false");
                    SetConnectingUIState(false);

                    NetworkCommon.SendKPIDataToNWDaemon("wifi_reconnection_kpi");
                }
            }
            else
            {
                if (status == EStatus.WireConnected)
                {
                    // res starts false, so if the gateway check leaves it unchanged, the wired
                    // connection is shown as having no access.
                    bool res = false;
                    NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref res);

                    FSLogger.Error("[CobaNS]Default Gateway Check: "+res.ToString());
                    if (res == false)
                    {
                        // Applied only outside the connecting state, so a wired connection with no
                        // default gateway shows NOACCESS instead of PLUG.
                        status = EStatus.WireConnectedNoAccess;
                    }
                }
            }
           
            if (networkUiData.ContainsKey(status))
            {
                return networkUiData[status];
            }
            else
            {
                FSLogger.Debug("[CobaNS]Wrong Network Mode: " + status.ToString());
            }
            // A status with no map entry shows as INITIALIZING.
            return UIType.INITIALIZING;
        }

        /// <summary>
        /// Method to Update all Network elements and current element to proper UI.
        /// </summary>
        void UpdateElementsAndCurrentElement()
        {
            UIType resourceType = GetResourceType();
            bool isNetworkEnable = NetworkCommon.IsWirelessNetwork();
            bool isMenuEnable = NetworkCommon.IsNetworkItemInMenuEnable();

            // Wired or other non-wireless networks get one NetworkElement. On wireless, one
            // NetworkElement is built when Wi-Fi on/off is not supported or when the type is
            // DISCONNECTED. Otherwise two identical WiFiElements are built.
            if (isNetworkEnable)
            {
                if (!NetworkCommon.IsWiFiONSupported())
                {
                    FSLogger.Error("[CobaNS] WiFiOFF/ON not supported");
                    Elements = new Element[] { new NetworkElement(this, resourceType, isMenuEnable) };
                    CurrentElement = Elements[0];
                }
                else if (resourceType == UIType.WIFI_OFF)
                {
                    Elements = new Element[] { new WiFiElement(this, resourceType, isMenuEnable), new WiFiElement(this, resourceType, isMenuEnable) };
                    // With WIFI_OFF, the second element becomes current; in the other two-element
                    // case the first one does.
                    CurrentElement = Elements[1];
                }
                else if(resourceType == UIType.DISCONNECTED)//to handle network error pop
                {
                    Elements = new Element[] { new NetworkElement(this, resourceType, isMenuEnable) };
                    CurrentElement = Elements[0];        
                }
                else 
                {
                    Elements = new Element[] { new WiFiElement(this, resourceType, isMenuEnable), new WiFiElement(this, resourceType, isMenuEnable) };
                    CurrentElement = Elements[0];
                }
            }
            else
            {
                Elements = new Element[] { new NetworkElement(this, resourceType, isMenuEnable) };
                CurrentElement = Elements[0];
            }

            NetworkElement networkElement = (NetworkElement)CurrentElement;
            // Only the current element is updated here; the rest are left to the base refresh in
            // UpdateCurrentItemInformation.
            networkElement.Update();
        }


        /// <summary>
        /// Method to Update the items.
        /// </summary>
        public void UpdateCurrentItemInformation()
        {
            FSLogger.Error("[CobaNS]UpdateCurrentItemInformation start");

            // In Standby the rebuild and both base refresh calls are skipped, so the tile keeps
            // its last state until the next trigger.
            if (IsStandByMode()) {
                FSLogger.Error("[CobaNS]Skip update stand by powerstate");
                return;
            }

            // A new element array is built first, so the base refresh calls that follow work on
            // the new elements.
            UpdateElementsAndCurrentElement();
            UpdateElements();
            UpdateItem();
        }

        /// <summary>
        /// Register APIs to get notified when connection changed, 
        /// and register in config notify handle item enable changed
        /// </summary>
        void RegisterUpdateHandler()
        {
            FSLogger.Debug("[CobaNS]RegisterUpdateHandler start");

            try
            {
                // All seven events share one handler. If any subscription throws, the ones after
                // it in this block are skipped and the exception is only logged.
                ConnectionManager.ConnectionTypeChanged += OnConnectionChangedCallback; //when connection type changed
                ConnectionManager.EthernetCableStateChanged += OnConnectionChangedCallback; //ethernet cable connect checker
                ConnectionManager.IPAddressChanged += OnConnectionChangedCallback; //check on ip changed
                ConnectionManager.ProxyAddressChanged += OnConnectionChangedCallback; //check on proxy changed(proxy what we used set in web browser, 3rd app...

                WiFiManager.ConnectionStateChanged += OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged += OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged += OnConnectionChangedCallback;
            }
            catch (global::System.NotSupportedException e)
            {
                FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            // Outside the try block, so config notifications are registered even when event
            // subscription failed.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(ConfigKey.ConfigKeyNWStatus, this);

            // Runs an initial enable check so the item reflects the current constraints as soon as
            // the component runs.
            UpdateEnableStatus();//update item enable or disable

            FSLogger.Debug("[CobaNS]RegisterUpdateHandler end");
        }

        /// <summary>
        /// UnRegister all the apis registered for the settings network.
        /// </summary>
        void UnregisterUpdateHandler()
        {
            FSLogger.Debug("[CobaNS]UnregisterUpdateHandler start");

            try
            {
                // Mirrors RegisterUpdateHandler, with the same catch handling.
                ConnectionManager.ConnectionTypeChanged -= OnConnectionChangedCallback;
                ConnectionManager.EthernetCableStateChanged -= OnConnectionChangedCallback;
                ConnectionManager.IPAddressChanged -= OnConnectionChangedCallback;
                ConnectionManager.ProxyAddressChanged -= OnConnectionChangedCallback;

                WiFiManager.ConnectionStateChanged -= OnConnectionChangedCallback;
                WiFiManager.DeviceStateChanged -= OnConnectionChangedCallback;
                WiFiManager.RssiLevelChanged -= OnConnectionChangedCallback;
            }
            catch (global::System.NotSupportedException e)
            {
                FSLogger.Error("[CobaNS]System Not Supported: " + e.Message);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(ConfigKey.ConfigKeyNWStatus, this);
            FSLogger.Debug("[CobaNS]UnregisterUpdateHandler end");
        }

        /// <summary>
        /// Override baseline class, to get notify when config change from setting
        /// </summary>
        public void OnChange(ConfigKey key, int changedValue)
        {
            // Only ConfigKeyNWStatus is registered here. changedValue is logged but not used; the
            // enable state is recomputed from scratch.
            FSLogger.Error("[CobaNS]OnCommonConfigChanged key : " + key.ToString() + " /changedValue: " + changedValue.ToString());
            UpdateEnableStatus();
        }


        /// <summary>
        /// when connection changed, Network daemon will notify this function
        /// </summary>
        void OnConnectionChangedCallback(object sender, EventArgs e)
        {
            FSLogger.Error("[CobaNS]OnConnectionChangedCallback start");
            // Any of the seven connection or Wi-Fi events leads to the same refresh and online
            // recheck.
            UpdateCurrentItemWithRecheckOnlineState();
        }

        /// <summary>
        /// Network daemon notify current connection status only. Running the async to recheck the online state(check inter is it possbile)
        /// </summary>
        void UpdateCurrentItemWithRecheckOnlineState() 
        {
            FSLogger.Error($"[CobaNS]UpdateCurrentItemWithRecheckOnlineState flagOnline: {flagOnline}");

            // The GUI is refreshed at once with the current flagOnline, before any async online
            // result comes back.
            UpdateCurrentItemInformation();//update GUI first

            // The async online result is awaited only when a connection exists and the last check
            // said offline. OnGetOnlineState can then flip flagOnline and refresh the tile again.
            if (NSNetworkUtil.FlagNetworkConnected() && !flagOnline) {
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= OnGetOnlineState;
                NetworkAPIs.IsOnlineAsyncStateEventArgs += OnGetOnlineState;
            }
        }

        /// <summary>
        /// Expanding the base function
        /// </summary>
        public override void OnShow()
        {
            FSLogger.Info("[CobaNS] OnShow Calledd....");
            // Refreshes the tile and the enable state before the base show runs.
            UpdateCurrentItemInformation();
            UpdateEnableStatus();

            base.OnShow();
        }

        /// <summary>
        /// Updating the network item enable status by constraints checking resualt
        /// </summary>
        public void UpdateEnableStatus()
        {
            FSLogger.Info("[CobaNS]  UpdateEnableStatus");
            // IsItemEnable runs on a worker task. Its result goes through FSEventManager.Send to
            // GetItemEnableResultCallback as param[0], and the task itself returns null.
            FSParallelThread.Task((o) =>
            {
                bool enable = NetworkCommon.IsItemEnable("network");
                FSEventManager.Send(GetItemEnableResultCallback, new FSEventManager.Object(this, new object[] { enable }));
                return null;
            });
        }

        private void GetItemEnableResultCallback(FSEventManager.Object context)
        {
            // The result is compared with the stored menu enable flag.
            bool itemEnable = (bool)context.param[0];
            bool currentItemEnable = NetworkCommon.IsNetworkItemInMenuEnable();
            // Only a change is stored and followed by a rebuild, which passes the new flag into
            // the elements. For example, stored true and computed false stores false and rebuilds;
            // an equal value is only logged.
            if (currentItemEnable != itemEnable) {
                FSLogger.Error($"[CobaNS] setting enable:{itemEnable} [enablestatuschanged]");
                NetworkCommon.SetNetworkMenuItemEnableStatus(itemEnable);
                UpdateCurrentItemInformation();  //update GUI again if focus needs
            }
            else
            {
                FSLogger.Error($"[CobaNS] setting enable:{itemEnable} [enablestatusnotchanged]");
            }
        }
    }
}
