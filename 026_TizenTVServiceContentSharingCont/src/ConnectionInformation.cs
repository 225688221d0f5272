/*
 * Prepares the details a peer needs to reach this device: a random 8-character key, a random free
 * TCP port and the current IPv4 address. SetPortAndKey drives the work. It draws the key first,
 * then draws ports until one is unused by any active TCP connection or listener, then reads the
 * address from the Tizen connection manager. The chosen key and port are also kept in private
 * fields of the instance.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Tizen.Network.Connection;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class ConnectionInformation
    {

        /// <summary>
        /// set port and key, if it is availabed.
        /// </summary>
        internal void SetPortAndKey(out string IP, out string Port, out string Key)
        {
            Key = GetRandomKey(8);
            key = Key;
            FSLogger.Info("KEY is set");

            // Redraws until IsPortAvailable accepts a candidate, so Port holds a port that was
            // free at the moment it was checked.
            while (true)
            {
                Port = GetRandomPort(4);

                //check port.
                if (IsPortAvailable(Port))
                {
                    break;
                }
            }
            port = Port;
            FSLogger.Info("PORT:" + Port);

            // IP is an empty string when GetIP could not obtain an address.
            IP = GetIP();
            FSLogger.Info("IP:" + IP);
        }

        /// <summary>
        /// get random port 
        /// </summary>
        string port = "12345";
        /// <summary>
        /// Returns "5" followed by _totLen random digits. With the default of 4 the result lies in
        /// 50000–59999; for example, drawn digits 0, 4, 2, 7 give "50427".
        /// </summary>
        string GetRandomPort(int _totLen = 4)
        {
            Random rand = new Random();

            // the number is in the range 0000 ~ 9999 inclusive
            string input = "0123456789";
            var chars = Enumerable.Range(0, _totLen).Select(x => input[rand.Next(0, input.Length)]);

            // "5" is prefix for Tv Port
            return "5" + new string(chars.ToArray());
        }

        /// <summary>
        /// get random key
        /// </summary>
        string key = "";
        /// <summary>
        /// Builds a key from lowercase letters and digits using a cryptographic generator. Each
        /// character takes 4 random bytes read as a uint and reduced modulo 36; for example, a
        /// value of 100 gives index 28, which is '2'.
        /// </summary>
        string GetRandomKey(int _totLen = 8)
        {
            string input = "abcdefghijklmnopqrstuvwxyz0123456789";
            char[] chars = new char[_totLen];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < _totLen; i++)
                {
                    rng.GetBytes(buffer);
                    chars[i] = input[(int)(BitConverter.ToUInt32(buffer, 0) % (uint)input.Length)];
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// get ip
        /// </summary>
        string GetIP()
        {
            // Any exception, such as from a null current connection or a null address, is logged,
            // and the method returns an empty string.
            try
            {
                // The connection type and state are only logged and do not affect which address is
                // returned.
                ConnectionType connectionType = ConnectionType.Disconnected;
                ConnectionState connectionState = ConnectionState.Disconnected;

                ConnectionItem connectionItem = ConnectionManager.CurrentConnection;
                connectionType = connectionItem.Type;
                connectionState = connectionItem.State;
                FSLogger.Info(string.Format("connectionType : {0}, connectionState : {1}", connectionType, connectionState));

                global::System.Net.IPAddress ipAddress;
                ipAddress = ConnectionManager.GetIPAddress(AddressFamily.IPv4);
                string ipString = ipAddress.ToString();
                if (string.IsNullOrEmpty(ipString) == false)
                {
                    FSLogger.Info("ipAddress : " + ipString);
                    return ipString;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return "";
        }

        /// <summary>
        /// A port counts as taken when it is the local port of any active TCP connection or any TCP
        /// listener. UDP use is not checked.
        /// </summary>
        bool IsPortAvailable(string portStr)
        {
            global::System.Globalization.NumberStyles ns = global::System.Globalization.NumberStyles.Any;
            // Parses the digit string made by GetRandomPort. A non-numeric string would throw
            // here.
            int port = int.Parse(portStr, ns, global::System.Globalization.CultureInfo.InvariantCulture);
            global::System.Net.NetworkInformation.IPGlobalProperties ipGlobalProperties = global::System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
            global::System.Net.NetworkInformation.TcpConnectionInformation[] tcpConnectionInformationArray = ipGlobalProperties.GetActiveTcpConnections();
            foreach (global::System.Net.NetworkInformation.TcpConnectionInformation tcpConnectionInformation in tcpConnectionInformationArray)
            {
                if (tcpConnectionInformation.LocalEndPoint.Port == port)
                {
                    return false;
                }
            }
            global::System.Net.IPEndPoint[] ipEndPointArray = ipGlobalProperties.GetActiveTcpListeners();
            foreach (global::System.Net.IPEndPoint endPoint in ipEndPointArray)
            {
                if (endPoint.Port == port)
                {
                    return false;
                }
            }
            return true;
        }



    }
}
