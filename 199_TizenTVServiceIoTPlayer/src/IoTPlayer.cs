/*
 * Wraps a native IoT player handle in a managed object that guards every call with one lock and
 * also acts as its own video window control. Each constructor first checks two privileges, then
 * asks an IIoTPlayerNative to create the handle kept in _handle. The guarded public operations
 * take _mutex and reject use after disposal through CheckDisposed. They then pass _handle and
 * converted arguments to the matching native call, and hand any non-None return code to
 * IoTPlayerErrorFactory. Native state callbacks come back through StateError to the current
 * listener. Dispose or the finalizer unregisters the listener callbacks and destroys the handle
 * once, and after that the guarded operations throw.
 */
using System;
using Tizen;
using Tizen.TV.Application.Utility;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Service.IoTPlayer
{
    internal partial class IoTPlayer : IIoTPlayer, IDisposable, IVideoWindowControl
    {
        /// <summary>
        /// Both constructors check these privilege identifiers in this order, so when both are
        /// denied the exception names the platform privilege.
        /// </summary>
        internal const string platformPrivilege = "http://tizen.org/privilege/internal/default/platform";
        internal const string internetPrivilege = "http://tizen.org/privilege/internet";

        /// <summary>
        /// The callback delegates are kept in fields so this object keeps them referenced while
        /// they are registered with _native; the Register methods of the listener part assign them.
        /// </summary>
        private StateChangedCallback _stateChangedCallback;
        private EventCallback _eventCallback;
        private AudioTalkbackMicStatusCallback _audioTalkbackMicStatusCallback;
        private WebRtcSdpOfferCallback _webRtcSdpOfferCallback;
        private WebRtcEndCallback _webRtcEndCallback;
        /// <summary>
        /// Every native operation goes through this object, which is a new IoTPlayerNative or the
        /// one injected through the second constructor.
        /// </summary>
        private IIoTPlayerNative _native = null;
        /// <summary>
        /// Stays IntPtr.Zero until Create succeeds and is reset to IntPtr.Zero after Destroy, which
        /// is how Dispose(bool) decides whether anything is left to destroy.
        /// </summary>
        private IntPtr _handle = IntPtr.Zero;  // Pointer to iotplayer
        /// <summary>
        /// Set only at the end of a Dispose(bool) that gets past unregistering; CheckDisposed reads
        /// it to reject further calls.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// The single lock for all state. A C# lock can be re-entered on the same thread, so
        /// methods that already hold it can call helpers that lock it again.
        /// </summary>
        private object _mutex = null;

        /// <summary>
        /// Listeners are replaced under _mutex, but the native callbacks read them without it; a
        /// null listener means its events are only logged or dropped.
        /// </summary>
        private IIoTPlayerListener _listener = null;
        private IIoTPlayerWebRtcListener _webRtcListener = null;
        private IIoTPlayerAudioTalkbackListener _audioTalkbackListener = null;

        /// <summary>
        /// Builds a player on the default IoTPlayerNative binding; apart from where _native comes
        /// from, it follows the same steps as the constructor below.
        /// </summary>
        internal IoTPlayer()
        {
            Log.Info("CSAPI_IOT_PLAYER", "Enter");
            _native = new IoTPlayerNative();
            // _mutex is assigned before anything can throw, because the finalizer still runs for
            // an object whose constructor threw, and Dispose(false) locks on it.
            _mutex = new object();

            // Parameter privilege check
            if (!PrivilegeUtil.IsAllowedStatic(IoTPlayer.platformPrivilege))
            {
                Log.Error("CSAPI_IOT_PLAYER", platformPrivilege + " is not allowed.");
                throw new UnauthorizedAccessException(platformPrivilege);
            }

            if (!PrivilegeUtil.IsAllowedStatic(IoTPlayer.internetPrivilege))
            {
                Log.Error("CSAPI_IOT_PLAYER", internetPrivilege + " is not allowed.");
                throw new UnauthorizedAccessException(internetPrivilege);
            }

            // The privilege checks come before this call, so a denied caller never causes a native
            // handle to be created. Create fills _handle through the out parameter, and any code
            // other than None goes to ThrowException.
            int ret = _native.Create(out _handle);
            if (ret != (int)IoTPlayerError.None)
            {
                Log.Error("CSAPI_IOT_PLAYER", "Failed to create IoT player");
                IoTPlayerErrorFactory.ThrowException(ret, "Failed to create IoT player");
            }
            Log.Info("CSAPI_IOT_PLAYER", "Leave");
        }

        /// <summary>
        /// Same steps as the parameterless constructor, but uses the supplied IIoTPlayerNative
        /// instead of creating one.
        /// </summary>
        internal IoTPlayer(IIoTPlayerNative native)
        {
            Log.Info("CSAPI_IOT_PLAYER", "Enter");
            _native = native;
            _mutex = new object();

            // Parameter privilege check
            if (!PrivilegeUtil.IsAllowedStatic(IoTPlayer.platformPrivilege))
            {
                Log.Error("CSAPI_IOT_PLAYER", platformPrivilege + " is not allowed.");
                throw new UnauthorizedAccessException(platformPrivilege);
            }

            if (!PrivilegeUtil.IsAllowedStatic(IoTPlayer.internetPrivilege))
            {
                Log.Error("CSAPI_IOT_PLAYER", internetPrivilege + " is not allowed.");
                throw new UnauthorizedAccessException(internetPrivilege);
            }

            int ret = _native.Create(out _handle);
            if (ret != (int)IoTPlayerError.None)
            {
                Log.Error("CSAPI_IOT_PLAYER", "Failed to create IoT player");
                IoTPlayerErrorFactory.ThrowException(ret, "Failed to create IoT player");
            }
            Log.Info("CSAPI_IOT_PLAYER", "Leave");
        }

        /// <summary>
        /// Passes false so GC.SuppressFinalize is skipped, but it still unregisters the callbacks
        /// and destroys the handle if Dispose was never called.
        /// </summary>
        ~IoTPlayer()
        {
            Log.Info("CSAPI_IOT_PLAYER", "Enter");
            Dispose(false);
            Log.Info("CSAPI_IOT_PLAYER", "Leave");
        }

        /// <inheritdoc/>
        public void SetCaptureFileName(string file_name)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // file_name is passed on unchanged; no null or empty check is made here.
                int ret = _native.SetCaptureFileName(_handle, file_name);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to set render rectangle the IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public void SetRtspLowerTransport(IoTPlayerRtspLowerTransport mode)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // The enum is passed as its int value, so its numbers must match what the native
                // layer expects; the same holds for every enum cast below.
                int ret = _native.SetRtspLowerTransport(_handle, (int)mode);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to set render rectangle the IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public void Prepare(IoTPlayerMode mode)
        {
            lock (_mutex)
            {
                CheckDisposed();
                int ret = _native.Prepare(_handle, (int)mode);
                if (ret != (int)IoTPlayerError.None)
                {
                    // The mode's name goes into the message, so a failure reads "Failed to
                    // prepare[<mode name>] for IoT player".
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to prepare[" + mode.ToString() + "] for IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public void Connect(string uri)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // Only the immediate return code of ConnectAsync is checked here; any later
                // outcome can reach the caller only through the registered callbacks and the
                // listener.
                int ret = _native.ConnectAsync(_handle, uri);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to connect[" + uri + "] for IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public void Start()
        {
            lock (_mutex)
            {
                CheckDisposed();
                // As with the other guarded calls, holding _mutex serialises this with every other
                // operation on the same handle.
                int ret = _native.StartAsync(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to start for IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public void Pause(IoTPlayerPauseMethod method)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // The pause method is passed as its int value, and its name appears in the
                // exception message on failure.
                int ret = _native.PauseAsync(_handle, (int)method);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to Pause[" + method.ToString() + "] for IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public void Resume()
        {
            lock (_mutex)
            {
                CheckDisposed();
                int ret = _native.ResumeAsync(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to resume for IoT player");
                }
            }
        }


        /// <inheritdoc/>
        public void Disconnect()
        {
            lock (_mutex)
            {
                CheckDisposed();
                // No state check is made on the managed side; whether disconnecting is allowed now
                // is left to the native return code.
                int ret = _native.Disconnect(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to disconnect for IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public void Unprepare()
        {
            lock (_mutex)
            {
                CheckDisposed();
                int ret = _native.Unprepare(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to unprepare the IoT player");
                }
            }
        }

        /// <inheritdoc/>
        public IoTPlayerResourceStatus CheckPipResourceStatus()
        {
            // The native call fills result through ref; starting from 0 means a call that leaves
            // it untouched reads as Unavailable.
            int result = 0;
            IoTPlayerResourceStatus status = IoTPlayerResourceStatus.Unavailable;

            lock (_mutex)
            {
                CheckDisposed();
                // The literal 1 is passed as the second argument. The result must be exactly 1 to
                // count as Available; 0 or any other value gives Unavailable.
                int ret = _native.CheckResourceStatus(_handle, 1, ref result);
                if (ret != (int)IoTPlayerError.None)
                {
                    IoTPlayerErrorFactory.ThrowException(ret, "Failed to check resource status");
                }
                if (1 == result)
                {
                    status = IoTPlayerResourceStatus.Available;
                }
                else
                {
                    status = IoTPlayerResourceStatus.Unavailable;
                }
                Log.Info("CSAPI_IOT_PLAYER", "Check result : " + status.ToString());
            }
            return status;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Log.Info("CSAPI_IOT_PLAYER", "Enter");
            Dispose(true);
            Log.Info("CSAPI_IOT_PLAYER", "Leave");
        }

        /// <summary>
        /// Shared by Dispose and the finalizer. It unregisters the state and event callbacks before
        /// destroying the handle, then marks the object disposed. If an unregister call throws,
        /// _disposed stays false and the handle is not destroyed, so a later Dispose or the
        /// finalizer runs these steps again.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            Log.Info("CSAPI_IOT_PLAYER", "Enter, disposing: " + disposing);
            lock (_mutex)
            {
                // A second Dispose call returns quietly here.
                // This also applies when the finalizer runs after Dispose without suppression.
                if (_disposed)
                {
                    return;
                }
                UnregisterListenerCallbacks();

                if (_handle != IntPtr.Zero)
                {
                    Log.Info("CSAPI_IOT_PLAYER", "Try to dispose");
                    _native.Destroy(_handle);
                    _handle = IntPtr.Zero;
                }

                if (disposing)
                {
                    // Only the explicit Dispose path suppresses finalization, since the finalizer
                    // is already running when disposing is false.
                    GC.SuppressFinalize(this);
                }
                // Set last and under the lock, so a call waiting on _mutex sees it only after the
                // handle is gone.
                _disposed = true;
            }
            Log.Info("CSAPI_IOT_PLAYER", "Leave");
        }

        /// <summary>
        /// Receives raw ints from the state callback and casts them to the enums without range
        /// checks. It logs both values and passes them to the listener in (state, error) order;
        /// with no listener the event is only logged.
        /// </summary>
        private void StateError(int state, int error)
        {
            IoTPlayerState playerState = (IoTPlayerState)state;
            IoTPlayerError biErr = (IoTPlayerError)error;

            Log.Info("CSAPI_IOT_PLAYER", "state[" + playerState.ToString() + "] error[" + biErr.ToString() + "]");
            _listener?.ProcessStateEvent(this, playerState, biErr);
        }

        /// <summary>
        /// Guarded methods call this while holding _mutex, so the check and the native call that
        /// follows see the same _disposed value. After disposal it reports InvalidOperation through
        /// the factory.
        /// </summary>
        private void CheckDisposed()
        {
            if (_disposed)
            {
                Log.Error("CSAPI_IOT_PLAYER", "Already disposed");
                IoTPlayerErrorFactory.ThrowException((int)IoTPlayerError.InvalidOperation, "Already disposed");
            }
        }

        /// <inheritdoc/>
        public IVideoWindowControl GetVideoWindowControl()
        {
            // Returns this same object, since the class implements IVideoWindowControl itself; no
            // lock or disposal check is done here.
            return this;
        }

        /// <inheritdoc/>
        public bool CaptureImage(string file_name)
        {
            bool captureResult = false;
            lock (_mutex)
            {
                CheckDisposed();
                // Unlike most calls, a native error here gives false instead of an exception; a
                // disposed player still throws from CheckDisposed.
                int ret = _native.CaptureImage(_handle, file_name);
                if (ret == (int)IoTPlayerError.None)
                {
                    captureResult = true;
                }
            }
            return captureResult;
        }

        /// <inheritdoc/>
        public bool AllocatePipResource()
        {
            lock (_mutex)
            {
                CheckDisposed();
                int ret = _native.AllocatePipResource(_handle);
                // Three outcomes: ResourceAllocationFailed gives false, None gives true, and any
                // other code is turned into an exception that names the error.
                if (ret == (int)IoTPlayerError.ResourceAllocationFailed)
                {
                    return false;
                }
                if (ret == (int)IoTPlayerError.None)
                {
                    return true;
                }
                IoTPlayerError error = (IoTPlayerError)ret;
                IoTPlayerErrorFactory.ThrowException(ret, "Failed to allocate PIP resource : " + error.ToString());
                // Reached only if ThrowException returns without throwing; it gives the method a
                // return value on every path.
                return false;
            }
        }

        /// <inheritdoc/>
        public void SetAudioMute(bool mute)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // Maps the bool to the native flag: true becomes 1 and false becomes 0.
                int mute_flag = 1;
                if (mute == false)
                    mute_flag = 0;
                int ret = _native.SetAudioMute(_handle, mute_flag);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting audio mute failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting audio mute failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetMaxLatency(uint maxLatency)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // maxLatency is passed unchanged; no range check is made here.
                int ret = _native.SetMaxLatency(_handle, maxLatency);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting max latency failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting max latency failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetDisplayRotation(IoTPlayerDisplayRotationAngle angle)
        {
            lock (_mutex)
            {
                CheckDisposed();
                int ret = _native.SetDisplayRotation(_handle, (int)angle);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting display rotation failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting max latency failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetAudioTalkbackSupport(IoTPlayerAudioTalkbackSupportType supportType)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // This and the next two talkback setters each pass their enum as an int and raise
                // an exception on any non-None code, after logging it.
                int ret = _native.SetAudioTalkbackSupport(_handle, (int)supportType);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "SetAudioTalkbackSupport failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "SetAudioTalkbackSupport failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetAudioTalkbackMicType(IoTPlayerAudioTalkbackMicType micType)
        {
            lock (_mutex)
            {
                CheckDisposed();
                int ret = _native.SetAudioTalkbackMicType(_handle, (int)micType);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "SetAudioTalkbackMicType failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "SetAudioTalkbackMicType failed");
                }
            }
        }

        /// <inheritdoc/>
        public void EnableAudioTalkback(IoTPlayerAudioTalkbackEnableType enableType)
        {
            lock (_mutex)
            {
                CheckDisposed();
                int ret = _native.EnableAudioTalkback(_handle, (int)enableType);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "EnableAudioTalkback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "EnableAudioTalkback failed");
                }
            }
        }

        /// <inheritdoc/>
        public void ControlAudioForPIP(bool activate)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // activate goes to the native call as a bool, unlike SetAudioMute, which converts
                // its flag to 0 or 1 itself.
                int ret = _native.ControlAudioForPIP(_handle, activate);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "ControlAudioForPIP failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "ControlAudioForPIP failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetWebRtc(string vendorId, string stunServer, string uuid, bool audioTalkback)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // All four WebRTC settings go in one native call; the strings are passed as given,
                // without checks here.
                int ret = _native.SetWebRtc(_handle, vendorId, stunServer, uuid, audioTalkback);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "SetWebRtc failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "SetWebRtc failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetWebRtcSdpAnswer(string sdpAnswer)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // sdpAnswer is passed unchanged to the native layer.
                int ret = _native.SetWebRtcSdpAnswer(_handle, sdpAnswer);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "SetWebRtcSdpAnswer failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "SetWebRtcSdpAnswer failed");
                }
            }
        }

        /// <summary>
        /// Gets a player handle which helps other application interfaces to
        /// access the common player instance.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                lock (_mutex)
                {
                    // Reading the handle after disposal throws instead of returning IntPtr.Zero.
                    // The caller does not own the pointer, and Dispose still destroys it.
                    CheckDisposed();
                    return _handle;
                }
            }
        }
    }
}
