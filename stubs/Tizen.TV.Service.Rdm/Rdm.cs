// Stand-in for the TV's registered-device manager (Tizen.TV.Service.Rdm): the phones and other
// devices the viewer has registered with the TV. The list is the run's setting
// rdm.devices=<JSON array, e.g. [{"Device":{"devname":"Phone","mirroring_Id":"id-1"}}]> (default []).
// A device's extended parameters sent back (RequestAccess) print `rdm: access <json>`.
using System;
using System.Text.Json.Nodes;
using StubHost;

namespace Tizen.TV.Service.Rdm
{
    public static class Rdm
    {
        public enum ErrorCode
        {
            None = 0,
            InvalidParameter,
            NotInitialized,
            NoData,
        }

        /// <summary>A device's connection state (devstatus).</summary>
        public enum StatusCode
        {
            Disconnect = 0,
            GroupOwnerConnect,
            P2PConnect,
            PconConnect,
            P2PLinkDisconnected,
        }

        /// <summary>The kind of a registered device (devtype).</summary>
        public enum DeviceType
        {
            DEVICE_INFO_TYPE_UNKNOWN = 0,
            DEVICE_INFO_TYPE_PHONE,
            DEVICE_INFO_TYPE_TAB,
            DEVICE_INFO_TYPE_PC,
        }

        /// <summary>The link a device is looked up by.</summary>
        public enum TechIndicator
        {
            P2P = 1,
            Ble,
            Both,
        }

        public delegate void StatusCallback(IntPtr userData, string jsonDevice);

        public static bool Initialized { get; private set; }

        static StatusCallback statusCallback;

        public static ErrorCode Initialize()
        {
            Initialized = true;
            return ErrorCode.None;
        }

        public static ErrorCode Finalize()
        {
            Initialized = false;
            statusCallback = null;
            return ErrorCode.None;
        }

        /// <summary>The registered devices as JSON and its length.</summary>
        public static ErrorCode GetList(out string json, out int size)
        {
            json = Host.Setting("rdm.devices", "[]");
            size = json.Length;
            return ErrorCode.None;
        }

        /// <summary>Keeps the callback told of device state changes (none happen in a run); handler 1.</summary>
        public static ErrorCode CallBackRegister(StatusCallback callback, IntPtr userData, out int handler)
        {
            statusCallback = callback;
            handler = 1;
            return ErrorCode.None;
        }

        /// <summary>The registered device whose p2p_mac is the given one (its Device object as JSON); NoData when none.</summary>
        public static ErrorCode GetDevice(string p2pMac, TechIndicator tech, out string json, out int size)
        {
            json = null;
            size = 0;
            foreach (var entry in JsonNode.Parse(Host.Setting("rdm.devices", "[]")).AsArray())
            {
                if (entry?["Device"]?["p2p_mac"]?.ToString() == p2pMac)
                {
                    json = entry["Device"].ToJsonString();
                    size = json.Length;
                    return ErrorCode.None;
                }
            }
            return ErrorCode.NoData;
        }

        /// <summary>Sends a device's extended parameters to the service.</summary>
        public static ErrorCode RequestAccess(string json)
        {
            Host.Print("rdm", "access " + json);
            return ErrorCode.None;
        }
    }
}
