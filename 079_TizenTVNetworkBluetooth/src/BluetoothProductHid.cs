using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// This class provides methods and events used for controlling Bluetooth HID remote control devices.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class BluetoothProductHid
    {
        /// <summary>
        /// Sends Commands for particular device type to remote bluetooth device.
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <param name="data">Message To send</param>
        /// <param name="length">length</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendRcCommand(string remote_address, byte[] data, short length)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // length is passed separately from data and is not checked against data.Length
                // here; the native layer reads the buffer using that length.
                int err = global::Interop.Bluetooth.BtHidSendRcCommand(remote_address, data, length);
                if (err != (int)BluetoothError.None)
                {
                    // Each wrapper logs under the same "BTCSAPI" tag, so filtering by that tag
                    // shows failures from all of these calls.
                    Log.Error("BTCSAPI", "Failed to BtHidSendRcCommand, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Sends Commands for particular device type to remote bluetooth device.
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <param name="device_type">Device Type</param>
        /// <param name="device_cmd">Device Command</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendDeviceCommand(string remote_address, char device_type, char device_cmd)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // device_type and device_cmd are C# chars and go to the native call unchanged; how
                // they are marshalled is set by the interop declaration, not here.
                int err = global::Interop.Bluetooth.BtHidSendDeviceCommand(remote_address, device_type, device_cmd);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendDeviceCommand, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Reads the bluetooth smart remote connection status from local database
        /// </summary>
        /// <param name="is_connected">Boolean value to indicate BT remote connection status</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidGetSmartRemoteConnStatus(ref bool is_connected)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // is_connected is written by the native layer; when the adapter is off it keeps
                // the caller's value, because the method throws first.
                int err = global::Interop.Bluetooth.BtHidGetSmartRemoteConnStatus(ref is_connected);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRemoteConnStatus, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Gets the bluetooth smart Remote Control battery Status
        /// </summary>
        /// <param name="status">Bluetooth smart Remote Control battery Status</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidGetSmartRcBatteryStatus(ref int status)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // status is filled in by the native call; its value range is defined natively and
                // is not checked here.
                int err = global::Interop.Bluetooth.BtHidGetSmartRcBatteryStatus(ref status);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRcBatteryStatus, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Sets the profile property No latency
        /// </summary>
        /// <param name="remote_address">Remote Device Address</param>
        /// <param name="no_latency">No latency</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Support</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSetConnNoLatency(string remote_address, bool no_latency)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This applies the latency setting to one remote, identified by address, rather
                // than to all connected remotes.
                int err = global::Interop.Bluetooth.BtHidSetConnNoLatency(remote_address, no_latency);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSetConnNoLatency, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Updates Firmware of BLE VoiceMode Remote Control.
        /// </summary>
        /// <param name="remote_address">Remote Device Address</param>
        /// <param name="path">Firmware file path</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidUpdateSmartRcFw(string remote_address, string path)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The firmware path is handed to the native layer as is; whether the file exists
                // is found out only through the returned error code.
                int err = global::Interop.Bluetooth.BtHidUpdateSmartRcFw(remote_address, path);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidUpdateSmartRcFw, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Implement to get firmware version of BLE VoiceMode Remote Control.
        /// </summary>
        /// <param name="remote_address">Remote Device Address</param>
        /// <param name="version">BLE Remote version</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidGetSmartRcFwVersion(string remote_address, ref int version)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // version is written by reference; when a call fails the exception is the only
                // signal, and version may be left unchanged.
                int err = global::Interop.Bluetooth.BtHidGetSmartRcFwVersion(remote_address, ref version);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRcFwVersion, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Gets Device type of the Smart RC
        /// </summary>
        /// <param name="device_type">Device type value</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidGetSmartRcDeviceType(out HidDeviceTypeEnum device_type)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // device_type is an out parameter, so it must be assigned on every path that
                // returns; on the success path the native call assigns it.
                int err = global::Interop.Bluetooth.BtHidGetSmartRcDeviceType(out device_type);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidGetSmartRcDeviceType, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
                // This assignment comes after the throw and is never reached at run time; it is
                // there only because the compiler requires every path to assign the out parameter.
                device_type = HidDeviceTypeEnum.BT_HID_INVALID_DEVICE_TYPE;
            }
        }

        /// <summary>
        ///  Stop sending voice.
        /// </summary>
        /// <param name="remote_address">Remote Device Address</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidRcStopSendingVoice(string remote_address)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Stopping voice is a direct native call, whereas starting and extending voice go
                // through BluetoothProductHidImpl.
                int err = global::Interop.Bluetooth.BtHidRcStopSendingVoice(remote_address);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidRcStopSendingVoice, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Set Threshold Pressure, Number of Pulses, Repetiton Delay for Haptic.
        /// </summary>
        /// <param name="data">Threshold Pressure, Number of Pulses, or Repetiton Delay</param>
        /// <param name="force">TRUE if maintained</param>
        /// <param name="voltages">Duration voltage</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendHapticCommand(byte data, bool force, int voltages)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The haptic command takes no remote address, so the native layer decides which
                // device receives it.
                int err = global::Interop.Bluetooth.BtHidSendHapticCommand(data, force, voltages);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendHapticCommand, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  This function send haptic data.
        /// </summary>
        /// <param name="remote_address">Remote Device Address</param>
        /// <param name="data">Haptic information</param>
        /// <param name="length">length of haptic information</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendHapticData(string remote_address, byte[] data, ushort length)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // length is a ushort here but a short in BtHidSendRcCommand, so haptic data may be
                // longer than 32767 bytes while RC command data may not.
                int err = global::Interop.Bluetooth.BtHidSendHapticData(remote_address, data, length);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendHapticData, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Sends Command for MBR to remote bluetooth device
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <param name="data">Command for MBR</param>
        /// <param name="length">length</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendMbrCommand(string remote_address, byte[] data, ushort length)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // As with the other buffer senders, data and length are passed through without
                // checking that length fits within data.
                int err = global::Interop.Bluetooth.BtHidSendMbrCommand(remote_address, data, length);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendMbrCommand, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  Sends data for MBR to remote bluetooth device.
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <param name="data">Data for MBR</param>
        /// <param name="length">length</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSendMbrData(string remote_address, byte[] data, ushort length)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // MBR data uses the same argument shape as the MBR command call; the two differ
                // only in which native entry point they reach.
                int err = global::Interop.Bluetooth.BtHidSendMbrData(remote_address, data, length);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendMbrData, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  This function enable or disable calibration mode of BLE VoiceMode Remote Control
        /// </summary>
        /// <param name="enable">TRUE to set calibration mode</param>
        /// <param name="mode">Check @ref bt_hid_calibration_mode_e</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 4 </since_tizen>
        public static void BtHidSetCalibrationMode(bool enable, int mode)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // mode is a plain int rather than an enum, so any value reaches the native layer
                // and only the native code rejects values out of range.
                int err = global::Interop.Bluetooth.BtHidSetCalibrationMode(enable, mode);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSetCalibrationMode, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        ///  This function send string data list to remote device
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <param name="data">Data for Ble Voice Remote Control</param>
        /// <param name="length">Length of data</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 5 </since_tizen>
        public static void BtHidSendMobileRcStringData(string remote_address, byte[] data, ushort length)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // length is passed separately and not checked against data.Length here, as with
                // the other buffer senders.
                int err = global::Interop.Bluetooth.BtHidSendMobileRcStringData(remote_address, data, length);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidSendMobileRcStringData, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// Event raised when _BtHidAudioDataReceiveCbEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidAudioDataReceiveCbEventArgs> _BtHidAudioDataReceiveCbRequest
        {
            // The static event adds the handler to the singleton implementation, so every
            // subscriber shares one underlying event.
            add
            {
                BluetoothProductHidImpl.Instance.BtHidAudioDataReceiveCbEvent += value;
            }
            // Removing a handler that was never added does nothing, following the usual delegate
            // removal rules.
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidAudioDataReceiveCbEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidSmartRcConnectionCbEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidSmartRcConnectionCbEventArgs> _BtHidSmartRcConnectionCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcConnectionCbEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcConnectionCbEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidDeviceSpecificBondedDevInfoCbEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs>
            _BtHidDeviceSpecificBondedDevInfoCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidDeviceSpecificBondedDevInfoCbEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidDeviceSpecificBondedDevInfoCbEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidSetMobileRcDataReceiveEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> _BtHidSetMobileRcDataReceiveRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSetMobileRcDataReceiveEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSetMobileRcDataReceiveEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidNotifyBatteryStatusReceivedRequestEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs>
            _BtHidNotifyBatteryStatusReceivedRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidNotifyBatteryStatusReceivedEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidNotifyBatteryStatusReceivedEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidSmartRcFwUpdateStatusEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> _BtHidSmartRcFwUpdateStatusRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcFwUpdateStatusEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcFwUpdateStatusEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidMbrReturnReceiveEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidMbrReturnReceiveEventArgs> _BtHidMbrReturnReceiveRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidMbrReturnReceiveEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidMbrReturnReceiveEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidSensorDataReceiveEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidSensorDataReceiveEventArgs> _BtHidSensorDataReceiveRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSensorDataReceiveEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSensorDataReceiveEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidNotifySmartRcSendCmdStatusEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs>
            _BtHidNotifySmartRcSendCmdStatusRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidNotifySmartRcSendCmdStatusEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidNotifySmartRcSendCmdStatusEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidSmartRcTputModeEvent Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidSmartRcTputModeEventArgs> _BtHidSmartRcTputModeRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcTputModeEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidSmartRcTputModeEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidFarFieldVoiceDataReceiveCbRequest Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidFarFieldVoiceDataReceiveCbEventArgs>
            _BtHidFarFieldVoiceDataReceiveCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidFarFieldVoiceDataReceiveCbEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidFarFieldVoiceDataReceiveCbEvent -= value;
            }
        }

        /// <summary>
        /// Event raised when _BtHidBleVoiceInfoReceiveCbRequest Start is requested.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static event EventHandler<BtHidBleVoiceInfoReceiveCbEventArgs> _BtHidBleVoiceInfoReceiveCbRequest
        {
            add
            {
                BluetoothProductHidImpl.Instance.BtHidBleVoiceInfoReceiveCbEvent += value;
            }
            remove
            {
                BluetoothProductHidImpl.Instance.BtHidBleVoiceInfoReceiveCbEvent -= value;
            }
        }

        /// <summary>
        /// <para>
        ///  This function is used to start sending voice from the remote device.
        /// </para>
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 5 </since_tizen>
        public static void BtHidRcStartSendingVoice(string remote_address)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Start and extend voice go through the Impl singleton rather than straight to
                // interop, so they use the same instance that raises the voice-data events.
                int err = BluetoothProductHidImpl.Instance.BtHidRcStartSendingVoice(remote_address);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidRcStartSendingVoice, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }

        /// <summary>
        /// <para>
        ///  This function is used to extend exceeded supported voice time.
        /// </para>
        /// </summary>
        /// <param name="remote_address">Remote device address</param>
        /// <exception cref="InvalidOperationException">Invalid Operation</exception>
        /// <exception cref="InvalidParameterException">Invalid arguments</exception>
        /// <exception cref="NotSupportedException">Not Supported</exception>
        /// <exception cref="OutOfMemoryException">out of memory</exception>
        /// <since_tizen> 5 </since_tizen>
        public static void BtHidRcExtendSendingVoice(string remote_address)
        {
            // Check if Bluetooth is enabled
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // As with start, extend goes through the singleton instance.
                int err = BluetoothProductHidImpl.Instance.BtHidRcExtendSendingVoice(remote_address);
                if (err != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtHidRcExtendSendingVoice, Error - " + (BluetoothError)err);
                    BluetoothErrorFactory.ThrowBluetoothException(err);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.BluetoothNotEnabled);
            }
        }
    }

    /// <summary>
    /// Provides data for the set mobile rc data receive callback event
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class BtHidSetMobileRcDataReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// The struct is copied into the args when the event is raised; later changes to the source
        /// do not show here.
        /// </summary>
        BtHidMobileRcDataStruct _mobile_rc_data;

        internal BtHidSetMobileRcDataReceiveEventArgs(BtHidMobileRcDataStruct mobile_rc_data)
        {
            _mobile_rc_data = mobile_rc_data;
        }

        /// <summary>
        /// Get the mobile rc data receive data
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public BtHidMobileRcDataStruct mobile_rc_data
        {
            get
            {
                return _mobile_rc_data;
            }
        }
    }

    /// <summary>
    /// Provides data for the notify battery status received callback event
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class BtHidNotifyBatteryStatusReceivedEventArgs : EventArgs
    {
        BtHidBatteryStatusInfoStruct _battery_status;

        internal BtHidNotifyBatteryStatusReceivedEventArgs(BtHidBatteryStatusInfoStruct battery_status)
        {
            _battery_status = battery_status;
        }

        /// <summary>
        /// Get the battery status received
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public BtHidBatteryStatusInfoStruct battery_status
        {
            get
            {
                return _battery_status;
            }
        }
    }
    /// <summary>
    /// Provides data for the smartrcfwupdatestatus callback event
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class BtHidSmartRcFwUpdateStatusEventArgs : EventArgs
    {
        int _result;
        /// <summary>
        /// The progress is stored as a byte, so it ranges from 0 to 255; the public getter widens
        /// it to int.
        /// </summary>
        byte _progress;
        internal BtHidSmartRcFwUpdateStatusEventArgs(int result, byte progress)
        {
            _result = result;
            _progress = progress;
        }

        /// <summary>
        /// Get the result
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int result
        {
            get
            {
                return _result;
            }
        }
        /// <summary>
        /// Get the progress
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int progress
        {
            // The getter returns an int although the field is a byte, so the value never falls
            // outside 0 to 255.
            get
            {
                return _progress;
            }
        }
    }

    /// <summary>
    /// Provides data for the mbr return receive callback event
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public class BtHidMbrReturnReceiveEventArgs : EventArgs
    {
        BtHidMbrReturnStruct _mbr_return;
        internal BtHidMbrReturnReceiveEventArgs(BtHidMbrReturnStruct mbr_return)
        {
            _mbr_return = mbr_return;
        }

        /// <summary>
        /// Get the mbr return received
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public BtHidMbrReturnStruct mbr_return
        {
            get
            {
                return _mbr_return;
            }
        }
    }
}
