/*
 * Reports whether the current connection is Ethernet and in the Connected state; any exception
 * while reading it is logged and yields false.
 */
using Tizen.Network.Connection;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    internal class NetworkUtil
    {
        internal static bool IsWireConnected()
        {
            var result = false;
            try
            {
                var item = ConnectionManager.CurrentConnection;
                Logger.Info($"ConnectionType: {item.Type}, ConnectionState: {item.State}");
                // Wi-Fi and other connection types give false even when connected.
                if (item.Type.Equals(ConnectionType.Ethernet)
                    && item.State.Equals(ConnectionState.Connected))
                {
                    result = true;
                }
            }
            catch (global::System.Exception e)
            {
                Logger.Error("Exception: " + e.Message);
            }

            return result;
        }
    }
}
