// The native calls and callbacks of the TV's Bluetooth product API that this part's classes make
// (its Interop class, as each platform binding keeps one): written from the calls, with each
// function's name as its entry point in the product library.
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Network.Bluetooth;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// The name includes the .so.1 suffix, so the runtime tries that exact file name first.
        /// Every import below binds through this one constant.
        /// </summary>
        internal const string Bluetooth = "libbluetooth-api.so.1";
    }

    internal static partial class Bluetooth
    {
        /// <summary>
        /// These imports set no CallingConvention or CharSet, so the runtime defaults apply: the
        /// platform calling convention, and string arguments copied into null-terminated native
        /// strings (UTF-8 on Unix) that the runtime frees after the call. Each call returns an int
        /// status, and nothing here throws on a nonzero result, so the caller has to check it.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int AdapterRegisterHeadlessDevice(string remoteAddress);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int AdapterSetDeviceId(ushort vid, ushort pid);
        /// <summary>
        /// data is pinned for the call and passed as a pointer to its first byte. The runtime does
        /// not compare len with the array, so len must not exceed data.Length.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int AdapterSetHeadlessAdvertiseingData(byte[] data, int len);
        /// <summary>
        /// A bool argument uses the default P/Invoke marshaling, a 4-byte integer that is 1 for
        /// true and 0 for false. The same applies to every bool parameter in this class.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int AdapterSetHeadlessMode(bool enable);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int AdapterUnRegisterHeadlessDevice(string remoteAddress);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtA2DPSinkFreeAudioInfo(IntPtr audio_info);
        /// <summary>
        /// The library writes audio_info through the reference, and managed code sees only an
        /// opaque pointer. BtA2DPSinkFreeAudioInfo, declared just above, takes a pointer of the
        /// same kind.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtA2DPSinkGetAudioInfo(string remote_address, ref IntPtr audio_info);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterBLESetBackgroundConn(bool enable);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterEnableEncryptionModeForLowEnergyBond(bool enable);
        /// <summary>
        /// With ref, the caller's current value is passed in and whatever the library writes comes
        /// back into the same variable.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterGetChipVersion(ref int version);
        /// <summary>
        /// With out bool, the library's 4-byte result is read back, and any nonzero value becomes
        /// true.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterGetLpmMbrMode(out bool bSuccess);
        /// <summary>
        /// The enum crosses in both directions as its underlying integer. A value the library
        /// writes that has no named member still arrives, just without a name.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterGetPowerOnReason(string remote_address, ref bt_adapter_wakeup_reason_e wakeup_reason);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterIsQuavilorAudioDockConnected(out bool connected);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterIsRequiredUpdateFirmware(out bool isRequired);
        /// <summary>
        /// advertiserHandle is passed through unchanged as an opaque handle. The two intervals go
        /// as 32-bit single-precision floats.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterLeSetCustomizedAdvertisingInterval(IntPtr advertiserHandle, float interval_min, float interval_max);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterLeSetCustomizedScanMode(float scan_interval, float scan_window);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterLeSetCustomizedScanModeWithType(bt_le_scan_type_e scan_type, float scan_interval, float scan_window);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterLowEnergyRegisterPrivacyResolvingList(string remote_address);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterLowEnergySetLocalIoCapability(BTAdapterIOCapability eBTAdapterIOCapability);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterLowEnergyUnRegisterPrivacyResolvingList(string remoteAddress);
        /// <summary>
        /// Symbol lookup is case-sensitive. The mixed BT and Bt prefixes in these method names
        /// therefore have to match the library's exports exactly as written.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BTAdapterPowerOff();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterSetAPPReady(bool ready);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterSetDuration(int duration);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterSetLpmMbrMode(bool enable);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterSetSocalIOCapability(BTAdapterIOCapability value);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BTAdapterSleepBluetooth(bool standby);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterStartDeviceDiscoveryFor3dtv();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterStartDeviceDiscoveryWithAddress(string remoteAddress);
        /// <summary>
        /// Both device-class arguments are passed as the underlying integers of their enums.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterStartDiscoveryWithDeviceClass(BluetoothMajorDeviceClassType major, BluetoothMinorDeviceClassType minor);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterStartDiscoveryWithDuration(int duration);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterStartSmartrcTputMode();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdapterUpdateFirmware(int chip_type);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAdaptorSSPConsentReply(bool reply);
        /// <summary>
        /// The db and sdb arguments here and in the other InDB calls are opaque database handles.
        /// BtHeadlessOpenDB and BtHeadlessCloseDB below are the calls that take such a handle by
        /// reference.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAddHeadlessDeviceInDB(IntPtr db, string remote_address, string dev_type);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAddHeadlessDeviceWithPermissionInDB(IntPtr sdb, string remoteAddress, string devType, bool bPermission);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAddHeadlessMobileInDB(IntPtr db, string remote_address);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioFreeConnectedInfo(BTAudioConnectInfoStruct device_info);
        /// <summary>
        /// The struct is passed by reference, so the library fills the caller's
        /// BTAudioConnectInfoStruct. BtAudioFreeConnectedInfo takes the same struct type.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioGetConnectedInfo(bt_audio_type_e type, ref BTAudioConnectInfoStruct device_info);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioisScoOpened(ref bool opened);
        /// <summary>
        /// Both counters are 32-bit unsigned values that the library writes back through ref.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioReadAudioDropCount(ref uint hrtimer, ref uint quota);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioSelectRole(BTAudioRoleType eBTAudioRoleType);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioSelectStream(BTAudioStreamType eBTAudioStreamType);
        /// <summary>
        /// Every Set...Cb and Set...Callback import takes a delegate and a user-data pointer, here
        /// named Zero. The delegate must stay referenced from managed code until the matching Unset
        /// call, because the library keeps only the function pointer and the garbage collector
        /// cannot see that reference.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioSetScoStateChangedCb(BtAudioScoStateChangedCb _BtAudioScoStateChangedCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioSrcProfileInit(string serviceName, string providerName);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioStartStreaming();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioStopStreaming();
        /// <summary>
        /// The Unset calls take no arguments, so they name which kind of callback to drop, not
        /// which delegate.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAudioUnsetScoStateChangedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetAbsVolume(int volume);
        /// <summary>
        /// This variant takes a 16-bit unsigned volume (0 to 65535), while BtAvrcpCtSetAbsVolume
        /// takes a 32-bit signed int.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetAbsVolumeForSS(ushort volume);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetGetMediaInfoCallback(BtAvrcpCtGetMediaInfoCallback _BtAvrcpCtGetMediaInfoCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetMuteForSS(AvrcpMuteStatus mute, ushort volume);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetPlayPosChangedCb(BtAvrcpCtPlayPosChangedCb _BtAvrcpCtPlayPosChangedCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetPlayStatusChangedCb(BtAvrcpCtPlayStatusChangedCb _BtAvrcpCtPlayStatusChangedCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetTrackChangedCb(BtAvrcpCtTrackChangedCb _BtAvrcpCtTrackChangedCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtSetVolumeChangedCb(BtAvrcpCtVolumeChangedCallback _BtAvrcpCtVolumeChangedCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtUnsetGetMediaInfoCallback();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtUnsetPlayPosChangedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtUnsetPlayStatusChangedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtUnsetTrackChangedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpCtUnsetVolumeChangedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpFreeAudioRemoteFeatures(IntPtr avrcp_remote_feature);
        /// <summary>
        /// avrcp_remote_feature receives an opaque pointer from the library.
        /// BtAvrcpFreeAudioRemoteFeatures, declared just above, takes a pointer of the same kind.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpGetRemoteFeatures(string remote_address, ref IntPtr avrcp_remote_feature);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpSetKeyEventReceivedCallback(BtAvrcpKeyEventReceivedCallback _BtAvrcpKeyEventReceivedCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpSetMuteStateChangedCallback(BtAvrcpMuteStatusChangedCallback _BtAvrcpMuteStatusChangedCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpSetName(string provider_name, string service_name);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpSetRemoteFeaturesCallback(BtAvrcpRemoteFeaturesCallback _BtAvrcpRemoteFeaturesCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpSetVolumeChangedCb(BtAvrcpVolumeChangedCallback _BtAvrcpVolumeChangedCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpSetVolumeNotifyCb(BtAvrcpVolumeNotifiedCallback _BtAvrcpVolumeNotifiedCallback, IntPtr Zero);
        /// <summary>
        /// The command is passed as the underlying integer of DeviceSendAvrcpCmd.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpTargetSendCmd(DeviceSendAvrcpCmd cmd);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpUnsetKeyEventReceivedCallback();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpUnsetMuteStateChangedCallback();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpUnsetRemoteFeaturesCallback();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpUnsetVolumeChangedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtAvrcpUnsetVolumeNotifyCb();
        /// <summary>
        /// Each channel bound is one byte, so both are limited to 0 to 255.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtBlockBtChannelsForUsingWifi(byte first_disabled_channel, byte last_disabled_channel);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtDeleteAllHeadlessMobileInDB(IntPtr db);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtDeleteHeadlessMobileInDB(IntPtr db, string remoteAddress);
        /// <summary>
        /// The library receives a pointer to the caller's bt_adapter_headless_dev_info_s rather
        /// than a copy of its values.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtFreeHeadlessDeviceInfo(ref bt_adapter_headless_dev_info_s device_info);
        /// <summary>
        /// devList receives a single native pointer. The runtime marshals only that pointer, so
        /// managed code has to read whatever it points to itself. The same holds for addressList
        /// below.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtGetAllHeadlessDeviceInDB(IntPtr db, ref IntPtr devList);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtGetAllHeadlessDeviceInDBByAddress(IntPtr sdb1, ref IntPtr addressList);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtGetAllHeadlessMobileInDB(IntPtr db, ref IntPtr devList);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtGetSpecificBondedDeviceInfo(string remote_address, ref IntPtr device_info);
        /// <summary>
        /// The handle is passed by reference in both open and close, so the library may write the
        /// caller's IntPtr in either call.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHeadlessCloseDB(ref IntPtr sdb);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHeadlessOpenDB(ref IntPtr sdb);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidGetSmartRcBatteryStatus(ref int status);
        /// <summary>
        /// The library's integer is stored into the caller's HidDeviceTypeEnum with no range check.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidGetSmartRcDeviceType(out HidDeviceTypeEnum device_type);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidGetSmartRcFwVersion(string remote_address, ref int version);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidGetSmartRemoteConnStatus(ref bool is_connected);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidRcExtendSendingVoice(string remote_address);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidRcStartSendingVoice(string remote_address);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidRcStopSendingVoice(string remote_address);
        /// <summary>
        /// Under the default ANSI character set, each char argument marshals as a single byte. A
        /// char outside one byte's range therefore does not pass through unchanged.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSendDeviceCommand(string remote_address, char device_type, char device_cmd);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSendHapticCommand(byte data, bool force, int voltages);
        /// <summary>
        /// This follows the same pinning rule as the advertising data. length is 16-bit unsigned,
        /// so at most 65535 bytes, and it must not exceed data.Length.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSendHapticData(string remote_address, byte[] data, ushort length);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSendMbrCommand(string remote_address, byte[] data, ushort length);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSendMbrData(string remote_address, byte[] data, ushort length);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSendMobileRcStringData(string remote_address, byte[] data, ushort length);
        /// <summary>
        /// Unlike the other HID send calls, length here is a signed short. The largest length it
        /// can express is 32767, and a negative value is passed through as it is.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSendRcCommand(string remote_address, byte[] data, short length);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetAudioDataReceiveCb(BtHidAudioDataReceiveCb _BtHidAudioDataReceiveCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetBatteryStatusReceiveCb(BtHidNotifyBatteryStatusReceivedCb _BtHidNotifyBatteryStatusReceivedCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetBleVoiceInfoReceiveCb(BtHidBleVoiceInfoRecieveCb _BtHidBleVoiceInfoRecieveCb, IntPtr Zero);
        /// <summary>
        /// enable goes as a 4-byte bool and mode as a plain 32-bit int.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetCalibrationMode(bool enable, int mode);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetConnNoLatency(string remote_address, bool no_latency);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetFarFieldVoiceDataReceiveCb(BtHidFarFieldVoiceDataRecieveCb _BtHidFarFieldVoiceDataRecieveCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetHidSpecificBondedDevInfoCb(BtHidSpecificBondedDevInfoCb _BtHidSpecificBondedDevInfoCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetMbrReturnReceiveCb(BtHidMbrReturnReceiveCb _BtHidMbrReturnReceiveCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetMobileRcDataReceiveCb(BtHidMobileRcDataReceiveCb _BtHidMobileRcDataReceiveCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetSensorDataReceiveCb(BtHidSensorDataReceiveCb _BtHidSensorDataReceiveCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetSmartRcConnectionCb(BtHidSmartRcConnectionCb _BtHidSmartRcConnectionCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetSmartRcFwUpdateStatusCb(BtHidSmartRcFwUpdateStatusCb _BtHidSmartRcFwUpdateStatusCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetSmartRcSendCmdStatusCb(BtHidNotifySmartRcSendCmdStatusCb _BtHidNotifySmartRcSendCmdStatusCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidSetSmartRcTputModeCb(BtHidSmartRcTputModeCb _BtHidSmartRcTputModeCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetAudioDataReceiveCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetBatteryStatusReceiveCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetBleVoiceInfoReceiveCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetFarFieldVoiceDataReceiveCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetHidSepcificBondedDevInfoCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetMbrReturnReceiveCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetMobileRcDataReceiveCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetSensorDataReceiveCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetSmartRcConnectionCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetSmartRcFwUpdateStatusCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetSmartRcSendCmdStatusCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUnsetSmartRcTputModeCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtHidUpdateSmartRcFw(string remote_address, string path);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtIsConnectionConstraints(out bool is_constraints);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtIsSupportHidPowerOn(out bool is_support);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSetBtChipFWUpdateStatusCb(BtNotifyBtChipFWUpdateStatusCb _BtNotifyBtChipFWUpdateStatusCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSetExtendedDiscoveryStateChangedCb(BtExtendedDeviceDiscoveryStateChangedCb _BtExtendedDeviceDiscoveryStateChangedCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSetMaxDeviceConnectedCb(BtMaxConectionReachedCb _BtMaxConectionReachedCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSetSSPConsentRequestCb(BtSSPConsentReqCb _BtSSPConsentReqCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSetTXPower(bt_adapter_tx_pwr_class tx_power_class);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSocketCreateSecureRfcomm(string uuid, out int socket_fd);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dBroadcastOnOff(bool on_off);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dDeinit();
        /// <summary>
        /// sync_period receives a raw native pointer, and managed code has to read what it points
        /// to.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dGetSyncPeriod(ref IntPtr sync_period);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dInit();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetAssociationNotifiedCb(BtSync3dAssociationNotifiedCb _BtSync3dAssociationNotifiedCb, IntPtr Zero);
        /// <summary>
        /// delay here, and duty and rssi below, are signed 16-bit values in the range -32768 to
        /// 32767.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetDelayForBroadcast(short delay);
        /// <summary>
        /// mode is passed as its underlying integer, and master_bd_address as a marshaled string.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetDtvMode(Sync3dDtvMode mode, string master_bd_address);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetDualAudioMode(bool on_off);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetDutyForBroadcast(short duty);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetEventReceivedCb(BtSync3dEventCb _BtSync3dEventCb, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetPairingMode(bool on_off);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetRssiForProximityPairing(short rssi);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetViewType(Sync3dViewType view_type);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dSetVsyncDetect(bool on_off);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dUnsetAssociationNotifiedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtSync3dUnsetEventReceivedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtUnsetBtChipFWUpdateStatusCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtUnsetExtendedDiscoveryStateChangedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtUnsetMaxDeviceConnectedCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtUnsetSSPConsentRequestCb();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int BtUpdateHeadlessDevicePermissionInDB(IntPtr sdb, string remoteAddress, string devType, bool bPermission);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int SetA2DPSinkAudioStateChangedCallback(A2DPSinkAudioStateChangedCallback _A2DPAudioStateChnagedCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int SetA2DPSinkConnectionStateChangedCallback(A2DPSinkConnectionStateChangedCallback _A2DPConnStateChnagedCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int SetAdapterEnable();
        /// <summary>
        /// HeadlessDeviceInfoCallback receives each device's struct by reference. The same
        /// keep-alive rule as for the Set...Cb delegates applies to it.
        /// </summary>
        [DllImport(Libraries.Bluetooth)]
        internal static extern int SetAdapterForeachHeadlessDeviceInfo(HeadlessDeviceInfoCallback _HeadlessDevInfoChangedCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int SetAudioDataReceiveCallback(AudioDataReceiveCallback _AudioDataReceiveCallback, IntPtr Zero);
        [DllImport(Libraries.Bluetooth)]
        internal static extern int UnsetA2DPSinkAudioStateChangedCallback();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int UnsetA2DPSinkConnectionStateChangedCallback();
        [DllImport(Libraries.Bluetooth)]
        internal static extern int UnsetAudioDataReceiveCallback();

        /// <summary>
        /// All callbacks are Cdecl so the library can call them through plain function pointers.
        /// The runtime builds a native entry point for each delegate instance passed to a Set call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void A2DPSinkAudioStateChangedCallback(A2DPSinkAudioState audioState, IntPtr remoteAddress, IntPtr audioInfo, IntPtr user_data);
        /// <summary>
        /// remoteAddress arrives as a raw pointer rather than a string, so the runtime does not
        /// convert it. The handler reads it itself, for example with Marshal.PtrToStringUTF8, and
        /// copies the text if it is needed after the handler returns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void A2DPSinkConnectionStateChangedCallback(int result, bool connected, IntPtr remoteAddress, IntPtr user_data);
        /// <summary>
        /// A ref struct parameter arrives as a pointer to a native struct and is read through the
        /// managed struct's layout. This applies to every ref struct callback below.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AudioDataReceiveCallback(ref A2DPAudioDataStruct audioData, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAudioScoStateChangedCb(int result, bool opened, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtGetMediaInfoCallback(IntPtr media_info, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtPlayPosChangedCb(uint player_pos, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtPlayStatusChangedCb(int player_status, IntPtr user_data);
        /// <summary>
        /// track_id is a 64-bit unsigned value, and track_state is a plain int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtTrackChangedCb(int track_state, ulong track_id, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtVolumeChangedCallback(ushort volume, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpKeyEventReceivedCallback(ref BtAvrcpKeyEvent key_event, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpMuteStatusChangedCallback(AvrcpMuteStatus mute_status, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpRemoteFeaturesCallback(int avrcp_remote_features, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpVolumeChangedCallback(ushort volume, IntPtr user_data);
        /// <summary>
        /// This callback carries only the user-data pointer, so the call itself is the event.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpVolumeNotifiedCallback(IntPtr user_data);
        /// <summary>
        /// discoveryInfo is a raw native pointer that the handler has to interpret.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtExtendedDeviceDiscoveryStateChangedCb(int result, int discoveryState, IntPtr discoveryInfo, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidAudioDataReceiveCb(ref BtHidVoiceDataStruct callback, IntPtr UserData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidBleVoiceInfoRecieveCb(ref BTHidBleVoiceInfoStruct callback, IntPtr UserData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidFarFieldVoiceDataRecieveCb(ref BTHidFarFieldVoiceDataStruct callback, IntPtr UserData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidMbrReturnReceiveCb(ref BtHidMbrReturnStruct mbr_return, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidMobileRcDataReceiveCb(ref BtHidMobileRcDataStruct mobile_rc_data, IntPtr UserData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidNotifyBatteryStatusReceivedCb(ref BtHidBatteryStatusInfoStruct battery_status, IntPtr UserData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidNotifySmartRcSendCmdStatusCb(int result, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSensorDataReceiveCb(ref SmartRcSensorDataStruct sensor_data, IntPtr user_data);
        /// <summary>
        /// A bool parameter in a callback also uses the default marshaling, a 4-byte integer where
        /// any nonzero value is true.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSmartRcConnectionCb(bool is_smart_rc_connected, ref BtDeviceInfo device_info, IntPtr user_data);
        /// <summary>
        /// progress is one unsigned byte, 0 to 255.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSmartRcFwUpdateStatusCb(int result, byte progress, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSmartRcTputModeCb(ref SmartRcThroughputDataStruct tput_data, IntPtr user_data);
        /// <summary>
        /// This callback combines a raw address pointer, which the handler reads itself, with a
        /// HidDeviceInfoStruct passed by reference.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSpecificBondedDevInfoCb(IntPtr remote_address, ref HidDeviceInfoStruct hid_info, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtMaxConectionReachedCb(int result, IntPtr remote_address, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtNotifyBtChipFWUpdateStatusCb(int result, byte progress, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtSSPConsentReqCb(int result, byte progress, IntPtr user_data);
        /// <summary>
        /// Both parameters are raw pointers that the handler has to interpret.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtSync3dAssociationNotifiedCb(IntPtr callback, IntPtr UserData);
        /// <summary>
        /// event_type arrives as the underlying integer of Sync3dEventType, and frame_period_info
        /// as a raw pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtSync3dEventCb(IntPtr frame_period_info, Sync3dEventType event_type, IntPtr UserData);
        /// <summary>
        /// The device struct is passed by reference, once for each call the library makes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void HeadlessDeviceInfoCallback(ref bt_adapter_headless_dev_info_s HeadlessDeviceInfo, IntPtr user_data);
    }
}
