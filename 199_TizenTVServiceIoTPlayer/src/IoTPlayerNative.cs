/*
 * Implements IIoTPlayerNative as a thin pass-through. Each method forwards its arguments unchanged
 * to global::Interop.IoTPlayer and returns the raw int code, leaving exception mapping to callers.
 * The five callback setters work differently. Each wraps the caller's delegate in a lambda of the
 * matching Interop delegate type, stores it in a field, then registers it, so the field keeps the
 * wrapper reachable while native code may call it. The instance must therefore outlive its
 * registrations. Dispose only sets _disposed; releasing the native player happens through Destroy.
 */
using System;

using Tizen.Applications;
using static Interop.IoTPlayer;

namespace Tizen.TV.Service.IoTPlayer
{
    internal class IoTPlayerNative : IIoTPlayerNative, IDisposable
    {
        public IoTPlayerNative() { }

        /// <summary>
        /// The finalizer runs Dispose(false), which only sets the flag and does not call Destroy.
        /// </summary>
        ~IoTPlayerNative()
        {
            Dispose(false);
        }

        /// <summary>
        /// Every other method here needs the handle this writes to iotPlayerVd.
        /// </summary>
        public int Create(out IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.Create(out iotPlayerVd);
        }

        /// <summary>
        /// cb is the namespace-level StateChangedCallback, a different type from the Interop
        /// delegate, so it cannot be handed to native code directly.
        /// </summary>
        public int SetStateChangedCb(IntPtr iotPlayerVd, StateChangedCallback cb, IntPtr userData)
        {
            // The lambda converts the call into the Cdecl interop type and forwards all three
            // values as they are. For example, a native call with (0, 2, userData) reaches cb as
            // (0, 2, userData).
            stateChangedCallback = (_error, _state, _userData) =>
            {
                cb(_error, _state, _userData);
            };
            // Storing the wrapper before registering keeps it reachable when native code receives
            // it. A second call replaces the field, so only the latest wrapper stays referenced.
            return global::Interop.IoTPlayer.SetStateChangedCb(iotPlayerVd, stateChangedCallback, userData);
        }

        public int SetDisplay(IntPtr iotPlayerVd, int type, IntPtr display)
        {
            return global::Interop.IoTPlayer.SetDisplay(iotPlayerVd, type, display);
        }

        public int Prepare(IntPtr iotPlayerVd, int mode)
        {
            return global::Interop.IoTPlayer.Prepare(iotPlayerVd, mode);
        }

        public int ConnectAsync(IntPtr iotPlayerVd, string uri)
        {
            return global::Interop.IoTPlayer.ConnectAsync(iotPlayerVd, uri);
        }

        public int StartAsync(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.StartAsync(iotPlayerVd);
        }

        public int PauseAsync(IntPtr iotPlayerVd, int method)
        {
            return global::Interop.IoTPlayer.PauseAsync(iotPlayerVd, method);
        }

        public int ResumeAsync(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.ResumeAsync(iotPlayerVd);
        }

        public int Disconnect(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.Disconnect(iotPlayerVd);
        }

        public int Unprepare(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.Unprepare(iotPlayerVd);
        }

        /// <summary>
        /// The stateChangedCallback field stays assigned after this, so its wrapper remains
        /// reachable until the setter replaces it or this object is collected.
        /// </summary>
        public int UnsetStateChangedCb(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.UnsetStateChangedCb(iotPlayerVd);
        }

        public int Destroy(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.Destroy(iotPlayerVd);
        }

        public int SetRenderRectangle(IntPtr iotPlayerVd, int x, int y, int width, int height)
        {
            return global::Interop.IoTPlayer.SetRenderRectangle(iotPlayerVd, x, y, width, height);
        }

        public int SetCaptureFileName(IntPtr iotPlayerVd, string file_name)
        {
            return global::Interop.IoTPlayer.SetCaptureFileName(iotPlayerVd, file_name);
        }

        public int SetRtspLowerTransport(IntPtr iotPlayerVd, int mode)
        {
            return global::Interop.IoTPlayer.SetRtspLowerTransport(iotPlayerVd, mode);
        }

        /// <summary>
        /// The ref is passed straight through, so the library writes into the caller's own
        /// variable.
        /// </summary>
        public int CheckResourceStatus(IntPtr iotPlayerVd, int player_mode, ref int check_result)
        {
            return global::Interop.IoTPlayer.CheckResourceStatus(iotPlayerVd, player_mode, ref check_result);
        }

        public int SetDisplayMode(IntPtr iotPlayerVd, int mode)
        {
            return global::Interop.IoTPlayer.SetDisplayMode(iotPlayerVd, mode);
        }

        /// <summary>
        /// Uses the same wrap-store-register order as SetStateChangedCb, with the event code as the
        /// only int.
        /// </summary>
        public int SetEventCb(IntPtr iotPlayerVd, EventCallback cb, IntPtr userData)
        {
            eventCallback = (_ev, _userData) =>
            {
                cb(_ev, _userData);
            };
            return global::Interop.IoTPlayer.SetEventCb(iotPlayerVd, eventCallback, userData);
        }

        public int UnsetEventCb(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.UnsetEventCb(iotPlayerVd);
        }

        public int CaptureImage(IntPtr iotPlayerVd, string file_name)
        {
            return global::Interop.IoTPlayer.CaptureImage(iotPlayerVd, file_name);
        }

        public int AllocatePipResource(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.AllocatePipResource(iotPlayerVd);
        }

