// Stand-in for the TV's asynchronous online check (Tizen.TV.Network.TVConnection.NetworkAPIs):
// subscribing to IsOnlineAsyncStateEventArgs starts a check whose result reaches the new handler
// on the main loop: 0 (online) when the run's settings name a connection (`network.type` other
// than Disconnected, `network.state` Connected or unset, as Tizen.Network.Connection reads them),
// -1 otherwise.
using System;
using StubHost;

namespace Tizen.TV.Network.TVConnection
{
    public enum NetworkResult
    {
        Online = 0,
        Offline = -1,
    }

    public class IsOnlineAsyncStateChangedEventArgs : EventArgs
    {
        public IsOnlineAsyncStateChangedEventArgs(int result)
        {
            Result = (NetworkResult)result;
        }

        /// <summary>Online (0) when the TV is online.</summary>
        public NetworkResult Result { get; }
    }

    public static class NetworkAPIs
    {
        static EventHandler<IsOnlineAsyncStateChangedEventArgs> handlers;

        public static event EventHandler<IsOnlineAsyncStateChangedEventArgs> IsOnlineAsyncStateEventArgs
        {
            add
            {
                handlers += value;
                var handler = value;
                Host.Loop.Post(() =>
                {
                    // Only a handler still subscribed hears the answer.
                    if (handlers != null && Array.IndexOf(handlers.GetInvocationList(), handler) >= 0)
                    {
                        handler(null, new IsOnlineAsyncStateChangedEventArgs(IsOnline() ? 0 : -1));
                    }
                });
            }
            remove
            {
                handlers -= value;
            }
        }

        static bool IsOnline()
        {
            string type = Host.Setting("network.type", "Disconnected");
            string state = Host.Setting("network.state", "Connected");
            return !type.Equals("Disconnected", StringComparison.OrdinalIgnoreCase) && state.Equals("Connected", StringComparison.OrdinalIgnoreCase);
        }
    }
}
