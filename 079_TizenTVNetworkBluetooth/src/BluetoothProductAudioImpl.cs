/*
 * Connects managed event subscribers to native Bluetooth audio callbacks and passes audio calls
 * straight to the interop layer, through one shared instance. Each event keeps a private multicast
 * delegate and registers its native callback only when the first handler is added, then unsets it
 * when the last handler is removed. Native callbacks copy or marshal their arguments into
 * event-args objects and raise the private event with a null sender. The wrapper methods return
 * raw native error codes, so callers must check them and map failures to exceptions. The
 * constructor records Bluetooth's enabled state in `Globals.IsInitialize`, and the finalizer
 * clears it.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Product Audio APIs
    /// </summary>
    /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
    /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
    internal class BluetoothProductAudioImpl : IDisposable
    {
        /// <summary>
        /// Native callback delegates are kept in fields so they stay reachable while native code
        /// holds a pointer to them; a delegate stored only in a local could be garbage-collected
        /// while it is still registered.
        /// </summary>
        private Interop.Bluetooth.A2DPSinkConnectionStateChangedCallback _A2DPConnStateChnagedCallback;
        private Interop.Bluetooth.A2DPSinkAudioStateChangedCallback _A2DPAudioStateChnagedCallback;
        private Interop.Bluetooth.AudioDataReceiveCallback _AudioDataReceiveCallback;
        private Interop.Bluetooth.BtAudioScoStateChangedCb _BtAudioScoStateChangedCb;

        /// <summary>
        /// Private backing events; a null value means no handler is attached and no native callback
        /// should be registered.
        /// </summary>
        private event EventHandler<A2DPSinkConnStateChangedEventArgs> _A2DPSinkConnState;
        private event EventHandler<A2DPSinkAudioStateChangedEventArgs> _A2DPSinkAudioState;
        private event EventHandler<AudioDataReceiveEventArgs> _AudioData;
        private event EventHandler<BtAudioScoStateChangedCbEventArgs> _AudioScoState;

        /// <summary>
        /// Runs on the native audio-data callback and raises the event only if at least one handler
        /// is attached.
        /// </summary>
        private void OnAudioDataReceived(ref A2DPAudioDataStruct audioData, IntPtr user_data)
        {
            if (_AudioData != null)
            {
                // Assigning the struct copies it, so the event args hold their own value rather
                // than the memory behind the native ref parameter.
                A2DPAudioDataStruct stAudioData = audioData;
                _AudioData(null, new AudioDataReceiveEventArgs(stAudioData));
            }
        }

        internal event EventHandler<AudioDataReceiveEventArgs> AudioData
        {
            add
            {
                // Registration runs before the handler is added. If registration throws, `value`
                // is never attached, and the next add tries to register again.
                if (_AudioData == null)
                {
                    // This is the first handler being attached, so register the callback event here
                    RegisterAudioDataReceiveCBEvent();
                }
                _AudioData += value;
            }
            remove
            {
                // Unregistering depends only on the delegate being null afterwards. Removing a
                // handler when none are attached still leaves null, so the native unset call runs
                // anyway.
                _AudioData -= value;
                if (_AudioData == null)
                {
                    // The last handler was removed, so unregister the callback event here
                    UnregisterAudioDataReceiveCBEvent();
                }
            }
        }

        private void RegisterAudioDataReceiveCBEvent()
        {
            // The method-group delegate is stored in the field first so it stays referenced for as
            // long as the native side keeps it.
            _AudioDataReceiveCallback = OnAudioDataReceived;
            int ret = Interop.Bluetooth.SetAudioDataReceiveCallback(_AudioDataReceiveCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set Audio Data Receive callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Called once the last handler is gone; a non-success native code is logged and turned
        /// into a Bluetooth exception.
        /// </summary>
        private void UnregisterAudioDataReceiveCBEvent()
        {
            int ret = Interop.Bluetooth.UnsetAudioDataReceiveCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset Audio Data Receive callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        internal event EventHandler<A2DPSinkAudioStateChangedEventArgs> A2DPSinkAudioState
        {
            add
            {
                if (_A2DPSinkAudioState == null)
                {
                    RegisterA2DPAudioStateChangedEvent();
                }
                _A2DPSinkAudioState += value;
            }
            remove
            {
                _A2DPSinkAudioState -= value;
                if (_A2DPSinkAudioState == null)
                {
                    UnregisterA2DPAudioStateChangedEvent();
                }
            }
        }

        private void RegisterA2DPAudioStateChangedEvent()
        {
            // The lambda reads `_A2DPSinkAudioState` when the callback fires, not when it is
            // created, so handlers added later are also invoked.
            _A2DPAudioStateChnagedCallback = (A2DPSinkAudioState audioState, IntPtr remoteAddress, IntPtr audioInfo, IntPtr user_data) =>
            {
                if (_A2DPSinkAudioState != null)
                {
                    A2DPSinkAudioState _audioState = audioState;
                    IntPtr _remoteAddress = remoteAddress;
                    A2DPSinkAudioInfoStruct _audioInfo;
                    // A null native audio-info pointer does not stop the event; handlers receive a
                    // default-valued struct and the error is logged.
                    if (audioInfo == IntPtr.Zero)
                    {
                        Log.Error("BTCSAPI", "IntPtr is null");
                        _audioInfo = default(A2DPSinkAudioInfoStruct);
                    }
                    else
                        _audioInfo = (A2DPSinkAudioInfoStruct)Marshal.PtrToStructure(audioInfo, typeof(A2DPSinkAudioInfoStruct));
                    // The remote address is passed on as the raw native pointer without
                    // conversion, so handlers get it as-is.
                    _A2DPSinkAudioState(null, new A2DPSinkAudioStateChangedEventArgs(_audioState, _remoteAddress, _audioInfo));
                }
            };
            // `IntPtr.Zero` is passed as the user data, which is why the lambda ignores its own
            // `user_data` argument.
            int ret = Interop.Bluetooth.SetA2DPSinkAudioStateChangedCallback(_A2DPAudioStateChnagedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set A2DP Sink Audio State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        private void UnregisterA2DPAudioStateChangedEvent()
        {
            int ret = Interop.Bluetooth.UnsetA2DPSinkAudioStateChangedCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset A2DP Sink Audio State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        internal event EventHandler<A2DPSinkConnStateChangedEventArgs> A2DPSinkConnState
        {
            add
            {
                if (_A2DPSinkConnState == null)
                {
                    RegisterA2DPConnStateChangedEvent();
                }
                _A2DPSinkConnState += value;
            }
            remove
            {
                _A2DPSinkConnState -= value;
                if (_A2DPSinkConnState == null)
                {
                    UnregisterA2DPConnStateChangedEvent();
                }
            }
        }

        private void RegisterA2DPConnStateChangedEvent()
        {
            // Forwards the result code, the connected flag and the raw remote-address pointer to
            // handlers unchanged, with a null sender.
            _A2DPConnStateChnagedCallback = (int result, bool connected, IntPtr remoteAddress, IntPtr user_data) =>
            {
                if (_A2DPSinkConnState != null)
                {
                    int _result = result;
                    bool _connected = connected;
                    IntPtr _remotAddress = remoteAddress;
                    _A2DPSinkConnState(null, new A2DPSinkConnStateChangedEventArgs(_result, _connected, _remotAddress));
                }
            };
            int ret = Interop.Bluetooth.SetA2DPSinkConnectionStateChangedCallback(_A2DPConnStateChnagedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set A2DP Sink Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        private void UnregisterA2DPConnStateChangedEvent()
        {
            int ret = Interop.Bluetooth.UnsetA2DPSinkConnectionStateChangedCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset A2DP Sink Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Follows the same first-add register and last-remove unregister pattern as the other
        /// events, using the SCO callback pair.
        /// </summary>
        internal event EventHandler<BtAudioScoStateChangedCbEventArgs> AudioScoState
        {
            add
            {
                if (_AudioScoState == null)
                {
                    RegisterBtAudioScoStateChangedCb();
                }
                _AudioScoState += value;
            }
            remove
            {
                _AudioScoState -= value;
                if (_AudioScoState == null)
                {
                    UnregisterABtAudioScoStateChangedCb();
                }
            }
        }

        private void RegisterBtAudioScoStateChangedCb()
        {
            // Passes the native result code and the opened flag into
            // `BtAudioScoStateChangedCbEventArgs`; no pointer marshalling is needed for this
            // callback.
            _BtAudioScoStateChangedCb = (int result, bool opened, IntPtr user_data) =>
            {
                if (_AudioScoState != null)
                {
                    int _result = result;
                    bool _opened = opened;
                    _AudioScoState(null, new BtAudioScoStateChangedCbEventArgs(_result, _opened));
                }
            };
            int ret = Interop.Bluetooth.BtAudioSetScoStateChangedCb(_BtAudioScoStateChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to set SCO Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        private void UnregisterABtAudioScoStateChangedCb()
        {
            int ret = Interop.Bluetooth.BtAudioUnsetScoStateChangedCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error("BTCSAPI", "Failed to unset SCO Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// This wrapper and the ones below do no checks of their own and return the native code
        /// unchanged. The public facade checks that Bluetooth is enabled first and throws when the
        /// result is not `ErrorNone`.
        /// </summary>
        internal int BtAudioSelectRole(BTAudioRoleType eBTAudioRoleType)
        {
            return Interop.Bluetooth.BtAudioSelectRole(eBTAudioRoleType);
        }

        internal int BtAudioSelectStream(BTAudioStreamType eBTAudioStreamType)
        {
            return Interop.Bluetooth.BtAudioSelectStream(eBTAudioStreamType);
        }

        internal int BtAudioSrcProfileInit(string serviceName, string providerName)
        {
            return Interop.Bluetooth.BtAudioSrcProfileInit(serviceName, providerName);
        }

        internal int BtAudioStartStreaming()
        {
            return Interop.Bluetooth.BtAudioStartStreaming();
        }

        internal int BtAudioStopStreaming()
        {
            return Interop.Bluetooth.BtAudioStopStreaming();
        }

        internal int BtAudioGetConnectedInfo(bt_audio_type_e type, ref BTAudioConnectInfoStruct device_info)
        {
            return Interop.Bluetooth.BtAudioGetConnectedInfo(type, ref device_info);
        }

        /// <summary>
        /// The struct is passed by value, so the caller's copy of `device_info` is not updated by
        /// this call.
        /// </summary>
        internal int BtAudioFreeConnectedInfo(BTAudioConnectInfoStruct device_info)
        {
            return Interop.Bluetooth.BtAudioFreeConnectedInfo(device_info);
        }

        /// <summary>
        /// `opened` is written through the ref only by the native call; if that call fails, the
        /// caller's value may be left as it was.
        /// </summary>
        internal int BtAudioisScoOpened(ref bool opened)
        {
            return Interop.Bluetooth.BtAudioisScoOpened(ref opened);
        }

        /// <summary>
        /// Returns the `Globals.IsInitialize` flag rather than querying the adapter, so the value
        /// reflects what the constructor recorded unless other code changes the flag.
        /// </summary>
        internal bool IsBluetoothEnabled
        {
            get
            {
                return Globals.IsInitialize;
            }
        }

        /// <summary>
        /// Every caller shares the one instance created during static initialization, so all event
        /// subscriptions go through the same backing delegates.
        /// </summary>
        internal static BluetoothProductAudioImpl Instance
        {
            get
            {
                return _instance;
            }
        }

        private static readonly BluetoothProductAudioImpl _instance = new BluetoothProductAudioImpl();

        private bool disposed = false;

        private BluetoothProductAudioImpl()
        {
            // Records the adapter's enabled state once, when the singleton is first constructed;
            // later changes to the adapter are not tracked here.
            Globals.IsInitialize = Tizen.Network.Bluetooth.BluetoothAdapter.IsBluetoothEnabled;
        }

        /// <summary>
        /// The finalizer runs the non-disposing cleanup path and then sets the shared flag back to
        /// false.
        /// </summary>
        ~BluetoothProductAudioImpl()
        {
            Dispose(false);
            Globals.IsInitialize = false;
        }

        /// <summary>
        /// Suppressing finalization after an explicit dispose means the finalizer does not run
        /// later, so it will not reset `Globals.IsInitialize`.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The `disposed` flag makes repeated `Dispose` calls return immediately after the
            // first one.
            if (disposed)
                return;
            if (disposing)
            {
            }
            disposed = true;
        }

    }
}
