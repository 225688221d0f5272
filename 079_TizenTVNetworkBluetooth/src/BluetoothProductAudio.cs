using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Product Audio APIs
    /// </summary>
    /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
    /// <Since_tizen> 4 </Since_tizen>
    public static class BluetoothProductAudio
    {
        /// <summary>
        /// Audio data received event.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static event EventHandler<AudioDataReceiveEventArgs> AudioData
        {
            // Subscribing forwards to the shared instance, which registers the native callback on
            // the first handler. A registration failure is thrown from this add, and the handler
            // is then not attached.
            add
            {
                BluetoothProductAudioImpl.Instance.AudioData += value;
            }
            // Removing the last handler unregisters the native callback. An unregistration failure
            // is thrown after the handler has already been detached.
            remove
            {
                BluetoothProductAudioImpl.Instance.AudioData -= value;
            }
        }

        /// <summary>
        /// Event to propagate the A2DP Sink Audio State changed callback.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static event EventHandler<A2DPSinkAudioStateChangedEventArgs> A2DPSinkAudioState
        {
            // As with AudioData, the first handler registers the native audio-state callback, and
            // a failure to register surfaces from this add.
            add
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkAudioState += value;
            }
            // The last removal unsets the native callback; a failure there is thrown after the
            // handler was removed.
            remove
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkAudioState -= value;
            }
        }

        /// <summary>
        /// Event to propagate the A2DP Sink Connection State changed callback.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static event EventHandler<A2DPSinkConnStateChangedEventArgs> A2DPSinkConnState
        {
            // The first handler registers the native connection-state callback, so a registration
            // failure surfaces from this add.
            add
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkConnState += value;
            }
            // The last removal unsets the native connection callback; a failure is thrown after
            // the handler was removed.
            remove
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkConnState -= value;
            }
        }

        /// <summary>
        /// Selects the audio profile for Bluetooth audio devices.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="eBTAudioRoleType">Audio Service role type.</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioSelectRole(BTAudioRoleType eBTAudioRoleType)
        {
            // Every public call checks the adapter first. When Bluetooth is off, the native layer
            // is never reached and NotEnabled goes to the factory instead of a native code.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret = BluetoothProductAudioImpl.Instance.BtAudioSelectRole(eBTAudioRoleType);
                // Any nonzero code is logged with its BluetoothError name, then passed to the
                // factory to raise the matching exception.
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to Selects the audio profile for Bluetooth audio devices., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Selects the audio stream to be routed to Bluetooth audio devices.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="eBTAudioStreamType">Audio Stream type. Only Media or Voice is allowed.</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioSelectStream(BTAudioStreamType eBTAudioStreamType)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Only Media or Voice is accepted per the parameter doc; any other value is left
                // for native code to reject.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioSelectStream(eBTAudioStreamType);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to Selects the audio stream to be routed to Bluetooth audio devices., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Init the Audio source role.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="serviceName">Service name of the source role.</param>
        /// <param name="providerName">Provider name of the source role.</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioSrcProfileInit(string serviceName, string providerName)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Both names pass straight to native code; no null or empty check is made on the
                // managed side.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioSrcProfileInit(serviceName, providerName);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to  Init the Audio source role, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Audio streaming will be started.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioStartStreaming()
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // No streaming state is tracked on the managed side, so a repeated start is judged
                // only by the native return code.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioStartStreaming();
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to  start audio streaming, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Audio streaming will be stopped.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioStopStreaming()
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // As with start, a stop without a prior start is judged only by the native return
                // code.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioStopStreaming();
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to  stop audio streaming, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the Bluetooth Audio Drop Count.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="hrtimer">HR Timer of the utc time in nanoseconds</param>
        /// <param name="quota">Audio individual quota</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioReadAudioDropCount(ref uint hrtimer, ref uint quota)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Unlike most calls here, this goes to the interop layer directly rather than
                // through the shared instance. hrtimer and quota are written through the refs by
                // native code, so read them only after the call returns without throwing.
                int ret = Interop.Bluetooth.BtAudioReadAudioDropCount(ref hrtimer, ref quota);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to get BtAudioReadAudioDropCount., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the Audio Info for the connected Remote Device.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled Bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="remote_address">Remote device address</param>
        /// <param name="audio_info">Structure for audio info for the A2DP SINK role</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtA2DPSinkGetAudioInfo(string remote_address, ref IntPtr audio_info)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The pointer written to audio_info refers to native memory. Hand it back to
                // BtA2DPSinkFreeAudioInfo once it is no longer needed.
                int ret = Interop.Bluetooth.BtA2DPSinkGetAudioInfo(remote_address, ref audio_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to BtA2DPSinkGetAudioInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // The ref is cleared before throwing, so a caller that catches the NotEnabled
                // exception reads IntPtr.Zero. On a native failure the pointer is left as the
                // native call set it.
                audio_info = IntPtr.Zero;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Free the Audio Info for the connected Remote Device.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled Bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="audio_info">Structure for audio info for the A2DP SINK role</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtA2DPSinkFreeAudioInfo(IntPtr audio_info)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Pass only a pointer obtained from BtA2DPSinkGetAudioInfo. After a successful
                // free, that pointer must not be read again.
                int ret = Interop.Bluetooth.BtA2DPSinkFreeAudioInfo(audio_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to BtA2DPSinkFreeAudioInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the connected Audio Device Info.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled Bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="type">Audio Type</param>
        /// <param name="device_info">Connected device info.</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioGetConnectedInfo(bt_audio_type_e type, ref BTAudioConnectInfoStruct device_info)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // device_info is filled in place through the ref. Release it with
                // BtAudioFreeConnectedInfo when done.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioGetConnectedInfo(type, ref device_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to BtAudioGetConnectedInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Free the Audio Info for the connected Remote Device.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled Bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="device_info">Connected device info.</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioFreeConnectedInfo(BTAudioConnectInfoStruct device_info)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The struct is copied into the call, so pass the same value that
                // BtAudioGetConnectedInfo filled.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioFreeConnectedInfo(device_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to BtAudioFreeConnectedInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get SCO connection state.
        /// </summary>
        /// <privlevel>partner</privlevel>
        /// <privilege>http://tizen.org/privilege/bluetooth</privilege>
        /// <exception cref="BluetoothNotEnabledException">Thrown when the method failed due to not enabled Bluetooth</exception>
        /// <exception cref="InvalidOperationException">Thrown when the method failed due to an invalid operation</exception>
        /// <param name="opened"> true if SCO connection is opened, false if SCO connection is closed.</param>
        /// <SINCE_TIZEN> 4 </SINCE_TIZEN>
        public static void BtAudioisScoOpened(ref bool opened)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Read opened only after this returns without throwing; on failure its value
                // carries no state.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioisScoOpened(ref opened);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error("BTCSAPI", "Failed to BtAudioisScoOpened., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
    }
}
