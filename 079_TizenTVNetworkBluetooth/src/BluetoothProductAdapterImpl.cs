/*
 * A single shared instance wraps native Bluetooth adapter calls for TV-specific features: it turns
 * native callbacks into managed events and forwards plain calls to Interop. The native callback
 * behind each event is registered when the first managed handler subscribes. Except for the
 * headless device event, it is unregistered when the last handler leaves. Each native delegate is
 * stored in a field so it stays reachable while native code may call it. Construction tries to
 * enable the adapter and records the result in the shared Globals.IsInitialize flag, which
 * IsBluetoothEnabled reads and retries and the finalizer clears.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Bluetooth Adapter
    /// </summary>
    internal class BluetoothProductAdapterImpl : IDisposable
    {
        /// <summary>
        /// Get instance of the Bluetooth Adapter
        /// </summary>
        internal static BluetoothProductAdapterImpl Instance => _instance;

        /// <summary>
        /// The static readonly initializer runs the private constructor once, on first use of the
        /// type, so the first read of Instance is what triggers the attempt to enable the adapter.
        /// </summary>
        private static readonly BluetoothProductAdapterImpl _instance = new BluetoothProductAdapterImpl();

        #region AdapterHeadlessDeviceInfo CALLBACK
        /// <summary>
        /// Subscribing sets up the native headless device info callback on demand; this event has
        /// no matching unset call, so removing a handler only detaches it from the managed list.
        /// </summary>
        internal event EventHandler<AdapterHeadlessDeviceInfoEventArgs> HeadlessDeviceInfo
        {
            add
            {
                // Registration happens before the handler is added, so if it throws, the handler
                // is never attached, the private event stays null and the next subscription tries
                // registration again.
                if (_HeadlessDeviceInfo == null)
                {
                    RegisterHeadlessDeviceInfoEvent();
                }
                _HeadlessDeviceInfo += value;
            }
            remove
            {
                _HeadlessDeviceInfo -= value;
            }
        }
        private event EventHandler<AdapterHeadlessDeviceInfoEventArgs> _HeadlessDeviceInfo;
        /// <summary>
        /// Holds the delegate passed to native code; without a managed reference the garbage
        /// collector could reclaim it while the native side still calls it.
        /// </summary>
        private Interop.Bluetooth.HeadlessDeviceInfoCallback _HeadlessDevInfoChangedCallback;
        private void RegisterHeadlessDeviceInfoEvent()
        {
            // Each native call reads the structure through the ref parameter, wraps it in
            // AdapterHeadlessDeviceInfoEventArgs and raises the event with a null sender.
            _HeadlessDevInfoChangedCallback = (ref bt_adapter_headless_dev_info_s HeadlessDeviceInfo, IntPtr user_data) =>
            {
                // Copying the event to a local before the null check means a handler removed on
                // another thread between the check and Invoke cannot cause a null reference.
                var internalEventHandler = this._HeadlessDeviceInfo;
                if (internalEventHandler != null)
                {
                    bt_adapter_headless_dev_info_s args = HeadlessDeviceInfo;
                    internalEventHandler.Invoke(null,new AdapterHeadlessDeviceInfoEventArgs(args));
                }
            };

            // A non-success code is logged and turned into an exception by BluetoothErrorFactory,
            // which propagates out of the add accessor.
            int ret = Interop.Bluetooth.SetAdapterForeachHeadlessDeviceInfo(_HeadlessDevInfoChangedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to set Adapter Headless Device Info callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        #endregion

        #region AdapterDeviceDiscoveryStateChangedCB CALLBACK
        /// <summary>
        /// The native discovery-state callback is set for the first subscriber and unset when the
        /// handler list becomes empty again, so no native callback stays registered without managed
        /// listeners.
        /// </summary>
        internal event EventHandler<AdaptorExtendedDiscoveryStateEventArgs> ExtendedDiscoveryState
        {
            add
            {
                if (_ExtendedDiscoveryState == null)
                {
                    Log.Info(Globals.LogTag, "START");
                    RegisterExtendedDiscoveryStateChangedCb();
                    Log.Info(Globals.LogTag, "END");
                }
                _ExtendedDiscoveryState += value;
            }
            remove
            {
                _ExtendedDiscoveryState -= value;
                // The check runs after the removal, so only the removal of the last handler unsets
                // the native callback; removing a handler that was never added leaves a non-empty
                // list untouched.
                if (_ExtendedDiscoveryState == null)
                {
                    // If unsetting throws, the handler has still been removed, and a later
                    // subscription sees a null event and sets the native callback again.
                    UnregisterExtendedDiscoveryStateChangedCb();
                }
            }
        }
        private Interop.Bluetooth.BtExtendedDeviceDiscoveryStateChangedCb _BtExtendedDeviceDiscoveryStateChangedCb;
        private event EventHandler<AdaptorExtendedDiscoveryStateEventArgs> _ExtendedDiscoveryState;
        private void RegisterExtendedDiscoveryStateChangedCb()
        {
            // The native side supplies a result code, a discovery state and a pointer to extended
            // discovery info; all three feed AdaptorExtendedDiscoveryStateEventArgs.
            _BtExtendedDeviceDiscoveryStateChangedCb = (result, discoveryState, discoveryInfo, user_data) =>
            {
                var internalEventHandler = this._ExtendedDiscoveryState;
                if (internalEventHandler != null)
                {
                    int adapterError = result;
                    int adapterDeviceDiscoveryState = discoveryState;
                    IntPtr adpterDeviceDiscoveryInfo = discoveryInfo;
                    // A zero pointer yields a default AdapterDeviceDiscoveryInfoExtended with
                    // every field at its default value; otherwise Marshal.PtrToStructure copies
                    // the native memory into a managed struct, so the handler never reads the
                    // native buffer directly.
                    AdapterDeviceDiscoveryInfoExtended adpterDeviceDiscoveryInfoExtended = discoveryInfo == IntPtr.Zero ? default(AdapterDeviceDiscoveryInfoExtended) : (AdapterDeviceDiscoveryInfoExtended)Marshal.PtrToStructure(discoveryInfo, typeof(AdapterDeviceDiscoveryInfoExtended));
                    internalEventHandler.Invoke(null, new AdaptorExtendedDiscoveryStateEventArgs(adapterError, discoveryState, adpterDeviceDiscoveryInfoExtended));
                }
            };
            Log.Info(Globals.LogTag, "START");
            // The callback is passed with IntPtr.Zero as user data; the lambda reaches the event
            // through the captured instance instead.
            int ret = Interop.Bluetooth.BtSetExtendedDiscoveryStateChangedCb(_BtExtendedDeviceDiscoveryStateChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to set Extended Device Discovery State Changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
            Log.Info(Globals.LogTag, "END");
        }

        /// <summary>
        /// Called only from the remove accessor once no handlers remain; a failure is logged and
        /// rethrown as a Bluetooth exception.
        /// </summary>
        private void UnregisterExtendedDiscoveryStateChangedCb()
        {
            int ret = Interop.Bluetooth.BtUnsetExtendedDiscoveryStateChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to unset  Extended Device Discovery State Changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        #endregion

        #region SSP CONSENT CALLBACK
        /// <summary>
        /// Occurs when the ssp consent request value is changed.
        /// </summary>

        internal event EventHandler<SSPConsentRequestArgs> SSPConsentRequest
        {
            // Same lifecycle as the other events: the native SSP consent callback is set for the
            // first subscriber and unset after the last one is removed.
            add
            {
                if (_SSPConsentRequest == null)
                {
                    RegisterSSPConsentRequestCb();
                }
                _SSPConsentRequest += value;
            }
            remove
            {
                _SSPConsentRequest -= value;
                if (_SSPConsentRequest == null)
                {
                    UnregisterSSPConsentRequestCb();
                }
            }
        }
        private Interop.Bluetooth.BtSSPConsentReqCb _BtSSPConsentReqCb;
        private event EventHandler<SSPConsentRequestArgs> _SSPConsentRequest;
        private void RegisterSSPConsentRequestCb()
        {
            // The native callback delivers a result code and a single byte, and both are passed
            // unchanged to SSPConsentRequestArgs.
            _BtSSPConsentReqCb = (result, progress, user_data) =>
            {
                var internalEventHandler = this._SSPConsentRequest;
                if (internalEventHandler != null)
                {
                    int adapterError = result;
                    byte pinCodeProgress = progress;
                    internalEventHandler.Invoke(null, new SSPConsentRequestArgs(adapterError, pinCodeProgress));
                }
            };
            // On failure the exception leaves the add accessor before the handler is attached, so
            // a later subscription retries the native registration.
            int ret = Interop.Bluetooth.BtSetSSPConsentRequestCb(_BtSSPConsentReqCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to set Extended Device Discovery State Changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unsets the native SSP consent callback; this runs only when the last managed handler has
        /// been removed.
        /// </summary>
        private void UnregisterSSPConsentRequestCb()
        {
            int ret = Interop.Bluetooth.BtUnsetSSPConsentRequestCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to unset  Extended Device Discovery State Changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        #endregion

        #region Bt Chip FW Update Status
        /// <summary>
        /// Occurs when bt chip fw update status value is changed.
        /// </summary>

        internal event EventHandler<BtChipFWUpdateStatusArgs> BtChipFWUpdateStatus
        {
            // The native firmware update status callback follows the same first-subscriber and
            // last-unsubscriber lifecycle as the other events here.
            add
            {
                if (_BtChipFWUpdateStatus == null)
                {
                    RegisterBtChipFWUpdateStatusCb();
                }
                _BtChipFWUpdateStatus += value;
            }
            remove
            {
                _BtChipFWUpdateStatus -= value;
                if (_BtChipFWUpdateStatus == null)
                {
                    UnregisterBtChipFWUpdateStatusCb();
                }
            }
        }
        private Interop.Bluetooth.BtNotifyBtChipFWUpdateStatusCb _BtNotifyBtChipFWUpdateStatusCb;
        private event EventHandler<BtChipFWUpdateStatusArgs> _BtChipFWUpdateStatus;
        private void RegisterBtChipFWUpdateStatusCb()
        {
            // The result code and the progress byte are copied into BtChipFWUpdateStatusArgs; the
            // sender passed to handlers is null, as for every event in this class.
            _BtNotifyBtChipFWUpdateStatusCb = (result, progress, user_data) =>
            {
                var internalEventHandler = this._BtChipFWUpdateStatus;
                if (internalEventHandler != null)
                {
                    int adapterError = result;
                    byte pinCodeProgress = progress;
                    internalEventHandler.Invoke(null, new BtChipFWUpdateStatusArgs(adapterError, pinCodeProgress));
                }
            };
            // A failed registration throws, so the handler is not added and the private event
            // stays null.
            int ret = Interop.Bluetooth.BtSetBtChipFWUpdateStatusCb(_BtNotifyBtChipFWUpdateStatusCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to set bt chip fw update status callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unsets the native firmware status callback after the last managed handler leaves; errors
        /// are logged and thrown.
        /// </summary>
        private void UnregisterBtChipFWUpdateStatusCb()
        {
            int ret = Interop.Bluetooth.BtUnsetBtChipFWUpdateStatusCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to unset  bt chip fw update status callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        #endregion

        #region Bt Max Device Connected Status
        /// <summary>
        /// Occurs when bt max device connected value is changed.
        /// </summary>

        internal event EventHandler<BtMaxDeviceConnectedArgs> BtMaxDeviceConnected
        {
            // The native callback for reaching the maximum number of connections is set on the
            // first subscription and unset when none remain.
            add
            {
                if (_BtMaxDeviceConnected == null)
                {
                    RegisterBtMaxDeviceConnectedCb();
                }
                _BtMaxDeviceConnected += value;
            }
            remove
            {
                _BtMaxDeviceConnected -= value;
                if (_BtMaxDeviceConnected == null)
                {
                    UnregisterBtMaxDeviceConnectedCb();
                }
            }
        }
        private Interop.Bluetooth.BtMaxConectionReachedCb _BtMaxConectionReachedCb;
        private event EventHandler<BtMaxDeviceConnectedArgs> _BtMaxDeviceConnected;
        private void RegisterBtMaxDeviceConnectedCb()
        {
            // The remote address arrives as a raw native pointer and is handed to
            // BtMaxDeviceConnectedArgs unchanged, without being marshalled to a string here.
            _BtMaxConectionReachedCb = (result, remote_address, user_data) =>
            {
                var internalEventHandler = this._BtMaxDeviceConnected;
                if (internalEventHandler != null)
                {
                    int adapterError = result;
                    IntPtr remoteAddress = remote_address;
                    internalEventHandler.Invoke(null, new BtMaxDeviceConnectedArgs(adapterError, remoteAddress));
                }
            };
            // Registration failure throws out of the add accessor, leaving the handler list empty
            // for the next attempt.
            int ret = Interop.Bluetooth.BtSetMaxDeviceConnectedCb(_BtMaxConectionReachedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to set bt max device connected callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unsets the native maximum-connection callback; this is reached only once the handler
        /// list is empty.
        /// </summary>
        private void UnregisterBtMaxDeviceConnectedCb()
        {
            int ret = Interop.Bluetooth.BtUnsetMaxDeviceConnectedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(Globals.LogTag, "Failed to unset  btbt max device connected callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every method in this region forwards its arguments to the matching Interop call and
        /// returns the native code as an int; unlike the callback helpers, these methods neither
        /// log nor throw, so callers compare the result with (int)BluetoothError.None themselves.
        /// </summary>
        internal int BTAdapterPowerOff()
        {
            return Interop.Bluetooth.BTAdapterPowerOff();
        }

        internal int BtAdapterStartDiscoveryWithDeviceClass(BluetoothMajorDeviceClassType major, BluetoothMinorDeviceClassType minor)
        {
            return Interop.Bluetooth.BtAdapterStartDiscoveryWithDeviceClass(major, minor);
        }

        internal int BtAdapterStartDiscoveryWithDuration(int duration)
        {
            return Interop.Bluetooth.BtAdapterStartDiscoveryWithDuration(duration);
        }

        internal int BtAdapterStartDeviceDiscoveryFor3dtv()
        {
            return Interop.Bluetooth.BtAdapterStartDeviceDiscoveryFor3dtv();
        }

        internal int AdapterSetHeadlessMode(bool enable)
        {
            return Interop.Bluetooth.AdapterSetHeadlessMode(enable);
        }

        internal int BTAdapterSleepBluetooth(bool standby)
        {
            return Interop.Bluetooth.BTAdapterSleepBluetooth(standby);
        }

        internal int AdapterSetDeviceId(ushort vid,ushort pid)
        {
            return Interop.Bluetooth.AdapterSetDeviceId(vid, pid);
        }

        internal int BtAdapterStartDeviceDiscoveryWithAddress(string remoteAddress)
        {
            return Interop.Bluetooth.BtAdapterStartDeviceDiscoveryWithAddress(remoteAddress);
        }

        internal int AdapterRegisterHeadlessDevice(string remoteAddress)
        {
            return Interop.Bluetooth.AdapterRegisterHeadlessDevice(remoteAddress);
        }

        internal int AdapterUnRegisterHeadlessDevice(string remoteAddress)
        {
            return Interop.Bluetooth.AdapterUnRegisterHeadlessDevice(remoteAddress);
        }

        /// <summary>
        /// No check ties len to data.Length here, so callers must pass a length consistent with the
        /// array they supply.
        /// </summary>
        internal int AdapterSetHeadlessAdvertiseingData(byte[] data, int len)
        {
            return Interop.Bluetooth.AdapterSetHeadlessAdvertiseingData(data, len);
        }

        internal int BtAdapterSetSocalIOCapability(BTAdapterIOCapability value)
        {
            return Interop.Bluetooth.BtAdapterSetSocalIOCapability(value);
        }

        internal int BtAdapterBLESetBackgroundConn(bool enable)
        {
            return Interop.Bluetooth.BtAdapterBLESetBackgroundConn(enable);
        }

        /// <summary>
        /// The out value is written by the native call; callers should read it together with the
        /// returned code.
        /// </summary>
        internal int BtAdapterIsRequiredUpdateFirmware(out bool isRequired)
        {
            return Interop.Bluetooth.BtAdapterIsRequiredUpdateFirmware(out isRequired);

        }
        internal int BtAdapterUpdateFirmware(int chip_type)
        {
            return Interop.Bluetooth.BtAdapterUpdateFirmware(chip_type);
        }

        /// <summary>
        /// The caller's value goes in by reference and the native call writes the chip version into
        /// the same variable.
        /// </summary>
        internal int BtAdapterGetChipVersion(ref int version)
        {
            return Interop.Bluetooth.BtAdapterGetChipVersion(ref version);
        }

        internal int BtAdapterSetAPPReady(bool ready)
        {
            return Interop.Bluetooth.BtAdapterSetAPPReady(ready);
        }

        internal int BtBlockBtChannelsForUsingWifi(byte first_disabled_channel, byte last_disabled_channel)
        {
            return Interop.Bluetooth.BtBlockBtChannelsForUsingWifi(first_disabled_channel, last_disabled_channel);
        }

        /// <summary>
        /// The native call fills the out flag, and the returned int reports whether the query
        /// itself succeeded.
        /// </summary>
        internal int BtAdapterGetLpmMbrMode(out bool bSuccess)
        {
            return Interop.Bluetooth.BtAdapterGetLpmMbrMode(out bSuccess);
        }

        internal int BtAdapterEnableEncryptionModeForLowEnergyBond(bool enable)
        {
            return Interop.Bluetooth.BtAdapterEnableEncryptionModeForLowEnergyBond(enable);
        }

        internal int BtAdapterLowEnergyRegisterPrivacyResolvingList(string remote_address)
        {
            return Interop.Bluetooth.BtAdapterLowEnergyRegisterPrivacyResolvingList(remote_address);
        }

        internal int BtAdapterLowEnergyUnRegisterPrivacyResolvingList(string remoteAddress)
        {
            return Interop.Bluetooth.BtAdapterLowEnergyUnRegisterPrivacyResolvingList(remoteAddress);
        }

        internal int BtAdapterLowEnergySetLocalIoCapability(BTAdapterIOCapability eBTAdapterIOCapability)
        {
            return Interop.Bluetooth.BtAdapterLowEnergySetLocalIoCapability(eBTAdapterIOCapability);
        }

        internal int BtAdapterSetLpmMbrMode(bool enable)
        {
            return Interop.Bluetooth.BtAdapterSetLpmMbrMode(enable);
        }

        /// <summary>
        /// Both this query and the next one return their answer through an out bool and report
        /// success through the returned code.
        /// </summary>
        internal int BtIsConnectionConstraints(out bool is_constraints)
        {
            return Interop.Bluetooth.BtIsConnectionConstraints(out is_constraints);
        }

        internal int BtIsSupportHidPowerOn(out bool is_support)
        {
            return Interop.Bluetooth.BtIsSupportHidPowerOn(out is_support);
        }

        internal int BtSetTXPower(bt_adapter_tx_pwr_class tx_power_class)
        {
            return Interop.Bluetooth.BtSetTXPower(tx_power_class);
        }

        internal int BtAdaptorSSPConsentReply(bool reply)
        {
            return Interop.Bluetooth.BtAdaptorSSPConsentReply(reply);
        }

        internal int BtAdapterSetDuration(int duration)
        {
            return Interop.Bluetooth.BtAdapterSetDuration(duration);
        }

        internal int BtAdapterIsQuavilorAudioDockConnected(out bool connected)
        {
            return Interop.Bluetooth.BtAdapterIsQuavilorAudioDockConnected(out connected);
        }

        /// <summary>
        /// The device info comes back as a raw native pointer in device_info; it is not converted
        /// to a managed type here.
        /// </summary>
        internal int BtGetSpecificBondedDeviceInfo(string remote_address, ref IntPtr device_info)
        {
            return Interop.Bluetooth.BtGetSpecificBondedDeviceInfo(remote_address, ref device_info);
        }

        /// <summary>
        /// The wakeup reason is written into the caller's variable through the ref parameter.
        /// </summary>
        internal int BtAdapterGetPowerOnReason(string remote_address, ref bt_adapter_wakeup_reason_e wakeup_reason)
        {
            return Interop.Bluetooth.BtAdapterGetPowerOnReason(remote_address, ref wakeup_reason);
        }

        /// <summary>
        /// The scan interval and window are passed to native code as they are, with no range or
        /// ordering checks in this layer.
        /// </summary>
        internal int BtAdapterLeSetCustomizedScanModeWithType(bt_le_scan_type_e scan_type, float scan_interval, float scan_window)
        {
            return Interop.Bluetooth.BtAdapterLeSetCustomizedScanModeWithType(scan_type, scan_interval, scan_window);
        }

        internal int BtAdapterLeSetCustomizedScanMode(float scan_interval, float scan_window)
        {
            return Interop.Bluetooth.BtAdapterLeSetCustomizedScanMode(scan_interval, scan_window);
        }

        /// <summary>
        /// The advertiser handle is a native handle passed through unchanged, together with the
        /// interval bounds.
        /// </summary>
        internal int BtAdapterLeSetCustomizedAdvertisingInterval(IntPtr advertiserHandle, float interval_min, float interval_max)
        {
            return Interop.Bluetooth.BtAdapterLeSetCustomizedAdvertisingInterval(advertiserHandle, interval_min, interval_max);
        }
        #endregion
        /// <summary>
        /// Guards only against running Dispose twice; disposing neither unsets native callbacks nor
        /// touches the adapter.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Reads the shared Globals.IsInitialize flag. While it is false, every read retries
        /// enabling the adapter, so a failed attempt in the constructor can succeed on a later
        /// read. Once the flag is true, the getter makes no native call.
        /// </summary>
        internal bool IsBluetoothEnabled
        {
            get
            {
                if (false == Globals.IsInitialize)
                {
                    int ret = Interop.Bluetooth.SetAdapterEnable();
                    if (ret != (int)BluetoothError.None)
                    {
                        Log.Error(Globals.LogTag, "Failed to enable BT adapter, Error - " + (BluetoothError)ret);
                        // This branch runs only while the flag is false, so a failed enable
                        // returns the unchanged flag.
                        return Globals.IsInitialize;
                    }
                    else
                    {
                        // A successful enable call does not set the flag to true directly; the
                        // flag takes whatever Tizen.Network.Bluetooth.BluetoothAdapter reports at
                        // that moment.
                        Globals.IsInitialize = Tizen.Network.Bluetooth.BluetoothAdapter.IsBluetoothEnabled;
                    }
                }
                return Globals.IsInitialize;
            }
        }

        /// <summary>
        /// Reads the platform's current enabled state first and calls SetAdapterEnable only when
        /// Bluetooth is off. A failure is only logged, so Instance is still created and
        /// IsBluetoothEnabled can retry later.
        /// </summary>
        private BluetoothProductAdapterImpl()
        {
            Globals.IsInitialize = Tizen.Network.Bluetooth.BluetoothAdapter.IsBluetoothEnabled;
            if (false == Globals.IsInitialize)
            {
                int ret = Interop.Bluetooth.SetAdapterEnable();
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(Globals.LogTag, "Failed to enable BT adapter, Error - " + (BluetoothError)ret);
                }
                else
                {
                    Globals.IsInitialize = Tizen.Network.Bluetooth.BluetoothAdapter.IsBluetoothEnabled;
                }
            }
        }
        /// <summary>
        /// Runs Dispose(false) and then clears the shared flag, so a later IsBluetoothEnabled read
        /// on another path starts by re-enabling the adapter.
        /// </summary>
        ~BluetoothProductAdapterImpl()
        {
            Dispose(false);
            Globals.IsInitialize = false;
        }

        /// <summary>
        /// After Dispose, GC.SuppressFinalize stops the finalizer from running, so
        /// Globals.IsInitialize is not cleared in that case.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }
        /// <summary>
        /// Marks the instance as disposed; a second call returns at the flag check and does nothing
        /// else.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;
        }
    }
}
