/*
 * Reports whether the device currently has a usable network connection.
 */
using Tizen.Network.Connection;
using System;

namespace PhotoCommonLCC
{
    public class NetworkConnection
    {
        public static bool Available
        {
            get
            {
                try
                {
                    ConnectionItem currentConnection = ConnectionManager.CurrentConnection;
                    LOG.W(currentConnection.Type.ToString() + " " + currentConnection.State.ToString());
                    // Counts as available only when the type is not Disconnected and the state is
                    // Connected; any exception while reading them yields false.
                    if (currentConnection.Type == ConnectionType.Disconnected || currentConnection.State != ConnectionState.Connected)
                    {
                        return false;
                    }
                    return true;
                }
                catch(Exception e)
                {
                    LOG.E(e.Message.ToString());
                    return false;
                }
            }
        }
    }
}
