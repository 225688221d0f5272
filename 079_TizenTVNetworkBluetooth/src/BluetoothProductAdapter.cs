using System;
using System.ComponentModel;
using Tizen.TV.Security;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// The BluetoothAdapter class provides the primary interface to perform local Bluetooth tasks, such as initiating device discovery and querying a list of paired (bonded) devices.
    /// </summary>
    /// <remarks>
    /// Before using it, the user must check if the platform has the "http://tizen.org/feature/network.bluetooth.adapter" feature enabled,
    /// and the application must listen adapter state callback.
    /// </remarks>
    public static class BluetoothProductAdapter
    {
        static BluetoothProductAdapter()
        {
            // A throw from this static constructor comes out of the first use of any member as a
            // TypeInitializationException, with the MethodAccessException as its inner exception.
            // After that the type stays unusable for the rest of the app domain, so a missing
            // privilege cannot be fixed by retrying. The platform privilege is checked before the
            // bluetooth privilege, so when both are missing only the platform one is reported.
            if (!BluetoothPrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }

            if (!BluetoothPrivilege.IsAllowed("http://tizen.org/privilege/bluetooth"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/bluetooth");
            }
        }

        /// <summary>
        /// Indicates whether Bluetooth adapter is enabled.
        /// </summary>
        /// <value>
        /// @c true if self Bluetooth is enabled, otherwise @c false.
        /// </value>
        /// <since_tizen> 30 </since_tizen>
        public static bool IsBluetoothEnabled
        {
            get
            {
                // Every public operation in this class reads this property first, so each call
                // writes one info log line in addition to any error log.
                bool t_Enabled = BluetoothProductAdapterImpl.Instance.IsBluetoothEnabled;
                Log.Info("BTCSAPI", "BT enabled : " + t_Enabled);
                return t_Enabled;
            }
        }

        /// <summary>
        /// Called when a adapter headless device information is found during discovery process for specific device like wearable.
        /// </summary>
        /// <since_tizen> 30 </since_tizen>
        public static event EventHandler<AdapterHeadlessDeviceInfoEventArgs> HeadlessDeviceInfo
        {
            add
            {
                BluetoothProductAdapterImpl.Instance.HeadlessDeviceInfo += value;
            }

            remove
            {
                BluetoothProductAdapterImpl.Instance.HeadlessDeviceInfo -= value;
            }
        }

        /// <summary>
        /// Called when a Bluetooth starting or stopping discovery state changed.
        /// </summary>
        public static event EventHandler<AdaptorExtendedDiscoveryStateEventArgs> ExtendedDiscoveryState
        {
            add
            {
                Log.Info("BTCSAPI", "START");

                //This is to make sure the default bluetooth adapter is initialized;
                //Call to Bluetooth adapter will cause bluetooth initialization, which would cause native callbacks to be registered;
                bool enabled = IsBluetoothEnabled;
                // The enabled value read above is thrown away on purpose; only the side effect of
                // touching the adapter matters. Keep that read before this subscription.
                BluetoothProductAdapterImpl.Instance.ExtendedDiscoveryState += value;
                Log.Info("BTCSAPI", "END");
            }
            remove
            {
                Log.Info("BTCSAPI", "START REMOVE");
                // Unsubscribing does not touch the adapter first, so removing a handler never
                // triggers adapter initialization.
                BluetoothProductAdapterImpl.Instance.ExtendedDiscoveryState -= value;
                Log.Info("BTCSAPI", "END REMOVE");
            }
        }

        /// <summary>
        /// Called when a Bluetooth request of Simple Secure Pairing(SSP) consent.
        /// </summary>
        public static event EventHandler<SSPConsentRequestArgs> SSPConsentRequest
        {
            add
            {
                BluetoothProductAdapterImpl.Instance.SSPConsentRequest += value;
            }

            remove
            {
                BluetoothProductAdapterImpl.Instance.SSPConsentRequest -= value;
            }
        }

        /// <summary>
        /// Called when a firmware download event is happened.
        /// </summary>
        public static event EventHandler<BtChipFWUpdateStatusArgs> BtChipFWUpdateStatus
        {
            add
            {
                BluetoothProductAdapterImpl.Instance.BtChipFWUpdateStatus += value;
            }

            remove
            {
                BluetoothProductAdapterImpl.Instance.BtChipFWUpdateStatus -= value;
            }
        }

        /// <summary>
        /// Called when a adapter maximum device connected to the adapter.
        /// </summary>
        public static event EventHandler<BtMaxDeviceConnectedArgs> BtMaxDeviceConnected
        {
            add
            {
                BluetoothProductAdapterImpl.Instance.BtMaxDeviceConnected += value;
            }

            remove
            {
                BluetoothProductAdapterImpl.Instance.BtMaxDeviceConnected -= value;
            }
        }

        /// <summary>
        /// This API power off adapter. 
        /// </summary>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        [Obsolete("BTAdapterPowerOff is deprecated, Adapter Power OFF API does not exist in bluetooth CAPI")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BTAdapterPowerOff()
        {
            // Each operation follows the same shape. When the adapter is off, the native call is
            // never made and NotEnabled is thrown. When it is on, any native result other than
            // None is logged and then turned into the matching exception by BluetoothErrorFactory.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BTAdapterPowerOff();

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Power OFF adapter, Error - " + (BluetoothError)error);
                    // The error is logged before the throw, so the native code is recorded even if
                    // the caller swallows the exception.
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API starts discovery for devices for the given Device Class.
        /// </summary>
        /// <param name="major">The BluetoothMajorDeviceClassType.</param>
        /// <param name="minor">The BluetoothMinorDeviceClassType.</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        public static void BtAdapterStartDiscoveryWithDeviceClass(BluetoothMajorDeviceClassType major, BluetoothMinorDeviceClassType minor)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDiscoveryWithDeviceClass(major, minor);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to start bt Adaptor Discovery for Device Class, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API starts discovery for devices for the given duration.
        /// </summary>
        /// <param name="duration">Time (in seconds) for which discovery prcess has to be done. If value is 0 then duration is default which is 12 secs in CAPI side.</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        public static void BtAdapterStartDiscoveryWithDuration(int duration)
        {
            if (IsBluetoothEnabled)
            {
                // The duration is passed on without checking it here. A value of 0 asks the native
                // side for its default duration, and negative values are left for native
                // validation to reject.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDiscoveryWithDuration(duration);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Start bt adaptor Discovery with given duration, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API starts discovery process for 3D TV.
        /// </summary>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        public static void BtAdapterStartDeviceDiscoveryFor3dtv()
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDeviceDiscoveryFor3dtv();

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Start bt adaptor Discovery for 3d TV, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API to handle device discovery in session mode.
        /// </summary>
        /// <param name="enable">Enable or Disable headless mode.</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void AdapterSetHeadlessMode(bool enable)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.AdapterSetHeadlessMode(enable);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Set bt adaptor Headless Mode, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets the standby ON or OFF for Bluetooth adapter.
        /// </summary>
        /// <param name="standby"></param>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        [Obsolete("BTAdapterSleepBluetooth is deprecated, Sleep API does not exist in bluetooth CAPI")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BTAdapterSleepBluetooth(bool standby)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BTAdapterSleepBluetooth(standby);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Set standby for bt adaptor, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets the product and vendor Ids for the Bluetooth Adapter.
        /// </summary>
        /// <param name="vid">Vendor ID - previously a unique id, now uses the standard USB ID</param>
        /// <param name="pid">Product ID</param>
        /// <exception cref="BluetoothNotEnabledException" />
        /// <exception cref="BluetoothInvalidParameterException" />
        /// <exception cref="BluetoothOutOfMemoryException" />
        /// <exception cref="BluetoothException"></exception>
        public static void AdapterSetDeviceId(ushort vid, ushort pid)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.AdapterSetDeviceId(vid, pid);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Set bt adaptor Device ID, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Discovery process to find the last connected device
        /// </summary>
        /// <param name="remoteAddress">Device address of the headless device for connection</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtAdapterStartDeviceDiscoveryWithAddress(string remoteAddress)
        {
            if (IsBluetoothEnabled)
            {
                // A null or malformed address is not checked here; it reaches the implementation
                // as is.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterStartDeviceDiscoveryWithAddress(remoteAddress);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Start Adaptor Device Discovery With Remote Address, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API to handle device discovery in session mode.
        /// </summary>
        /// <param name="remoteAddress">Device address of the headless device for registration</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void AdapterRegisterHeadlessDevice(string remoteAddress)
        {
            if (IsBluetoothEnabled)
            {
                // Registration is not tracked in this class, so registering the same address
                // twice, or unregistering one that was never registered, is decided by the native
                // side.
                int error = BluetoothProductAdapterImpl.Instance.AdapterRegisterHeadlessDevice(remoteAddress);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Function To Register Headless Device, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API to handle device discovery in session mode.
        /// </summary>
        /// <param name="remoteAddress">Device address of the headless device for unRegistration</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void AdapterUnRegisterHeadlessDevice(string remoteAddress)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.AdapterUnRegisterHeadlessDevice(remoteAddress);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to UnRegister Headless Device, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets Headless Advertisement Data for Dongle.
        /// </summary>
        /// <param name="data">Data which need to be sent</param>
        /// <param name="len">Length of the data which need to be sent</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void AdapterSetHeadlessAdvertiseingData(byte[] data, int len)
        {
            if (IsBluetoothEnabled)
            {
                // Neither data nor len is checked against the other here; both go to the
                // implementation unchanged. Any mismatch, such as len being larger than
                // data.Length, is left for the layers below to detect.
                int error = BluetoothProductAdapterImpl.Instance.AdapterSetHeadlessAdvertiseingData(data, len);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Set Headless Advertising Data, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets the local I/O capabilities.
        /// </summary>
        /// <param name="value">Local I/O capabilities</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtAdapterSetSocalIOCapability(BTAdapterIOCapability value)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterSetSocalIOCapability(value);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to set local IO Capabilities, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets the background mode of the BLE adapter.
        /// </summary>
        /// <param name="enable"></param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtAdapterBLESetBackgroundConn(bool enable)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterBLESetBackgroundConn(enable);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Enable or Disable ble background connection, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API is used to check update chip.
        /// </summary>
        /// <param name="isRequired"></param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtAdapterIsRequiredUpdateFirmware(out bool isRequired)
        {
            if (IsBluetoothEnabled)
            {
                // isRequired is filled by the implementation, and it is only meaningful when no
                // exception follows.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterIsRequiredUpdateFirmware(out isRequired);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to check chip update, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                // C# needs the out parameter assigned on every path, and the compiler cannot tell
                // that ThrowBluetoothException never returns. So the value is set to false before
                // the throw. When the native call fails instead, the caller gets whatever value
                // the implementation wrote.
                isRequired = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API updates chip.
        /// </summary>
        /// <param name="chip_type"></param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtAdapterUpdateFirmware(int chip_type)
        {
            if (IsBluetoothEnabled)
            {
                // chip_type is forwarded as a raw int without checking it. An unsupported value
                // can only be reported back through the native error code.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterUpdateFirmware(chip_type);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to update chip firmware, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets whether "APP side" is ready. It must be set by the application before updating a chip firmware.
        /// </summary>
        /// <param name="ready"></param>
        /// <exception cref="BluetoothInvalidParameterException"/>
        /// <exception cref="BluetoothOutOfMemoryException"/>
        /// <exception cref="BluetoothNotEnabledException"/>
        /// <exception cref="BluetoothException"/>
        public static void BtAdapterSetAPPReady(bool ready)
        {
            if (IsBluetoothEnabled)
            {
                // Per the summary, this must be set to ready before BtAdapterUpdateFirmware is
                // called. This method does not enforce that order itself.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterSetAPPReady(ready);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Function To Set BT app ready, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API gets the Bluetooth chip version.
        /// </summary>
        /// <param name="version"></param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtAdapterGetChipVersion(ref int version)
        {
            if (IsBluetoothEnabled)
            {
                // version is passed by ref, so when the adapter is off or the call fails, the
                // caller's original value is left as the implementation or the caller last had it.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterGetChipVersion(ref version);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Get BT chip version, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API blocks the bluetooth channel for using wifi channel.
        /// </summary>
        /// <param name="first_disabled_channel"> BT first channel for WIFI usage</param>
        /// <param name="last_disabled_channel"> BT last channel for WIFI usage</param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtBlockBtChannelsForUsingWifi(byte first_disabled_channel, byte last_disabled_channel)
        {
            if (IsBluetoothEnabled)
            {
                // The two channel bounds are forwarded unchanged, and their ordering is not
                // checked here.
                int error = BluetoothProductAdapterImpl.Instance.BtBlockBtChannelsForUsingWifi(first_disabled_channel, last_disabled_channel);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to set AFH channel classification to block bluetooth channels for using wifi channel., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API start SmartRC throughput mode.
        /// </summary>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        /// <exception cref="BluetoothException"></exception>
        public static void BtAdapterStartSmartrcTputMode()
        {
            if (IsBluetoothEnabled)
            {
                // Unlike every other operation here, this calls the interop layer directly and
                // skips BluetoothProductAdapterImpl.Instance. Only the enabled check goes through
                // the implementation singleton.
                int error = Interop.Bluetooth.BtAdapterStartSmartrcTputMode();

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Start the SmartRC throughput mode, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets LPM_MBR mode for a chip.
        /// </summary>
        /// <param name="enabled"></param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        public static void BtAdapterSetLpmMbrMode(bool enabled)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterSetLpmMbrMode(enabled);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to set whether LPM MBR mode enable or disable at run time., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API gets whether LPM MBR mode is enabled.
        /// </summary>
        /// <param name="bSuccess"></param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        public static void BtAdapterGetLpmMbrMode(out bool bSuccess)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterGetLpmMbrMode(out bSuccess);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to get LPM MBR mode status at run time, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                // Set only to satisfy definite assignment for the out parameter, because the throw
                // below is not visible to the compiler as a path that never returns.
                bSuccess = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API enables encryption mode for low energy bond.
        /// </summary>
        /// <param name="enable"></param>
        /// <exception cref="BluetoothInvalidParameterException"></exception>
        /// <exception cref="BluetoothOutOfMemoryException"></exception>
        /// <exception cref="BluetoothException"></exception>
        /// <exception cref="BluetoothNotEnabledException"></exception>
        public static void BtAdapterEnableEncryptionModeForLowEnergyBond(bool enable)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterEnableEncryptionModeForLowEnergyBond(enable);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to enable encryption mode for low energy bond, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API starts resolving list scan.
        /// </summary>
        /// <param name="remote_address"></param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterLowEnergyRegisterPrivacyResolvingList(string remote_address)
        {
            if (IsBluetoothEnabled)
            {
                // remote_address is forwarded unchecked, so duplicate registrations are handled by
                // the native layer.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterLowEnergyRegisterPrivacyResolvingList(remote_address);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed add resolving list for privacy scan, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API removes a previously registered remote_address in ESL list.
        /// </summary>
        /// <param name="remoteAddress"></param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterLowEnergyUnRegisterPrivacyResolvingList(string remoteAddress)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterLowEnergyUnRegisterPrivacyResolvingList(remoteAddress);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed remove resolving list for privacy scan, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API set local IO capability for low energy.
        /// </summary>
        /// <param name="eBTAdapterIOCapabilit"> Local I/O capabilities/param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterLowEnergySetLocalIoCapability(BTAdapterIOCapability eBTAdapterIOCapability)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterLowEnergySetLocalIoCapability(eBTAdapterIOCapability);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to set local IO Capabilities for Bluetooth Low Energy, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API checks Connection Constraints.
        /// </summary>
        /// <param name="is_constraints"> True on connection constraints / param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtIsConnectionConstraints(out bool is_constraints)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtIsConnectionConstraints(out is_constraints);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Check Connection Constraints, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                // Assigned before the throw so the out parameter is definitely assigned. Callers
                // never see this value, because the NotEnabled exception always follows.
                is_constraints = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API checks whether the chip support the HID power on.
        /// </summary>
        /// <param name="is_support"> True on if support / param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtIsSupportHidPowerOn(out bool is_support)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtIsSupportHidPowerOn(out is_support);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to check BtIsSupportHidPowerOn., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                // Same definite-assignment need as the other out-parameter methods; the false is
                // never observed because the exception follows.
                is_support = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API Sets Vendor Specific Tx Power Data based on TxPwer class.  
        /// </summary>
        /// <param name="tx_power_class">TxPower class (One among X, MID, HIGH)</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtSetTXPower(bt_adapter_tx_pwr_class tx_power_class)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtSetTXPower(tx_power_class);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Set Vendor Specific Tx Power Data based, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API provides consent for on-going SSP with the remote device.
        /// </summary>
        /// <param name="reply">Confirmation for acceptance/rejection</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdaptorSSPConsentReply(bool reply)
        {
            if (IsBluetoothEnabled)
            {
                // This reply answers a pending SSPConsentRequest. Whether a request is actually
                // pending is not checked here, so a reply with none outstanding is left to native
                // error handling.
                int error = BluetoothProductAdapterImpl.Instance.BtAdaptorSSPConsentReply(reply);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to provide consent for on-going SSP with remote device, Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets the duration of the discovery.
        /// This duration will be applied when starting discovery either by 
        /// headless, service and normal discovery process.
        /// </summary>
        /// <param name="duration">Time (in seconds) for which discovery prcess has to be done.</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterSetDuration(int duration)
        {
            if (IsBluetoothEnabled)
            {
                // Per the summary, this duration applies to later headless, service and normal
                // discovery starts. It is forwarded without a range check.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterSetDuration(duration);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Set duration of discovery., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API only checks if Quavilor Audio dock is connected or not.
        /// </summary>
        /// <param name="connected">True on if Audio dock is connected</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterIsQuavilorAudioDockConnected(out bool connected)
        {
            if (IsBluetoothEnabled)
            {
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterIsQuavilorAudioDockConnected(out connected);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Checks if Quavilor Audio dock device is connected., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                // Assigned for definite assignment only; NotEnabled is always thrown right after.
                connected = false;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API gets specific device information like device type, device feature of a bonded device.
        /// </summary>
        /// <param name="remote_address">The remote address of device</param>
        /// <param name="device_info">Returned device information struct</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtGetSpecificBondedDeviceInfo(string remote_address, ref IntPtr /*  bt_device_sdp_info_s** */ device_info)
        {
            if (IsBluetoothEnabled)
            {
                // device_info is a native pointer filled by the implementation. When the adapter
                // is off it is not touched, so callers should not read it after an exception.
                int error = BluetoothProductAdapterImpl.Instance.BtGetSpecificBondedDeviceInfo(remote_address, ref device_info);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Gets the specific device information of a bonded device., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API gets the reason of turning on the device.
        /// </summary>
        /// <param name="remote_address">The remote address of device</param>
        /// <param name="wakeup_reason">wakeup reason</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterGetPowerOnReason(string remote_address, ref bt_adapter_wakeup_reason_e wakeup_reason)
        {
            if (IsBluetoothEnabled)
            {
                // wakeup_reason is passed by ref and keeps the caller's value when the adapter is
                // off, because the native call is skipped.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterGetPowerOnReason(remote_address, ref wakeup_reason);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Get the reason of Device turning on., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets Bluetooth LE scan parameter.
        /// </summary>
        /// <param name="scan_type">When BT_LE_ACTIVE_SCAN mode is enabled, ADV_SCAN_IND and SCAN_RSP are coming. Generally Active mode is more profitable than Passive mode.</param>
        /// <param name="scan_interval">Duration forting scaning, it's value ranges from 20 to 10240 (ms).</param>
        /// <param name="scan_window">interval == window means background BLE scaning; interval = 2*window meams sleep 50% BLE scaning. it's value ranges from 20 to 10240 (ms).The window value must be less than or equal to the interval.</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterLeSetCustomizedScanModeWithType(bt_le_scan_type_e scan_type, float scan_interval, float scan_window)
        {
            if (IsBluetoothEnabled)
            {
                // The interval and window are in milliseconds, and per the parameter docs both
                // range from 20 to 10240 with window no larger than interval. For example, an
                // interval of 100 with a window of 50 scans about 50% of the time. No range check
                // is done here, so out-of-range values reach the native side and come back as an
                // error code.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterLeSetCustomizedScanModeWithType(scan_type, scan_interval, scan_window);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Sets Bluetooth LE scan parameter., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets Bluetooth LE scan parameter.
        /// </summary>
        /// <param name="scan_interval">Duration for ble scanning, it's value ranges from 20 to 10240 (ms).</param>
        /// <param name="scan_window">Periodicity of starting random BLE scaning, it's value ranges from 20 to 10240 (ms)</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterLeSetCustomizedScanMode(float scan_interval, float scan_window)
        {
            if (IsBluetoothEnabled)
            {
                // The same 20 to 10240 ms ranges apply as for the typed variant. The values are
                // forwarded without checks, so range errors surface only as native error codes.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterLeSetCustomizedScanMode(scan_interval, scan_window);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Sets Bluetooth LE scan parameter., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// This API sets advertising interval.
        /// </summary>
        /// <param name="advertiserHandle">Advertiser handle created by bt_adapter_le_create_advertiser().</param>
        /// <param name="interval_min">Minimum advertising interval (n X 0.625ms) [0x0020,0x4000].</param>
        /// <param name="interval_max">Maximum advertising interval (n X 0.625ms) [0x0020,0x4000]. Max value shoud be equal or greater than mix value..</param>
        /// <exception cref="BluetoothInvalidParameterException"> One or both of the function arguments were not valid. /exception>
        /// <exception cref="BluetoothOutOfMemoryException">Out of memory space./exception>
        /// <exception cref="BluetoothException"> A platform internal error./exception>
        /// <exception cref="BluetoothNotEnabledException">If Bluetooth is not available. </exception>
        public static void BtAdapterLeSetCustomizedAdvertisingInterval(IntPtr advertiserHandle, float interval_min, float interval_max)
        {
            if (IsBluetoothEnabled)
            {
                // The interval is counted in units of 0.625 ms. For example, 0x0020 (32) is 20 ms
                // and 0x4000 (16384) is 10240 ms. interval_max must be at least interval_min, and
                // neither the range nor the ordering is checked here.
                int error = BluetoothProductAdapterImpl.Instance.BtAdapterLeSetCustomizedAdvertisingInterval(advertiserHandle, interval_min, interval_max);

                if (error != (int)BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to Sets advertising interval., Error - " + (BluetoothError)error);
                    BluetoothErrorFactory.ThrowBluetoothException(error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
    }
}
