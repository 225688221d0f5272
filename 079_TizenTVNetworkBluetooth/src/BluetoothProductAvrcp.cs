using System;
using System.ComponentModel;

namespace Tizen.TV.Network.Bluetooth
{

    /// <summary>
    /// Thin static facade over BluetoothProductAvrcpImpl.Instance and the native AVRCP calls. Every
    /// method first checks that the adapter is enabled, so no native call is made while the radio
    /// is off.
    /// </summary>
    public static class BluetoothProductAvrcp
    {
        static BluetoothProductAvrcp()
        {
            // The privilege check runs once, the first time any member of this class is used.
            // Because it is in a static constructor, a failure surfaces as
            // TypeInitializationException wrapping the MethodAccessException, and every later
            // access to the class throws again without re-checking.
            if (!BluetoothPrivilege.IsAllowed("http://tizen.org/privilege/bluetooth"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/bluetooth");
            }
        }
        /// <summary>
        /// SET ABSOLUTE VOLUME Requested event
        /// Applications can register a BtAvrcpSetVolumeChangedCbEventArgs EventHandler to handle SET ABSOLUTE VOLUME Requested
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpSetVolumeChangedCbEventArgs> _BtAvrcpSetVolumeChangedCbRequest
        {
            add
            {
                // Subscriptions are forwarded to the singleton, so handlers live as long as that
                // instance does. A handler must be removed through this same event to be detached.
                BluetoothProductAvrcpImpl.Instance.BtAvrcpSetVolumeChangedCbEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpSetVolumeChangedCbEvent -= value;
            }
        }

        /// <summary>
        /// Play status changed event
        /// Applications can register a BtAvrcpCtPlayStatusChangedEventArgs EventHandler to handle Play status changed
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpCtPlayStatusChangedEventArgs> BtAvrcpCtPlayStatusChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayStatusChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayStatusChangedEvent -= value;
            }
        }