        /// <summary>
        /// mute arrives as an int, such as IoTPlayerConstants.TRUE or FALSE, and is forwarded
        /// without checking.
        /// </summary>
        public int SetAudioMute(IntPtr iotPlayerVd, int mute)
        {
            return global::Interop.IoTPlayer.SetAudioMute(iotPlayerVd, mute);
        }

        public int SetMaxLatency(IntPtr iotPlayerVd, uint maxLatency)
        {
            return global::Interop.IoTPlayer.SetMaxLatency(iotPlayerVd, maxLatency);
        }

        public int SetDisplayRotation(IntPtr iotPlayerVd, int angle)
        {
            return global::Interop.IoTPlayer.SetDisplayRotation(iotPlayerVd, angle);
        }

        public int SetAudioTalkbackSupport(IntPtr iotPlayerVd, int supportType)
        {
            return global::Interop.IoTPlayer.SetAudioTalkbackSupport(iotPlayerVd, supportType);
        }

        public int SetAudioTalkbackMicType(IntPtr iotPlayerVd, int micType)
        {
            return global::Interop.IoTPlayer.SetAudioTalkbackMicType(iotPlayerVd, micType);
        }

        public int EnableAudioTalkback(IntPtr iotPlayerVd, int enableType)
        {
            return global::Interop.IoTPlayer.EnableAudioTalkback(iotPlayerVd, enableType);
        }

        /// <summary>
        /// Uses the same wrap-store-register order, keeping the mic status wrapper in
        /// audioTalkbackMicStatusCallback.
        /// </summary>
        public int SetAudioTalkbackMicStatusCb(IntPtr iotPlayerVd, AudioTalkbackMicStatusCallback cb, IntPtr userData)
        {
            audioTalkbackMicStatusCallback = (_micStatus, _userData) =>
            {
                cb(_micStatus, _userData);
            };
            return global::Interop.IoTPlayer.SetAudioTalkbackMicStatusCb(iotPlayerVd, audioTalkbackMicStatusCallback, userData);
        }

        public int UnsetAudioTalkbackMicStatusCb(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.UnsetAudioTalkbackMicStatusCb(iotPlayerVd);
        }

        public int ControlAudioForPIP(IntPtr iotPlayerVd, bool activate)
        {
            return global::Interop.IoTPlayer.ControlAudioForPIP(iotPlayerVd, activate);
        }

        public int SetWebRtc(IntPtr iotPlayerVd, string vendorId, string stunServer, string uuid, bool audioTalkback)
        {
            return global::Interop.IoTPlayer.SetWebRtc(iotPlayerVd, vendorId, stunServer, uuid, audioTalkback);
        }

        /// <summary>
        /// The strings are already managed strings when the lambda runs, so cb receives them as
        /// they are.
        /// </summary>
        public int SetWebRtcSdpOfferCb(IntPtr iotPlayerVd, WebRtcSdpOfferCallback cb, IntPtr userData)
        {
            webRtcSdpOfferCallback = (_id, _sdpOffer, _userData) =>
            {
                cb(_id, _sdpOffer, _userData);
            };
            return global::Interop.IoTPlayer.SetWebRtcSdpOfferCb(iotPlayerVd, webRtcSdpOfferCallback, userData);
        }

        /// <summary>
        /// Uses the same wrap-store-register order; the end wrapper lives in webRtcEndCallback.
        /// </summary>
        public int SetWebRtcEndCb(IntPtr iotPlayerVd, WebRtcEndCallback cb, IntPtr userData)
        {
            webRtcEndCallback = (_id, _userData) =>
            {
                cb(_id, _userData);
            };
            return global::Interop.IoTPlayer.SetWebRtcEndCb(iotPlayerVd, webRtcEndCallback, userData);
        }

        public int UnsetWebRtcSdpOfferCb(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.UnsetWebRtcSdpOfferCb(iotPlayerVd);
        }

        public int UnsetWebRtcEndCb(IntPtr iotPlayerVd)
        {
            return global::Interop.IoTPlayer.UnsetWebRtcEndCb(iotPlayerVd);
        }

        public int SetWebRtcSdpAnswer(IntPtr iotPlayerVd, string sdpAnswer)
        {
            return global::Interop.IoTPlayer.SetWebRtcSdpAnswer(iotPlayerVd, sdpAnswer);
        }

        /// <summary>
        /// Runs the shared routine with disposing set to true, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing) { 

            // A second Dispose returns here, so repeat calls change nothing.
            if (_disposed)
            {
                return;
            }

            if (disposing) {
                GC.SuppressFinalize(this);
            }

            // Only the flag changes; the delegate fields stay set, and no native function is
            // called.
            _disposed = true;
        }

        /// <summary>
        /// One field per callback kind holds the most recent wrapper; each is null until its setter
        /// runs.
        /// </summary>
        private global::Interop.IoTPlayer.StateChangedCallback stateChangedCallback = null;
        private global::Interop.IoTPlayer.EventCallback eventCallback = null;
        private global::Interop.IoTPlayer.AudioTalkbackMicStatusCallback audioTalkbackMicStatusCallback = null;
        private global::Interop.IoTPlayer.WebRtcSdpOfferCallback webRtcSdpOfferCallback = null;
        private global::Interop.IoTPlayer.WebRtcEndCallback webRtcEndCallback = null;
        /// <summary>
        /// Only Dispose reads this flag; the forwarding methods do not check it.
        /// </summary>
        private bool _disposed = false;
    }
}
