/*
 * Bridges HID notifications from the native Tizen Bluetooth layer into .NET events on one shared
 * instance, and forwards two voice-sending calls to native functions. Every notification kind
 * follows the same pattern: a public event whose add and remove accessors manage a private handler
 * list, a Register method that stores a delegate in a field and hands it to the native setter, a
 * static Unregister method that calls the native unsetter, and a dispatcher that wraps the native
 * data in event args and raises the list with a null sender. The native callback is installed when
 * the first handler subscribes and removed when the last one leaves, so native reports only flow
 * while someone listens. Registration failures are logged under the BTCSAPI tag and passed to
 * BluetoothErrorFactory, while the voice-sending methods return the raw native result.
 */
using System;
using static Interop.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Other code reaches this class only through Instance, because the constructor is private. As
    /// a result, all subscribers share one set of handler lists and one set of native
    /// registrations, and the first-subscriber and last-subscriber checks count every listener in
    /// the program.
    /// </summary>
    internal class BluetoothProductHidImpl : IDisposable
    {
        #region Hid_Callback_Registration_API
        /// <summary>
        /// This class instance provides asynchronous HID functionality. Event handlers as function callbacks is registered to events of the instance. HID-related functions are called through method calls.
        /// </summary>
        private static readonly BluetoothProductHidImpl _instance = new BluetoothProductHidImpl();
        /// <summary>
        /// Returns the object built by the static field initializer. Every access yields that same
        /// object, so there is nothing to create or release per caller.
        /// </summary>
        internal static BluetoothProductHidImpl Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Notifies when the HID Audio Data is received.
        /// </summary>
        private global::Interop.Bluetooth.BtHidAudioDataReceiveCb _BtHidAudioDataReceiveCb;
        /// <summary>
        /// Private list of audio-data subscribers. The delegate field above holds the callback
        /// given to native code. Keeping that delegate in a field keeps it reachable, so the
        /// garbage collector cannot reclaim it while the native layer still holds a pointer to it.
        /// </summary>
        private event EventHandler<BtHidAudioDataReceiveCbEventArgs> _BtHidAudioDataReceiveCbRequest;
        internal event EventHandler<BtHidAudioDataReceiveCbEventArgs> BtHidAudioDataReceiveCbEvent
        {
            add
            {
                // Registration runs before the handler is added. If the native setter fails and an
                // exception escapes, the list stays null and the next subscriber retries
                // registration. For example, A subscribes to an empty list, so the native callback
                // is set and A is added. B then finds a non-null list and is only added. Removing
                // A leaves B, so nothing changes natively. Removing B empties the list and
                // triggers unregistration.
                if (_BtHidAudioDataReceiveCbRequest == null)
                {
                    RegisterBtHidAudioDataReceiveCb();
                }
                _BtHidAudioDataReceiveCbRequest += value;
            }
            remove
            {
                // The handler is removed before the native call. If unregistration throws, the
                // list is already empty; the native callback stays set, but the dispatcher finds
                // no subscribers and raises nothing. Removing a handler from an already null list
                // leaves it null, so the native unsetter is called again.
                _BtHidAudioDataReceiveCbRequest -= value;
                if (_BtHidAudioDataReceiveCbRequest == null)
                {
                    UnregisterBtHidAudioDataReceiveCb();
                }
            }
        }
        /// <summary>
        /// Native code calls this with the audio data by reference and the user-data pointer that
        /// Register passed as IntPtr.Zero; that pointer is ignored. The data goes to the event args
        /// constructor, and each subscriber receives it with a null sender. With no subscribers the
        /// call does nothing.
        /// </summary>
        private void _BtHidAudioDataReceiveCbCallback(ref BtHidVoiceDataStruct callback, IntPtr UserData)
        {
            if (_BtHidAudioDataReceiveCbRequest != null)
            {
                _BtHidAudioDataReceiveCbRequest(null, new BtHidAudioDataReceiveCbEventArgs(callback));
            }
        }
        /// <summary>
        /// This method is public, so it can be called without any subscriber. In that case native
        /// notifications arrive but the dispatcher drops them. Each call builds a new delegate and
        /// replaces the stored one before asking the native layer to use it.
        /// </summary>
        public void RegisterBtHidAudioDataReceiveCb()
        {

            // Assigned before the native call, so the delegate is already reachable from this
            // object by the time native code can invoke it.
            _BtHidAudioDataReceiveCb = _BtHidAudioDataReceiveCbCallback;
            var ret = BtHidSetAudioDataReceiveCb(_BtHidAudioDataReceiveCb, IntPtr.Zero);
            // Any code other than BluetoothError.None counts as failure. ToString on the enum
            // gives the member name, or the bare number if the code matches no member.
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidAudioDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                // The log line runs first, so the code is recorded even though the exception
                // carries it onward. The add accessor that called this method stops before adding
                // its handler.
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        /// <summary>
        /// Static because it uses no instance state: it only asks the native layer to drop the
        /// callback. The delegate field is not cleared, so the last delegate stays referenced after
        /// unregistration.
        /// </summary>
        public static void UnregisterBtHidAudioDataReceiveCb()
        {
            var ret = BtHidUnsetAudioDataReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidAudioDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the smart-RC is connected or disconnected.
        /// </summary>
        private global::Interop.Bluetooth.BtHidSmartRcConnectionCb _BtHidSmartRcConnectionCb;
        private event EventHandler<BtHidSmartRcConnectionCbEventArgs> _BtHidSmartRcConnectionCbRequest;
        /// <summary>
        /// Reports smart remote connection changes. It uses the same first-in and last-out
        /// registration rule as the audio event.
        /// </summary>
        internal event EventHandler<BtHidSmartRcConnectionCbEventArgs> BtHidSmartRcConnectionCbEvent
        {
            add
            {
                if (_BtHidSmartRcConnectionCbRequest == null)
                {
                    RegisterBtHidSmartRcConnectionCb();
                }
                _BtHidSmartRcConnectionCbRequest += value;
            }
            remove
            {
                _BtHidSmartRcConnectionCbRequest -= value;
                if (_BtHidSmartRcConnectionCbRequest == null)
                {
                    UnregisterBtHidSmartRcConnectionCb();
                }
            }
        }
        /// <summary>
        /// Native code reports whether the smart remote is now connected, together with the device
        /// info by reference. Both values go into the event args. The user-data pointer is ignored.
        /// </summary>
        private void _BtHidSmartRcConnectionCbCallback(bool is_smart_rc_connected, ref BtDeviceInfo device_info, IntPtr user_data)
        {
            if (_BtHidSmartRcConnectionCbRequest != null)
            {
                _BtHidSmartRcConnectionCbRequest(null, new BtHidSmartRcConnectionCbEventArgs(is_smart_rc_connected, device_info));
            }
        }
        public void RegisterBtHidSmartRcConnectionCb()
        {

            // Kept in a field for the same reason as the audio delegate: native code holds onto it
            // after this method returns.
            _BtHidSmartRcConnectionCb = _BtHidSmartRcConnectionCbCallback;

            var ret = BtHidSetSmartRcConnectionCb(_BtHidSmartRcConnectionCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidSmartRcConnectionCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidSmartRcConnectionCb()
        {
            // Only the native callback is unset. A failure here does not restore handlers that the
            // remove accessor has already taken off the list.
            var ret = BtHidUnsetSmartRcConnectionCb();

            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSmartRcConnectionCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies Dongle Hid Info When Discovering Specific Dongle Only.
        /// </summary>
        private global::Interop.Bluetooth.BtHidSpecificBondedDevInfoCb _BtHidSpecificBondedDevInfoCb;
        private event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs> _BtHidDeviceSpecificBondedDevInfoCbRequest;
        /// <summary>
        /// Reports HID info for bonded devices. Subscribers are added and removed under the same
        /// rule as the other events, so the native callback exists only while this list is
        /// non-empty.
        /// </summary>
        internal event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs> BtHidDeviceSpecificBondedDevInfoCbEvent
        {
            add
            {
                if (_BtHidDeviceSpecificBondedDevInfoCbRequest == null)
                {
                    RegisterBtHidDeviceSpecificBondedDevInfoCb();
                }
                _BtHidDeviceSpecificBondedDevInfoCbRequest += value;
            }
            remove
            {
                _BtHidDeviceSpecificBondedDevInfoCbRequest -= value;
                if (_BtHidDeviceSpecificBondedDevInfoCbRequest == null)
                {
                    UnregisterBtHidDeviceSpecificBondedDevInfoCb();
                }
            }
        }
        /// <summary>
        /// The remote address arrives as a raw native pointer and is passed unchanged to the event
        /// args together with the HID info. Any reading of the address is left to the args class.
        /// </summary>
        private void _BtHidSpecificBondedDevInfoCbCallback(IntPtr remote_address, ref HidDeviceInfoStruct hid_info, IntPtr user_data)
        {
            if (_BtHidDeviceSpecificBondedDevInfoCbRequest != null)
            {
                _BtHidDeviceSpecificBondedDevInfoCbRequest(null, new BtHidDeviceSpecificBondedDevInfoEventArgs(remote_address,hid_info));
            }
        }
        public void RegisterBtHidDeviceSpecificBondedDevInfoCb()
        {
            // The delegate field name uses BtHidSpecificBondedDevInfoCb while the event uses
            // DeviceSpecificBondedDevInfo. Both refer to the same notification.
            _BtHidSpecificBondedDevInfoCb = _BtHidSpecificBondedDevInfoCbCallback;

            var ret = BtHidSetHidSpecificBondedDevInfoCb(_BtHidSpecificBondedDevInfoCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidDeviceSpecificBondedDevInfoCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidDeviceSpecificBondedDevInfoCb()
        {
            // The native unsetter is spelled BtHidUnsetHidSepcificBondedDevInfoCb. The failure log
            // quotes that native name rather than this method's name, which matters when searching
            // the logs.
            var ret = BtHidUnsetHidSepcificBondedDevInfoCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset BtHidUnsetHidSepcificBondedDevInfoCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the Hid Mobile Remote Data is Received.
        /// </summary>
        private global::Interop.Bluetooth.BtHidMobileRcDataReceiveCb _BtHidMobileRcDataReceiveCb;
        private event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> _BtHidSetMobileRcDataReceiveRequest;
        /// <summary>
        /// Reports data received from a mobile remote. Subscribers share one native registration,
        /// made when the list goes from null to non-null.
        /// </summary>
        internal event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> BtHidSetMobileRcDataReceiveEvent
        {
            add
            {
                if (_BtHidSetMobileRcDataReceiveRequest == null)
                {
                    RegisterBtHidMobileRcDataReceiveCb();
                }
                _BtHidSetMobileRcDataReceiveRequest += value;
            }
            remove
            {
                _BtHidSetMobileRcDataReceiveRequest -= value;
                if (_BtHidSetMobileRcDataReceiveRequest == null)
                {
                    UnregisterBtHidMobileRcDataReceiveCb();
                }
            }
        }
        /// <summary>
        /// The mobile remote data struct, received by reference, is the only value forwarded. The
        /// user-data pointer is ignored.
        /// </summary>
        private void _BtHidMobileRcDataReceiveCbCallback(ref BtHidMobileRcDataStruct mobile_rc_data, IntPtr UserData)
        {
            if (_BtHidSetMobileRcDataReceiveRequest != null)
            {
                _BtHidSetMobileRcDataReceiveRequest(null, new BtHidSetMobileRcDataReceiveEventArgs(mobile_rc_data));
            }
        }
        public void RegisterBtHidMobileRcDataReceiveCb()
        {
            _BtHidMobileRcDataReceiveCb = _BtHidMobileRcDataReceiveCbCallback;

            // IntPtr.Zero is passed as user data because the dispatcher finds its subscribers
            // through this instance's fields, not through the pointer.
            var ret = BtHidSetMobileRcDataReceiveCb(_BtHidMobileRcDataReceiveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidMobileRcDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidMobileRcDataReceiveCb()
        {
            // Runs only when the remove accessor has emptied the list, or when it is called
            // directly.
            var ret = BtHidUnsetMobileRcDataReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidMobileRcDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the Hid Notify Battery Status.
        /// </summary>
        private global::Interop.Bluetooth.BtHidNotifyBatteryStatusReceivedCb _BtHidNotifyBatteryStatusReceivedCb;
        private event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs> _BtHidNotifyBatteryStatusReceivedRequest;
        /// <summary>
        /// The accessors call the methods named with SetBatteryStatusReceive, even though the event
        /// is named NotifyBatteryStatusReceived. Both names manage the same native battery
        /// callback.
        /// </summary>
        internal event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs> BtHidNotifyBatteryStatusReceivedEvent
        {
            add
            {
                if (_BtHidNotifyBatteryStatusReceivedRequest == null)
                {
                    RegisterBtHidSetBatteryStatusReceiveCb();
                }
                _BtHidNotifyBatteryStatusReceivedRequest += value;
            }
            remove
            {
                _BtHidNotifyBatteryStatusReceivedRequest -= value;
                if (_BtHidNotifyBatteryStatusReceivedRequest == null)
                {
                    UnregisterBtHidSetBatteryStatusReceiveCb();
                }
            }
        }
        /// <summary>
        /// Wraps the battery status struct in event args and raises it with a null sender. Nothing
        /// happens when no one is subscribed.
        /// </summary>
        private void _BtHidNotifyBatteryStatusReceivedCbCallback(ref BtHidBatteryStatusInfoStruct battery_status, IntPtr UserData)
        {
            if (_BtHidNotifyBatteryStatusReceivedRequest != null)
            {
                _BtHidNotifyBatteryStatusReceivedRequest(null, new BtHidNotifyBatteryStatusReceivedEventArgs(battery_status));
            }
        }
        public void RegisterBtHidSetBatteryStatusReceiveCb()
        {

            _BtHidNotifyBatteryStatusReceivedCb = _BtHidNotifyBatteryStatusReceivedCbCallback;

            // The stored delegate, not the method group, is what native code receives, so the
            // field must stay set while the callback is installed.
            var ret = BtHidSetBatteryStatusReceiveCb(_BtHidNotifyBatteryStatusReceivedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidSetBatteryStatusReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidSetBatteryStatusReceiveCb()
        {
            // On failure this method logs the code and raises through the factory. Callers
            // reaching it from the remove accessor see the exception after their handler is
            // already gone.
            var ret = BtHidUnsetBatteryStatusReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSetBatteryStatusReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the F/W update for a smart RC is in progress.
        /// </summary>
        private global::Interop.Bluetooth.BtHidSmartRcFwUpdateStatusCb _BtHidSmartRcFwUpdateStatusCb;
        private event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> _BtHidSmartRcFwUpdateStatusRequest;
        /// <summary>
        /// Reports firmware update progress for a smart remote. Subscribers follow the same
        /// single-registration rule as the other events.
        /// </summary>
        internal event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> BtHidSmartRcFwUpdateStatusEvent
        {
            add
            {
                if (_BtHidSmartRcFwUpdateStatusRequest == null)
                {
                    RegisterBtHidSmartRcFwUpdateStatusCb();
                }
                _BtHidSmartRcFwUpdateStatusRequest += value;
            }
            remove
            {
                _BtHidSmartRcFwUpdateStatusRequest -= value;
                if (_BtHidSmartRcFwUpdateStatusRequest == null)
                {
                    UnregisterBtHidSmartRcFwUpdateStatusCb();
                }
            }
        }
        public void RegisterBtHidSmartRcFwUpdateStatusCb()
        {
            // Unlike most registrations here, the callback is an anonymous delegate built on each
            // call. It reads the instance's subscriber list when native code fires, so it reaches
            // whoever is subscribed at that moment. The result code and the progress byte are
            // forwarded unchanged.
            _BtHidSmartRcFwUpdateStatusCb = delegate (int result, byte progress, IntPtr user_data)
            {
                if (_BtHidSmartRcFwUpdateStatusRequest != null)
                {
                    _BtHidSmartRcFwUpdateStatusRequest(null, new BtHidSmartRcFwUpdateStatusEventArgs(result, progress));
                }
            };
            // Because the delegate is created inline, this field is the only reference keeping it
            // alive once native code holds it.
            var ret = BtHidSetSmartRcFwUpdateStatusCb(_BtHidSmartRcFwUpdateStatusCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidSmartRcFwUpdateStatusCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidSmartRcFwUpdateStatusCb()
        {
            // This unsets the firmware-status callback. The anonymous delegate stays in its field
            // afterwards.
            var ret = BtHidUnsetSmartRcFwUpdateStatusCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSmartRcFwUpdateStatusCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the MBR button event is received.
        /// </summary>
        private global::Interop.Bluetooth.BtHidMbrReturnReceiveCb _BtHidMbrReturnReceiveCb;
        private event EventHandler<BtHidMbrReturnReceiveEventArgs> _BtHidMbrReturnReceiveRequest;
        /// <summary>
        /// Reports MBR button events. The native callback is installed and removed by the accessors
        /// under the usual first-subscriber and last-subscriber checks.
        /// </summary>
        internal event EventHandler<BtHidMbrReturnReceiveEventArgs> BtHidMbrReturnReceiveEvent
        {
            add
            {
                if (_BtHidMbrReturnReceiveRequest == null)
                {
                    RegisterBtHidMbrReturnReceiveCb();
                }
                _BtHidMbrReturnReceiveRequest += value;
            }
            remove
            {
                _BtHidMbrReturnReceiveRequest -= value;
                if (_BtHidMbrReturnReceiveRequest == null)
                {
                    UnregisterBtHidMbrReturnReceiveCb();
                }
            }
        }
        /// <summary>
        /// The MBR return struct is passed by reference into the event args. The user-data pointer
        /// is ignored.
        /// </summary>
        private void _BtHidMbrReturnReceiveCbCallback(ref BtHidMbrReturnStruct mbr_return, IntPtr user_data)
        {
            if (_BtHidMbrReturnReceiveRequest != null)
            {
                _BtHidMbrReturnReceiveRequest(null, new BtHidMbrReturnReceiveEventArgs(mbr_return));
            }
        }
        public void RegisterBtHidMbrReturnReceiveCb()
        {
            _BtHidMbrReturnReceiveCb = _BtHidMbrReturnReceiveCbCallback;

            // The native call happens only after the delegate is stored.
            var ret = BtHidSetMbrReturnReceiveCb(_BtHidMbrReturnReceiveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidMbrReturnReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidMbrReturnReceiveCb()
        {
            // A failure is logged under the same tag as registration failures, with the method
            // name included so the two can be told apart.
            var ret = BtHidUnsetMbrReturnReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidMbrReturnReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the smart RC sensor data is received.
        /// </summary>
        private global::Interop.Bluetooth.BtHidSensorDataReceiveCb _BtHidSensorDataReceiveCb;
        private event EventHandler<BtHidSensorDataReceiveEventArgs> _BtHidSensorDataReceiveRequest;
        /// <summary>
        /// Reports smart remote sensor data. Sensor data may arrive often, and all subscribers
        /// share this one native callback.
        /// </summary>
        internal event EventHandler<BtHidSensorDataReceiveEventArgs> BtHidSensorDataReceiveEvent
        {
            add
            {
                if (_BtHidSensorDataReceiveRequest == null)
                {
                    RegisterBtHidSensorDataReceiveCb();
                }
                _BtHidSensorDataReceiveRequest += value;
            }
            remove
            {
                _BtHidSensorDataReceiveRequest -= value;
                if (_BtHidSensorDataReceiveRequest == null)
                {
                    UnregisterBtHidSensorDataReceiveCb();
                }
            }
        }
        /// <summary>
        /// Forwards the sensor data struct to each subscriber with a null sender. It returns at
        /// once when the list is empty.
        /// </summary>
        private void _BtHidSensorDataReceiveCbCallback(ref SmartRcSensorDataStruct sensor_data, IntPtr user_data)
        {
            if (_BtHidSensorDataReceiveRequest != null)
            {
                _BtHidSensorDataReceiveRequest(null, new BtHidSensorDataReceiveEventArgs(sensor_data));
            }
        }
        public void RegisterBtHidSensorDataReceiveCb()
        {
            _BtHidSensorDataReceiveCb = _BtHidSensorDataReceiveCbCallback;
            // This registers the sensor data callback and throws through the factory if the native
            // layer rejects it.
            var ret = BtHidSetSensorDataReceiveCb(_BtHidSensorDataReceiveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidSensorDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidSensorDataReceiveCb()
        {
            // The native unsetter takes no arguments, so it removes whatever sensor callback is
            // currently installed.
            var ret = BtHidUnsetSensorDataReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSensorDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the smart RC command process status is changed.
        /// </summary>
        private global::Interop.Bluetooth.BtHidNotifySmartRcSendCmdStatusCb _BtHidNotifySmartRcSendCmdStatusCb;
        private event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs> _BtHidNotifySmartRcSendCmdStatusRequest;
        /// <summary>
        /// Reports the status of commands sent to the smart remote. It follows the same add and
        /// remove rule as the other events.
        /// </summary>
        internal event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs> BtHidNotifySmartRcSendCmdStatusEvent
        {
            add
            {
                if (_BtHidNotifySmartRcSendCmdStatusRequest == null)
                {
                    RegisterBtHidNotifySmartRcSendCmdStatusCb();
                }
                _BtHidNotifySmartRcSendCmdStatusRequest += value;
            }
            remove
            {
                _BtHidNotifySmartRcSendCmdStatusRequest -= value;
                if (_BtHidNotifySmartRcSendCmdStatusRequest == null)
                {
                    UnregisterBtHidNotifySmartRcSendCmdStatusCb();
                }
            }
        }
        public void RegisterBtHidNotifySmartRcSendCmdStatusCb()
        {
            // This is also an anonymous delegate. Only the integer result reaches the event args,
            // and the user-data pointer is ignored.
            _BtHidNotifySmartRcSendCmdStatusCb = delegate (int result, IntPtr user_data)
            {
                                if (_BtHidNotifySmartRcSendCmdStatusRequest != null)
                {
                    _BtHidNotifySmartRcSendCmdStatusRequest(null, new BtHidNotifySmartRcSendCmdStatusEventArgs( result));
                }
            };

            // The anonymous delegate is passed through its field, so it stays reachable after this
            // method returns.
            var ret = BtHidSetSmartRcSendCmdStatusCb(_BtHidNotifySmartRcSendCmdStatusCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidNotifySmartRcSendCmdStatusCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidNotifySmartRcSendCmdStatusCb()
        {
            // This removes the command-status callback. The stored delegate is left in place.
            var ret = BtHidUnsetSmartRcSendCmdStatusCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidNotifySmartRcSendCmdStatusCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the smart RC tput mode of voice data streaming is changed.
        /// </summary>
        private global::Interop.Bluetooth.BtHidSmartRcTputModeCb _BtHidSmartRcTputModeCb;
        private event EventHandler<BtHidSmartRcTputModeEventArgs> _BtHidSmartRcTputModeRequest;
        /// <summary>
        /// The accessors call the RequestCb-suffixed methods, which install the throughput mode
        /// callback below.
        /// </summary>
        internal event EventHandler<BtHidSmartRcTputModeEventArgs> BtHidSmartRcTputModeEvent
        {
            add
            {
                if (_BtHidSmartRcTputModeRequest == null)
                {
                    RegisterBtHidSmartRcTputModeRequestCb();
                }
                _BtHidSmartRcTputModeRequest += value;
            }
            remove
            {
                _BtHidSmartRcTputModeRequest -= value;
                if (_BtHidSmartRcTputModeRequest == null)
                {
                    UnregisterBtHidSmartRcTputModeRequestCb();
                }
            }
        }
        /// <summary>
        /// The throughput data struct is passed by reference into the event args and raised with a
        /// null sender.
        /// </summary>
        private void _BtHidSmartRcTputModeCbCallback(ref SmartRcThroughputDataStruct tput_data, IntPtr user_data)
        {
            if (_BtHidSmartRcTputModeRequest != null)
            {
                _BtHidSmartRcTputModeRequest(null, new BtHidSmartRcTputModeEventArgs(tput_data));
            }
        }
        public void RegisterBtHidSmartRcTputModeRequestCb()
        {
            _BtHidSmartRcTputModeCb = _BtHidSmartRcTputModeCbCallback;
            // This stores the delegate and hands it to the native throughput setter with
            // IntPtr.Zero user data.
            var ret = BtHidSetSmartRcTputModeCb(_BtHidSmartRcTputModeCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set RegisterBtHidSmartRcTputModeRequestCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidSmartRcTputModeRequestCb()
        {
            // This unsets the throughput callback. Failure raises through the factory after
            // logging.
            var ret = BtHidUnsetSmartRcTputModeCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSmartRcTputModeRequestCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the far field voice data is received.
        /// </summary>
        private global::Interop.Bluetooth.BtHidFarFieldVoiceDataRecieveCb _BtHidFarFieldVoiceDataRecieveCb;
        private event EventHandler<BtHidFarFieldVoiceDataReceiveCbEventArgs> _BtHidFarFieldVoiceDataReceiveCbRequest;
        /// <summary>
        /// The delegate type and dispatcher use the spelling Recieve, while the event uses Receive.
        /// They refer to the same far-field voice notification.
        /// </summary>
        internal event EventHandler<BtHidFarFieldVoiceDataReceiveCbEventArgs> BtHidFarFieldVoiceDataReceiveCbEvent
        {
            add
            {
                if (_BtHidFarFieldVoiceDataReceiveCbRequest == null)
                {
                    RegisterBtHidFarFieldVoiceDataReceiveCb();
                }
                _BtHidFarFieldVoiceDataReceiveCbRequest += value;
            }
            remove
            {
                _BtHidFarFieldVoiceDataReceiveCbRequest -= value;
                if (_BtHidFarFieldVoiceDataReceiveCbRequest == null)
                {
                    UnregisterBtHidFarFieldVoiceDataReceiveCb();
                }
            }
        }
        /// <summary>
        /// The far-field voice data struct, named callback here, is handed to the event args. The
        /// user-data pointer is ignored.
        /// </summary>
        private void _BtHidFarFieldVoiceDataRecieveCbCallback(ref BTHidFarFieldVoiceDataStruct callback, IntPtr UserData)
        {
            if (_BtHidFarFieldVoiceDataReceiveCbRequest != null)
            {
                _BtHidFarFieldVoiceDataReceiveCbRequest(null, new BtHidFarFieldVoiceDataReceiveCbEventArgs(callback));
            }
        }
        public void RegisterBtHidFarFieldVoiceDataReceiveCb()
        {

            _BtHidFarFieldVoiceDataRecieveCb = _BtHidFarFieldVoiceDataRecieveCbCallback;
            // The delegate is kept in its field while native code may call it.
            var ret = BtHidSetFarFieldVoiceDataReceiveCb(_BtHidFarFieldVoiceDataRecieveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                // This log line names the native setter rather than this method.
                Tizen.Log.Error("BTCSAPI", "Failed to set BtHidSetFarFieldVoiceDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidFarFieldVoiceDataReceiveCb()
        {
            // This removes the far-field voice callback. Its failure log likewise quotes the
            // native unsetter name.
            var ret = BtHidUnsetFarFieldVoiceDataReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset BtHidUnsetFarFieldVoiceDataReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Notifies when the BLE voice info received.
        /// </summary>
        private global::Interop.Bluetooth.BtHidBleVoiceInfoRecieveCb _BtHidBleVoiceInfoRecieveCb;
        private event EventHandler<BtHidBleVoiceInfoReceiveCbEventArgs> _BtHidBleVoiceInfoReceiveCbRequest;
        /// <summary>
        /// Reports BLE voice info. It uses the same registration rule as the other events.
        /// </summary>
        internal event EventHandler<BtHidBleVoiceInfoReceiveCbEventArgs> BtHidBleVoiceInfoReceiveCbEvent
        {
            add
            {
                if (_BtHidBleVoiceInfoReceiveCbRequest == null)
                {
                    RegisterBtHidBleVoiceInfoReceiveCb();
                }
                _BtHidBleVoiceInfoReceiveCbRequest += value;
            }
            remove
            {
                _BtHidBleVoiceInfoReceiveCbRequest -= value;
                if (_BtHidBleVoiceInfoReceiveCbRequest == null)
                {
                    UnregisterBtHidBleVoiceInfoReceiveCb();
                }
            }
        }
        /// <summary>
        /// The BLE voice info struct is forwarded to each subscriber through the event args with a
        /// null sender.
        /// </summary>
        private void _BtHidBleVoiceInfoRecieveCbCallback(ref BTHidBleVoiceInfoStruct callback, IntPtr UserData)
        {
            if (_BtHidBleVoiceInfoReceiveCbRequest != null)
            {
                _BtHidBleVoiceInfoReceiveCbRequest(null, new BtHidBleVoiceInfoReceiveCbEventArgs(callback));
            }
        }
        public void RegisterBtHidBleVoiceInfoReceiveCb()
        {
            _BtHidBleVoiceInfoRecieveCb = _BtHidBleVoiceInfoRecieveCbCallback;
            // This stores the delegate, then calls the native setter. A non-None result is logged
            // and passed to the factory.
            var ret = BtHidSetBleVoiceInfoReceiveCb(_BtHidBleVoiceInfoRecieveCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to set BtHidSetBleVoiceInfoReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        public static void UnregisterBtHidBleVoiceInfoReceiveCb()
        {
            // This unsets the BLE voice info callback. The failure log names the native call.
            var ret = BtHidUnsetBleVoiceInfoReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Tizen.Log.Error("BTCSAPI", "Failed to unset BtHidUnsetBleVoiceInfoReceiveCb, Error - " + ((BluetoothError)ret).ToString());
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        #endregion Hid_Callback_Registration_API

        #region Hid_Methods_API
        /// <summary>
        /// Used to start sending voice data.
        /// </summary>
        internal int BtHidRcStartSendingVoice(string remote_address)
        {
            // Forwards the address string to the native call and returns its int result unchanged.
            // Unlike the registration methods, nothing is logged or thrown here, so callers must
            // compare the result with BluetoothError.None themselves.
            return global::Interop.Bluetooth.BtHidRcStartSendingVoice(remote_address);
        }

        /// <summary>
        /// Used to extend sending voice data.
        /// </summary>
        internal int BtHidRcExtendSendingVoice(string remote_address)
        {
            // Behaves the same way as the start call: the native int result comes back as-is, with
            // no logging or exception.
            return global::Interop.Bluetooth.BtHidRcExtendSendingVoice(remote_address);
        }
        #endregion Hid_Methods_API

        #region Dispose
        /// <summary>
        /// Set once by Dispose(bool). Later calls return early, so the disposal steps run at most
        /// once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Private, so the static field initializer holds the only instance of this class.
        /// </summary>
        private BluetoothProductHidImpl()
        {
        }

        /// <summary>
        /// The finalizer passes false, which skips the branch meant for managed resources.
        /// </summary>
        ~BluetoothProductHidImpl()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit dispose keeps the finalizer from running
            // the same path a second time.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposed)
                return;

            // Disposal does not touch native registrations or subscriber lists. Those are removed
            // only through the event remove accessors or the Unregister methods.
            if (disposing)
            {
            }

            disposed = true;
        }
        #endregion
    }
}
