using System;
using System.ComponentModel;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// The network bluetooth class.
    /// </summary>
    [Obsolete("BluetoothProductSync3d is deprecated, Bluetooth does not support Sync3d Profile Now")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BluetoothProductSync3d
    {
        /// <summary>
        /// This is a function to initialize Sync3D Service. This function is called once upon initialization procedure
        /// </summary>
        [Obsolete("BtSync3dInit is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dInit()
        {
            // Every method in this class has the same shape: check the adapter state, call the
            // native function, then log and throw on any result other than BluetoothError.None.
            // While Bluetooth is off the native layer is never reached.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dInit();
                // The native code is cast to BluetoothError only for the log text; the raw integer
                // is what the error factory receives.
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dInit, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // Every disabled-adapter path in these files passes this same fixed code, so
                // callers see one error for that case whichever method they called.
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This is a function to finalize Sync3D Service.
        /// </summary>
        [Obsolete("BtSync3dDeinit is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dDeinit()
        {
            // Counterpart of BtSync3dInit. No init state is kept on the managed side, so whether
            // Deinit without Init is an error is up to the native call.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dDeinit();
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dDeinit, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This Function turned on/off the transmitter of DTV in BCT mode.
        /// You should call this function after BtSync3dSetDtvMode() with BT_SYNC3D_MODE_BCT.
        /// </summary>
        /// <param name="on_off"> true if it called by a transmitter (DTV), false if it called by a receiver (3D Glass)</param>
        [Obsolete("BtSync3dBroadcastOnOff is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dBroadcastOnOff(bool on_off)
        {
            // Per the summary, this is meaningful only after BtSync3dSetDtvMode has selected BCT
            // mode. This wrapper does not check that order itself.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dBroadcastOnOff(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dBroadcastOnOff, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// The OnAssociationNotified event.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        [Obsolete("_BtSync3dAssociationNotifiedCbEvent is deprecated, Bluetooth does not support Sync3d Profile Now")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static event EventHandler<BtSync3dAssociationNotifiedCbEventArgs> _BtSync3dAssociationNotifiedCbEvent
        {
            // Handlers go to the shared singleton, which keeps one native registration for all
            // subscribers. The first add registers it and can throw.
            add
            {
                BluetoothProductSync3dImpl.Instance.BtSync3dAssociationNotifiedCbEvent += value;
            }

            remove
            {
                BluetoothProductSync3dImpl.Instance.BtSync3dAssociationNotifiedCbEvent -= value;
            }
        }

        /// <summary>
        /// The BtSync3dEvent event.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        [Obsolete("_BtSync3dEventCbEvent is deprecated, Bluetooth does not support Sync3d Profile Now")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static event EventHandler<BtSync3dEventCbEventArgs> _BtSync3dEventCbEvent
        {
            // Same pattern as the association event: the first add registers the native event
            // callback, and the last remove unregisters it.
            add
            {
                BluetoothProductSync3dImpl.Instance.BtSync3dEventCbEvent += value;
            }

            remove
            {
                BluetoothProductSync3dImpl.Instance.BtSync3dEventCbEvent -= value;
            }
        }
        /// <summary>
        /// This function configures duty of broadcast for DTV transmitter
        /// This function is available even though the broadcast mode is OFF phase.
        /// Available unit is 0.1 milliSec. Range is 100 ~ 500 = 0.1 ~ 5.0 milliSec.
        /// </summary>
        /// <param name="duty"> Broadcast_on_duty. Range 100 ~ 500 = 0.1 milliSec ~ 5.0 milliSec</param>
        [Obsolete("BtSync3dSetDutyForBroadcast is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetDutyForBroadcast(short duty)
        {
            // duty is forwarded unchecked, so the 100 to 500 range in the summary is enforced only
            // if the native call rejects other values.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dSetDutyForBroadcast(duty);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetDutyForBroadcast, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This function configures delay of broadcast for DTV transmitter
        /// This function is available even though the broadcast mode is OFF phase.
        /// Available unit is 0.1 milliSec. Range is 0 ~ 5000 = 0.0 ~ 500.0 milliSec.
        /// Default 0.0 mSec (It is (left glasses close time)) - (transmit command time).
        /// </summary>
        /// <param name="delay">  Range 0~5000 = 0.0 ~ 500.0 milliSec.</param>
        [Obsolete("BtSync3dSetDelayForBroadcast is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetDelayForBroadcast(short delay)
        {
            // delay is in 0.1 ms steps and forwarded unchecked. For example, 1200 means 120.0 ms,
            // and the maximum of 5000 (500.0 ms) fits in a short.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dSetDelayForBroadcast(delay);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetDelayForBroadcast, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This function sets operation mode in DTV side
        /// </summary>
        /// <param name="mode">IOI or BCT mode</param>
        /// <param name="master_bd_address"> DTV bt address or NULL(Optional) </param>
        [Obsolete("BtSync3dSetDtvMode is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetDtvMode(Sync3dDtvMode mode, string master_bd_address)
        {
            // master_bd_address may be null per the parameter doc and is forwarded as given.
            // Selecting BCT here is the step BtSync3dBroadcastOnOff depends on.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                //BT_SYNC3D_MODE_IOI or BT_SYNC3D_MODE_BCT
                ret = global::Interop.Bluetooth.BtSync3dSetDtvMode(mode, master_bd_address);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetDtvMode, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This function configures pairing mode
        /// This function is called in case of glasses beginning pairing
        /// @param[in]   on_off  true if pairing mode on, false if pairing mode off.
        /// </summary>
        /// <param name="on_off"> true if pairing mode on, false if pairing mode off.</param>
        [Obsolete("BtSync3dSetPairingMode is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetPairingMode(bool on_off)
        {
            // Per the summary, this is switched on when glasses begin pairing. The flag is passed
            // straight through with no managed-side state.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dSetPairingMode(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetPairingMode, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This function sets 3D viewing mode - BT-SYNC3D_VIEWTYPE_HALF (current sync), BT_SYNC3D_VIEWTYPE_FULL (scanning sync)
        /// glass application sets current sync or scanning sync, but only DTV transmitter sets sync through this function(BtSync3dBroadcastOnOff())
        /// </summary>
        /// <param name="view_type"> Sets 3D viewing mode</param>
        [Obsolete("BtSync3dSetViewType is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetViewType(Sync3dViewType view_type)
        {
            // Per the summary, only the DTV transmitter applies the sync type through this call;
            // the glasses choose theirs separately.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dSetViewType(view_type);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetViewType, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This function turns on/off Dual audio mode.
        /// </summary>
        /// <param name="on_off"> true if dual audio mode on, false if dual audio mode off.</param>
        [Obsolete("BtSync3dSetDualAudioMode is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetDualAudioMode(bool on_off)
        {
            // The flag is forwarded directly; no dual-audio state is tracked here.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dSetDualAudioMode(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetDualAudioMode, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This function gets sampled Sync3D Sync Period signal during the scan completion.
        /// The maximum value is 255 The SE Scan completion times are calculated by TC_Scan and
        /// Sync Period measured by this function. End Scan time = TC_Scan time + Sync Period
        /// </summary>
        /// <param name="sync_period"> Sample Sync Period value.</param>
        [Obsolete("BtSync3dGetSyncPeriod is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dGetSyncPeriod(ref IntPtr sync_period)
        {
            // sync_period is handed to the native call by reference. Per the summary, the sampled
            // value is at most 255 and is added to the TC_Scan time, so a TC_Scan of 100 with a
            // period of 40 gives an end scan time of 140 in the same units.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dGetSyncPeriod(ref sync_period);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dGetSyncPeriod, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }

        /// <summary>
        /// This function sets RSSI information on Sync 3D Glass for a proximity.
        /// It is relative value from -40 to 40
        /// The smaller value than -20 can not do proximity pairing, the two meter distance.
        /// The higher then 20, proximity pairing distance become farthest. like that,
        /// we can control it. Initial value should be 0 (default)
        /// </summary>
        /// <param name="rssi"> Target RSSI Relative value, Range is -40 to 40</param>
        [Obsolete("BtSync3dSetRssiForProximityPairing is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetRssiForProximityPairing(short rssi)
        {
            // rssi is a relative value from -40 to 40 and is forwarded unchecked. Per the summary,
            // values below -20 prevent proximity pairing, higher values widen its distance, and 0
            // is the default.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dSetRssiForProximityPairing(rssi);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetRssiForProximityPairing, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }

        }

        /// <summary>
        /// This function sets Vsync detection.
        /// According to the setting, an event (reported_vsync absent) is enabled or disabled.
        /// If reported_vsync does not arrive 4 times, an event is sent to application.
        /// </summary>
        /// <param name="on_off"> true if Vsync detection function on, false if Vsync detection function off.</param>
        [Obsolete("BtSync3dSetVsyncDetect is deprecated, please do not use this")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void BtSync3dSetVsyncDetect(bool on_off)
        {
            // When on, per the summary, an event is sent to the application after reported_vsync
            // fails to arrive 4 times.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret;
                ret = global::Interop.Bluetooth.BtSync3dSetVsyncDetect(on_off);
                if (ret != (int)BluetoothError.None)
                {
                    Tizen.Log.Error("BTCSAPI", "Failed to BtSync3dSetVsyncDetect, Error - " + ((BluetoothError)ret));
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException(-29359870);
            }
        }
    }

}
