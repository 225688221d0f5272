// The part's own helpers and types that its classes name and it does not hold: the error codes of
// the Bluetooth product API and the exceptions they become (the <exception> lists of the
// BluetoothProduct* methods), the log tags, the adapter's initialised flag, and the enums and
// structs its native calls and callbacks carry. Written from the calls; the native layout of each
// struct is not known here, so a struct holds only what this part reads from it.
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>The result codes of the native calls: 0 is success.</summary>
    public enum BluetoothError
    {
        None = 0,
        InvalidParameter = -1,
        OutOfMemory = -2,
        OperationFailed = -3,
        NotEnabled = -4,
        NotSupported = -5,
        FeatureNotEnabled = -6,

        ErrorNone = None,
        BluetoothNotEnabled = NotEnabled,
    }

    /// <summary>An argument the native layer refused.</summary>
    public class InvalidParameterException : ArgumentException
    {
        public InvalidParameterException(string message) : base(message)
        {
        }
    }

    /// <summary>Turns a failed native result into the exception the methods document.</summary>
    internal static class BluetoothErrorFactory
    {
        internal static void ThrowBluetoothException(int exception)
        {
            BluetoothError error = (BluetoothError)exception;
            switch (error)
            {
                case BluetoothError.InvalidParameter:
                    throw new InvalidParameterException("Invalid parameter");
                case BluetoothError.OutOfMemory:
                    throw new OutOfMemoryException("Out of memory");
                case BluetoothError.NotSupported:
                case BluetoothError.FeatureNotEnabled:
                    throw new NotSupportedException("Not supported: " + error);
                default:
                    throw new InvalidOperationException("Bluetooth operation failed: " + error);
            }
        }
    }

    internal static class Globals
    {
        internal const string LogTag = "BTCSAPI";

        /// <summary>Whether the adapter is known to be on (BluetoothProductAdapterImpl keeps it).</summary>
        internal static bool IsInitialize = false;
    }

    internal static class BluetoothLog
    {
        internal const string Tag = "BTCSAPI";
    }

    public enum BTAdapterIOCapability { }
    public enum Sync3dEventType { }
    public enum Sync3dViewType { }
    public enum Sync3dDtvMode { }
    public enum bt_le_scan_type_e { }
    public enum bt_audio_type_e { }
    public enum bt_adapter_wakeup_reason_e { }
    public enum bt_adapter_tx_pwr_class { }
    public enum BluetoothMinorDeviceClassType { }
    public enum BluetoothMajorDeviceClassType { }
    public enum BTAudioStreamType { }
    public enum BTAudioRoleType { }
    public enum AvrcpMuteStatus { }
    public enum DeviceSendAvrcpCmd { }
    public enum A2DPSinkAudioState { }

    public enum HidDeviceTypeEnum
    {
        BT_HID_INVALID_DEVICE_TYPE = -1,
    }

    [StructLayout(LayoutKind.Sequential)] public struct BTAudioConnectInfoStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct BtHidMobileRcDataStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct BtHidMbrReturnStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct BtHidBatteryStatusInfoStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct bt_adapter_headless_dev_info_s { }
    [StructLayout(LayoutKind.Sequential)] public struct SmartRcThroughputDataStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct SmartRcSensorDataStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct HidDeviceInfoStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct BtHidVoiceDataStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct BtDeviceInfo { }
    [StructLayout(LayoutKind.Sequential)] public struct BTHidFarFieldVoiceDataStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct BTHidBleVoiceInfoStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct A2DPAudioDataStruct { }
    [StructLayout(LayoutKind.Sequential)] public struct BtAvrcpKeyEvent { }
    [StructLayout(LayoutKind.Sequential)] public struct AdapterDeviceDiscoveryInfoExtended { }
    [StructLayout(LayoutKind.Sequential)] public struct A2DPSinkAudioInfoStruct { }
}
