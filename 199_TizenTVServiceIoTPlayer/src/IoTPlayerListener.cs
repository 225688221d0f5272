/*
 * Connects three optional listeners to native callbacks of the same player. For each kind of
 * listener, the Set method registers the native callbacks only when no listener of that kind is
 * stored yet, and then stores the new one; later Set calls only replace the listener. The Unset
 * method removes the native callbacks and clears the listener. The registered lambdas log each
 * event, convert raw values where needed and pass them to whichever listener is current.
 */
using System;

namespace Tizen.TV.Service.IoTPlayer
{
    // IoT player listener
	internal partial class IoTPlayer
	{
        /// <inheritdoc/>
        public void SetListener(IIoTPlayerListener listener)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // Registration depends on _listener being null, so replacing one listener with
                // another leaves the native callbacks as they are. Passing null stores null, and
                // the next SetListener registers the callbacks again.
                if (_listener == null)
                {
                    // Registration runs before assignment, so if it throws, _listener keeps its
                    // old value.
                    RegisterListenerCallbacks();
                }
                _listener = listener;
            }
        }

        /// <inheritdoc/>
        public void UnsetListener()
        {
            lock (_mutex)
            {
                CheckDisposed();
                // Unsetting runs even if no listener was set; a native error propagates and leaves
                // _listener unchanged.
                UnregisterListenerCallbacks();
                _listener = null;
            }
        }

        /// <summary>
        /// Called while SetListener already holds _mutex; locking again is allowed because the lock
        /// is re-entrant.
        /// </summary>
        private void RegisterListenerCallbacks()
        {
            lock (_mutex)
            {
                // The native callback delivers (error, state, userData), while StateError takes
                // (state, error), hence the swapped arguments.
                _stateChangedCallback = (error, state, userData) =>
                {
                    StateError(state, error);
                };
                // userData is IntPtr.Zero because the lambdas reach this object through their
                // closure. If this succeeds but the event callback fails, the state callback stays
                // registered and the exception propagates.
                int ret = _native.SetStateChangedCb(_handle, _stateChangedCallback, IntPtr.Zero);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting StateChanged callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting StateChanged callback failed");
                }

                _eventCallback = (ev, userData) =>
                {
                    IoTPlayerEvent playerEvent = (IoTPlayerEvent)ev;
                    Log.Info("CSAPI_IOT_PLAYER", "event[" + playerEvent.ToString() + "]");
                    // _listener is read when the event arrives, without the lock, so each event
                    // goes to whichever listener is current at that moment.
                    _listener?.ProcessEvent(this, playerEvent);
                };
                ret = _native.SetEventCb(_handle, _eventCallback, IntPtr.Zero);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting event callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting event callback failed");
                }
            }
        }

        private void UnregisterListenerCallbacks()
        {
            lock (_mutex)
            {
                // Called from UnsetListener and from Dispose(bool), with no check that anything
                // was registered. The event callback is unset only after the state callback is
                // unset successfully.
                int ret = _native.UnsetStateChangedCb(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Unsetting StateChnaged callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Unsetting StateChanged callback failed");
                }

                ret = _native.UnsetEventCb(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Unsetting event callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Unsetting event callback failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetAudioTalkbackListener(IIoTPlayerAudioTalkbackListener audioTalkbackListener)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // Same pattern as SetListener: the native callback is registered only when no
                // talkback listener is stored.
                if (_audioTalkbackListener == null)
                {
                    RegisterAudioTalkbackListenerCallbacks();
                }
                _audioTalkbackListener = audioTalkbackListener;
            }
        }

        /// <inheritdoc/>
        public void UnsetAudioTalkbackListener()
        {
            lock (_mutex)
            {
                CheckDisposed();
                UnregisterAudioTalkbackListenerCallbacks();
                _audioTalkbackListener = null;
            }
        }

        private void RegisterAudioTalkbackListenerCallbacks()
        {
            lock (_mutex)
            {
                _audioTalkbackMicStatusCallback = (micStatus, userData) =>
                {
                    Log.Info("CSAPI_IOT_PLAYER", "micStatus[" + micStatus.ToString() + "]");
                    // micStatus is logged as its raw value, then cast to
                    // IoTPlayerAudioTalkbackMicStatus without a range check.
                    _audioTalkbackListener?.ProcessMicStatusEvent(this, (IoTPlayerAudioTalkbackMicStatus)micStatus);
                };
                int ret = _native.SetAudioTalkbackMicStatusCb(_handle, _audioTalkbackMicStatusCallback, IntPtr.Zero);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting audio talkback mic status callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting audio talkback mic status callback failed");
                }
            }
        }

        private void UnregisterAudioTalkbackListenerCallbacks()
        {
            lock (_mutex)
            {
                int ret = _native.UnsetAudioTalkbackMicStatusCb(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Unsetting audio talkback mic status callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Unsetting audio talkback mic status callback failed");
                }
            }
        }

        /// <inheritdoc/>
        public void SetWebRtcListener(IIoTPlayerWebRtcListener webRtcListener)
        {
            lock (_mutex)
            {
                CheckDisposed();
                // Same pattern: both WebRTC callbacks are registered only when no WebRTC listener
                // is stored yet.
                if (_webRtcListener == null)
                {
                    RegisterWebRtcListenerCallbacks();
                }
                _webRtcListener = webRtcListener;
            }
        }

        /// <inheritdoc/>
        public void UnsetWebRtcListener()
        {
            lock (_mutex)
            {
                CheckDisposed();
                UnregisterWebRtcListenerCallbacks();
                _webRtcListener = null;
            }
        }

        private void RegisterWebRtcListenerCallbacks()
        {
            lock (_mutex)
            {
                _webRtcSdpOfferCallback = (id, sdpOffer, userData) =>
                {
                    Log.Info("CSAPI_IOT_PLAYER", "id[" + id + "] sdpOffer[" + sdpOffer + "]");
                    // id and sdpOffer are logged in full and passed to the listener unchanged.
                    _webRtcListener?.ProcessWebRtcSdpOfferEvent(this, id, sdpOffer);
                };
                int ret = _native.SetWebRtcSdpOfferCb(_handle, _webRtcSdpOfferCallback, IntPtr.Zero);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting webrtc sdp offer callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting webrtc sdp offer callback failed");
                }

                _webRtcEndCallback = (id, userData) =>
                {
                    Log.Info("CSAPI_IOT_PLAYER", "id[" + id + "]");
                    _webRtcListener?.ProcessWebRtcEndEvent(this, id);
                };
                // If registering this end callback fails, the SDP offer callback registered just
                // before stays in place.
                ret = _native.SetWebRtcEndCb(_handle, _webRtcEndCallback, IntPtr.Zero);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Setting webrtc end callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Setting webrtc end callback failed");
                }
            }
        }

        private void UnregisterWebRtcListenerCallbacks()
        {
            lock (_mutex)
            {
                // The end callback is unset only if unsetting the offer callback succeeds.
                int ret = _native.UnsetWebRtcSdpOfferCb(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Unsetting webrtc sdp offer callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Unsetting webrtc sdp offer callback failed");
                }

                ret = _native.UnsetWebRtcEndCb(_handle);
                if (ret != (int)IoTPlayerError.None)
                {
                    Log.Error("CSAPI_IOT_PLAYER", "Unsetting webrtc end callback failed" + ((IoTPlayerError)ret).ToString());
                    IoTPlayerErrorFactory.ThrowException(ret, "Unsetting webrtc end callback failed");
                }
            }
        }
    }
}
