// Stand-in for the TV's network profile API (Tizen.TV.Network.TVConnection.NetworkProfileAPIs):
// the gateway state check. Subscribing to ConnProfileCheckGatewayStateEventArgs starts a check
// whose result reaches the new handler on the main loop: 0 when the default gateway answers (see
// ConnProfileCheckDefaultGateway), -1 otherwise.
using System;
using StubHost;

namespace Tizen.TV.Network.TVConnection
{
    public class ConnProfileCheckGatewayStateChangedEventArgs : EventArgs
    {
        public ConnProfileCheckGatewayStateChangedEventArgs(int result)
        {
            Result = result;
        }

        /// <summary>0 when the gateway answers.</summary>
        public int Result { get; }
    }

    public static partial class NetworkProfileAPIs
    {
        static EventHandler<ConnProfileCheckGatewayStateChangedEventArgs> gatewayHandlers;

        public static event EventHandler<ConnProfileCheckGatewayStateChangedEventArgs> ConnProfileCheckGatewayStateEventArgs
        {
            add
            {
                gatewayHandlers += value;
                var handler = value;
                Host.Loop.Post(() =>
                {
                    if (gatewayHandlers != null && Array.IndexOf(gatewayHandlers.GetInvocationList(), handler) >= 0)
                    {
                        bool connected = false;
                        ConnProfileCheckDefaultGateway(ref connected);
                        handler(null, new ConnProfileCheckGatewayStateChangedEventArgs(connected ? 0 : -1));
                    }
                });
            }
            remove
            {
                gatewayHandlers -= value;
            }
        }
    }
}
