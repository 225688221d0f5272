/*
 * Keeps a cached flag for whether the device is on a network, refreshed from the integer in
 * memory/dnet/status. The singleton's constructor takes a first reading and subscribes to the
 * network time key. StartMonitorNetworkStatus subscribes to status and DNS changes. When a change
 * is followed by two connected readings two seconds apart, a server sync command goes to the
 * ArtDataManager task and monitoring stops until it is started again.
 */
using System;
using System.Threading.Tasks;
using VConfSystem = Tizen.TV.System.Vconf;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class NetworkInfo
    {
        public static NetworkInfo Instance { get; } = new NetworkInfo();
        /// <summary>
        /// Last known result; it stays false until a reading succeeds and is left unchanged while
        /// the UI is inactive or when a read fails.
        /// </summary>
        private bool networkConnectionStatus;
        /// <summary>
        /// True while the status and DNS subscriptions are active; it prevents double subscription
        /// and tells a pending callback whether to act.
        /// </summary>
        private bool isNeedCheckNetworkStatus = false;

        private static readonly string VconfKeyNetworkStatus = "memory/dnet/status";
        private static readonly string VconfKeyNetworkDNSChanged = "memory/dnet/dns_changed";
        private static readonly string VconfKeyNetworkTime = "memory/menu/network/set_time";

        private NetworkInfo()
        {
            networkConnectionStatus = CheckNetworkStatus();
            VConfSystem.NotifyKeyChanged(VconfKeyNetworkTime, NetworkTimeChangedCallback, IntPtr.Zero);
            ArtLog.I(string.Format("Network connection : {0}", networkConnectionStatus));
        }

        internal bool CheckNetworkStatus()
        {
            if(ArtScreenAPI.GetUIStatus() == AppUIStatus.Inactive)
            {
                ArtLog.I(string.Format("Inactive status! Network: {0}", networkConnectionStatus));
                return networkConnectionStatus;
            }

            if (!VconfKeyUtil.GetVconfInt(VconfKeyNetworkStatus, out int status))
            {
                ArtLog.E("Fail to get network status");
                return false;
            }
            ArtLog.I(string.Format("status : {0}", status));
            networkConnectionStatus = IsNetworkConnected((NetworkStatus)status);

            return networkConnectionStatus;
        }

        /// <summary>
        /// Takes up to retryLimitCount readings, waiting 500 ms after each failed one, and stops at
        /// the first connected reading. With a limit of 3 and no connection, it checks three times
        /// and waits 1500 ms in all before returning false; a limit of 0 or less returns false
        /// without any reading.
        /// </summary>
        internal async Task<bool> CheckNetworkStatusAsync(int retryLimitCount)
        {
            bool networkStatus = false;
            try
            {
                int retry = 0;
                while (retry < retryLimitCount)
                {

                    networkStatus = CheckNetworkStatus();
                    ArtLog.E(string.Format("Retry count : {0} , Network connected : {1}", retry, networkStatus));
                    if (networkStatus)
                    {
                        break;
                    }
                    await Task.Delay(500).ConfigureAwait(false);
                    retry++;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            return networkStatus;
        }

        /// <summary>
        /// Only Cellular, Wifi and Ethernet count as connected; any other status, including an
        /// undefined number cast to the enum, gives false.
        /// </summary>
        internal bool IsNetworkConnected(NetworkStatus status)
        {
            if (status == NetworkStatus.Cellular
                || status == NetworkStatus.Wifi
                || status == NetworkStatus.Ethernet)
            {
                return true;
            }
            return false;
        }

        internal void StartMonitorNetworkStatus()
        {
            if(isNeedCheckNetworkStatus)
            {
                return;
            }

            VConfSystem.NotifyKeyChanged(VconfKeyNetworkStatus, NetworkStateChangedCallback, IntPtr.Zero);
            VConfSystem.NotifyKeyChanged(VconfKeyNetworkDNSChanged, NetworkStateChangedCallback, IntPtr.Zero);

            isNeedCheckNetworkStatus = true;
        }

        internal void StopMonitorNetworkStatus()
        {
            if(!isNeedCheckNetworkStatus)
            {
                return;
            }

            VConfSystem.IgnoreKeyChanged(VconfKeyNetworkStatus, NetworkStateChangedCallback);
            VConfSystem.IgnoreKeyChanged(VconfKeyNetworkDNSChanged, NetworkStateChangedCallback);
            isNeedCheckNetworkStatus = false;
        }

        private async void NetworkStateChangedCallback(IntPtr node, IntPtr userData)
        {
            ArtLog.I("NetworkStateChangedCallback");

            // Both keys share this handler, so a status change and a DNS change close together
            // each start their own wait; once the first requests a sync and stops monitoring, the
            // later one finds the flag cleared and logs Try again.
            if(CheckNetworkStatus())
            {
                ArtLog.I("waiting for network connection for 2 seconds!!...");
                await Task.Delay(2000);

                ArtLog.I("check the network connection!");
                if (isNeedCheckNetworkStatus && CheckNetworkStatus())
                {
                    CommandTask.RequestCommand("ArtDataManager",
                        new DataRequestServerSyncCommand(ServerSyncType.None));

                    StopMonitorNetworkStatus();
                }
                else
                {
                    ArtLog.E("Try again");
                }
            }
            else
            {
                ArtLog.E("Network is disconnected");
            }
        }

        private void NetworkTimeChangedCallback(IntPtr node, IntPtr userData)
        {
            ArtLog.I("NetworkTimeChangedCallback");
            // The node pointer is marshalled into a VconfKeyNode copy to read the key name and its
            // integer value; only a value of 1 triggers the update below.
            Tizen.TV.System.VconfKeyNode vconfKeyNode = (Tizen.TV.System.VconfKeyNode)System.Runtime.InteropServices.Marshal.PtrToStructure(node, typeof(Tizen.TV.System.VconfKeyNode));

            string key_name = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(vconfKeyNode.keyname);
            int value = vconfKeyNode.intValue;
           
            ArtLog.I(string.Format("keyNode name: {0} , value : {1}", key_name, value));

            if (1 == value)
            {
                KPILog.Instance.EV902_CONTENT_PLAY.UpdateInvalidCurrentTime();
            }
        }
    }
}
