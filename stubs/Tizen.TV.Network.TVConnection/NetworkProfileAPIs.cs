// Stand-in for the TV's network profile API (Tizen.TV.Network.TVConnection.NetworkProfileAPIs):
// the default gateway answers when the run's settings name a connection (`network.type` other
// than Disconnected, `network.state` Connected or unset, as NetworkAPIs reads them).
using System;
using StubHost;

namespace Tizen.TV.Network.TVConnection
{
    public static partial class NetworkProfileAPIs
    {
        /// <summary>Sets <paramref name="connected"/> to whether the default gateway answers; returns 0.</summary>
        public static int ConnProfileCheckDefaultGateway(ref bool connected)
        {
            string type = Host.Setting("network.type", "Disconnected");
            string state = Host.Setting("network.state", "Connected");
            connected = !type.Equals("Disconnected", StringComparison.OrdinalIgnoreCase) && state.Equals("Connected", StringComparison.OrdinalIgnoreCase);
            return 0;
        }
    }
}
