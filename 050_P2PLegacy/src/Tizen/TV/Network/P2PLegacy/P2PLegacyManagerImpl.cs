/*
 * Implements the P2P legacy operations as a lazily created singleton that wraps each native call
 * in the same checks. Most members first require Globals.IsP2PLegacyInitialize, which Initialize
 * sets true and the constructor, DeInitialize and the finalizer set false. They then cast the
 * native int result to P2PLegacyError and throw through P2PLegacyErrorFactory on anything but
 * None. Asynchronous results arrive on native callbacks held in fields, which raise the matching
 * managed event with a null sender. String getters copy the native buffer and then free it. The
 * state-changed native callback is registered only while at least one managed handler exists.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Network.P2PLegacy;

namespace Tizen.TV.Network.P2PLegacy
{
    internal class P2PLegacyManagerImpl : IDisposable
    {
        /// <summary>
        /// These fields keep the delegates passed to native code reachable. A delegate referenced
        /// only by native code may be collected, and the native side could then call a collected
        /// delegate.
        /// </summary>
        private Interop.P2PLegacy.P2PLegacyActivationCallback _activationCallback = null;
        private Interop.P2PLegacy.P2PLegacyStateChangedCallback _stateChangedCallback = null;
        private Interop.P2PLegacy.P2PLegacyConnectedCallback _connctedCallback = null;

        /// <summary>
        /// Created on first access through Instance and never reassigned afterwards.
        /// </summary>
        private static P2PLegacyManagerImpl _instance = null;
        private event EventHandler<ActivationEventArgs> _activationResultEvent;
        private event EventHandler<StateChangedEventArgs> _stateChangedEvent;
        private event EventHandler<ConnectedEventArgs> _connectedEvent;
        /// <summary>
        /// Adding or removing handlers here needs no initialization and makes no native call;
        /// Activate sets up the native activation callback instead.
        /// </summary>
        internal event EventHandler<ActivationEventArgs> ActivationResultEvent
        {
            add
            {
                _activationResultEvent += value;
            }
            remove
            {
                _activationResultEvent -= value;
            }
        }

        internal event EventHandler<StateChangedEventArgs> StateChangedEvent
        {
            // The native callback is registered before the handler is stored, so if registration
            // throws, the handler is not added and the next add retries. Example: adding A
            // registers natively and stores A; adding B only appends, because the list is no
            // longer null.
            add
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();
                if (null == _stateChangedEvent)
                {
                    RegisterStateChangedEvent();
                }
                _stateChangedEvent += value;
            }
            remove
            {
                // The check also runs on remove, so removing a handler while uninitialized throws
                // NotSupportedException and leaves the handler in place.
                ThrowExceptionWhenP2PLegacyNotInitialized();
                // The handler is removed before the null test, so removing the last one sees an
                // empty list and unsets the native callback. Removing from an already empty list
                // also reaches the unset call.
                _stateChangedEvent -= value;
                if (null == _stateChangedEvent)
                {
                    UnRegisterStateChangedEvent();
                }
            }
        }

        /// <summary>
        /// Like ActivationResultEvent, this needs no initialization; Connect installs the native
        /// callback that raises it.
        /// </summary>
        internal event EventHandler<ConnectedEventArgs> ConnectedEvent
        {
            add
            {
                _connectedEvent += value;
            }
            remove
            {
                _connectedEvent -= value;
            }
        }

        /// <summary>
        /// Creates the single instance on first use. Because the constructor clears
        /// Globals.IsP2PLegacyInitialize, the flag starts false.
        /// </summary>
        internal static P2PLegacyManagerImpl Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new P2PLegacyManagerImpl();
                }
                return _instance;
            }
        }
        private bool _disposed = false;

        private P2PLegacyManagerImpl()
        {
            Globals.IsP2PLegacyInitialize = false;
        }

        /// <summary>
        /// Finalization clears the shared flag, so guarded members throw afterwards until
        /// Initialize runs again.
        /// </summary>
        ~P2PLegacyManagerImpl()
        {
            Globals.IsP2PLegacyInitialize = false;
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets _disposed; repeated calls return at the first check.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        internal void Initialize()
        {
            // A second Initialize throws InvalidOperationException with "Already Done" before
            // reaching the native initialize, because the factory never returns.
            if (Globals.IsP2PLegacyInitialize)
            {
                Log.Info(Globals.LogTag, "Already Initialized");
                P2PLegacyErrorFactory.ThrowP2PLegacyException(P2PLegacyError.AlreadyDone);
            }

            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_initialize();

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to initialize P2PLegacy, Error -  ");

            // Set only after the native call succeeds. On failure the exception leaves the flag
            // false, so Initialize can be retried.
            Globals.IsP2PLegacyInitialize = true;
        }

        internal void DeInitialize()
        {
            ThrowExceptionWhenP2PLegacyNotInitialized();

            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_deinitialize();

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to deinitialize P2PLegacy, Error -  ");

            // If native deinitialize fails, the exception skips this line and the flag stays true.
            Globals.IsP2PLegacyInitialize = false;
        }

        internal void Activate()
        {
            ThrowExceptionWhenP2PLegacyNotInitialized();
            // Replaces any earlier activation delegate. The callback reads _activationResultEvent
            // when it fires, so handlers added after Activate but before the result still receive
            // it, and with no handlers the result is dropped.
            _activationCallback = (result, userData) =>
            {
                if (null != _activationResultEvent)
                {
                    // The native result is cast without validation: -110 becomes
                    // ConnectionTimeOut, 0 becomes None, and an unnamed value stays as its number.
                    P2PLegacyError activationError = (P2PLegacyError)result;
                    _activationResultEvent.Invoke(null, new ActivationEventArgs(activationError));
                }
            };
            // A zero return only means the request was accepted; the outcome arrives later as
            // ActivationEventArgs.Error.
            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_activate(_activationCallback, IntPtr.Zero);

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to activate P2PLegacy service, Error - ");
        }

        internal void Deactivate()
        {
            ThrowExceptionWhenP2PLegacyNotInitialized();

            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_deactivate();

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to deactivate P2PLegacy service, Error - ");
        }

        internal P2PLegacyState State
        {
            get
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();

                int state;

                P2PLegacyError ret = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_get_status(out state);

                ThrowExceptionWhenP2PLegacyInteropFailed(ret, $"Failed to get P2PLegacyState Error - ");

                // The native int is cast straight to P2PLegacyState: for example, 4 reads as
                // Activated and 10 as IPAssigned, while values outside the enum come back as
                // unnamed numbers.
                return (P2PLegacyState)state;
            }
        }

        internal string MacAddress
        {
            get
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();
                IntPtr mac;

                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_get_mac(out mac);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to get mac address Error - ");
                // The failure check runs before this line, so on error nothing is read or freed.
                // On success the string is copied into managed memory first and the native buffer
                // is freed after, because reading after free would touch released memory.
                var macAddress = Marshal.PtrToStringAuto(mac);
                Interop.Libc.free(mac);
                return macAddress;
            }
        }

        internal string IP
        {
            get
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();
                IntPtr ip;

                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_get_ip(out ip);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to get ip Error - ");

                // Same copy-then-free order as MacAddress.
                var address = Marshal.PtrToStringAuto(ip);
                Interop.Libc.free(ip);
                return address;
            }
        }

        internal string SubnetMask
        {
            get
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();
                // The local is named gateway but holds the subnet mask string returned by
                // p2p_legacy_get_subnet_mask.
                IntPtr gateway;

                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_get_subnet_mask(out gateway);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to get subnetmask Error - ");

                var address = Marshal.PtrToStringAuto(gateway);
                Interop.Libc.free(gateway);
                return address;
            }
        }

        internal string Gateway
        {
            get
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();
                IntPtr gateway;

                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_get_gateway(out gateway);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to get gateway Error - ");

                var address = Marshal.PtrToStringAuto(gateway);
                Interop.Libc.free(gateway);
                return address;
            }
        }

        internal void Connect()
        {
            ThrowExceptionWhenP2PLegacyNotInitialized();

            // Like Activate, the delegate is stored in a field so it stays reachable while native
            // code holds it. The result code is cast to P2PLegacyError and raised with a null
            // sender; with no handlers it is dropped.
            _connctedCallback = (result, userData) =>
            {
                if (null != _connectedEvent)
                {
                    P2PLegacyError connectionError = (P2PLegacyError)result;
                    _connectedEvent.Invoke(null, new ConnectedEventArgs(connectionError));
                }
            };
            // Success here only means the connect request was accepted; the connection result
            // comes through ConnectedEvent.
            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_connect(_connctedCallback, IntPtr.Zero);

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to P2PLegacy connect, Error - ");
        }

        internal string ConnectedAP
        {
            get
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();

                IntPtr group_owner;

                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_get_connected_ap(out group_owner);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to get gateway Error - ");

                // Copies the connected access point name out of native memory before freeing the
                // native buffer.
                var apName = Marshal.PtrToStringAuto(group_owner);
                Interop.Libc.free(group_owner);
                return apName;
            }
        }

        internal void Disconnect()
        {
            ThrowExceptionWhenP2PLegacyNotInitialized();

            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_disconnect();

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to P2PLegacy disconnect, Error - ");
        }

        internal void InitAP()
        {
            ThrowExceptionWhenP2PLegacyNotInitialized();

            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_init_ap();

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to init AP, Error - ");
        }

        internal void DeinitAP()
        {
            ThrowExceptionWhenP2PLegacyNotInitialized();

            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_deinit_ap();

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to deinit AP, Error - ");
        }

        internal string SSID
        {
            set
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();

                // The managed string is marshalled by the runtime for the call only; nothing is
                // returned, so nothing needs freeing.
                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_set_ssid(value);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to set ssid, Error - ");
            }
        }

        internal string Passphrase
        {
            set
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();

                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_set_passphrase(value);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to set passphrase, Error - ");
            }
        }

        internal P2PLegacySecurityType SecurityType
        {
            set
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();

                // The enum crosses as its int value, so TypeWpaPsk is passed as 2.
                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_set_security_type(value);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to set security type, Error - ");
            }
        }

        internal int Frequency
        {
            set
            {
                ThrowExceptionWhenP2PLegacyNotInitialized();

                // No range check is made here; the int reaches native code unchanged, and a
                // rejecting return throws.
                P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_set_frequency(value);

                ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to set frequency, Error - ");
            }
        }

        /// <summary>
        /// Logs the message with the error's ToString appended, then throws. Example: a return of
        /// -16 logs "Error - ResourceBusy" and throws InvalidOperationException("Resource Busy");
        /// an unnamed code such as -5 logs "-5" and throws with "UnhandledException".
        /// </summary>
        private void ThrowExceptionWhenP2PLegacyInteropFailed(P2PLegacyError error, string msg = " ")
        {
            if (P2PLegacyError.None != error)
            {
                Log.Error(Globals.LogTag, msg + error.ToString());
                P2PLegacyErrorFactory.ThrowP2PLegacyException(error);
            }
        }

        /// <summary>
        /// The guard used before nearly every native call. It throws NotSupportedException because
        /// the factory maps NotInitialized to that type.
        /// </summary>
        private void ThrowExceptionWhenP2PLegacyNotInitialized()
        {
            if (!Globals.IsP2PLegacyInitialize)
            {
                Log.Error(Globals.LogTag, "P2PLegacy not Initialized");
                P2PLegacyErrorFactory.ThrowP2PLegacyException(P2PLegacyError.NotInitialized);
            }
        }

        private void RegisterStateChangedEvent()
        {
            // Rebuilt on each registration. It checks _stateChangedEvent when it fires, so a
            // callback that arrives after the last handler was removed raises nothing.
            _stateChangedCallback = (stateInfo, userData) =>
            {
                if (null != _stateChangedEvent)
                {
                    // The native int is treated as a state here, not as an error code.
                    P2PLegacyState state = (P2PLegacyState)stateInfo;
                    _stateChangedEvent.Invoke(null, new StateChangedEventArgs(state));
                }
            };
            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_set_state_changed_cb(_stateChangedCallback, IntPtr.Zero);

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to set P2PLegacy state changed callback, Error - ");
        }

        private void UnRegisterStateChangedEvent()
        {
            // Called only from the StateChangedEvent remove accessor once the handler list is
            // empty. If it throws, the handler is already removed, so the next add registers
            // again.
            P2PLegacyError error = (P2PLegacyError)Interop.P2PLegacy.p2p_legacy_unset_state_changed_cb();

            ThrowExceptionWhenP2PLegacyInteropFailed(error, $"Failed to unset P2PLegacy state changed callback, Error - ");
        }
    }
}
