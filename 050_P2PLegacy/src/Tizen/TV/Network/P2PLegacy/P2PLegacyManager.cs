using System;

namespace Tizen.TV.Network.P2PLegacy
{
    /// <summary>
    /// An entry class for p2p_legacy management
    /// </summary>
    public static class P2PLegacyManager
    {
        /// <summary>
        /// Runs once, before the first use of any member. Both privileges must be granted. A denial
        /// reaches callers as a TypeInitializationException wrapping MethodAccessException, and the
        /// class stays unusable for the rest of the process.
        /// </summary>
        static P2PLegacyManager()
        {
            // The platform privilege is checked first, so its denial is reported even when
            // wifidirect is also missing.
            if (!P2PLegacyPrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }

            if (!P2PLegacyPrivilege.IsAllowed("http://tizen.org/privilege/wifidirect"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/wifidirect");
            }
        }

        /// <summary>
        /// Occurs when the p2p_legacy activated
        /// </summary>
        public static event EventHandler<ActivationEventArgs> ActivationResultEvent
        {
            // Subscribing does not require Initialize. Handlers see results only after Activate
            // has handed its callback to the native layer.
            add
            {
                P2PLegacyManagerImpl.Instance.ActivationResultEvent += value;
            }
            remove
            {
                P2PLegacyManagerImpl.Instance.ActivationResultEvent -= value;
            }
        }

        /// <summary>
        /// Occurs when the p2p_legacy State has changed.
        /// </summary>
        public static event EventHandler<StateChangedEventArgs> StateChangedEvent
        {
            // Unlike the other events, adding or removing a handler throws NotSupportedException
            // if Initialize has not been called.
            add
            {
                P2PLegacyManagerImpl.Instance.StateChangedEvent += value;
            }
            remove
            {
                P2PLegacyManagerImpl.Instance.StateChangedEvent -= value;
            }
        }

        /// <summary>
        /// Occurs when the p2p_legacy Connected
        /// </summary>
        public static event EventHandler<ConnectedEventArgs> ConnectedEvent
        {
            // Initialize is not required to subscribe. Any handler present when the native result
            // arrives receives it.
            add
            {
                P2PLegacyManagerImpl.Instance.ConnectedEvent += value;
            }
            remove
            {
                P2PLegacyManagerImpl.Instance.ConnectedEvent -= value;
            }
        }

        /// <summary>
        /// Gets the status of the p2p_legacy As <see cref="P2PLegacyState"/>
        /// </summary>
        /// <value><see cref="P2PLegacyState"/></value>
        public static P2PLegacyState State => P2PLegacyManagerImpl.Instance.State;

        /// <summary>
        /// Gets the mac address of P2P.
        /// </summary>
        /// <value>The mac address as string.</value>
        public static string MacAddress => P2PLegacyManagerImpl.Instance.MacAddress;

        /// <summary>
        /// Gets the ip of P2P.
        /// </summary>
        /// <value>The ip as string.</value>
        public static string IP => P2PLegacyManagerImpl.Instance.IP;

        /// <summary>
        /// Gets the subnetmask of P2P.
        /// </summary>
        /// <value>The subnetmask as string.</value>
        public static string SubnetMask => P2PLegacyManagerImpl.Instance.SubnetMask;

        /// <summary>
        /// Gets the gateway of P2P.
        /// </summary>
        /// <value>The gateway as string.</value>
        public static string Gateway => P2PLegacyManagerImpl.Instance.Gateway;

        /// <summary>
        /// Gets the connected P2PLegacy AccessPoint ssid.
        /// </summary>
        /// <value>The connected P2PLegacy AccessPoint as string.</value>
        public static string ConnectedAP => P2PLegacyManagerImpl.Instance.ConnectedAP;

        /// <summary>
        /// Sets the ssid of device
        /// </summary>
        /// <value>The ssid as string.</value>
        public static string SSID
        {
            // Write-only. Each setter goes to the native layer at once and throws if Initialize
            // has not been called or the native call fails.
            set
            {
                P2PLegacyManagerImpl.Instance.SSID = value;
            }
        }

        /// <summary>
        /// Sets the passphrase of the P2PLegacy connection
        /// </summary>
        /// <value>The passphrase as string.</value>
        public static string Passphrase
        {
            set
            {
                P2PLegacyManagerImpl.Instance.Passphrase = value;
            }
        }

        /// <summary>
        /// Sets the security type of the P2PLegacy connection
        /// </summary>
        /// <value>The security type as <see cref="P2PLegacySecurityType"/>.</value>
        public static P2PLegacySecurityType SecurityType
        {
            set
            {
                P2PLegacyManagerImpl.Instance.SecurityType = value;
            }
        }

        /// <summary>
        /// Sets the frequency of the P2PLegacy connection
        /// </summary>
        /// <value>The frequency as integer.</value>
        public static int Frequency
        {
            // The value is passed through as an int; no range is checked here.
            set
            {
                P2PLegacyManagerImpl.Instance.Frequency = value;
            }
        }

        /// <summary>
        /// Initializes Funtion, This API initializes the p2p_legacy resources.
        /// </summary>
        public static void Initialize()
        {
            // Must come before every other call except subscribing to the activation and
            // connection events. A second call throws InvalidOperationException.
            P2PLegacyManagerImpl.Instance.Initialize();
        }

        /// <summary>
        /// This API de-initializes the P2P resources.
        /// After this API is called, this handle must be initialized by calling Initialize function.
        /// </summary>
        public static void DeInitialize()
        {
            // Afterwards every operation throws NotSupportedException until Initialize is called
            // again.
            P2PLegacyManagerImpl.Instance.DeInitialize();
        }

        /// <summary>
        /// This API starts the p2p_legacy service.
        /// Success to call this API, this application registers as a p2p_legacy service.
        /// When the service is activated, the result will be delivered as a callback.
        /// </summary>
        public static void Activate()
        {
            // Returns once the native layer accepts the request. The outcome arrives later through
            // ActivationResultEvent.
            P2PLegacyManagerImpl.Instance.Activate();
        }

        /// <summary>
        /// This API stops the p2p_legacy service
        /// </summary>
        public static void Deactivate()
        {
            P2PLegacyManagerImpl.Instance.Deactivate();
        }

        /// <summary>
        /// This API connects a P2P(Peer to Peer) with Device
        /// The result is delivered through a callback.
        /// </summary>
        public static void Connect()
        {
            // Returns once the request is accepted. The outcome arrives later through
            // ConnectedEvent.
            P2PLegacyManagerImpl.Instance.Connect();
        }

        /// <summary>
        /// This API disconnects a P2P(Peer to Peer)
        /// </summary>
        public static void Disconnect()
        {
            P2PLegacyManagerImpl.Instance.Disconnect();
        }

        /// <summary>
        /// This API initialize a P2P(Peer to Peer) Group Owner.
        /// </summary>
        public static void InitAP()
        {
            P2PLegacyManagerImpl.Instance.InitAP();
        }

        /// <summary>
        /// This API de-initialize a P2P(Peer to Peer) Group Owner.
        /// </summary>
        public static void DeinitAP()
        {
            P2PLegacyManagerImpl.Instance.DeinitAP();
        }
    }
}
