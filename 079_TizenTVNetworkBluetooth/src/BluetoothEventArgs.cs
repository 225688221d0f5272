// The event arguments of this part's Bluetooth product events whose classes the part does not
// hold: each keeps what the native callback gave (see the Impl classes that raise them) and shows
// it as <name>_p, the name the apps read (160 reads BtHidSmartRcConnectionCbEventArgs.is_smart_rc_connected_p).
using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class A2DPSinkAudioStateChangedEventArgs : EventArgs
    {
        private A2DPSinkAudioState _audioState;
        private IntPtr _remoteAddress;
        private A2DPSinkAudioInfoStruct _audioInfo;
        internal A2DPSinkAudioStateChangedEventArgs(A2DPSinkAudioState audioState, IntPtr remoteAddress, A2DPSinkAudioInfoStruct audioInfo)
        {
            _audioState = audioState;
            _remoteAddress = remoteAddress;
            _audioInfo = audioInfo;
        }
        /// <summary>The callback's audioState, as the native layer gave it.</summary>
        public A2DPSinkAudioState audioState_p => _audioState;
        /// <summary>The callback's remoteAddress, as the native layer gave it.</summary>
        public IntPtr remoteAddress_p => _remoteAddress;
        /// <summary>The callback's audioInfo, as the native layer gave it.</summary>
        public A2DPSinkAudioInfoStruct audioInfo_p => _audioInfo;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class A2DPSinkConnStateChangedEventArgs : EventArgs
    {
        private int _result;
        private bool _connected;
        private IntPtr _remotAddress;
        internal A2DPSinkConnStateChangedEventArgs(int result, bool connected, IntPtr remotAddress)
        {
            _result = result;
            _connected = connected;
            _remotAddress = remotAddress;
        }
        /// <summary>The callback's result, as the native layer gave it.</summary>
        public int result_p => _result;
        /// <summary>The callback's connected, as the native layer gave it.</summary>
        public bool connected_p => _connected;
        /// <summary>The callback's remotAddress, as the native layer gave it.</summary>
        public IntPtr remotAddress_p => _remotAddress;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class AdapterHeadlessDeviceInfoEventArgs : EventArgs
    {
        private bt_adapter_headless_dev_info_s _args;
        internal AdapterHeadlessDeviceInfoEventArgs(bt_adapter_headless_dev_info_s args)
        {
            _args = args;
        }
        /// <summary>The callback's args, as the native layer gave it.</summary>
        public bt_adapter_headless_dev_info_s args_p => _args;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class AdaptorExtendedDiscoveryStateEventArgs : EventArgs
    {
        private int _adapterError;
        private int _discoveryState;
        private AdapterDeviceDiscoveryInfoExtended _adpterDeviceDiscoveryInfoExtended;
        internal AdaptorExtendedDiscoveryStateEventArgs(int adapterError, int discoveryState, AdapterDeviceDiscoveryInfoExtended adpterDeviceDiscoveryInfoExtended)
        {
            _adapterError = adapterError;
            _discoveryState = discoveryState;
            _adpterDeviceDiscoveryInfoExtended = adpterDeviceDiscoveryInfoExtended;
        }
        /// <summary>The callback's adapterError, as the native layer gave it.</summary>
        public int adapterError_p => _adapterError;
        /// <summary>The callback's discoveryState, as the native layer gave it.</summary>
        public int discoveryState_p => _discoveryState;
        /// <summary>The callback's adpterDeviceDiscoveryInfoExtended, as the native layer gave it.</summary>
        public AdapterDeviceDiscoveryInfoExtended adpterDeviceDiscoveryInfoExtended_p => _adpterDeviceDiscoveryInfoExtended;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class AudioDataReceiveEventArgs : EventArgs
    {
        private A2DPAudioDataStruct _stAudioData;
        internal AudioDataReceiveEventArgs(A2DPAudioDataStruct stAudioData)
        {
            _stAudioData = stAudioData;
        }
        /// <summary>The callback's stAudioData, as the native layer gave it.</summary>
        public A2DPAudioDataStruct stAudioData_p => _stAudioData;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAudioScoStateChangedCbEventArgs : EventArgs
    {
        private int _result;
        private bool _opened;
        internal BtAudioScoStateChangedCbEventArgs(int result, bool opened)
        {
            _result = result;
            _opened = opened;
        }
        /// <summary>The callback's result, as the native layer gave it.</summary>
        public int result_p => _result;
        /// <summary>The callback's opened, as the native layer gave it.</summary>
        public bool opened_p => _opened;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpCtGetMediaInfoEventArgs : EventArgs
    {
        private IntPtr _media_info;
        internal BtAvrcpCtGetMediaInfoEventArgs(IntPtr media_info)
        {
            _media_info = media_info;
        }
        /// <summary>The callback's media_info, as the native layer gave it.</summary>
        public IntPtr media_info_p => _media_info;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpCtPlayPosChangedEventArgs : EventArgs
    {
        private uint _player_pos;
        internal BtAvrcpCtPlayPosChangedEventArgs(uint player_pos)
        {
            _player_pos = player_pos;
        }
        /// <summary>The callback's player_pos, as the native layer gave it.</summary>
        public uint player_pos_p => _player_pos;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpCtPlayStatusChangedEventArgs : EventArgs
    {
        private int _player_status;
        internal BtAvrcpCtPlayStatusChangedEventArgs(int player_status)
        {
            _player_status = player_status;
        }
        /// <summary>The callback's player_status, as the native layer gave it.</summary>
        public int player_status_p => _player_status;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpCtTrackChangedEventArgs : EventArgs
    {
        private int _track_state;
        private ulong _track_id;
        internal BtAvrcpCtTrackChangedEventArgs(int track_state, ulong track_id)
        {
            _track_state = track_state;
            _track_id = track_id;
        }
        /// <summary>The callback's track_state, as the native layer gave it.</summary>
        public int track_state_p => _track_state;
        /// <summary>The callback's track_id, as the native layer gave it.</summary>
        public ulong track_id_p => _track_id;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpCtVolumeChangedEventArgs : EventArgs
    {
        private ushort _volume;
        internal BtAvrcpCtVolumeChangedEventArgs(ushort volume)
        {
            _volume = volume;
        }
        /// <summary>The callback's volume, as the native layer gave it.</summary>
        public ushort volume_p => _volume;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpKeyEventReceivedEventArgs : EventArgs
    {
        private BtAvrcpKeyEvent _key_event;
        internal BtAvrcpKeyEventReceivedEventArgs(BtAvrcpKeyEvent key_event)
        {
            _key_event = key_event;
        }
        /// <summary>The callback's key_event, as the native layer gave it.</summary>
        public BtAvrcpKeyEvent key_event_p => _key_event;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpMuteStatusChangedEventArgs : EventArgs
    {
        private AvrcpMuteStatus _mute_status;
        internal BtAvrcpMuteStatusChangedEventArgs(AvrcpMuteStatus mute_status)
        {
            _mute_status = mute_status;
        }
        /// <summary>The callback's mute_status, as the native layer gave it.</summary>
        public AvrcpMuteStatus mute_status_p => _mute_status;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpRemoteFeaturesEventArgs : EventArgs
    {
        private int _avrcp_remote_features;
        internal BtAvrcpRemoteFeaturesEventArgs(int avrcp_remote_features)
        {
            _avrcp_remote_features = avrcp_remote_features;
        }
        /// <summary>The callback's avrcp_remote_features, as the native layer gave it.</summary>
        public int avrcp_remote_features_p => _avrcp_remote_features;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpSetVolumeChangedCbEventArgs : EventArgs
    {
        private ushort _volume;
        internal BtAvrcpSetVolumeChangedCbEventArgs(ushort volume)
        {
            _volume = volume;
        }
        /// <summary>The callback's volume, as the native layer gave it.</summary>
        public ushort volume_p => _volume;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtAvrcpVolumeNotifyCbEventArgs : EventArgs
    {

        internal BtAvrcpVolumeNotifyCbEventArgs()
        {

        }

    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtChipFWUpdateStatusArgs : EventArgs
    {
        private int _adapterError;
        private byte _pinCodeProgress;
        internal BtChipFWUpdateStatusArgs(int adapterError, byte pinCodeProgress)
        {
            _adapterError = adapterError;
            _pinCodeProgress = pinCodeProgress;
        }
        /// <summary>The callback's adapterError, as the native layer gave it.</summary>
        public int adapterError_p => _adapterError;
        /// <summary>The callback's pinCodeProgress, as the native layer gave it.</summary>
        public byte pinCodeProgress_p => _pinCodeProgress;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidAudioDataReceiveCbEventArgs : EventArgs
    {
        private BtHidVoiceDataStruct _callback;
        internal BtHidAudioDataReceiveCbEventArgs(BtHidVoiceDataStruct callback)
        {
            _callback = callback;
        }
        /// <summary>The callback's callback, as the native layer gave it.</summary>
        public BtHidVoiceDataStruct callback_p => _callback;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidBleVoiceInfoReceiveCbEventArgs : EventArgs
    {
        private BTHidBleVoiceInfoStruct _callback;
        internal BtHidBleVoiceInfoReceiveCbEventArgs(BTHidBleVoiceInfoStruct callback)
        {
            _callback = callback;
        }
        /// <summary>The callback's callback, as the native layer gave it.</summary>
        public BTHidBleVoiceInfoStruct callback_p => _callback;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidDeviceSpecificBondedDevInfoEventArgs : EventArgs
    {
        private IntPtr _remote_address;
        private HidDeviceInfoStruct _hid_info;
        internal BtHidDeviceSpecificBondedDevInfoEventArgs(IntPtr remote_address, HidDeviceInfoStruct hid_info)
        {
            _remote_address = remote_address;
            _hid_info = hid_info;
        }
        /// <summary>The callback's remote_address, as the native layer gave it.</summary>
        public IntPtr remote_address_p => _remote_address;
        /// <summary>The callback's hid_info, as the native layer gave it.</summary>
        public HidDeviceInfoStruct hid_info_p => _hid_info;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidFarFieldVoiceDataReceiveCbEventArgs : EventArgs
    {
        private BTHidFarFieldVoiceDataStruct _callback;
        internal BtHidFarFieldVoiceDataReceiveCbEventArgs(BTHidFarFieldVoiceDataStruct callback)
        {
            _callback = callback;
        }
        /// <summary>The callback's callback, as the native layer gave it.</summary>
        public BTHidFarFieldVoiceDataStruct callback_p => _callback;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidNotifySmartRcSendCmdStatusEventArgs : EventArgs
    {
        private int _result;
        internal BtHidNotifySmartRcSendCmdStatusEventArgs(int result)
        {
            _result = result;
        }
        /// <summary>The callback's result, as the native layer gave it.</summary>
        public int result_p => _result;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidSensorDataReceiveEventArgs : EventArgs
    {
        private SmartRcSensorDataStruct _sensor_data;
        internal BtHidSensorDataReceiveEventArgs(SmartRcSensorDataStruct sensor_data)
        {
            _sensor_data = sensor_data;
        }
        /// <summary>The callback's sensor_data, as the native layer gave it.</summary>
        public SmartRcSensorDataStruct sensor_data_p => _sensor_data;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidSmartRcConnectionCbEventArgs : EventArgs
    {
        private bool _is_smart_rc_connected;
        private BtDeviceInfo _device_info;
        internal BtHidSmartRcConnectionCbEventArgs(bool is_smart_rc_connected, BtDeviceInfo device_info)
        {
            _is_smart_rc_connected = is_smart_rc_connected;
            _device_info = device_info;
        }
        /// <summary>The callback's is_smart_rc_connected, as the native layer gave it.</summary>
        public bool is_smart_rc_connected_p => _is_smart_rc_connected;
        /// <summary>The callback's device_info, as the native layer gave it.</summary>
        public BtDeviceInfo device_info_p => _device_info;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtHidSmartRcTputModeEventArgs : EventArgs
    {
        private SmartRcThroughputDataStruct _tput_data;
        internal BtHidSmartRcTputModeEventArgs(SmartRcThroughputDataStruct tput_data)
        {
            _tput_data = tput_data;
        }
        /// <summary>The callback's tput_data, as the native layer gave it.</summary>
        public SmartRcThroughputDataStruct tput_data_p => _tput_data;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class BtMaxDeviceConnectedArgs : EventArgs
    {
        private int _adapterError;
        private IntPtr _remoteAddress;
        internal BtMaxDeviceConnectedArgs(int adapterError, IntPtr remoteAddress)
        {
            _adapterError = adapterError;
            _remoteAddress = remoteAddress;
        }
        /// <summary>The callback's adapterError, as the native layer gave it.</summary>
        public int adapterError_p => _adapterError;
        /// <summary>The callback's remoteAddress, as the native layer gave it.</summary>
        public IntPtr remoteAddress_p => _remoteAddress;
    }

    /// <summary>The arguments of the native callback that raises it, kept as given.</summary>
    public class SSPConsentRequestArgs : EventArgs
    {
        private int _adapterError;
        private byte _pinCodeProgress;
        internal SSPConsentRequestArgs(int adapterError, byte pinCodeProgress)
        {
            _adapterError = adapterError;
            _pinCodeProgress = pinCodeProgress;
        }
        /// <summary>The callback's adapterError, as the native layer gave it.</summary>
        public int adapterError_p => _adapterError;
        /// <summary>The callback's pinCodeProgress, as the native layer gave it.</summary>
        public byte pinCodeProgress_p => _pinCodeProgress;
    }
}