        /// <summary>
        /// Track changed event
        /// Applications can register a BtAvrcpCtTrackChangedEventArgs EventHandler to handle Track changed
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <deprecated version="3"> Not longer supported as of 3.0 Use BtAvrcpCtGetMediaInfo </deprecated>
        [Obsolete("BtAvrcpCtTrackChanged is deprecated")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static event EventHandler<BtAvrcpCtTrackChangedEventArgs> BtAvrcpCtTrackChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtTrackChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtTrackChangedEvent -= value;
            }
        }

        /// <summary>
        /// Play position changed event
        /// Applications can register a BtAvrcpCtPlayPosChangedEventArgs EventHandler to handle Play position changed
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpCtPlayPosChangedEventArgs> BtAvrcpCtPlayPosChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayPosChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtPlayPosChangedEvent -= value;
            }
        }

        /// <summary>
        /// Requested Media info event
        /// Applications can register a BtAvrcpCtGetMediaInfoEventArgs EventHandler to handle the Requested Media info
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpCtGetMediaInfoEventArgs> BtAvrcpCtGetMediaInfo
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtGetMediaInfoEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtGetMediaInfoEvent -= value;
            }
        }

        /// <summary>
        /// Remote support features event
        /// Applications can register a BtAvrcpRemoteFeaturesEventArgs EventHandler to handle Remote support features
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpRemoteFeaturesEventArgs>BtAvrcpRemoteFeatures
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpRemoteFeaturesEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpRemoteFeaturesEvent -= value;
            }
        }
        /// <summary>
        /// Mute status changed event
        /// Applications can register a BtAvrcpMuteStatusChangedEventArgs EventHandler to handle Mute status changed
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpMuteStatusChangedEventArgs>BtAvrcpMuteStatusChanged
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpMuteStatusChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpMuteStatusChangedEvent -= value;
            }
        }

        /// <summary>
        /// AVRCP/TG Service Receives Key Event.
        /// Applications can register a BtAvrcpKeyEventReceivedEventArgs EventHandler to handle Key Event changed
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpKeyEventReceivedEventArgs>BtAvrcpKeyEventReceived
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpKeyEventReceivedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpKeyEventReceivedEvent -= value;
            }
        }

        // event for avrcp contrller volume change
        /// <summary>
        /// AVRCP/CT, AVRCP Controller Server recives Volume Change
        /// Applications can register a BtAvrcpCtVolumeChangedEventArgs EventHandler to handle Volume Change
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpCtVolumeChangedEventArgs>BtAvrcpCtVolumeChangedEvent
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtVolumeChangedEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpCtVolumeChangedEvent -= value;
            }
        }

        // event for avrcp target volume change
        /// <summary>
        /// AVRCP/TG, AVRCP Target Service recives Volume Change
        /// Applications can register a BtAvrcpVolumeNotifyCbEventArgs EventHandler to handle Volume Change
        /// from Target device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public static event EventHandler<BtAvrcpVolumeNotifyCbEventArgs>BtAvrcpVolumeNotifyCbEvent
        {
            add
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpVolumeNotifyCbEvent += value;
            }
            remove
            {
                BluetoothProductAvrcpImpl.Instance.BtAvrcpVolumeNotifyCbEvent -= value;
            }
        }

        /// <summary>
        /// A function to send Avrcp commands, Controller to Target Device
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="ArgumentNullException">Thrown when failed due to a problem with the argument. </exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when an argument is outside the range of valid values. </exception>
        /// <exception cref="InvalidOperationException">Thrown when the method is invalid for the application’s current state. </exception>
        /// <exception cref="NotSupportedException">Thrown when the feature is not supported. </exception>
        /// <exception cref="PlatformException">Thrown when a native error occurs. </exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        public static void BtAvrcpTargetSendCmd(DeviceSendAvrcpCmd cmd)
        {
            // The enabled state is read once before the native call. If the radio turns off
            // between this check and the call, the native error code is what gets reported.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The native return value is cast straight to BluetoothError. Only None counts as
                // success; any other value, including one not named in the enum, goes to the error
                // factory.
                var error = (BluetoothError)(Interop.Bluetooth.BtAvrcpTargetSendCmd(cmd));
                if (error != BluetoothError.None)
                {
                    // The error is logged before the throw, so the log still records the native
                    // code if a caller swallows the exception.
                    Log.Error("BTCSAPI", "Failed to BtAvrcpTargetSendCmd, Error - " + error);
                    BluetoothErrorFactory.ThrowBluetoothException((int)error);
                }
            }
            else
            {
                // When the radio is off, this always fails with FeatureNotEnabled, whatever the
                // argument, and the command is not sent.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.FeatureNotEnabled);
            }
        }

        /// <summary>
        /// A function that sets the AVRCP Device Name, Controller
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="ArgumentNullException">Thrown when failed due to a problem with the argument. </exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when an argument is outside the range of valid values. </exception>
        /// <exception cref="InvalidOperationException">Thrown when the method is invalid for the application’s current state. </exception>
        /// <exception cref="NotSupportedException">Thrown when the feature is not supported. </exception>
        /// <exception cref="PlatformException">Thrown when a native error occurs. </exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        public static void BtAvrcpSetName(string provider_name, string service_name)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Both strings are passed to native code unchanged. A null or empty value is not
                // checked here, so how it is handled depends on the native result.
                var error = (BluetoothError)(Interop.Bluetooth.BtAvrcpSetName(provider_name, service_name));
                if (error != BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpSetName, Error - " + error);
                    BluetoothErrorFactory.ThrowBluetoothException((int)error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.FeatureNotEnabled);
            }
        }

        /// <summary>
        /// A function that Sets the volume of a target device.
        /// </summary>
        /// <remarks>
        /// This function should use BtAvrcpCtSetAbsVolumeForSS.
        /// If you want to synchronize volume between genuine product and TV,
        /// please use BtAvrcpCtSetAbsVolumeForSS.
        /// </remarks>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="ArgumentNullException">Thrown when failed due to a problem with the argument. </exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when an argument is outside the range of valid values. </exception>
        /// <exception cref="InvalidOperationException">Thrown when the method is invalid for the application’s current state. </exception>
        /// <exception cref="NotSupportedException">Thrown when the feature is not supported. </exception>
        /// <exception cref="PlatformException">Thrown when a native error occurs. </exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        public static void BtAvrcpCtSetAbsVolume(int volume)
        {
            // Same disabled-radio rule as the other calls. The int volume is not range-checked
            // here, so an out-of-range value only fails if native code rejects it.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                var error = (BluetoothError)(Interop.Bluetooth.BtAvrcpCtSetAbsVolume(volume));
                if (error != BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpCtSetAbsVolume, Error - " + error);
                    BluetoothErrorFactory.ThrowBluetoothException((int)error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.FeatureNotEnabled);
            }
        }

        /// <summary>
        /// A function that Sets the volume of a target device for QuavilorSmart.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="ArgumentNullException">Thrown when failed due to a problem with the argument. </exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when an argument is outside the range of valid values. </exception>
        /// <exception cref="InvalidOperationException">Thrown when the method is invalid for the application’s current state. </exception>
        /// <exception cref="NotSupportedException">Thrown when the feature is not supported. </exception>
        /// <exception cref="PlatformException">Thrown when a native error occurs. </exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        public static void BtAvrcpCtSetAbsVolumeForSS(ushort volume)
        {
            // Takes a ushort, so negative volumes cannot be passed. There is no upper bound check
            // on this side.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                var error = (BluetoothError)(Interop.Bluetooth.BtAvrcpCtSetAbsVolumeForSS(volume));
                if (error != BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpCtSetAbsVolumeForSS, Error - " + error);
                    BluetoothErrorFactory.ThrowBluetoothException((int)error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.FeatureNotEnabled);
            }
        }

        /// <summary>
        /// A function that Sets the mute of a target device for QuavilorSmart.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="ArgumentNullException">Thrown when failed due to a problem with the argument. </exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when an argument is outside the range of valid values. </exception>
        /// <exception cref="InvalidOperationException">Thrown when the method is invalid for the application’s current state. </exception>
        /// <exception cref="NotSupportedException">Thrown when the feature is not supported. </exception>
        /// <exception cref="PlatformException">Thrown when a native error occurs. </exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        public static void BtAvrcpCtSetMuteForSS(AvrcpMuteStatus mute, ushort volume)
        {
            // The mute state and volume go to native code together in a single call. The volume is
            // sent whatever the mute state is.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                var error = (BluetoothError)(Interop.Bluetooth.BtAvrcpCtSetMuteForSS(mute, volume));
                if (error != BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpCtSetMuteForSS, Error - " + error);
                    BluetoothErrorFactory.ThrowBluetoothException((int)error);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.FeatureNotEnabled);
            }
        }

        /// <summary>
        /// A function which Gets the remote features
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="ArgumentNullException">Thrown when failed due to a problem with the argument. </exception>
        /// <exception cref="InvalidOperationException">Thrown when the method is invalid for the application’s current state. </exception>
        /// <exception cref="PlatformException">Thrown when a native error occurs. </exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        public static void BtAvrcpGetRemoteFeatures(string remote_address, ref IntPtr avrcp_remote_feature)
        {
            // On success, the native call writes a handle into avrcp_remote_feature through the
            // ref parameter. The caller then owns that handle and must pass it to
            // BtAvrcpFreeAudioRemoteFeatures.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                var error = (BluetoothError)(Interop.Bluetooth.BtAvrcpGetRemoteFeatures(remote_address, ref avrcp_remote_feature));
                // If the call fails, an exception is thrown. The ref argument may or may not have
                // been changed by then, so the caller should not free it on that path.
                if (error != BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpGetRemoteFeatures, Error - " + error);
                    BluetoothErrorFactory.ThrowBluetoothException((int)error);
                }

            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.FeatureNotEnabled);
            }
        }

        /// <summary>
        /// A function which Free the remote AudioFeature variable.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <exception cref="ArgumentNullException">Thrown when failed due to a problem with the argument. </exception>
        /// <exception cref="InvalidOperationException">Thrown when the method is invalid for the application’s current state. </exception>
        /// <exception cref="PlatformException">Thrown when a native error occurs. </exception>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        public static void BtAvrcpFreeAudioRemoteFeatures(IntPtr avrcp_remote_feature)
        {
            // Freeing also requires the radio to be on. If the radio is off, this throws
            // FeatureNotEnabled and the handle stays allocated; calling again once the radio is
            // back on frees it.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The pointer is handed to native code without a zero check. The same handle must
                // not be freed twice.
                var error = (BluetoothError)(Interop.Bluetooth.BtAvrcpFreeAudioRemoteFeatures(avrcp_remote_feature));
                if (error != BluetoothError.None)
                {
                    Log.Error("BTCSAPI", "Failed to BtAvrcpFreeAudioRemoteFeatures, Error - " + error);
                    BluetoothErrorFactory.ThrowBluetoothException((int)error);
                }

            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.FeatureNotEnabled);
            }
        }

    }
}
